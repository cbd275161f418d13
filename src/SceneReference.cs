using System;
using JetBrains.Annotations;
using UnityEngine;

[Serializable]
public class SceneReference
{
	[UsedImplicitly]
	[SerializeField] private UnityEngine.Object sceneAsset;
	/// <summary>
	/// Only the name is read at run time; sceneAsset is kept for the editor.
	/// </summary>
	[SerializeField] private string sceneName = "";
	
	public string SceneName => sceneName;

	// makes it work with the existing Unity methods (LoadLevel/LoadScene)
	public static implicit operator	string(SceneReference sceneReference) => sceneReference.SceneName;
}

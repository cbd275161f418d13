/*
 * Before the first scene loads, every GameObject under the Resources folder "Initialization" is
 * instantiated, renamed and kept across scene loads.
 */
using UnityEngine;

public static class Initialization
{
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	private static void Init()
	{
		var initializations = Resources.LoadAll<GameObject>("Initialization");
		foreach (var go in initializations)
		{
			GameObject instance = Object.Instantiate(go);
			instance.name = go.name + " [Auto instantiated]";
			Object.DontDestroyOnLoad(instance);
		}
	}
}

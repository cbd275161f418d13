/*
 * Swaps the current content scene for another behind a black fade. It tracks the loaded scene by
 * name, starting with the one after the active scene in build order. The player is moved to the
 * given position once both loading and unloading are finished.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : LocalSingleton<GameManager>
{
	[SerializeField] private Image blackFade;
	
	private string currentScene;

	public void LoadScene(SceneReference scene, Vector2 playerInitPosition)
	{
		StartCoroutine(_LoadScene(scene, playerInitPosition));
	}

	private IEnumerator _LoadScene(SceneReference scene, Vector2 playerInitPosition)
	{
		blackFade.gameObject.SetActive(true);
		yield return ShowCanvas();
		
		// The new scene is loaded additively while the previous one is unloaded. Both operations
		// run at the same time, and the wait below covers both.
		var loadSceneAsync = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
		var unloadSceneAsync = SceneManager.UnloadSceneAsync(currentScene);
		// The SceneReference converts implicitly to its scene name, so the name of the new scene
		// is kept for the next unload.
		currentScene = scene;
		yield return new WaitUntil(() => loadSceneAsync.isDone && unloadSceneAsync.isDone);
		Player.I.transform.position = playerInitPosition;

		yield return HideCanvas();
		blackFade.gameObject.SetActive(false);
	}
	
	private void Start()
	{
		// For example, if the active scene has build index 0, the scene at index 1 is loaded on
		// top of it.
		var idx = SceneManager.GetActiveScene().buildIndex + 1;
		SceneManager.LoadScene(idx, LoadSceneMode.Additive);
		currentScene = SceneManager.GetSceneByBuildIndex(idx).name;
	}

	/// <summary>
	/// Each fade lasts 0.3 seconds, and the coroutine resumes only after the tween has finished.
	/// </summary>
	private YieldInstruction ShowCanvas() => blackFade.DOFade(1f, 0.3f).From(0f, true).SetEase(Ease.InOutSine).WaitForCompletion();
	private YieldInstruction HideCanvas() => blackFade.DOFade(0f, 0.3f).From(1f, true).SetEase(Ease.InOutSine).WaitForCompletion();
}

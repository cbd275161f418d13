// Stand-in for the Unity player itself: it takes the build settings and resources from the host,
// runs the BeforeSceneLoad methods, loads the first scene and steps the fixed 0.02 s frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Host
{
	public const float deltaTime = .02f;
	internal static readonly List<GameObject> world = new();
	internal static readonly List<Coroutine> coroutines = new();
	internal static readonly List<Tween> tweens = new();
	internal static readonly List<(GameObject go, float due)> doomed = new();

	internal static int frame { get; private set; }
	public static float time => frame * deltaTime;

	// Ends the last run's world, then starts the game as the player does.
	public static void Start(Dictionary<string, Object[]> resources, params (string name, Action build)[] buildSettings)
	{
		world.Where(go => !go.transform.parent).ToList().ForEach(Object.Kill);
		frame = 0;
		coroutines.Clear();
		tweens.Clear();
		doomed.Clear();
		Physics2D.touching.Clear();
		InputAction.enabled.Clear();
		SceneManager.loaded.Clear();
		Resources.content = resources;
		SceneManager.buildSettings = buildSettings;
		var game = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Stubs"));
		foreach (var method in game.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
			if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))) method.Invoke(null, null);
		SceneManager.LoadScene(0, LoadSceneMode.Single);
	}

	public static void Run(float seconds)
	{
		for (int n = (int)MathF.Round(seconds / deltaTime); n > 0; n--)
		{
			frame++;
			Tick("FixedUpdate");
			Physics2D.Step();
			Tick("Update");
			foreach (var coroutine in coroutines.ToList())
				if (coroutines.Contains(coroutine)) coroutine.Step();
			tweens.ToList().ForEach(t => t.Advance());
			tweens.RemoveAll(t => t.done);
			foreach (var d in doomed.Where(d => d.due <= time + deltaTime / 2).ToList())
			{
				doomed.Remove(d);
				Object.Kill(d.go);
			}
		}
	}

	static void Tick(string message)
	{
		foreach (var m in Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (m.live && !m.started)
			{
				m.started = true;
				m.Send("Start");
			}
			if (m.live) m.Send(message);
		}
	}

	// Sets serialized fields by name, as Unity's loader does from a saved scene or asset.
	public static T Set<T>(this T target, params object[] namesAndValues) where T : class
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (int i = 0; i < namesAndValues.Length; i += 2)
		{
			var name = (string)namesAndValues[i];
			FieldInfo field = null;
			for (var type = target.GetType(); field == null; type = type.BaseType)
				field = type.GetField(name, flags) ?? type.GetField($"<{name}>k__BackingField", flags);
			field.SetValue(target, namesAndValues[i + 1]);
		}
		return target;
	}
}

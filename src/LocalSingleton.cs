/*
 * Gives each subclass a static accessor. It prefers the instance set in Awake and falls back to a
 * scene search. It returns null with a warning if none exists.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class LocalSingleton<T> : MonoBehaviour where T : LocalSingleton<T>
{
	private static T instance;

	public static T I
	{
		get
		{
			instance ??= FindObjectOfType<T>();
			instance ??= LogWarning();
			return instance;
		}
	}

	protected virtual void Awake() => instance = (T)this;

	protected virtual void OnDestroy() => instance = null;

	private static T LogWarning()
	{
		Debug.LogWarning("<b>" + typeof(T).Name + "</b>'s instance was requested but none were found");
		return null;
	}
}

/*
 * Base component that owns an InputMap, enables its Gameplay actions while enabled and disposes of
 * it when destroyed.
 */
using UnityEngine;

public class InputReceiver : MonoBehaviour
{
	protected InputMap input;

	protected virtual void Awake()
	{
		input = new();
	}

	protected virtual void OnEnable()
	{
		input.Gameplay.Enable();
	}

	protected virtual void OnDisable()
	{
		input.Gameplay.Disable();
	}

	protected virtual void OnDestroy()
	{
		input.Dispose();
	}
}

/*
 * Input-driven player. It exposes itself statically, raises an interaction event when the Interact
 * action starts, and enables its movement component along with itself.
 */
using System;
using Movement;
using UnityEngine;

public class Player : InputReceiver
{
	private MonoBehaviour movementScript;
	
	public static Player I { get; private set; }
	public event Action interaction;

	protected override void Awake()
	{
		base.Awake();
		
		I = this;
		input.Gameplay.Interact.started += _ => interaction?.Invoke();
		// The IMovement component is cast to MonoBehaviour so that its enabled flag can be
		// toggled.
		movementScript = GetComponent<IMovement>() as MonoBehaviour;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		movementScript.enabled = true;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		movementScript.enabled = false;
	}
}

using System;
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as the Input System generates them from the input actions asset. Each
/// instance has its own actions.
/// </summary>
public class InputMap : IDisposable
{
	public readonly GameplayActions Gameplay = new();
	public readonly UIActions UI = new();

	public class GameplayActions : InputActionMap
	{
		public readonly InputAction Move;
		public readonly InputAction Interact;

		public GameplayActions() : base("Gameplay")
		{
			Move = AddAction("Move", binding: "<Gamepad>/leftStick");
			Interact = AddAction("Interact", binding: "<Keyboard>/e");
		}
	}

	public class UIActions : InputActionMap
	{
		public readonly InputAction ProgressDialogue;
		public readonly InputAction OpenInventory;

		public UIActions() : base("UI")
		{
			ProgressDialogue = AddAction("ProgressDialogue", binding: "<Keyboard>/space");
			OpenInventory = AddAction("OpenInventory", binding: "<Keyboard>/i");
		}
	}

	public void Dispose()
	{
		Gameplay.Dispose();
		UI.Dispose();
	}
}

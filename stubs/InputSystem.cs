// Stand-in for Unity's Input System package (UnityEngine.InputSystem): actions bound to a control
// path, fired with started, performed and canceled when the host actuates that control.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
	public class InputActionMap : IDisposable
	{
		readonly List<InputAction> actions = new();

		public InputActionMap(string name) { }

		public InputAction AddAction(string name, string binding)
		{
			var action = new InputAction(binding);
			actions.Add(action);
			return action;
		}

		public void Enable() => actions.ForEach(a => a.Enable());
		public void Disable() => actions.ForEach(a => a.Disable());
		public void Dispose() => Disable();
	}

	public class InputAction
	{
		internal static readonly List<InputAction> enabled = new();
		readonly string path;
		Vector2 value;
		bool inProgress;
		public event Action<CallbackContext> started, performed, canceled;

		public InputAction(string binding) => path = binding;

		public void Enable()
		{
			if (!enabled.Contains(this)) enabled.Add(this);
		}

		public void Disable()
		{
			enabled.Remove(this);
			Fire(Vector2.zero);
		}

		// What the host calls when a device moves the control: a stick's value, or (1, 0) for a
		// pressed key and zero for its release.
		public static void Actuate(string controlPath, Vector2 value)
		{
			foreach (var action in enabled.ToArray())
				if (action.path == controlPath && enabled.Contains(action)) action.Fire(value);
		}

		void Fire(Vector2 value)
		{
			this.value = value;
			if (value != Vector2.zero)
			{
				if (!inProgress)
				{
					inProgress = true;
					started?.Invoke(new(this));
				}
				performed?.Invoke(new(this));
			}
			else if (inProgress)
			{
				inProgress = false;
				canceled?.Invoke(new(this));
			}
		}

		public readonly struct CallbackContext
		{
			readonly InputAction action;
			internal CallbackContext(InputAction action) => this.action = action;
			public T ReadValue<T>() where T : struct => (T)(object)action.value;
		}
	}
}

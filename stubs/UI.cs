// Stand-in for Unity's uGUI package (UnityEngine.UI): images, and buttons that a click reaches only
// while they and their canvas groups are interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Sprite sprite;
		public float alpha = 1;
	}

	public class Button : Component
	{
		public UnityEvent onClick = new();
		public bool interactable = true;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!interactable || !gameObject.activeInHierarchy) return;
			for (var t = transform; t; t = t.parent)
				if (t.GetComponent<CanvasGroup>() is { interactable: false }) return;
			onClick.Invoke();
		}
	}
}

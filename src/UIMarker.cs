/*
 * Shows or hides the SpriteRenderer on the same GameObject.
 */
using UnityEngine;

public class UIMarker : MonoBehaviour
{
	private void Start()
	{
	}

	public void Show() => GetComponent<SpriteRenderer>().enabled = true;
	public void Hide() => GetComponent<SpriteRenderer>().enabled = false;
}

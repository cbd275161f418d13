/*
 * Loads the configured scene through the GameManager when interacted with, placing the player at
 * the serialized position.
 */
using UnityEngine;

public class AreaTransportionInteractebla : Interactables.Interactable
{
	[SerializeField] private Vector2 playerInitPosition;
	[SerializeField] private SceneReference scene;
	
	protected override void Interact()
	{
		GameManager.I.LoadScene(scene, playerInitPosition);
	}
}

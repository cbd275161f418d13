/*
 * Shows a picked-up item's sprite and name while playing a sound, then floats the notification
 * upward, fades it out and destroys it.
 */
using DG.Tweening;
using Inventories;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemNotification : MonoBehaviour
{
	[SerializeField] private Image image;
	[SerializeField] private TMP_Text nameText;
	
	private CanvasGroup canvasGroup;
	private RectTransform rectTransform;
	private AudioSource audioSource;

	/// <summary>
	/// The CanvasGroup, RectTransform and AudioSource must be on this same GameObject.
	/// </summary>
	private void Awake()
	{
		canvasGroup  = GetComponent<CanvasGroup>();
		rectTransform = GetComponent<RectTransform>();
		audioSource = GetComponent<AudioSource>();
	}

	public void Show(InventoryItem item)
	{
		audioSource.Play();
		
		image.sprite = item.sprite;
		nameText.text =item.name;
		// The move starts after 0.5 s and runs for 2.5 s, so it ends at 3 s, just as the fade
		// completes.
		rectTransform.DOLocalMoveY(200f, 2.5f).SetEase(Ease.InSine).SetDelay(.5f);
		canvasGroup.DOFade(0f, 3f).SetEase(Ease.InQuart);
		
		// Destruction at 4 s comes after both tweens have finished.
		Destroy(gameObject, 4f);
	}
}

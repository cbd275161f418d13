/*
 * One inventory slot: setting Item copies its icon, name and description into the slot's Image and
 * tooltip texts. Hovering shows or hides the tooltip, and a click during a dialogue presents the
 * item to DialogueSystem and closes the inventory.
 */
using Dialogues;

using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Inventories
{
    public class InventoryItemUi : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        #region Fields

        [SerializeField]
        private GameObject tooltip;

        [SerializeField]
        private TMP_Text nameText;

        [SerializeField]
        private TMP_Text descriptionText;

        private Image image;

        private Button button;

        private InventoryItem item;

        #endregion

        #region Properties

        public InventoryItem Item
        {
            get => item;
            // image is set in Awake, so Item must be assigned after Awake; Instantiate runs Awake
            // before returning when the prefab is active, which Inventory.AddItem relies on.
            set
            {
                item = value;

                image.sprite = item.sprite;
                nameText.text = item.name;
                descriptionText.text = item.description;
            }
        }

        #endregion

        #region Methods

        private void Awake()
        {
            image = GetComponent<Image>();
            button = GetComponent<Button>();

            button.onClick.AddListener(() =>
            {
                // Clicks outside a dialogue are ignored, so items can be presented only
                // mid-conversation.
                if (DialogueSystem.I.isInDialogue)
                {
                    DialogueSystem.I.PresentItem(item);

                    Inventory.I.Close();
                }
            });
        }

        public void OnPointerEnter(PointerEventData eventData)
        {            
            tooltip.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {    
            tooltip.SetActive(false);
        }

        #endregion
    }
}

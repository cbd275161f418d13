/*
 * Scene inventory panel reached through Inventory.I. The OpenInventory action toggles it by
 * switching a CanvasGroup's alpha, interactivity and raycast blocking. The panel keeps one UI
 * entry per item, and adding a new item spawns that entry under the container plus a notification
 * on the parent canvas.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Inventories
{
    public class Inventory : LocalSingleton<Inventory>
    {
        #region Fields

        [SerializeField]
        private ItemNotification itemNotification;

        [SerializeField]
        private InventoryItemUi itemPrefab;

        [SerializeField]
        private Transform itemsContainer;

        /// <summary>
        /// Maps each item asset to its spawned entry; the key set is what stops AddItem from adding
        /// duplicates.
        /// </summary>
        private readonly Dictionary<InventoryItem, InventoryItemUi> items = new();

        private CanvasGroup canvasGroup;

        private InputMap input;

        #endregion

        #region Properties

        public bool isOpen { get; private set; }

        #endregion

        #region Methods

        protected override void Awake()
        {
            base.Awake();
            
            canvasGroup = GetComponent<CanvasGroup>();

            input = new InputMap();
            // started fires once per press, so each press flips between open and closed.
            input.UI.OpenInventory.started += _ =>
            {
                if (isOpen) Close();
                else Open();
            };
            // Only this action is enabled here, not the whole UI map.
            input.UI.OpenInventory.Enable();
        }

        public void AddItem(InventoryItem item)
        {
            // Re-adding an owned item does nothing: no second entry and no notification.
            if (items.ContainsKey(item)) return;

            InventoryItemUi itemUi = Instantiate(itemPrefab, itemsContainer);
            itemUi.Item = item;
            items.Add(item, itemUi);

            ItemNotification itemUnlocked = Instantiate(itemNotification, GetComponentInParent<Canvas>().transform);
            itemUnlocked.Show(item);
        }

        public void Open()
        {
            isOpen = true;

            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        public void Close()
        {
            isOpen = false;

            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        protected override void OnDestroy()
        {
            // Disposes the InputMap created in Awake before the base teardown runs.
            input.Dispose();

            base.OnDestroy();
        }

        #endregion
    }
}

/*
 * Item asset with a display name, icon and description; new hides the inherited Object.name.
 */
using UnityEngine;

namespace Inventories
{
    [CreateAssetMenu(menuName = "Inventory item")]
    public class InventoryItem : ScriptableObject
    {
        [field: SerializeField]
        public new string name { get; private set; }

        [field: SerializeField]
        public Sprite sprite { get; private set; }

        [field: SerializeField, TextArea(2, 5)]
        public string description { get; private set; }
    }
}

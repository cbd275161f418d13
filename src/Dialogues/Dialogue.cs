/*
 * Asset holding a dialogue as an array of screens plus reactions to presented inventory items.
 * Each Screen carries an id, speaker, text, a final flag, choices, an optional unlocked item and
 * its own pitch settings. A Choice pairs its text with a skipTo string. An Interaction, looked up
 * by item, holds a Dialogue reference and its own screens.
 */
using System;

using Inventories;

using NativeSerializableDictionary;

using UnityEngine;

namespace Dialogues
{
    [CreateAssetMenu(menuName = "Dialogue")]
    public class Dialogue : ScriptableObject
    {
        #region Fields

        [field: SerializeField]
        public Screen[] screens { get; private set; }

        /// <summary>
        /// Keyed by item asset reference, so each item has at most one Interaction in a dialogue.
        /// </summary>
        [field: SerializeField]
        public SerializableDictionary<InventoryItem, Interaction> itemInteractions { get; private set; }

        #endregion

        #region Serializable fields

        [Serializable]
        public class Screen
        {
            [field: SerializeField]
            public string id { get; private set; }

            [field: SerializeField]
            public Character character { get; private set; }

            [field: SerializeField, TextArea(2, 5)]
            public string text { get; private set; }

            [field: SerializeField]
            public bool final { get; private set; }

            [field: SerializeField]
            public Choice[] choices { get; private set; }

            [field: SerializeField]
            public InventoryItem itemUnlocked { get; private set; }

            /// <summary>
            /// Unlike Character, these pitch fields have no initializers, so a new screen starts
            /// with 0, 0 and 0.
            /// </summary>
            [field: SerializeField]
            public int pitchModulo { get; private set; }

            [field: SerializeField]
            public float minPitch { get; private set; }

            [field: SerializeField]
            public float maxPitch { get; private set; }
        }

        [Serializable]
        public class Choice
        {
            [field: SerializeField, TextArea(1, 5)]
            public string text { get; private set; }

            [field: SerializeField]
            public string skipTo { get; private set; }
        }

        [Serializable]
        public class Interaction
        {
            [field: SerializeField]
            public Dialogue dialogue { get; private set; }

            [field: SerializeField]
            public Screen[] screens { get; private set; }
        }

        #endregion
    }
}

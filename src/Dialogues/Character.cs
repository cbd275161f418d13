/*
 * Asset describing a dialogue speaker: portrait sprite, display name, speech sound and pitch
 * settings, read through getter-only properties whose backing fields Unity serializes.
 */
using UnityEngine;

namespace Dialogues
{
    [CreateAssetMenu(menuName = "Character")]
    public class Character : ScriptableObject
    {
        #region Fields

        [field: SerializeField]
        public Sprite sprite { get; private set; }

        [field: SerializeField]
        public string name { get; private set; }

        [field: SerializeField]
        public AudioClip speechSound { get; private set; }

        /// <summary>
        /// These defaults apply only to newly created assets; existing assets keep their saved
        /// values.
        /// </summary>
        [field: SerializeField]
        public int pitchModulo { get; private set; } = 5;

        [field: SerializeField]
        public float minPitch { get; private set; } = 0.7f;

        [field: SerializeField]
        public float maxPitch { get; private set; } = 1.7f;

        #endregion
    }
}

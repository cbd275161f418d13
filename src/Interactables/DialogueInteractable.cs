/*
 * Interactable that, when used in range, starts its assigned dialogue through the shared
 * DialogueSystem instance.
 */
using Dialogues;

using UnityEngine;

namespace Interactables
{
    public class DialogueInteractable : Interactable
    {
        #region Fields

        [SerializeField]
        private Dialogue dialogue;

        #endregion

        #region Methods

        protected override void Interact()
        {
            DialogueSystem.I.Play(dialogue);
        }

        #endregion
    }
}

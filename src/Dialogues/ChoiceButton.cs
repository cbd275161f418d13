/*
 * UI button for one dialogue choice: assigning Choice shows its text on the label, and a click
 * raises onClicked with the stored choice.
 */
using System;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace Dialogues
{
    public class ChoiceButton : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private TMP_Text text;

        [SerializeField]
        private Button button;

        private Dialogue.Choice choice;

        #endregion

        #region Properties

        public Dialogue.Choice Choice
        {
            get => choice;
            // The setter needs the text reference assigned and a non-null value, since it reads
            // choice.text immediately.
            set
            {
                choice = value;

                text.text = choice.text;
            }
        }

        #endregion

        #region Events

        public event Action<Dialogue.Choice> onClicked;

        #endregion

        #region Methods

        private void Awake()
        {
            // The lambda reads choice at click time, so reassigning Choice changes what is sent;
            // with no subscribers nothing happens.
            button.onClick.AddListener(() => onClicked?.Invoke(choice));
        }

        #endregion
    }
}

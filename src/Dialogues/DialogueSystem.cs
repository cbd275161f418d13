/*
 * Runs branching dialogues on a UI panel. Play activates the object and starts a coroutine that
 * slides the panel up, types each screen letter by letter with pitched speech sounds, waits for
 * the progress input or a choice click, then slides the panel down. A chosen option jumps to the
 * screen whose id matches its skipTo. Screens without choices can grant an inventory item or end
 * the dialogue. PresentItem stops the running coroutine and starts an item-specific one, and the
 * player component stays disabled until a coroutine finishes.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using System;
using System.Runtime.InteropServices;
using DG.Tweening;

namespace Dialogues
{
    public class DialogueSystem : LocalSingleton<DialogueSystem>
    {
        /// <summary>
        /// Hidden y position the panel slides from and back to.
        /// </summary>
        private const float panelBottomPosition = -350;

        [SerializeField]
        private ChoiceButton choicePrefab;
        [SerializeField]
        private RectTransform panel;
        [SerializeField]
        private TMP_Text text;
        [SerializeField]
        private TMP_Text nameText;
        [SerializeField]
        private Transform choicesContainer;
        [SerializeField]
        private float letterDelay;
        [SerializeField]
        private AudioClip defaultSpeechSound;

        private InputMap input;
        private AudioSource[] audioSources;
        public bool isInDialogue { get; private set; }

        private Coroutine dialogueRoutine;
        private Dialogue currentDialogue;
        private float panelStandardPosition;

        /// <summary>
        /// Set by the progress input. Ending typing early and ending the wait after a screen both
        /// read it.
        /// </summary>
        private bool skipped;

        protected override void Awake()
        {
            base.Awake();
            // The panel's editor position is recorded here so every slide-in returns to it.
            gameObject.SetActive(false);
            panelStandardPosition = panel.anchoredPosition.y;

            input = new();
            // Subscribed once, but the action is only enabled while ReadDialogue runs.
            input.UI.ProgressDialogue.started += _ => { skipped = true; };

            audioSources = GetComponents<AudioSource>();
        }

        public void Play(Dialogue dialogue)
        {
            gameObject.SetActive(true);

            currentDialogue = dialogue;
            dialogueRoutine = StartCoroutine(ReadDialogue(dialogue.screens));
        }

        private IEnumerator ReadDialogue(Dialogue.Screen[] screens)
        {
            Player.I.enabled = false;
            text.text = "";

            // Once the panel has slid in, isInDialogue stays true if PresentItem replaces the
            // coroutine, so the new one skips the slide-in.
            if (!isInDialogue)
            {
                yield return panel.DOAnchorPosY(panelStandardPosition, 1f / 3f).From(panelBottomPosition).SetEase(Ease.InQuint).WaitForCompletion();
                isInDialogue = true;            
            }

            input.UI.ProgressDialogue.Enable();

            for (int i = 0; i < screens.Length; i++)
            {
                var screen = screens[i];
                yield return DisplayScreen(screen);

                if (screen.choices.Length > 0)
                {
                    // Allow the player to progress dialogue by pressing a button
                    Dialogue.Choice selectedChoice = null;
                    Action<Dialogue.Choice> onChoiceClicked = (c) => { selectedChoice = c; };
                    foreach (var choice in screen.choices)
                    {
                        var buttonInstance = Instantiate(choicePrefab, choicesContainer);
                        buttonInstance.Choice = choice;
                        buttonInstance.onClicked += onChoiceClicked;
                    }

                    // The button callback writes selectedChoice through the shared closure, which
                    // releases this wait.
                    yield return new WaitWhile(() => selectedChoice == null);

                    // Clear previous choices' UIs
                    foreach (Transform child in choicesContainer)
                        Destroy(child.gameObject);

                    // Jump back to previous screen in preparation for the loop incrementing to the selected choice’s screen
                    i = System.Array.FindIndex(screens, s => s.id == selectedChoice.skipTo) - 1;
                    // For example, if skipTo matches the screen at index 4, i becomes 3 and the
                    // loop's increment lands on 4. Item and final handling are skipped for choice
                    // screens.
                    continue;
                }
                else
                {
                    if (screen.itemUnlocked != null)
                        Inventories.Inventory.I.AddItem(screen.itemUnlocked);

                    if (screen.final)
                        break;
                }
            }

            // Cleared before the slide-out, so a new Play during that animation will slide in
            // again.
            isInDialogue = false;
            yield return panel.DOAnchorPosY(panelBottomPosition, 1f / 3f).From(panelStandardPosition).SetEase(Ease.InQuint).WaitForCompletion();
            input.UI.ProgressDialogue.Disable();
            gameObject.SetActive(false);
            Player.I.enabled = true;
        }

        private IEnumerator DisplayScreen(Dialogue.Screen screen)
        {
            var wait = new WaitForSeconds(letterDelay);

            nameText.text = screen.character.name;

            text.text = screen.text;
            // Rebuilds the mesh so textInfo.characterCount reflects the new text before the loop
            // reads it.
            text.ForceMeshUpdate();

            skipped = false;
            text.maxVisibleCharacters = 0;
            for (int i = 0; i < text.textInfo.characterCount && !skipped; i++)
            {
                text.maxVisibleCharacters++;

                PlaySpeechSound(screen, i);

                yield return wait;
            }
            // Shows any remaining letters when typing was skipped.
            text.maxVisibleCharacters = text.textInfo.characterCount;

            // Reset so the press that skipped typing does not also close the screen. Choice
            // screens return at once so the caller can build buttons.
            skipped = false;
            if (screen.choices.Length == 0)
                yield return new WaitUntil(() => skipped);
        }

        private void PlaySpeechSound(Dialogue.Screen screen, int i)
        {
            // A zero pitchModulo or maxPitch on the screen falls back to the character's values.
            int pitchModulo = screen.pitchModulo == 0 ? screen.character.pitchModulo : screen.pitchModulo;
            float minPitch, maxPitch;
            if (screen.maxPitch == 0)
            {
                minPitch = screen.character.minPitch;
                maxPitch = screen.character.maxPitch;
            }
            else
            {
                minPitch = screen.minPitch;
                maxPitch = screen.maxPitch;
            }
            // With pitchModulo 2, sounds play on letters 0, 2, 4 and so on. With 3 sources, letter
            // 4 uses source 4/2 % 3 = 2 and letter 6 uses source 0, rotating through the sources.
            if (i % pitchModulo != 0)
                return;

            var speechSoundSource = audioSources[i / pitchModulo % audioSources.Length];
            speechSoundSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
            speechSoundSource.PlayOneShot(screen.character.speechSound ? screen.character.speechSound : defaultSpeechSound);
        }

        public void PresentItem(Inventories.InventoryItem item)
        {
            Dialogue.Interaction interaction;
            try
            {
                // Looks up the item first, then the null-key fallback entry. If either lookup
                // throws, the method returns and the current dialogue keeps running.
                interaction = currentDialogue.itemInteractions.GetValueOrDefault(item) ?? currentDialogue.itemInteractions[null];
            }
            catch
            {
                return;
            }

            // The stopped routine never reaches its own cleanup, so leftover choice buttons are
            // destroyed here.
            StopCoroutine(dialogueRoutine);

            foreach (Transform child in choicesContainer)
                Destroy(child.gameObject);

            // A separate Dialogue becomes currentDialogue through Play. Inline screens run under
            // the current dialogue.
            if (interaction.dialogue != null)
                Play(interaction.dialogue);
            else
                dialogueRoutine = StartCoroutine(ReadDialogue(interaction.screens));
        }
    }
}

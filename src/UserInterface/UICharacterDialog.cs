/*
 * A character dialog that shows a portrait, a title and a localized message. The message can play
 * a voice-over for the shown character. Each Tick, while pointer highlight is on, the panel is
 * fully opaque under the pointer and fades to a configurable alpha elsewhere. Pool reset turns
 * highlight back on.
 */
using UnityEngine;
using Framework.Services;
using Service.Audio;
using GentlyUI;
using GentlyUI.UIElements;

namespace UserInterface
{
    public class UICharacterDialog : UIBaseEZ2, IUITickable, IPooledUIResetter
    {
        [InjectService] protected IAudioService audioService;

        [SerializeField] UICharacterVisual avatarOutput;
        [SerializeField] UITextComponent titleOutput;
        [SerializeField] UITextComponent messageOutput;
        [Space]
        [SerializeField] CanvasGroup canvasGroup;

        /// <summary>
        /// Alpha used while the pointer is outside the dialog. It is set by SetTargetAlpha and
        /// applied only by Tick.
        /// </summary>
        private float targetAlpha = 1f;
        private bool pointerHighlight = true;

        public void SetTitle(int locaHash)
        {
            if (titleOutput != null)
                titleOutput.SetTextByLocaHash(locaHash);
        }

        public void SetMessage(int locaHash, bool playVoiceOver = true)
        {
            messageOutput.SetTextByLocaHash(locaHash);

            // The same loca hash that sets the text also picks the voice-over. The character is
            // read from the avatar, so SetCharacter should run first for a matching voice.
            if (playVoiceOver)
                this.audioService.PlayVoiceOverByIngameCharacter(locaHash, avatarOutput.GetCharacter(), Data.AudioEffect.AddDistort);
        }

        public void SetCharacter(int characterRandomId)
        {
            this.avatarOutput.SetCharacter(characterRandomId);
        }

        /// <summary>
        /// Turning highlight off freezes the alpha at whatever Tick last set. Turning it on forces
        /// full opacity at once rather than waiting for the next Tick.
        /// </summary>
        public void TogglePointerHighlight(bool activate)
        {
            this.pointerHighlight = activate;

            if (this.pointerHighlight)
            {
                this.canvasGroup.alpha = 1f;
            }
        }

        public void SetTargetAlpha(float alpha)
        {
            this.targetAlpha = alpha;
        }

        public virtual void Tick(float unscaledDeltaTime)
        {
            if (!pointerHighlight)
                return;

            // Hit-tests the pointer against this RectTransform in screen space through the UI
            // camera.
            if (RectTransformUtility.RectangleContainsScreenPoint(RectTransform, UIManager.Instance.GetCurrentPointerEventData().position, UIManager.UICamera))
            {
                this.canvasGroup.alpha = 1f;
            }
            else
            {
                this.canvasGroup.alpha = this.targetAlpha;
            }
        }

        public void CreatePooledUICache() { }

        public void ResetPooledUI()
        {
            this.TogglePointerHighlight(true);
        }
    }
}

/*
 * This view shows a character's spoken line as subtitles and plays its voice-over. It closes
 * itself once the voice-over is no longer playing and at least five seconds have passed. Each data
 * delivery first returns all current subtitle elements to the spawner pool. For
 * CharacterDialogData, the localized message is then split by Wrap with a limit of 100, and one
 * pooled UISubtitle is created per piece. Tick accumulates unscaled time in displayTimer, which
 * each new dialog resets, and closing returns the subtitles again.
 */
using System.Collections.Generic;
using System.IO;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;

namespace UserInterface
{
    using Data;
    using Service.Asset;
    using Service.Localization;
    using UnityEngine;
    using Components;
    using Service.EntityManager;

    public class UIView_Subtitles : UIView, IUITickable
    {
        [Framework.Services.InjectService]
        private ILocalizationService localizationService;

        [Framework.Services.InjectService]
        private IEntityManagerService entityManagerService;

        [Framework.Services.InjectService]
        private IAssetService assetService;

        [SerializeField]
        private RectTransform content;

        /// <summary>
        /// The prefab path for pooled subtitles is joined with the platform's directory separator.
        /// </summary>
        private string subtitlePath = Path.Join("UI", "Elements", "subtitle");

        /// <summary>
        /// These are the live subtitle elements. ResetSubtitles returns each one to the pool and
        /// empties the list.
        /// </summary>
        private List<UISubtitle> subtitles = new List<UISubtitle>();

        private const int MAX_LENGTH_PER_SUBTITLE_LINE = 100;

        private const float MIN_DISPLAY_TIME = 5f;
        /// <summary>
        /// Unscaled seconds since the last dialog arrived. Data that is not a dialog clears the
        /// subtitles but leaves this timer running.
        /// </summary>
        private float displayTimer = 0;

        public override string ViewType => "SUBTITLES";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            OnDataReceived(data);
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);
            OnDataReceived(data);
        }

        private void OnDataReceived(object data)
        {
            // Reset all subtitles everytime new data comes in
            ResetSubtitles();

            if (data is CharacterDialogData)
            {
                var dialogData = (CharacterDialogData)data;
                displayTimer = 0f; // reset timer at start

                var message = localizationService.GetLocalization(dialogData.messageLocaHash);
                // Each piece returned by Wrap becomes its own subtitle element, in order.
                var subtitlesAsText = message.Wrap(MAX_LENGTH_PER_SUBTITLE_LINE);

                for (int i = 0, l = subtitlesAsText.Length; i < l; i++)
                {
                    var subtitle = UISpawner<UISubtitle>.SpawnUI(subtitlePath, content);
                    subtitle.SetTextByString(subtitlesAsText[i]);
                    subtitles.Add(subtitle);
                }

                // An entity without a character component yields the default IngameCharacter, and
                // that value is still passed to the voice-over call.
                var ingameCharacter = GetIngameCharacter(dialogData.characterEntity);
                audioService.PlayVoiceOverByIngameCharacter(dialogData.messageLocaHash, ingameCharacter);
            }
        }

        private IngameCharacter GetIngameCharacter(int entity)
        {
            var interWorld = entityManagerService.GetInterWorld();
            if (interWorld.HasCharacterComponent(entity, out CharacterComponent cc))
            {
                return assetService.GetCharacter(cc.CharacterId);
            }

            return default(IngameCharacter);
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            ResetSubtitles();
        }

        public void Tick(float unscaledDeltaTime)
        {
            displayTimer += unscaledDeltaTime;

            // Both conditions must hold. For example, a 2-second voice-over keeps the subtitles up
            // until 5 seconds have passed, and a 9-second one keeps them until it stops playing.
            if (!audioService.IsVoiceOverPlaying() && displayTimer >= MIN_DISPLAY_TIME)
            {
                uiService.CloseView(CanvasType.Expedition, ViewType);
            }
        }

        private void ResetSubtitles()
        {
            for (int i = 0, l = subtitles.Count; i < l; i++)
            {
                UISpawner<UISubtitle>.ReturnUI(subtitles[i]);
            }
            // The list is cleared after the loop, so elements already returned to the pool are not
            // returned again on the next reset.
            subtitles.Clear();
        }

    }
}

/*
 * Shows a timed highlight banner for custom messages and newly unlocked technologies, one entry at
 * a time. Custom messages arrive as open data or broadcasts, and unlocks arrive through the
 * technology service's observable; both are queued. When choosing the next entry, queued custom
 * messages are taken before queued techs. TryShowNext runs whenever something is queued and
 * whenever the main container finishes hiding, and it does nothing while the eight-second timer
 * runs. Tick counts the timer down, updates the timer image, and hides the banner once time is up
 * and the pointer is not over it.
 */
#region

using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Input;
using Service.Localization;
using Service.Technology;
using Service.UIData;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Color = UnityEngine.Color;

#endregion

namespace UserInterface
{
    public class UIView_NotificationHighlightData
    {
        /// <summary>
        /// Localization hash for the title. The replacements apply to both the title and the
        /// subtitle.
        /// </summary>
        public int titleLocaKey;
        /// <summary>
        /// Passed to PlaySoundUI when this message is shown.
        /// </summary>
        public int audioHash;

        [Tooltip("Subtitle to show. 0 hides the subtitle.")]
        public int subTitleLocaKey;

        /// <summary>
        /// May be null; it is passed unchanged to Localize.
        /// </summary>
        public Dictionary<string, string> replacements;
    }

    public class UIView_NotificationHighlight : UIView, IUITickable
    {
        private string technologyOutputPath = Path.Join("UI", "Elements", "technologyOutput");

        [InjectService] private ITechnologyService technologyService;
        [InjectService] private ILocalizationService localizationService;
        [InjectService] private IAssetService assetService;
        [InjectService] private IUIDataService uiDataService;
        [InjectService] private IInputService inputService;

        [SerializeField] private GMAnimatedContainer mainContainer;

        [Space]
        [SerializeField]
        private UITextComponent titleOutput;
        [SerializeField] private UITextComponent subTitleOutput;

        [Space]
        [SerializeField]
        private GMAnimatedContainer titleContainer;

        [SerializeField] private GMAnimatedContainer subContainer;
        [SerializeField] private GMAnimatedContainer[] titleArrows;

        [Space]
        [SerializeField]
        private GMSlicedFilledImage timerOutput;

        private const float SHOWTIME = 8;

        /// <summary>
        /// Seconds left for the current entry. A value above 0 means an entry is on screen, and
        /// TryShowNext returns at once.
        /// </summary>
        private float timer;

        /// <summary>
        /// Each element is one batch of tech IDs that is shown together in a single banner.
        /// </summary>
        private Queue<List<int>> newTechsQueue = new();

        /// <summary>
        /// Outputs spawned for the current tech batch; they are returned to the pool when the next
        /// entry is shown or the view is reset.
        /// </summary>
        private List<UIBehaviour> spawnedSubInfos = new();

        private Queue<UIView_NotificationHighlightData> customMessagesQueue = new();

        public override string ViewType => "NotificationHighlight";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // Hidden instantly before the OnHide handler is attached.
            Hide(true);

            // Each completed hide tries the next entry, which chains the queue. The handler is
            // removed in OnCloseViewFinished, so repeated opens do not stack handlers.
            mainContainer.OnHide += TryShowNext;

            //subscribe listeners
            technologyService.GetRecentlyUnlockedTechnologiesObservable()
                             .SubscribeTo(this, OnTechnologiesChanged, true);

            // Non-null data goes through the same path as broadcasts; OnDataReceived ignores any
            // other type.
            if (data != null)
            {
                OnDataReceived(data);
            }
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);

            OnDataReceived(data);
        }

        private void OnDataReceived(object data)
        {
            if (data is UIView_NotificationHighlightData casted)
            {
                customMessagesQueue.Enqueue(casted);
                TryShowNext();
            }
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            // Unsubscribed before the instant hide below, so that hide cannot start another entry.
            mainContainer.OnHide -= TryShowNext;

            Hide(true);

            // Reset so that TryShowNext is not blocked on the next open.
            timer = 0;
        }

        private void Show(bool instant)
        {
            mainContainer.ShowContainer(instant);

            titleContainer.ShowContainer(instant);
            subContainer.ShowContainer(instant);

            ToggleArrows(true, instant);
        }

        private void Hide(bool instant)
        {
            mainContainer.HideContainer(instant);

            titleContainer.HideContainer(instant);
            subContainer.HideContainer(instant);

            ToggleArrows(false, instant);
        }

        private void ToggleArrows(bool show, bool instant)
        {
            for (int i = 0, c = titleArrows.Length; i < c; i++)
            {
                if (show)
                {
                    titleArrows[i].ShowContainer(instant);
                }
                else
                {
                    titleArrows[i].HideContainer(instant);
                }
            }
        }

        private void OnTechnologiesChanged(List<int> newTechs)
        {
            // An empty list is ignored entirely, including the clear call below.
            if (newTechs.Count > 0)
            {
                List<int> filtered = new();

                for (int i = 0, c = newTechs.Count; i < c; i++)
                {
                    int techID = newTechs[i];
                    var techAsset = assetService.GetTechnology(techID);
                    if (!techAsset.startUnlocked) //only show techs that aren't unlocked from the start
                    {
                        filtered.Add(techID);
                    }
                }

                // If every tech was filtered out, nothing is queued, but the recent list is still
                // cleared.
                if (filtered.Count > 0)
                {
                    newTechsQueue.Enqueue(filtered);
                    TryShowNext();
                }

                //clear recent techs list
                technologyService.ClearRecentlyUnlockedTechnologies();
            }
        }

        private void TryShowNext()
        {
            // While an entry is visible, the next one waits; the OnHide handler calls this again
            // once the banner finishes hiding.
            if (timer > 0)
            {
                return;
            }

            // Outputs are cleared even when both queues are empty, so a finished banner keeps no
            // tech items.
            ClearCurrentOutputs();

            if (customMessagesQueue.Count > 0)
            {
                // StartTimer shows the containers and then the content is filled, both within the
                // same call.
                StartTimer();
                ShowCutomMessage();
            }
            else if (newTechsQueue.Count > 0)
            {
                StartTimer();
                ShowTechs();
            }
        }

        private void ShowCutomMessage()
        {
            UIView_NotificationHighlightData data = customMessagesQueue.Dequeue();

            localizationService.Localize(data.titleLocaKey, titleOutput, data.replacements);
            // A subtitle key of 0 hides the subtitle, as the data field's tooltip states.
            if (data.subTitleLocaKey != 0)
            {
                localizationService.Localize(data.subTitleLocaKey, subTitleOutput, data.replacements);
                subTitleOutput.gameObject.SetActive(true);
            }
            else
            {
                subTitleOutput.gameObject.SetActive(false);
            }

            audioService.PlaySoundUI(data.audioHash);
        }

        private void ShowTechs()
        {
            localizationService.Localize(-1092045108, titleOutput); //tech researched headline
            subTitleOutput.gameObject.SetActive(false);
            
            var currentTechs = newTechsQueue.Dequeue();
            for (int i = 0, c = currentTechs.Count; i < c; i++)
            {
                var techAsset = assetService.GetTechnology(currentTechs[i]);
                // A building tech spawns an output only if its entity definition has an
                // EntityInfoComponent; otherwise that tech adds no item.
                if (techAsset is Data.Technology.TechnologyBuilding techBuilding)
                {
                    var defAsset = assetService.GetEntityDefinition(techBuilding.building);
                    var icon = uiDataService.GetIconForBuilding(techBuilding.building, defAsset);

                    if (defAsset.GetComponent<Components.EntityInfoComponent>(out var info))
                    {
                        var techItem = UISpawner<UITechnologyOutput>.SpawnUI(technologyOutputPath, subContainer.transform as RectTransform);

                        techItem.Setup(icon, new TooltipData(techItem.transform as RectTransform,
                                                                                         typeof(UIDef_EntityTooltip),
                                                                                         new UIDef_EntityTooltipData
                                                                                         { id = techBuilding.building, skipZoneInfo = true }));
                        spawnedSubInfos.Add(techItem);
                    }
                }
                else
                {
                    //generic tech output
                    var icon = assetService.GetSprite(techAsset.technologyID);
                    
                    var techItem = UISpawner<UITechnologyOutput>.SpawnUI(technologyOutputPath, subContainer.transform as RectTransform);

                    techItem.Setup(icon, new TooltipData(techItem.transform as RectTransform,
                      typeof(UIDef_SimpleTooltip),
                      new UIDef_SimpleTooltipData
                      {
                          icon = icon,
                          title = techAsset.ui.nameLocaHash,
                          description = techAsset.ui.descriptionLocaHash
                      }));
                    spawnedSubInfos.Add(techItem);
                }
                
            }

            //play audio
            audioService.PlaySoundUI(1543868804);
        }

        private void ClearCurrentOutputs()
        {
            // Only UITechnologyOutput items are returned to the pool; any other entry is simply
            // dropped when the list is cleared.
            for (int i = 0, c = spawnedSubInfos.Count; i < c; i++)
            {
                var component = spawnedSubInfos[i];
                if (component is UITechnologyOutput tech)
                {
                    UISpawner<UITechnologyOutput>.ReturnUI(tech);
                }
            }

            spawnedSubInfos.Clear();
        }

        private void StartTimer()
        {
            // The timer starts at the full 8 seconds, so the fill is 0 when the banner appears.
            timer = SHOWTIME;

            UpdateTimerOutput();

            Show(false);
        }

        public void Tick(float unscaledDeltaTime)
        {
            var inputState = inputService.GetCurrentInputState();

            // The pointer test runs every tick, whether or not the timer is active.
            bool isPointerOnMe = RectTransformUtility.RectangleContainsScreenPoint((mainContainer.transform as RectTransform),
                                                                                   inputState.pointerPosition,
                                                                                   UIManager.UICamera);

            if (timer > 0)
            {
                // Each frame's delta is capped at 1/30 s, so a 0.5 s hitch removes only about
                // 0.033 s. At low frame rates the banner therefore stays up longer than 8 real
                // seconds.
                unscaledDeltaTime = Mathf.Min(unscaledDeltaTime, 1f / 30f);

                timer -= unscaledDeltaTime;
                UpdateTimerOutput();

                if (timer <= 0)
                {
                    //time is up, hide elements
                    if (!isPointerOnMe) //do not hide elements when pointer is over the view
                    {
                        Hide(false);
                    }

                    return;
                }
            }
            else
            {
                //timer is not active, hide elements on pointer off
                if (mainContainer.gameObject.activeSelf)
                {
                    if (!isPointerOnMe)
                    {
                        Hide(false);
                    }
                }
            }
        }

        private void UpdateTimerOutput()
        {
            // For example, timer 6 gives a fill of 0.25 and an alpha of 0.1, while timer 0 gives a
            // fill of 1 and an alpha of 0.4. The last tick can push the timer slightly negative
            // and the fill slightly past 1.
            timerOutput.fillAmount = 1f - (timer / SHOWTIME);

            var col = timerOutput.color;
            col.a = timerOutput.fillAmount * 0.4f;
            timerOutput.color = col;
        }

        public override void ResetView()
        {
            base.ResetView();

            // Clears queued tech batches, spawned outputs and the timer, so the next open starts
            // without pending tech entries.
            newTechsQueue.Clear();
            ClearCurrentOutputs();

            timer = 0;
        }
    }
}

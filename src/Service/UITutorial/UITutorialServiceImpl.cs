/*
 * Queues tutorial info popups pushed in by other systems and shows them one at a time on the
 * Tutorial canvas, spaced by a half-second delay in unscaled time. The queue, the skip flag and
 * the list of identifiers already shown live in ServiceData from the data service, so OnNewSession
 * or OnSaveGameLoaded must run before Tick or any trigger call. Tick counts down the delay and
 * shows the next entry only when IsTutorialInfoAllowed passes, while other code can also call
 * TryShowNextTutorialInfo to advance at once. Each shown identifier is recorded and is not queued
 * again.
 */
using System.Threading.Tasks;
using UnityEngine;
using System.Collections.Generic;
using Framework.Services;
using Service.Data;
using Service.UI;
using UserInterface;
using Service.Audio;

namespace Service.UITutorial
{
    public partial class UITutorialServiceImpl : IUITutorialService
    {
        /*
         * Service for the given tutorial solution. Allows external systems to push tutorial data through.
         */

        //DI
        [InjectService] private IDataService dataService;
        [InjectService] private IUIService uiService;
        [InjectService] private IAudioService audioService;

        private ServiceData serviceData;

        private const float DELAY_TIME = 0.5f;
        private float currentDelayTimer;

        /// <summary>
        /// An entry is dropped when tutorials are skipped, when an equal entry is already queued,
        /// or when its identifier has already been shown.
        /// </summary>
        public void TryTriggerTutorialInfo(UIVIEW_Tutorial_InfoData infoData)
        {
            if (!serviceData.skipTutorials && !serviceData.dataQueue.Contains(infoData) && !serviceData.alreadyDisplayedTutorials.Contains(infoData.identifier))
            {
                serviceData.dataQueue.Enqueue(infoData);
            }
        }

        public void ToggleSkipTutorials(bool skipTutorials)
        {
            // Turning skip on also empties the queue; turning it off brings nothing back.
            serviceData.skipTutorials = skipTutorials;
            if (serviceData.skipTutorials)
            {
                serviceData.dataQueue.Clear();
            }
        }

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {
            serviceData = dataService.Get<ServiceData>(true);
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
            serviceData = dataService.Get<ServiceData>(true);
            // Saves without the shown-identifiers list get an empty one, so the later Contains and
            // Add calls have a list to use.
            if (serviceData.alreadyDisplayedTutorials == null)
            {
                serviceData.alreadyDisplayedTutorials = new List<string>();
            }
        }

        public void Tick()
        {
            // Example: with an item queued and the timer at 0.5, after 0.5 s of unscaled time the
            // timer reaches zero, the item is shown if allowed, and the timer returns to 0.5, so a
            // blocked item is retried every half second, whatever the time scale.
            if (serviceData.dataQueue.Count > 0)
            {
                currentDelayTimer -= Time.unscaledDeltaTime;
                if (currentDelayTimer <= 0)
                {
                    if (IsTutorialInfoAllowed())
                    {
                        TryShowNextTutorialInfo();
                    }
                    currentDelayTimer = DELAY_TIME;
                }
            }
            else if (currentDelayTimer < DELAY_TIME)
            {
                // With an empty queue the timer is held at the full delay, so a newly queued item
                // waits the whole half second before it is shown.
                currentDelayTimer = DELAY_TIME;
            }
        }

        private bool IsTutorialInfoAllowed()
        {
            return !uiService.IsViewOpen(CanvasType.Tutorial, "INFO") //Is another tutorial info open? (If widgets need to be attached for some reason, this needs to update tutorials that are waiting)
                && !audioService.IsVoiceOverPlaying() //Do not display tutorials while voice over is playing
                && (uiService.IsViewOpen(CanvasType.Ingame, "HUD") //Is ingame view open right now? (Don't display outside of expedition/session)
                    || uiService.IsViewOpen(CanvasType.Ingame, "Hub")
                    || uiService.IsViewOpen(CanvasType.Expedition, "HUD"));
        }

        /// <summary>
        /// The identifier is dequeued and recorded before the view opens, so the entry counts as
        /// shown even if the view is closed right away; false means nothing was queued, which lets
        /// the escape handling close the INFO view.
        /// </summary>
        public bool TryShowNextTutorialInfo()
        {
            if (serviceData.dataQueue.Count > 0)
            {
                UIVIEW_Tutorial_InfoData currentTutorial = serviceData.dataQueue.Dequeue();
                AddToAlreadyDisplayedTutorials(currentTutorial.identifier);
                uiService.OpenView(CanvasType.Tutorial, "INFO", currentTutorial, true);
                return true;
            }
            return false;
        }

        private void AddToAlreadyDisplayedTutorials(string identifier)
        {
            if (!serviceData.alreadyDisplayedTutorials.Contains(identifier))
            {
                serviceData.alreadyDisplayedTutorials.Add(identifier);
            }
        }

        public void TryTriggerExpeditionTutorial()
        {
            // Queues the four expedition steps in order; any step already shown or queued is
            // skipped on its own, so a partly seen sequence resumes with the remaining steps.
            TryTriggerTutorialInfo(new UIVIEW_Tutorial_InfoData()
            {
                identifier = "tutorial_expedition01", 
                entityType = EZ2EnumPool.TutorialEntityEnum.UI_TutorialPointer,
                alignment = TextAnchor.LowerCenter,
                headlineLocaHash = 1179021075,
                messageLocaHash = -1632050671
            });

            TryTriggerTutorialInfo(new UIVIEW_Tutorial_InfoData()
            {
                identifier = "tutorial_expedition02", 
                entityType = EZ2EnumPool.TutorialEntityEnum.UI_POI, 
                alignment = TextAnchor.UpperCenter,
                viewportPosition = new Vector2(0.5f, 0.9f),
                headlineLocaHash = 2141864836,
                messageLocaHash = 1439119744
            });


            TryTriggerTutorialInfo(new UIVIEW_Tutorial_InfoData()
            {
                identifier = "tutorial_expedition03", 
                entityType = EZ2EnumPool.TutorialEntityEnum.UI_POI, 
                alignment = TextAnchor.LowerRight,
                viewportPosition = new Vector2(0.8f, 0.1f),
                headlineLocaHash = 804540297,
                messageLocaHash = 382570075
            });
            
            TryTriggerTutorialInfo(new UIVIEW_Tutorial_InfoData()
            {
                identifier = "tutorial_expedition04", 
                entityType = EZ2EnumPool.TutorialEntityEnum.UI_POI, 
                alignment = TextAnchor.LowerRight,
                viewportPosition = new Vector2(0.8f, 0.1f),
                headlineLocaHash = 1818245114,
                messageLocaHash = -726769462
            });
        }
    }
}

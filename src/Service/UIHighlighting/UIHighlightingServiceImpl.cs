/*
 * Keeps reference-counted UI highlights of two kinds: generic highlights keyed by an integer
 * identifier, and specific highlights keyed by a UIHighlightType that can carry custom data. Start
 * and Stop calls raise and lower a per-key count, and visuals are switched on only when a count
 * goes from 0 to 1 and off only when it falls back to 0. Register methods attach or spawn
 * highlight components and then match them to the current counts, so a highlight may be started
 * before or after its UI element registers. Session and save-load hooks clear every count, and a
 * global event-service variable can block a specific type from starting.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Framework.Services;
using GentlyUI.ModularUI;
using Service.EventService;
using Service.EventService.Events;
using GentlyUI.UIElements;
using UserInterface;
using UnityEngine;

namespace Service.UIHighlighting
{
    public partial class UIHighlightingServiceImpl : IUIHighlightingService, IService
    {
        /// <summary>
        /// Held by reference in the dictionary, so the count can be changed in place through a
        /// lookup without writing the entry back.
        /// </summary>
        public class ActiveUIHighlightData
        {
            [Tooltip("Number of goals that want to highlight." +
                     "Highlight should only be disabled once the number of requested highlights is 0.")]
            public int highlightCount;
            [Tooltip("Custom data that can be set for this highlight.")]
            public object customData;
        }
        
        /// <summary>
        /// Generic identifier to number of pending start requests; a key exists only while its
        /// count is at least 1.
        /// </summary>
        private Dictionary<int, int> activeGenericHighlights = new Dictionary<int, int>();
        /// <summary>
        /// Specific type to its count and custom data; an entry is created by the first start and
        /// removed when the count reaches 0.
        /// </summary>
        private Dictionary<IUIHighlightingService.UIHighlightType, ActiveUIHighlightData> activeUIHighlights = new Dictionary<IUIHighlightingService.UIHighlightType, ActiveUIHighlightData>();
        /// <summary>
        /// At most one registered component per generic identifier; later registrations for the
        /// same identifier are ignored.
        /// </summary>
        private Dictionary<int, UIHighlightGeneric> genericHighlights = new Dictionary<int, UIHighlightGeneric>();
        /// <summary>
        /// Specific highlights grouped by type; one type can drive many UI elements at once.
        /// </summary>
        private Dictionary<IUIHighlightingService.UIHighlightType, List<UIHighlight>> specificHighlights = new Dictionary<IUIHighlightingService.UIHighlightType, List<UIHighlight>>();

        private string genericHighlightPath = Path.Join("UI", "Elements", "uiHighlightGeneric");
        private string highlightingVisualsPath = Path.Join("UI", "Elements", "uiHighlightingVisuals");
        
        /// <summary>
        /// Used only to read the global disable variables in IsSpecificHighlightDisabled.
        /// </summary>
        [InjectService]
        private IEventService eventService;

        #region Generic Highlight
        /// <summary>
        /// The count is recorded even when no component is registered yet, so a later registration
        /// shows it. Two starts followed by one stop leave the highlight visible with a count of 1.
        /// </summary>
        public void StartGenericHighlight(int genericHighlightIdentifier)
        {
            if (activeGenericHighlights.ContainsKey(genericHighlightIdentifier))
            {
                activeGenericHighlights[genericHighlightIdentifier]++;
                return;
            }
            activeGenericHighlights[genericHighlightIdentifier] = 1;

            if (genericHighlights.TryGetValue(genericHighlightIdentifier, out UIHighlightGeneric highlight))
            {
                highlight.StartHighlight();
            }
        }
        
        public void StopGenericHighlight(int genericHighlightIdentifier)
        {
            // Unknown identifiers are ignored, so extra stops cannot push a count below zero or
            // hide anything.
            if (activeGenericHighlights.TryGetValue(genericHighlightIdentifier, out int highlightCount))
            {
                highlightCount--;
                if (highlightCount <= 0)
                {
                    activeGenericHighlights.Remove(genericHighlightIdentifier);
                    if (genericHighlights.TryGetValue(genericHighlightIdentifier, out UIHighlightGeneric highlight))
                    {
                        highlight.StopHighlight();
                    }
                }
                else
                {
                    activeGenericHighlights[genericHighlightIdentifier] = highlightCount;
                }
            }
        }

        private bool IsGenericHighlightActive(int highlightIdentifier)
        {
            return activeGenericHighlights.ContainsKey(highlightIdentifier);
        }
        #endregion

        #region Specific Highlight

        public void StartUIHighlight(IUIHighlightingService.UIHighlightType highlightingType, object data = null)
        {
            // A disabled type returns before counting, so its matching Stop later finds no entry
            // and does nothing.
            if (IsSpecificHighlightDisabled(highlightingType))
            {
                return;
            }

            if (activeUIHighlights.ContainsKey(highlightingType))
            {
                activeUIHighlights[highlightingType].highlightCount++;
                return;
            }
            // Custom data is stored only by the first start; later starts for an active type only
            // increment and never replace it.
            activeUIHighlights[highlightingType] = new ActiveUIHighlightData() {highlightCount = 1, customData = data};
            
            if (specificHighlights.TryGetValue(highlightingType, out List<UIHighlight> uiHighlights))
            {
                int count = uiHighlights.Count;
                for (int i = 0; i < count; i++)
                {
                    uiHighlights[i].StartHighlight();
                }
            }
        }

        public void StopUIHighlight(IUIHighlightingService.UIHighlightType highlightingType)
        {
            if (!activeUIHighlights.ContainsKey(highlightingType))
            {
                return;
            }
            
            // The count is read into a local, decremented, and written back only if it stays
            // positive; otherwise the entry is removed.
            int highlightCount = activeUIHighlights[highlightingType].highlightCount;
            highlightCount--;
            if (highlightCount <= 0)
            {
                activeUIHighlights.Remove(highlightingType);
                if (specificHighlights.TryGetValue(highlightingType, out List<UIHighlight> uiHighlights))
                {
                    int count = uiHighlights.Count;
                    for (int i = 0; i < count; i++)
                    {
                        uiHighlights[i].StopHighlight();
                    }
                }
            }
            else
            {
                activeUIHighlights[highlightingType].highlightCount = highlightCount;
            }
        }

        private bool IsSpecificHighlightActive(IUIHighlightingService.UIHighlightType highlightingType)
        {
            return activeUIHighlights.ContainsKey(highlightingType);
        }
        #endregion

        public void StopAllHighlights()
        {
            // Keys are copied first because StopUIHighlight removes entries from the dictionary
            // while the loop runs.
            List<IUIHighlightingService.UIHighlightType> allActiveUIHighlights = activeUIHighlights.Keys.ToList();
            int count = allActiveUIHighlights.Count;
            for (int i = 0; i < count; i++)
            {
                IUIHighlightingService.UIHighlightType uiHighlight = allActiveUIHighlights[i];
                // Setting the count to 0 makes the following Stop decrement it to -1, which takes
                // the removal branch, so one call hides a type whatever number of starts are
                // pending.
                activeUIHighlights[uiHighlight].highlightCount = 0;
                StopUIHighlight(uiHighlight);
            }

            activeUIHighlights.Clear();


            List<int> allActiveGenericHighlights = activeGenericHighlights.Keys.ToList();
            int count2 = allActiveGenericHighlights.Count;
            for (int i = 0; i < count2; i++)
            {
                int uiHighlight = allActiveGenericHighlights[i];
                // Same forcing as above, so StopGenericHighlight removes and hides each identifier
                // in one call.
                activeGenericHighlights[uiHighlight] = 0;
                StopGenericHighlight(uiHighlight);
            }
            
            activeGenericHighlights.Clear();
        }

        #region Registration / Unregistration
        
        /// <summary>
        /// Looks for an existing UIHighlightGeneric among the interactable's children, inactive
        /// ones included, and marks it custom; if none is found, one is spawned from
        /// genericHighlightPath under the interactable.
        /// </summary>
        public void RegisterGenericUIHighlight(int highlightIdentifier, GMSelectable interactable)
        {
            if (!genericHighlights.ContainsKey(highlightIdentifier))
            {
                var highlightGeneric = interactable.GetComponentInChildren<UIHighlightGeneric>(true);
                //Spawn highlight at the same place as we there is not one with the interactable
                if ( highlightGeneric == null)
                {
                    highlightGeneric = UISpawner<UIHighlightGeneric>.SpawnUI(genericHighlightPath, interactable.transform as RectTransform);
                } //If there is a generic highlight in the interactable, set it up for highlighting
                else
                {
                    highlightGeneric.SetCustomHighlight();
                }

                // The image component on the highlight's parent is passed in along with the
                // highlight's own rect and image.
                SetupHighlightVisuals(highlightGeneric.transform as RectTransform, highlightGeneric.Image, highlightGeneric.transform.parent.GetComponent<GMImageComponent>());
                
                highlightGeneric.SetHighlightIdentifier(highlightIdentifier, interactable);
                
                
                // Stored before the state check so that later Start and Stop calls for this
                // identifier reach the component.
                genericHighlights.Add(highlightIdentifier, highlightGeneric);

                // Matches the new component to the current count, which covers a start that
                // happened before registration.
                if (IsGenericHighlightActive(highlightIdentifier))
                {
                    highlightGeneric.StartHighlight();
                }
                else
                {
                    highlightGeneric.StopHighlight();
                }
            }
        }
        
        public void UnregisterGenericUIHighlight(int highlightIdentifier)
        {
            if (genericHighlights.TryGetValue(highlightIdentifier, out UIHighlightGeneric highlightGeneric))
            {
                highlightGeneric.StopHighlight();
                // Spawned highlights go back to UISpawner; custom ones belong to the interactable
                // and are only hidden.
                if (!highlightGeneric.CustomHighlight)
                {
                    UISpawner<UIHighlightGeneric>.ReturnUI(highlightGeneric);
                }

                genericHighlights.Remove(highlightIdentifier);
            }
        }

        public void RegisterSpecificUIHighlight(UIHighlightSpecific specificHighlight)
        {
            //If there is no highlight registered for that type, add a list
            if (!specificHighlights.ContainsKey(specificHighlight.HighlightingType))
            {
                // The list for a type is created on the first registration of that type.
                specificHighlights.Add(specificHighlight.HighlightingType, new List<UIHighlight>());
            }

            if (specificHighlights.TryGetValue(specificHighlight.HighlightingType, out List<UIHighlight> uiHighlights))
            {
                // A component that is already listed skips setup but still reaches the state sync
                // below.
                if (!uiHighlights.Contains(specificHighlight))
                {
                    //If there is no specific image set, spawn a new one to highlight
                    if (specificHighlight.Image == null)
                    {
                        // Without an assigned image, a visuals image is spawned under the
                        // highlight's own transform and handed to Setup.
                        var highlightImage =
                            UISpawner<GMImageComponent>.SpawnUI(highlightingVisualsPath, specificHighlight.transform as RectTransform);

                        //Setup highlighting visuals
                        specificHighlight.Setup(highlightImage);
                        
                        //If there is an image component on the parent, use that for selecting the image type
                        var parentImage = specificHighlight.GetComponent<GMImageComponent>();
                        SetupHighlightVisuals(highlightImage.transform as RectTransform, highlightImage, parentImage);
                    }
                    else //Set it up for highlighting
                    {
                        specificHighlight.Setup(specificHighlight.Image);
                    }
                    
                    specificHighlights[specificHighlight.HighlightingType].Add(specificHighlight);
                }
            }
            
            // Runs for new and repeated registrations alike, so the element matches whether its
            // type is currently counted as active.
            if (IsSpecificHighlightActive(specificHighlight.HighlightingType))
            {
                specificHighlight.StartHighlight();
            }
            else
            {
                specificHighlight.StopHighlight();
            }
        }

        /// <summary>
        /// Returns the data from the first start while the type is active; null when it is inactive
        /// or was started without data.
        /// </summary>
        public object GetCustomDataForSpecificHighlight(IUIHighlightingService.UIHighlightType highlightingType)
        {
            if (activeUIHighlights.TryGetValue(highlightingType, out ActiveUIHighlightData highlightData))
            {
                return highlightData.customData;
            }

            return null;
        }

        public void UnregisterSpecificUIHighlight(GMSelectable interactable)
        {
            // The UIHighlightSpecific is looked up on the interactable's own GameObject, not on
            // its children.
            if (interactable.TryGetComponent(out UIHighlightSpecific specificHighlight))
            {
                // The indexer throws KeyNotFoundException if no highlight of this type was ever
                // registered.
                if (specificHighlights[specificHighlight.HighlightingType].Contains(specificHighlight))
                {
                    specificHighlight.StopHighlight();
                    specificHighlights[specificHighlight.HighlightingType].Remove(specificHighlight);
                    // UnityEngine.Object.Destroy removes only the component; the GameObject and
                    // any spawned image under it remain.
                    Object.Destroy(specificHighlight);
                }
            }
        }

        #endregion

        #region IService Methods

        public async Task InitializeAsync()
        {
            // Needs no setup; yielding just lets the method finish asynchronously.
            await Task.Yield();
        }

        public void OnExitSession()
        {
            // Counts from an ended session must not keep highlights on or carry over into the next
            // one.
            StopAllHighlights();
        }

        public void OnNewSession()
        {
            StopAllHighlights();
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            // Highlights are reset before the yield, so the old state is gone before the loaded
            // save's code continues.
            StopAllHighlights();
            await Task.Yield();
        }
        #endregion

        public bool IsHighlightingAllowedForEvent(GeneralEvent generalEvent)
        {
            // A null event never allows highlighting; otherwise the flag comes from the event's
            // chain data.
            if (generalEvent == null)
            {
                return false;
            }
            return generalEvent.parentChain.eventChainData.enableUIHighlighting;
        }

        public bool IsSpecificHighlightDisabled(IUIHighlightingService.UIHighlightType type)
        {
            // The variable name is "DisableHighlight_" plus the enum name, so type X reads
            // DisableHighlight_X; only a value of exactly 1 disables it.
            return eventService.GetGlobalVariable("DisableHighlight_" + type.ToString()) == 1;
        }
    }
}

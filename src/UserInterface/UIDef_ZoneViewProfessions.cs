/*
 * Builds the profession worker sliders for a zone, grouped into category containers inside a
 * scroll view, with a pinned container first for pinned professions. A coroutine spawns the
 * content and may spread it over several frames. OnZoneChanged subscribes to profession limits,
 * counts, requested amounts and customized UI data, and all of these lead to UpdateUI. UpdateUI
 * either re-parents sliders between the pinned and category containers or refreshes every slider
 * and container visibility. A slider whose limit is 0 is hidden, and displayedProfessionCount
 * counts the visible ones. OnDispose stops the coroutine and returns all spawned elements.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Modsettings;
using Service.CustomizableUI;
using Service.Data;
using Service.ZoneProfession;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_ZoneViewProfessions : UIDefinitionZone
    {
        [InjectService]
        private Service.Asset.IAssetService assetService;
        [InjectService]
        private Service.UIData.IUIDataService uiDataService;
        [InjectService]
        private ICustomizableUIService customizableUIService;
        [InjectService]
        private IZoneProfessionService zoneProfessionService;

        private ScrollRect scrollView;
        /// <summary>
        /// Keyed by profession ID. Dictionary.Add throws if the same profession appears in two
        /// categories.
        /// </summary>
        private Dictionary<int, UIWorkerAmountSliderGlobal> professionOutputs;
        /// <summary>
        /// Keyed by category ID, taken from the settings' category sorting. A repeated category
        /// there makes Add throw.
        /// </summary>
        private Dictionary<int, UICategoryContainer> categoryContainers;
        private UICategoryContainer pinnedContainer;
        /// <summary>
        /// Set on a zone change or a customized-UI change, and consumed by the next UpdateUI.
        /// </summary>
        private bool updateContent = false;

        private UISettings modSettings;
        private ZoneUIData customUIData;

        private Coroutine spawnContentRoutine;

        /// <summary>
        /// Number of sliders currently active, recounted from 0 on every UpdateAllItems.
        /// </summary>
        public ObservableData<int> displayedProfessionCount = new ObservableData<int>();

        private string professionOutputPath = System.IO.Path.Join("UI", "Elements", "slider_workforce_global");
        private string categoryContainerPath = System.IO.Path.Join("UI", "Layouts", "category_container");

        public UIDef_ZoneViewProfessions(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            modSettings = assetService.GetSettings().uiSettings;
            professionOutputs = new Dictionary<int, UIWorkerAmountSliderGlobal>();
            categoryContainers = new Dictionary<int, UICategoryContainer>();

            customUIData = customizableUIService.GetCustomizedUIDataForZone(CurrentZoneID);

            scrollView = AddLegacyScrollViewVertical();

            // StartCoroutine runs SpawnContent at once up to its first yield, so the pinned
            // container and the first category spawn into the scroll content. The container is
            // then switched back to the root for anything CreateUI's callers add.
            SetCurrentContainer(scrollView.content);

            // The handle is kept so StopSpawnContent can stop a spawn that is still running.
            spawnContentRoutine = UIManager.Instance.StartCoroutine(SpawnContent());

            SetCurrentContainer((RectTransform)rootContainer.transform);
        }

        private IEnumerator SpawnContent()
        {
            // This array sets the order of the category containers in the scroll view.
            int[] professionCategories = modSettings.professionCategorySorting;

            pinnedContainer = UISpawner<UICategoryContainer>.SpawnUI(categoryContainerPath, currentContainer);
            pinnedContainer.Headline.ToggleIconOutput(true);
            pinnedContainer.Headline.SetIcon(UIData.UIIcons.GetIconSprite("pinned"));
            pinnedContainer.Headline.SetLabel(localizationService.GetLocalization(821137078, null));

            for (int categoryIndex = 0, count = professionCategories.Length; categoryIndex < count; categoryIndex++)
            {
                // Needed on every iteration because after a yield CreateUI has already reset the
                // current container to the root.
                SetCurrentContainer(scrollView.content);

                int category = professionCategories[categoryIndex];
                UICategoryContainer categoryContainer = UISpawner<UICategoryContainer>.SpawnUI(categoryContainerPath, currentContainer);
                SetupContainer(category, categoryContainer);
                categoryContainers.Add(category, categoryContainer);

                var professions = uiDataService.GetSortedProfessionsForCategory(category);

                for (int i = 0, countProfession = professions.Length; i < countProfession; i++)
                {
                    int professionID = professions[i].professionID;
                    // The none entry gets no slider.
                    if (professionID == Data._ProfessionID.none)
                    {
                        continue;
                    }

                    UIWorkerAmountSliderGlobal professionOutput = null;

                    // The pin state is read when the slider spawns; later pin changes are applied
                    // by UpdateContent.
                    if (customUIData.pinnedProfessions.Contains(professionID))
                    {
                        professionOutput = UISpawner<UIWorkerAmountSliderGlobal>.SpawnUI(professionOutputPath, pinnedContainer.container);
                    }
                    else
                    {
                        professionOutput = UISpawner<UIWorkerAmountSliderGlobal>.SpawnUI(professionOutputPath, categoryContainer.container);
                    }

                    // UpdateContent later uses the slider's Category and UIStorting to put it back
                    // into its category container at its sorted position.
                    professionOutput.UpdateCache(category, i);
                    professionOutputs.Add(professionID, professionOutput);

                    UpdateItem(professionOutput, professionID);
                }

                // Yields only when the last frame took longer than 1/60 s. Example: at 30 fps the
                // delta is about 0.033 s, so a frame passes after each category; on fast frames
                // all categories spawn in one frame.
                if (Time.unscaledDeltaTime > 1.0f / 60.0f)
                {
                    yield return null;
                }

                // Visibility is set only after the category's sliders have been set up and shown
                // or hidden.
                categoryContainer.UpdateVisibility();
            }
        }

        private void SetupContainer(int category, UICategoryContainer categoryContainer)
        {
            UISettings.UIDataPack dataPack = modSettings.GetProfessionCategoryUIDataPack(category);

            categoryContainer.Headline.ToggleIconOutput(false);
            categoryContainer.Headline.SetLabel(localizationService.GetLocalization(dataPack.nameLocaHash));
        }

        protected override void OnZoneChanged()
        {
            // Drops the previous zone's subscriptions before subscribing for the new zone, so old
            // callbacks stop calling StartUpdateUI.
            dataService.UnsubscribeAll(this);
            customUIData = customizableUIService.GetCustomizedUIDataForZone(CurrentZoneID);

            zoneProfessionService.GetProfessionLimits(CurrentZoneID).SubscribeTo(this, (_limits) =>
            {
                StartUpdateUI();
            });

            zoneProfessionService.GetProfessionCounts(CurrentZoneID).SubscribeTo(this, (_current) =>
            {
                StartUpdateUI();
            });

            zoneProfessionService.GetRequestedProfessionAmounts(CurrentZoneID).SubscribeTo(this, (_targets) =>
            {
                StartUpdateUI();
            });

            customizableUIService.GetCustomizedUIData().SubscribeTo(this, (_zoneUIData) =>
            {
                updateContent = true;
                StartUpdateUI();
            });

            // Makes the next UpdateUI re-parent sliders according to the new zone's pinned
            // professions.
            updateContent = true;
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();

            // UpdateContent already refreshes the items and visibility, so the method returns
            // early instead of doing them twice.
            if (updateContent)
            {
                UpdateContent();
                updateContent = false;
                return;
            }

            UpdateAllItems();
            UpdateCategoryContainersVisibility();
        }

        private void UpdateAllItems()
        {
            // Reset here and incremented once for each slider UpdateItem leaves visible.
            displayedProfessionCount.Value = 0;
            foreach (var kvp in professionOutputs)
            {
                UpdateItem(kvp.Value, kvp.Key);
            }
        }

        private void UpdateCategoryContainersVisibility()
        {
            foreach (var value in categoryContainers.Values)
            {
                value.UpdateVisibility();
            }
            // The pinned container is held outside categoryContainers, so it is refreshed
            // separately.
            pinnedContainer.UpdateVisibility();
        }

        private void UpdateContent()
        {
            foreach (var kvp in professionOutputs)
            {
                if (customUIData.pinnedProfessions.Contains(kvp.Key))
                {
                    // SetParent puts the slider last among the pinned container's children, so
                    // pinned sliders follow the dictionary's enumeration order.
                    kvp.Value.transform.SetParent(pinnedContainer.container);
                }
                else
                {
                    kvp.Value.transform.SetParent(categoryContainers[kvp.Value.Category].container);
                    // Restores the slider's sorted position inside its category after it has been
                    // moved back from the pinned container.
                    kvp.Value.transform.SetSiblingIndex(kvp.Value.UIStorting);
                }
            }

            UpdateAllItems();
            UpdateCategoryContainersVisibility();
        }

        private void UpdateItem(UIWorkerAmountSliderGlobal item, int professionID)
        {
            int professionLimit = zoneProfessionService.GetProfessionLimit(CurrentZoneID, professionID);

            // A limit of 0 hides the slider, skips the other lookups, and leaves it out of the
            // displayed count.
            if (professionLimit == 0)
            {
                // The active state is checked first so SetActive is only called when it actually
                // changes.
                if (item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(false);
                }
                return;
            }
            int targetAmount = zoneProfessionService.GetRequestedProfessionAmount(CurrentZoneID, professionID);
            int currentAmount = zoneProfessionService.GetProfessionCount(CurrentZoneID, professionID);

            // The slider gets the current count, the requested amount and the limit for this zone.
            item.Setup(CurrentZoneID, professionID, currentAmount, targetAmount, professionLimit);
            if (!item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(true);
            }
            displayedProfessionCount.Value++;
        }

        public override void OnDispose()
        {
            base.OnDispose();
            // Stopped first so the coroutine cannot spawn into containers or dictionaries that are
            // being returned and nulled below.
            StopSpawnContent();

            foreach (var item in professionOutputs.Values)
            {
                // Each slider goes back to the spawner before the dictionary is cleared.
                UISpawner<UIWorkerAmountSliderGlobal>.ReturnUI(item);
            }

            professionOutputs.Clear();
            professionOutputs = null;

            foreach (var value in categoryContainers.Values)
            {
                UISpawner<UICategoryContainer>.ReturnUI(value);
            }
            // The pinned container is not in categoryContainers, so it is returned on its own.
            UISpawner<UICategoryContainer>.ReturnUI(pinnedContainer);
            pinnedContainer = null;

            categoryContainers.Clear();
            categoryContainers = null;

            scrollView = null;
        }

        private void StopSpawnContent()
        {
            if (spawnContentRoutine != null)
            {
                UIManager.Instance.StopCoroutine(spawnContentRoutine);
                spawnContentRoutine = null;
            }
        }
    }
}

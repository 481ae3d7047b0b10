/*
 * Inspector for a selection of units across zones. It groups the selected units by entity
 * definition ID into a grid of count tiles. Clicking a tile narrows the selection to that type. A
 * zone occupation button appears when a selected unit stands where settling is possible. The
 * interzone selected-units filter with in/out tracking drives everything. Tick runs once at the
 * end of CreateUI and then as an IUITickable. It applies the filter's added and removed queues to
 * the counts, then re-evaluates the button. A tutorial lock swaps the button's tooltip and
 * disables it. On dispose, the tiles are returned to the spawner pool.
 */
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.ECSFilter;
using Service.EntityManager;
using Service.IngameUI;
using Service.Input;
using Service.SelectEntity;
using Service.Zone;
using Service.ZoneOccupation;
using Service.Audio;
using System.Collections.Generic;
using System.IO;
using Systems;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace UserInterface
{
    public partial class UIDef_Inspector_MultipleUnits : UIDefinitionEZ2, IUITickable
    {
        [InjectService] IECSFilterService ecsFilterService;
        [InjectService] IIngameUIService ingameUIService;
        [InjectService] IZoneService zoneService;
        [InjectService] IEntityManagerService entityManagerService;
        [InjectService] IAssetService assetService;
        [InjectService] IZoneOccupationService zoneOccupationService;
        [InjectService] ISelectEntityService selectEntityService;
        [InjectService] IInputService inputService;
        [InjectService] IAudioService audioService;

        /// <summary>
        /// Set once subscriptions are removed, so any later Tick does nothing.
        /// </summary>
        bool isClosing;

        EcsFilter<FilterTransformComponent> selectedUnitsFilter;
        /// <summary>
        /// Collects entities added to and removed from the filter since the queues were last
        /// cleared.
        /// </summary>
        FilterInOutData selectedUnitsFilter_InOut;

        FlexibleGridLayout content;
        /// <summary>
        /// One tile per entity definition ID, paired with the count per ID below. Both are created
        /// in CreateUI and set to null in OnDispose.
        /// </summary>
        Dictionary<int, UIEntityOutput> entityOutputs;
        Dictionary<int, int> entityCounts;

        UIButton startZoneOccupationButton;
        UIDef_CustomTooltipData occupationTooltipData;
        UIDef_ShortTooltipData lockedByTutorialTooltipData;
        Sprite occupationIcon;

        /// <summary>
        /// Written by Tick and passed to StartZoneOccupationMode when the button is clicked.
        /// </summary>
        int zoneAtUnitPosition;
        /// <summary>
        /// The entity reported by CanZoneOccupationBeStarted. The tooltip is rebuilt only when this
        /// value changes.
        /// </summary>
        int currentOccupationEntity;
        bool zoneOccupationLockedByTutorial;

        string entityOutputPath = Path.Join("UI", "Elements", "entityOutput_count");

        bool updateOccupationButton = false;

        public UIDef_Inspector_MultipleUnits(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void PreCreateUI(object data = null)
        {
            base.PreCreateUI(data);

            // Icon and tutorial-lock tooltip data are made once, before any UI is built.
            occupationIcon = UIData.UIIcons.GetIconSprite(nameof(UIData.UIIcons.zoneView));
            lockedByTutorialTooltipData = new UIDef_ShortTooltipData()
            {
                locaHash = 385123759,
                useMaxSize = true
            };
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Fetched before the Tick call at the end of this method, which reads transforms from
            // it.
            interWorld = entityManagerService.GetInterWorld();

            entityOutputs = new Dictionary<int, UIEntityOutput>();
            entityCounts = new Dictionary<int, int>();

            AddLocalizedHeader(-1885572614);

            AddContent("content_footer");
            content = AddContent_GridFixedColumns(4, 75, 75, Vector2.one * 15);
            EndContent();

            content.childAlignment = TextAnchor.MiddleCenter;

            // Added after the grid is closed but inside content_footer, so the button sits below
            // the tiles.
            startZoneOccupationButton = AddLocalizedButton(StartZoneOccupationMode, -170833744);

            EndContent();

            selectedUnitsFilter = ecsFilterService.GetInterzoneSelectedUnitsFilter();
            // Enabling in/out tracking gives Tick the change queues it consumes in UpdateUnits.
            selectedUnitsFilter_InOut = selectedUnitsFilter.EnableInOut(true);

            // Plays the click sound of the last entity in the raw array, and only when at least
            // one unit is selected.
            int entitiesCount = selectedUnitsFilter.GetEntitiesCount();
            if (entitiesCount > 0)
            {
                int entity = selectedUnitsFilter.GetRawEntities()[entitiesCount - 1];

                if (interWorld.HasAudioOnClickComponent(entity, out AudioOnClickComponent uiAudioOnClickComponent))
                {
                    audioService.PlaySoundUIOnClick(uiAudioOnClickComponent.SoundHash, false);
                }
            }

            // Runs a first Tick so the tiles and the button are set before the UI is first shown.
            Tick(0f);
        }

        /// <summary>
        /// Hides the button when no settleable unit was found. Otherwise it shows the button. Under
        /// a tutorial lock, it gets the short tooltip, loses its click callback and is disabled.
        /// Without the lock, it gets the cost tooltip and the start callback, and is enabled
        /// according to canOccupationBeStarted.
        /// </summary>
        private void UpdateActionButton(bool showButton, bool canOccupationBeStarted)
        {
            if (!showButton)
            {
                HideActionButton();
                return;
            }

            // Toggles only when the visibility actually differs.
            if (!startZoneOccupationButton.gameObject.activeSelf)
            {
                startZoneOccupationButton.ToggleUI(true);
            }

            if (zoneOccupationLockedByTutorial)
            {
                startZoneOccupationButton.SetTooltipData(
                    new TooltipData(
                        startZoneOccupationButton.transform as RectTransform,
                        typeof(UIDef_ShortTooltip),
                        lockedByTutorialTooltipData
                    )
                );

                // The callback removed here is restored in the else branch once the lock lifts,
                // because Tick calls this method every time.
                startZoneOccupationButton.RemoveCurrentClickCallback();
                startZoneOccupationButton.SetInteractable(false, false);
            }
            else
            {
                startZoneOccupationButton.SetTooltipData(
                    new TooltipData(
                        startZoneOccupationButton.transform as RectTransform,
                        typeof(UIDef_CustomTooltip),
                        occupationTooltipData
                    )
                );

                startZoneOccupationButton.SetClickCallback(StartZoneOccupationMode);
                startZoneOccupationButton.SetInteractable(canOccupationBeStarted, false);
            }

            updateOccupationButton = false;
        }

        private void HideActionButton()
        {
            if (startZoneOccupationButton.gameObject.activeSelf)
            {
                startZoneOccupationButton.ToggleUI(false);
            }
        }

        private void StartZoneOccupationMode()
        {
            zoneOccupationService.StartZoneOccupationMode(zoneAtUnitPosition, currentOccupationEntity);
        }

        /// <summary>
        /// Rebuilds the cost tooltip from the claim-zone costs in settings, in three columns, tied
        /// to the current occupation entity.
        /// </summary>
        private void UpdateOccupationButtonTooltip()
        {
            Data.ModSettings settings = assetService.GetSettings();

            Dictionary<System.Type, object> subDefinitionsToAppend = new Dictionary<System.Type, object>()
            {
                { typeof(UIDef_ConstructionCosts), new UIDef_ConstructionCostsData() { constructionCosts = settings.resources.claimZoneCosts, constructionTime = 0f, columnCount = 3, unitEntity = currentOccupationEntity} }
            };

            occupationTooltipData = new UIDef_CustomTooltipData()
            {
                titleIcon = occupationIcon,
                titleLocaHash = -170833744,
                entries = new List<UITooltipEntryData>()
                {
                    new UITooltipEntryDataLocalized(){ text = -1708324213, icon = null, addBorderBelow = false }
                },
                subDefinitionsToSpawn = subDefinitionsToAppend
            };
        }

        private void CheckZoneOccupationLockedByTutorial()
        {
            zoneOccupationLockedByTutorial = ingameUIService.IsZoneOccupationLockedByTutorial();
        }

        public void Tick(float unscaledDeltaTime)
        {
            if (IsDisposed || isClosing) return;

            // UpdateUnits runs only when the filter reports changes.
            if (selectedUnitsFilter != null && selectedUnitsFilter_InOut.HasChanges)
            {
                UpdateUnits();
            }

            CheckZoneOccupationLockedByTutorial();

            int[] entities = selectedUnitsFilter.GetRawEntities();
            bool showButton = false;
            bool canOccupationBeStarted = false;
            // The first unit in raw order that stands where settling is possible decides the
            // button. zoneAtUnitPosition is overwritten for every unit checked, so with no
            // settleable unit it holds the last unit's zone. Example: for units A, B, C, where A
            // cannot settle and B can, the zone comes from B and C is not checked.
            for (int i = 0; i < selectedUnitsFilter.GetEntitiesCount(); i++)
            {
                int entity = entities[i];
                TransformComponent transformComponent = interWorld.GetTransformComponent(entity);

                int zoneId = zoneService.GetZoneAtPosition(transformComponent._position);
                zoneAtUnitPosition = zoneId;

                if (ingameUIService.CanSettle(zoneAtUnitPosition, transformComponent._position))
                {
                    showButton = true;
                    canOccupationBeStarted = ingameUIService.CanZoneOccupationBeStarted(out int currentEntity);
                    // The same entity as before needs no tooltip rebuild.
                    if (currentEntity == currentOccupationEntity) break;

                    currentOccupationEntity = currentEntity;
                    UpdateOccupationButtonTooltip();
                    break;
                }
            }

            UpdateActionButton(showButton, canOccupationBeStarted);
        }

        private void UpdateUnits()
        {
            // After OnDispose both maps are null, so nothing is updated.
            if (entityCounts == null || entityOutputs == null) return;

            if (selectedUnitsFilter_InOut.HasEntitiesInNewQueue())
            {
                // Each added unit increments the count for its definition ID; units without a
                // definition component are ignored.
                foreach (int entity in selectedUnitsFilter_InOut.added)
                {
                    if (interWorld.HasEntityDefinitionComponent(entity, out EntityDefinitionComponent id))
                    {
                        if (!entityCounts.ContainsKey(id.entityDefinitionID))
                        {
                            entityCounts[id.entityDefinitionID] = 1;
                        }
                        else
                        {
                            entityCounts[id.entityDefinitionID]++;
                        }
                    }
                }

                selectedUnitsFilter_InOut.ClearAddedQueue();
            }

            if (selectedUnitsFilter_InOut.HasEntitiesInRemovedQueue())
            {
                // Removed units decrement only IDs already counted. Counts can reach 0, and those
                // keys stay in the map.
                foreach (int entity in selectedUnitsFilter_InOut.removed)
                {
                    if (interWorld.HasEntityDefinitionComponent(entity, out EntityDefinitionComponent id))
                    {
                        if (entityCounts.ContainsKey(id.entityDefinitionID))
                        {
                            entityCounts[id.entityDefinitionID]--;
                        }
                    }
                }

                selectedUnitsFilter_InOut.ClearRemovedQueue();
            }

            // Tiles spawn lazily per definition ID and are never removed. A count of 0 hides its
            // tile and drops its click. Example: two units of ID 7 give "2"; removing one gives
            // "1"; removing the other hides the tile.
            foreach (KeyValuePair<int, int> entityCount in entityCounts)
            {
                if (!entityOutputs.TryGetValue(entityCount.Key, out UIEntityOutput entityOutput))
                {
                    entityOutput = UISpawner<UIEntityOutput>.SpawnUI(entityOutputPath, content.transform as RectTransform);
                    entityOutput.Setup(entityCount.Key, 0);
                    entityOutputs[entityCount.Key] = entityOutput;
                }

                entityOutput.SetLabel(ingameUIService.FormatNumberToString(entityCount.Value, false, false));
                entityOutput.ToggleUI(entityCount.Value > 0);

                if (entityCount.Value > 0)
                {
                    entityOutput.SetClickCallback(() => SelectAll(entityOutput.EntityDefinitionID));
                }
                else
                {
                    entityOutput.RemoveCurrentClickCallback();
                }
            }
        }

        /// <summary>
        /// Without control held, it passes the selected units of this definition to SelectEntities.
        /// With control held, it passes every other selected unit to DeselectEntities.
        /// </summary>
        private void SelectAll(int entityDefinitionID)
        {
            bool reversed = inputService.GetCurrentInputState().control.held;
            EZInterWorld interWorld = entityManagerService.GetInterWorld();

            // Local filter and world fetched again here, shadowing the fields of the same names.
            EcsFilter<FilterTransformComponent> selectedUnitsFilter = ecsFilterService.GetInterzoneSelectedUnitsFilter();

            List<int> entities = new List<int>();
            foreach (var item in selectedUnitsFilter)
            {
                int entity = item.Item1;
                EntityDefinitionComponent entityDefinitionComponent = interWorld.GetEntityDefinitionComponent(entity);
                if (reversed)
                {
                    if (entityDefinitionComponent.entityDefinitionID != entityDefinitionID)
                    {
                        entities.Add(entity);
                    }
                }
                else
                {
                    if (entityDefinitionComponent.entityDefinitionID == entityDefinitionID)
                    {
                        entities.Add(entity);
                    }
                }
            }

            if (reversed)
            {
                selectEntityService.DeselectEntities(entities, true);
            }
            else
            {
                selectEntityService.SelectEntities(entities, false, true);
            }
        }

        protected override void OnSubscriptionsRemoved()
        {
            base.OnSubscriptionsRemoved();

            // Destroys the landing stage preview and marks the inspector as closing, so Tick stops
            // before dispose.
            ingameUIService.DestroyLandingStagePreview();

            isClosing = true;
        }

        public override void OnDispose()
        {
            base.OnDispose();

            // Returns every spawned tile to the pool. This requires CreateUI to have created
            // entityOutputs.
            foreach (var entityOutput in entityOutputs)
            {
                UISpawner<UIEntityOutput>.ReturnUI(entityOutput.Value);
            }

            entityOutputs = null;
            entityCounts = null;
        }
    }
}

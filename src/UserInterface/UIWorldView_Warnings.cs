/*
 * Shows world markers for buildings with problems and for paused buildings in the current zone.
 * UpdateInfo runs on zone changes and on zone metadata changes; for a zone the player occupies, it
 * fetches three entity filters and turns on their added/removed tracking. Tick then drains those
 * queues each frame, spawning or updating markers for added entities and hiding and pooling
 * markers for removed ones. Warning markers and paused markers live in two dictionaries keyed by
 * entity. Leaving a player zone, changing zone or resetting returns all markers at once, while
 * closing drops the filters and hides the markers with animation.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Service.UI;
using GentlyUI;
using GentlyUI.ModularUI;
using Uween;
using Service.EntityManager;
using Service.ECSFilter;
using Systems;

using Leopotam.EcsLite;
using static Service.Zone.IZoneService;

namespace UserInterface
{
    public partial class UIWorldView_Warnings : UIViewZone, IUITickable
    {
        [UnityEngine.SerializeField] private UnityEngine.RectTransform worldWarningsContainer;

        private string worldInfoUIPath = Path.Join("UI", "Elements", "worldInfo");
        /// <summary>
        /// Paused markers by entity; an entry stays here until its hide animation ends.
        /// </summary>
        private Dictionary<int, WorldUI> pausedBuildings = new Dictionary<int, WorldUI>();

        private string worldWarningUIPath = Path.Join("UI", "Elements", "worldWarning");
        /// <summary>
        /// Warning markers by entity; an entry is removed before its hide animation starts.
        /// </summary>
        private Dictionary<int, WorldUI_BuildingWarning> zoneWarnings = new Dictionary<int, WorldUI_BuildingWarning>();

        [Framework.Services.InjectService]
        private IECSFilterService ecsFilterService;
        [Framework.Services.InjectService]
        private IEntityManagerService entityManagerService;

        // ECS
        private EcsFilter<FilterTransformComponent> pausedBuildingsFilter;
        /// <summary>
        /// Both problem filters feed the same warning dictionary and the same add and remove
        /// methods.
        /// </summary>
        private EcsFilter<FilterTransformComponent> buildingWithProblemsFilter;
        private EcsFilter<FilterTransformComponent> buildingInConstructionWithProblemsFilter;

        /// <summary>
        /// Added/removed queues returned by EnableInOut, replaced whenever the filters are fetched
        /// again.
        /// </summary>
        private FilterInOutData filterInOut_buildingWithProblems;
        private FilterInOutData filterInOut_buildingInConstructionWithProblems;
        private FilterInOutData filterInOut_pausedBuilding;

        public override string ViewType => "Warnings";




        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            // Opening the warnings closes the analytics view on the world canvas.
            uiService.CloseView(CanvasType.IngameWorld, "AnalyticsView");
        }


        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();
            // Nulling the filters stops Tick from processing them; the markers are then hidden
            // with animation.
            buildingWithProblemsFilter = null;
            buildingInConstructionWithProblemsFilter = null;
            pausedBuildingsFilter = null;
            ReturnWorldWarnings(false);
            ResetPausedBuildings(false);
        }





        public void Tick(float unscaledDeltaTime)
        {
            // The problem filters are drained every tick; the paused filter is drained only when
            // its tracking reports changes.
            if (buildingWithProblemsFilter != null)
            {
                OnBuildingWithProblemsFilterChanged();
            }
            if (buildingInConstructionWithProblemsFilter != null)
            {
                OnBuildingInConstructionWithProblemsFilterChanged();
            }
            if (pausedBuildingsFilter != null && filterInOut_pausedBuilding.HasChanges)
            {
                OnPausedBuildingsFilterChanged();
            }
        }



        protected override void OnZoneChanged(int newZoneID)
        {
            // Reads currentZoneID to get the zone's world, which AddBuildingWarning and
            // AddPausedBuilding use for transforms.
            int zoneID = currentZoneID;
            currentZoneWorld = entityManagerService.GetZoneWorld(zoneID);
            UpdateInfo(true);
        }

        protected override void OnZoneMetaChanged(int zoneID)
        {
            UpdateInfo(false);
        }

        private void UpdateInfo(bool zoneChanged)
        {
            int zoneID = currentZoneID;
            ZoneMetaData zoneMetaData = zoneService.GetZoneMetaData(zoneID);
            if (zoneMetaData.IsZoneOccupiedByPlayer())
            {
                // If the zone is unchanged and the filters exist, a metadata change keeps
                // everything. Otherwise all markers are returned at once before new filters
                // replace the old ones.
                if (zoneChanged || pausedBuildingsFilter == null)
                {
                    ReturnWorldWarnings(true);
                    ResetPausedBuildings(true);

                    pausedBuildingsFilter = ecsFilterService.GetPausedBuildingsFilterForZone(zoneID);
                    buildingWithProblemsFilter = ecsFilterService.GetBuildingWithProblemsFilterForZone(zoneID);
                    buildingInConstructionWithProblemsFilter = ecsFilterService.GetBuildingInConstructionWithProblemsFilterForZone(zoneID);

                    // Turns on added/removed tracking for each filter; Tick reads these objects.
                    filterInOut_pausedBuilding = pausedBuildingsFilter.EnableInOut();
                    filterInOut_buildingWithProblems = buildingWithProblemsFilter.EnableInOut();
                    filterInOut_buildingInConstructionWithProblems = buildingInConstructionWithProblemsFilter.EnableInOut();
                }
            }
            else
            {
                // In a zone the player does not occupy, all filters and tracking are dropped, so
                // Tick does nothing.
                buildingWithProblemsFilter = null;
                filterInOut_buildingWithProblems = null;
                buildingInConstructionWithProblemsFilter = null;
                filterInOut_buildingInConstructionWithProblems = null;
                pausedBuildingsFilter = null;
                filterInOut_pausedBuilding = null;

                ResetPausedBuildings(true);
                ReturnWorldWarnings(true);
            }
        }



        private void AddPausedBuilding(int entity)
        {
            Components.TransformComponent transform = currentZoneWorld.GetTransformComponent(entity);
            // A new marker is set up with the paused icon and AllowToShow(false). AllowToShow() is
            // then called both for new markers and for markers already present.
            if (pausedBuildings.TryGetValue(entity, out WorldUI listItem) == false)
            {
                listItem = UISpawner<WorldUI>.SpawnUI(worldInfoUIPath, worldWarningsContainer);
                pausedBuildings.Add(entity, listItem);
                listItem.Setup(entity, transform._position, UIData.UIIcons.GetIconSprite("pausedProduction"));
                listItem.AllowToShow(false);
            }
            listItem.AllowToShow();
        }

        private void RemovePausedBuilding(int entity)
        {
            if (pausedBuildings.TryGetValue(entity, out WorldUI listItem))
            {
                // The dictionary entry is removed and the marker pooled only after the hide
                // animation, so AddPausedBuilding for the same entity during the fade finds the
                // old marker.
                listItem.HideAnimated(false, () =>
                {
                    UISpawner<WorldUI>.ReturnUI(listItem);
                    pausedBuildings.Remove(entity);
                });
            }
        }




        private void OnBuildingInConstructionWithProblemsFilterChanged()
        {
            ProcessFilterChanged(filterInOut_buildingInConstructionWithProblems, AddBuildingWarning, RemoveBuildingWarning);
        }

        private void OnBuildingWithProblemsFilterChanged()
        {
            ProcessFilterChanged(filterInOut_buildingWithProblems, AddBuildingWarning, RemoveBuildingWarning);
        }

        private void OnPausedBuildingsFilterChanged()
        {
            ProcessFilterChanged(filterInOut_pausedBuilding, AddPausedBuilding, RemovePausedBuilding);
        }








        /// <summary>
        /// Added entities are handled before removed ones, and each queue is cleared after its
        /// loop; an entity in both queues is added and then removed.
        /// </summary>
        private void ProcessFilterChanged(FilterInOutData filterInOutData, Action<int> addMethod, Action<int> removeMethod)
        {
            if (filterInOutData.HasEntitiesInNewQueue())
            {
                foreach (int entity in filterInOutData.added)
                {
                    addMethod.Invoke(entity);
                }
                filterInOutData.ClearAddedQueue();
            }

            if (filterInOutData.HasEntitiesInRemovedQueue())
            {
                foreach (int entity in filterInOutData.removed)
                {
                    removeMethod.Invoke(entity);
                }
                filterInOutData.ClearRemovedQueue();
            }
        }


        private void RemoveBuildingWarning(int entity)
        {
            if (zoneWarnings.TryGetValue(entity, out WorldUI_BuildingWarning listItem))
            {
                // The entry leaves the dictionary at once, so a new warning for the entity during
                // the fade spawns a fresh marker. The old marker returns to the pool after the
                // animation.
                listItem.OnReturn();
                zoneWarnings.Remove(entity);
                listItem.HideAnimated(false, () => 
                {
                    UISpawner<WorldUI_BuildingWarning>.ReturnUI(listItem);
                });
            }
        }

        private void AddBuildingWarning(int entity)
        {
            Components.TransformComponent transform = currentZoneWorld.GetTransformComponent(entity);
            // Known entities are not spawned again; their warning component is read again and
            // passed to the existing marker.
            if (zoneWarnings.TryGetValue(entity, out WorldUI_BuildingWarning listItem) == false)
            {
                listItem = UISpawner<WorldUI_BuildingWarning>.SpawnUI(worldWarningUIPath, worldWarningsContainer);
                zoneWarnings.Add(entity, listItem);
                listItem.AllowToShow(false);
                listItem.Setup(currentZoneWorld, entity, transform._position);
            }
            else //update
            {
                Components.BuildingWarningComponent warningComponent = currentZoneWorld.GetBuildingWarningComponent(entity);
                listItem.UpdateBuildingWarning(entity, warningComponent);
            }
        }




        private void ReturnWorldWarnings(bool instant)
        {
            if (instant)
            {
                ReturnCollectionInstant(ref zoneWarnings);
            }
            else
            {
                // The keys are copied because each removal deletes from zoneWarnings,
                // which would break direct enumeration.
                List<int> keys = zoneWarnings.Keys.ToList();
                ReturnCollection(ref keys, RemoveBuildingWarning);
            }
            
        }

        private void ResetPausedBuildings(bool instant)
        {
            if (instant)
            {
                ReturnCollectionInstant(ref pausedBuildings);
            }
            else
            {
                List<int> keys = pausedBuildings.Keys.ToList();
                ReturnCollection(ref keys, RemovePausedBuilding);
            }
        }


        /// <summary>
        /// Returns every value to the pool and clears the dictionary only afterwards, so it is not
        /// changed while being enumerated.
        /// </summary>
        private void ReturnCollectionInstant<T>(ref Dictionary<int, T> collection) where T : WorldUI
        {
            foreach (var item in collection)
            {
                UISpawner<T>.ReturnUI(item.Value);
            }
            collection.Clear();
        }

        /// <summary>
        /// Calls returnMethod for each key in the copied list; the count is read once at the start.
        /// </summary>
        private void ReturnCollection(ref List<int> itemsToReturn, Action<int> returnMethod)
        {
            for (int i = 0, count = itemsToReturn.Count; i < count; i++)
            {
                int entity = itemsToReturn[i];
                returnMethod(entity);
            }
        }

        // return all if closing base
        public override void ResetView()
        {
            base.ResetView();
            // A reset returns all markers at once, without hide animations.
            ReturnWorldWarnings(true);
            ResetPausedBuildings(true);
        }
    }



    /// <summary>
    /// Plain data for one warning entry: an icon, whether it is a warning, and localization keys
    /// for the title and description.
    /// </summary>
    public struct UIWarningData
    {
        public UnityEngine.Sprite icon;
        public bool isWarning;
        public int titleKey;
        public int descriptionKey;

        /// <summary>
        /// The messageKey argument is stored as descriptionKey.
        /// </summary>
        public UIWarningData(UnityEngine.Sprite icon, bool isWarning, int titleKey, int messageKey)
        {
            this.icon = icon;
            this.isWarning = isWarning;
            this.titleKey = titleKey;
            this.descriptionKey = messageKey;
        }
    }




}

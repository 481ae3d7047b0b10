/*
 * A clickable zone notification that, depending on its type, steps through the matching entities
 * in the zone one per click, or otherwise moves the view to a zone. Setup stores the zone, runs
 * the base setup, attaches the click handler and can play the notification sound. GetNextEntity
 * keeps a single index that rotates through an ECS filter, and lastEntity keeps a repeat click
 * from landing on the same entity. Sector events instead cycle through the sector's zones until
 * one occupied by the player is found.
 */
using Framework.Services;
using Leopotam.EcsLite;
using Service.Audio;
using Service.EventService.Events;
using Service.ECSFilter;
using Service.GameplayCamera;
using Service.IngameUI;
using Service.SelectEntity;
using Service.Sector;
using Service.Zone;
using Systems;
using UnityEngine;

namespace UserInterface
{
    public class UIZoneNotificationOutput : UINotificationOutput
    {
        [InjectService]
        private IGameplayCameraService gameplayCameraService;

        [InjectService]
        private IAudioService audioService;

        [InjectService]
        private IIngameUIService ingameUIService;

        [InjectService]
        private ISectorService sectorService;

        [InjectService]
        private IZoneService zoneService;

        [InjectService]
        private IECSFilterService ecsFilterService;

        [InjectService]
        private ISelectEntityService selectEntityService;

        private int zoneID;

        /// <summary>
        /// A single rotating position shared by every filter this notification walks through.
        /// </summary>
        private int currentIndex;

        /// <summary>
        /// The entity picked by the previous click; 0 means none has been picked yet.
        /// </summary>
        private int lastEntity;

        /// <summary>
        /// The rotating position in the sector's zone list, kept between clicks so each click moves
        /// on.
        /// </summary>
        private int currentZoneIndex;

        /// <summary>
        /// zoneID is stored before base.Setup runs, so state derived during the base setup can
        /// already read it.
        /// </summary>
        public virtual void Setup<NotificationType>(int notificationType, int zoneID, bool playSound)
        {
            this.zoneID = zoneID;

            base.Setup<NotificationType>(notificationType);
            
            SetClickCallback(OnNotificationClicked);

            if (playSound)
            {
            audioService.PlaySoundUI(soundHash);
            }
        }

        private void OnNotificationClicked()
        {
            // Idle work areas are selected and builder-problem buildings are selected, while
            // corpses only get the camera focused on them.
            if (notificationType == (int)GameNotificationType.NeedWorker)
            {
                var workAreaFilter = zoneNotificationsService.GetEmptyWorkAreaQueryForZone(zoneID);
                int nextEntity = GetNextEntity(workAreaFilter);

                // When the rotation lands back on the last entity, the method advances once more.
                // For a single-entity filter, though, it yields the same entity again.
                if (nextEntity == lastEntity)
                {
                    nextEntity = GetNextEntity(workAreaFilter);
                }

                // A result of 0 means the filter was empty, so nothing is selected and lastEntity
                // keeps its old value.
                if (nextEntity != 0)
                {
                    selectEntityService.SelectEntity(nextEntity, true, false, true);
                    lastEntity = nextEntity;
                }
            }
            else if (notificationType == (int)GameNotificationType.BuildingNeedsMaterials)
            {
                var problematicBuildingsFilter = ecsFilterService.GetBuildingInConstructionWithProblemsFilterForZone(zoneID);
                int nextEntity = GetNextEntity(problematicBuildingsFilter);

                // Unlike the other two branches, this one skips the second step when lastEntity is
                // still 0.
                if (nextEntity == lastEntity && lastEntity != 0)
                {
                    nextEntity = GetNextEntity(problematicBuildingsFilter);
                }

                if (nextEntity != 0)
                {
                    selectEntityService.SelectEntity(nextEntity, true, false, true);
                    lastEntity = nextEntity;
                }
            }
            else if (notificationType == (int)GameNotificationType.CorpsesAvailable)
            {
                var corpseFilter = zoneNotificationsService.GetCorpsesQueryForZone(zoneID);
                int nextEntity = GetNextEntity(corpseFilter);

                if (nextEntity == lastEntity)
                {
                    nextEntity = GetNextEntity(corpseFilter);
                }

                if (nextEntity != 0)
                {
                    gameplayCameraService.FocusEntityWithCamera(nextEntity);
                    lastEntity = nextEntity;
                }
            }
            else
            {
                // The exact type is compared, so a subclass of SectorEvent goes to the town-centre
                // branch instead.
                if (linkedEvent != null && linkedEvent.GetType() == typeof(SectorEvent))
                {
                    var sectorEvent = (SectorEvent)linkedEvent;
                    SwitchZones(sectorEvent.sectorId);
                }
                else
                {
                    ingameUIService.FocusTownCenter(zoneID);
                }
            }
        }

        /// <summary>
        /// Starts at the zone after the previous position and checks at most one full round. For
        /// example, with three zones and a current index of 0, it checks indices 1, 2 and 0. It
        /// focuses the first occupied zone; if no zone is occupied, nothing moves.
        /// </summary>
        private void SwitchZones(int sectorID)
        {
            var zonesInSector = sectorService.GetZonesForSector(sectorID);
            // An empty zone list skips the loop, so the modulo below never divides by zero.
            for (int idx = 0, max = zonesInSector.Count; idx < max; ++idx)
            {
                currentZoneIndex = (currentZoneIndex + 1) % zonesInSector.Count;
                int zone = zonesInSector[currentZoneIndex];
                var meta = zoneService.GetZoneMetaData(zone);
                if (meta.IsZoneOccupiedByPlayer())
                {
                    ingameUIService.FocusTownCenter(zone);
                    break;
                }
            }
        }

        /// <summary>
        /// The index is advanced before reading. For example, with three entities and currentIndex
        /// at 2, the next pick is index 0. An empty filter returns 0 and leaves the index
        /// unchanged.
        /// </summary>
        private int GetNextEntity<T>(EcsFilter<T> filter)
            where T : IFilterData
        {
            if (filter.GetEntitiesCount() > 0)
            {
                currentIndex = (currentIndex + 1) % filter.GetEntitiesCount();
                return filter.GetRawEntities()[currentIndex];
            }

            return 0;
        }


        /// <summary>
        /// The tooltip gets the notification type, the zone and the linked event, so it can
        /// describe the same thing a click acts on.
        /// </summary>
        public override void CreateTooltipData()
        {
            var tooltipDefinitionData = new UIDef_NotificationTooltipData()
            {
                notificationType = notificationType,
                zoneID = zoneID,
                linkedEvent = linkedEvent
            };
            tooltipData = new TooltipData(RectTransform, typeof(UIDef_NotificationTooltip), tooltipDefinitionData);
        }
    }
}

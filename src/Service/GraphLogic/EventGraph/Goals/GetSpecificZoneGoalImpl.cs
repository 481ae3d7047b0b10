/*
 * Decides whether the player occupies a zone meeting the goal's criteria: soil type, a resource
 * slot for a given resource, scrap presence and tree presence, each checked only when its flag is
 * set. GetSpecificZones scans every zone's metadata and returns matching zone ids, optionally
 * limited to one sector; the list is rebuilt on each call. The zone check asks whether the given
 * zone matches, while the sector and global checks pass when any occupied player zone, in that
 * sector or overall, matches. In the tutorial, opening or closing the goal adds or removes minimap
 * pings at matching zone centers.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    using Framework.Services;
    using Graph.EventGraph.Goals;
    using System.Collections.Generic;
    using Service.Zone;
    using static Service.Zone.IZoneService.ZoneMetaData;
    using Framework;
    using Service.EventService.Events;
    using EZ2EnumPool;
    using Service.IngameUI;
    using Service.GameDirector;
    using Service.UI;
    using UnityEngine;
    using UserInterface;

    public class GetSpecificZoneGoalImpl : GoalImpl<GetSpecificZoneGoal>
    {
        [InjectService]
        protected IZoneService zoneService;

        [InjectService]
        protected Service.Sector.ISectorService sectorService;

        [InjectService]
        protected IIngameUIService ingameUIService;

        [InjectService]
        protected IGameDirectorService gameDirectorService;

        [InjectService]
        protected IUIService uiService;

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            // Only whether this zone meets the criteria counts here; occupation is not checked.
            var validZones = GetSpecificZones(this.zoneService, this.data);
            return validZones.Contains(zoneId);
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            // The candidate list is limited to the sector, then compared with the player's
            // occupied zones there; the first match ends the loop.
            var validZones = GetSpecificZones(this.zoneService, this.data, sectorId);
            var playerZonesInSector = sectorService.GetOccupiedPlayerZonesForSector(sectorId);

            for (int i = 0, c = playerZonesInSector.Count; i < c; ++i)
            {
                if (validZones.Contains(playerZonesInSector[i]))
                    return true;
            }
            return false;
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            var validZones = GetSpecificZones(this.zoneService, this.data);
            var playerZones = this.zoneService.GetOccupiedPlayerZones();

            for (int i = 0, c = playerZones.Count; i < c; ++i)
            {
                if (validZones.Contains(playerZones[i]))
                    return true;
            }
            return false;
        }

        #region GetSpecificZones
        /// <summary>
        /// Unpacks the goal's flags and values; sectorId -1 means every sector is scanned.
        /// </summary>
        private static List<int> GetSpecificZones(IZoneService zoneService, GetSpecificZoneGoal goal, int sectorId = -1)
        {
            return GetSpecificZones(zoneService, goal.checkSoilType, goal.soilType, goal.checkResourceSlots, goal.slotResource,
                goal.checkScrap, goal.hasScrap, goal.checkTrees, goal.hasTrees, sectorId);
        }

        /// <summary>
        /// Any negative limitToSector scans all sectors. A criterion whose flag is false is
        /// skipped, e.g. checkScrap false accepts zones with or without scrap, while checkScrap
        /// true with hasScrap false keeps only zones without scrap.
        /// </summary>
        public static List<int> GetSpecificZones(IZoneService zoneService, bool checkGroundType, SoilType soilType,
            bool checkResourceSlots, int slotResource, bool checkScrap, bool hasScrap, bool checkTrees, bool hasTrees, int limitToSector = -1)
        {
            List<int> validZones = new();
            for (int j = 0, d = zoneService.GetZoneCount(); j < d; ++j)
            {
                var metaData = zoneService.GetZoneMetaData(j);
                if (limitToSector >= 0 && metaData.SectorId != limitToSector)
                {
                    continue;
                }
                if (!checkScrap || hasScrap == metaData.HasScrap())
                {
                    if (!checkTrees || hasTrees == metaData.HasTrees())
                    {
                        if (checkResourceSlots)
                        {
                            bool hasSlot = false;
                            // The loop does not stop at a match; it ORs over every slot, so a zone
                            // with no slots never passes when slots are checked.
                            for (int i = 0, c = metaData.resourceSlots.Length; i < c; ++i)
                            {
                                ref var slot = ref metaData.resourceSlots[i];
                                hasSlot |= slotResource == slot.resourceID;
                            }

                            if (!hasSlot)
                            {
                                continue;
                            }
                        }

                        if (checkGroundType)
                        {
                            bool hasGroundType = false;
                            // Same pattern for soil areas: one area of the wanted type is enough,
                            // and no areas means no match.
                            for (int i = 0, c = metaData.soilAreas.Length; i < c; ++i)
                            {
                                ref var area = ref metaData.soilAreas[i];
                                hasGroundType |= soilType == area.type;
                            }

                            if (!hasGroundType)
                            {
                                continue;
                            }
                        }

                        // The loop index is the zone id.
                        validZones.Add(j);
                    }
                }
            }
            return validZones;
        }
        #endregion

        #region UI highighting

        public override void OnGoalCompleted(Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalCompleted(data, generalEvent);

            // Reads the chain's highlighting flag directly instead of asking a highlighting
            // service.
            if (generalEvent.parentChain.eventChainData.enableUIHighlighting)
            {
                this.ToggleZoneHighlight(false);
            }
        }

        public override void OnGoalUncompleted(Goal data, GeneralEvent generalEvent)
        {
            base.OnGoalUncompleted(data, generalEvent);

            if (generalEvent.parentChain.eventChainData.enableUIHighlighting)
            {
                this.ToggleZoneHighlight(true);

                (this.uiService.GetView(CanvasType.Tutorial, nameof(CanvasID_Tutorial.DIRECTIONS)) as UIView_Tutorial_Directions).SetDirectionsLabel(generalEvent.currenLocalizationPack?.title ?? 0);
            }
        }

        /// <summary>
        /// Does nothing outside the tutorial. Candidates are limited to sector 0, and because the
        /// same list is rebuilt on completion, the removed pings match the added ones as long as
        /// zone metadata is unchanged.
        /// </summary>
        private void ToggleZoneHighlight(bool activate)
        {
            if(!gameDirectorService.IsTutorialActive())
                return;

            var validZones = GetSpecificZones(zoneService, this.data, 0);
            var pings = new List<Vector3>();
            var pingData = new MinimapPingData();

            for (int i = 0, c = validZones.Count; i < c; ++i)
            {
                var z = validZones[i];

                var center = this.zoneService.GetZoneCenterPosition(z);
                pings.Add(center);
            }

            if (activate)
            {
                pingData.addPings = pings;

                this.ingameUIService.SetSpecificZonesToOccupy(validZones);
            }
            else
            {
                pingData.removePings = pings;

                this.ingameUIService.ClearSpecificZonesToOccupy();
            }
            // One broadcast carries either the pings to add or the pings to remove, never both.
            this.ingameUIService.BroadcastMinimapPingData(pingData);
        }
        #endregion

        protected override string CreateUILabel()
        {
            return this.localizationService.GetLocalization(this.data.locaKey);
        }
    }
}

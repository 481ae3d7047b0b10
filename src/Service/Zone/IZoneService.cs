/*
 * Defines the zone service contract and the per-zone metadata it hands out. ZoneMetaData holds one
 * zone's persisted identity, name, icon, colors, town center and a flag set, along with generated
 * outlines, resource amounts and start positions. Every persisted property setter and flag change
 * ends in MarkDirty, inherited from ObservableData<bool>, so the metadata object itself is marked
 * changed. Occupation, fog-of-war removal and death are bits in one Bitmask. Changing them calls
 * the notification, event, happiness, health and radiation services. The interface adds lookup of
 * zones by position, pointer or camera dolly, zone geometry queries, and access to the metadata.
 */
using System;
using System.Collections.Generic;
using Components;
using Data;
using Framework;
using Service.EventService;
using Service.Localization;
using Service.ZoneNotifications;
using UnityEngine;
using Framework.Services;
using Generator;
using static Assets.ZoneAsset;
using static Assets.ZoneAsset.MetaData;
using OdinSerializer;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using Service.IngameUI;
using Service.POI;
using Service.Radiation;
using Service.ZoneHappiness;
using Service.ZoneHealth;
using Utils.DCEL;

namespace Service.Zone
{
    [EZService]
    public interface IZoneService : IService
    {
        [EZServiceData]
        public class ZoneServiceData
        {
            public List<ZoneMetaData> zoneMetaData;
            public ObservableData<List<int>> playerZones = new ObservableData<List<int>>();
        }
        /// <summary>
        /// Extends ObservableData&lt;bool&gt; only to use its MarkDirty; the bool value itself is
        /// never read or written in this class.
        /// </summary>
        public class ZoneMetaData : ObservableData<bool>
        {
            [InjectService]
            private IAssetService assetService;
            [InjectService]
            private IIngameUIService ingameUIService;
            [InjectService]
            private IEntityManagerService entityManager;
            [InjectService]
            private IZoneNotificationsService zoneNotificationsService;
            [InjectService]
            private IZoneHappinessService zoneHappinessService;
            [InjectService]
            private IZoneHealthService zoneHealthService;
            [InjectService]
            private IRadiationService radiationService;
            [InjectService]
            private IEventService eventService;
            [InjectService]
            private ILocalizationService localizationService;
            
            /// <summary>
            /// The zone id is set only by the constructor. The methods below pass it as the zone
            /// key to the entity world, notification, event, happiness, health and radiation calls.
            /// </summary>
            [OdinSerialize] 
            private int zoneId;
            public int ZoneId => zoneId;

            [OdinSerialize]
            private int sectorId;
            public int SectorId => sectorId;
            
            /// <summary>
            /// Holds ZoneMetaFlags bits. Only the flag methods below read or write it, and each of
            /// them calls MarkDirty except the getters.
            /// </summary>
            [OdinSerialize]
            private Bitmask flags;
            
            [OdinSerialize]
            private string zoneName;
            /// <summary>
            /// Each persisted setter stores the value and then calls MarkDirty, even when the new
            /// value equals the old one.
            /// </summary>
            public string ZoneName
            {
                get => zoneName;
                set
                {
                    zoneName = value;
                    MarkDirty();
                }
            }
            
            [OdinSerialize]
            private int iconID;
            public int IconID
            {
                get => iconID;
                set
                {
                    iconID = value;
                    MarkDirty();
                }
            }
            
            [OdinSerialize]
            private Color color;
            public Color Color
            {
                get => color;
                set
                {
                    color = value;
                    MarkDirty();
                }
            }
            
            [OdinSerialize]
            private Color secondaryColor;
            public Color SecondaryColor
            {
                get => secondaryColor;
                set
                {
                    secondaryColor = value;
                    MarkDirty();
                }
            }
            
            /// <summary>
            /// SetZoneAsOccupiedByPlayer fills this from the zone world and resets it to 0 when the
            /// player gives the zone up.
            /// </summary>
            [OdinSerialize]
            private int towncenterEntity;
            public int TowncenterEntity
            {
                get => towncenterEntity;
                set
                {
                    towncenterEntity = value;
                    MarkDirty();
                }
            }
            
            /// <summary>
            /// Not cleared when occupation ends, so it keeps the position from the last occupation.
            /// </summary>
            [OdinSerialize]
            private Vector3 towncenterPosition;

            public Vector3 TowncenterPosition
            {
                get => towncenterPosition;
                set
                {
                    towncenterPosition = value;
                    MarkDirty();
                }
            }
            
            // statics
            public ResourceSlot[] resourceSlots;
            /// <summary>
            /// Generated geometry. HasTrees, HasScrap and HasWater read the polygon lists, so these
            /// outlines must be assigned before those checks are called.
            /// </summary>
            public DoublyConnectedEdgeList zoneOutline;
            public DoublyConnectedEdgeList scrapOutlines;
            public DoublyConnectedEdgeList treeOutlines;
            public DoublyConnectedEdgeList soilOutlines;
            public DoublyConnectedEdgeList waterOutlines;

            /// <summary>
            /// Unlike the properties above, these public fields are written directly and never call
            /// MarkDirty.
            /// </summary>
            public float scrapAmount;
            public float treeAmount;
            public float waterAmount;
            public int scrapCount;
            public int treeCount;

            public List<Vector2> initialTreesPositions;
            public List<Vector2> initialScrapPositions;

            public SoilArea[] soilAreas;
            /// <summary>
            /// A value type: entries of soilAreas must be edited through the array element, because
            /// a copy in a local variable does not write back.
            /// </summary>
            public struct SoilArea
            {
                [Tooltip(
                    "List of vertices describing the outline of this soil area. Coordinates are in the zone's uv space. NOTE: the last part about uv space is probably wrong, no idea. Summary says its world space.")]
                public Polygon area; // supposed to be in world coordinates

                [Tooltip(
                    "Center of all the area's vertices.")]
                public Vector2 position;

                [Tooltip(
                    "Percentage in [0..1] of the total zone area this soil area occupies.")]
                public float amount;

                public EZ2EnumPool.SoilType type;
            }

            public POIServiceData.RuinSetEntry[] ruinSets;
            public SectorProperties.ZoneUnlockEventData[] unlockEventData;
            /// <summary>
            /// The backing fields are assigned directly here, so construction sets a random name,
            /// icon and colors without calling MarkDirty.
            /// </summary>
            public ZoneMetaData(int sectorId, int zoneId)
            {
                this.zoneId = zoneId;
                this.sectorId = sectorId;

                // Must stay before the lines below, which use localizationService and
                // ingameUIService that this injection fills.
                Framework.Core.GetInstance().InjectServicesFor(this, true); //in the constructor is ok here, as its called
                                                                      //from the awake

                // Generate and assign random names etc.
                zoneName = localizationService.GetLocalizedRandomSettlementName();
                iconID = ingameUIService.GetRandomZoneIconID();
                Modsettings.ModZoneCustomization.ZoneColorPair colors = ingameUIService.GetRandomZoneColorPair();
                // With no color pair, both colors keep default(Color), with all channels zero.
                if(colors != null)
                {
                    color = colors.primaryColor;
                    secondaryColor = colors.secondaryColor;
                }
            }

            /// <summary>
            /// Bit values stored in flags and cast to ulong for the Bitmask calls: occupiedByPlayer
            /// is 1, removedFogOfWar is 2, isDead is 4.
            /// </summary>
            [Flags]
            public enum ZoneMetaFlags: uint
            {
                occupiedByPlayer = (1u << 0),
                removedFogOfWar = (1u << 1),
                isDead = (1u << 2) //some alien has trolled this zone -> all data will be sent into nirvana
            };

            /// <summary>
            /// Counts only outline polygons: one tree polygon gives true, whatever treeAmount or
            /// treeCount hold.
            /// </summary>
            public bool HasTrees()
            {
                return treeOutlines.polygons.Count > 0;
            }

            public bool HasScrap()
            {
                return scrapOutlines.polygons.Count > 0;
            }

            public bool HasWater()
            {
                return waterOutlines.polygons.Count > 0;
            }

            /// <summary>
            /// Occupying sets the bit, reads the town center, starts notifications and fires the
            /// occupied event. Leaving clears notifications first, then the bit and the town center
            /// id. MarkDirty runs in both branches.
            /// </summary>
            public void SetZoneAsOccupiedByPlayer(bool setFlag)
            {
                if(setFlag)
                {
                    flags.SetBits((ulong)ZoneMetaFlags.occupiedByPlayer);

                    EZEcsWorld world = entityManager.GetZoneWorld(zoneId);
                    // Each TownCenterComponent entity in the zone world overwrites both fields, so
                    // with several the last one visited wins. With none, the previous town center
                    // values remain.
                    foreach(var entry in world.Filter<TownCenterComponent>().End())
                    {
                        int rawEntity = entry.entity;
                        towncenterEntity = rawEntity;
                        TransformComponent transformComponent = world.GetTransformComponent(towncenterEntity);
                        towncenterPosition = transformComponent._position;
                    }
                    //setup notifications
                    zoneNotificationsService.InitNotificationsForZone(zoneId, false);

                    //Trigger Enter event
                    eventService.OnZoneOccupied(zoneId);
                }
                else
                {
                    //clear notifications
                    zoneNotificationsService.ClearNotificationsForZone(zoneId);

                    flags.UnsetBits((ulong)ZoneMetaFlags.occupiedByPlayer);
                    towncenterEntity = 0;
                }
                MarkDirty();
            }

            /// <summary>
            /// HasBitsAll with a single bit acts as a plain bit test.
            /// </summary>
            public bool IsZoneOccupiedByPlayer()
            {
                return flags.HasBitsAll((ulong)ZoneMetaFlags.occupiedByPlayer);
            }

            /// <summary>
            /// The bit is set and marked dirty before the discovered event fires. Passing false
            /// updates the flag without firing the event.
            /// </summary>
            public void SetFogOfWarRemoved(bool triggerEvents = true)
            {
                flags.SetBits((ulong)ZoneMetaFlags.removedFogOfWar);
                MarkDirty();
                if(triggerEvents)
                {
                    eventService.OnZoneDiscovered(zoneId);
                }
            }

            public bool IsFogOfWarRemoved()
            {
                return flags.HasBitsAll((ulong)ZoneMetaFlags.removedFogOfWar);
            }

            /// <summary>
            /// Setting dead has an effect only on an occupied zone that is not yet dead; it then
            /// resets happiness, health and settler radiation once. Setting false clears the bit
            /// regardless of occupation. MarkDirty runs even when nothing changed.
            /// </summary>
            public void SetIsDead(bool value)
            {
                if(!value)
                {
                    if(flags.HasBitsAll((ulong)ZoneMetaFlags.isDead))
                    {
                        flags.UnsetBits((ulong)ZoneMetaFlags.isDead);
                    }
                }
                else
                {
                    if(!flags.HasBitsAll((ulong)ZoneMetaFlags.isDead))
                    {
                        if(flags.HasBitsAll((ulong)ZoneMetaFlags.occupiedByPlayer))
                        {
                            flags.SetBits((ulong)ZoneMetaFlags.isDead);
                            zoneHappinessService.ResetHappiness(ZoneId);
                            zoneHealthService.ResetHealth(ZoneId);
                            radiationService.ResetSettlerRadiation(ZoneId);
                        }
                    }
                }

                MarkDirty();
            }

            public bool IsDead()
            {
                return flags.HasBitsAll((ulong)ZoneMetaFlags.isDead);
            }
            
            /// <summary>
            /// True only for an occupied zone without the dead bit. For example, flags 1 gives
            /// true, flags 5 (occupied and dead) gives false, and 0 gives false.
            /// </summary>
            public bool IsAlive()
            {
                return (flags.HasBitsAll((ulong)ZoneMetaFlags.occupiedByPlayer) && !flags.HasBitsAll((ulong)ZoneMetaFlags.isDead));
            }

            /// <summary>
            /// The zone notification types that the global notifications are raised for.
            /// </summary>
            public static class ZoneNotificationsData
            {
                public static class NotificationType
                {
                    public const int None = 0;
                    public const int HighStorage = 1;
                    public const int ExportingFromStorage = 2;
                    public const int PlayerRestriction = 3;
                    public const int SpecialContract = 4;
                    public const int TutorialObjective = 5;
                    public const int Expedition = 6;
                }
            }
        };
        float TimeSinceZoneChange { get; }

        /// <summary>
        /// The consumption and happiness services use this as the loop bound over their per-zone
        /// arrays.
        /// </summary>
        int GetZoneCount();
        ZoneServiceData GetServiceData();
        ObservableData<List<int>> GetAllPlayerZones();
        List<int> GetOccupiedPlayerZones(bool includeAlive = true,bool includeDead = true);

        int GetZoneAtPosition(Vector3 position);
        int GetZoneAtPointer();

        Vector3 GetPointerPositionAtPlateauHeight(int zoneID);

        int GetZoneAtCameraDollyPosition();
        
        Vector3 GetZoneCenterPosition(int zoneID);
        int GetZoneRadius(int zoneID);

        float GetZonePlateauHeight(int zoneID);
        global::Data.ZoneSize GetZoneSize(int zoneID);
        public Vector3 GetZoneStartPosition(int zoneID);
        public Vector2[] GetInitialTreePositions(int zoneID);
        public Vector2[] GetInitialScrapPositions(int zoneID);

        void InitZoneMetaData();
        /// <summary>
        /// The happiness service calls this every tick to check IsAlive for each zone.
        /// </summary>
        ZoneMetaData GetZoneMetaData(int zoneID);

        /// <summary>
        /// Results come back through the ref argument, alongside a bool result.
        /// </summary>
        bool GetTowncenter(int zoneID, ref int entity);
        bool GetTowncenterPosition(int zoneID, ref Vector3 position);

        ObservableData<int> GetCurrentZoneUnderDollyObservable();
        ObservableData<int> UpdateCurrentZoneUnderDolly();

        int GetDiscoveredZoneCount();
    }
}

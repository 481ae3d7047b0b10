/*
 * Declares the service that creates and spawns points of interest from ruin sets and POI sets,
 * keeps ExpeditionMetaData per entity, and restores state after a save game loads. Creation
 * returns metadata, spawning visuals returns an int array, and lights, effects and metadata
 * updates take that metadata or entity data back in. Spawning several ruin sets is asynchronous
 * and takes a TimedYieldHelper, while a single ruin set spawns synchronously. Lookups come as
 * GetPOI, a Try variant with an out value, and a full list.
 */
using SharedData.Data.RuinSets;
using System.Collections.Generic;
using Framework.Services;
using Generator;
using UnityEngine;
using Service.Sector;
using System.Threading.Tasks;
using Graph.POIGraph;
using SharedData.Data.POIs;
using Utils;

namespace Service.POI
{
    [EZService]
    public interface IPOIService : IService
    {
        /// <summary>
        /// Async: returns a Task and takes a TimedYieldHelper, like the ruin-set spawning
        /// overloads.
        /// </summary>
        Task OnPostSaveGameLoaded(TimedYieldHelper yieldHelper);

        /// <summary>
        /// forcedStory is optional and defaults to null.
        /// </summary>
        ExpeditionMetaData CreatePOI(IngameRuinSet ingameRuinSet, int ruinSetEntity, IngamePOISet ingamePOISet,
            EventContainer forcedStory = null);

        /// <summary>
        /// Returns an int array; spawnAllRandomLoot defaults to false, and forcedRandomLootIndices
        /// is an optional list of index lists.
        /// </summary>
        int[] SpawnPOIVisuals(List<RuinVisual> poiVisuals, Vector3 worldPos, Quaternion rotation, ExpeditionMetaData expeditionMetaData, Components.EZInterWorld world, bool spawnAllRandomLoot = false, List<List<int>> forcedRandomLootIndices = null);

        void SpawnInteractableLights(int sceneIndex, string interactable, Components.EZInterWorld interWorld, ExpeditionMetaData expeditionMetaData);

        void SpawnInteractableEffects(int sceneIndex, string interactable, Components.EZInterWorld interWorld, ExpeditionMetaData expeditionMetaData);

        /// <summary>
        /// Returns a bool and gives the root entity through an out parameter, so callers check the
        /// result before using it.
        /// </summary>
        bool GetRuinSetEntityForRuinEntity(Components.EZVegetationWorld veggieWorld, int ruinEntity, out int ruinSetRootEntity);

        void UpdatePOIMetadata(int poiEntity, Vector3 poiRootPosition, Quaternion poiRootRotation, int[] visualEntities, float yRotation, Vector3 worldPos);

        /// <summary>
        /// Spawns the general effects that are attached to the data itself.
        /// </summary>
        /// <param name="ingamePoiSet"></param>
        /// <param name="expeditionMetaData"></param>
        void SpawnGeneralPOIEffects(IngamePOISet ingamePoiSet, ExpeditionMetaData expeditionMetaData);

        ExpeditionMetaData GetPOI(int entity);

        /// <summary>
        /// Unlike GetPOI, reports through the bool whether metadata was found and passes it out.
        /// </summary>
        bool TryGetPOI(int entity, out ExpeditionMetaData expeditionMetaData);

        List<ExpeditionMetaData> GetAllPOIs();
        
        POIServiceData.RuinSetEntry[] GetIntermediateAreaRuinSets();
        void SetIntermediateAreaRuinSets(POIServiceData.RuinSetEntry[] ruinSetEntries);
        
        Task SpawnRuinSets(Components.IGlobalEcsWorld world, POIServiceData.RuinSetEntry[] ruinSets,
            TimedYieldHelper yieldHelper);

        /// <summary>
        /// Same as the overload above, with an added forcedHeight float.
        /// </summary>
        Task SpawnRuinSets(Components.IGlobalEcsWorld world, POIServiceData.RuinSetEntry[] ruinSets, float forcedHeight,
            TimedYieldHelper yieldHelper);
        
        /// <summary>
        /// Takes the ruin set by ref, so changes made to it reach the caller's variable.
        /// </summary>
        void SpawnRuinSet(
            ref IngameRuinSet ruinSet,
            Vector3 worldPos,
            float yRotation,
            int sectorId,
            Components.IGlobalEcsWorld world
        );
        
        /// <summary>
        /// For testing purposes (debug menu)
        /// </summary>
        void AutocompleteResetPOIs();
        
        /// <summary>
        /// Takes the POI component by ref, so it can be updated in place.
        /// </summary>
        void OnPOIDiscovered(int entity, ref Components.POIComponent poiComponent);

        void AutoCompleteAllBridges(int vehicleEntity);
        
        // for debug menu
        Dictionary<int, Dictionary<RuinVisual.Vector2Byte, Components.RuinSetEntityComponent.RuinSetCellData>> GetZoneRuinSetsCellData();

        /// <summary>
        /// position, rotation and halfSize are passed by ref, and the results come out as min and
        /// max texel coordinates.
        /// </summary>
        void CalculateRuinSetTexelBounds(ref Vector3 position, ref Quaternion rotation, ref Vector2 halfSize, out Vector2Int minTexel,
            out Vector2Int maxTexel);
    }

}

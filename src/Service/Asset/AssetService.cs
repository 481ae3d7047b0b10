/*
 * Declares the asset lookup service, marked EZService. Entity definitions, texture arrays, meshes,
 * sprites, zone and terrain-stamp definitions, resources, professions, traders, characters, ruin
 * sets, events, technologies, sounds and music are all fetched through it by int id or index. The
 * building, settler, unit and world-resource queries return List<int> ids rather than definition
 * objects. Zone and terrain-stamp definitions are the only results delivered as Task, so those
 * callers must await them. Two enums at the end select settler subsets and world-resource kinds.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets;
using static Assets.ZoneAsset.MetaData;
using Data;
using Data.Technology;
using Framework.Services;
using Generator;
using JetBrains.Annotations;
using SharedData;
using SharedData.Data.RuinSets;
using UnityEngine;
using Graph.EventGraph;
using Object = UnityEngine.Object;
using ModSettings = Data.ModSettings;

#endregion

namespace Service.Asset {
    [EZService]
    public interface IAssetService : IService {
        #region SERVICE

        /// <summary>
        /// Looks up a single definition by int id; GetAllEntityDefinitions returns the whole map,
        /// keyed by the same int type.
        /// </summary>
        EntityDefinition GetEntityDefinition(int id);

        Dictionary<int, EntityDefinition> GetAllEntityDefinitions();

        List<int> GetWorldResources(WorldResourceEntityDefinitionType resource);

        List<int> GetBuildingsAll();

        List<int> GetBuildingsForCategory(int buildingCategoryID);

        List<int> GetBuildingCategories();

        List<int> GetSettlers(SettlerAssetType settlerType);

        List<int> GetUnits();

        /// <summary>
        /// The texture-array getters that take a texArrayIndex choose among several arrays, while
        /// GenericAlphaTextures and EffectTextures take no index.
        /// </summary>
        Texture2DArray GenericTextures(int texArrayIndex);

        Texture2DArray GenericAlphaTextures();

        Texture2DArray EffectTextures();

        Texture2DArray TerrainTextures(int texArrayIndex);

        Texture2DArray LeavesTextures(int texArrayIndex);

        Texture2DArray OpaqueVegetationTextures(int texArrayIndex);

        MeshData GetMesh(int id);
        Sprite GetSprite(int id);

        Sprite GetUITexture(int id);

        Sprite GetZoneIcon(int id);

        List<int> GetAllZoneIcons();

        int ZoneDefinitionCount(ZoneSize zoneSize);

        Task<ZoneDefinition> GetZoneDefinition(int index);

        Task<ZoneDefinition> GetZoneDefinition(ZoneSize zoneSize, int index);

        /// <summary>
        /// Takes an id, while the other two GetZoneDefinition overloads take an index. An index
        /// from ZoneDefinitionCount or GetNonDeprecatedZoneIndices is a different key and should
        /// not be passed here.
        /// </summary>
        Task<ZoneDefinition> GetZoneDefinitionByID(int id);

        List<int> GetNonDeprecatedZoneIndices(ZoneSize zoneSize);

        Task<ZoneDefinition> GetTerrainStampDefinition(int index);

        Task<ZoneDefinition> GetTerrainStampDefinitionByID(int id);

        /// <summary>
        /// tintable defaults to true, so callers that omit it get the tintable form.
        /// </summary>
        string GetTextSprite(int id, bool tintable = true);

        Assets.EffectAsset.EffectData GetEffectData(int id);

        IngameResource GetResourceByRandomID(int randomID);

        List<IngameResource> GetAllResources();

        List<IngameResource> GetAllResourcesForCategory(int resourceCategory);

        List<IngameResource> GetAllResourcesForSlotType(ResourceSlot.ResourceSlotType slotType);

        EntityDefinition GetResourceSlotEntityDefForResourceID(int resourceID);

        int GetResourcesAmount();

        List<int> GetResourceCategories();

        IngameProfession GetProfessionByRandomID(int idx);

        int GetProfessionIdxFromString(string professionString);

        List<IngameProfession> GetAllProfessions();

        List<int> GetAllProfessionIDs();

        int GetProfessionsAmount();

        List<IngameProfession> GetAllProfessionsForCategory(int professionCategory);

        List<int> GetProfessionCategories();

        IngameTrader GetTrader(int id);

        List<IngameTrader> GetAllTraders();

        int GetTraderAmount();

        List<IngameTrader> GetAllTradersForCategory(int traderCategory);

        List<int> GetTraderCategories();

        IngameCharacter GetCharacter(int id);

        /// <summary>
        /// Picks one character from the int ids passed in set.
        /// </summary>
        IngameCharacter GetRandomCharacter(int[] set);
        List<IngameCharacter> GetAllIngameCharacters();

        IngameRuinSet GetRuinSet(int idx);

        List<IngameRuinSet> GetAllRuinSets();

        List<IngameEventContainer> GetAllEventContainers();

        EventChainContainer GetEventChainContainer(int id);

        List<SessionOptionsPresetAsset> GetAllSessionOptionPresets();

        ModSettings GetSettings();

        string GetMenuMusicIntroFilename();

        string GetMenuMusicLoopFilename();

        /// <summary>
        /// All four voice-over and bark members share this parameter list. fallBackToLang defaults
        /// to null, so callers that omit it pass no fallback language.
        /// </summary>
        bool DoesVoiceOverExist(int voiceOverID,
            string lang,
            string characterName,
            string fallBackToLang = null);

        bool DoesBarkExist(int voiceOverID,
            string lang,
            string characterName,
            string fallBackToLang = null);

        IngameSound GetVoiceOverSound(int voiceOverID,
            string lang,
            string characterName,
            string fallBackToLang = null);

        IngameSound GetBark(int voiceOverID,
                string lang,
                string characterName,
                string fallBackToLang = null);

        List<IngameMusicFilenames> GetIngameMusicFilenames();
        List<IngameMusicFilenames> GetIngameDroughtMusicFilenames();
        List<IngameMusicFilenames> GetIngameExpeditionMusicFilenames();

        IngameSound GetIngameSound(int soundID);

        List<IngameSound> GetAllIngameSounds();

        /// <summary>
        /// CanBeNull marks a possibly null result, so callers must check before use. The same holds
        /// for GetTechnology and GetSeedTechnology, while GetTechnologyForBuilding carries no such
        /// annotation.
        /// </summary>
        [CanBeNull]
        List<TechnologyBase> GetTechnologiesForZoneSpecialization(int specialization);

        Dictionary<int, List<TechnologyBase>> GetAllTechnologies();

        List<TechnologySeed> GetAllSeedTechnologies();

        List<TechnologyBuilding> GetAllBuildingTechnologies();

        List<TechnologyEntity> GetAllEntityTechnologies();

        [CanBeNull]
        TechnologyBase GetTechnology(int id);

        [CanBeNull]
        TechnologySeed GetSeedTechnology(int technologyId);

        TechnologyBuilding GetTechnologyForBuilding(int buildingDefinitionID);

        bool CheckEntityDefsForSameTypegroup(int entityDef1, int entityDef2);

        BuffTriggerData GetBuffTriggerData(int buffTriggerID);

        #endregion
    }

    /// <summary>
    /// All is the first member, value 0, so a default SettlerAssetType selects All.
    /// </summary>
    public enum SettlerAssetType {
        All,
        Adults,
        Children,
        Adults_Male,
        Adults_Female,
        Children_Male,
        Children_Female,
    }

    /// <summary>
    /// Tree is value 0, so a default WorldResourceEntityDefinitionType selects Tree.
    /// </summary>
    public enum WorldResourceEntityDefinitionType {
        Tree,
        Scrap,
        Plant,
    }
}

using System;
using System.Collections.Generic;
using Components;
using Data;
using Data.Technology;
using Framework.Services;
using Generator;
using Service.Asset;
using Service.Data;
using UnityEngine;

namespace Service.UIData
{
    /// <summary>
    /// Prepared data for the UI: sorted resources, professions and technologies, icons and
    /// colours, production chains and the UI data of enum values.
    /// </summary>
    [EZService]
    public interface IUIDataService : IService
    {
        /// <summary>
        /// Largest field of influence of any building definition.
        /// </summary>
        float LargestFieldOfInfluence { get; }
        float MaxRadiationProtectionValue { get; }

        /// <summary>
        /// UI data of the enum value at this position of T's values.
        /// </summary>
        EnumUIData GetUIDataForEnum<T>(int intEnumIndex);
        /// <summary>
        /// UI data of the flag value of T.
        /// </summary>
        EnumUIData GetUIDataForEnum<T>(uint bitmaskIndex);
        /// <summary>
        /// UI data of the enum value itself, from the table T was registered in.
        /// </summary>
        EnumUIData GetUIDataForEnum<T>(T enumValue) where T : Enum;
        UIDataServiceImpl.UINotificationData GetUIDataForNotificationType<T>(int type);

        /// <summary>
        /// The localization hash of a localization key.
        /// </summary>
        int GetLocaHash(string locaKey);

        IngameResource[] GetAllResourcesSorted();
        IngameProfession[] GetSortedProfessionsForCategory(int professionCategory);
        int[] GetSortedBuildingsForCategory(int buildingCategory);
        Dictionary<int, Dictionary<int, List<TechnologyBase>>> GetTechsSorted();
        List<int> GetAllRadiationProtectionBuffResources();

        bool GetProducedResourcesForBuilding(int buildingID, out List<ResourceAmount> producedResources);
        List<int> GetProductionBuildingsForResource(int resourceID);
        bool HasResourceProductionChains(int buildingID);
        bool GetInputResourcesForResource(int buildingID, int resourceID, out UIDataServiceImpl.ProductionChainStartPoint productionChainStartPoint, int recipeIndex = 0);
        void OnTechnologyUnlocked(int technolgoyID);

        Sprite GetIconForBuilding(int buildingID, EntityDefinition entityDefinition = null);
        Sprite GetIconByEntityInfoComponent(int entityDefinitionID, EntityInfoComponent entityInfoComponent);
        Sprite GetPOIIcon(int poiEntity, bool checkmarkIfComplete = false);
        bool TryGetSavegamePicture(SavegameMetaData savegame, out Sprite picture);

        Color GetColorForSector(int sectorID);
        Color GetColorForSoilType(int soilType);
        Modsettings.UISettings.GroundTypeUIDataPack GetGroundTypeUIDataPack(GroundType type);
        /// <summary>
        /// Name, colour and icon name of a zone specialization.
        /// </summary>
        (string name, Color color, string icon) UnpackSpecializationData(int specialization);
    }
}

/*
 * Builds lookup tables that the UI reads: enum display data, notification colours and sounds,
 * ground and soil colours, category lists sorted by their UI order, production chains between
 * buildings and resources, and techs grouped for display. InitializeAsync fills all of them once,
 * in a set order, because later steps read tables built by earlier ones (the soil colours need the
 * ground-type table; resource unlocking needs the production mapping). A shared stopwatch makes
 * each long loop await Task.Yield after more than a second of work, so setup does not block a
 * frame for too long. The per-session list of unlocked resources is built in OnNewSession and then
 * grown as technologies unlock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Assets;
using Components;
using Data;
using Data.Technology;
using EZ2EnumPool;
using Framework.Services;
using SharedData.Data.POIs;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using Service.FileSystem;
using Service.IngameUI;
using Service.Localization;
using Service.POI;
using Service.Technology;
using Service.ZoneSpecialization;
using Service.ZoneState;
using UnityEngine;
using static UserInterface.UIData;

namespace Service.UIData
{
    public partial class UIDataServiceImpl : IUIDataService, IService
    {
        /// <summary>
        /// Largest FieldOfInfluenceComponent radius over all buildings, found in
        /// SetupProductionChains; it stays 0 if no building has that component.
        /// </summary>
        public float LargestFieldOfInfluence => largestFieldOfInfluence;
        /// <summary>
        /// Sum of the radiation effect reductions of all buff resources, capped at 1 (see
        /// SetupMaxRadaiationProtectionValue).
        /// </summary>
        public float MaxRadiationProtectionValue => maxRadiationProtectionValue;

        /// <summary>
        /// Services filled in by the service framework before InitializeAsync runs; every setup
        /// step below reads asset data through assetService.
        /// </summary>
        [InjectService] private IAssetService assetService;
        [InjectService] private ILocalizationService localizationService;
        [InjectService] private ITechnologyService technologyService;
        [InjectService] private IFileSystemService fileSystemService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IPOIService poiService;

        public async Task InitializeAsync()
        {
            // InitUIData must finish before any getter below is used, since the lookup tables stay
            // null until it has run.
            await InitUIData();
            await Task.Yield();
        }

        /// <summary>
        /// Maps an enum type to one EnumUIData per distinct value, in the order DistinctEnumValues
        /// returns them.
        /// </summary>
        private Dictionary<Type, List<EnumUIData>> uiDataLUT;

        public EnumUIData GetUIDataForEnum<T>(int intEnumIndex)
        {
            // The list index is the position of the value in Enum.GetValues order, an alias left
            // out (DistinctEnumValues). It matches the enum value only while values run from 0
            // without gaps. Unknown types or indices throw.
            return uiDataLUT[typeof(T)][intEnumIndex];
        }

        /// <summary>
        /// For flag enums: maps an enum type to EnumUIData keyed by each defined value's raw
        /// number. A combined flag value that is not itself a defined member has no entry.
        /// </summary>
        private Dictionary<Type, Dictionary<uint, EnumUIData>> uiDataBitmaskLUT;

        public EnumUIData GetUIDataForEnum<T>(uint bitmaskIndex)
        {
            // Throws if T was never registered or the value is not a single defined member; for
            // example a value of 4 is found only if some member equals 4.
            return uiDataBitmaskLUT[typeof(T)][bitmaskIndex];
        }

        /// <summary>
        /// Keyed by category ID; each array holds only visible buildings, ordered by their
        /// uiSorting.
        /// </summary>
        private Dictionary<int, int[]> sortedBuildingsPerCategory;
        private Dictionary<int, IngameResource[]> sortedResourcesPerCategory;
        private Dictionary<int, IngameProfession[]> sortedProfessionsPerCategory;

        private IngameResource[] allResourcesSorted;
        /// <summary>
        /// Tech branch, then techpoint cost, then the techs in that bucket ordered as built in
        /// SetupTechsBySpecializationAmount.
        /// </summary>
        private Dictionary<int, Dictionary<int, List<TechnologyBase>>> techsSorted;

        /// <summary>
        /// Resource ID to the buildings producing it; each building appears at most once per
        /// resource.
        /// </summary>
        private Dictionary<int, List<int>> resourceBuildingMapping;
        /// <summary>
        /// Building ID to the resource amounts it outputs; one entry per positive output of each
        /// recipe, so a resource made by two recipes is listed twice.
        /// </summary>
        private Dictionary<int, List<ResourceAmount>> buildingResourceMapping;
        private Dictionary<int, Color> soilTypeColorLUT = new();

        /// <summary>
        /// Building ID to one start point per output of each recipe that has inputs, used to walk
        /// production chains backwards.
        /// </summary>
        private Dictionary<int, ProductionChainStartPoint[]> buildingToInputResources;

        /// <summary>
        /// Null until OnNewSession runs; IsResourceUnlocked and OnTechnologyUnlocked need it to
        /// exist.
        /// </summary>
        private List<int> unlockedResources;
        private Dictionary<GroundType, Modsettings.UISettings.GroundTypeUIDataPack> groundTypeUIDataLUT;
        private float largestFieldOfInfluence;
        /// <summary>
        /// Measures time since the last yield during setup. InitUIData sets it to null when done,
        /// so the setup methods that read it can only run inside InitUIData.
        /// </summary>
        private Stopwatch swBreath = new Stopwatch();

        /// <summary>
        /// Keyed by ZoneNotification value; types missing here fall back to the warning data.
        /// </summary>
        private Dictionary<int, UINotificationData> notificationUIDataLUT;
        private Dictionary<int, UINotificationData> globalNotificationUIDataLUT;
        private UINotificationData warningNotificationsUIData;
        private UINotificationData infoNotificationsUIData;

        /// <summary>
        /// Accumulated in place, so it is correct only because its setup runs once.
        /// </summary>
        private float maxRadiationProtectionValue;

        private List<int> allBuffResources = new List<int>();

        private async Task InitUIData()
        {
            // Started before the first step so the first loop that runs past one second yields.
            swBreath.Start();
            await AddUIDataToLUT<ZoneNotification>();
            await AddUIDataToLUT<GlobalNotification>();
            await AddUIDataToLUT<SoilType>();
            await AddUIDataToLUT<QueryType>();

            // ZoneState is stored by raw value rather than position, so lookups go through the
            // uint overload of GetUIDataForEnum.
            await AddUIDataToBitmaskLUT<ZoneState.ZoneState>();

            // Order matters below: SetupProductionChains fills the mappings that OnNewSession and
            // OnTechnologyUnlocked read, and SetupGroundTypeUIDataLUT must precede the soil colour
            // lines.
            await SetupSortedBuildingsByCategory();
            await SetupSortedResourcesByCategory();
            await SetupSortedProfessionsByCategory();

            await SetupSortedResources();

            await SetupProductionChains();

            await SetupGroundTypeUIDataLUT();

            await SetupTechsBySpecializationAmount();

            SetupNotificationUIDataLUT();

            // Soil type 0 takes the Contamination colour, 1 Pollution and 2 Standard;
            // GetColorForSoilType throws for any other number.
            soilTypeColorLUT.Add(0, GetGroundTypeUIDataPack(GroundType.Contamination).color);
            soilTypeColorLUT.Add(1, GetGroundTypeUIDataPack(GroundType.Pollution).color);
            soilTypeColorLUT.Add(2, GetGroundTypeUIDataPack(GroundType.Standard).color);
            SetupMaxRadaiationProtectionValue();
            swBreath.Stop();
            swBreath = null;
        }

        public void OnNewSession()
        {
            // Rebuilt from scratch each session, so unlocks from a previous session do not carry
            // over.
            SetupUnlockedResources();
        }

        /// <summary>
        /// Sums the reductions of all configured buff resources and caps the total at 1. For
        /// example reductions of 0.4, 0.3 and 0.5 sum to 1.2, which is stored as 1.0.
        /// </summary>
        private void SetupMaxRadaiationProtectionValue()
        {
            var radiation = assetService.GetSettings().radiation.resourceBuffs;
            for (int index = 0, count = radiation.Count; index < count; index++)
            {
                var val = radiation[index];
                maxRadiationProtectionValue += val.radiationEffectReduction;
                // Resource IDs are added in settings order; one listed twice appears twice.
                allBuffResources.Add(val.resourceID);
            }

            maxRadiationProtectionValue = Mathf.Min(maxRadiationProtectionValue, 1.0f);
        }

        public List<int> GetAllRadiationProtectionBuffResources()
        {
            // Returns the stored list itself, so a caller that changes it changes this service's
            // data.
            return allBuffResources;
        }

        private void SetupNotificationUIDataLUT()
        {
            // UINotificationData is a struct, so every table entry and every return value is its
            // own copy of these values.
            warningNotificationsUIData = new UINotificationData
            {
                color = GentlyUI.UIManager.UISettings.GetColor("notification-warning"),
                soundHash = 1562018297
            };
            infoNotificationsUIData = new UINotificationData
            {
                color = GentlyUI.UIManager.UISettings.GetColor("notification-info"),
                soundHash = -685219810
            };

            notificationUIDataLUT = new()
            {
                { (int)ZoneNotification.PopOutMigration, warningNotificationsUIData },
                { (int)ZoneNotification.HousingNotFound, warningNotificationsUIData },
                { (int)ZoneNotification.HousingNeeded, warningNotificationsUIData },
                { (int)ZoneNotification.NewResidentFailedToMove, infoNotificationsUIData },
                { (int)ZoneNotification.NewResidentMoved, infoNotificationsUIData },
                { (int)ZoneNotification.TechPointsGenerated, infoNotificationsUIData },
                { (int)ZoneNotification.PopOutWorkYourPolicies, infoNotificationsUIData },
                {
                    (int)ZoneNotification.TechFinishedByNeighbouringZone,
                    new UINotificationData
                    {
                        color = warningNotificationsUIData.color,
                        soundHash = 1040407838
                    }
                },
                { (int)ZoneNotification.ZoneStateChanged, warningNotificationsUIData },
            };

            globalNotificationUIDataLUT = new()
            {
                { (int)GlobalNotification.HeatWaveRemainingTimeShort, warningNotificationsUIData },
                { (int)GlobalNotification.HeatWaveRemainingTime, warningNotificationsUIData },
                { (int)GlobalNotification.RadiationWarning, warningNotificationsUIData },
                { (int)GlobalNotification.CoreDestroyedWarning, warningNotificationsUIData },
                { (int)GlobalNotification.CoreDestroyed, infoNotificationsUIData },
                { (int)GlobalNotification.DisasterWarning, warningNotificationsUIData },
                { (int)GlobalNotification.DisasterWarningImminent, warningNotificationsUIData },
                { (int)GlobalNotification.AutokinesisPanic, warningNotificationsUIData },
            };
        }

        /// <summary>
        /// Only T equal to GlobalNotification uses the global table; every other T, not just
        /// ZoneNotification, reads the zone table. An unknown type number in either table gets the
        /// warning data instead of throwing.
        /// </summary>
        public UINotificationData GetUIDataForNotificationType<T>(int type)
        {
            if (typeof(T) == typeof(GlobalNotification))
            {
                return globalNotificationUIDataLUT.ContainsKey(type)
                    ? globalNotificationUIDataLUT[type]
                    : warningNotificationsUIData;
            }

            return notificationUIDataLUT.ContainsKey(type) ? notificationUIDataLUT[type] : warningNotificationsUIData;
        }

        /// <summary>
        /// One entry per ground type in the settings; a ground type listed twice makes Add throw.
        /// </summary>
        private async Task SetupGroundTypeUIDataLUT()
        {
            groundTypeUIDataLUT = new();
            var settingsGroundTypeData = assetService.GetSettings().uiSettings.groundTypeUIData;
            for (int index = 0, count = settingsGroundTypeData.Length; index < count; index++)
            {
                var val = settingsGroundTypeData[index];
                groundTypeUIDataLUT.Add(val.groundType, val);
                if (swBreath.ElapsedMilliseconds > 1000)
                {
                    await Task.Yield();
                    swBreath.Restart();
                }
            }
        }

        /// <summary>
        /// For a ground type missing from the settings it logs a warning and returns a new, default
        /// pack, so callers get a default colour rather than an exception.
        /// </summary>
        public Modsettings.UISettings.GroundTypeUIDataPack GetGroundTypeUIDataPack(GroundType type)
        {
            if (groundTypeUIDataLUT.ContainsKey(type))
                return groundTypeUIDataLUT[type];

            UnityEngine.Debug.LogWarning("ERROR: No GroundTypeUIDataPack found for " + type + "!");
            return new Modsettings.UISettings.GroundTypeUIDataPack();
        }

        public Color GetColorForSoilType(int soilType)
        {
            return soilTypeColorLUT[soilType];
        }

        /// <summary>
        /// Unlocks each resource that at least one already unlocked building can produce; resources
        /// with no producing building stay locked.
        /// </summary>
        private void SetupUnlockedResources()
        {
            unlockedResources = new List<int>();
            var resources = assetService.GetAllResources();
            for (int i = 0, count = resources.Count; i < count; i++)
            {
                var entityDefinition = resources[i];
                var resourceID = entityDefinition.resourceID;
                if (!ShouldResourceBeLocked(resourceID))
                {
                    UnlockResource(resourceID);
                }
            }
        }

        /// <summary>
        /// Keeps the list free of duplicates, since both session setup and tech unlocks may add the
        /// same resource.
        /// </summary>
        private void UnlockResource(int resourceID)
        {
            if (!unlockedResources.Contains(resourceID))
            {
                unlockedResources.Add(resourceID);
            }
        }

        /// <summary>
        /// A resource counts as locked unless any one of its producing buildings is unlocked. For
        /// example, if buildings 5 and 9 produce it and only 9 is unlocked, it returns false at 9.
        /// </summary>
        private bool ShouldResourceBeLocked(int resourceID)
        {
            List<int> prodChains = GetProductionBuildingsForResource(resourceID);
            // No entry means no building outputs a positive amount of this resource.
            if (prodChains == null) return true;
            for (int index = 0, count = prodChains.Count; index < count; index++)
            {
                if (technologyService.IsBuildingUnlocked(prodChains[index]))
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsResourceUnlocked(int resourceID)
        {
            return unlockedResources.Contains(resourceID);
        }

        /// <summary>
        /// Only technologies that unlock a building have an effect: the building's positive outputs
        /// and every resource in its building costs become unlocked. Needs OnNewSession to have
        /// created the list first.
        /// </summary>
        public void OnTechnologyUnlocked(int technolgoyID)
        {
            if (assetService.GetTechnology(technolgoyID) is TechnologyBuilding technologyBuilding)
            {
                List<ResourceAmount> producedResources;
                if (GetProducedResourcesForBuilding(technologyBuilding.building, out producedResources))
                {
                    for (var i = 0; i < producedResources.Count; i++)
                    {
                        UnlockResource(producedResources[i].ResourceID);
                    }
                }

                if (assetService.GetEntityDefinition(technologyBuilding.building)
                        .GetComponent(out BuildingCostsComponent buildingCostsComponent))
                {
                    for (int index = 0, count = buildingCostsComponent.buildingCosts.Length; index < count; index++)
                    {
                        var val = buildingCostsComponent.buildingCosts[index];
                        UnlockResource(val.ResourceID);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one EnumUIData per distinct value of T and stores the list under typeof(T).
        /// Registering the same type twice makes the final Add throw.
        /// </summary>
        private async Task AddUIDataToLUT<T>() where T : Enum
        {
            if (uiDataLUT == null)
            {
                uiDataLUT = new();
            }

            List<EnumUIData> uiData = new();

            var _enumValues = DistinctEnumValues(typeof(T));
            for (int i = 0, count = _enumValues.Length; i < count; i++)
            {
                // The base string ID from the enum type and value is the source of the icon and
                // every localization hash built in GetEnumUIDataForBaseID.
                string baseID = EZ2EnumPoolUIData.GenerateBaseStringIdentifierForEnum(typeof(T), _enumValues.GetValue(i));
                uiData.Add(GetEnumUIDataForBaseID(baseID));
                if (swBreath.ElapsedMilliseconds > 1000)
                {
                    await Task.Yield();
                    swBreath.Restart();
                }
            }

            uiDataLUT.Add(typeof(T), uiData);
        }


        /// <summary>
        /// Same as AddUIDataToLUT but keyed by each value cast to uint. Enum.GetValues does not
        /// remove aliases, so two members with the same value would make Add throw on the duplicate
        /// key.
        /// </summary>
        private async Task AddUIDataToBitmaskLUT<T>() where T : Enum
        {
            if (uiDataBitmaskLUT == null)
            {
                uiDataBitmaskLUT = new();
            }

            Dictionary<uint, EnumUIData> uiDataBitmask = new();

            var _enumValues = Enum.GetValues(typeof(T));
            for (int i = 0, count = _enumValues.Length; i < count; i++)
            {
                var val = _enumValues.GetValue(i);
                string baseID = EZ2EnumPoolUIData.GenerateBaseStringIdentifierForEnum(typeof(T), val);
                uiDataBitmask.Add((uint)val, GetEnumUIDataForBaseID(baseID));
                if (swBreath.ElapsedMilliseconds > 1000)
                {
                    await Task.Yield();
                    swBreath.Restart();
                }
            }

            uiDataBitmaskLUT.Add(typeof(T), uiDataBitmask);
        }

        /// <summary>
        /// Derives all hashes from the single base ID: the icon hash from the ID itself, the name,
        /// plural, description and glossary hashes through the GenerateLocaHashType variants.
        /// </summary>
        private EnumUIData GetEnumUIDataForBaseID(string baseID)
        {
            return new EnumUIData
            {
                iconHash = baseID.ToID(),
                nameLocaHash = EZ2EnumPoolUIData.GenerateLocaHashByType(baseID, GenerateLocaHashType.Name),
                namePluralLocaHash = EZ2EnumPoolUIData.GenerateLocaHashByType(baseID, GenerateLocaHashType.Plural),
                descriptionLocaHash =
                    EZ2EnumPoolUIData.GenerateLocaHashByType(baseID, GenerateLocaHashType.Description),
                glossaryLocaHash = EZ2EnumPoolUIData.GenerateLocaHashByType(baseID, GenerateLocaHashType.Glossary)
            };
        }

        public int[] GetSortedBuildingsForCategory(int buildingCategory)
        {
            // Throws for a category ID that had no entry at setup.
            return sortedBuildingsPerCategory[buildingCategory];
        }

        /// <summary>
        /// For each building category, keeps the buildings whose EntityInfoComponent is not hidden
        /// and orders them by uiSorting. OrderBy is stable, so buildings with equal uiSorting keep
        /// the order the asset service lists them in.
        /// </summary>
        private async Task SetupSortedBuildingsByCategory()
        {
            sortedBuildingsPerCategory = new Dictionary<int, int[]>();
            var categories = assetService.GetBuildingCategories();
            for (int i = 0, count = categories.Count; i < count; i++)
            {
                var categoryID = categories[i];
                List<int> buildings = assetService.GetBuildingsForCategory(categoryID);
                List<int> visibleBuildings = new List<int>();
                Dictionary<int, int> buildingSortingLUT = new Dictionary<int, int>();

                for (int buildingIndex = 0, bCount = buildings.Count; buildingIndex < bCount; buildingIndex++)
                {
                    var val = buildings[buildingIndex];
                    // The component's out value is read without checking the return, so a building
                    // without the component is read as not hidden with the component's default
                    // fields.
                    assetService.GetEntityDefinition(val)
                        .GetComponent(out Components.EntityInfoComponent entityInfoComponent);
                    if (!entityInfoComponent.hidden)
                    {
                        visibleBuildings.Add(val);
                        // A building listed twice in one category makes this Add throw.
                        buildingSortingLUT.Add(val, entityInfoComponent.uiSorting);
                        if (swBreath.ElapsedMilliseconds > 1000)
                        {
                            await Task.Yield();
                            swBreath.Restart();
                        }
                    }
                }

                var orderedBuildings = visibleBuildings.OrderBy((int x) => buildingSortingLUT[x]).ToArray();
                sortedBuildingsPerCategory.Add(categoryID, orderedBuildings);
            }
        }

        public IngameResource[] GetSortedResourcesForCategory(int resourceCategory)
        {
            return sortedResourcesPerCategory[resourceCategory];
        }

        /// <summary>
        /// Same shape as the building sort, without a hidden filter: every resource of a category
        /// is kept and ordered by ui.sorting, ties keeping the asset order.
        /// </summary>
        private async Task SetupSortedResourcesByCategory()
        {
            sortedResourcesPerCategory = new Dictionary<int, IngameResource[]>();
            var categories = assetService.GetResourceCategories();
            for (int i = 0, count = categories.Count; i < count; i++)
            {
                var categoryID = categories[i];
                List<IngameResource> resources = assetService.GetAllResourcesForCategory(categoryID);
                Dictionary<IngameResource, int> resourceSortingLUT = new Dictionary<IngameResource, int>();

                for (int resIndex = 0, rCount = resources.Count; resIndex < rCount; resIndex++)
                {
                    var val = resources[resIndex];
                    // Keyed by the resource object; the same resource twice in one category throws
                    // here.
                    resourceSortingLUT.Add(val, val.ui.sorting);
                    if (swBreath.ElapsedMilliseconds > 1000)
                    {
                        await Task.Yield();
                        swBreath.Restart();
                    }
                }

                var orderedResources = resources.OrderBy((IngameResource c) => resourceSortingLUT[c]).ToArray();
                sortedResourcesPerCategory.Add(categoryID, orderedResources);
            }
        }

        public IngameProfession[] GetSortedProfessionsForCategory(int professionCategory)
        {
            return sortedProfessionsPerCategory[professionCategory];
        }

        /// <summary>
        /// Same as the resource sort, for professions: each category's professions ordered by
        /// ui.sorting, ties in their listed order.
        /// </summary>
        private async Task SetupSortedProfessionsByCategory()
        {
            sortedProfessionsPerCategory = new Dictionary<int, IngameProfession[]>();
            var categories = assetService.GetProfessionCategories();
            for (int i = 0, count = categories.Count; i < count; i++)
            {
                var categoryID = categories[i];
                List<IngameProfession> resources = assetService.GetAllProfessionsForCategory(categoryID);
                Dictionary<IngameProfession, int> professionSortingLUT = new Dictionary<IngameProfession, int>();
                for (int p = 0, pCount = resources.Count; p < pCount; p++)
                {
                    var val = resources[p];
                    professionSortingLUT.Add(val, val.ui.sorting);
                    if (swBreath.ElapsedMilliseconds > 1000)
                    {
                        await Task.Yield();
                        swBreath.Restart();
                    }
                }

                var orderedPofessions =
                    resources.OrderBy((IngameProfession r) => professionSortingLUT[r]).ToArray();
                sortedProfessionsPerCategory.Add(categoryID, orderedPofessions);
            }
        }

        /// <summary>
        /// Walks all buildings once to fill the three production mappings and find the largest
        /// field of influence. A building with ConvertResourcesComponent uses its recipes and is
        /// never treated as a consumer; otherwise ConsumeEntityComponent outputs are mapped with no
        /// inputs, so they add no chain start points.
        /// </summary>
        private async Task SetupProductionChains()
        {
            resourceBuildingMapping = new Dictionary<int, List<int>>();
            buildingResourceMapping = new Dictionary<int, List<ResourceAmount>>();
            buildingToInputResources = new Dictionary<int, ProductionChainStartPoint[]>();

            var allBuildings = assetService.GetBuildingsAll();
            for (var buildingIndex = 0; buildingIndex < allBuildings.Count; buildingIndex++)
            {
                var buildingID = allBuildings[buildingIndex];
                var entityDefinition = assetService.GetEntityDefinition(buildingID);
                if (entityDefinition.GetComponent(out ConvertResourcesComponent conversionComponent))
                {
                    for (var recipeIndex = 0; recipeIndex < conversionComponent.recipes.Length; recipeIndex++)
                    {
                        ConvertResourceRecipe recipe = conversionComponent.recipes[recipeIndex];
                        AddOutputResourcesToMapping(recipe.outputResources, buildingID, recipe.inputResources);
                    }
                }
                else if (entityDefinition.GetComponent(out ConsumeEntityComponent consumeEntityComponent))
                {
                    AddOutputResourcesToMapping(consumeEntityComponent.outputResources, buildingID);
                }

                // Checked for every building, whichever production component it has or lacks.
                if (entityDefinition.GetComponent(out FieldOfInfluenceComponent convertComponent) &&
                    convertComponent.radius > largestFieldOfInfluence)
                {
                    largestFieldOfInfluence = convertComponent.radius;
                }

                if (swBreath.ElapsedMilliseconds > 1000)
                {
                    await Task.Yield();
                    swBreath.Restart();
                }
            }
        }

        /// <summary>
        /// Registers each positive output in both production mappings, then, for recipes with
        /// inputs, records a start point per output. Start points are kept even for an output
        /// amount of 0, since that step does not check the amount.
        /// </summary>
        private void AddOutputResourcesToMapping(ResourceAmount[] outputResources, int buildingID,
            ResourceAmount[] inputResources = null)
        {
            for (var outputResourceIndex = 0; outputResourceIndex < outputResources.Length; outputResourceIndex++)
            {
                var outputResource = outputResources[outputResourceIndex];
                int outputResourceID = outputResource.ResourceID;
                if (outputResource.Amount > 0)
                {
                    AddToResourceBuildingMapping(outputResourceID, buildingID);
                    AddToBuildingResourceMapping(buildingID, outputResource);
                }

                // Consumers and recipes without inputs stop here, after the mappings were updated.
                if (inputResources == null || inputResources.Length <= 0) continue;
                // Only single-output recipes are tested: if any input is the same resource as the
                // output, no start point is made. For example inputs A and B with output A are
                // skipped, while outputs A and C with input A would both get start points.
                if (inputResources.Length >= 1 && outputResources.Length == 1)
                {
                    // Exclude production chains like conveyors
                    bool isConveyor = false;
                    for (int j = 0, n = inputResources.Length; j < n; j++)
                    {
                        if (inputResources[j].ResourceID == outputResourceID)
                        {
                            isConveyor = true;
                            break;
                        }
                    }

                    if (isConveyor) continue;
                }

                // Input IDs are copied in recipe order, without their amounts.
                int[] resources = new int[inputResources.Length];
                for (int j = 0, n = inputResources.Length; j < n; j++)
                {
                    resources[j] = inputResources[j].ResourceID;
                }

                var productionChainStartPoint =
                    new ProductionChainStartPoint(buildingID, outputResourceID, resources);
                if (!buildingToInputResources.ContainsKey(buildingID))
                {
                    buildingToInputResources.Add(buildingID, new[] { productionChainStartPoint });
                }
                else
                {
                    // Array.Resize gives back a new, longer array through the ref, so it has to be
                    // stored back in the dictionary.
                    var entry = buildingToInputResources[buildingID];
                    int newLength = entry.Length + 1;
                    Array.Resize(ref entry, newLength);
                    entry[newLength - 1] = productionChainStartPoint;
                    buildingToInputResources[buildingID] = entry;
                }
            }
        }

        /// <summary>
        /// True only for buildings with at least one recipe that had inputs and passed the
        /// single-output check.
        /// </summary>
        public bool HasResourceProductionChains(int buildingID)
        {
            return buildingToInputResources.ContainsKey(buildingID);
        }

        /// <summary>
        /// Throws for a building without start points, so callers check HasResourceProductionChains
        /// first. The search starts at recipeIndex modulo the count and wraps around, returning the
        /// first start point with this output. For example with 3 start points and recipeIndex 4 it
        /// checks 1, 2 and then 0.
        /// </summary>
        public bool GetInputResourcesForResource(int buildingID, int resourceID,
            out ProductionChainStartPoint productionChainStartPoint, int recipeIndex = 0)
        {
            var prodChains = buildingToInputResources[buildingID];
            productionChainStartPoint = new ProductionChainStartPoint();
            int n = prodChains.Length;

            // recipeIndex is to allow for multiple recipes
            for (var i = 0; i < n; i++)
            {
                int index = (i + recipeIndex) % (n);
                var ingredient = prodChains[index];
                if (ingredient.outputResource == resourceID)
                {
                    productionChainStartPoint = ingredient;
                    return true;
                }
            }

            // On false the out value is a default start point with a null input array.
            return false;
        }


        private void AddToBuildingResourceMapping(int buildingID, ResourceAmount resourceAmount)
        {
            if (!buildingResourceMapping.ContainsKey(buildingID))
            {
                buildingResourceMapping.Add(buildingID, new List<ResourceAmount>());
            }

            buildingResourceMapping[buildingID].Add(resourceAmount);
        }

        private void AddToResourceBuildingMapping(int resourceID, int buildingID)
        {
            if (!resourceBuildingMapping.ContainsKey(resourceID))
            {
                resourceBuildingMapping.Add(resourceID, new List<int>());
            }

            if (!resourceBuildingMapping[resourceID].Contains(buildingID))
            {
                resourceBuildingMapping[resourceID].Add(buildingID);
            }
        }

        /// <summary>
        /// Returns the stored list itself, or null when no building outputs a positive amount of
        /// this resource.
        /// </summary>
        public List<int> GetProductionBuildingsForResource(int resourceID)
        {
            if (resourceBuildingMapping.ContainsKey(resourceID))
            {
                return resourceBuildingMapping[resourceID];
            }

            return null;
        }

        /// <summary>
        /// The out list is the stored one, non-empty when the method returns true, and null when it
        /// returns false.
        /// </summary>
        public bool GetProducedResourcesForBuilding(int buildingID, out List<ResourceAmount> producedResources)
        {
            producedResources = null;
            if (buildingResourceMapping.ContainsKey(buildingID))
            {
                producedResources = buildingResourceMapping[buildingID];
                return true;
            }

            return false;
        }

        public IngameResource[] GetAllResourcesSorted()
        {
            return allResourcesSorted;
        }

        /// <summary>
        /// Builds one flat list: categories in the order the UI settings list them, each one's
        /// resources ordered by ui.sorting. Categories missing from the settings are not included,
        /// and a category listed twice adds its resources twice.
        /// </summary>
        private async Task SetupSortedResources()
        {
            var categorySorting = assetService.GetSettings().uiSettings.resourceCategorySorting;

            List<IngameResource> _allResourcesSorted = new List<IngameResource>();

            for (int catIndex = 0, count = categorySorting.Length; catIndex < count; catIndex++)
            {
                var ordered = assetService.GetAllResourcesForCategory(categorySorting[catIndex])
                    .OrderBy((IngameResource x) => x.ui.sorting)
                    .ToList();
                _allResourcesSorted.AddRange(ordered);
                if (swBreath.ElapsedMilliseconds > 1000)
                {
                    await Task.Yield();
                    swBreath.Restart();
                }
            }

            allResourcesSorted = _allResourcesSorted.ToArray();
        }

        /// <summary>
        /// Groups every allowed technology by its own techBranch field and then by techpoint cost.
        /// The outer key of GetAllTechnologies is not used for grouping.
        /// </summary>
        private async Task SetupTechsBySpecializationAmount()
        {
            techsSorted = new();

            var allTechnologies = assetService.GetAllTechnologies();
            foreach (var techBySpec in allTechnologies)
            {
                for (int tIndex = 0, tCount = techBySpec.Value.Count; tIndex < tCount; tIndex++)
                {
                    TechnologyBase tech = techBySpec.Value[tIndex];

                    if (!IsTechAllowed(tech))
                        continue;

                    int techBranch = (int)tech.techBranch;

                    if (!techsSorted.TryGetValue(techBranch, out var techsByPointsDict))
                    {
                        techsByPointsDict = new Dictionary<int, List<TechnologyBase>>();
                        techsSorted[techBranch] = techsByPointsDict;
                    }

                    if (!techsByPointsDict.TryGetValue(tech.techpointCost, out var techList))
                    {
                        techList = new List<TechnologyBase>();
                        techsByPointsDict[tech.techpointCost] = techList;
                    }

                    // uiSorting is a requested position: the tech is inserted there if the list is
                    // long enough, else appended. The final order depends on arrival: sortings
                    // arriving as 2, 0, 1 give [2], then [0, 2], then [0, 1, 2]. A negative
                    // uiSorting would make Insert throw.
                    if (tech.ui.uiSorting >= techList.Count)
                    {
                        techList.Add(tech);
                    }
                    else
                    {
                        techList.Insert(tech.ui.uiSorting, tech);
                    }

                    if (swBreath.ElapsedMilliseconds > 1000)
                    {
                        await Task.Yield();
                        swBreath.Restart();
                    }
                }
            }
        }

        /// <summary>
        /// Leaves out techs that start unlocked and techs with neither a positive techpoint cost
        /// nor a non-empty resource cost; &amp;&amp; binds tighter than ||, so either cost alone is
        /// enough.
        /// </summary>
        private bool IsTechAllowed(TechnologyBase tech)
        {
            return !tech.startUnlocked && (tech.techpointCost > 0 || tech.resourceCost != null &&
                                           tech.resourceCost.Length > 0);
        }

        public Dictionary<int, Dictionary<int, List<TechnologyBase>>> GetTechsSorted()
        {
            return techsSorted;
        }

        /// <summary>
        /// Name and colour come from the zone specialization settings; the icon name is chosen by
        /// number, with 0 economy, 1 ecology and any other value society.
        /// </summary>
        public (string name, Color color, string icon) UnpackSpecializationData(int specialization)
        {
            var specializationData = assetService.GetSettings().zoneSpecializationSettings
                .GetDataForZoneSpecialization(specialization);
            string specializationName = localizationService.GetLocalization(specializationData.nameLocaHash);
            var color = specializationData.branchColor;
            string iconHash = null;
            switch (specialization)
            {
                case 0:
                    iconHash = "economy";
                    break;
                case 1:
                    iconHash = "ecology";
                    break;
                default:
                    iconHash = "society";
                    break;
            }

            return (specializationName, color, iconHash);
        }

        /// <summary>
        /// Shows the produced resource's sprite only when the building outputs exactly one resource
        /// and is that resource's only producer; otherwise the building's own sprite is used. The
        /// resource lookup cannot return null here, since positive outputs are added to both
        /// mappings together.
        /// </summary>
        public Sprite GetIconForBuilding(int buildingID, EntityDefinition entityDefinition = null)
        {
            if (entityDefinition == null)
            {
                entityDefinition = assetService.GetEntityDefinition(buildingID);
            }

            List<ResourceAmount> producedResource;
            if (GetProducedResourcesForBuilding(buildingID, out producedResource))
            {
                if (producedResource.Count > 1)
                {
                    return assetService.GetSprite(buildingID);
                }

                var resID = producedResource[0].ResourceID;
                if (GetProductionBuildingsForResource(resID).Count > 1)
                {
                    return assetService.GetSprite(buildingID);
                }

                return assetService.GetSprite(resID);
            }

            return assetService.GetSprite(buildingID);
        }

        /// <summary>
        /// An overrideIcon of 0 means no override, so the entity's own sprite is used.
        /// </summary>
        public Sprite GetIconByEntityInfoComponent(int entityDefinitionID, EntityInfoComponent entityInfoComponent)
        {
            if (entityInfoComponent.overrideIcon != 0)
            {
                return assetService.GetSprite(entityInfoComponent.overrideIcon);
            }

            return assetService.GetSprite(entityDefinitionID);
        }

        /// <summary>
        /// Checks in a fixed order: unmet requirements, then completion (only if asked), then for
        /// POIs with metadata a bridge icon or the event container's icon, and otherwise the
        /// generic expedition icon.
        /// </summary>
        public Sprite GetPOIIcon(int poiEntity, bool checkmarkIfComplete = false)
        {
            var poiComponent = entityManagerService.GetInterWorld().GetPOIComponent(poiEntity);
            if (poiComponent.poiState == POIState.RequirementsNotMet)
            {
                return UIIcons.GetIconSprite("missingRequirements");
            }

            if (checkmarkIfComplete && poiComponent.poiState == POIState.COMPLETED)
            {
                return UIIcons.GetIconSprite("checkmark");
            }

            if (poiComponent.hasMetadata)
            {
                if (ingameUIService.IsBridgePOI(poiEntity, poiComponent))
                {
                    return UIIcons.GetIconSprite("bridge");
                }

                var expedition = poiService.GetPOI(poiEntity);
                // An iconId of 0 means the event has no icon of its own, so this falls through to
                // the generic icon.
                if (expedition.eventContainer.iconId != 0)
                {
                    return assetService.GetSprite(expedition.eventContainer.iconId);
                }
            }

            return UIIcons.GetIconSprite("expedition");
        }

        public Color GetColorForSector(int sectorID)
        {
            // Sector IDs start at 0 while the colour names start at 1, so sector 0 reads the
            // colour named sector1.
            return GentlyUI.UIManager.UISettings.GetColor($"sector{sectorID + 1}");
        }

        /// <summary>
        /// Loads a JPG stored next to the savegame under the same file name. Returns false with a
        /// null picture if the file is missing or the bytes cannot be decoded.
        /// </summary>
        public bool TryGetSavegamePicture(SavegameMetaData savegame, out Sprite picture)
        {
            picture = null;

            var savegameImagePath = fileSystemService.GetPath(FSDomain.SaveGames, savegame.filename + ".jpg");
            if (File.Exists(savegameImagePath))
            {
                var savegameImage = File.ReadAllBytes(savegameImagePath);
                // The 2x2 size is only a start; LoadImage resizes the texture to the decoded
                // image.
                Texture2D tex = new Texture2D(2, 2);

                if (tex.LoadImage(savegameImage))
                {
                    // The sprite covers the whole texture with its pivot at the centre.
                    picture = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    return true;
                }
            }

            return false;
        }

        public void OnExitSession()
        {
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }

        /// <summary>
        /// One output resource of a recipe with inputs, plus the IDs of all that recipe's inputs,
        /// so the UI can trace where a resource's ingredients come from.
        /// </summary>
        public struct ProductionChainStartPoint
        {
            public int buildingID;
            public int outputResource;
            public int[] inputResources;

            public ProductionChainStartPoint(int buildingID, int outputResource, int[] inputResources)
            {
                this.buildingID = buildingID;
                this.outputResource = outputResource;
                this.inputResources = inputResources;
            }
        }

        /// <summary>
        /// Colour and sound hash a notification is shown with; the sound is given as a fixed hash
        /// value.
        /// </summary>
        public struct UINotificationData
        {
            public Color color;
            public int soundHash;
        }
    }
}

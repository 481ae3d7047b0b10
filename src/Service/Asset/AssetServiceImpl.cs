/*
 * Loads every mod folder under the streaming-assets Mods directory into in-memory lookup tables,
 * Unity texture arrays, sprite atlases and audio indexes, then answers game queries from them.
 * InitializeAsync walks the mods one after another and calls the protected Load* methods, each of
 * which reads one kind of asset. Each loader either adds to shared fields or fills temporary hash
 * sets that collect IDs across all mods. Whether a later mod replaces an earlier entry or throws
 * depends on whether that loader uses the dictionary indexer or Add. After the loop, the Setup*
 * and Convert* steps turn those sets into lists, atlases and index tables, and InitIDMappings
 * copies the merged settings into static ID holders. The public getters only read tables that
 * InitializeAsync has filled.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Assets;
using Data;
using Data.Technology;
using Framework;
using SharedData.Data.RuinSets;
using Graph.EventGraph;
using Service.GraphicsQuality;
using UnityEngine;
using UnityEngine.TextCore;
using Utils;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using Logger = Framework.Logger;
using ModSettings = Data.ModSettings;
using TMPro;

namespace Service.Asset
{
    /// <summary>
    /// Implements both the asset-service interface and the framework service interface. The
    /// injected graphicsQualityService is read by the texture loaders, so it must already be set
    /// when InitializeAsync runs.
    /// </summary>
    public class AssetServiceImpl : IAssetService, Framework.Services.IService
    {
        /// <summary>
        /// Folder under Application.streamingAssetsPath whose direct subfolders are each treated as
        /// one mod.
        /// </summary>
        private const string FOLDER_MODS = "Mods";

        private const string FOLDER_TEXTURES = "Textures";
        /// <summary>
        /// The texture folders below are relative to each mod folder, and each is searched
        /// recursively for *.tex files by its matching Load*Textures method.
        /// </summary>
        private const string FOLDER_TEXTURES_GENERIC = "Textures/Generic";
        private const string FOLDER_TEXTURES_GENERIC_ALPHA = "Textures/GenericAlpha";
        private const string FOLDER_TEXTURES_EFFECTS = "Textures/Effects";
        private const string FOLDER_TEXTURES_TERRAIN = "Textures/Terrain";
        private const string FOLDER_TEXTURES_LEAVES = "Textures/VegetationLeaves";
        private const string FOLDER_TEXTURES_OPAQUEVEGETATION = "Textures/VegetationOpaque";
        private const string FOLDER_TEXTURES_SPRITES = "Textures/Sprites";
        private const string FOLDER_TEXTURES_ZONEICONS = "Textures/ZoneIcons";
        private const string FOLDER_TEXTURES_UITEXTURES = "Textures/UITextures";

        /// <summary>
        /// Searched recursively for *.ent files by LoadEntityDefinitions.
        /// </summary>
        private const string FOLDER_ENTITY_DEFINITIONS = "EntityDefinitions";

        /// <summary>
        /// Holds *.msh files, which LoadMeshes parses on thread-pool workers.
        /// </summary>
        private const string FOLDER_MESHES = "Meshes";

        /// <summary>
        /// These four names are single package files directly inside a mod folder, not folders.
        /// Each loader skips them silently when the file is absent.
        /// </summary>
        private const string FILENAME_RESOURCES = "IngameResources";
        private const string FILENAME_PROFESSIONS = "IngameProfessions";
        private const string FILENAME_TRADERS = "IngameTraders";
        private const string FILENAME_CHARACTERS = "IngameCharacters";

        /// <summary>
        /// Folder searched recursively for *.rst ruin-set files.
        /// </summary>
        private const string FOLDER_RUINSETS = "RuinSets";

        /// <summary>
        /// Single package file that holds all event containers of one mod.
        /// </summary>
        private const string FILENAME_EVENTS_CONTAINERS = "IngameEventContainers";

        /// <summary>
        /// Holds one subfolder named after each ZoneSize value, containing *.zone files.
        /// TerrainStamps uses the same layout.
        /// </summary>
        private const string FOLDER_ZONES = "Zones";
        /// <summary>
        /// Folder searched recursively for *.eff effect files.
        /// </summary>
        private const string FOLDER_EFFECTS = "Effects";

        private const string FOLDER_TERRAINSTAMPS = "TerrainStamps";

        /// <summary>
        /// Despite the FILENAME prefix, this is read as a folder: LoadSettings checks
        /// Directory.Exists on it.
        /// </summary>
        private const string FILENAME_SETTINGS = "ModSettings";

        //music settings
        private static string[] musicFileExtensions = new string[] { ".mp3", ".ogg" };

        private const string FOLDER_AUDIO = "Audio";
        /// <summary>
        /// Music folders are listed flat, without subfolders, and files ending in .meta are
        /// skipped. See LoadMusicFilenames.
        /// </summary>
        private const string FOLDER_AUDIO_MUSIC_INGAME = "Audio/Music/Ingame";
        private const string FOLDER_AUDIO_MUSIC_INGAME_DROUGHT = "Audio/Music/IngameDrought";
        private const string FOLDER_AUDIO_MUSIC_MENU = "Audio/Music/Menu";
        /// <summary>
        /// The menu intro and loop paths carry no extension. CheckMusicFileExists appends .mp3,
        /// then .ogg, and keeps the first file that exists.
        /// </summary>
        private const string FILE_AUDIO_MUSIC_MENU_INTRO = "Audio/Music/Menu/mainTheme_o";
        private const string FILE_AUDIO_MUSIC_MENU_LOOP = "Audio/Music/Menu/mainTheme_l";

        /// <summary>
        /// Folder of *.tec technology files.
        /// </summary>
        private const string FOLDER_TECHNOLOGIES = "Technologies";
        /// <summary>
        /// Folder of *.sopt presets, loaded in ordinal file-name order.
        /// </summary>
        private const string FOLDER_SESSION_OPTIONS = "SessionOptionsPresets";

        public const string FOLDER_AUDIO_SFX = "Audio/SFX";
        public const string FOLDER_AUDIO_VOICEOVER = "Audio/VoiceOver";
        public const string FOLDER_AUDIO_BARKS = "Audio/Barks";

        #region services

        /// <summary>
        /// Supplies (firstMipMapIdx, resolutionDivided) to every texture loader except the
        /// effect-texture loader.
        /// </summary>
        [Framework.Services.InjectService] private IGraphicsQualityService graphicsQualityService;

        #endregion

        #region variables

        //additional lookup tables for faster access
        private Dictionary<int, EntityDefinition> entityDefinitions;

        /// <summary>
        /// One ID list per WorldResourceEntityDefinitionType value, indexed by the enum's integer
        /// value. Built by SetupResourceDefIDs from the sets that LoadEntityDefinitions fills.
        /// </summary>
        private List<int>[] worldResourceEntityDefinitionsIDs;

        /// <summary>
        /// Building entity-definition IDs keyed by BuildingCategoryComponent.category. Only
        /// definitions that have that component appear here.
        /// </summary>
        private Dictionary<int, List<int>> buildingsByCategory;
        private List<int> buildingCategories;
        /// <summary>
        /// Every building definition that has a category, in the order the source HashSet
        /// enumerates.
        /// </summary>
        private List<int> buildingsAll;

        /// <summary>
        /// Indexed by SettlerAssetType. Each settler definition sits in slot 0, in one of slots 1
        /// or 2, and in one of slots 3 or 4, as sorted in LoadEntityDefinitions.
        /// </summary>
        private List<int>[] settlerDefinitionIDs;
        /// <summary>
        /// Entity definitions whose lowest four type bits equal 5.
        /// </summary>
        private List<int> unitDefinitionIDs;

        /// <summary>
        /// Maps an entity-definition ID to the shared set of every definition in the same upgrade
        /// chain. Filled by InitEntityDefinitionUpgradeMapping; definitions with no upgrade link
        /// have no key.
        /// </summary>
        private Dictionary<int, HashSet<int>> upgradeTypes = new Dictionary<int, HashSet<int>>();

        /// <summary>
        /// Three parallel arrays holding tex0, tex1 and tex2 of each generic texture; a texture's
        /// ID is its slice index.
        /// </summary>
        private Texture2DArray[] genericTextures;
        private Texture2DArray genericAlphaTextures;
        private Texture2DArray effectTextures;
        /// <summary>
        /// Two parallel arrays for tex0 and tex1, as with leaves and opaque vegetation. Slices are
        /// addressed by asset id.
        /// </summary>
        private Texture2DArray[] terrainTextures;
        private Texture2DArray[] leavesTextures;
        private Texture2DArray[] opaqueVegetationTextures;


        /// <summary>
        /// Maps mesh ID to converted data. GetMesh returns null for unknown IDs rather than
        /// throwing.
        /// </summary>
        private Dictionary<int, MeshData> meshes;
        /// <summary>
        /// Filled only by ConvertSpritesToAtlasses after all mods are read. Sprites, zone icons and
        /// UI textures use separate tables, so equal IDs in different folders do not collide.
        /// </summary>
        private Dictionary<int, Sprite> sprites;
        private Dictionary<int, Sprite> zoneIcons;
        private Dictionary<int, Sprite> uiTextures;
        /// <summary>
        /// IDs of every zone icon, in atlas order, appended by ConvertUITexturesToAtlasses.
        /// </summary>
        private List<int> allZoneIcons = new List<int>();

        /// <summary>
        /// Each entry pairs a zone track with its optional interzone track. Drought and expedition
        /// entries only set zoneFilename.
        /// </summary>
        private List<IngameMusicFilenames> musicIngameFilenames = new List<IngameMusicFilenames>();
        private List<IngameMusicFilenames> musicIngameDroughtFilenames = new List<IngameMusicFilenames>();
        private List<IngameMusicFilenames> musicIngameExpeditionFilenames = new List<IngameMusicFilenames>();

        /// <summary>
        /// Maps sound-effect ID to IngameSound. All files whose names reduce to the same ID share
        /// one entry, across mods as well.
        /// </summary>
        private Dictionary<int, IngameSound> sfxDataLUT = new Dictionary<int, IngameSound>();
        /// <summary>
        /// Nested by language folder name, then character folder name, then voice-over ID.
        /// audioBarkFileLUT uses the same nesting for barks.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<int, IngameSound>>> voiceOverFileLUT = new Dictionary<string, Dictionary<string, Dictionary<int, IngameSound>>>();
         private Dictionary<string, Dictionary<string, Dictionary<int, IngameSound>>> audioBarkFileLUT = new Dictionary<string,Dictionary<string, Dictionary<int, IngameSound>>>();
         private List<IngameSound> ingameSounds = new List<IngameSound>();
        
        /// <summary>
        /// Every resource except the ID 0 alias; rebuilt after each resources package is read.
        /// </summary>
        private List<IngameResource> allResources;

        /// <summary>
        /// Maps resource ID to resource. Key 0 is an extra alias for the water resource.
        /// </summary>
        private Dictionary<int, IngameResource> resourcesLUT;
        /// <summary>
        /// Category IDs in the order resourcesByCategoryHashed enumerates them.
        /// </summary>
        private List<int> resourceCategories;
        private Dictionary<int, List<IngameResource>> resourcesByCategory;
        /// <summary>
        /// Built by CreateSlotTypeToResourcesMapping. A slot type that no resource uses has no key,
        /// so GetAllResourcesForSlotType returns null for it.
        /// </summary>
        private Dictionary<Assets.ZoneAsset.MetaData.ResourceSlot.ResourceSlotType, List<IngameResource>> resourcesBySlotType;
        /// <summary>
        /// Maps resource ID to the entity-definition ID of its resource slot, taken from the merged
        /// settings' resourceSlots list.
        /// </summary>
        private Dictionary<int, int> resourceID2ResourceSlotEntityDefinition;

        private Dictionary<int, IngameProfession> professionsLUT;
        private Dictionary<int, int> professionCategoriesLUT;
        private List<IngameProfession> professionsAll;
        /// <summary>
        /// Profession IDs in the same order as professionsAll.
        /// </summary>
        private List<int> professionIDs;
        private List<int> professionCategories;
        private Dictionary<int, List<IngameProfession>> professionsByCategory;

        /// <summary>
        /// Keyed by the trader asset's id, while the category sets built during loading hold
        /// trader.traderID.
        /// </summary>
        private Dictionary<int, IngameTrader> traderLUT;
        private List<IngameTrader> tradersAll;
        private List<int> traderCategories;
        private Dictionary<int, List<IngameTrader>> tradersByCategory;

        private Dictionary<int, IngameCharacter> ingameCharacterLUT;
        /// <summary>
        /// Stays null until some mod has a characters package.
        /// </summary>
        private List<IngameCharacter> ingameCharactersAll;

        /// <summary>
        /// Keyed by the ruin-set package id. A later file with the same id replaces the earlier
        /// entry.
        /// </summary>
        protected Dictionary<int, IngameRuinSet> ruinSetLUT;
        /// <summary>
        /// Stays null until some mod has at least one .rst file.
        /// </summary>
        protected List<IngameRuinSet> ruinSetsAll;

        private Dictionary<int, IngameEventContainer> eventContainerLut;
        /// <summary>
        /// Stays null until some mod has an event-container package.
        /// </summary>
        private List<IngameEventContainer> eventContainersAll;

        /// <summary>
        /// Event chains from every container, keyed by chain id. Filled with Dictionary.Add, so a
        /// chain id seen twice throws.
        /// </summary>
        private Dictionary<int, EventChainContainer> eventChainContainerLUT;

        /// <summary>
        /// Flat list of zone file paths grouped by ZoneSize: all paths of the first size, then all
        /// of the next, and so on.
        /// </summary>
        private string[] zonePaths;
        /// <summary>
        /// Maps zone ID to its index in zonePaths.
        /// </summary>
        private Dictionary<int, int> zonePathsLUT;

        /// <summary>
        /// zoneCountPerSize[s] is how many zones size s has, and zoneStartIndices[s] is where they
        /// begin in zonePaths. Together they turn a size-local index into a global one.
        /// </summary>
        private int[] zoneCountPerSize;
        private int[] zoneStartIndices;

        /// <summary>
        /// For each size, the size-local indices of zones whose file name does not end in
        /// _depr.zone.
        /// </summary>
        private List<int>[] nonDeprecatedZoneIDs;

        /// <summary>
        /// Terrain-stamp paths of all sizes in one flat array; terrainStampPathsLUT maps each ID to
        /// its index.
        /// </summary>
        private string[] terrainStampPaths;
        private Dictionary<int, int> terrainStampPathsLUT;

        /// <summary>
        /// Set only when a mod's settings ask to override menu music and that mod has a loop clip;
        /// null otherwise.
        /// </summary>
        private string musicMenuFilenameIntro;
        private string musicMenuFilenameLoop;

        /// <summary>
        /// Technologies grouped by the integer value of their specialization. Every Specialization
        /// value has a list, possibly empty.
        /// </summary>
        private Dictionary<int, List<TechnologyBase>> technologies;
        private Dictionary<int, TechnologyBase> idToTechnology;
        /// <summary>
        /// Presets in mod order, and within a mod in ordinal file-name order.
        /// </summary>
        private List<SessionOptionsPresetAsset> sessionOptionsPresets;
        /// <summary>
        /// Maps a building entity-definition ID to the ID of the TechnologyBuilding whose building
        /// field names it.
        /// </summary>
        private Dictionary<int, int> buildingDefinitionIDtoTechnology;
        private List<TechnologyBuilding> buildingTechnologies = new List<TechnologyBuilding>();
        private List<TechnologySeed> seedTechnologies = new List<TechnologySeed>();
        private List<TechnologyEntity> entityTechnologies = new List<TechnologyEntity>();

        /// <summary>
        /// Stays null until some mod folder contains at least one .eff file.
        /// </summary>
        private Dictionary<int, EffectAsset.EffectData> effects;

        /// <summary>
        /// Starts as a fresh ModSettings and receives ApplyFrom with each mod's settings, in mod
        /// order.
        /// </summary>
        private ModSettings gameSettings;

        #endregion

        /// <summary>
        /// Starts an asynchronous read for every path at once and returns the tasks in the same
        /// order as files, so callers pair task i with files[i] after Task.WhenAll. An empty input
        /// gives an empty array. A failed read surfaces when its task is awaited.
        /// </summary>
        protected Task<byte[]>[] LoadFiles(string[] files)
        {
            Task<byte[]>[] loadFileTasks = new Task<byte[]>[files.Length];
            for (var fileIndex = 0; fileIndex < files.Length; fileIndex++)
            {
                var path = files[fileIndex];
                Task<byte[]> task = File.ReadAllBytesAsync(path);
                loadFileTasks[fileIndex] = task;
            }

            return loadFileTasks;
        }

        /// <summary>
        /// Converts one mesh asset without adding it to the mesh table; exposed for debugging
        /// callers.
        /// </summary>
        public virtual MeshData DEBUGONLY_ConvertMeshAssetToUnityMesh(MeshAsset meshAsset)
        {
            return MeshData.FromAsset(meshAsset);
        }

        /// <summary>
        /// Converts one generic texture asset to Unity textures without placing it in any texture
        /// array.
        /// </summary>
        public virtual GenericTextureAsset.UnityResult DEBUGONLY_ConvertGenericTextureToUnityTexture(
            GenericTextureAsset asset)
        {
            return asset.ToUnity();
        }

        /// <summary>
        /// Builds every table in two phases. The mod loop collects data into fields and into the
        /// local hash sets declared here, so IDs repeated across mods collapse. The setup phase
        /// after the loop converts those sets into the lists that the getters return.
        /// </summary>
        public async Task InitializeAsync()
        {
            // Returns control to the caller before the long setup work starts.
            await Task.Yield();
            // Absolute path of the Mods folder. Every direct subfolder of it is one mod.
            string modPath = Application.streamingAssetsPath + "/" + FOLDER_MODS;
            modPath = Path.GetFullPath(modPath);

            // These lengths fix which indexes the getters accept: 0 to 2 for generic textures, and
            // 0 or 1 for terrain, leaves and opaque vegetation.
            genericTextures = new Texture2DArray[3];
            terrainTextures = new Texture2DArray[2];
            leavesTextures = new Texture2DArray[2];
            opaqueVegetationTextures = new Texture2DArray[2];

            entityDefinitions = new Dictionary<int, EntityDefinition>();

            HashSet<int> buildingsCategoriesHash = new HashSet<int>();
            Dictionary<int, HashSet<int>> buildingsByCategoryHashed = new Dictionary<int, HashSet<int>>();
            HashSet<int> buildingsAllHash = new HashSet<int>();

            // One set per WorldResourceEntityDefinitionType value. LoadEntityDefinitions writes to
            // slots 0, 1 and 2 by bit mask.
            var resourceDefinitionIDsHashed = new HashSet<int>[Enum
                .GetValues(typeof(WorldResourceEntityDefinitionType)).Length];
            for (var i = 0; i < resourceDefinitionIDsHashed.Length; i++)
            {
                resourceDefinitionIDsHashed[i] = new HashSet<int>();
            }

            // One set per SettlerAssetType value. LoadEntityDefinitions writes to slots 0 through
            // 4.
            var settlerDefinitionIDsHashed = new HashSet<int>[Enum.GetValues(typeof(SettlerAssetType)).Length];
            for (var i = 0; i < settlerDefinitionIDsHashed.Length; i++)
            {
                settlerDefinitionIDsHashed[i] = new HashSet<int>();
            }

            HashSet<int> unitDefinitionIDsHashed = new HashSet<int>();

            meshes = new Dictionary<int, MeshData>();

            resourcesLUT = new Dictionary<int, IngameResource>();
            resourcesByCategory = new Dictionary<int, List<IngameResource>>();
            Dictionary<int, HashSet<int>> resourcesByCategoryHashed = new Dictionary<int, HashSet<int>>();

            professionsLUT = new Dictionary<int, IngameProfession>();
            professionCategoriesLUT = new Dictionary<int, int>();
            professionsByCategory = new Dictionary<int, List<IngameProfession>>();
            HashSet<int> professionCategoriesHashed = new HashSet<int>();
            Dictionary<int, HashSet<int>> professionsByCategoryHashed = new Dictionary<int, HashSet<int>>();

            traderLUT = new Dictionary<int, IngameTrader>();
            tradersAll = new List<IngameTrader>();
            tradersByCategory = new Dictionary<int, List<IngameTrader>>();
            Dictionary<int, HashSet<int>> tradersByCategoryHashed = new Dictionary<int, HashSet<int>>();
            
            ingameCharacterLUT = new Dictionary<int, IngameCharacter>();

            ruinSetLUT = new Dictionary<int, IngameRuinSet>();
            eventContainerLut = new Dictionary<int, IngameEventContainer>();
            eventChainContainerLUT = new Dictionary<int, EventChainContainer>();

            sprites = new Dictionary<int, Sprite>();
            zoneIcons = new Dictionary<int, Sprite>();
            uiTextures = new Dictionary<int, Sprite>();

            Dictionary<string, Dictionary<int, SpriteAsset>> spritesPerAtlas =
                new Dictionary<string, Dictionary<int, SpriteAsset>>();
            Dictionary<string, Dictionary<int, SpriteAsset>> zoneIconsPerAtlas =
                new Dictionary<string, Dictionary<int, SpriteAsset>>();
            Dictionary<string, Dictionary<int, SpriteAsset>> uiTexturesPerAtlas =
                new Dictionary<string, Dictionary<int, SpriteAsset>>();

            // For each zone size, maps zone ID to file path. The array is indexed by the enum's
            // integer value, which requires ZoneSize values to run from 0 without gaps.
            Dictionary<int, string>[] _zonePaths =
                new Dictionary<int, string>[Enum.GetValues(typeof(ZoneSize)).Length];

            Dictionary<int, HashSet<int>> _zonesIDsPerSize = new Dictionary<int, HashSet<int>>();
            foreach (ZoneSize zoneSize in Enum.GetValues(typeof(ZoneSize)))
            {
                _zonesIDsPerSize[(int)zoneSize] = new HashSet<int>();
                _zonePaths[(int)zoneSize] = new Dictionary<int, string>();
            }

            // Terrain stamps of all sizes share this one dictionary, so an ID found under two
            // sizes keeps the path seen last.
            Dictionary<int, string> _terrainStampPaths = new Dictionary<int, string>();
            idToTechnology = new Dictionary<int, TechnologyBase>();
            // Ten is only the initial capacity; the list grows with every preset across all mods.
            sessionOptionsPresets = new List<SessionOptionsPresetAsset>(10);
            gameSettings = new ModSettings();

            // Only direct subfolders count as mods. They are processed in the order
            // Directory.GetDirectories returns them, and that order decides which mod wins
            // wherever a loader overwrites by ID.
            var allModFolders = Directory.GetDirectories(modPath, "*", SearchOption.TopDirectoryOnly);
            string[] modNames = new string[allModFolders.Length];

            Logger.Log("--------------------------------------");
            Logger.Log(modPath);
            Logger.Log("Found the following Mods:");

            //Get mod-names
            for (int i = 0; i < allModFolders.Length; i++)
            {
                string fullPath = allModFolders[i];
                // Keeps the text after the last backslash. With no backslash, LastIndexOf gives
                // -1, so Remove(0, 0) keeps the full path as the name.
                string dirName = fullPath.Remove(0, fullPath.LastIndexOf("\\") + 1);
                modNames[i] = dirName;
                Logger.Log(dirName);
            }

            Logger.Log("--------------------------------------");

            // Each mod is loaded completely before the next one starts. Every loader skips a
            // missing folder or file instead of failing.
            for (int i = 0; i < allModFolders.Length; i++)
            {
                try
                {
                    string modFolder = allModFolders[i];
                    string modName = modNames[i];

                    Logger.Log($"> Loading mod: {modName}");

                    // == Entity Definitions
                    Logger.Log($"{modName}: Loading Entity Definitions");

                    // Every path is made absolute with Path.GetFullPath before the loaders test it
                    // with Directory.Exists or File.Exists.
                    var entityDefinitionsPath = Path.GetFullPath(Path.Combine(modFolder, FOLDER_ENTITY_DEFINITIONS));
                    // Fills entityDefinitions and the temporary building, resource, settler and
                    // unit ID sets.
                    await LoadEntityDefinitions(buildingsCategoriesHash, buildingsByCategoryHashed,
                        buildingsAllHash,
                        resourceDefinitionIDsHashed, settlerDefinitionIDsHashed,
                        unitDefinitionIDsHashed, entityDefinitionsPath);

                    // == Meshes
                    Logger.Log($"{modName}: Loading Meshes");

                    var meshesPath = Path.GetFullPath(Path.Combine(modFolder, FOLDER_MESHES));
                    // Passes the mod's loop index along with its mesh folder.
                    await LoadMeshes(i, meshesPath);

                    // == Generic Textures
                    Logger.Log($"{modName}: Loading Generic Textures");

                    var genericTexturesPath =
                        Path.GetFullPath(Path.Combine(modFolder, FOLDER_TEXTURES_GENERIC));
                    // Each texture step rebuilds its arrays from this mod's folder when that
                    // folder exists, replacing whatever arrays an earlier mod created.
                    await LoadGenericTextures(genericTexturesPath);

                    // == Generic Alpha Textures
                    Logger.Log($"{modName}: Loading Generic Alpha Textures");

                    var genericAlphaTexturesPath =
                        Path.GetFullPath(Path.Combine(modFolder, FOLDER_TEXTURES_GENERIC_ALPHA));
                    await LoadGenericAlphaTextures(genericAlphaTexturesPath);

                    // == Effect Textures
                    Logger.Log($"{modName}: Loading Effect Textures");

                    var effectTexturesPath =
                        Path.GetFullPath(Path.Combine(modFolder, FOLDER_TEXTURES_EFFECTS));
                    await LoadEffectTextures(effectTexturesPath);

                    // == Effects
                    Logger.Log($"{modName}: Loading Effects");

                    var effectsPath = Path.GetFullPath(Path.Combine(modFolder, FOLDER_EFFECTS));
                    await LoadEffects(effectsPath);
                    
                    // == Terrain Textures
                    Logger.Log($"{modName}: Loading Terrain Textures");

                    var terrainTexturesPath =
                        Path.GetFullPath(Path.Combine(modFolder, FOLDER_TEXTURES_TERRAIN));
                    await LoadTerrainTextures(terrainTexturesPath);

                    // == Leaves Textures
                    Logger.Log($"{modName}: Loading Leaves Textures");

                    var leavesTexturesPath = Path.GetFullPath(Path.Combine(modFolder, FOLDER_TEXTURES_LEAVES));
                    await LoadLeavesTextures(leavesTexturesPath);

                    // == Opaque Vegetation Textures
                    Logger.Log($"{modName}: Loading Opaque Vegetation Textures");

                    var opaqueVegetationTexturesPath =
                        Path.GetFullPath(Path.Combine(modFolder, FOLDER_TEXTURES_OPAQUEVEGETATION));
                    await LoadOpaqueVegetationTextures(opaqueVegetationTexturesPath);

                    // == Sprites
                    Logger.Log($"{modName}: Loading Sprites");

                    var spritesPath = Path.GetFullPath(Path.Combine(modFolder, FOLDER_TEXTURES_SPRITES));
                    // Sprites, zone icons and UI textures are only decoded and grouped by atlas
                    // here. They become Unity sprites after the loop, once every mod has
                    // contributed.
                    await LoadSprites(spritesPerAtlas, i, spritesPath);

                    // == Zone Icons
                    Logger.Log($"{modName}: Zone Icons");

                    var zoneIconsPath = Path.GetFullPath(Path.Combine(modFolder, FOLDER_TEXTURES_ZONEICONS));
                    await LoadSprites(zoneIconsPerAtlas, i, zoneIconsPath);

                    // == UI Textures
                    Logger.Log($"{modName}: Loading UI Textures");

                    var uiTexturesPath = Path.GetFullPath(Path.Combine(modFolder, FOLDER_TEXTURES_UITEXTURES));
                    await LoadSprites(uiTexturesPerAtlas, i, uiTexturesPath);

                    // == Resources
                    Logger.Log($"{modName}: Loading Resources");

                    var resourcesPath = modFolder;
                    resourcesPath = Path.GetFullPath(Path.Combine(resourcesPath, FILENAME_RESOURCES));
                    // Resources are added with Dictionary.Add, so the same resource ID in two mods
                    // throws and aborts initialization through the catch below.
                    await LoadResources(resourcesByCategoryHashed, resourcesPath);

                    // == Professions
                    Logger.Log($"{modName}: Loading Professions");

                    var professionsPath = modFolder;
                    professionsPath = Path.GetFullPath(Path.Combine(professionsPath, FILENAME_PROFESSIONS));
                    // Professions are written with the indexer, so a later mod's profession
                    // replaces an earlier one with the same ID.
                    await LoadProfessions(professionCategoriesLUT, professionsByCategoryHashed,
                        professionsPath);

                    // == Characters
                    Logger.Log($"{modName}: Loading Characters");

                    var charactersPath = modFolder;
                    charactersPath = Path.GetFullPath(Path.Combine(charactersPath, FILENAME_CHARACTERS));
                    await LoadCharacters(charactersPath);

                    // == Traders
                    Logger.Log($"{modName}: Loading Traders");

                    var tradersPath = modFolder;
                    tradersPath = Path.GetFullPath(Path.Combine(tradersPath, FILENAME_TRADERS));
                    await LoadTraders(tradersByCategoryHashed, tradersPath);

                    // == RuinSets
                    Logger.Log($"{modName}: Loading RuinSets");

                    var ruinSetPath = modFolder;
                    ruinSetPath = Path.GetFullPath(Path.Combine(ruinSetPath, FOLDER_RUINSETS));
                    await LoadRuinSets(ruinSetPath);

                    // == Event Containers
                    Logger.Log($"{modName}: Loading Event Containers");

                    var eventPath = modFolder;
                    eventPath = Path.GetFullPath(Path.Combine(eventPath, FILENAME_EVENTS_CONTAINERS));
                    await LoadEventContainers(eventPath);

                    // == Zones Paths
                    Logger.Log($"{modName}: Loading Zone paths");

                    // Reads Zones/<size name> for every ZoneSize value. The per-size dictionaries
                    // and ID sets accumulate across mods.
                    foreach (ZoneSize zoneSize in Enum.GetValues(typeof(ZoneSize)))
                    {
                        var zonePath =
                            Path.GetFullPath(Path.Combine(modFolder,
                                FOLDER_ZONES + "/" + zoneSize));
                        await LoadZonePaths(_zonePaths[(int)zoneSize], _zonesIDsPerSize[(int)zoneSize],
                            zonePath);
                    }

                    // == Terrain Stamp Paths
                    foreach (ZoneSize zoneSize in Enum.GetValues(typeof(ZoneSize)))
                    {
                        // Terrain stamps use the same per-size folder layout but all feed the
                        // single _terrainStampPaths dictionary.
                        var zonePath =
                            Path.GetFullPath(Path.Combine(modFolder,
                                FOLDER_TERRAINSTAMPS + "/" + zoneSize));
                        await LoadTerrainStampPaths(_terrainStampPaths, zonePath);
                    }

                    // == Technologies
                    Logger.Log($"{modName}: Loading Technologies");

                    var technologiesPath = modFolder;
                    technologiesPath = Path.GetFullPath(Path.Combine(technologiesPath, FOLDER_TECHNOLOGIES));
                    // Technologies are collected by ID here and sorted by specialization only in
                    // SetupTechnologies.
                    await LoadTechnologies(idToTechnology, technologiesPath);

                    // ===== Settings =====
                    Logger.Log($"{modName}: Loading settings");
                    
                    var settingsPath = modFolder;
                    settingsPath = Path.GetFullPath(Path.Combine(settingsPath, FILENAME_SETTINGS));
                    // Settings are read before the audio steps because those steps receive this
                    // mod's ModSettings. It is null when the mod has no settings folder.
                    ModSettings modSettings = await LoadSettings(settingsPath);
                    // Merges the mod's settings into the shared gameSettings. InitIDMappings and
                    // CreateSlotTypeToResourcesMapping read the merged result after the loop.
                    if (modSettings != null) gameSettings.ApplyFrom(modSettings);

                    // == SessionOptions
                    Logger.Log($"{modName}: Loading session options presets");

                    var sessionOptionsPresetPath = modFolder;
                    sessionOptionsPresetPath =
                        Path.GetFullPath(Path.Combine(sessionOptionsPresetPath, FOLDER_SESSION_OPTIONS));
                    await LoadSessionOptions(sessionOptionsPresetPath);

                    // == Music
                    await LoadMusicFilenames(modSettings, modFolder);

                    // == SoundEffects 
                    await LoadSoundeEffectFilenames(modSettings, modFolder);

                    // == VoiceOvers 
                    await LoadVoiceOvers(modSettings, modFolder);

                    // == Barks
                    await LoadBarks(modSettings, modFolder);
                }
                catch (Exception e)
                {
                    // Logs the stack trace and rethrows, so a failure in one mod ends the loop and
                    // no later mod is loaded.
                    Logger.Error(e.StackTrace);
                    throw e;
                }
            }

            Logger.Log("All mods loaded. Setting up the main game ...");

            try
            {
                //=========Unity Setup================================================

                Logger.Log("Converting sprites to atlasses");
                // The padding values are the pixel gaps that Texture2D.PackTextures leaves between
                // packed images.
                await ConvertSpritesToAtlasses(spritesPerAtlas, 4);
                // Zone icons also record their IDs in allZoneIcons. UI textures pass null and
                // record none.
                await ConvertUITexturesToAtlasses(zoneIcons, zoneIconsPerAtlas, allZoneIcons, 4);
                await ConvertUITexturesToAtlasses(uiTextures, uiTexturesPerAtlas, null, 16);

                Logger.Log("Setting up resources");
                await CopyAllResources();

                Logger.Log("Creating mapping resourceCategroy -> resources");
                resourceCategories = new List<int>();

                // Turns the per-category ID sets into lists of resource objects.
                // resourceCategories follows the dictionary's enumeration order.
                foreach (KeyValuePair<int, HashSet<int>> kv in resourcesByCategoryHashed)
                {
                    var list = new List<IngameResource>();
                    var categoryID = kv.Key;
                    resourceCategories.Add(categoryID);
                    resourcesByCategory[categoryID] = list;

                    foreach (var resourceID in kv.Value)
                    {
                        // GetResourceByRandomID returns null for an unknown ID. Every ID in these
                        // sets was also added to resourcesLUT, so each lookup finds a resource.
                        list.Add(GetResourceByRandomID(resourceID));
                    }
                }

                Logger.Log("Mapping resourceSlotType to resources");

                Logger.Log("Setting up professions");
                await CopyAllProfessions();

                professionCategories = new List<int>();
                foreach (var kv in professionsByCategoryHashed)
                {
                    var list = new List<IngameProfession>();

                    var categoryID = kv.Key;
                    professionsByCategory[categoryID] = list;
                    professionCategories.Add(categoryID);

                    foreach (int professionID in kv.Value)
                    {
                        // The indexer throws for a missing ID. Every ID in these sets was written
                        // into professionsLUT by LoadProfessions.
                        list.Add(professionsLUT[professionID]);
                    }
                }

                traderCategories = new List<int>();
                foreach (var kv in tradersByCategoryHashed)
                {
                    traderCategories.Add(kv.Key);
                    // Selects the traders whose traderID is in the category's set, scanning every
                    // trader once per category.
                    tradersByCategory[kv.Key] = traderLUT.Values
                        .Where(trader => kv.Value.Contains(trader.traderID)).ToList();
                }

                Logger.Log("Setting up buildings");
                // The following steps turn the temporary sets into the lists and index tables that
                // the getters return.
                await SetupBuildings(buildingsAllHash, buildingsCategoriesHash, buildingsByCategoryHashed);

                Logger.Log("Setting up resource definition ids");
                await SetupResourceDefIDs(resourceDefinitionIDsHashed);

                Logger.Log("Setting up zone paths");
                await SetupZonePaths(_zonePaths, _zonesIDsPerSize);

                Logger.Log("Setting up terrain stamps paths");
                await SetupTerrainStampPaths(_terrainStampPaths);

                Logger.Log("Setting up settler definition ids");
                await SetupSettlerDefIDs(settlerDefinitionIDsHashed);

                Logger.Log("Setting up unit definition ids");
                await SetupUnitDefIDs(unitDefinitionIDsHashed);

                Logger.Log("Sorting technologies");
                await SetupTechnologies(idToTechnology);

                Logger.Log("Initializing ID mappings");
                // Must come after the mod loop, because it copies IDs from the fully merged
                // gameSettings into static holders.
                InitIDMappings();
                // Groups entity definitions linked by BuildingUpgradeComponent, so
                // CheckEntityDefsForSameTypegroup can answer with one lookup.
                InitEntityDefinitionUpgradeMapping();

                Logger.Log("Normalizing entity-definition-components");

                // Needs both the final resourcesLUT and the merged settings, so it runs last.
                CreateSlotTypeToResourcesMapping();
            }
            catch (Exception e)
            {
                Logger.Error(e.StackTrace);
                throw e;
            }

            await Task.Yield();
        }

        /// <summary>
        /// Reads one resource package. It adds each resource to resourcesLUT and to its category's
        /// ID set, then refreshes allResources and the ID 0 water alias. Does nothing when the file
        /// is absent.
        /// </summary>
        protected virtual async Task LoadResources(Dictionary<int, HashSet<int>> resourcesByCategoryHashed,
            string resourcesPath)
        {
            if (File.Exists(resourcesPath))
            {
                Task<byte[]> resourceBytes = File.ReadAllBytesAsync(resourcesPath);
                await resourceBytes;
                // Parses the whole package from the bytes. A malformed file throws and aborts
                // initialization through the caller's catch.
                var resourcePackage =
                    AssetPackage<IngameResourceAsset>.FromBytes(resourceBytes.Result);

                for (int i = 0, iC = resourcePackage.content.Count; i < iC; i++)
                {
                    var ingameResourceAsset = resourcePackage.content[i];
                    resourcesLUT.Add(ingameResourceAsset.resource.resourceID,
                        ingameResourceAsset.resource);

                    // Creates the category set the first time a category ID is seen. A HashSet
                    // keeps each resource ID once per category.
                    if (!resourcesByCategoryHashed.TryGetValue(ingameResourceAsset.resource.categoryID,
                        out HashSet<int> prio))
                    {
                        prio = new HashSet<int>();
                        resourcesByCategoryHashed.Add(ingameResourceAsset.resource.categoryID, prio);
                    }

                    prio.Add(ingameResourceAsset.resource.resourceID);
                }

                // Rebuilt from the full table on every call, so it always reflects all mods loaded
                // so far. The ID 0 alias below, which an earlier mod may already have added, is
                // left out.
                allResources = resourcesLUT.Where(kv => kv.Key != 0).Select(kv => kv.Value).ToList();

                // the 0-id represents water
                int waterID = Assets.StringToID.ToID("resource_water_water");
                // Throws KeyNotFoundException unless this package or an earlier one has loaded a
                // resource with the water ID. Otherwise it replaces any alias set by an earlier
                // mod.
                resourcesLUT[0] = resourcesLUT[waterID];
            }
        }

        /// <summary>
        /// Same pattern as LoadResources, but it uses the indexer, so a profession with an existing
        /// ID replaces the stored one instead of throwing. The category sets record each profession
        /// ID under its categoryID.
        /// </summary>
        protected virtual async Task LoadProfessions(Dictionary<int, int> professionCategoriesLUT,
            Dictionary<int, HashSet<int>> professionsByCategoryHashed, string professionsPath)
        {
            if (File.Exists(professionsPath))
            {
                Task<byte[]> professionsByte = File.ReadAllBytesAsync(professionsPath);
                await professionsByte;
                var professionPackage =
                    AssetPackage<IngameProfessionAsset>.FromBytes(professionsByte.Result);

                for (int i = 0, iC = professionPackage.content.Count; i < iC; i++)
                {
                    var ingameProfessionAsset = professionPackage.content[i];
                    professionsLUT[ingameProfessionAsset.profession.professionID] =
                        ingameProfessionAsset.profession;

                    if (!professionsByCategoryHashed.TryGetValue(ingameProfessionAsset.profession.categoryID,
                        out HashSet<int> category))
                    {
                        category = new HashSet<int>();
                        professionsByCategoryHashed[ingameProfessionAsset.profession.categoryID] =
                            category;
                    }

                    category.Add(ingameProfessionAsset.profession.professionID);
                }

                // Both lists are rebuilt from the whole table after each package, so they cover
                // all mods read so far.
                professionsAll = professionsLUT.Values.ToList();
                professionIDs = professionsLUT.Values.Select(ingameProf => ingameProf.professionID).ToList();
            }
        }

        /// <summary>
        /// Reads one trader package. Traders with an existing asset id replace the stored one, and
        /// tradersAll is rebuilt from the whole table afterwards.
        /// </summary>
        protected virtual async Task LoadTraders(Dictionary<int, HashSet<int>> tradersByCategoryHashed,
            string tradersPath)
        {
            if (File.Exists(tradersPath))
            {
                Task<byte[]> traderBytes = File.ReadAllBytesAsync(tradersPath);
                await traderBytes;
                var traderPackage =
                    AssetPackage<IngameTraderAsset>.FromBytes(traderBytes.Result);

                for (int i = 0, iC = traderPackage.content.Count; i < iC; i++)
                {
                    var ingameTraderAsset = traderPackage.content[i];
                    traderLUT[ingameTraderAsset.id] = ingameTraderAsset.trader;

                    if (!tradersByCategoryHashed.TryGetValue(ingameTraderAsset.trader.categoryID,
                        out HashSet<int> category))
                    {
                        category = new HashSet<int>();
                        tradersByCategoryHashed[ingameTraderAsset.trader.categoryID] = category;
                    }

                    category.Add(ingameTraderAsset.trader.traderID);
                }

                tradersAll = traderLUT.Values.ToList();
            }
        }
        
        /// <summary>
        /// Reads one character package into ingameCharacterLUT by asset id. ingameCharactersAll is
        /// rebuilt afterwards.
        /// </summary>
        protected virtual async Task LoadCharacters(string charactersPath)
        {
            if (File.Exists(charactersPath))
            {
                Task<byte[]> characterBytes = File.ReadAllBytesAsync(charactersPath);
                await characterBytes;
                var characterPackage =
                    AssetPackage<IngameCharacterAsset>.FromBytes(characterBytes.Result);

                for (int i = 0, iC = characterPackage.content.Count; i < iC; i++)
                {
                    var ingameCharacterAsset = characterPackage.content[i];
                    ingameCharacterLUT[ingameCharacterAsset.id] = ingameCharacterAsset.character;
                }
                ingameCharactersAll = ingameCharacterLUT.Values.ToList();
            }
        }

        /// <summary>
        /// Reads every .rst file below the folder in parallel and stores each ruin set by its
        /// package id.
        /// </summary>
        protected virtual async Task LoadRuinSets(string ruinSetFolder)
        {
            //======================================================================
            // THIS IS WHERE ALL THE BINARY RUINSET-FILES ARE GETTING LOADED
            //======================================================================
            if (Directory.Exists(ruinSetFolder))
            {
                var files = Directory.GetFiles(ruinSetFolder, "*.rst", SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    var filePathTasks = LoadFiles(files);

                    await Task.WhenAll(filePathTasks);

                    for (var fileIndex = 0; fileIndex < filePathTasks.Length; fileIndex++)
                    {
                        var package = IngameRuinSetAsset.FromBytes(filePathTasks[fileIndex].Result);
                        ruinSetLUT[package.id] = package.ruinSet;
                    }
                    ruinSetsAll = ruinSetLUT.Values.ToList();
                }
            }
        }

        /// <summary>
        /// Stores each container by asset id, replacing any container with the same id, and
        /// registers every event chain it holds in eventChainContainerLUT.
        /// </summary>
        protected virtual async Task LoadEventContainers(string eventPath)
        {
            if (File.Exists(eventPath))
            {
                Task<byte[]> eventBytes = File.ReadAllBytesAsync(eventPath);
                await eventBytes;
                var eventPackage =
                    AssetPackage<IngameEventContainerAsset>.FromBytes(eventBytes.Result);

                for (int i = 0, iC = eventPackage.content.Count; i < iC; i++)
                {
                    var eventAsset = eventPackage.content[i];
                    eventContainerLut[eventAsset.id] = eventAsset.ingameEventContainer;
                    AddEventChainsToLUT(eventAsset.ingameEventContainer.eventChains);
                }
                eventContainersAll = eventContainerLut.Values.ToList();
            }
        }

        /// <summary>
        /// Uses Dictionary.Add, so a chain id already present from any container or mod throws
        /// ArgumentException.
        /// </summary>
        private void AddEventChainsToLUT(List<EventChainContainer> eventChainContainers)
        {
            for (int i = 0, iC = eventChainContainers.Count; i < iC; i++)
            {
                var eventChainContainer = eventChainContainers[i];
                eventChainContainerLUT.Add(eventChainContainer.id, eventChainContainer);
            }
        }

        /// <summary>
        /// Records zone files for one size. The file name without extension, minus a trailing
        /// _depr, is hashed into the zone ID. Example: forest_a_depr.zone and forest_a.zone both
        /// map to the ID of forest_a, and paths keeps whichever file was enumerated last.
        /// </summary>
        protected virtual async Task LoadZonePaths(Dictionary<int, string> paths, HashSet<int> zoneIdsPerSize,
            string searchPath)
        {
            if (Directory.Exists(searchPath))
            {
                var files = Directory.GetFiles(searchPath, "*.zone", SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    for (var fileIndex = 0; fileIndex < files.Length; fileIndex++)
                    {
                        var file = files[fileIndex];
                        var stringID = Path.GetFileNameWithoutExtension(file);
                        if (stringID.EndsWith("_depr"))
                            stringID = stringID.Substring(0, stringID.Length - "_depr".Length);
                        int id = Assets.StringToID.ToID(stringID);

                        if (!zoneIdsPerSize.Contains(id))
                        {
                            zoneIdsPerSize.Add(id);
                        }

                        paths[id] = file;
                    }
                }
            }

            // Yields once per call, even when the folder is missing or empty.
            await Task.Yield();
        }

        /// <summary>
        /// Works like LoadZonePaths but without the _depr handling: every .zone file is keyed by
        /// its whole file name.
        /// </summary>
        protected virtual async Task LoadTerrainStampPaths(Dictionary<int, string> paths,
            string searchPath)
        {
            if (Directory.Exists(searchPath))
            {
                var files = Directory.GetFiles(searchPath, "*.zone", SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    for (var fileIndex = 0; fileIndex < files.Length; fileIndex++)
                    {
                        var file = files[fileIndex];
                        var stringID = Path.GetFileNameWithoutExtension(file);
                        int id = Assets.StringToID.ToID(stringID);
                        paths[id] = file;
                    }
                }
            }

            await Task.Yield();
        }

        /// <summary>
        /// Decodes each .spr file and groups it by atlas name, which is the part of its stringID
        /// before the first underscore. For example, icons_wood goes to atlas icons. A stringID
        /// without an underscore makes Remove(-1) throw. Within one atlas, a repeated sprite id
        /// keeps the last asset.
        /// </summary>
        protected virtual async Task LoadSprites(Dictionary<string, Dictionary<int, SpriteAsset>> spritesPerAtlas,
            int i,
            string spritesPath)
        {
            if (Directory.Exists(spritesPath))
            {
                var files = Directory.GetFiles(spritesPath, "*.spr", SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    var filePathTasks = LoadFiles(files);

                    await Task.WhenAll(filePathTasks);

                    for (var fileIndex = 0; fileIndex < filePathTasks.Length; fileIndex++)
                    {
                        var spriteAsset = SpriteAsset.FromBytes(filePathTasks[fileIndex].Result);

                        var underscoreIndex = spriteAsset.stringID.IndexOf("_");
                        string atlasName = spriteAsset.stringID.Remove(underscoreIndex);

                        Dictionary<int, SpriteAsset> assetPerAtlas = null;
                        if (!spritesPerAtlas.TryGetValue(atlasName, out assetPerAtlas))
                        {
                            assetPerAtlas = new Dictionary<int, SpriteAsset>();
                            spritesPerAtlas[atlasName] = assetPerAtlas;
                        }

                        assetPerAtlas[spriteAsset.id] = spriteAsset;
                        // Drops the task reference once its bytes are decoded, so that byte array
                        // can be collected before the loop ends.
                        filePathTasks[fileIndex] = null;

                        if (i % 128 == 0)
                            await Task.Yield();
                    }
                }
            }
        }

        /// <summary>
        /// Builds two Texture2DArrays (tex0 and tex1) from every .tex file. The first file sets
        /// size, format, mip count and linear flag for all files. Each file's id selects its slice,
        /// so ids must be below the file count. With quality settings (1, 2), a 1024-pixel source
        /// becomes a 512-pixel array whose mip 0 is the source's mip 1.
        /// </summary>
        protected virtual async Task LoadTerrainTextures(string terrainTexturesPath)
        {
            if (Directory.Exists(terrainTexturesPath))
            {
                var files = Directory.GetFiles(terrainTexturesPath, "*.tex", SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    var filePathTasks = LoadFiles(files);

                    await Task.WhenAll(filePathTasks);

                    TerrainTextureAsset initAsset = TerrainTextureAsset.FromBytes(filePathTasks[0].Result);
                    TerrainTextureAsset.UnityResult firstResult = initAsset.ToUnity();

                    int totalMipCount = firstResult.tex0.mipmapCount;

                    (int firstMipMapIdx, int resolutionDivided) = graphicsQualityService
                        .GetCurrentTextureQualitySettings();
                    //texture-settings
                    Vector2Int textureResolution = new Vector2Int(firstResult.tex0.width,
                        firstResult.tex0.height);

                    // Integer division on both axes; for example, 1024x512 with a divider of 2
                    // gives 512x256.
                    textureResolution /= resolutionDivided;

                    terrainTextures[0] = new Texture2DArray(textureResolution.x, textureResolution.y,
                        filePathTasks.Length,
                        initAsset.tex0.format, initAsset.tex0.useMipMaps, initAsset.tex0.isLinear);
                    terrainTextures[0].filterMode = FilterMode.Bilinear;
                    terrainTextures[0].wrapMode = TextureWrapMode.Repeat;

                    terrainTextures[0].name = "terrainTexturesArray_0";

                    terrainTextures[1] = new Texture2DArray(textureResolution.x, textureResolution.y,
                        filePathTasks.Length,
                        initAsset.tex1.format, initAsset.tex1.useMipMaps, initAsset.tex1.isLinear);
                    terrainTextures[1].filterMode = FilterMode.Bilinear;
                    terrainTextures[1].wrapMode = TextureWrapMode.Repeat;

                    terrainTextures[1].name = "terrainTexturesArray_1";

                    // Copies source mip i into destination mip i - firstMipMapIdx, so the
                    // destination's top mip is the first source mip kept.
                    for (int i = firstMipMapIdx; i < totalMipCount; i++)
                    {
                        Graphics.CopyTexture(firstResult.tex0, 0, i, terrainTextures[0],
                            initAsset.id, i - firstMipMapIdx);
                        Graphics.CopyTexture(firstResult.tex1, 0, i, terrainTextures[1],
                            initAsset.id, i - firstMipMapIdx);
                    }

                    // The temporary Unity textures and the decoded asset are freed as soon as
                    // their mips are copied, so only the arrays stay in memory.
                    GameObject.Destroy(firstResult.tex0);
                    GameObject.Destroy(firstResult.tex1);
                    initAsset.Dispose();

                    // The remaining files go through the same copy. They must match the first
                    // file's size and mip count, because the arrays and the loop bound were taken
                    // from it.
                    for (int fileIdx = 1; fileIdx < filePathTasks.Length; ++fileIdx)
                    {
                        var asset = TerrainTextureAsset.FromBytes(filePathTasks[fileIdx].Result);
                        var result = asset.ToUnity();

                        for (int i = firstMipMapIdx; i < totalMipCount; i++)
                        {
                            Graphics.CopyTexture(result.tex0, 0, i, terrainTextures[0], asset.id,
                                i - firstMipMapIdx);
                            Graphics.CopyTexture(result.tex1, 0, i, terrainTextures[1], asset.id,
                                i - firstMipMapIdx);
                        }

                        GameObject.Destroy(result.tex0);
                        GameObject.Destroy(result.tex1);
                        asset.Dispose();
                    }
                }
                else
                {
                    // An existing but empty folder yields 8x8 placeholder arrays with 256 slices.
                    // A missing folder leaves the fields as they were.
                    terrainTextures[0] = new Texture2DArray(8, 8, 256, TextureFormat.ARGB32, true, true);
                    terrainTextures[1] = new Texture2DArray(8, 8, 256, TextureFormat.ARGB32, true, true);

                    terrainTextures[0].name = "terrainTexturesArray_0";
                    terrainTextures[1].name = "terrainTexturesArray_1";
                }
            }
        }

        /// <summary>
        /// Same procedure as LoadTerrainTextures, except that these arrays clamp at the edges
        /// instead of repeating.
        /// </summary>
        protected virtual async Task LoadLeavesTextures(string leavesTexturesPath)
        {
            if (Directory.Exists(leavesTexturesPath))
            {
                var files = Directory.GetFiles(leavesTexturesPath, "*.tex", SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    var filePathTasks = LoadFiles(files);

                    await Task.WhenAll(filePathTasks);

                    LeavesTextureAsset initAsset = LeavesTextureAsset.FromBytes(filePathTasks[0].Result);
                    LeavesTextureAsset.UnityResult firstResult = initAsset.ToUnity();

                    int totalMipCount = firstResult.tex0.mipmapCount;

                    (int firstMipMapIdx, int resolutionDivided) = graphicsQualityService.GetCurrentTextureQualitySettings();
                    //texture-settings
                    Vector2Int textureResolution = new Vector2Int(firstResult.tex0.width,
                        firstResult.tex0.height);

                    textureResolution /= resolutionDivided;

                    leavesTextures[0] = new Texture2DArray(textureResolution.x, textureResolution.y,
                        filePathTasks.Length,
                        initAsset.tex0.format, initAsset.tex0.useMipMaps, initAsset.tex0.isLinear);
                    leavesTextures[0].filterMode = FilterMode.Bilinear;
                    leavesTextures[0].wrapMode = TextureWrapMode.Clamp;

                    leavesTextures[0].name = "leavesTexturesArray_0";

                    leavesTextures[1] = new Texture2DArray(textureResolution.x, textureResolution.y,
                        filePathTasks.Length,
                        initAsset.tex1.format, initAsset.tex1.useMipMaps, initAsset.tex1.isLinear);
                    leavesTextures[1].filterMode = FilterMode.Bilinear;
                    leavesTextures[1].wrapMode = TextureWrapMode.Clamp;

                    leavesTextures[1].name = "leavesTexturesArray_1";

                    for (int i = firstMipMapIdx; i < totalMipCount; i++)
                    {
                        Graphics.CopyTexture(firstResult.tex0, 0, i, leavesTextures[0],
                            initAsset.id, i - firstMipMapIdx);
                        Graphics.CopyTexture(firstResult.tex1, 0, i, leavesTextures[1],
                            initAsset.id, i - firstMipMapIdx);
                    }

                    GameObject.Destroy(firstResult.tex0);
                    GameObject.Destroy(firstResult.tex1);
                    initAsset.Dispose();

                    for (int fileIdx = 1; fileIdx < filePathTasks.Length; ++fileIdx)
                    {
                        var asset = LeavesTextureAsset.FromBytes(filePathTasks[fileIdx].Result);
                        var result = asset.ToUnity();

                        for (int i = firstMipMapIdx; i < totalMipCount; i++)
                        {
                            Graphics.CopyTexture(result.tex0, 0, i, leavesTextures[0], asset.id,
                                i - firstMipMapIdx);
                            Graphics.CopyTexture(result.tex1, 0, i, leavesTextures[1], asset.id,
                                i - firstMipMapIdx);
                        }

                        GameObject.Destroy(result.tex0);
                        GameObject.Destroy(result.tex1);
                        asset.Dispose();
                    }
                }
                else
                {
                    leavesTextures[0] = new Texture2DArray(8, 8, 256, TextureFormat.ARGB32, true, true);
                    leavesTextures[1] = new Texture2DArray(8, 8, 256, TextureFormat.ARGB32, true, true);

                    leavesTextures[0].name = "leavesTexturesArray_0";
                    leavesTextures[1].name = "leavesTexturesArray_1";
                }
            }
        }

        /// <summary>
        /// Same procedure as LoadTerrainTextures for opaque vegetation, with repeat wrapping.
        /// </summary>
        protected virtual async Task LoadOpaqueVegetationTextures(string opaqueVegetationTexturesPath)
        {
            if (Directory.Exists(opaqueVegetationTexturesPath))
            {
                var files = Directory.GetFiles(opaqueVegetationTexturesPath, "*.tex", SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    var filePathTasks = LoadFiles(files);

                    await Task.WhenAll(filePathTasks);

                    OpaqueVegetationTextureAsset initAsset =
                        OpaqueVegetationTextureAsset.FromBytes(filePathTasks[0].Result);
                    OpaqueVegetationTextureAsset.UnityResult firstResult = initAsset.ToUnity();

                    int totalMipCount = firstResult.tex0.mipmapCount;

                    (int firstMipMapIdx, int resolutionDivided) = graphicsQualityService.GetCurrentTextureQualitySettings();
                    //texture-settings
                    Vector2Int textureResolution = new Vector2Int(firstResult.tex0.width,
                        firstResult.tex0.height);

                    textureResolution /= resolutionDivided;
                    
                    opaqueVegetationTextures[0] = new Texture2DArray(textureResolution.x, textureResolution.y,
                        filePathTasks.Length,
                        initAsset.tex0.format, initAsset.tex0.useMipMaps, initAsset.tex0.isLinear);
                    opaqueVegetationTextures[0].filterMode = FilterMode.Bilinear;
                    opaqueVegetationTextures[0].wrapMode = TextureWrapMode.Repeat;

                    opaqueVegetationTextures[0].name = "opaqueVegetationTextureArray_0";

                    opaqueVegetationTextures[1] = new Texture2DArray(textureResolution.x, textureResolution.y,
                        filePathTasks.Length,
                        initAsset.tex1.format, initAsset.tex1.useMipMaps, initAsset.tex1.isLinear);
                    opaqueVegetationTextures[1].filterMode = FilterMode.Bilinear;
                    opaqueVegetationTextures[1].wrapMode = TextureWrapMode.Repeat;

                    opaqueVegetationTextures[1].name = "opaqueVegetationTextureArray_1";

                    for (int i = firstMipMapIdx; i < totalMipCount; i++)
                    {
                        Graphics.CopyTexture(firstResult.tex0, 0, i, opaqueVegetationTextures[0],
                            initAsset.id, i - firstMipMapIdx);
                        Graphics.CopyTexture(firstResult.tex1, 0, i, opaqueVegetationTextures[1],
                            initAsset.id, i - firstMipMapIdx);
                    }

                    GameObject.Destroy(firstResult.tex0);
                    GameObject.Destroy(firstResult.tex1);
                    initAsset.Dispose();

                    for (int fileIdx = 1; fileIdx < filePathTasks.Length; ++fileIdx)
                    {
                        var asset = OpaqueVegetationTextureAsset.FromBytes(filePathTasks[fileIdx].Result);
                        var result = asset.ToUnity();

                        for (int i = firstMipMapIdx; i < totalMipCount; i++)
                        {
                            Graphics.CopyTexture(result.tex0, 0, i, opaqueVegetationTextures[0], asset.id,
                                i - firstMipMapIdx);
                            Graphics.CopyTexture(result.tex1, 0, i, opaqueVegetationTextures[1], asset.id,
                                i - firstMipMapIdx);
                        }

                        GameObject.Destroy(result.tex0);
                        GameObject.Destroy(result.tex1);
                        asset.Dispose();
                    }
                }
                else
                {
                    opaqueVegetationTextures[0] = new Texture2DArray(8, 8, 256, TextureFormat.ARGB32, true, true);
                    opaqueVegetationTextures[1] = new Texture2DArray(8, 8, 256, TextureFormat.ARGB32, true, true);

                    opaqueVegetationTextures[0].name = "opaqueVegetationTextureArray_0";
                    opaqueVegetationTextures[1].name = "opaqueVegetationTextureArray_1";
                }
            }
        }

        /// <summary>
        /// Builds three arrays from the generic .tex files. File names must be integers, because
        /// the largest one plus one sets the array depth: IDs 0, 3 and 7 give 8 slices, 4 of them
        /// unused. A non-numeric name makes Int32.Parse throw.
        /// </summary>
        protected virtual async Task LoadGenericTextures(string genericTexturesPath)
        {
            if (Directory.Exists(genericTexturesPath))
            {
                var files = Directory.GetFiles(genericTexturesPath, "*.tex", SearchOption.AllDirectories);

                int maxGenericTextureID = 0;

                foreach (var file in files)
                {
                    var fileName = Path.GetFileNameWithoutExtension(file);
                    int texID = Int32.Parse(fileName);

                    if (texID > maxGenericTextureID)
                    {
                        maxGenericTextureID = texID;
                    }
                }

                if (files.Length > 0)
                {
                    var filePathTasks = LoadFiles(files);

                    await Task.WhenAll(filePathTasks);

                    GenericTextureAsset initAsset = GenericTextureAsset.FromBytes(filePathTasks[0].Result);
                    GenericTextureAsset.UnityResult firstResult = initAsset.ToUnity();
                    // Each of the three textures keeps its own size. tex0 and tex1 share one mip
                    // count, and tex2 has its own.
                    Vector2 texSize = new Vector2(firstResult.tex0.width, firstResult.tex0.height);
                    Vector2 texSize1 = new Vector2(firstResult.tex1.width, firstResult.tex1.height);
                    Vector2 texSize2 = new Vector2(firstResult.tex2.width, firstResult.tex2.height);
                    int texMipmapCount01 = firstResult.tex0.mipmapCount;
                    int texMipmapCount2 = firstResult.tex2.mipmapCount;

                    (int firstMipMapIdx, int resolutionDivided) = graphicsQualityService.GetCurrentTextureQualitySettings();
                    
                    // Vector2 division keeps fractions, which the (int) casts below truncate; for
                    // example, 301 / 2 gives 150.5 and then 150.
                    texSize /= resolutionDivided;
                    texSize1 /= resolutionDivided;
                    texSize2 /= resolutionDivided;

                    //texture-settings
                    genericTextures[0] = new Texture2DArray((int)texSize.x, (int)texSize.y,
                        maxGenericTextureID + 1, firstResult.tex0.format,
                        initAsset.tex0.useMipMaps, initAsset.tex0.isLinear);
                    genericTextures[0].filterMode = FilterMode.Bilinear;
                    genericTextures[0].wrapMode = TextureWrapMode.Repeat;
                    genericTextures[0].name = "GenericTextureArray_0";

                    genericTextures[1] = new Texture2DArray((int)texSize1.x, (int)texSize1.y,
                        maxGenericTextureID + 1, firstResult.tex1.format,
                        initAsset.tex1.useMipMaps, initAsset.tex1.isLinear);
                    genericTextures[1].filterMode = FilterMode.Bilinear;
                    genericTextures[1].wrapMode = TextureWrapMode.Repeat;
                    genericTextures[1].name = "GenericTextureArray_1";

                    genericTextures[2] = new Texture2DArray((int)texSize2.x, (int)texSize2.y,
                        maxGenericTextureID + 1, firstResult.tex2.format,
                        initAsset.tex2.useMipMaps, initAsset.tex2.isLinear);
                    genericTextures[2].filterMode = FilterMode.Bilinear;
                    genericTextures[2].wrapMode = TextureWrapMode.Repeat;
                    genericTextures[2].name = "GenericTextureArray_2";

                    for (int i = firstMipMapIdx; i < texMipmapCount01; i++)
                    {
                        Graphics.CopyTexture(firstResult.tex0, 0, i, genericTextures[0],
                            initAsset.id, i - firstMipMapIdx);
                        Graphics.CopyTexture(firstResult.tex1, 0, i, genericTextures[1],
                            initAsset.id, i - firstMipMapIdx);
                    }

                    for (int i = firstMipMapIdx; i < texMipmapCount2; i++)
                    {
                        Graphics.CopyTexture(firstResult.tex2, 0, i, genericTextures[2],
                            initAsset.id, i - firstMipMapIdx);
                    }

                    GameObject.Destroy(firstResult.tex0);
                    GameObject.Destroy(firstResult.tex1);
                    GameObject.Destroy(firstResult.tex2);

                    initAsset.Dispose();

                    // Yields after files 128, 256 and so on, so a large folder hands control back
                    // periodically.
                    int tIndex = 1;
                    while (tIndex < filePathTasks.Length)
                    {
                        var asset = GenericTextureAsset.FromBytes(filePathTasks[tIndex].Result);
                        var result = asset.ToUnity();

                        for (int i = firstMipMapIdx; i < texMipmapCount01; i++)
                        {
                            Graphics.CopyTexture(result.tex0, 0, i, genericTextures[0],
                                asset.id, i - firstMipMapIdx);
                            Graphics.CopyTexture(result.tex1, 0, i, genericTextures[1], asset.id,
                                i - firstMipMapIdx);
                        }

                        for (int i = firstMipMapIdx; i < texMipmapCount2; i++)
                        {
                            Graphics.CopyTexture(result.tex2, 0, i, genericTextures[2], asset.id,
                                i - firstMipMapIdx);
                        }

                        GameObject.Destroy(result.tex0);
                        GameObject.Destroy(result.tex1);
                        GameObject.Destroy(result.tex2);
                        
                        asset.Dispose();
                        
                        if(tIndex % 128 == 0)
                            await Task.Yield();
                        tIndex++;
                    }
                }
                else
                {
                    // Placeholder arrays for an existing folder that contains no .tex files.
                    genericTextures[0] = new Texture2DArray(8, 8, 256, TextureFormat.ARGB32, true);
                    genericTextures[1] = new Texture2DArray(8, 8, 256, TextureFormat.ARGB32, true);
                    genericTextures[2] = new Texture2DArray(8, 8, 256, TextureFormat.ARGB32, true);

                    genericTextures[0].name = "GenericTextureArray_0";
                    genericTextures[1].name = "GenericTextureArray_1";
                    genericTextures[2].name = "GenericTextureArray_2";
                }
            }
        }

        /// <summary>
        /// Single-array version of LoadGenericTextures: integer file names set the depth, and each
        /// file's id selects its slice.
        /// </summary>
        protected virtual async Task LoadGenericAlphaTextures(string genericAlphaTexturesPath)
        {
            if (Directory.Exists(genericAlphaTexturesPath))
            {
                var files = Directory.GetFiles(genericAlphaTexturesPath, "*.tex", SearchOption.AllDirectories);
                int maxGenericAlphaTextureID = 0;

                foreach (var file in files)
                {
                    var fileName = Path.GetFileNameWithoutExtension(file);
                    int texID = Int32.Parse(fileName);

                    if (texID > maxGenericAlphaTextureID)
                    {
                        maxGenericAlphaTextureID = texID;
                    }
                }

                if (files.Length > 0)
                {
                    var filePathTasks = LoadFiles(files);

                    await Task.WhenAll(filePathTasks);

                    GenericAlphaTextureAsset initAsset =
                        GenericAlphaTextureAsset.FromBytes(filePathTasks[0].Result);
                    GenericAlphaTextureAsset.UnityResult firstResult = initAsset.ToUnity();

                    int totalMipCount = firstResult.tex0.mipmapCount;
                    
                    (int firstMipMapIdx, int resolutionDivided) = graphicsQualityService.GetCurrentTextureQualitySettings();
                    
                    //texture-settings
                    Vector2Int textureResolution = new Vector2Int(firstResult.tex0.width,
                        firstResult.tex0.height);

                    textureResolution /= resolutionDivided;
                    
                    genericAlphaTextures = new Texture2DArray(textureResolution.x, textureResolution.y,
                        maxGenericAlphaTextureID + 1,
                        firstResult.tex0.format, initAsset.tex0.useMipMaps,
                        initAsset.tex0.isLinear);
                    genericAlphaTextures.filterMode = FilterMode.Bilinear;
                    genericAlphaTextures.wrapMode = TextureWrapMode.Repeat;

                    for (int i = firstMipMapIdx; i < totalMipCount; i++)
                    {
                        Graphics.CopyTexture(firstResult.tex0, 0, i, genericAlphaTextures,
                            initAsset.id, i - firstMipMapIdx);
                    }

                    GameObject.Destroy(firstResult.tex0);

                    initAsset.Dispose();

                    int tIndex = 1;
                    while (tIndex < filePathTasks.Length)
                    {
                        var asset = GenericAlphaTextureAsset.FromBytes(filePathTasks[tIndex].Result);
                        var result = asset.ToUnity();

                        for (int i = firstMipMapIdx; i < totalMipCount; i++)
                        {
                            Graphics.CopyTexture(result.tex0, 0, i, genericAlphaTextures,
                                asset.id, i - firstMipMapIdx);
                        }

                        GameObject.Destroy(result.tex0);
                        asset.Dispose();
                        
                        if(tIndex % 128 == 0)
                            await Task.Yield();
                        tIndex++;
                    }
                }
                else
                {
                    genericAlphaTextures = new Texture2DArray(8, 8, 256, TextureFormat.ARGB32, true, true);
                }
            }
        }

        /// <summary>
        /// Integer file names set the depth, as in the generic loaders. Only the first file's size
        /// is used, and firstMipMapIdx stays 0, so every mip is copied.
        /// </summary>
        protected virtual async Task LoadEffectTextures(string effectTexturesPath)
        {
            if (Directory.Exists(effectTexturesPath))
            {
                var files = Directory.GetFiles(effectTexturesPath, "*.tex", SearchOption.AllDirectories);
                int maxEffectTextureID = 0;

                foreach (var file in files)
                {
                    var fileName = Path.GetFileNameWithoutExtension(file);
                    int texID = Int32.Parse(fileName);

                    if (texID > maxEffectTextureID)
                    {
                        maxEffectTextureID = texID;
                    }
                }

                if (files.Length > 0)
                {
                    var filePathTasks = LoadFiles(files);

                    await Task.WhenAll(filePathTasks);

                    EffectTextureAsset initAsset = EffectTextureAsset.FromBytes(filePathTasks[0].Result);
                    EffectTextureAsset.UnityResult firstResult = initAsset.ToUnity();

                    //effects dont get scaled

                    int firstMipMapIdx = 0;
                    int totalMipCount = firstResult.tex0.mipmapCount;
                    Vector2Int textureResolution = new Vector2Int(firstResult.tex0.width,
                        firstResult.tex0.height);

                    effectTextures = new Texture2DArray(textureResolution.x, textureResolution.y,
                        maxEffectTextureID + 1,
                        firstResult.tex0.format, initAsset.tex0.useMipMaps,
                        initAsset.tex0.isLinear);
                    effectTextures.filterMode = FilterMode.Bilinear;
                    effectTextures.wrapMode = TextureWrapMode.Repeat;

                    for (int i = firstMipMapIdx; i < totalMipCount; i++)
                    {
                        Graphics.CopyTexture(firstResult.tex0, 0, i, effectTextures,
                            initAsset.id, i - firstMipMapIdx);
                    }

                    GameObject.Destroy(firstResult.tex0);

                    initAsset.Dispose();

                    int tIndex = 1;
                    while (tIndex < filePathTasks.Length)
                    {
                        var asset = EffectTextureAsset.FromBytes(filePathTasks[tIndex].Result);
                        var result = asset.ToUnity();

                        for (int i = firstMipMapIdx; i < totalMipCount; i++)
                        {
                            Graphics.CopyTexture(result.tex0, 0, i, effectTextures,
                                asset.id, i - firstMipMapIdx);
                        }

                        GameObject.Destroy(result.tex0);
                        asset.Dispose();
                        
                        if (tIndex % 128 == 0)
                            await Task.Yield();
                        tIndex++;
                    }
                }
                else
                {
                    effectTextures = new Texture2DArray(8, 8, 256, TextureFormat.ARGB32, true, true);
                }
            }
        }

        /// <summary>
        /// Reads every .eff file and stores its data by id. The dictionary is created anew whenever
        /// a mod has at least one such file.
        /// </summary>
        protected virtual async Task LoadEffects(string effectsPath)
        {
            if (Directory.Exists(effectsPath))
            {
                var files = Directory.GetFiles(effectsPath, "*.eff", SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    effects = new Dictionary<int, EffectAsset.EffectData>();
                    var filePathTasks = LoadFiles(files);
                    await Task.WhenAll(filePathTasks);

                    for (int i = 0; i < filePathTasks.Length; i++)
                    {
                        EffectAsset asset = EffectAsset.FromBytes(filePathTasks[i].Result);
                        effects[asset.id] = asset.data;
                        // Only the extracted data is kept; the asset wrapper is disposed right
                        // away.
                        asset.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Parses .msh files on thread-pool workers and converts the results into MeshData on the
        /// calling context. A ConcurrentQueue passes parsed assets from the workers to this loop.
        /// </summary>
        protected virtual async Task LoadMeshes(int i, string meshesPath)
        {
            if (Directory.Exists(meshesPath))
            {
                var files = Directory.GetFiles(meshesPath, "*.msh", SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    var sw = new Stopwatch();
                    sw.Start();

                    // with threads
                    var queue = new ConcurrentQueue<MeshAsset>();
                    var processorCount = Environment.ProcessorCount;
                    // With 10 files on 4 processors, each worker gets 3 files: [0,3), [3,6), [6,9)
                    // and [9,10). With 3 files on 8 processors, the last five ranges are [3,3) and
                    // do nothing.
                    var filesPerThread = Mathf.CeilToInt((float)files.Length / processorCount);
                    var threadStartIndex = 0;
                    var threadEndIndex = Mathf.Min(filesPerThread, files.Length);
                    var added = 0;
                    // runningThreads starts at the worker count, so the loop below keeps waiting
                    // even for workers that have not begun. workingThreads would read 0 before
                    // they start.
                    int runningThreads = processorCount;
                    int workingThreads = 0;
                    for (int i1 = 0, iC = processorCount; i1 < iC; i1++)
                    {
                        // Each work item reads and parses its files and touches only the
                        // concurrent queue and the Interlocked counters.
                        ThreadPool.QueueUserWorkItem(_state =>
                        {
                            Interlocked.Increment(ref workingThreads);
                            ThreadState t = (ThreadState)_state;

                            // Each worker handles the half-open range [start, end).
                            for (int i = t.start, iC = t.end; i < iC; i++)
                            {
                                // Only the underlying stream is used; disposing the reader closes
                                // it.
                                StreamReader sr = new StreamReader(files[i]);
                                //1st big chunk of time
                                MeshAsset meshAsset = MeshAsset.FromStream(sr.BaseStream);
                                queue.Enqueue(meshAsset);
                                Interlocked.Increment(ref added);
                                sr.Dispose();
                            }

                            Interlocked.Decrement(ref workingThreads);
                            Interlocked.Decrement(ref runningThreads);
                        }, new ThreadState() { start = threadStartIndex, end = threadEndIndex });

                        threadStartIndex = threadEndIndex;
                        threadEndIndex = Mathf.Min(threadStartIndex + filesPerThread, files.Length);
                    }

                    var yieldWatch = new Stopwatch();
                    yieldWatch.Start();
                    int processed = 0;
                    // Runs until the queue is empty and both counters have reached 0.
                    while (queue.Count > 0 || runningThreads > 0 || workingThreads > 0)
                    {
                        if (queue.TryDequeue(out MeshAsset meshAsset))
                        {
                            //2nd big chunk of time
                            MeshData meshData = MeshData.FromAsset(meshAsset);
                            // Conversion and table writes happen only in this loop, never on the
                            // workers, so meshes has a single writer.
                            meshes[meshAsset.id] = meshData;
                            meshAsset.Dispose();
                            processed++;
                        }

                        // Yields whenever there is nothing to convert, and otherwise at least once
                        // a second, so the caller's frame can advance during long loads.
                        if (queue.Count == 0 || yieldWatch.ElapsedMilliseconds > 1000)
                        {
                            await Task.Yield();
                            yieldWatch.Restart();
                        }
                    }

                    sw.Stop();
                    Logger.Log($"Loading and converting meshes({processed}/{files.Length}) took " +
                                      sw.ElapsedMilliseconds +
                                      " ms | " + (sw.ElapsedMilliseconds * 0.001f) + " s");
                    sw = null;
                }
            }
        }

        /// <summary>
        /// Reads every .ent file and stores an EntityDefinition per id, with a later file replacing
        /// an earlier one. Each id is then sorted into the temporary category sets according to
        /// ecsEntityType.
        /// </summary>
        protected virtual async Task LoadEntityDefinitions(HashSet<int> buildingsCategoriesHash,
            Dictionary<int, HashSet<int>> buildingsByCategoryHashed, HashSet<int> buildingsAllHash,
            HashSet<int>[] resourceDefinitionIDsHashed, HashSet<int>[] settlerDefinitionIDsHashed,
            HashSet<int> unitDefinitionIDsHashed, string entityDefinitionsPath)
        {
            if (Directory.Exists(entityDefinitionsPath))
            {
                var files = Directory.GetFiles(entityDefinitionsPath, "*.ent", SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    var filePathTasks = LoadFiles(files);

                    await Task.WhenAll(filePathTasks);

                    for (int fileIndex = 0; fileIndex < filePathTasks.Length; fileIndex++)
                    {
                        // A definition replaced by a later file keeps any IDs already placed in
                        // the category sets.
                        var asset = EntityDefinitionAsset.FromBytes(filePathTasks[fileIndex].Result);
                        var entityDefinition = new EntityDefinition(asset.id, asset.components,
                            asset.ecsEntityTypeWithSubtypeTag);
                        entityDefinitions[asset.id] = entityDefinition;

                        ulong entityType = entityDefinition.ecsEntityType;
                        int id = entityDefinition.ID;

                        // the lowest four bits hold the main entity type
                        switch (entityType & 0xFUL)
                        {
                            // A building needs a BuildingCategoryComponent. Without one it is
                            // still stored in entityDefinitions but appears in no building list.
                            case 1:
                                // buildings
                                if (entityDefinition.GetComponent(out Components.BuildingCategoryComponent buildingCategory))
                                {
                                    buildingsAllHash.Add(id);

                                    // The category set and the per-category dictionary are updated
                                    // together, so the indexer below always finds the set.
                                    if (!buildingsCategoriesHash.Contains(buildingCategory.category))
                                    {
                                        buildingsCategoriesHash.Add(buildingCategory.category);
                                        buildingsByCategoryHashed.Add(buildingCategory.category, new HashSet<int>());
                                    }

                                    buildingsByCategoryHashed[buildingCategory.category].Add(id);
                                }
                                break;
                            // Every settler goes into slot 0. It goes into slot 1 if all bits of
                            // 0x10000002 are set, and slot 2 otherwise. By name, settler_male_a
                            // goes to slot 3, while settler_female_b goes to slot 4 because it
                            // also contains female.
                            case 2:
                                // settlers
                                settlerDefinitionIDsHashed[0].Add(id);

                                if ((entityType & 0x10000002UL) == 0x10000002UL)
                                    settlerDefinitionIDsHashed[1].Add(id);
                                else
                                    settlerDefinitionIDsHashed[2].Add(id);

                                if (asset.stringID.ToLowerInvariant().Contains("male") &&
                                    !asset.stringID.ToLowerInvariant().Contains("female"))
                                    settlerDefinitionIDsHashed[3].Add(id);
                                else
                                    settlerDefinitionIDsHashed[4].Add(id);
                                break;
                            // The three masks are tested independently, so one definition can land
                            // in several lists or in none.
                            case 3:
                                // world resources
                                if ((entityType & 0x20000003UL) == 0x20000003UL)
                                    resourceDefinitionIDsHashed[0].Add(id);
                                if ((entityType & 0x40000003UL) == 0x40000003UL)
                                    resourceDefinitionIDsHashed[1].Add(id);
                                if ((entityType & 0x10000003UL) == 0x10000003UL)
                                    resourceDefinitionIDsHashed[2].Add(id);
                                break;
                            case 5:
                                // units
                                unitDefinitionIDsHashed.Add(id);
                                break;
                            // Type 7 is accepted silently. Types 0, 4, 6 and 8 to 15 log a warning
                            // but still stay in entityDefinitions.
                            case 7:
                                break;
                            default:
                                Debug.LogWarning("No specific entityDefinition: " + asset.stringID);
                                break;
                        }

                        asset.Dispose();
                        filePathTasks[fileIndex] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Adds each technology to the shared lookup by technologyID, so a later mod replaces an
        /// earlier technology with the same ID.
        /// </summary>
        protected virtual async Task LoadTechnologies(Dictionary<int, TechnologyBase> technologyLUT,
            string folder)
        {
            if (Directory.Exists(folder))
            {
                var files = Directory.GetFiles(folder, "*.tec", SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    var filePathTasks = LoadFiles(files);

                    await Task.WhenAll(filePathTasks);
                    for (int i = 0; i < filePathTasks.Length; ++i)
                    {
                        var technologyPackage = TechnologyAsset.FromBytes(filePathTasks[i].Result);
                        technologyLUT[technologyPackage.technology.technologyID] = technologyPackage.technology;
                    }
                }
            }
        }

        protected virtual async Task LoadSessionOptions(string folder)
        {
            if (Directory.Exists(folder))
            {
                var files = Directory.GetFiles(folder, "*.sopt", SearchOption.AllDirectories);
                // Ordinal sorting makes the preset order within a mod independent of file-system
                // order. Presets from several mods are appended, never merged or deduplicated.
                Array.Sort(files, StringComparer.Ordinal);

                if (files.Length > 0)
                {
                    var filePathTasks = LoadFiles(files);

                    await Task.WhenAll(filePathTasks);

                    for (var fileIndex = 0; fileIndex < filePathTasks.Length; ++fileIndex)
                    {
                        var sessionOptionsPreset = SessionOptionsPresetAsset.FromBytes(filePathTasks[fileIndex].Result);
                        sessionOptionsPresets.Add(sessionOptionsPreset);
                    }
                }
            }
        }

        /// <summary>
        /// Collects music file names for the given mod. Existing lists are cleared when the mod's
        /// settings ask to override in-game music. A missing music folder counts as empty.
        /// </summary>
        protected virtual async Task LoadMusicFilenames(ModSettings settings, string modPath)
        {
            string ingameMusicPath = Path.GetFullPath(Path.Combine(modPath, FOLDER_AUDIO_MUSIC_INGAME));
            string ingameDroughtPath = Path.GetFullPath(Path.Combine(modPath, FOLDER_AUDIO_MUSIC_INGAME_DROUGHT));
            string expeditionPath = Path.GetFullPath(Path.Combine(modPath, FOLDER_AUDIO_MUSIC_INGAME_DROUGHT));
            string menuPath = Path.GetFullPath(Path.Combine(modPath, FOLDER_AUDIO_MUSIC_MENU));

            // Each folder is listed on a worker through Task.Run. A missing folder yields an empty
            // array, and subfolders are not searched.
            string[] ingameMusicFilenames = await Task.Run(() => !Directory.Exists(ingameMusicPath) ? new string[0] :
                Directory.GetFiles($"{ingameMusicPath}/")
                    .Where(name => !name.EndsWith(".meta")).ToArray());

            string[] ingameDroughtMusicFilenames = await Task.Run(() => !Directory.Exists(ingameDroughtPath) ? new string[0] :
                Directory.GetFiles($"{ingameDroughtPath}/")
                    .Where(name => !name.EndsWith(".meta")).ToArray());

            string[] ingameExpeditionFilenames = await Task.Run(() => !Directory.Exists(ingameDroughtPath) ? new string[0] :
                Directory.GetFiles($"{ingameDroughtPath}/")
                    .Where(name => !name.EndsWith(".meta")).ToArray());

            ShuffleList.Shuffle<string>(ingameDroughtMusicFilenames, null);
            ShuffleList.Shuffle<string>(ingameExpeditionFilenames, null);

            ShuffleList.Shuffle<string>(ingameMusicFilenames, null);
            
            string musicMenuFilename_Intro =
                CheckMusicFileExists(Path.GetFullPath(Path.Combine(modPath, FILE_AUDIO_MUSIC_MENU_INTRO)));
            string musicMenuFilename_Loop =
                CheckMusicFileExists(Path.GetFullPath(Path.Combine(modPath, FILE_AUDIO_MUSIC_MENU_LOOP)));

            // Drops tracks gathered from earlier mods before this mod's are added. Only the last
            // overriding mod's tracks and those of mods after it remain.
            if (settings != null && settings.audioSettings.overwriteIngameMusic)
            {
                musicIngameFilenames.Clear();
                musicIngameDroughtFilenames.Clear();
                musicIngameExpeditionFilenames.Clear();
            }

            // Overriding the menu music requires a loop clip; the intro may be null.
            if (settings != null && settings.audioSettings.overwriteMenuMusic)
            {
                if (musicMenuFilename_Loop == null)
                {
                    Logger.Error($"MenuMusic: Tried to override Menu-Music but didn't find looping-clip! Ignoring Request override!");
                    // This return also skips adding this mod's in-game, drought and expedition
                    // entries below.
                    return;
                }

                musicMenuFilenameIntro = musicMenuFilename_Intro;
                musicMenuFilenameLoop = musicMenuFilename_Loop;
            }

            // Maps the path a normal track would have to its interzone track. For example,
            // .../battle_interzone.ogg is stored under .../battle.ogg, which the next loop looks
            // up.
            Dictionary<string, string> interzoneTracks = new Dictionary<string, string>();

            //we need to sort the interzoneTracks from the ingameMusicTracks
            //normal -> mainTheme
            //interzone -> mainTheme_interzone
            foreach (string filename in ingameMusicFilenames)
            {
                // Matches _interzone directly before a dot, so only names ending in _interzone
                // before the extension count as interzone tracks.
                if (filename.Contains("_interzone."))
                {
                    interzoneTracks[filename.Replace("_interzone", "")] = filename;
                }
            }

            foreach (string filename in ingameMusicFilenames)
            {
                if (!filename.Contains("_interzone."))
                {
                    IngameMusicFilenames musicFilename = new IngameMusicFilenames();
                    musicFilename.zoneFilename = filename;
                    if (interzoneTracks.TryGetValue(filename, out string paired))
                    {
                        musicFilename.interzoneMusicFilename = paired;
                    }
                    else
                    {
                        // A track without a partner is still added, with interzoneMusicFilename
                        // left null.
                        Logger.Warning($"Ingame-Music: There was no corresponding interworld-music for [{filename}]");
                        musicFilename.interzoneMusicFilename = null;
                    }

                    musicIngameFilenames.Add(musicFilename);
                }
            }
            
            foreach (string filename in ingameDroughtMusicFilenames)
            {
                var musicFilename = new IngameMusicFilenames();
                musicFilename.zoneFilename = filename;
                musicIngameDroughtFilenames.Add(musicFilename);
            }

            foreach (string filename in ingameExpeditionFilenames)
            {
                var musicFilename = new IngameMusicFilenames();
                musicFilename.zoneFilename = filename;
                musicIngameExpeditionFilenames.Add(musicFilename);
            }
        }

        /// <summary>
        /// Lists every file below &lt;modPath&gt;/&lt;audioType&gt; whose name ends in ogg or wav,
        /// checked without the dot. Returns an empty array if the folder is missing. modPath is
        /// passed by ref but is not changed.
        /// </summary>
        public static string[] GetAllValidSoundFiles(ref string modPath, string audioType)
        {
            string audioPath = Path.GetFullPath(Path.Combine(modPath, audioType));
            if (!Directory.Exists(audioPath))
                return new string[0];

            return Directory.GetFiles(audioPath, "*.*", SearchOption.AllDirectories).Where(filename =>
                filename.EndsWith("ogg") || filename.EndsWith("wav")).ToArray<string>();
        }

        /// <summary>
        /// The ID is the hash of the file name after RemoveLastTwoSegmentsIfSixUnderscores. Names
        /// with six underscores that differ only in their last two segments therefore share one ID
        /// and one IngameSound.
        /// </summary>
        public static int GetSoundEffectID(ref string sfxFileNameWithoutExtension, out string stringID)
        {
            stringID = RemoveLastTwoSegmentsIfSixUnderscores(sfxFileNameWithoutExtension);
            return Assets.StringToID.ToID(stringID);
        }

        /// <summary>
        /// Drops a trailing _tts segment before hashing. line_intro_tts gives the ID of line_intro,
        /// while line_intro_2 keeps its whole name because its last segment is not tts.
        /// </summary>
        public static int GetVoiceOverID(ref string fileNameWithoutExtension, out string trimmed)
        {
            var tuple = TrimLastSegment(fileNameWithoutExtension);
            trimmed = tuple.Item1;
            if (tuple.Item2 != "tts")
            {
                trimmed = fileNameWithoutExtension;
            }
            return Assets.StringToID.ToID(trimmed);
        }
        
        /// <summary>
        /// Trims tts first, then one more segment as the variant. bark_hello_2_tts gives
        /// idWithVariantNumber bark_hello_2, trimmed bark_hello and variantID 2. The ID hashes
        /// bark_hello, so all variants share one IngameSound.
        /// </summary>
        public static int GetBarkID(ref string fileNameWithoutExtension, out string trimmed, out string idWithVariantNumber, out string variantID)
        {
            var tuple = TrimLastSegment(fileNameWithoutExtension);
            trimmed = tuple.Item1;
            if (tuple.Item2 != "tts")
            {
                trimmed = fileNameWithoutExtension;
            }

            idWithVariantNumber = trimmed;

            tuple = TrimLastSegment(trimmed);
            trimmed = tuple.Item1;
            variantID = tuple.Item2;

            return Assets.StringToID.ToID(trimmed);
        }

        /// <summary>
        /// Adds each sound-effect file of the mod to the IngameSound for its ID, creating the entry
        /// on first use. Entries persist across mods, so files from several mods can add to one ID.
        /// </summary>
        protected virtual async Task LoadSoundeEffectFilenames(ModSettings settings, string modPath)
        {
            string[] filePathList = GetAllValidSoundFiles(ref modPath, FOLDER_AUDIO_SFX);
            if (filePathList.Length > 0)
            {
                foreach (string filePath in filePathList)
                {
                    string sfxFileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);

                    int stringID = GetSoundEffectID(ref sfxFileNameWithoutExtension, out string id);
                    sfxDataLUT.TryGetValue(stringID, out IngameSound ingameSound);
                    if (ingameSound == null)
                    {
                        ingameSound = new IngameSound();
                        ingameSound.soundID = stringID;
                        sfxDataLUT[stringID] = ingameSound;
                    }

                    ingameSound.AddFilenameAndExtractMetaData(filePath, sfxFileNameWithoutExtension);
                }
            }

            await Task.Yield();
        }

        /// <summary>
        /// Indexes voice-over files by language, character and ID. For
        /// VoiceOver/en/guide/line_tts.ogg, the language is en (the grandparent folder), the
        /// character is guide (the parent folder), and the ID hashes line.
        /// </summary>
        protected virtual async Task LoadVoiceOvers(ModSettings settings, string modPath)
        {
            string[] filePathList = GetAllValidSoundFiles(ref modPath, FOLDER_AUDIO_VOICEOVER);
            if (filePathList.Length > 0)
            {
                foreach (string filePath in filePathList)
                {
                    string parentFolderPath = Path.GetDirectoryName(filePath);
                    string characterName = Path.GetFileName(parentFolderPath);
                    string langName = Path.GetFileName(Path.GetDirectoryName(parentFolderPath));

                    string voiceOverFileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
                
                    if (!voiceOverFileLUT.TryGetValue(langName, out var characterFilesLUT))
                    {
                        characterFilesLUT =
                            new Dictionary<string, Dictionary<int, IngameSound>>();
                        voiceOverFileLUT[langName] = characterFilesLUT;
                    }
                
                    if (!characterFilesLUT.TryGetValue(characterName, out var voiceOverFilesLUT))
                    {
                        voiceOverFilesLUT = new Dictionary<int, IngameSound>();
                        characterFilesLUT[characterName] = voiceOverFilesLUT;
                    }
                
                    int stringID =
                        GetVoiceOverID(ref voiceOverFileNameWithoutExtension, out string id);

                    voiceOverFilesLUT.TryGetValue(stringID,
                        out IngameSound ingameSound);
                    if (ingameSound == null)
                    {
                        ingameSound = new IngameSound();
                        voiceOverFilesLUT[stringID] = ingameSound;
                    }
                
                    // soundID is set for every file, not only when the entry is created; all files
                    // under one ID give the same value.
                    ingameSound.soundID = stringID;
                
                    // Passes the tts-trimmed name as this file's identifier.
                    ingameSound.AddFilenameAndExtractMetaData(filePath, id);
                }
            }

            await Task.Yield();
        }

        /// <summary>
        /// Same indexing as LoadVoiceOvers, but entries are keyed by the variant-free bark ID,
        /// while each file is added with its variant-numbered name.
        /// </summary>
        protected virtual async Task LoadBarks(ModSettings settings, string modPath)
        {
            string[] filePathList = GetAllValidSoundFiles(ref modPath, FOLDER_AUDIO_BARKS);
            if (filePathList.Length > 0)
            {
                foreach (string filePath in filePathList)
                {
                    string parentFolderPath = Path.GetDirectoryName(filePath);
                    string characterName = Path.GetFileName(parentFolderPath);
                    string langName = Path.GetFileName(Path.GetDirectoryName(parentFolderPath));

                    string voiceOverFileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
                
                    if (!audioBarkFileLUT.TryGetValue(langName, out var characterFilesLUT))
                    {
                        characterFilesLUT =
                            new Dictionary<string, Dictionary<int, IngameSound>>();
                        audioBarkFileLUT[langName] = characterFilesLUT;
                    }
                
                    if (!characterFilesLUT.TryGetValue(characterName, out var voiceOverFilesLUT))
                    {
                        voiceOverFilesLUT = new Dictionary<int, IngameSound>();
                        characterFilesLUT[characterName] = voiceOverFilesLUT;
                    }

                    int stringID = GetBarkID(ref voiceOverFileNameWithoutExtension,
                        out string idWithoutVariant,
                        out string idWithVariantNumber, out string variantID);

                    voiceOverFilesLUT.TryGetValue(stringID,
                        out IngameSound ingameSound);
                    if (ingameSound == null)
                    {
                        ingameSound = new IngameSound();
                        voiceOverFilesLUT[stringID] = ingameSound;
                    }

                    ingameSound.soundID = stringID;
                    ingameSound.AddFilenameAndExtractMetaData(filePath, idWithVariantNumber);
                }
            }

            await Task.Yield();
        }

        public string GetMenuMusicIntroFilename()
        {
            return musicMenuFilenameIntro;
        }

        public string GetMenuMusicLoopFilename()
        {
            return musicMenuFilenameLoop;
        }

        public List<IngameMusicFilenames> GetIngameMusicFilenames()
        {
            return musicIngameFilenames;
        }

        public List<IngameMusicFilenames> GetIngameDroughtMusicFilenames()
        {
            return musicIngameDroughtFilenames;
        }

        public List<IngameMusicFilenames> GetIngameExpeditionMusicFilenames()
        {
            return musicIngameExpeditionFilenames;
        }

        /// <summary>
        /// Returns null for an unknown sound-effect ID.
        /// </summary>
        public IngameSound GetIngameSound(int soundID)
        {
            if (!sfxDataLUT.ContainsKey(soundID))
            {
                return null;
            }

            return sfxDataLUT[soundID];
        }

        /// <summary>
        /// Tries fallBackToLang only when lang has no table at all. A missing character or ID in
        /// lang returns false without trying the fallback, unlike GetVoiceOverSound.
        /// </summary>
        public bool DoesVoiceOverExist(int voiceOverID, string lang, string characterName, string fallBackToLang = null)
        {
            if (!voiceOverFileLUT.TryGetValue(lang, out var langLUT) &&
                (fallBackToLang == null || !voiceOverFileLUT.TryGetValue(fallBackToLang, out langLUT)))
            {
                return false;
            }

            if (!langLUT.TryGetValue(characterName, out var charLUT))
            {
                return false;
            }

            return charLUT.ContainsKey(voiceOverID);
        }
        
        public bool DoesBarkExist(int voiceOverID, string lang, string characterName, string fallBackToLang = null)
        {
            if (!audioBarkFileLUT.TryGetValue(lang, out var langLUT) &&
                (fallBackToLang == null || !audioBarkFileLUT.TryGetValue(fallBackToLang, out langLUT)))
            {
                return false;
            }

            if (!langLUT.TryGetValue(characterName, out var charLUT))
            {
                return false;
            }

            return charLUT.ContainsKey(voiceOverID);
        }

        public IngameSound GetVoiceOverSound(int voiceOverID, string lang, string characterName,
            string fallBackToLang = null)
        {
            return GetVoiceOver(voiceOverFileLUT, voiceOverID, lang, characterName, fallBackToLang);
        }

        public IngameSound GetBark(int voiceOverID, string lang, string characterName, string fallBackToLang = null)
        {
            return GetVoiceOver(audioBarkFileLUT, voiceOverID, lang, characterName, fallBackToLang);
        }

        /// <summary>
        /// Looks up language, then character, then ID. If the character or the ID is missing in
        /// lang and a fallback language is given, the search repeats from the character step in the
        /// fallback language. isFallback ensures the switch happens at most once. Each failure logs
        /// an error and returns null.
        /// </summary>
        private IngameSound GetVoiceOver(Dictionary<string, Dictionary<string, Dictionary<int, IngameSound>>> lut, int voiceOverID, string lang, string characterName,
            string fallBackToLang = null)
        {
            bool isFallback = false;
            lut.TryGetValue(lang,
                out Dictionary<string, Dictionary<int, IngameSound>> languageFilesLUT);

            if (languageFilesLUT == null)
            {
                if (fallBackToLang != null)
                {
                    lut.TryGetValue(fallBackToLang,
                        out languageFilesLUT);
                    isFallback = true;
                }
            }

            if (languageFilesLUT == null)
            {
                Logger.Error("Couldn't find find neither voiceOvers for Language:" + lang +
                                    " nor " + fallBackToLang);
                return null;
            }

            /////now the character
            languageFilesLUT.TryGetValue(characterName,
                out Dictionary<int, IngameSound> characterFilesLUT);
            if (characterFilesLUT == null)
            {
                // The character is missing, so the lookup switches to the fallback language once,
                // unless the language step already did.
                if (!isFallback && fallBackToLang != null)
                {
                    lut.TryGetValue(fallBackToLang,
                        out languageFilesLUT);
                    isFallback = true;

                    if (languageFilesLUT == null)
                    {
                        Logger.Error("Couldn't find find neither voiceOvers for Fallback-Language: " +
                                            fallBackToLang);
                        return null;
                    }

                    //Character
                    languageFilesLUT.TryGetValue(characterName,
                        out characterFilesLUT);
                    if (characterFilesLUT == null)
                    {
                        Logger.Error("Couldn't find character [" + characterName +
                                            "] voiceOvers for Fallback-Language: " + fallBackToLang);
                        return null;
                    }
                }
                else
                {
                    Logger.Error("Couldn't find character [" + characterName + "] voiceOvers for Language: " + lang);
                    return null;
                }
            }

            /////now the file
            characterFilesLUT.TryGetValue(voiceOverID,
                out IngameSound ingameSoundToReturn);
            if (ingameSoundToReturn == null)
            {
                // The sound is missing, so the lookup makes the same single switch to the fallback
                // language; the ID lookup is then repeated below.
                if (!isFallback && fallBackToLang != null)
                {
                    lut.TryGetValue(fallBackToLang,
                        out languageFilesLUT);
                    isFallback = true;

                    if (languageFilesLUT == null)
                    {
                        Logger.Error("Couldn't find find neither voiceOvers for Fallback-Language: " +
                                            fallBackToLang);
                        return null;
                    }

                    //Character
                    languageFilesLUT.TryGetValue(characterName,
                        out characterFilesLUT);
                    if (characterFilesLUT == null)
                    {
                        Logger.Error("Couldn't find character [" + characterName +
                                            "] voiceOvers for Fallback-Language: " + fallBackToLang);
                        return null;
                    }
                }
                else
                {
                    Logger.Error(
                        $"Could find voice-file: {voiceOverID} but couldn't find it for language: {lang}");
                    return null;
                }
            }

            // Repeats the ID lookup. After a switch, this reads the fallback language's table, and
            // the result is null if that table lacks the ID.
            characterFilesLUT.TryGetValue(voiceOverID,
                out ingameSoundToReturn);
            if (ingameSoundToReturn == null && !isFallback && fallBackToLang != null)
            {
                Logger.Error(
                    $"Could find voice-file: {voiceOverID} but couldn't find it for language: {lang} nor {fallBackToLang}");
            }

            return ingameSoundToReturn;
        }

        public List<IngameSound> GetAllIngameSounds()
        {
            return ingameSounds;
        }

        /// <summary>
        /// path is a folder. Returns null when it is absent, which the caller treats as no settings
        /// for that mod.
        /// </summary>
        protected virtual async Task<ModSettings> LoadSettings(string path)
        {
            if (Directory.Exists(path))
            {
                var modSettings = await Assets.ModSettings.FromFolder(path);
                Debug.Log("loaded modsettings:");
                Debug.Log(modSettings.settings.buildings);
                Debug.Log(modSettings.settings.buildings.landingStageEntityDefinition);
                return modSettings.settings;
            }

            return null;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown ID. GetAllEntityDefinitions returns the same
        /// dictionary instance that this service holds.
        /// </summary>
        public EntityDefinition GetEntityDefinition(int id)
        {
            return entityDefinitions[id];
        }

        public Dictionary<int, EntityDefinition> GetAllEntityDefinitions()
        {
            return entityDefinitions;
        }

        /// <summary>
        /// Indexed by the enum's integer value; the returned list is the internal one.
        /// </summary>
        public List<int> GetWorldResources(WorldResourceEntityDefinitionType resource)
        {
            return worldResourceEntityDefinitionsIDs[(int)resource];
        }

        /// <summary>
        /// Accepts an index from 0 to 2. Entries stay null if no mod had a generic texture folder.
        /// </summary>
        public Texture2DArray GenericTextures(int texArrayIndex)
        {
            return genericTextures[texArrayIndex];
        }

        public Texture2DArray GenericAlphaTextures()
        {
            return genericAlphaTextures;
        }

        /// <summary>
        /// Accepts index 0 or 1; the entry stays null if no mod had a terrain texture folder.
        /// </summary>
        public Texture2DArray TerrainTextures(int texArrayIndex)
        {
            return terrainTextures[texArrayIndex];
        }

        public Texture2DArray LeavesTextures(int texArrayIndex)
        {
            return leavesTextures[texArrayIndex];
        }

        public Texture2DArray OpaqueVegetationTextures(int texArrayIndex)
        {
            return opaqueVegetationTextures[texArrayIndex];
        }

        public MeshData GetMesh(int id)
        {
            if (meshes.TryGetValue(id, out MeshData meshData))
            {
                return meshData;
            }

            return null;
        }

        /// <summary>
        /// ID 0 means no sprite and returns null; any other unknown ID throws.
        /// </summary>
        public Sprite GetSprite(int id)
        {
            if (id == 0)
            {
                return null;
            }

            return sprites[id];
        }

        /// <summary>
        /// Throws KeyNotFoundException for an ID that no UI texture used.
        /// </summary>
        public Sprite GetUITexture(int id)
        {
            return uiTextures[id];
        }

        public Sprite GetZoneIcon(int id)
        {
            return zoneIcons[id];
        }

        public List<int> GetAllZoneIcons()
        {
            return allZoneIcons;
        }

        /// <summary>
        /// Builds a TextMeshPro sprite tag that names the sprite by its numeric id; id 42 gives
        /// &lt;sprite name="42" tint=1&gt;. The tag resolves because each atlas registers sprite
        /// characters named by id as fallbacks of the default sprite asset.
        /// </summary>
        public string GetTextSprite(int id, bool tintable = true)
        {
            if (tintable)
            {
                return $"<sprite name=\"{id}\" tint=1>";
            }
            else
            {
                return $"<sprite name=\"{id}\">";
            }
        }

        /// <summary>
        /// Returns null for an unknown ID; ID 0 returns the water alias.
        /// </summary>
        public IngameResource GetResourceByRandomID(int randomID)
        {
            resourcesLUT.TryGetValue(randomID, out IngameResource result);
            return result;
        }

        public List<IngameResource> GetAllResources()
        {
            return allResources;
        }

        /// <summary>
        /// Counts allResources, which leaves out the ID 0 alias.
        /// </summary>
        public int GetResourcesAmount()
        {
            return allResources.Count;
        }

        public List<IngameResource> GetAllResourcesForCategory(int resourceCategory)
        {
            return resourcesByCategory[resourceCategory];
        }

        /// <summary>
        /// Returns null, not an empty list, for a slot type that no resource uses.
        /// </summary>
        public List<IngameResource> GetAllResourcesForSlotType(Assets.ZoneAsset.MetaData.ResourceSlot.ResourceSlotType slotType)
        {
            resourcesBySlotType.TryGetValue(slotType, out var result);
            return result;
        }

        /// <summary>
        /// -1 means no resource and returns null. Any other ID missing from the settings' slot
        /// mapping throws.
        /// </summary>
        public EntityDefinition GetResourceSlotEntityDefForResourceID(int resourceID)
        {
            if (resourceID == -1)
                return null;
            var resourceSlotEntityDefID = resourceID2ResourceSlotEntityDefinition[resourceID];
            return GetEntityDefinition(resourceSlotEntityDefID);
        }

        /// <summary>
        /// Returns the default value of IngameProfession for an unknown ID instead of throwing.
        /// </summary>
        public IngameProfession GetProfessionByRandomID(int id)
        {
            if (professionsLUT.TryGetValue(id, out IngameProfession result))
            {
                return result;
            }

            return default(IngameProfession);
        }

        public List<IngameProfession> GetAllProfessions()
        {
            return professionsAll;
        }

        public List<int> GetAllProfessionIDs()
        {
            return professionIDs;
        }

        /// <summary>
        /// Profession IDs are StringToID hashes of string IDs, the same scheme used for resources
        /// and zones.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public int GetProfessionIdxFromString(string professionString)
        {
            return Assets.StringToID.ToID(professionString);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public int GetProfessionsAmount()
        {
            // Counts distinct profession IDs after all mods, so a replaced profession counts once.
            return professionsLUT.Count;
        }

        /// <summary>
        /// Throws for a category that no profession uses.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public List<IngameProfession> GetAllProfessionsForCategory(int professionCategory)
        {
            return professionsByCategory[professionCategory];
        }

        public List<int> GetProfessionCategories()
        {
            return professionCategories;
        }

        /// <summary>
        /// Looks the trader up by asset id and throws for an unknown id.
        /// </summary>
        public IngameTrader GetTrader(int id)
        {
            return traderLUT[id];
        }

        public List<IngameTrader> GetAllTraders()
        {
            return tradersAll;
        }

        public int GetTraderAmount()
        {
            return traderLUT.Count;
        }

        public List<IngameTrader> GetAllTradersForCategory(int traderCategory)
        {
            return tradersByCategory[traderCategory];
        }

        public List<int> GetTraderCategories()
        {
            return traderCategories;
        }

        public IngameCharacter GetCharacter(int id)
        {
            return ingameCharacterLUT[id];
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so every index of set can be picked. An
        /// empty set makes the indexing throw.
        /// </summary>
        public IngameCharacter GetRandomCharacter(int[] set)
        {
            int characterID = set[Random.Range(0, set.Length)];
            return GetCharacter(characterID);
        }

        public List<IngameCharacter> GetAllIngameCharacters()
        {
            return ingameCharactersAll;
        }

        public List<int> GetResourceCategories()
        {
            return resourceCategories;
        }

        public IngameRuinSet GetRuinSet(int id)
        {
            return ruinSetLUT[id];
        }

        public List<IngameRuinSet> GetAllRuinSets()
        {
            return ruinSetsAll;
        }

        public List<IngameEventContainer> GetAllEventContainers()
        {
            return eventContainersAll;
        }

        /// <summary>
        /// Returns the type's default for an unknown chain ID instead of throwing.
        /// </summary>
        public EventChainContainer GetEventChainContainer(int id)
        {
            return eventChainContainerLUT.GetValueOrDefault(id);
        }

        public List<int> GetBuildingsAll()
        {
            return buildingsAll;
        }

        public List<int> GetBuildingsForCategory(int buildingCategoryID)
        {
            return buildingsByCategory[buildingCategoryID];
        }

        public List<int> GetBuildingCategories()
        {
            return buildingCategories;
        }

        public List<int> GetSettlers(SettlerAssetType settlerType)
        {
            return settlerDefinitionIDs[(int)settlerType];
        }

        /// <summary>
        /// Counts the zones of all sizes together.
        /// </summary>
        public int ZoneDefinitionCount()
        {
            return zonePaths.Length;
        }

        public int ZoneDefinitionCount(ZoneSize zoneSize)
        {
            return zoneCountPerSize[(int)zoneSize];
        }

        /// <summary>
        /// Reads and decodes the zone file on every call; nothing is cached. index is global across
        /// all sizes.
        /// </summary>
        public async Task<ZoneDefinition> GetZoneDefinition(int index)
        {
            Task<byte[]> loadFileTask = File.ReadAllBytesAsync(zonePaths[index]);
            await loadFileTask;
            return ZoneDefinition.FromAsset(ZoneAsset.FromBytes(loadFileTask.Result));
        }

        /// <summary>
        /// Converts a size-local index to a global one. With start indices 0 and 3, index 1 of the
        /// second size reads zonePaths[4].
        /// </summary>
        public async Task<ZoneDefinition> GetZoneDefinition(ZoneSize zoneSize, int index)
        {
            int zoneIndex = index + zoneStartIndices[(int)zoneSize];
            return await GetZoneDefinition(zoneIndex);
        }

        /// <summary>
        /// Looks the ID up among zones first, then among terrain stamps. An ID in neither table
        /// logs every stamp entry and then throws KeyNotFoundException.
        /// </summary>
        public async Task<ZoneDefinition> GetZoneDefinitionByID(int id)
        {
            ZoneDefinition zoneDefinition;
            if (zonePathsLUT.ContainsKey(id))
            {
                zoneDefinition = await GetZoneDefinition(zonePathsLUT[id]);
            }
            else
            {
                foreach (var terrainStamp in terrainStampPathsLUT)
                {
                    Debug.Log(terrainStamp.Key + " Val: " + terrainStamp.Value);
                }

                zoneDefinition = await GetTerrainStampDefinition(terrainStampPathsLUT[id]);
            }

            return zoneDefinition;
        }

        /// <summary>
        /// Returns size-local indices, the form that GetZoneDefinition(zoneSize, index) takes.
        /// </summary>
        public List<int> GetNonDeprecatedZoneIndices(ZoneSize zoneSize)
        {
            return nonDeprecatedZoneIDs[(int)zoneSize];
        }

        public async Task<ZoneDefinition> GetTerrainStampDefinition(int index)
        {
            Task<byte[]> loadFileTask = File.ReadAllBytesAsync(terrainStampPaths[index]);
            await loadFileTask;
            return ZoneDefinition.FromAsset(ZoneAsset.FromBytes(loadFileTask.Result));
        }

        /// <summary>
        /// Mirror of GetZoneDefinitionByID: terrain stamps first, then zones, throwing if neither
        /// has the ID.
        /// </summary>
        public async Task<ZoneDefinition> GetTerrainStampDefinitionByID(int id)
        {
            ZoneDefinition zoneDefinition;
            if (terrainStampPathsLUT.ContainsKey(id))
            {
                zoneDefinition = await GetTerrainStampDefinition(terrainStampPathsLUT[id]);
            }
            else
            {
                zoneDefinition = await GetZoneDefinition(zonePathsLUT[id]);
            }

            return zoneDefinition;
        }

        public ModSettings GetSettings()
        {
            return gameSettings;
        }

        public List<SessionOptionsPresetAsset> GetAllSessionOptionPresets()
        {
            return sessionOptionsPresets;
        }

        public List<int> GetUnits()
        {
            return unitDefinitionIDs;
        }

        /// <summary>
        /// Known specialization values return a list, possibly empty; other values throw.
        /// </summary>
        public List<TechnologyBase> GetTechnologiesForZoneSpecialization(int specialization)
        {
            return technologies[specialization];
        }

        public Dictionary<int, List<TechnologyBase>> GetAllTechnologies()
        {
            return technologies;
        }

        public TechnologyBase GetTechnology(int technologyId)
        {
            return idToTechnology[technologyId];
        }

        public List<TechnologySeed> GetAllSeedTechnologies()
        {
            return seedTechnologies;
        }

        public List<TechnologyBuilding> GetAllBuildingTechnologies()
        {
            return buildingTechnologies;
        }

        public List<TechnologyEntity> GetAllEntityTechnologies()
        {
            return entityTechnologies;
        }

        /// <summary>
        /// Casts without a check, so the ID of a technology that is not a seed technology throws
        /// InvalidCastException.
        /// </summary>
        public TechnologySeed GetSeedTechnology(int technologyId)
        {
            return (TechnologySeed)GetTechnology(technologyId);
        }

        /// <summary>
        /// Returns null when no building technology names this building.
        /// </summary>
        public TechnologyBuilding GetTechnologyForBuilding(int buildingDefinitionID)
        {
            if (buildingDefinitionIDtoTechnology.ContainsKey(buildingDefinitionID))
            {
                int technologyID = buildingDefinitionIDtoTechnology[buildingDefinitionID];
                return (TechnologyBuilding)GetTechnology(technologyID);
            }

            return null;
        }

        public Texture2DArray EffectTextures()
        {
            return effectTextures;
        }

        /// <summary>
        /// Throws if no mod had effect files, because effects is then null, or if the ID is
        /// unknown.
        /// </summary>
        public EffectAsset.EffectData GetEffectData(int id)
        {
            return effects[id];
        }

        public void OnNewSession()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }

        /// <summary>
        /// Packs each atlas's sprites into one texture and stores a Unity Sprite per entry in
        /// sprites. It also registers a TextMeshPro sprite asset so rich text can refer to sprites
        /// by id. Both loops over atlas.Value enumerate the same unchanged dictionary, so
        /// textureIndex matches each sprite to its rect.
        /// </summary>
        private async Task ConvertSpritesToAtlasses(Dictionary<string, Dictionary<int, SpriteAsset>> atlasData,
            int padding = 0)
        {
            int atlasIndex = 0;
            foreach (var atlas in atlasData)
            {
                Texture2D atlasTexture = new Texture2D(8, 8);
                Texture2D[] textures = new Texture2D[atlas.Value.Count];
                int textureIndex = 0;

                foreach (var spriteKV in atlas.Value)
                {
                    textures[textureIndex] = spriteKV.Value.texture.ToUnity();
                    textureIndex++;
                }

                // The rects come back normalized to 0..1, and the loop scales them by the final
                // atlas size to get pixels; for example, x = 0.25 in a 2048-wide atlas becomes
                // 512. Each side of the atlas is capped at 4096 pixels.
                Rect[] rects = atlasTexture.PackTextures(textures, padding, 4096, false);
                Vector2 atlasSize = new Vector2(atlasTexture.width, atlasTexture.height);
                textureIndex = 0;

                TMP_SpriteAsset spriteAsset = ScriptableObject.CreateInstance<TMP_SpriteAsset>();
                // Shader.Find returns null when the named shader is not part of the build.
                Material material = new Material(Shader.Find("TextMeshPro/Sprite"));
                material.SetTexture(ShaderUtilities.ID_MainTex, atlasTexture);
                material.hideFlags = HideFlags.HideInHierarchy;
                spriteAsset.material = material;
                spriteAsset.spriteSheet = atlasTexture;
                spriteAsset.spriteInfoList = new List<TMP_Sprite>();

                foreach (var spriteKV in atlas.Value)
                {
                    Rect rect = rects[textureIndex];
                    rect.x *= atlasSize.x;
                    rect.y *= atlasSize.y;
                    rect.width *= atlasSize.x;
                    rect.height *= atlasSize.y;

                    Sprite sprite = Sprite.Create(atlasTexture, rect, spriteKV.Value.pivot);
                    sprites[spriteKV.Value.id] = sprite;

                    GlyphMetrics glyphMetrics = new GlyphMetrics(rect.width, rect.height, 0f, rect.height * 0.7f, rect.width);
                    GlyphRect glyphRect = new GlyphRect(rect);
                    TMP_SpriteGlyph spriteGlyph = new TMP_SpriteGlyph((uint)textureIndex, glyphMetrics, glyphRect, 1.5f, atlasIndex, sprite);
                    spriteAsset.spriteGlyphTable.Add(spriteGlyph);

                    // The character is named after the sprite id, which is the name that
                    // GetTextSprite's tag refers to.
                    TMP_SpriteCharacter spriteCharacter = new TMP_SpriteCharacter(0xFFFE, spriteAsset, spriteGlyph);
                    spriteCharacter.name = spriteKV.Value.id.ToString();
                    spriteAsset.spriteCharacterTable.Add(spriteCharacter);

                    TMP_Sprite spriteInfo = new TMP_Sprite();
                    spriteInfo.x = rect.x;
                    spriteInfo.y = rect.y;
                    spriteInfo.width = rect.width;
                    spriteInfo.height = rect.height;
                    spriteInfo.name = spriteKV.Value.id.ToString();
                    spriteInfo.yOffset = spriteInfo.pivot.y;
                    spriteInfo.xOffset = spriteInfo.pivot.x;
                    spriteInfo.xAdvance = spriteInfo.width;
                    spriteInfo.scale = 1f;
                    spriteInfo.id = textureIndex;
                    spriteInfo.sprite = sprite;
                    spriteAsset.spriteInfoList.Add(spriteInfo);

                    // Source textures and sprite assets are released once their pixels are in the
                    // atlas.
                    GameObject.Destroy(textures[textureIndex]);
                    spriteKV.Value.Dispose();
                    textureIndex++;
                }

                // The lookup tables are refreshed after all glyphs and characters are added. The
                // asset then stays a fallback of the default sprite asset until OnQuit clears that
                // list.
                spriteAsset.UpdateLookupTables();
                TMP_Settings.defaultSpriteAsset.fallbackSpriteAssets.Add(spriteAsset);
                atlasIndex++;
                await Task.Yield();
            }

            await Task.Yield();
        }

        /// <summary>
        /// Same packing as ConvertSpritesToAtlasses, but it writes plain Sprites into lookUpTable
        /// and registers nothing with TextMeshPro. idList, when given, collects ids in atlas order.
        /// </summary>
        private async Task ConvertUITexturesToAtlasses(Dictionary<int, Sprite> lookUpTable,
            Dictionary<string, Dictionary<int, SpriteAsset>> atlasData, List<int> idList = null, int padding = 0)
        {
            foreach (var atlas in atlasData)
            {
                Texture2D atlasTexture = new Texture2D(8, 8);
                Texture2D[] textures = new Texture2D[atlas.Value.Count];
                int textureIndex = 0;

                foreach (var spriteKV in atlas.Value)
                {
                    textures[textureIndex] = spriteKV.Value.texture.ToUnity();
                    textureIndex++;
                }

                Rect[] rects = atlasTexture.PackTextures(textures, padding, 4096, false);
                Vector2 atlasSize = new Vector2(atlasTexture.width, atlasTexture.height);
                textureIndex = 0;

                foreach (var spriteKV in atlas.Value)
                {
                    Rect rect = rects[textureIndex];
                    rect.x *= atlasSize.x;
                    rect.y *= atlasSize.y;
                    rect.width *= atlasSize.x;
                    rect.height *= atlasSize.y;

                    Sprite sprite = Sprite.Create(atlasTexture, rect, spriteKV.Value.pivot);
                    lookUpTable[spriteKV.Value.id] = sprite;
                    if (idList != null)
                    {
                        idList.Add(spriteKV.Value.id);
                    }

                    GameObject.Destroy(textures[textureIndex]);
                    spriteKV.Value.Dispose();
                    textureIndex++;
                }

                await Task.Yield();
            }

            await Task.Yield();
        }

        /// <summary>
        /// Copies IDs from the merged settings into static holders and hashes fixed string IDs for
        /// professions and resource categories. It must therefore run after every mod's settings
        /// have been applied.
        /// </summary>
        private void InitIDMappings()
        {
            var idMappings = gameSettings.resources.resourceID;
            ModIndexAccess.res_adult = idMappings.adult.resourceID;
            ModIndexAccess.res_child = idMappings.child.resourceID;
            ModIndexAccess.res_corpse = idMappings.corpse.resourceID;
            ModIndexAccess.res_food = idMappings.food.resourceID;
            ModIndexAccess.res_water = idMappings.water.resourceID;

            ModIndexAccess.unit_pathfinder = gameSettings.units.busID;

            ModIndexAccess.building_townCenter = gameSettings.buildings.townCenterEntityDefinition;
            ModIndexAccess.building_landingStage = gameSettings.buildings.landingStageEntityDefinition;
            
            ModIndexAccess.cellPlacementMesh = gameSettings.uiSettings.cellPlacement;
            ModIndexAccess.cellRemovalMesh = gameSettings.uiSettings.cellRemoval;

            _ProfessionID.none = GetProfessionIdxFromString("profession_raw_none");
            _ProfessionID.builder = GetProfessionIdxFromString("profession_raw_builder");

            _ResCategoryID.resourceFood = (StringToID.ToID("resource_food"));
            _ResCategoryID.resourceProcessed = (StringToID.ToID("resource_processed"));
            _ResCategoryID.resourceRaw = (StringToID.ToID("resource_raw"));
            _ResCategoryID.resourceSettler = (StringToID.ToID("resource_settler"));
            _ResCategoryID.resourceWater = (StringToID.ToID("resource_water"));
            _ResCategoryID.resourceItem = (StringToID.ToID("resource_item"));

            Debugging.DEBUGONLY_MAPPINGS.Init(this);
        }

        /// <summary>
        /// List.Find returns the type's default when no trigger matches.
        /// </summary>
        public BuffTriggerData GetBuffTriggerData(int buffTriggerID)
        {
            return gameSettings.buffTrigger.buffTriggerDatas.Find(x => x.buffTriggerID == buffTriggerID);
        }

        /// <summary>
        /// Links each definition with its upgradeToEntityDef into one shared set per chain.
        /// Example: A upgrades to B and B to C. Visiting A creates {A, B} for both. Visiting B
        /// creates {B, C}, merges A's group into it to give {A, B, C}, and points all three at that
        /// set. Visiting them in the other order ends with the same set.
        /// </summary>
        public void InitEntityDefinitionUpgradeMapping()
        {
            foreach (var ed in entityDefinitions)
            {
                var edKey = ed.Key;
                var edValue = ed.Value;

                if (edValue.GetComponent(out Components.BuildingUpgradeComponent upgrade))
                {
                    var upgradedTo = upgrade.upgradeToEntityDef;
                    // ownSet is the group this definition already joined, for example as another
                    // definition's upgrade target.
                    upgradeTypes.TryGetValue(edKey, out var ownSet);

                    if (upgradeTypes.TryGetValue(upgradedTo, out var hashSet))
                    {
                        hashSet.Add(ed.Key);
                    }
                    else
                    {
                        hashSet = new HashSet<int>();
                        hashSet.Add(ed.Key);
                        hashSet.Add(upgradedTo);
                        upgradeTypes[upgradedTo] = hashSet;
                    }

                    // Merges the two groups and points every member of the old group at the merged
                    // set, so each chain keeps one shared set.
                    if (ownSet != null && ownSet != hashSet)
                    {
                        hashSet.UnionWith(ownSet);
                        foreach (var member in ownSet)
                            upgradeTypes[member] = hashSet;
                    }

                    upgradeTypes[edKey] = hashSet;
                }
            }
        }

        /// <summary>
        /// Equal IDs count as the same group even without any upgrade link.
        /// </summary>
        public bool CheckEntityDefsForSameTypegroup(int entityDef1, int entityDef2)
        {
            if (entityDef1 == entityDef2) return true;

            return upgradeTypes.TryGetValue(entityDef1, out var hashSet) && hashSet.Contains(entityDef2);
        }

        private async Task CopyAllResources()
        {
            await Task.Yield();
        }

        /// <summary>
        /// Leaves out key 0, so water is listed once per slot type.
        /// </summary>
        private void CreateSlotTypeToResourcesMapping()
        {
            resourcesBySlotType = new Dictionary<Assets.ZoneAsset.MetaData.ResourceSlot.ResourceSlotType, List<IngameResource>>();
            resourceID2ResourceSlotEntityDefinition = new Dictionary<int, int>();

            var resources = resourcesLUT.Where(kv => kv.Key != 0).Select(kv => kv.Value).ToList();
            for (int i = 0, iC = resources.Count; i < iC; i++)
            {
                var resource = resources[i];
                if (!resourcesBySlotType.TryGetValue(resource.slotType, out var list))
                {
                    resourcesBySlotType[resource.slotType] = list = new List<IngameResource>();
                }

                list.Add(resource);
            }

            var settings = GetSettings();
            for (int i = 0, iC = settings.resourceSlots.resourceSlots.Count; i < iC; i++)
            {
                var slotMapper = settings.resourceSlots.resourceSlots[i];
                // Uses the indexer, so a later entry for the same resource wins.
                resourceID2ResourceSlotEntityDefinition[slotMapper.resource] = slotMapper.resourceSlot;
            }
        }

        private async Task CopyAllProfessions()
        {
            await Task.Yield();
        }

        /// <summary>
        /// Copies the hash sets into lists. List order is whatever order the sets enumerate in, not
        /// load order.
        /// </summary>
        private async Task SetupBuildings(
            HashSet<int> buildingsAllHashed, HashSet<int> buildingCategoriesHashed,
            Dictionary<int, HashSet<int>> buildingsByCategoryHashed)
        {
            buildingsAll = new List<int>(buildingsAllHashed);
            buildingCategories = new List<int>(buildingCategoriesHashed);
            buildingsByCategory = new Dictionary<int, List<int>>();

            foreach (var group in buildingsByCategoryHashed)
            {
                buildingsByCategory[group.Key] = new List<int>(group.Value);
            }

            await Task.Yield();
        }

        /// <summary>
        /// Two sizes with 3 and 2 zones give zonePaths of length 5 and start indices 0 and 3. The
        /// zone at global index 4 is local index 1 of the second size.
        /// </summary>
        private async Task SetupZonePaths(Dictionary<int, string>[] zones,
            Dictionary<int, HashSet<int>> zoneIdsPerSize)
        {
            int maxZoneIndex = 0;
            foreach (ZoneSize zoneSize in Enum.GetValues(typeof(ZoneSize)))
            {
                maxZoneIndex = maxZoneIndex + zones[(int)zoneSize].Count;
            }

            zonePaths = new string[maxZoneIndex];
            zonePathsLUT = new Dictionary<int, int>(maxZoneIndex);
            zoneCountPerSize = new int[Enum.GetValues(typeof(ZoneSize)).Length];
            zoneStartIndices = new int[Enum.GetValues(typeof(ZoneSize)).Length];
            nonDeprecatedZoneIDs =
                new List<int>[Enum.GetValues(typeof(ZoneSize)).Length];

            var currStartIndex = 0;
            foreach (ZoneSize zoneSize in Enum.GetValues(typeof(ZoneSize)))
            {
                zoneCountPerSize[(int)zoneSize] = zoneIdsPerSize[(int)zoneSize].Count;
                zoneStartIndices[(int)zoneSize] = currStartIndex;
                currStartIndex = currStartIndex + zoneIdsPerSize[(int)zoneSize].Count;
            }

            var zoneIndex = 0;

            foreach (ZoneSize zoneSize in Enum.GetValues(typeof(ZoneSize)))
            {
                List<int> nonDeprecatedList = nonDeprecatedZoneIDs[(int)zoneSize] = new List<int>();

                foreach (var zone in zones[(int)zoneSize])
                {
                    zonePaths[zoneIndex] = zone.Value;
                    // Add throws if the same zone ID appears under two sizes.
                    zonePathsLUT.Add(zone.Key, zoneIndex);

                    // Deprecated zones keep their place in zonePaths and zonePathsLUT but are left
                    // out of this list, which stores size-local indices.
                    if (!zone.Value.EndsWith("_depr.zone"))
                        nonDeprecatedList.Add(zoneIndex - zoneStartIndices[(int)zoneSize]);

                    zoneIndex++;
                }
            }

            await Task.Yield();
        }

        /// <summary>
        /// Flattens the stamp paths into an array plus an ID-to-index table, in dictionary
        /// enumeration order.
        /// </summary>
        private async Task SetupTerrainStampPaths(Dictionary<int, string> terrainStamps)
        {
            terrainStampPaths = new string[terrainStamps.Count];
            terrainStampPathsLUT = new Dictionary<int, int>(terrainStamps.Count);

            var stampIndex = 0;
            foreach (var terrainStamp in terrainStamps)
            {
                terrainStampPaths[stampIndex] = terrainStamp.Value;
                terrainStampPathsLUT.Add(terrainStamp.Key, stampIndex);

                stampIndex++;
            }

            await Task.Yield();
        }

        /// <summary>
        /// Converts each settler set to a list and keeps the enum-indexed slots.
        /// </summary>
        private async Task SetupSettlerDefIDs(HashSet<int>[] settlerDefinitionIDsHashed)
        {
            settlerDefinitionIDs = new List<int>[settlerDefinitionIDsHashed.Length];

            for (var i = 0; i < settlerDefinitionIDsHashed.Length; i++)
            {
                settlerDefinitionIDs[i] = new List<int>(settlerDefinitionIDsHashed[i]);
            }

            await Task.Yield();
        }

        private async Task SetupUnitDefIDs(HashSet<int> unitDefinitionIDsHashed)
        {
            unitDefinitionIDs = new List<int>(unitDefinitionIDsHashed);
            await Task.Yield();
        }

        private async Task SetupResourceDefIDs(HashSet<int>[] resourceDefinitionIDsHashed)
        {
            worldResourceEntityDefinitionsIDs =
                new List<int>[resourceDefinitionIDsHashed.Length];

            for (var i = 0; i < resourceDefinitionIDsHashed.Length; i++)
            {
                worldResourceEntityDefinitionsIDs[i] = new List<int>(resourceDefinitionIDsHashed[i]);
            }

            await Task.Yield();
        }

        /// <summary>
        /// Prefills a list for every Specialization value, then files each technology under its
        /// specialization. Each one also goes into exactly one of the building, seed or entity
        /// lists; any other type is logged and stays only in its specialization list.
        /// </summary>
        private async Task SetupTechnologies(Dictionary<int, TechnologyBase> technologyLUT)
        {
            technologies = new Dictionary<int, List<TechnologyBase>>();
            buildingDefinitionIDtoTechnology = new Dictionary<int, int>();
            foreach (Components.ZoneSpecializationComponent.Specialization specializations in Enum.GetValues(
                typeof(Components.ZoneSpecializationComponent.Specialization)))
            {
                technologies[(int)specializations] = new List<TechnologyBase>();
            }

            foreach (var technologies in technologyLUT)
            {
                // Throws KeyNotFoundException if a technology's specialization is not a defined
                // enum value.
                this.technologies[(int)technologies.Value.specializationAmount.specialization].Add(technologies.Value);
                if (technologies.Value is TechnologyBuilding tb)
                {
                    // A later technology for the same building replaces the mapping.
                    buildingDefinitionIDtoTechnology[tb.building] = tb.technologyID;
                    buildingTechnologies.Add(tb);
                }
                else
                {
                    if (technologies.Value is TechnologySeed tse)
                    {
                        seedTechnologies.Add(tse);
                    }
                    else
                    {
                        if (technologies.Value is TechnologyEntity te)
                        {
                            entityTechnologies.Add(te);
                        }
                        else
                        {
                            Logger.Error("ERROR: Technology Type no implemented: " + technologies.Value.GetType());
                        }
                    }
                }
            }

            await Task.Yield();
        }

        /// <summary>
        /// Removes all fallback sprite assets, including the atlases added during initialization.
        /// </summary>
        public void OnQuit()
        {
            TMP_Settings.defaultSpriteAsset.fallbackSpriteAssets.Clear();
        }
        
        public void OnExitSession()
        {
        }

        /// <summary>
        /// Splits at the last underscore: line_intro_tts gives (line_intro, tts). Without an
        /// underscore, the right part is the whole input, so callers comparing it to tts keep the
        /// untrimmed name.
        /// </summary>
        public static (string, string) TrimLastSegment(string input)
        {
            int lastIndex = input.LastIndexOf("_");

            if (lastIndex == -1)
            {
                return (string.Empty, input);
            }

            string leftPart = input.Substring(0, lastIndex);
            string rightPart = input.Substring(lastIndex + 1);
            return (leftPart, rightPart);
        }

        /// <summary>
        /// Counts underscores while scanning. With exactly six, it returns the text before the
        /// second-to-last underscore, so a_b_c_d_e_f_g gives a_b_c_d_e. Any other count returns the
        /// input unchanged.
        /// </summary>
        public static string RemoveLastTwoSegmentsIfSixUnderscores(string input)
        {
            int underscoreCount = 0;
            int secondLastIndex = -1;
            int lastIndex = -1;

            // The <= 6 bound ends the scan right after a seventh underscore is counted, which is
            // enough to know the count is not six.
            for (int i = 0; i < input.Length && underscoreCount <= 6; i++)
            {
                if (input[i] == '_')
                {
                    underscoreCount++;

                    secondLastIndex = lastIndex;
                    lastIndex = i;
                }
            }

            if (underscoreCount == 6)
            {
                return input.Substring(0, secondLastIndex);
            }

            return input;
        }

        /// <summary>
        /// Tries .mp3, then .ogg, and returns the first full path that exists, or null.
        /// </summary>
        private static string CheckMusicFileExists(string fileNameWithoutExtension)
        {
            foreach (string ext in musicFileExtensions)
            {
                var fileDir = fileNameWithoutExtension + ext;
                bool exists = File.Exists(fileDir);
                if (exists)
                {
                    return fileDir;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Half-open file range [start, end) for one mesh worker, passed as the work item's state.
        /// </summary>
        private struct ThreadState
        {
            public int start;
            public int end;
        }
    }
}

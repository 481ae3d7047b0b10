/*
 * Resolves a fixed set of profession asset keys to integer IDs and keeps a reverse table from each
 * ID to a short readable name for debug output. DEBUGONLY_MAPPINGS.Init calls Init after the
 * meshes, buildings and resources tables. Init sets each public static field through
 * Assets.StringToID.ToID and stores the field's name under that ID in Professions2String.
 * GetStringFromId reads the table back and returns an unknown-ID text for anything unregistered.
 * Before Init, all fields are 0 and the table is empty.
 */
using Service.Asset;
using System.Collections.Generic;

namespace Debugging
{
    /// <summary>
    /// Provides a mapping of profession IDs to their corresponding string names.
    /// </summary>
    public static class DEBUGONLY_Professions
    {
        /// <summary>
        /// ID-to-name table filled by Init. Indexer writes mean a repeated ID replaces the earlier
        /// name rather than throwing. Because the field is public, other code can change entries
        /// too.
        /// </summary>
        public static Dictionary<int, string> Professions2String = new Dictionary<int, string>();

        /// <summary>
        /// Each field is the ID resolved from the key whose last segment is the field name, and
        /// reads 0 until Init has assigned it.
        /// </summary>
        public static int apothecary;
        public static int cigarManufactorer;
        public static int distiller;
        public static int logistician;
        public static int mortician;
        public static int paperManufactorer;
        public static int pharmacist;
        public static int roaster;
        public static int soapmaker;
        public static int farmer;
        public static int fisher;
        public static int gatherer;
        public static int hunter;
        public static int Ammunitionmaker;
        public static int brickManufactorer;
        public static int concreteMixer;
        public static int metalCaster;
        public static int miner;
        public static int powdermaker;
        public static int charcoalBurner;
        public static int dyer;
        public static int electrician;
        public static int glazier;
        public static int Gluemixer;
        public static int tailor;
        public static int toolMaker;
        public static int vulcanizer;
        public static int weaver;
        public static int builder;
        public static int clayDigger;
        public static int forester;
        public static int gardener;
        public static int lumberjack;
        public static int none;
        public static int recycler;
        public static int salvager;
        public static int swampFarmer;
        public static int vehicleMechanic;
        public static int foodCollector;
        public static int scrapCollector;
        public static int woodCollector;
        public static int purifier;
        public static int waterCarrier;
        public static int wellkeeper;

        /// <summary>
        /// Assigns each field and then uses that value as the dictionary key, so the field must be
        /// set before its table entry is written. The table is not cleared first, so entries from
        /// an earlier run remain unless overwritten by the same ID.
        /// </summary>
        public static void Init(IAssetService assetService)
        {
            // Keys follow "profession_<category>_<name>" and only <name> is stored. For example,
            // "profession_community_apothecary" appears in debug output as "apothecary".
            apothecary = Assets.StringToID.ToID("profession_community_apothecary");
            Professions2String[apothecary] = "apothecary";

            cigarManufactorer = Assets.StringToID.ToID("profession_community_cigarManufactorer");
            Professions2String[cigarManufactorer] = "cigarManufactorer";

            distiller = Assets.StringToID.ToID("profession_community_distiller");
            Professions2String[distiller] = "distiller";

            logistician = Assets.StringToID.ToID("profession_community_logistician");
            Professions2String[logistician] = "logistician";

            mortician = Assets.StringToID.ToID("profession_community_mortician");
            Professions2String[mortician] = "mortician";

            paperManufactorer = Assets.StringToID.ToID("profession_community_paperManufactorer");
            Professions2String[paperManufactorer] = "paperManufactorer";

            pharmacist = Assets.StringToID.ToID("profession_community_pharmacist");
            Professions2String[pharmacist] = "pharmacist";

            roaster = Assets.StringToID.ToID("profession_community_roaster");
            Professions2String[roaster] = "roaster";

            soapmaker = Assets.StringToID.ToID("profession_community_soapmaker");
            Professions2String[soapmaker] = "soapmaker";

            farmer = Assets.StringToID.ToID("profession_food_farmer");
            Professions2String[farmer] = "farmer";

            fisher = Assets.StringToID.ToID("profession_food_fisher");
            Professions2String[fisher] = "fisher";

            gatherer = Assets.StringToID.ToID("profession_food_gatherer");
            Professions2String[gatherer] = "gatherer";

            hunter = Assets.StringToID.ToID("profession_food_hunter");
            Professions2String[hunter] = "hunter";

            // Casing of the stored name follows the key exactly, so this entry and Gluemixer below
            // start with a capital while most profession names do not.
            Ammunitionmaker = Assets.StringToID.ToID("profession_industry_Ammunitionmaker");
            Professions2String[Ammunitionmaker] = "Ammunitionmaker";

            brickManufactorer = Assets.StringToID.ToID("profession_industry_brickManufactorer");
            Professions2String[brickManufactorer] = "brickManufactorer";

            concreteMixer = Assets.StringToID.ToID("profession_industry_concreteMixer");
            Professions2String[concreteMixer] = "concreteMixer";

            metalCaster = Assets.StringToID.ToID("profession_industry_metalCaster");
            Professions2String[metalCaster] = "metalCaster";

            miner = Assets.StringToID.ToID("profession_industry_miner");
            Professions2String[miner] = "miner";

            powdermaker = Assets.StringToID.ToID("profession_industry_powdermaker");
            Professions2String[powdermaker] = "powdermaker";

            charcoalBurner = Assets.StringToID.ToID("profession_production_charcoalBurner");
            Professions2String[charcoalBurner] = "charcoalBurner";

            dyer = Assets.StringToID.ToID("profession_production_dyer");
            Professions2String[dyer] = "dyer";

            electrician = Assets.StringToID.ToID("profession_production_electrician");
            Professions2String[electrician] = "electrician";

            glazier = Assets.StringToID.ToID("profession_production_glazier");
            Professions2String[glazier] = "glazier";

            Gluemixer = Assets.StringToID.ToID("profession_production_Gluemixer");
            Professions2String[Gluemixer] = "Gluemixer";

            tailor = Assets.StringToID.ToID("profession_production_tailor");
            Professions2String[tailor] = "tailor";

            toolMaker = Assets.StringToID.ToID("profession_production_toolMaker");
            Professions2String[toolMaker] = "toolMaker";

            vulcanizer = Assets.StringToID.ToID("profession_production_vulcanizer");
            Professions2String[vulcanizer] = "vulcanizer";

            weaver = Assets.StringToID.ToID("profession_production_weaver");
            Professions2String[weaver] = "weaver";

            builder = Assets.StringToID.ToID("profession_raw_builder");
            Professions2String[builder] = "builder";

            clayDigger = Assets.StringToID.ToID("profession_raw_clayDigger");
            Professions2String[clayDigger] = "clayDigger";

            forester = Assets.StringToID.ToID("profession_raw_forester");
            Professions2String[forester] = "forester";

            gardener = Assets.StringToID.ToID("profession_raw_gardener");
            Professions2String[gardener] = "gardener";

            lumberjack = Assets.StringToID.ToID("profession_raw_lumberjack");
            Professions2String[lumberjack] = "lumberjack";

            // A real registered entry whose stored name is the word "none". It is distinct from
            // the "Unknown-ID:" text that GetStringFromId returns for ids that were never
            // registered.
            none = Assets.StringToID.ToID("profession_raw_none");
            Professions2String[none] = "none";

            recycler = Assets.StringToID.ToID("profession_raw_recycler");
            Professions2String[recycler] = "recycler";

            salvager = Assets.StringToID.ToID("profession_raw_salvager");
            Professions2String[salvager] = "salvager";

            swampFarmer = Assets.StringToID.ToID("profession_raw_swampFarmer");
            Professions2String[swampFarmer] = "swampFarmer";

            vehicleMechanic = Assets.StringToID.ToID("profession_storage_vehicleMechanic");
            Professions2String[vehicleMechanic] = "vehicleMechanic";

            // Keys in this group use a capitalised "Task" category segment, unlike the lowercase
            // "building_task_" keys for buildings. The string is passed to ToID exactly as
            // written.
            foodCollector = Assets.StringToID.ToID("profession_Task_foodCollector");
            Professions2String[foodCollector] = "foodCollector";

            scrapCollector = Assets.StringToID.ToID("profession_Task_scrapCollector");
            Professions2String[scrapCollector] = "scrapCollector";

            woodCollector = Assets.StringToID.ToID("profession_Task_woodCollector");
            Professions2String[woodCollector] = "woodCollector";

            purifier = Assets.StringToID.ToID("profession_water_purifier");
            Professions2String[purifier] = "purifier";

            waterCarrier = Assets.StringToID.ToID("profession_water_waterCarrier");
            Professions2String[waterCarrier] = "waterCarrier";

            // Last pair. Afterwards, Professions2String has one entry per distinct ID returned by
            // the calls above.
            wellkeeper = Assets.StringToID.ToID("profession_water_wellkeeper");
            Professions2String[wellkeeper] = "wellkeeper";
        }


/// <summary>
/// Looks id up in Professions2String and returns the recorded name, or the fallback text when there
/// is no entry; an unknown id never throws.
/// </summary>
public static string GetStringFromId(int id)
        {
            if (Professions2String.TryGetValue(id, out var result))
            {
                return result;
            }
            // Example: with no entry for 7, GetStringFromId(7) returns "Unknown-ID:7". The same
            // happens for every id when Init has not run.
            return "Unknown-ID:" + id;
        }
    }
}

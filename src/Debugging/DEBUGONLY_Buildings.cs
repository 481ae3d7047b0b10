/*
 * Resolves a fixed set of building asset keys to integer IDs and keeps a reverse table, so debug
 * output can show a readable name for an ID. DEBUGONLY_MAPPINGS.Init calls Init alongside the
 * other mapping classes. Init fills each public static field through Assets.StringToID.ToID and
 * records the field's name under that ID in Buildings2String. GetStringFromId reads that table
 * back, and DebugBuildingsList uses it to turn a list of IDs into names. Until Init has run, every
 * field is 0 and every lookup falls back to the unknown-ID text.
 */
using Service.Asset;
using System.Collections.Generic;

namespace Debugging
{
    /// <summary>
    /// Provides a static mapping of building IDs to their corresponding string names.
    /// </summary>
    public static class DEBUGONLY_Buildings
    {
        /// <summary>
        /// Reverse table from resolved ID to short name, filled by Init and read by
        /// GetStringFromId. Writes go through the indexer, so if ToID returns the same ID for two
        /// keys, the later entry replaces the earlier one instead of throwing. A second Init run
        /// likewise writes over existing keys rather than failing. The field is public and mutable,
        /// so other code can also add or change entries.
        /// </summary>
        public static Dictionary<int, string> Buildings2String = new Dictionary<int, string>();
        /// <summary>
        /// Each field holds the ID that Init resolved for the key ending in the field's own name.
        /// It stays at the int default of 0 until Init assigns it, so comparing against these
        /// fields before Init matches only an ID of 0.
        /// </summary>
        public static int CigarManufacture;
        public static int Crematorium;
        public static int Distillery;
        public static int graveyard;
        public static int Hospital;
        public static int Market;
        public static int PaperManufactory;
        public static int Pharmacy;
        public static int Roastery;
        public static int SoapMaker;
        public static int Statue;
        /// <summary>
        /// Field order matches the order of assignments in Init, grouped by the category segment of
        /// each key.
        /// </summary>
        public static int Acre;
        public static int Acre02;
        public static int Aquafarm;
        public static int Fishery;
        public static int GatheringHut;
        public static int HuntingLodge;
        public static int Towncenter;
        public static int Towncenter02;
        public static int HouseEcology;
        public static int HouseEcology02;
        public static int HouseEcology03;
        public static int HouseEconomy;
        public static int HouseEconomy02;
        public static int HouseEconomy03;
        public static int HouseSociety;
        public static int HouseSociety02;
        public static int HouseSociety03;
        public static int AmmunitionFactory;
        public static int ConcreteFactory;
        public static int CopperCaster;
        public static int IronCaster;
        public static int LeadCaster;
        public static int Powdermaker;
        public static int Refinery;
        public static int Steelworks;
        public static int CementMine;
        public static int Claypit;
        public static int CopperMine;
        public static int IodineMine;
        public static int IronMine;
        public static int LeadMine;
        public static int BrickKiln;
        public static int Coalmaker;
        public static int Coalmaker02;
        public static int Dyer;
        public static int Electrician;
        public static int Glazier;
        public static int GlueMixer;
        public static int Tailor;
        public static int Tailor02;
        public static int Toolmaker;
        public static int Toolmaker02;
        public static int Vulcanizer;
        public static int Weaver;
        public static int Greenhouse;
        public static int Plantation;
        public static int Plantation02;
        public static int Recycler;
        public static int ScrapCollector;
        public static int Scrapyard;
        public static int SwampFarm;
        public static int TreeNursery;
        public static int WoodCuttingLodge;
        public static int WoodCuttingLodge02;
        public static int FoodDepot;
        public static int FoodDepot02;
        public static int LandingStage;
        public static int MaterialDepot;
        public static int MaterialDepot02;
        public static int VehicleWorkshop;
        public static int WaterDepot;
        public static int WaterDepot02;
        public static int CutWood;
        public static int GatherFood;
        public static int GatherScrap;
        public static int Purifier;
        public static int RainCollector;
        public static int WaterCollectionPoint;
        public static int WaterCollectionPoint02;
        public static int Well;
        public static int Well02;

        /// <summary>
        /// Registers every building key in one pass. For each pair, the ID is assigned to the field
        /// first and then used as the dictionary key, so the field and its table entry agree once
        /// the pair has run. Nothing is cleared beforehand, so entries from an earlier run stay in
        /// the table unless the same ID is written again.
        /// </summary>
        public static void Init(IAssetService assetService)
        {
            // Pattern for every pair below: the key is "building_<category>_<name>" and the stored
            // string is only the <name> part. For example, "building_community_CigarManufacture"
            // is listed as "CigarManufacture", and the category is not visible in debug output.
            CigarManufacture = Assets.StringToID.ToID("building_community_CigarManufacture");
            Buildings2String[CigarManufacture] = "CigarManufacture";

            Crematorium = Assets.StringToID.ToID("building_community_Crematorium");
            Buildings2String[Crematorium] = "Crematorium";

            Distillery = Assets.StringToID.ToID("building_community_Distillery");
            Buildings2String[Distillery] = "Distillery";

            // Casing is copied from the key as written, so this entry shows lowercase "graveyard"
            // while its neighbours start with a capital.
            graveyard = Assets.StringToID.ToID("building_community_graveyard");
            Buildings2String[graveyard] = "graveyard";

            Hospital = Assets.StringToID.ToID("building_community_Hospital");
            Buildings2String[Hospital] = "Hospital";

            Market = Assets.StringToID.ToID("building_community_Market");
            Buildings2String[Market] = "Market";

            PaperManufactory = Assets.StringToID.ToID("building_community_PaperManufactory");
            Buildings2String[PaperManufactory] = "PaperManufactory";

            Pharmacy = Assets.StringToID.ToID("building_community_Pharmacy");
            Buildings2String[Pharmacy] = "Pharmacy";

            Roastery = Assets.StringToID.ToID("building_community_Roastery");
            Buildings2String[Roastery] = "Roastery";

            SoapMaker = Assets.StringToID.ToID("building_community_SoapMaker");
            Buildings2String[SoapMaker] = "SoapMaker";

            // The only key in the decoration category; the stored name "Statue" drops the category
            // like all the others.
            Statue = Assets.StringToID.ToID("building_decoration_Statue");
            Buildings2String[Statue] = "Statue";

            Acre = Assets.StringToID.ToID("building_food_Acre");
            Buildings2String[Acre] = "Acre";

            // Numbered variants keep their suffix in the stored name. An ID resolved from
            // "building_food_Acre02" prints as "Acre02" and can be told apart from "Acre", as long
            // as ToID gives the two keys different IDs.
            Acre02 = Assets.StringToID.ToID("building_food_Acre02");
            Buildings2String[Acre02] = "Acre02";

            Aquafarm = Assets.StringToID.ToID("building_food_Aquafarm");
            Buildings2String[Aquafarm] = "Aquafarm";

            Fishery = Assets.StringToID.ToID("building_food_Fishery");
            Buildings2String[Fishery] = "Fishery";

            GatheringHut = Assets.StringToID.ToID("building_food_GatheringHut");
            Buildings2String[GatheringHut] = "GatheringHut";

            HuntingLodge = Assets.StringToID.ToID("building_food_HuntingLodge");
            Buildings2String[HuntingLodge] = "HuntingLodge";

            // Generic-category keys; Towncenter and Towncenter02 follow the same suffix rule as
            // the numbered variants above.
            Towncenter = Assets.StringToID.ToID("building_generic_Towncenter");
            Buildings2String[Towncenter] = "Towncenter";

            Towncenter02 = Assets.StringToID.ToID("building_generic_Towncenter02");
            Buildings2String[Towncenter02] = "Towncenter02";

            // Housing keys come in three numbered levels per name (no suffix, 02, 03), and each
            // level is registered as its own entry.
            HouseEcology = Assets.StringToID.ToID("building_housing_HouseEcology");
            Buildings2String[HouseEcology] = "HouseEcology";

            HouseEcology02 = Assets.StringToID.ToID("building_housing_HouseEcology02");
            Buildings2String[HouseEcology02] = "HouseEcology02";

            HouseEcology03 = Assets.StringToID.ToID("building_housing_HouseEcology03");
            Buildings2String[HouseEcology03] = "HouseEcology03";

            HouseEconomy = Assets.StringToID.ToID("building_housing_HouseEconomy");
            Buildings2String[HouseEconomy] = "HouseEconomy";

            HouseEconomy02 = Assets.StringToID.ToID("building_housing_HouseEconomy02");
            Buildings2String[HouseEconomy02] = "HouseEconomy02";

            HouseEconomy03 = Assets.StringToID.ToID("building_housing_HouseEconomy03");
            Buildings2String[HouseEconomy03] = "HouseEconomy03";

            HouseSociety = Assets.StringToID.ToID("building_housing_HouseSociety");
            Buildings2String[HouseSociety] = "HouseSociety";

            HouseSociety02 = Assets.StringToID.ToID("building_housing_HouseSociety02");
            Buildings2String[HouseSociety02] = "HouseSociety02";

            HouseSociety03 = Assets.StringToID.ToID("building_housing_HouseSociety03");
            Buildings2String[HouseSociety03] = "HouseSociety03";

            // Industry-category keys; the category word appears only in the key string, never in
            // the stored name.
            AmmunitionFactory = Assets.StringToID.ToID("building_industry_AmmunitionFactory");
            Buildings2String[AmmunitionFactory] = "AmmunitionFactory";

            ConcreteFactory = Assets.StringToID.ToID("building_industry_ConcreteFactory");
            Buildings2String[ConcreteFactory] = "ConcreteFactory";

            CopperCaster = Assets.StringToID.ToID("building_industry_CopperCaster");
            Buildings2String[CopperCaster] = "CopperCaster";

            IronCaster = Assets.StringToID.ToID("building_industry_IronCaster");
            Buildings2String[IronCaster] = "IronCaster";

            LeadCaster = Assets.StringToID.ToID("building_industry_LeadCaster");
            Buildings2String[LeadCaster] = "LeadCaster";

            Powdermaker = Assets.StringToID.ToID("building_industry_Powdermaker");
            Buildings2String[Powdermaker] = "Powdermaker";

            Refinery = Assets.StringToID.ToID("building_industry_Refinery");
            Buildings2String[Refinery] = "Refinery";

            Steelworks = Assets.StringToID.ToID("building_industry_Steelworks");
            Buildings2String[Steelworks] = "Steelworks";

            // Mine-category keys. A debug list containing the ID from "building_mine_IronMine"
            // will show just "IronMine".
            CementMine = Assets.StringToID.ToID("building_mine_CementMine");
            Buildings2String[CementMine] = "CementMine";

            Claypit = Assets.StringToID.ToID("building_mine_Claypit");
            Buildings2String[Claypit] = "Claypit";

            CopperMine = Assets.StringToID.ToID("building_mine_CopperMine");
            Buildings2String[CopperMine] = "CopperMine";

            IodineMine = Assets.StringToID.ToID("building_mine_IodineMine");
            Buildings2String[IodineMine] = "IodineMine";

            IronMine = Assets.StringToID.ToID("building_mine_IronMine");
            Buildings2String[IronMine] = "IronMine";

            LeadMine = Assets.StringToID.ToID("building_mine_LeadMine");
            Buildings2String[LeadMine] = "LeadMine";

            // Production-category keys, including the numbered Coalmaker02, Tailor02 and
            // Toolmaker02 variants, each registered under its own key.
            BrickKiln = Assets.StringToID.ToID("building_production_BrickKiln");
            Buildings2String[BrickKiln] = "BrickKiln";

            Coalmaker = Assets.StringToID.ToID("building_production_Coalmaker");
            Buildings2String[Coalmaker] = "Coalmaker";

            Coalmaker02 = Assets.StringToID.ToID("building_production_Coalmaker02");
            Buildings2String[Coalmaker02] = "Coalmaker02";

            Dyer = Assets.StringToID.ToID("building_production_Dyer");
            Buildings2String[Dyer] = "Dyer";

            Electrician = Assets.StringToID.ToID("building_production_Electrician");
            Buildings2String[Electrician] = "Electrician";

            Glazier = Assets.StringToID.ToID("building_production_Glazier");
            Buildings2String[Glazier] = "Glazier";

            GlueMixer = Assets.StringToID.ToID("building_production_GlueMixer");
            Buildings2String[GlueMixer] = "GlueMixer";

            Tailor = Assets.StringToID.ToID("building_production_Tailor");
            Buildings2String[Tailor] = "Tailor";

            Tailor02 = Assets.StringToID.ToID("building_production_Tailor02");
            Buildings2String[Tailor02] = "Tailor02";

            Toolmaker = Assets.StringToID.ToID("building_production_Toolmaker");
            Buildings2String[Toolmaker] = "Toolmaker";

            Toolmaker02 = Assets.StringToID.ToID("building_production_Toolmaker02");
            Buildings2String[Toolmaker02] = "Toolmaker02";

            Vulcanizer = Assets.StringToID.ToID("building_production_Vulcanizer");
            Buildings2String[Vulcanizer] = "Vulcanizer";

            Weaver = Assets.StringToID.ToID("building_production_Weaver");
            Buildings2String[Weaver] = "Weaver";

            // Raw-category keys; Plantation02 and WoodCuttingLodge02 are separate entries from
            // their unsuffixed names.
            Greenhouse = Assets.StringToID.ToID("building_raw_Greenhouse");
            Buildings2String[Greenhouse] = "Greenhouse";

            Plantation = Assets.StringToID.ToID("building_raw_Plantation");
            Buildings2String[Plantation] = "Plantation";

            Plantation02 = Assets.StringToID.ToID("building_raw_Plantation02");
            Buildings2String[Plantation02] = "Plantation02";

            Recycler = Assets.StringToID.ToID("building_raw_Recycler");
            Buildings2String[Recycler] = "Recycler";

            ScrapCollector = Assets.StringToID.ToID("building_raw_ScrapCollector");
            Buildings2String[ScrapCollector] = "ScrapCollector";

            Scrapyard = Assets.StringToID.ToID("building_raw_Scrapyard");
            Buildings2String[Scrapyard] = "Scrapyard";

            SwampFarm = Assets.StringToID.ToID("building_raw_SwampFarm");
            Buildings2String[SwampFarm] = "SwampFarm";

            TreeNursery = Assets.StringToID.ToID("building_raw_TreeNursery");
            Buildings2String[TreeNursery] = "TreeNursery";

            WoodCuttingLodge = Assets.StringToID.ToID("building_raw_WoodCuttingLodge");
            Buildings2String[WoodCuttingLodge] = "WoodCuttingLodge";

            WoodCuttingLodge02 = Assets.StringToID.ToID("building_raw_WoodCuttingLodge02");
            Buildings2String[WoodCuttingLodge02] = "WoodCuttingLodge02";

            // Storage-category keys; the FoodDepot, MaterialDepot and WaterDepot names each have
            // an 02 variant registered separately.
            FoodDepot = Assets.StringToID.ToID("building_storage_FoodDepot");
            Buildings2String[FoodDepot] = "FoodDepot";

            FoodDepot02 = Assets.StringToID.ToID("building_storage_FoodDepot02");
            Buildings2String[FoodDepot02] = "FoodDepot02";

            LandingStage = Assets.StringToID.ToID("building_storage_LandingStage");
            Buildings2String[LandingStage] = "LandingStage";

            MaterialDepot = Assets.StringToID.ToID("building_storage_MaterialDepot");
            Buildings2String[MaterialDepot] = "MaterialDepot";

            MaterialDepot02 = Assets.StringToID.ToID("building_storage_MaterialDepot02");
            Buildings2String[MaterialDepot02] = "MaterialDepot02";

            VehicleWorkshop = Assets.StringToID.ToID("building_storage_VehicleWorkshop");
            Buildings2String[VehicleWorkshop] = "VehicleWorkshop";

            WaterDepot = Assets.StringToID.ToID("building_storage_WaterDepot");
            Buildings2String[WaterDepot] = "WaterDepot";

            WaterDepot02 = Assets.StringToID.ToID("building_storage_WaterDepot02");
            Buildings2String[WaterDepot02] = "WaterDepot02";

            // Task-category keys use the same "building_" prefix as the rest, so their IDs share
            // this table and GetStringFromId resolves them like any other building.
            CutWood = Assets.StringToID.ToID("building_task_CutWood");
            Buildings2String[CutWood] = "CutWood";

            GatherFood = Assets.StringToID.ToID("building_task_GatherFood");
            Buildings2String[GatherFood] = "GatherFood";

            GatherScrap = Assets.StringToID.ToID("building_task_GatherScrap");
            Buildings2String[GatherScrap] = "GatherScrap";

            // Water-category keys close the list; WaterCollectionPoint and Well each have an 02
            // variant.
            Purifier = Assets.StringToID.ToID("building_water_Purifier");
            Buildings2String[Purifier] = "Purifier";

            RainCollector = Assets.StringToID.ToID("building_water_RainCollector");
            Buildings2String[RainCollector] = "RainCollector";

            WaterCollectionPoint = Assets.StringToID.ToID("building_water_WaterCollectionPoint");
            Buildings2String[WaterCollectionPoint] = "WaterCollectionPoint";

            WaterCollectionPoint02 = Assets.StringToID.ToID("building_water_WaterCollectionPoint02");
            Buildings2String[WaterCollectionPoint02] = "WaterCollectionPoint02";

            Well = Assets.StringToID.ToID("building_water_Well");
            Buildings2String[Well] = "Well";

            Well02 = Assets.StringToID.ToID("building_water_Well02");
            // Last pair. After it runs, Buildings2String holds one entry per distinct ID produced
            // by the calls above.
            Buildings2String[Well02] = "Well02";
        }


/// <summary>
/// Returns the name Init recorded for id, or a fallback string containing the number when id is not
/// in the table. Callers such as DebugBuildingsList therefore always get a string to display rather
/// than an exception.
/// </summary>
public static string GetStringFromId(int id)
        {
            // TryGetValue does a single lookup and reports a miss through its return value, so an
            // unregistered id never raises KeyNotFoundException.
            if (Buildings2String.TryGetValue(id, out var result))
            {
                return result;
            }
            // Unregistered ids end up here, and so does every id before Init has run. For example,
            // GetStringFromId(42) with no entry for 42 returns "Unknown-ID:42".
            return "Unknown-ID:" + id;
        }
    }
}

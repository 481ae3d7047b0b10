/*
 * Resolves a fixed set of resource asset keys to integer IDs and keeps a reverse table from each
 * ID to a short name. DEBUGONLY_MAPPINGS.Init calls Init, which sets each public static field
 * through Assets.StringToID.ToID and records the field's name in Resources2String under that ID.
 * GetStringFromId reads the table back, and DebugResourceList calls it for each ID in its input
 * list. Before Init, every field is 0 and every lookup yields the unknown-ID text.
 */
using Service.Asset;
using System.Collections.Generic;


namespace Debugging
{
    /// <summary>
    /// Provides a static mapping of resource IDs to their corresponding string names.
    /// </summary>
    public static class DEBUGONLY_Resources
    {
        /// <summary>
        /// ID-to-name table filled by Init. Indexer writes let a repeated ID replace an earlier
        /// name instead of throwing, and the public field can be changed by other code.
        /// </summary>
        public static Dictionary<int, string> Resources2String = new Dictionary<int, string>();

        /// <summary>
        /// Each field holds the ID resolved from the key ending in its own name, and is 0 until
        /// Init runs.
        /// </summary>
        public static int food;
        public static int axe;
        public static int blowTorch;
        public static int dummy01;
        public static int dummy02;
        public static int dummy03;
        public static int fuel;
        public static int generator;
        public static int ladder;
        public static int lockpicks;
        public static int planks;
        public static int questPills;
        public static int rope;
        public static int sledgehammer;
        public static int brick;
        public static int carbonMask;
        public static int cloth;
        public static int coal;
        public static int copper;
        public static int decontaminationKit;
        public static int glas;
        public static int iodine;
        public static int iron;
        public static int ironTool;
        public static int lead;
        public static int leadVest;
        public static int plastic;
        public static int rubber;
        public static int rubberGloves;
        public static int tool;
        public static int vaccine;
        public static int caoutchouc;
        public static int cement;
        public static int clay;
        public static int copperOre;
        public static int fiber;
        public static int herbs;
        public static int ironOre;
        public static int leadOre;
        public static int sand;
        public static int scrap;
        public static int wood;
        public static int adult;
        public static int child;
        public static int corpse;
        public static int water;

        /// <summary>
        /// Each pair assigns the field first and then uses it as the table key. The table is not
        /// cleared, so a later Init run writes over matching IDs and leaves other entries in place.
        /// </summary>
        public static void Init(IAssetService assetService)
        {
            // Keys follow "resource_<category>_<name>" and only <name> is stored. Here the
            // category and name happen to match, so "resource_food_food" is shown as "food".
            food = Assets.StringToID.ToID("resource_food_food");
            Resources2String[food] = "food";

            axe = Assets.StringToID.ToID("resource_item_axe");
            Resources2String[axe] = "axe";

            blowTorch = Assets.StringToID.ToID("resource_item_blowTorch");
            Resources2String[blowTorch] = "blowTorch";

            // The three numbered dummy entries are registered exactly like the rest and show as
            // "dummy01" to "dummy03".
            dummy01 = Assets.StringToID.ToID("resource_item_dummy01");
            Resources2String[dummy01] = "dummy01";

            dummy02 = Assets.StringToID.ToID("resource_item_dummy02");
            Resources2String[dummy02] = "dummy02";

            dummy03 = Assets.StringToID.ToID("resource_item_dummy03");
            Resources2String[dummy03] = "dummy03";

            fuel = Assets.StringToID.ToID("resource_item_fuel");
            Resources2String[fuel] = "fuel";

            generator = Assets.StringToID.ToID("resource_item_generator");
            Resources2String[generator] = "generator";

            ladder = Assets.StringToID.ToID("resource_item_ladder");
            Resources2String[ladder] = "ladder";

            lockpicks = Assets.StringToID.ToID("resource_item_lockpicks");
            Resources2String[lockpicks] = "lockpicks";

            planks = Assets.StringToID.ToID("resource_item_planks");
            Resources2String[planks] = "planks";

            questPills = Assets.StringToID.ToID("resource_item_questPills");
            Resources2String[questPills] = "questPills";

            rope = Assets.StringToID.ToID("resource_item_rope");
            Resources2String[rope] = "rope";

            sledgehammer = Assets.StringToID.ToID("resource_item_sledgehammer");
            Resources2String[sledgehammer] = "sledgehammer";

            brick = Assets.StringToID.ToID("resource_processed_brick");
            Resources2String[brick] = "brick";

            carbonMask = Assets.StringToID.ToID("resource_processed_carbonMask");
            Resources2String[carbonMask] = "carbonMask";

            cloth = Assets.StringToID.ToID("resource_processed_cloth");
            Resources2String[cloth] = "cloth";

            coal = Assets.StringToID.ToID("resource_processed_coal");
            Resources2String[coal] = "coal";

            copper = Assets.StringToID.ToID("resource_processed_copper");
            Resources2String[copper] = "copper";

            decontaminationKit = Assets.StringToID.ToID("resource_processed_decontaminationKit");
            Resources2String[decontaminationKit] = "decontaminationKit";

            // The stored name is copied from the key, spelling included, so this ID prints as
            // "glas".
            glas = Assets.StringToID.ToID("resource_processed_glas");
            Resources2String[glas] = "glas";

            iodine = Assets.StringToID.ToID("resource_processed_iodine");
            Resources2String[iodine] = "iodine";

            iron = Assets.StringToID.ToID("resource_processed_iron");
            Resources2String[iron] = "iron";

            ironTool = Assets.StringToID.ToID("resource_processed_ironTool");
            Resources2String[ironTool] = "ironTool";

            lead = Assets.StringToID.ToID("resource_processed_lead");
            Resources2String[lead] = "lead";

            leadVest = Assets.StringToID.ToID("resource_processed_leadVest");
            Resources2String[leadVest] = "leadVest";

            plastic = Assets.StringToID.ToID("resource_processed_plastic");
            Resources2String[plastic] = "plastic";

            rubber = Assets.StringToID.ToID("resource_processed_rubber");
            Resources2String[rubber] = "rubber";

            rubberGloves = Assets.StringToID.ToID("resource_processed_rubberGloves");
            Resources2String[rubberGloves] = "rubberGloves";

            tool = Assets.StringToID.ToID("resource_processed_tool");
            Resources2String[tool] = "tool";

            vaccine = Assets.StringToID.ToID("resource_processed_vaccine");
            Resources2String[vaccine] = "vaccine";

            caoutchouc = Assets.StringToID.ToID("resource_raw_caoutchouc");
            Resources2String[caoutchouc] = "caoutchouc";

            cement = Assets.StringToID.ToID("resource_raw_cement");
            Resources2String[cement] = "cement";

            clay = Assets.StringToID.ToID("resource_raw_clay");
            Resources2String[clay] = "clay";

            copperOre = Assets.StringToID.ToID("resource_raw_copperOre");
            Resources2String[copperOre] = "copperOre";

            fiber = Assets.StringToID.ToID("resource_raw_fiber");
            Resources2String[fiber] = "fiber";

            herbs = Assets.StringToID.ToID("resource_raw_herbs");
            Resources2String[herbs] = "herbs";

            ironOre = Assets.StringToID.ToID("resource_raw_ironOre");
            Resources2String[ironOre] = "ironOre";

            leadOre = Assets.StringToID.ToID("resource_raw_leadOre");
            Resources2String[leadOre] = "leadOre";

            sand = Assets.StringToID.ToID("resource_raw_sand");
            Resources2String[sand] = "sand";

            scrap = Assets.StringToID.ToID("resource_raw_scrap");
            Resources2String[scrap] = "scrap";

            wood = Assets.StringToID.ToID("resource_raw_wood");
            Resources2String[wood] = "wood";

            // Settler-category keys share the same table as item and material keys, so a resource
            // list containing them shows "adult", "child" or "corpse" like any other resource.
            adult = Assets.StringToID.ToID("resource_settler_adult");
            Resources2String[adult] = "adult";

            child = Assets.StringToID.ToID("resource_settler_child");
            Resources2String[child] = "child";

            corpse = Assets.StringToID.ToID("resource_settler_corpse");
            Resources2String[corpse] = "corpse";

            // Last pair. Afterwards, Resources2String holds one entry per distinct ID returned
            // above.
            water = Assets.StringToID.ToID("resource_water_water");
            Resources2String[water] = "water";
        }


/// <summary>
/// Returns the name registered for id, or a fallback built from the number when the table has no
/// entry. DebugResourceList relies on this to always produce a display string.
/// </summary>
public static string GetStringFromId(int id)
        {
            if (Resources2String.TryGetValue(id, out var result))
            {
                return result;
            }
            // Example: GetStringFromId(15) with no entry for 15 returns "Unknown-ID:15".
            return "Unknown-ID:" + id;
        }
    }
}

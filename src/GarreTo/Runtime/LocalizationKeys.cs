/*
 * Declares a flat table of public int constants on LocalizationKeys, one per key, each named by an
 * underscore-joined path such as category_subject_suffix with a value fixed at compile time.
 * Nothing here runs or computes anything: callers read a constant through the type name, and the
 * C# compiler copies its value into the calling code, so an edited value reaches only the
 * assemblies that are rebuilt against it. Related keys share a name prefix, and many subjects come
 * as a set of name, nameplural, description and glossary keys. Members of one set are not always
 * declared next to each other, so search by the full prefix rather than relying on position.
 */
namespace GarreTo.Runtime
{
    public partial class LocalizationKeys {
        /// <summary>
        /// Every member is a const int, so it is implicitly static and must be read as
        /// LocalizationKeys.member, never through an instance. It can also serve as a switch case
        /// label or an attribute argument. The compiler does not check that values are distinct,
        /// but two members sharing a value could not both be case labels in one switch, because
        /// duplicate case values do not compile. Values cover the whole signed 32-bit range,
        /// including many negatives, so anything that stores or parses them needs a signed 32-bit
        /// slot.
        /// </summary>
        public const int ui_search = -2119077887;

        /// <summary>
        /// This short run of ui_ keys (search, statistics, produced, removed, consumed, stored,
        /// noStatistics, statistics_time) is declared ahead of every other family. The main ui_
        /// block starts much further down, after the soiltype_ keys, and later ui_ keys are
        /// scattered through the rest of the class, so a search for a ui_ key must cover the whole
        /// file.
        /// </summary>
        public const int ui_statistics = 718771750;

        public const int ui_produced = -1002472243;

        public const int ui_removed = 211527749;

        public const int ui_consumed = -1689376561;

        public const int ui_stored = -1884050026;

        public const int ui_noStatistics = 159283887;

        public const int ui_statistics_time = -847274082;

        /// <summary>
        /// buffTrigger_ keys come in pairs, one _name and one _description per subject. The order
        /// of the two suffixes is not consistent: decoration, housing, market and vaccine declare
        /// the description first, while polution, noise and campfire declare the name first. Treat
        /// each key only by its full identifier, never by its position. More buffTrigger_ pairs for
        /// coalBuilding, brickKiln, the casters and vulcanizer appear in the middle of the file,
        /// and bathhouse, park, pavillion, wishtree and BigStatue pairs appear near the end.
        /// </summary>
        public const int buffTrigger_decoration_description = 1884322927;

        public const int buffTrigger_decoration_name = -251650966;

        public const int buffTrigger_housing_description = 534578696;

        public const int buffTrigger_housing_name = -222096983;

        public const int buffTrigger_market_description = 1221183297;

        public const int buffTrigger_market_name = 1685525948;

        public const int buffTrigger_vaccine_description = -1298145256;

        public const int buffTrigger_vaccine_name = 1349194969;

        public const int buffTrigger_polution_name = -796817224;

        public const int buffTrigger_polution_description = 1425736755;

        public const int buffTrigger_noise_name = -880230562;

        public const int buffTrigger_noise_description = 182913631;

        /// <summary>
        /// The campfire pair here has a building counterpart, building_community_campfire_, which
        /// is declared near the end together with the other community decorations, not in the
        /// building_community_ block below.
        /// </summary>
        public const int buffTrigger_campfire_name = -1624399573;

        public const int buffTrigger_campfire_description = -100956826;

        /// <summary>
        /// building_ keys follow building_category_subject_suffix, where each subject normally has
        /// _description, _glossary, _name and _nameplural. In this opening block the keys are
        /// sorted by name text without regard to case, so the category-level keys
        /// (building_community_description, building_community_name) fall between subjects instead
        /// of at the top of the category. Community subjects added later (cigarmanufactory,
        /// graveyard, crematorium02, bathhouse, campfire, park, pavillion, wishtree, bigstatue) are
        /// declared far below this block.
        /// </summary>
        public const int building_community_crematorium_description = 1139039646;

        public const int building_community_crematorium_glossary = 1005055796;

        public const int building_community_crematorium_name = -736892263;

        public const int building_community_crematorium_nameplural = -855620973;

        /// <summary>
        /// A category-level key drops the subject segment and carries only _description or _name.
        /// It has no _glossary or _nameplural partner here, so code that builds a suffix set for a
        /// category gets only these two keys.
        /// </summary>
        public const int building_community_description = 560215391;

        public const int building_community_distillery_description = -441065379;

        public const int building_community_distillery_glossary = -406458563;

        public const int building_community_distillery_name = -799736356;

        public const int building_community_distillery_nameplural = -1460631354;

        public const int building_community_hospital_description = 1504528910;

        public const int building_community_hospital_glossary = -1928221716;

        public const int building_community_hospital_name = 895074509;

        public const int building_community_hospital_nameplural = 376753675;

        public const int building_community_market_description = -1081118696;

        public const int building_community_market_glossary = -165202862;

        public const int building_community_market_name = -747846567;

        public const int building_community_market_nameplural = -416003945;

        public const int building_community_name = -266671718;

        public const int building_community_papermanufactory_description = 1538870713;

        public const int building_community_papermanufactory_glossary = 34829505;

        public const int building_community_papermanufactory_name = -1191422918;

        public const int building_community_papermanufactory_nameplural = -1559209308;

        public const int building_community_pharmacy_description = -1619708723;

        public const int building_community_pharmacy_glossary = -1863861907;

        public const int building_community_pharmacy_name = 2086916814;

        public const int building_community_pharmacy_nameplural = 999624100;

        public const int building_community_roastery_description = -1231593551;

        public const int building_community_roastery_glossary = 1064380729;

        public const int building_community_roastery_name = 69561522;

        public const int building_community_roastery_nameplural = -1218244236;

        public const int building_community_soapmaker_description = 776502221;

        public const int building_community_soapmaker_glossary = 1314344749;

        public const int building_community_soapmaker_name = -918787256;

        public const int building_community_soapmaker_nameplural = -52852922;

        /// <summary>
        /// The crop category holds pumpkin, sunflower and wheat, each with the usual four suffixes,
        /// plus category-level building_crop_description and building_crop_name. The seed
        /// technologies further down (technology_seed_pumpkin_, technology_seed_sunflower_,
        /// technology_seed_wheat_ and others) form a separate family, and their names do not share
        /// this prefix.
        /// </summary>
        public const int building_crop_description = -633643532;

        public const int building_crop_name = 717492051;

        public const int building_crop_pumpkin_description = -193107983;

        public const int building_crop_pumpkin_glossary = 321578129;

        public const int building_crop_pumpkin_name = 483791408;

        public const int building_crop_pumpkin_nameplural = 612622330;

        public const int building_crop_sunflower_description = -1149690722;

        public const int building_crop_sunflower_glossary = 492644900;

        public const int building_crop_sunflower_name = 986979613;

        public const int building_crop_sunflower_nameplural = 621021215;

        public const int building_crop_wheat_description = 1058938108;

        public const int building_crop_wheat_glossary = -794877882;

        public const int building_crop_wheat_name = -1144280645;

        public const int building_crop_wheat_nameplural = -112807715;

        /// <summary>
        /// The decoration category here has only the statue subject. The numbered decoration
        /// subjects (bench01, birch01, flag01, flowerbed01 to 03, garden01, larch01, shrub01) are
        /// declared near the end of the class with the same four-suffix pattern.
        /// </summary>
        public const int building_decoration_description = -677737256;

        public const int building_decoration_name = 451426231;

        public const int building_decoration_statue_description = 874261983;

        public const int building_decoration_statue_glossary = -1952699853;

        public const int building_decoration_statue_name = -787803644;

        public const int building_decoration_statue_nameplural = -1928096866;

        /// <summary>
        /// building_dummy_poi_ is a full four-key set that follows the building_ pattern with dummy
        /// as its category segment. Use the identifiers exactly as declared.
        /// </summary>
        public const int building_dummy_poi_description = 1679350981;

        public const int building_dummy_poi_glossary = 1164279493;

        public const int building_dummy_poi_name = 618298848;

        public const int building_dummy_poi_nameplural = -1017802842;

        /// <summary>
        /// acre and acre02 are two separate subjects, each with its own four keys; the 02 is part
        /// of the subject segment, not a suffix on acre's keys. The same holds for every 02 and 03
        /// subject in the class, for example housesociety02, coalmaker02, tailor02 and toolmaker02.
        /// </summary>
        public const int building_food_acre_description = -997873128;

        public const int building_food_acre_glossary = -121909198;

        public const int building_food_acre_name = 1599970429;

        public const int building_food_acre_nameplural = -513612669;

        public const int building_food_acre02_description = -570207166;

        public const int building_food_acre02_glossary = -522634168;

        public const int building_food_acre02_name = -80226649;

        public const int building_food_acre02_nameplural = 1830651725;

        /// <summary>
        /// aquafarm's keys sort before building_food_description because the block is ordered by
        /// name text, which places a, d, f, g and h in that order within the food category.
        /// </summary>
        public const int building_food_aquafarm_description = -55513363;

        public const int building_food_aquafarm_glossary = 109543357;

        public const int building_food_aquafarm_name = 624616946;

        public const int building_food_aquafarm_nameplural = 291942772;

        public const int building_food_description = -694542734;

        /// <summary>
        /// The first three keys of this subject spell Fishery with a capital F, and the plural key
        /// below spells fishery in lower case. C# identifiers are case-sensitive, so each of the
        /// four must be written exactly as declared. technology_basic_building_food_fishery_
        /// further down uses lower case throughout.
        /// </summary>
        public const int building_food_Fishery_description = -794224233;

        public const int building_food_Fishery_glossary = -1723243589;

        public const int building_food_Fishery_name = -400105002;

        public const int building_food_fishery_nameplural = 2054743188;

        /// <summary>
        /// gatheringhut and huntinglodge complete the food category. huntinglodge also has a
        /// technology_ecology_building_food_huntinglodge_ pair and gatheringhut a
        /// technology_basic_building_food_gatheringhut_ pair, both declared in the technology
        /// blocks.
        /// </summary>
        public const int building_food_gatheringhut_description = -1257614319;

        public const int building_food_gatheringhut_glossary = 1365346777;

        public const int building_food_gatheringhut_name = 106064396;

        public const int building_food_gatheringhut_nameplural = -1404981402;

        public const int building_food_huntinglodge_description = -528317473;

        public const int building_food_huntinglodge_glossary = -1273642957;

        public const int building_food_huntinglodge_name = 1109862404;

        public const int building_food_huntinglodge_nameplural = -994055778;

        public const int building_food_name = 785226611;

        /// <summary>
        /// The generic category holds towncenter and tradingpost. towncenter02 is a separate
        /// subject declared much later, and technology_society_building_generic_towncenter02_
        /// refers to that later subject.
        /// </summary>
        public const int building_generic_description = -1643036207;

        public const int building_generic_name = 1463640758;

        public const int building_generic_towncenter_description = 749822543;

        public const int building_generic_towncenter_glossary = 1735185123;

        public const int building_generic_towncenter_name = -207075826;

        public const int building_generic_towncenter_nameplural = -1140616048;

        public const int building_generic_tradingpost_description = -736888619;

        public const int building_generic_tradingpost_glossary = -16273123;

        public const int building_generic_tradingpost_name = -248596422;

        public const int building_generic_tradingpost_nameplural = 581805440;

        /// <summary>
        /// The housing block here covers only housesociety and housesociety02. houseecology,
        /// houseeconomy and their 02 and 03 variants, together with housesociety03, are declared in
        /// later blocks. Search for building_housing_ across the whole file before adding a housing
        /// key.
        /// </summary>
        public const int building_housing_description = -1344671423;

        public const int building_housing_housesociety_description = 1951033812;

        public const int building_housing_housesociety_glossary = 733943950;

        public const int building_housing_housesociety_name = 576965781;

        public const int building_housing_housesociety_nameplural = 2099160459;

        public const int building_housing_housesociety02_description = -1755948106;

        public const int building_housing_housesociety02_glossary = 1913255788;

        public const int building_housing_housesociety02_name = -723611657;

        public const int building_housing_housesociety02_nameplural = 1303869709;

        public const int building_housing_name = 1687182620;

        /// <summary>
        /// The industry category in this sorted block covers ammunitionfactory, concretefactory,
        /// coppercaster, ironcaster, leadcaster, powdermaker, refinery and steelworks. Their
        /// technology keys use technology_economy_building_industry_ with the same subject
        /// segments, and the matching profession keys use several different category segments
        /// (industry, processed).
        /// </summary>
        public const int building_industry_ammunitionfactory_description = -37358596;

        public const int building_industry_ammunitionfactory_glossary = -1794003498;

        public const int building_industry_ammunitionfactory_name = 1240160059;

        public const int building_industry_ammunitionfactory_nameplural = -1317619075;

        public const int building_industry_concretefactory_description = -991302676;

        public const int building_industry_concretefactory_glossary = 461692630;

        public const int building_industry_concretefactory_name = 556251691;

        public const int building_industry_concretefactory_nameplural = -1230100511;

        public const int building_industry_coppercaster_description = 1951388450;

        public const int building_industry_coppercaster_glossary = 645824512;

        public const int building_industry_coppercaster_name = 2088323741;

        public const int building_industry_coppercaster_nameplural = 473537187;

        public const int building_industry_description = -1652561944;

        public const int building_industry_ironcaster_description = -1192094339;

        public const int building_industry_ironcaster_glossary = 2039251749;

        public const int building_industry_ironcaster_name = 218505794;

        public const int building_industry_ironcaster_nameplural = 2068679944;

        public const int building_industry_leadcaster_description = 1891567399;

        public const int building_industry_leadcaster_glossary = -313483949;

        public const int building_industry_leadcaster_name = 2133719074;

        public const int building_industry_leadcaster_nameplural = 140788924;

        public const int building_industry_name = 2043261287;

        public const int building_industry_powdermaker_description = -1139144964;

        public const int building_industry_powdermaker_glossary = 1377185702;

        public const int building_industry_powdermaker_name = -1850515173;

        public const int building_industry_powdermaker_nameplural = 1716186789;

        public const int building_industry_refinery_description = 553268797;

        public const int building_industry_refinery_glossary = 1065592213;

        public const int building_industry_refinery_name = -1478300552;

        public const int building_industry_refinery_nameplural = -2034016806;

        public const int building_industry_steelworks_description = 1213831708;

        public const int building_industry_steelworks_glossary = 1354702870;

        public const int building_industry_steelworks_name = -334236831;

        public const int building_industry_steelworks_nameplural = 1284621855;

        /// <summary>
        /// The mine category here covers cementmine, coppermine, iodinemine, ironmine and leadmine.
        /// claypit also uses the building_mine_ prefix but is declared after the production block,
        /// not in this sorted run.
        /// </summary>
        public const int building_mine_cementmine_description = 1243158131;

        public const int building_mine_cementmine_glossary = 565096167;

        public const int building_mine_cementmine_name = -1378597704;

        public const int building_mine_cementmine_nameplural = 990709010;

        public const int building_mine_coppermine_description = 1702890490;

        public const int building_mine_coppermine_glossary = 1641759768;

        public const int building_mine_coppermine_name = -112406859;

        public const int building_mine_coppermine_nameplural = 728362131;

        public const int building_mine_iodinemine_description = -791556677;

        public const int building_mine_iodinemine_glossary = -966466281;

        public const int building_mine_iodinemine_name = -501893898;

        public const int building_mine_iodinemine_nameplural = 1537435004;

        public const int building_mine_ironmine_description = 1385664661;

        public const int building_mine_ironmine_glossary = -1538906115;

        public const int building_mine_ironmine_name = -27620326;

        public const int building_mine_ironmine_nameplural = 754432824;

        public const int building_mine_leadmine_description = -580483641;

        public const int building_mine_leadmine_glossary = 481578867;

        public const int building_mine_leadmine_name = 1170017602;

        public const int building_mine_leadmine_nameplural = 322891396;

        /// <summary>
        /// The production category covers brickkiln, coalmaker and coalmaker02, dyer, electrician,
        /// glazier, gluemixer, tailor and tailor02, toolmaker and toolmaker02, vulcanizer and
        /// weaver. The technology keys for brickkiln use
        /// technology_economy_building_production_brickkiln_, so the category segment matches here.
        /// </summary>
        public const int building_production_brickkiln_description = -2055132959;

        public const int building_production_brickkiln_glossary = 907519585;

        public const int building_production_brickkiln_name = 1609696706;

        public const int building_production_brickkiln_nameplural = 581692312;

        public const int building_production_coalmaker_description = 995881949;

        public const int building_production_coalmaker_glossary = 1427054917;

        public const int building_production_coalmaker_name = -323904548;

        public const int building_production_coalmaker_nameplural = -1301480110;

        public const int building_production_coalmaker02_description = -1538420833;

        public const int building_production_coalmaker02_glossary = 346349315;

        public const int building_production_coalmaker02_name = 917603870;

        public const int building_production_coalmaker02_nameplural = -1556071500;

        public const int building_production_description = 840252451;

        public const int building_production_dyer_description = 94896348;

        public const int building_production_dyer_glossary = -685845530;

        public const int building_production_dyer_name = -1826947785;

        public const int building_production_dyer_nameplural = -673190511;

        public const int building_production_electrician_description = 1438989769;

        public const int building_production_electrician_glossary = 2094911905;

        public const int building_production_electrician_name = 1384883496;

        public const int building_production_electrician_nameplural = -1698873146;

        public const int building_production_glazier_description = 566054074;

        public const int building_production_glazier_glossary = 1092421968;

        public const int building_production_glazier_name = 1850848987;

        public const int building_production_glazier_nameplural = 1103213777;

        public const int building_production_gluemixer_description = 1747986280;

        public const int building_production_gluemixer_glossary = -734248454;

        public const int building_production_gluemixer_name = 93133609;

        public const int building_production_gluemixer_nameplural = -529838037;

        public const int building_production_name = -1945329438;

        public const int building_production_tailor_description = -1740856315;

        public const int building_production_tailor_glossary = 1067947381;

        public const int building_production_tailor_name = -274769344;

        public const int building_production_tailor_nameplural = -397217722;

        public const int building_production_tailor02_description = -571782289;

        public const int building_production_tailor02_glossary = -935803381;

        public const int building_production_tailor02_name = -1811904534;

        public const int building_production_tailor02_nameplural = 2034240400;

        public const int building_production_toolmaker_description = -1093942556;

        public const int building_production_toolmaker_glossary = -1769276290;

        public const int building_production_toolmaker_name = 497447557;

        public const int building_production_toolmaker_nameplural = 613966747;

        public const int building_production_toolmaker02_description = -595701210;

        public const int building_production_toolmaker02_glossary = -2022844932;

        public const int building_production_toolmaker02_name = -2042537849;

        public const int building_production_toolmaker02_nameplural = 1875891325;

        public const int building_production_vulcanizer_description = -1307758197;

        public const int building_production_vulcanizer_glossary = 42083711;

        public const int building_production_vulcanizer_name = -153917520;

        public const int building_production_vulcanizer_nameplural = 1203132622;

        public const int building_production_weaver_description = 1420940540;

        public const int building_production_weaver_glossary = -1247987706;

        public const int building_production_weaver_name = -1819946313;

        public const int building_production_weaver_nameplural = -329520267;

        /// <summary>
        /// building_mine_claypit_ is declared out of sorted position, between the production and
        /// raw categories. Its technology keys use a different category segment,
        /// technology_economy_building_raw_claypit_, so the two names cannot be derived from each
        /// other by swapping prefixes.
        /// </summary>
        public const int building_mine_claypit_description = 1187629088;

        public const int building_mine_claypit_glossary = -1470260758;

        public const int building_mine_claypit_name = -308197825;

        public const int building_mine_claypit_nameplural = -1899889763;

        /// <summary>
        /// The raw category covers greenhouse, mine, mineproxy, plantation and plantation02,
        /// recycler, sandmine, scrapyard, sulfurcollector, swampfarm, treenursery and
        /// woodcuttinglodge. woodcuttinglodge02 and scrapcollector share the building_raw_ prefix
        /// but are declared much later.
        /// </summary>
        public const int building_raw_description = 138005706;

        public const int building_raw_greenhouse_description = 1343140628;

        public const int building_raw_greenhouse_glossary = 85151102;

        public const int building_raw_greenhouse_name = 1999635093;

        public const int building_raw_greenhouse_nameplural = -1650895597;

        public const int building_raw_mine_description = -1282343530;

        public const int building_raw_mine_glossary = -1796428644;

        public const int building_raw_mine_name = 3541653;

        public const int building_raw_mine_nameplural = 896833055;

        public const int building_raw_mineproxy_description = 1921671880;

        public const int building_raw_mineproxy_glossary = -782401854;

        public const int building_raw_mineproxy_name = -1493735667;

        public const int building_raw_mineproxy_nameplural = 2024008851;

        public const int building_raw_name = 903636229;

        public const int building_raw_plantation_description = -1018780771;

        public const int building_raw_plantation_glossary = -1905772483;

        public const int building_raw_plantation_name = 1576327900;

        public const int building_raw_plantation_nameplural = 205308070;

        public const int building_raw_plantation02_description = 499900635;

        public const int building_raw_plantation02_glossary = -939141377;

        public const int building_raw_plantation02_name = 1242321690;

        public const int building_raw_plantation02_nameplural = -1051433020;

        public const int building_raw_recycler_description = -861312532;

        public const int building_raw_recycler_glossary = 23125030;

        public const int building_raw_recycler_name = 370317963;

        public const int building_raw_recycler_nameplural = 1959874605;

        public const int building_raw_sandmine_description = 549229928;

        public const int building_raw_sandmine_glossary = -853021830;

        public const int building_raw_sandmine_name = 1745696937;

        public const int building_raw_sandmine_nameplural = 903623307;

        public const int building_raw_scrapyard_description = -1714859364;

        public const int building_raw_scrapyard_glossary = 217532102;

        public const int building_raw_scrapyard_name = 2056246039;

        public const int building_raw_scrapyard_nameplural = -1251532519;

        public const int building_raw_sulfurcollector_description = 1950661103;

        public const int building_raw_sulfurcollector_glossary = 1399065867;

        public const int building_raw_sulfurcollector_name = 60147946;

        public const int building_raw_sulfurcollector_nameplural = 370787216;

        public const int building_raw_swampfarm_description = 317774135;

        public const int building_raw_swampfarm_glossary = -517967805;

        public const int building_raw_swampfarm_name = -233805966;

        public const int building_raw_swampfarm_nameplural = -880597672;

        public const int building_raw_treenursery_description = 62432721;

        public const int building_raw_treenursery_glossary = 1854403657;

        public const int building_raw_treenursery_name = -862268138;

        public const int building_raw_treenursery_nameplural = 589187540;

        public const int building_raw_woodcuttinglodge_description = -176104025;

        public const int building_raw_woodcuttinglodge_glossary = -609237117;

        public const int building_raw_woodcuttinglodge_name = 2126147944;

        public const int building_raw_woodcuttinglodge_nameplural = -1305084834;

        /// <summary>
        /// The storage category covers fooddepot, landingstage, materialdepot, vehicleworkshop,
        /// waterdepot and the 02 variants of fooddepot, materialdepot and waterdepot. Each subject
        /// has the four standard suffixes.
        /// </summary>
        public const int building_storage_description = -1062230391;

        public const int building_storage_fooddepot_description = -589123836;

        public const int building_storage_fooddepot_glossary = -1980904658;

        public const int building_storage_fooddepot_name = 1467497343;

        public const int building_storage_fooddepot_nameplural = 678579649;

        public const int building_storage_fooddepot02_description = 225776814;

        public const int building_storage_fooddepot02_glossary = -1641981052;

        public const int building_storage_fooddepot02_name = 948689385;

        public const int building_storage_fooddepot02_nameplural = -1197599413;

        public const int building_storage_landingstage_description = 1241914113;

        public const int building_storage_landingstage_glossary = -791317615;

        public const int building_storage_landingstage_name = 982367296;

        public const int building_storage_landingstage_nameplural = 52567402;

        public const int building_storage_materialdepot_description = -239158977;

        public const int building_storage_materialdepot_glossary = -1701834781;

        public const int building_storage_materialdepot_name = -27659324;

        public const int building_storage_materialdepot_nameplural = -373298966;

        public const int building_storage_materialdepot02_description = -1629337547;

        public const int building_storage_materialdepot02_glossary = 1428309933;

        public const int building_storage_materialdepot02_name = -1038625414;

        public const int building_storage_materialdepot02_nameplural = 522183552;

        public const int building_storage_name = 1493954350;

        public const int building_storage_vehicleworkshop_description = 464845955;

        public const int building_storage_vehicleworkshop_glossary = -727997945;

        public const int building_storage_vehicleworkshop_name = -810210776;

        public const int building_storage_vehicleworkshop_nameplural = 280660802;

        public const int building_storage_waterdepot_description = -2066467019;

        public const int building_storage_waterdepot_glossary = 484459509;

        public const int building_storage_waterdepot_name = 1097492116;

        public const int building_storage_waterdepot_nameplural = -1303740610;

        public const int building_storage_waterdepot02_description = -854356845;

        public const int building_storage_waterdepot02_glossary = 33923735;

        public const int building_storage_waterdepot02_name = -306814542;

        public const int building_storage_waterdepot02_nameplural = 2066323836;

        /// <summary>
        /// The task category (cutwood, gatherfood, gatherscrap) follows the same four-suffix
        /// pattern. The related profession keys use profession_task_ with different subject
        /// segments (woodcollector, foodcollector, scrapcollector), so they cannot be found by
        /// reusing these subject names.
        /// </summary>
        public const int building_task_cutwood_description = -84522213;

        public const int building_task_cutwood_glossary = -1141477633;

        public const int building_task_cutwood_name = 1110200346;

        public const int building_task_cutwood_nameplural = -608926032;

        public const int building_task_description = 1772639929;

        public const int building_task_gatherfood_description = 1641057709;

        public const int building_task_gatherfood_glossary = -1929203019;

        public const int building_task_gatherfood_name = 575919314;

        public const int building_task_gatherfood_nameplural = -1028429448;

        public const int building_task_gatherscrap_description = -992041092;

        public const int building_task_gatherscrap_glossary = -1956518346;

        public const int building_task_gatherscrap_name = -1672531907;

        public const int building_task_gatherscrap_nameplural = -448688557;

        public const int building_task_name = 1336709944;

        /// <summary>
        /// The water category here covers watercollectionpoint, watercollectionpoint02 and well.
        /// well02, raincollector and purifier are declared in later blocks with the same
        /// four-suffix pattern.
        /// </summary>
        public const int building_water_description = 1188400905;

        public const int building_water_name = -2005626620;

        public const int building_water_watercollectionpoint_description = -1578300763;

        public const int building_water_watercollectionpoint_glossary = -1634461363;

        public const int building_water_watercollectionpoint_name = 1852486342;

        public const int building_water_watercollectionpoint_nameplural = 1980361776;

        public const int building_water_watercollectionpoint02_description = -1473365341;

        public const int building_water_watercollectionpoint02_glossary = 17802383;

        public const int building_water_watercollectionpoint02_name = 2118825348;

        public const int building_water_watercollectionpoint02_nameplural = -565165426;

        public const int building_water_well_description = -526657094;

        public const int building_water_well_glossary = 1117230464;

        public const int building_water_well_name = 690837881;

        public const int building_water_well_nameplural = -192885693;

        /// <summary>
        /// content_Event_ keys follow content_Event_eventName_kindNNN, where kind is Name, Dialog
        /// or Button and NNN is a three-digit index starting at 000 for each kind. The index of a
        /// Dialog key is counted separately from that of a Name key in the same event.
        /// </summary>
        public const int content_Event_Drought_Dialog000 = 1298397425;

        public const int content_Event_Drought_Dialog001 = 1298397424;

        public const int content_Event_Drought_Name000 = -1984844078;

        public const int content_Event_Drought_Name001 = -1984844077;

        /// <summary>
        /// This key and the StartingMission keys below spell the second segment event in lower
        /// case, unlike the content_Event_ keys around them. content_event_ and content_Event_ are
        /// different identifier prefixes, so a search by prefix must match the case.
        /// </summary>
        public const int content_event_generic_goal_occupyFirstZone = -873228828;

        /// <summary>
        /// content_event_mission_StartingMission_ (Dialog000, Dialog001, name) and
        /// content_Event_StartingMission_ (Name000 to Name018, further down) are separate families.
        /// The suffix here is lower-case name without an index, unlike the indexed NameNNN keys
        /// elsewhere.
        /// </summary>
        public const int content_event_mission_StartingMission_Dialog001 = 398408968;

        public const int content_event_mission_StartingMission_name = 1806398010;

        public const int content_event_mission_StartingMission_Dialog000 = 398408969;

        public const int content_Event_NoHouses_Dialog000 = -610214432;

        public const int content_Event_NoHouses_Dialog001 = 955869509;

        public const int content_Event_NoHouses_Name000 = 1496127143;

        public const int content_Event_RisingRadiation_Dialog000 = -2069471795;

        public const int content_Event_RisingRadiation_Dialog001 = -2069471794;

        public const int content_Event_RisingRadiation_Name000 = 1649874180;

        public const int content_Event_SafetyNet_LowOnScrap_Dialog000 = -313127536;

        public const int content_Event_SafetyNet_LowOnScrap_Dialog001 = 1252956405;

        public const int content_Event_SafetyNet_LowOnScrap_Name000 = 762838299;

        public const int content_Event_SafetyNet_LowOnWood_Dialog000 = 1348877956;

        public const int content_Event_SafetyNet_LowOnWood_Dialog001 = 1348877957;

        public const int content_Event_SafetyNet_LowOnWood_Name000 = 1086159767;

        public const int content_Event_SafetyNet_NoFood_Dialog000 = 2087402433;

        public const int content_Event_SafetyNet_NoFood_Dialog001 = 521318492;

        public const int content_Event_SafetyNet_NoFood_Name000 = -1833148702;

        public const int content_Event_SafetyNet_NoRadiationProtection_Dialog000 = 1534189531;

        public const int content_Event_SafetyNet_NoRadiationProtection_Dialog001 = 1534189532;

        public const int content_Event_SafetyNet_NoRadiationProtection_Name000 = 1781049062;

        /// <summary>
        /// The NoWater safety-net event has a Button000 key besides its Name000 and Dialog000. This
        /// is one of the few content_Event_ entries with a Button kind, so code that assumes only
        /// Name and Dialog kinds would not cover it.
        /// </summary>
        public const int content_Event_SafetyNet_NoWater_Button000 = -45701596;

        public const int content_Event_SafetyNet_NoWater_Dialog000 = -629038064;

        public const int content_Event_SafetyNet_NoWater_Name000 = 96109365;

        /// <summary>
        /// The event segment is spelled ToManyCorpses; it must be written that way in code.
        /// </summary>
        public const int content_Event_SafetyNet_ToManyCorpses_Dialog000 = 482975749;

        public const int content_Event_SafetyNet_ToManyCorpses_Dialog001 = 482975750;

        public const int content_Event_SafetyNet_ToManyCorpses_Name000 = 528908416;

        public const int content_Event_SafetyNet_UnprotectedRadiation_Dialog000 = 1243632766;

        public const int content_Event_SafetyNet_UnprotectedRadiation_Dialog001 = -322451175;

        public const int content_Event_SafetyNet_UnprotectedRadiation_Name000 = 683249643;

        public const int content_Event_Sandstorm_Dialog000 = -1437897559;

        public const int content_Event_Sandstorm_Dialog001 = -1437897560;

        public const int content_Event_Sandstorm_Name000 = -1873266398;

        public const int content_Event_Sickness_Dialog000 = -1592287717;

        public const int content_Event_Sickness_Name000 = -825854330;

        public const int content_Event_SicknessThroughCorpses_Dialog000 = -1172326705;

        public const int content_Event_SicknessThroughCorpses_Dialog001 = 1556556650;

        public const int content_Event_SicknessThroughCorpses_Dialog002 = -9527291;

        public const int content_Event_SicknessThroughCorpses_Name000 = 574022832;

        public const int content_Event_SicknessThroughCorpses_Name001 = 2140106773;

        public const int content_Event_SinkingHappiness_Dialog000 = 1886322540;

        public const int content_Event_SinkingHappiness_Name000 = 1982506777;

        /// <summary>
        /// Nineteen Name keys, Name000 through Name018, are declared in index order. This event has
        /// no Dialog keys in this family; its dialog text keys use the separate
        /// content_event_mission_StartingMission_ prefix declared above.
        /// </summary>
        public const int content_Event_StartingMission_Name000 = 125900117;

        public const int content_Event_StartingMission_Name001 = 125900116;

        public const int content_Event_StartingMission_Name002 = 125900115;

        public const int content_Event_StartingMission_Name003 = 125900114;

        public const int content_Event_StartingMission_Name004 = 125900113;

        public const int content_Event_StartingMission_Name005 = 125900112;

        public const int content_Event_StartingMission_Name006 = 125900111;

        public const int content_Event_StartingMission_Name007 = 125900110;

        public const int content_Event_StartingMission_Name008 = 125900109;

        public const int content_Event_StartingMission_Name009 = 125900108;

        public const int content_Event_StartingMission_Name010 = 1691984058;

        public const int content_Event_StartingMission_Name011 = 1691984057;

        public const int content_Event_StartingMission_Name012 = 1691984056;

        public const int content_Event_StartingMission_Name013 = 1691984055;

        public const int content_Event_StartingMission_Name014 = 1691984054;

        public const int content_Event_StartingMission_Name015 = 1691984053;

        public const int content_Event_StartingMission_Name016 = 1691984052;

        public const int content_Event_StartingMission_Name017 = 1691984051;

        public const int content_Event_StartingMission_Name018 = 1691984050;

        /// <summary>
        /// ZoneReveal, like most events in this run, has one Name000 and one Dialog000. The events
        /// in this early run are sorted by event name; events added later (IncomingRain,
        /// SeedUnlock, Happiness_, Tutorial_ and others) are appended in no sorted order.
        /// </summary>
        public const int content_Event_ZoneReveal_Dialog000 = -2104721403;

        public const int content_Event_ZoneReveal_Name000 = -1287876936;

        /// <summary>
        /// content_generic_ keys split by the third segment into button_, dialog_, name_ and,
        /// further down, description_. A lone acceptance01_Dialog000 key comes first and follows
        /// the content_Event_ style of kind plus index rather than the button/dialog/name layout.
        /// </summary>
        public const int content_generic_acceptance01_Dialog000 = 2098732851;

        /// <summary>
        /// button_ keys name one verb each (alright, climb, collect, dig, forceOpen, and so on)
        /// with no index. A later button_use key is declared far below, outside this sorted run.
        /// </summary>
        public const int content_generic_button_alright = 1366756312;

        public const int content_generic_button_climb = -407424804;

        public const int content_generic_button_collect = -1785596881;

        public const int content_generic_button_dig = -638215273;

        public const int content_generic_button_forceOpen = -127451547;

        public const int content_generic_button_investigate = 274518014;

        public const int content_generic_button_move = -969996946;

        public const int content_generic_button_open = 1006020293;

        public const int content_generic_button_place = -2044899182;

        public const int content_generic_button_placeladder = -486161266;

        public const int content_generic_button_refuel = -1243519074;

        public const int content_generic_button_relocate = 237524708;

        public const int content_generic_button_repair = 1862055298;

        public const int content_generic_button_rummage = -707590599;

        public const int content_generic_button_take = -230943312;

        public const int content_generic_button_turnOff = -1799501161;

        public const int content_generic_button_turnOn = -341791379;

        public const int content_generic_button_unlock = -234652983;

        /// <summary>
        /// dialog_ keys in this run are sorted by name; many more content_generic_dialog_ keys
        /// (intro series, loot series, fail series, flavour series) are declared later in no sorted
        /// order. Some carry a two-digit index such as 01 and others none, so the exact identifier
        /// has to be checked rather than built from a pattern.
        /// </summary>
        public const int content_generic_dialog_cabinetLoot = 98568897;

        public const int content_generic_dialog_foundFood01 = -1846889414;

        public const int content_generic_dialog_foundWater = -927379380;

        public const int content_generic_dialog_lootFound = -121115655;

        public const int content_generic_dialog_lootInside = -2001220053;

        public const int content_generic_dialog_repairSuccessful = -1092818916;

        public const int content_generic_dialog_storageFoodIntro = 541317138;

        public const int content_generic_dialog_storageWaterIntro = -1831171615;

        /// <summary>
        /// name_ keys in this sorted run end with workbench; later name_ keys (cage, table, poster,
        /// trailer, vehicle, key, shed, safe, rope, painting and others) are interleaved with
        /// unrelated families further down. A separate content_name_generic_ family near the end
        /// puts the same two segments in the opposite order.
        /// </summary>
        public const int content_generic_name_aircondition = -2137953907;

        public const int content_generic_name_ambulance = -1691900284;

        public const int content_generic_name_atm = -751670658;

        public const int content_generic_name_bags = 777216263;

        public const int content_generic_name_barrel = -935142646;

        public const int content_generic_name_barrels = 963026537;

        public const int content_generic_name_books = 180372840;

        public const int content_generic_name_bottles = -985379129;

        public const int content_generic_name_box = -2062280779;

        public const int content_generic_name_boxes = -1876455749;

        public const int content_generic_name_cabinet = 257677582;

        public const int content_generic_name_cabledrums = -1170503632;

        public const int content_generic_name_canister = -1707222223;

        public const int content_generic_name_cans = -291474817;

        public const int content_generic_name_car = 48250200;

        public const int content_generic_name_cardboardBoxes = 656192017;

        public const int content_generic_name_carlifter = 1471307970;

        public const int content_generic_name_carparts = -1379399638;

        public const int content_generic_name_checkout = 1161546886;

        public const int content_generic_name_computer = -979645389;

        public const int content_generic_name_container = 2009740491;

        public const int content_generic_name_containerdoors = 1045736930;

        public const int content_generic_name_controlPanel = 1874494317;

        public const int content_generic_name_crane = -2131154493;

        public const int content_generic_name_door = -990639570;

        public const int content_generic_name_excavator = -2091952319;

        public const int content_generic_name_forklift = -1639904749;

        public const int content_generic_name_fridge = -1434097321;

        public const int content_generic_name_fusebox = 1221221788;

        public const int content_generic_name_gasBottle = 413999673;

        public const int content_generic_name_gascanisters = -1693870153;

        public const int content_generic_name_gaspump = 390801117;

        public const int content_generic_name_gate = -2018924225;

        public const int content_generic_name_generator = 577452915;

        public const int content_generic_name_kitchen = -603833146;

        public const int content_generic_name_ladder = -915782854;

        public const int content_generic_name_lamp = -1669600424;

        public const int content_generic_name_leverUp = -2115975103;

        public const int content_generic_name_medicin = -1187208395;

        public const int content_generic_name_palette = -378613923;

        public const int content_generic_name_paletteStack = -657133833;

        public const int content_generic_name_parkingticketmachine = 1526064105;

        public const int content_generic_name_planks = -1630065265;

        public const int content_generic_name_printer = -1183128530;

        public const int content_generic_name_propane = 837359855;

        public const int content_generic_name_satelitedish = 1842126013;

        public const int content_generic_name_scaffolding = -155644780;

        public const int content_generic_name_scrap = 987390555;

        public const int content_generic_name_shelf = -1842507910;

        public const int content_generic_name_shovel = -1983450653;

        public const int content_generic_name_showcase = -720193797;

        public const int content_generic_name_solarPanels = -1731930556;

        public const int content_generic_name_solidGround = -95291914;

        public const int content_generic_name_spotlight = -1718878610;

        public const int content_generic_name_streetlight = 396553271;

        public const int content_generic_name_supplies = 1912552213;

        public const int content_generic_name_tire = -426247688;

        public const int content_generic_name_tires = -2001616775;

        public const int content_generic_name_toolbox = -319600003;

        public const int content_generic_name_tractor = 2129802505;

        public const int content_generic_name_traficbollards = -691620102;

        public const int content_generic_name_transformer = 1454038279;

        public const int content_generic_name_trashCan = -1853623050;

        public const int content_generic_name_trashContainer = -56061889;

        public const int content_generic_name_tray = -117071586;

        public const int content_generic_name_truck = -1369709729;

        public const int content_generic_name_turbine = 448174615;

        public const int content_generic_name_tv = -1647435144;

        public const int content_generic_name_washingmachine = -1015621432;

        public const int content_generic_name_waterCanister = 211959340;

        public const int content_generic_name_waterstorage = -366286142;

        public const int content_generic_name_workbench = -1479833205;

        /// <summary>
        /// The intro dialog series is numbered intro01 to intro14 but declared out of order and
        /// spread across the file: intro10 and intro11 appear before intro08 and intro09, and
        /// intro12 to intro14 appear much later. Use the number in the name, not the declaration
        /// order, to find a given entry.
        /// </summary>
        public const int content_generic_dialog_intro01 = -805872592;

        /// <summary>
        /// noKeyFail02 is declared here; noKeyFail03, an unnumbered noKeyFail and noKeyFail04
        /// appear in separate places further down.
        /// </summary>
        public const int content_generic_dialog_noKeyFail02 = 1862576569;

        /// <summary>
        /// content_poiSet_ keys follow content_poiSet_setName_kindNNN, with kinds Dialog, Name,
        /// Title and Button. Set names are declared in many places (apartmentBuildingLibrary,
        /// mini_carWorkshop, claypitDigger, bridgePatches, scrapyard, nuclearPowerPlantReactor01,
        /// mini_brewery01, mini_swampVan01, mini_busWorkshop01, mini_busCamp01, sandmine01), and
        /// the keys of one set are often split across several of them.
        /// </summary>
        public const int content_poiSet_apartmentBuildingLibrary_Dialog000 = -1162998181;

        /// <summary>
        /// profession_ keys follow profession_category_subject_suffix with the same four suffixes
        /// as building_ keys. The category segment does not always match the building that employs
        /// the profession: ironcaster uses processed here while the building uses industry, and
        /// powdermaker uses industry. From this point on, declaration order mixes unrelated
        /// families.
        /// </summary>
        public const int profession_production_gluemixer_glossary = -120633440;

        public const int profession_production_gluemixer_name = 137313665;

        public const int profession_production_gluemixer_nameplural = -416477697;

        /// <summary>
        /// The ironcaster and leadcaster profession sets use the processed category, while
        /// profession_industry_metalcaster_ further down is a separate set. Both categories must be
        /// searched when looking for a caster profession key.
        /// </summary>
        public const int profession_processed_ironcaster_description = 1854455261;

        public const int profession_processed_ironcaster_glossary = -1405439995;

        public const int profession_processed_ironcaster_name = 1851476636;

        public const int profession_processed_ironcaster_nameplural = 1160592786;

        public const int profession_processed_leadcaster_description = 1715712183;

        public const int profession_processed_leadcaster_glossary = -2141134125;

        public const int profession_processed_leadcaster_name = 683743672;

        public const int profession_processed_leadcaster_nameplural = 114342050;

        /// <summary>
        /// The mortician set has description, glossary and name here; its nameplural key is
        /// declared much further down. This split is common among profession keys, so a set's four
        /// keys should be collected by name, not by position.
        /// </summary>
        public const int profession_community_mortician_description = 2081192714;

        public const int profession_community_mortician_glossary = -1443784632;

        public const int profession_community_mortician_name = 1532585957;

        /// <summary>
        /// content_generic_name_cage is declared among profession keys. Keys of different families
        /// are interleaved from here on, so the surrounding keys give no hint of a key's family;
        /// only its name prefix does.
        /// </summary>
        public const int content_generic_name_cage = 918378774;

        public const int content_generic_dialog_intro02 = -402588065;

        public const int profession_community_papermanufacturer_description = 23231949;

        public const int profession_community_papermanufacturer_glossary = -2074033771;

        public const int profession_community_papermanufacturer_name = 1954133960;

        /// <summary>
        /// The pharmacist set starts here with name and nameplural; its description and glossary
        /// are declared far below, among later profession keys.
        /// </summary>
        public const int profession_community_pharmacist_name = 1673497531;

        public const int profession_community_pharmacist_nameplural = 1942307505;

        /// <summary>
        /// The powdermaker profession set is interrupted by content_generic_dialog_driversCabFail,
        /// and its name key appears much further down. All four keys still share the
        /// profession_industry_powdermaker_ prefix.
        /// </summary>
        public const int profession_industry_powdermaker_description = 500211118;

        public const int content_generic_dialog_driversCabFail = -1295916876;

        public const int profession_industry_powdermaker_glossary = -173354060;

        public const int content_generic_dialog_axeFound01 = 1912821200;

        public const int content_generic_dialog_intro03 = -1968672006;

        public const int profession_industry_powdermaker_nameplural = 294223557;

        /// <summary>
        /// The recycler profession set uses the raw category, matching building_raw_recycler_. Its
        /// name key is declared much later in the file.
        /// </summary>
        public const int profession_raw_recycler_description = 1465079006;

        public const int profession_raw_recycler_glossary = -755946060;

        public const int profession_raw_recycler_nameplural = 9161245;

        /// <summary>
        /// The refiner set uses the processed category, while its building is
        /// building_industry_refinery_; its nameplural is declared further down.
        /// </summary>
        public const int profession_processed_refiner_description = -1849865824;

        public const int profession_processed_refiner_glossary = 1720472098;

        public const int profession_processed_refiner_name = -247163771;

        /// <summary>
        /// The roaster set, like soapmaker below it, has its name or nameplural declared much
        /// later, while the related building keys use building_community_roastery_ and
        /// building_community_soapmaker_.
        /// </summary>
        public const int profession_community_roaster_description = -1542644458;

        public const int profession_community_roaster_glossary = 1994699412;

        public const int profession_community_roaster_nameplural = 2055692855;

        public const int profession_community_soapmaker_description = 849740685;

        public const int profession_community_soapmaker_glossary = 707257053;

        public const int content_generic_dialog_intro04 = -1565387479;

        /// <summary>
        /// The steelworker set uses the industry category; its name key is declared further down.
        /// The building is building_industry_steelworks_, so the subject segment differs between
        /// building and profession.
        /// </summary>
        public const int profession_industry_steelworker_description = -112871952;

        public const int profession_industry_steelworker_glossary = 743466218;

        public const int profession_industry_steelworker_nameplural = -1001165529;

        /// <summary>
        /// The tailor profession set is complete in this one place, with all four suffixes
        /// adjacent.
        /// </summary>
        public const int profession_production_tailor_description = -792207339;

        public const int profession_production_tailor_glossary = -1887547403;

        public const int profession_production_tailor_name = 1085010906;

        public const int profession_production_tailor_nameplural = -1385557964;

        /// <summary>
        /// querytype_ keys follow querytype_subject_suffix with no category segment and use
        /// _description, _name and _nameplural only, with no _glossary. Subjects include cleaner,
        /// damagedbuilding, plant, productionbuilding, resource, storage, tree, building, zonebuff,
        /// settler, scrap, settlercorpse and animal, and the keys of one subject are often far
        /// apart.
        /// </summary>
        public const int querytype_cleaner_name = 2120787359;

        public const int querytype_cleaner_nameplural = -652511967;

        public const int querytype_damagedbuilding_description = -1889411799;

        /// <summary>
        /// The mini_carWorkshop set has Dialog000 here, Dialog002 to Dialog004 just below,
        /// Dialog001 and Name000 far below, and Dialog005 near the end. Keys within the set are
        /// declared out of index order.
        /// </summary>
        public const int content_poiSet_mini_carWorkshop_Dialog000 = 727298435;

        public const int querytype_damagedbuilding_name = -188822520;

        public const int querytype_damagedbuilding_nameplural = -1891382734;

        public const int querytype_plant_description = -1553402829;

        public const int querytype_plant_name = 1766108466;

        public const int querytype_plant_nameplural = 1403027248;

        /// <summary>
        /// querytype_productionbuilding_ has its description here, and its name and nameplural are
        /// declared much later. Likewise querytype_resource_nameplural follows the claypitDigger
        /// run, and querytype_storage_name and querytype_tree_name come after the profession keys.
        /// </summary>
        public const int querytype_productionbuilding_description = 1145248021;

        public const int querytype_resource_description = -1934629546;

        public const int querytype_resource_name = -922241029;

        public const int content_poiSet_mini_carWorkshop_Dialog002 = 727298437;

        public const int content_poiSet_mini_carWorkshop_Dialog003 = 727298436;

        public const int querytype_storage_description = -734350595;

        public const int content_poiSet_mini_carWorkshop_Dialog004 = 727298431;

        public const int querytype_storage_nameplural = 1632118816;

        public const int querytype_tree_description = 1845106042;

        public const int content_generic_name_vehicle = -1190012106;

        public const int querytype_tree_nameplural = -906580871;

        /// <summary>
        /// The claypitDigger set uses Button, Dialog, Name and Title kinds. Buttons declared here
        /// are 001 to 006 and 015; Button000 is declared later. Dialogs 000 to 022 are spread over
        /// this run and several later places, and Name001 and Title000 come later still. Collect
        /// the set by prefix, not by position.
        /// </summary>
        public const int content_poiSet_claypitDigger_Button001 = -636117127;

        public const int content_poiSet_claypitDigger_Button002 = 929966814;

        public const int content_poiSet_claypitDigger_Button003 = -1798916541;

        public const int content_poiSet_claypitDigger_Button004 = 123397760;

        public const int content_poiSet_claypitDigger_Button005 = 1689481701;

        public const int content_poiSet_claypitDigger_Button006 = -1039401654;

        public const int content_poiSet_claypitDigger_Button015 = 1689481702;

        public const int content_poiSet_claypitDigger_Dialog000 = -1579963232;

        public const int content_poiSet_claypitDigger_Dialog001 = 1148920123;

        public const int content_poiSet_claypitDigger_Dialog003 = -1983247759;

        public const int content_poiSet_claypitDigger_Dialog004 = 745635596;

        public const int content_poiSet_claypitDigger_Dialog007 = 342351069;

        public const int content_poiSet_claypitDigger_Dialog008 = -1936193592;

        public const int content_poiSet_claypitDigger_Dialog009 = 792689763;

        public const int content_poiSet_claypitDigger_Dialog010 = -1579963233;

        public const int content_poiSet_claypitDigger_Dialog011 = 1148920122;

        public const int content_poiSet_claypitDigger_Dialog012 = -417163819;

        public const int content_poiSet_claypitDigger_Dialog013 = -1983247760;

        public const int content_poiSet_claypitDigger_Dialog015 = -820448346;

        public const int content_poiSet_claypitDigger_Dialog017 = 342351068;

        public const int content_poiSet_claypitDigger_Dialog018 = -1936193593;

        public const int content_poiSet_claypitDigger_Dialog019 = 792689762;

        public const int content_poiSet_claypitDigger_Dialog021 = 1148920125;

        public const int content_poiSet_claypitDigger_Name000 = -905419487;

        public const int content_poiSet_claypitDigger_Name002 = 257379927;

        public const int content_poiSet_claypitDigger_Name004 = 1420179341;

        public const int content_generic_name_trailer = 1611948273;

        public const int querytype_resource_nameplural = 793867225;

        /// <summary>
        /// globalnotification_ keys follow globalnotification_subject_suffix with a _name and a
        /// _description per subject. raining has only its name here, with the description much
        /// further down, and tradeRouteIssue and vehiclesWithSettlers are declared near the end.
        /// The zonenotification_ family further down is separate and uses mostly the same subject
        /// names.
        /// </summary>
        public const int globalnotification_droughtactive_description = 1298536071;

        public const int globalnotification_droughtactive_name = 994639138;

        public const int globalnotification_lowfood_description = -1479947082;

        public const int globalnotification_lowfood_name = 797265307;

        public const int globalnotification_lowwater_description = -475762723;

        public const int globalnotification_lowwater_name = 12004412;

        public const int globalnotification_radiationstormactive_description = 1672242488;

        public const int globalnotification_radiationstormactive_name = -129405383;

        public const int globalnotification_raining_name = 2025128325;

        public const int globalnotification_sanded_description = 2055349717;

        public const int globalnotification_sanded_name = -1224477898;

        public const int globalnotification_sandstormactive_description = -993185449;

        public const int globalnotification_sandstormactive_name = -258736302;

        /// <summary>
        /// groundtype_ keys follow groundtype_subject_suffix with _name and _description. The
        /// interarea subjects are grouped here; zone subjects are split, with
        /// zonedefaultground_name, zonefertile, zonemountain, zoneruin, zonestreet, zoneswamp and
        /// zonetointerarea_description declared further down.
        /// </summary>
        public const int groundtype_interareaground_description = 678240141;

        public const int groundtype_interareaground_name = -261431928;

        public const int groundtype_interarealake_description = -912954293;

        public const int groundtype_interarealake_name = -944609680;

        public const int groundtype_interareamountain_description = -20686341;

        public const int groundtype_interareamountain_name = 1741999904;

        public const int groundtype_interareaplateau_description = 565809704;

        public const int groundtype_interareaplateau_name = -1085594583;

        public const int groundtype_interareariver_description = 63943768;

        public const int groundtype_interareariver_name = -269636745;

        public const int groundtype_interarearoad_description = 1446051562;

        public const int groundtype_interarearoad_name = -1988878939;

        public const int groundtype_interarearuin_description = -1980936366;

        public const int groundtype_interarearuin_name = 67368877;

        public const int groundtype_zonebuilding_description = -1869812405;

        public const int groundtype_zonebuilding_name = 616336522;

        public const int groundtype_zonecontaminated_description = 926635676;

        public const int groundtype_zonecontaminated_name = 1103339005;

        public const int groundtype_zonecrop_description = 2136690831;

        public const int groundtype_zonecrop_name = -1714770480;

        public const int groundtype_zonedefaultground_description = -2030317949;

        public const int groundtype_zonetointerarea_name = 1479333058;

        public const int groundtype_zonewater_description = 362375774;

        public const int groundtype_zonewater_name = 1236971033;

        /// <summary>
        /// The languageCode_ family holds twelve keys, each ending in a two-letter code. The first
        /// eight are in alphabetical order, and es, tr, uk and pl are appended after zh, so code
        /// that walks them must not assume sorted declaration order; as constants they have no
        /// declaration-order enumeration anyway.
        /// </summary>
        public const int languageCode_de = 1261536629;

        public const int languageCode_en = -304547317;

        public const int languageCode_fr = 98737238;

        public const int languageCode_ja = -1870631249;

        public const int languageCode_ko = 858252096;

        public const int languageCode_pt = -1776522902;

        public const int languageCode_ru = 1355644979;

        public const int languageCode_zh = 1711875320;

        public const int languageCode_es = -304547290;

        public const int languageCode_tr = 549075932;

        public const int languageCode_uk = -1017008034;

        public const int languageCode_pl = -1776522926;

        /// <summary>
        /// The food professions (aquafarmer, farmer, fisher, gatherer, hunter) plus category key
        /// profession_food_name start here. fisher's glossary key is declared much further down,
        /// and profession_food_description appears later among the raw profession keys.
        /// </summary>
        public const int profession_food_aquafarmer_description = -1579367676;

        public const int profession_food_aquafarmer_glossary = 1213715790;

        public const int profession_food_aquafarmer_name = 299299583;

        public const int profession_food_aquafarmer_nameplural = -647529155;

        public const int profession_food_farmer_description = -1855323960;

        public const int profession_food_farmer_glossary = -2126200750;

        public const int profession_food_farmer_name = 2078780419;

        public const int profession_food_farmer_nameplural = -639610335;

        public const int profession_food_fisher_description = -51639898;

        public const int profession_food_fisher_name = 2090120523;

        public const int profession_food_fisher_nameplural = -273425519;

        public const int profession_food_gatherer_description = -862918473;

        public const int profession_food_gatherer_glossary = -273773509;

        public const int profession_food_gatherer_name = 149335132;

        public const int profession_food_gatherer_nameplural = -1226461122;

        public const int profession_food_hunter_description = 377715353;

        public const int profession_food_hunter_glossary = -1622162023;

        public const int profession_food_hunter_name = -1307212930;

        public const int profession_food_hunter_nameplural = -1505434240;

        public const int profession_food_name = 1887025191;

        /// <summary>
        /// The mine professions (copperminer, iodineminer, ironminer, leadminer) are interleaved
        /// with content_generic_name_table, and copperminer_glossary and leadminer_description are
        /// declared far below. The vulcanizer nameplural key also sits inside this run although it
        /// belongs to profession_production_.
        /// </summary>
        public const int profession_mine_copperminer_description = 818973028;

        public const int content_generic_name_table = 128859094;

        public const int profession_mine_copperminer_name = 709994115;

        public const int profession_mine_copperminer_nameplural = 763810053;

        public const int profession_mine_description = 1839586531;

        public const int profession_mine_iodineminer_description = 1974806817;

        public const int profession_mine_iodineminer_glossary = -628684399;

        public const int profession_mine_iodineminer_name = 1944076514;

        public const int profession_mine_iodineminer_nameplural = -1107794464;

        public const int profession_mine_ironminer_description = 1987280575;

        public const int profession_mine_ironminer_glossary = -1212334621;

        public const int profession_mine_ironminer_name = 780285694;

        public const int profession_mine_ironminer_nameplural = 1613781056;

        public const int profession_mine_leadminer_glossary = -1130814175;

        /// <summary>
        /// This key belongs to the profession_production_vulcanizer_ set even though it sits among
        /// mine professions; the set's name key follows the glossary keys further down, and its
        /// description and glossary come later still.
        /// </summary>
        public const int profession_production_vulcanizer_nameplural = -499721860;

        public const int profession_mine_leadminer_name = 1237691802;

        public const int profession_mine_leadminer_nameplural = 1420849596;

        public const int profession_mine_name = 1524461156;

        /// <summary>
        /// ammunitionmaker uses the processed category, while the building is
        /// building_industry_ammunitionfactory_, so profession and building names differ in both
        /// category and subject.
        /// </summary>
        public const int profession_processed_ammunitionmaker_description = -1148377584;

        public const int profession_processed_ammunitionmaker_glossary = 523645194;

        public const int profession_processed_ammunitionmaker_name = -896605333;

        public const int profession_processed_ammunitionmaker_nameplural = 428354665;

        /// <summary>
        /// brickmanufacturer is an industry profession, while the building that shares its trade is
        /// building_production_brickkiln_. charcoalburner below uses production as its category,
        /// and its description key is declared much later.
        /// </summary>
        public const int profession_industry_brickmanufacturer_description = 1607045243;

        public const int profession_industry_brickmanufacturer_glossary = 202518447;

        public const int profession_industry_brickmanufacturer_name = 1440357082;

        public const int profession_industry_brickmanufacturer_nameplural = -2026625468;

        public const int profession_production_charcoalburner_glossary = 583735389;

        public const int profession_production_charcoalburner_name = 463950968;

        public const int profession_production_charcoalburner_nameplural = 1280130046;

        /// <summary>
        /// cigarmanufacturer uses community, matching building_community_cigarmanufactory_ in
        /// category but not in subject spelling.
        /// </summary>
        public const int profession_community_cigarmanufacturer_description = 1476109861;

        public const int profession_community_cigarmanufacturer_glossary = 251514477;

        public const int profession_community_cigarmanufacturer_name = 673091744;

        public const int profession_community_cigarmanufacturer_nameplural = -1207188222;

        public const int profession_industry_concretemixer_description = -1111139099;

        public const int profession_industry_concretemixer_glossary = -152257771;

        public const int profession_industry_concretemixer_name = 365247590;

        public const int profession_industry_concretemixer_nameplural = -1667336740;

        public const int profession_industry_metalcaster_description = 2014715494;

        public const int profession_industry_metalcaster_glossary = 2100530860;

        public const int profession_industry_metalcaster_name = -626107321;

        public const int profession_industry_metalcaster_nameplural = -1012858043;

        public const int content_generic_name_poster = 1152776827;

        /// <summary>
        /// profession_processed_description is a category-level key; its partner
        /// profession_processed_name is declared much later. Category-level profession keys for
        /// food, mine, raw, storage, water, task, production, industry and community are likewise
        /// scattered.
        /// </summary>
        public const int profession_processed_description = 732142258;

        public const int profession_community_distiller_description = 1426342480;

        public const int profession_community_distiller_glossary = -1196362278;

        public const int profession_community_distiller_name = 602687861;

        public const int profession_community_distiller_nameplural = 567217107;

        /// <summary>
        /// dyer and electrician in the production category are complete sets here. glazier starts
        /// with its description only, and its glossary, name and nameplural are declared further
        /// down.
        /// </summary>
        public const int profession_production_dyer_description = 1294892126;

        public const int profession_production_dyer_glossary = -1536429276;

        public const int profession_production_dyer_name = -1322910333;

        public const int profession_production_dyer_nameplural = 1312623945;

        public const int profession_production_electrician_description = -1214727583;

        public const int profession_production_electrician_glossary = 127447065;

        public const int profession_production_electrician_name = 1321670786;

        public const int profession_production_electrician_nameplural = 11622116;

        public const int profession_production_glazier_description = -1005164768;

        public const int profession_production_gluemixer_description = -1490409214;

        public const int profession_production_toolmaker_glossary = 8018316;

        public const int profession_production_toolmaker_name = 25260405;

        public const int profession_production_toolmaker_nameplural = 217378271;

        public const int content_generic_dialog_intro05 = 1163495876;

        public const int profession_production_vulcanizer_name = 203761978;

        public const int profession_production_weaver_glossary = -1276861548;

        public const int content_generic_dialog_intro06 = 1566780403;

        /// <summary>
        /// raw professions (botanist, builder, claydigger, forester, gardener, lumberjack, none,
        /// salvager, sanddigger, sulfurcollector, swampfarmer) are interleaved with
        /// content_generic_dialog_ keys such as the intro series. Most of these sets are completed
        /// much further down, so collect each set by its prefix.
        /// </summary>
        public const int profession_raw_botanist_glossary = 634889559;

        public const int profession_raw_botanist_name = -478290590;

        public const int profession_raw_botanist_nameplural = -597153280;

        public const int profession_raw_builder_description = 34672608;

        public const int profession_raw_builder_nameplural = 648034073;

        public const int content_generic_dialog_noKeyFail03 = -866306786;

        public const int profession_raw_claydigger_description = 457699716;

        public const int content_generic_dialog_crowbarFound01 = -1729802716;

        public const int content_generic_dialog_intro07 = 696462;

        public const int profession_raw_forester_description = -229522903;

        public const int content_generic_dialog_doorFail02 = 578268897;

        public const int profession_raw_forester_glossary = 746623145;

        public const int profession_raw_gardener_description = -407606401;

        public const int profession_raw_gardener_glossary = 420318355;

        public const int profession_raw_lumberjack_description = -2008282691;

        public const int content_generic_dialog_intro10 = 760211350;

        public const int content_generic_dialog_intro11 = -805872591;

        /// <summary>
        /// profession_raw_none_ is a profession set whose subject segment is the word none; its
        /// nameplural key is declared further down.
        /// </summary>
        public const int profession_raw_none_description = 1773061009;

        public const int profession_raw_none_glossary = 857131513;

        public const int content_generic_dialog_intro08 = 1116441709;

        public const int profession_raw_salvager_glossary = -687561736;

        public const int profession_raw_salvager_name = -426259069;

        public const int profession_raw_salvager_nameplural = 1385437409;

        public const int profession_raw_sanddigger_description = 1799849945;

        public const int profession_raw_sanddigger_glossary = 487675585;

        public const int profession_raw_sanddigger_name = 1325935960;

        public const int profession_raw_sanddigger_nameplural = 1502429526;

        public const int profession_raw_sulfurcollector_name = 1285673168;

        public const int profession_raw_sulfurcollector_nameplural = 2003670602;

        public const int profession_raw_swampfarmer_description = 1697283208;

        public const int profession_raw_swampfarmer_glossary = -1998425510;

        public const int profession_raw_swampfarmer_name = -2002155763;

        public const int content_generic_dialog_intro09 = -449642232;

        /// <summary>
        /// profession_storage_name is a category-level key. The storage profession subject
        /// vehiclemechanic, with its four keys, is declared much later.
        /// </summary>
        public const int profession_storage_name = -1961462340;

        public const int profession_water_watercarrier_name = 1507802770;

        public const int profession_water_watercarrier_nameplural = 646967056;

        public const int profession_water_wellkeeper_description = 2078462566;

        public const int profession_water_wellkeeper_glossary = 111230476;

        public const int profession_water_wellkeeper_name = -1532694523;

        public const int profession_water_wellkeeper_nameplural = 464690095;

        /// <summary>
        /// querytype_building_ is complete here. The following querytype_ keys complete subjects
        /// started earlier (cleaner_description, storage_name, tree_name) or add zonebuff.
        /// </summary>
        public const int querytype_building_description = 1759783434;

        public const int querytype_building_name = -739260401;

        public const int querytype_building_nameplural = -1134627959;

        public const int querytype_cleaner_description = -602672514;

        public const int querytype_storage_name = 385375294;

        public const int querytype_tree_name = -1950363361;

        public const int querytype_zonebuff_description = -1588562679;

        public const int querytype_zonebuff_name = 70155278;

        public const int querytype_zonebuff_nameplural = 1772736496;

        /// <summary>
        /// resource_ keys follow resource_category_subject_suffix with the four standard suffixes,
        /// plus category-level _description and _name keys. Categories here are food, plant,
        /// processed, raw, scrap, settler, tree and water; item and the separate worldresource_
        /// family come much later.
        /// </summary>
        public const int resource_food_description = -1319878474;

        public const int resource_food_food_description = 2130506423;

        public const int resource_food_food_glossary = -1278208461;

        public const int resource_food_food_name = -592891630;

        public const int resource_food_food_nameplural = -1307231280;

        public const int resource_food_name = -1657926249;

        /// <summary>
        /// Plant subjects carry a two-digit index inside the subject segment (berrybush01,
        /// mushroom01), so the index is part of the subject name, not a separate segment.
        /// </summary>
        public const int resource_plant_berrybush01_description = -152518081;

        public const int resource_plant_berrybush01_glossary = -873268621;

        public const int resource_plant_berrybush01_name = 549697956;

        public const int resource_plant_berrybush01_nameplural = -639169782;

        public const int resource_plant_description = 596637935;

        public const int resource_plant_mushroom01_description = 710478437;

        public const int resource_plant_mushroom01_glossary = 657985221;

        public const int resource_plant_mushroom01_name = -230573786;

        public const int resource_plant_mushroom01_nameplural = -1064207108;

        public const int resource_plant_name = 1059812522;

        /// <summary>
        /// The processed category is sorted by subject name, with category-level
        /// resource_processed_description and resource_processed_name falling in sorted position
        /// between subjects. Subject segments must be written as declared, for example glas and
        /// painte.
        /// </summary>
        public const int resource_processed_ammunition_description = -1753524492;

        public const int resource_processed_ammunition_glossary = -1525346770;

        public const int resource_processed_ammunition_name = -2014727277;

        public const int resource_processed_ammunition_nameplural = 1488535805;

        public const int resource_processed_brick_description = 1572699826;

        public const int resource_processed_brick_glossary = -605735448;

        public const int resource_processed_brick_name = 1629685837;

        public const int resource_processed_brick_nameplural = -568996761;

        public const int resource_processed_carbonmask_description = -345028778;

        public const int resource_processed_carbonmask_glossary = 1528182460;

        public const int resource_processed_carbonmask_name = -2008964265;

        public const int resource_processed_carbonmask_nameplural = -693286495;

        public const int resource_processed_cigar_description = -1324413301;

        public const int resource_processed_cigar_glossary = 1252069111;

        public const int resource_processed_cigar_name = 1860763846;

        public const int resource_processed_cigar_nameplural = 485726856;

        public const int resource_processed_cloth_description = -1894954091;

        public const int resource_processed_cloth_glossary = 1775362669;

        public const int resource_processed_cloth_name = 862800464;

        public const int resource_processed_cloth_nameplural = 1805811698;

        public const int resource_processed_coal_description = 1301929296;

        public const int resource_processed_coal_glossary = 1595689866;

        public const int resource_processed_coal_name = 67411089;

        public const int resource_processed_coal_nameplural = -1514672217;

        public const int resource_processed_coffee_description = 326248673;

        public const int resource_processed_coffee_glossary = 1011890737;

        public const int resource_processed_coffee_name = 992829920;

        public const int resource_processed_coffee_nameplural = 874025418;

        public const int resource_processed_concrete_description = -2040908684;

        public const int resource_processed_concrete_glossary = 1143799278;

        public const int resource_processed_concrete_name = 729913171;

        public const int resource_processed_concrete_nameplural = 1606420465;

        public const int resource_processed_copper_description = -1164218638;

        public const int resource_processed_copper_glossary = -380194184;

        public const int resource_processed_copper_name = 1895324179;

        public const int resource_processed_copper_nameplural = -1797510959;

        public const int resource_processed_decontaminationkit_description = -1636795794;

        public const int resource_processed_decontaminationkit_glossary = -19931660;

        public const int resource_processed_decontaminationkit_name = 2098484879;

        public const int resource_processed_decontaminationkit_nameplural = 1924568421;

        public const int resource_processed_description = 1302424068;

        public const int resource_processed_electronics_description = 1529493068;

        public const int resource_processed_electronics_glossary = -552082450;

        public const int resource_processed_electronics_name = -1429138351;

        public const int resource_processed_electronics_nameplural = 2105420267;

        public const int resource_processed_glas_description = 1869298800;

        public const int resource_processed_glas_glossary = 572644858;

        public const int resource_processed_glas_name = 928856593;

        public const int resource_processed_glas_nameplural = 1391494127;

        public const int resource_processed_glue_description = -2103881430;

        public const int resource_processed_glue_glossary = 1858217328;

        public const int resource_processed_glue_name = -1466392053;

        public const int resource_processed_glue_nameplural = -410070271;

        public const int resource_processed_gunpowder_description = -157673060;

        public const int resource_processed_gunpowder_glossary = 1905302902;

        public const int resource_processed_gunpowder_name = 1588881879;

        public const int resource_processed_gunpowder_nameplural = 193493621;

        public const int resource_processed_iodine_description = -745460779;

        public const int resource_processed_iodine_glossary = 628262501;

        public const int resource_processed_iodine_name = 801483702;

        public const int resource_processed_iodine_nameplural = 1716747180;

        public const int resource_processed_iron_description = 952606899;

        public const int resource_processed_iron_glossary = -1938230025;

        public const int resource_processed_iron_name = 573724434;

        public const int resource_processed_iron_nameplural = -430739568;

        public const int resource_processed_irontool_description = 245309255;

        public const int resource_processed_irontool_glossary = 2054638899;

        public const int resource_processed_irontool_name = 408807464;

        public const int resource_processed_irontool_nameplural = 1678261234;

        public const int resource_processed_lead_description = -1965582555;

        public const int resource_processed_lead_glossary = -1190250275;

        public const int resource_processed_lead_name = 815399494;

        public const int resource_processed_lead_nameplural = 607512104;

        public const int resource_processed_leadvest_description = 80651525;

        public const int resource_processed_leadvest_glossary = 460203973;

        public const int resource_processed_leadvest_name = -811537820;

        public const int resource_processed_leadvest_nameplural = -2067696314;

        public const int resource_processed_liquor_description = -1297258235;

        public const int resource_processed_liquor_glossary = 2078004109;

        public const int resource_processed_liquor_name = -1414918620;

        public const int resource_processed_liquor_nameplural = -1740350078;

        public const int resource_processed_name = -687374241;

        public const int resource_processed_painte_description = 2043644140;

        public const int resource_processed_painte_glossary = 236960918;

        public const int resource_processed_painte_name = -1766632949;

        public const int resource_processed_painte_nameplural = -1470681203;

        public const int resource_processed_paper_description = -182371581;

        public const int resource_processed_paper_glossary = 1072712687;

        public const int resource_processed_paper_name = -101230146;

        public const int resource_processed_paper_nameplural = -1340953960;

        public const int resource_processed_plastic_description = -1726170163;

        public const int resource_processed_plastic_glossary = -281714115;

        public const int resource_processed_plastic_name = -757764344;

        public const int resource_processed_plastic_nameplural = 923979310;

        public const int resource_processed_rubber_description = 289884377;

        public const int resource_processed_rubber_glossary = -1961002959;

        public const int resource_processed_rubber_name = 1508350618;

        public const int resource_processed_rubber_nameplural = -1482308956;

        public const int resource_processed_rubbergloves_description = 1472340553;

        public const int resource_processed_rubbergloves_glossary = -415109191;

        public const int resource_processed_rubbergloves_name = 323672168;

        public const int resource_processed_rubbergloves_nameplural = 151931122;

        public const int resource_processed_soap_description = 1796679444;

        public const int resource_processed_soap_glossary = -58455874;

        public const int resource_processed_soap_name = 2089295573;

        public const int resource_processed_soap_nameplural = 764084179;

        public const int resource_processed_steel_description = 496217312;

        public const int resource_processed_steel_glossary = -1906466118;

        public const int resource_processed_steel_name = -493366181;

        public const int resource_processed_steel_nameplural = 1037092789;

        public const int resource_processed_steeltool_description = -1636921814;

        public const int resource_processed_steeltool_glossary = 1513143744;

        public const int resource_processed_steeltool_name = -115285137;

        public const int resource_processed_steeltool_nameplural = 1994625325;

        public const int resource_processed_tool_description = -1238668835;

        public const int resource_processed_tool_glossary = 824667789;

        public const int resource_processed_tool_name = 157480158;

        public const int resource_processed_tool_nameplural = -1276749516;

        public const int resource_processed_vaccine_description = -472574488;

        public const int resource_processed_vaccine_glossary = -175562502;

        public const int resource_processed_vaccine_name = -929238611;

        public const int resource_processed_vaccine_nameplural = -272532569;

        /// <summary>
        /// The raw category is sorted by subject name as well, with resource_raw_description and
        /// resource_raw_name sorted in among subjects. tabaco is spelled as it stands.
        /// </summary>
        public const int resource_raw_caoutchouc_description = -57207879;

        public const int resource_raw_caoutchouc_glossary = -725022143;

        public const int resource_raw_caoutchouc_name = 62530746;

        public const int resource_raw_caoutchouc_nameplural = -1237653212;

        public const int resource_raw_cement_description = 196736003;

        public const int resource_raw_cement_glossary = -225072057;

        public const int resource_raw_cement_name = -1384040606;

        public const int resource_raw_cement_nameplural = 1087858820;

        public const int resource_raw_clay_description = -2112006056;

        public const int resource_raw_clay_glossary = -2131642574;

        public const int resource_raw_clay_name = 1690448953;

        public const int resource_raw_clay_nameplural = 661168015;

        public const int resource_raw_coffeebean_description = -767998737;

        public const int resource_raw_coffeebean_glossary = -582076613;

        public const int resource_raw_coffeebean_name = -803740144;

        public const int resource_raw_coffeebean_nameplural = -58225978;

        public const int resource_raw_coloredplants_description = -779483205;

        public const int resource_raw_coloredplants_glossary = -1175852745;

        public const int resource_raw_coloredplants_name = 1992873494;

        public const int resource_raw_coloredplants_nameplural = 1631460852;

        public const int resource_raw_copperore_description = 659490950;

        public const int resource_raw_copperore_glossary = -1402880356;

        public const int resource_raw_copperore_name = 95501825;

        public const int resource_raw_copperore_nameplural = -1905811581;

        public const int resource_raw_description = 1489854322;

        public const int resource_raw_dye_description = 1571001031;

        public const int resource_raw_dye_glossary = -915782981;

        public const int resource_raw_dye_name = 611843052;

        public const int resource_raw_dye_nameplural = -331340630;

        public const int resource_raw_fiber_description = 1844771601;

        public const int resource_raw_fiber_glossary = -268748879;

        public const int resource_raw_fiber_name = 367919308;

        public const int resource_raw_fiber_nameplural = 353860242;

        public const int resource_raw_herbs_description = 1257484829;

        public const int resource_raw_herbs_glossary = 289107133;

        public const int resource_raw_herbs_name = -1128573534;

        public const int resource_raw_herbs_nameplural = 1712324220;

        public const int resource_raw_ironore_description = 10217413;

        public const int resource_raw_ironore_glossary = -646117315;

        public const int resource_raw_ironore_name = 1582320672;

        public const int resource_raw_ironore_nameplural = -794772702;

        public const int resource_raw_leadore_description = 1289555731;

        public const int resource_raw_leadore_glossary = -1050017961;

        public const int resource_raw_leadore_name = 1745924216;

        public const int resource_raw_leadore_nameplural = -1072724070;

        public const int resource_raw_name = 569620429;

        public const int resource_raw_plantoil_description = -1581117598;

        public const int resource_raw_plantoil_glossary = -455150392;

        public const int resource_raw_plantoil_name = 1514266467;

        public const int resource_raw_plantoil_nameplural = -1454264595;

        public const int resource_raw_reed_description = -855349819;

        public const int resource_raw_reed_glossary = -659808203;

        public const int resource_raw_reed_name = -586265466;

        public const int resource_raw_reed_nameplural = 1315556452;

        public const int resource_raw_sand_description = -181605605;

        public const int resource_raw_sand_glossary = 1589588855;

        public const int resource_raw_sand_name = 458101340;

        public const int resource_raw_sand_nameplural = 96107422;

        public const int resource_raw_scrap_description = -1116199664;

        public const int resource_raw_scrap_glossary = -1504477214;

        public const int resource_raw_scrap_name = 414430357;

        public const int resource_raw_scrap_nameplural = -1158088241;

        public const int resource_raw_steelore_description = 1925627376;

        public const int resource_raw_steelore_glossary = 800478690;

        public const int resource_raw_steelore_name = -1963492847;

        public const int resource_raw_steelore_nameplural = 1377345179;

        public const int resource_raw_sugarcane_description = 1792321058;

        public const int resource_raw_sugarcane_glossary = -1350132320;

        public const int resource_raw_sugarcane_name = -1903279299;

        public const int resource_raw_sugarcane_nameplural = -2097828709;

        public const int resource_raw_sulfur_description = 1577443532;

        public const int resource_raw_sulfur_glossary = -128607226;

        public const int resource_raw_sulfur_name = -1267229171;

        public const int resource_raw_sulfur_nameplural = 1713066155;

        public const int resource_raw_tabaco_description = 22754589;

        public const int resource_raw_tabaco_glossary = 763015845;

        public const int resource_raw_tabaco_name = -325954274;

        public const int resource_raw_tabaco_nameplural = 2004512864;

        public const int resource_raw_wood_description = -1190646192;

        public const int resource_raw_wood_glossary = 503658498;

        public const int resource_raw_wood_name = -1084108751;

        public const int resource_raw_wood_nameplural = 1211828891;

        /// <summary>
        /// The scrap category holds scrappile_1 to scrappile_26, each with the four standard
        /// suffixes. They are declared in text order, so scrappile_10 to scrappile_19 come before
        /// scrappile_2, and scrappile_3 to scrappile_9 come last. Use the number in the name to
        /// find an entry, not its position.
        /// </summary>
        public const int resource_scrap_description = -672238421;

        public const int resource_scrap_name = 508797830;

        public const int resource_scrap_scrappile_1_description = -999232595;

        public const int resource_scrap_scrappile_1_glossary = -1932329275;

        public const int resource_scrap_scrappile_1_name = -1103946072;

        public const int resource_scrap_scrappile_1_nameplural = 992549890;

        public const int resource_scrap_scrappile_10_description = -728690407;

        public const int resource_scrap_scrappile_10_glossary = -1322553991;

        public const int resource_scrap_scrappile_10_name = 164448792;

        public const int resource_scrap_scrappile_10_nameplural = 1101013858;

        public const int resource_scrap_scrappile_11_description = 484576344;

        public const int resource_scrap_scrappile_11_glossary = -1321232902;

        public const int resource_scrap_scrappile_11_name = 164449817;

        public const int resource_scrap_scrappile_11_nameplural = 1137779587;

        public const int resource_scrap_scrappile_12_description = -1735562857;

        public const int resource_scrap_scrappile_12_glossary = -1315717509;

        public const int resource_scrap_scrappile_12_name = 164455062;

        public const int resource_scrap_scrappile_12_nameplural = 1326478368;

        public const int resource_scrap_scrappile_13_description = -522296106;

        public const int resource_scrap_scrappile_13_glossary = -1314396420;

        public const int resource_scrap_scrappile_13_name = 164456087;

        public const int resource_scrap_scrappile_13_nameplural = 1363244097;

        public const int resource_scrap_scrappile_14_description = -170868963;

        public const int resource_scrap_scrappile_14_glossary = -1318089091;

        public const int resource_scrap_scrappile_14_name = 164452892;

        public const int resource_scrap_scrappile_14_nameplural = 1248355294;

        public const int resource_scrap_scrappile_15_description = 1042397788;

        public const int resource_scrap_scrappile_15_glossary = -1316768002;

        public const int resource_scrap_scrappile_15_name = 164453917;

        public const int resource_scrap_scrappile_15_nameplural = 1285121023;

        public const int resource_scrap_scrappile_16_description = -1177741413;

        public const int resource_scrap_scrappile_16_glossary = -1311252609;

        public const int resource_scrap_scrappile_16_name = 164459162;

        public const int resource_scrap_scrappile_16_nameplural = 1473819804;

        public const int resource_scrap_scrappile_17_description = 35525338;

        public const int resource_scrap_scrappile_17_glossary = -1309931520;

        public const int resource_scrap_scrappile_17_name = 164460187;

        public const int resource_scrap_scrappile_17_nameplural = 1510585533;

        public const int resource_scrap_scrappile_18_description = 1013118241;

        public const int resource_scrap_scrappile_18_glossary = -1313084047;

        public const int resource_scrap_scrappile_18_name = 164456992;

        public const int resource_scrap_scrappile_18_nameplural = 1395697258;

        public const int resource_scrap_scrappile_19_description = -2068582304;

        public const int resource_scrap_scrappile_19_glossary = -1311762958;

        public const int resource_scrap_scrappile_19_name = 164458017;

        public const int resource_scrap_scrappile_19_nameplural = 1432462987;

        public const int resource_scrap_scrappile_2_description = -1753170370;

        public const int resource_scrap_scrappile_2_glossary = -722263692;

        public const int resource_scrap_scrappile_2_name = 1382501571;

        public const int resource_scrap_scrappile_2_nameplural = 19212797;

        public const int resource_scrap_scrappile_20_description = -742638220;

        public const int resource_scrap_scrappile_20_glossary = 837048766;

        public const int resource_scrap_scrappile_20_name = 679567635;

        public const int resource_scrap_scrappile_20_nameplural = 1063344977;

        public const int resource_scrap_scrappile_21_description = 470628531;

        public const int resource_scrap_scrappile_21_glossary = 838369855;

        public const int resource_scrap_scrappile_21_name = 679568660;

        public const int resource_scrap_scrappile_21_nameplural = 1100110706;

        public const int resource_scrap_scrappile_22_description = -1749510670;

        public const int resource_scrap_scrappile_22_glossary = 843885248;

        public const int resource_scrap_scrappile_22_name = 679573905;

        public const int resource_scrap_scrappile_22_nameplural = 1288809487;

        public const int resource_scrap_scrappile_23_description = -536243919;

        public const int resource_scrap_scrappile_23_glossary = 845206337;

        public const int resource_scrap_scrappile_23_name = 679574930;

        public const int resource_scrap_scrappile_23_nameplural = 1325575216;

        public const int resource_scrap_scrappile_24_description = -184816776;

        public const int resource_scrap_scrappile_24_glossary = 841513666;

        public const int resource_scrap_scrappile_24_name = 679571735;

        public const int resource_scrap_scrappile_24_nameplural = 1210686413;

        public const int resource_scrap_scrappile_25_description = 1028449975;

        public const int resource_scrap_scrappile_25_glossary = 842834755;

        public const int resource_scrap_scrappile_25_name = 679572760;

        public const int resource_scrap_scrappile_25_nameplural = 1247452142;

        public const int resource_scrap_scrappile_26_description = -1191689226;

        public const int resource_scrap_scrappile_26_glossary = 848350148;

        public const int resource_scrap_scrappile_26_name = 679578005;

        public const int resource_scrap_scrappile_26_nameplural = 1436150923;

        public const int resource_scrap_scrappile_3_description = 2112816227;

        public const int resource_scrap_scrappile_3_glossary = -1163804529;

        public const int resource_scrap_scrappile_3_name = -1830736546;

        public const int resource_scrap_scrappile_3_nameplural = -2140786184;

        public const int resource_scrap_scrappile_4_description = -418983436;

        public const int resource_scrap_scrappile_4_glossary = -1057608426;

        public const int resource_scrap_scrappile_4_name = 2141241465;

        public const int resource_scrap_scrappile_4_nameplural = 1396920091;

        public const int resource_scrap_scrappile_5_description = -847964135;

        public const int resource_scrap_scrappile_5_glossary = -1499149263;

        public const int resource_scrap_scrappile_5_name = -1071996652;

        public const int resource_scrap_scrappile_5_nameplural = -763078890;

        public const int resource_scrap_scrappile_6_description = -1601901910;

        public const int resource_scrap_scrappile_6_glossary = -289083680;

        public const int resource_scrap_scrappile_6_name = 1414450991;

        public const int resource_scrap_scrappile_6_nameplural = -1736415983;

        public const int resource_scrap_scrappile_7_description = -2030882609;

        public const int resource_scrap_scrappile_7_glossary = -730624517;

        public const int resource_scrap_scrappile_7_name = -1798787126;

        public const int resource_scrap_scrappile_7_nameplural = 398552332;

        public const int resource_scrap_scrappile_8_description = 358741168;

        public const int resource_scrap_scrappile_8_glossary = 1793229954;

        public const int resource_scrap_scrappile_8_name = 2045393205;

        public const int resource_scrap_scrappile_8_nameplural = 332471855;

        public const int resource_scrap_scrappile_9_description = -70239531;

        public const int resource_scrap_scrappile_9_glossary = 1351689117;

        public const int resource_scrap_scrappile_9_name = -1167844912;

        public const int resource_scrap_scrappile_9_nameplural = -1827527126;

        /// <summary>
        /// The settler category holds adult, child and corpse plus category-level keys.
        /// resource_settlerCorpse_, near the end, is a separate family with the same meaning words
        /// joined differently, so the two are different identifiers.
        /// </summary>
        public const int resource_settler_adult_description = -1283832796;

        public const int resource_settler_adult_glossary = -487191298;

        public const int resource_settler_adult_name = -1448003489;

        public const int resource_settler_adult_nameplural = 158192613;

        public const int resource_settler_child_description = -1984234854;

        public const int resource_settler_child_glossary = -329966152;

        public const int resource_settler_child_name = -431993515;

        public const int resource_settler_child_nameplural = -812332301;

        public const int resource_settler_corpse_description = 1400148438;

        public const int resource_settler_corpse_glossary = -1144899492;

        public const int resource_settler_corpse_name = 265768695;

        public const int resource_settler_corpse_nameplural = -1253782675;

        public const int resource_settler_description = 1065158961;

        public const int resource_settler_name = -1483016468;

        /// <summary>
        /// The tree category here holds conifer; deciduoustree with the same four suffixes is
        /// declared much later.
        /// </summary>
        public const int resource_tree_conifer_description = -410941593;

        public const int resource_tree_conifer_glossary = -216724053;

        public const int resource_tree_conifer_name = -2134016570;

        public const int resource_tree_conifer_nameplural = -2110258704;

        public const int resource_water_description = -1250529239;

        public const int resource_water_name = -109198780;

        public const int resource_water_water_description = -1398842357;

        public const int resource_water_water_glossary = 860193951;

        public const int resource_water_water_name = -1747168816;

        public const int resource_water_water_nameplural = -1213013418;

        /// <summary>
        /// richPresence_ keys stand alone without a category segment; timeUnit and timeUnitPlural
        /// form a singular/plural pair distinguished by the Plural suffix rather than the
        /// nameplural suffix used elsewhere.
        /// </summary>
        public const int richPresence_defaultGameMode = 250456770;

        public const int richPresence_mainMenu = -1598800012;

        public const int richPresence_timeUnit = 1059002309;

        public const int richPresence_timeUnitPlural = -102840153;

        /// <summary>
        /// roads_ keys follow roads_subject_suffix with _name and _description; demolish and type1
        /// to type3 are the subjects.
        /// </summary>
        public const int roads_demolish_description = -1337398272;

        public const int roads_demolish_name = -83161563;

        public const int roads_type1_description = 1246050304;

        public const int roads_type1_name = 144820449;

        public const int roads_type2_description = -974088897;

        public const int roads_type2_name = 144825694;

        public const int roads_type3_description = -1189548162;

        public const int roads_type3_name = 144818271;

        /// <summary>
        /// settlement_name_ keys are numbered 1 to 91 without zero padding and declared in text
        /// order, so settlement_name_10 to settlement_name_19 come before settlement_name_2, and
        /// settlement_name_90 and settlement_name_91 close the run after settlement_name_9. Picking
        /// one by number must build the identifier from the number, since declaration order does
        /// not follow numeric order.
        /// </summary>
        public const int settlement_name_1 = -2039589549;

        public const int settlement_name_10 = 123053347;

        public const int settlement_name_11 = 1689137288;

        public const int settlement_name_12 = -1039746067;

        public const int settlement_name_13 = 526337874;

        public const int settlement_name_14 = -1846315121;

        public const int settlement_name_15 = -280231180;

        public const int settlement_name_16 = 1285852761;

        public const int settlement_name_17 = -1443030594;

        public const int settlement_name_18 = 479283707;

        public const int settlement_name_19 = 2045367648;

        public const int settlement_name_2 = -2039589552;

        public const int settlement_name_20 = 123053344;

        public const int settlement_name_21 = 1689137285;

        public const int settlement_name_22 = -1039746070;

        public const int settlement_name_23 = 526337871;

        public const int settlement_name_24 = -1846315124;

        public const int settlement_name_25 = -280231183;

        public const int settlement_name_26 = 1285852758;

        public const int settlement_name_27 = -1443030597;

        public const int settlement_name_28 = 479283704;

        public const int settlement_name_29 = 2045367645;

        public const int settlement_name_3 = -2039589551;

        public const int settlement_name_30 = 123053345;

        public const int settlement_name_31 = 1689137286;

        public const int settlement_name_32 = -1039746069;

        public const int settlement_name_33 = 526337872;

        public const int settlement_name_34 = -1846315123;

        public const int settlement_name_35 = -280231182;

        public const int settlement_name_36 = 1285852759;

        public const int settlement_name_37 = -1443030596;

        public const int settlement_name_38 = 479283705;

        public const int settlement_name_39 = 2045367646;

        public const int settlement_name_4 = -2039589554;

        public const int settlement_name_40 = 123053342;

        public const int settlement_name_41 = 1689137283;

        public const int settlement_name_42 = -1039746072;

        public const int settlement_name_43 = 526337869;

        public const int settlement_name_44 = -1846315126;

        public const int settlement_name_45 = -280231185;

        public const int settlement_name_46 = 1285852756;

        public const int settlement_name_47 = -1443030599;

        public const int settlement_name_48 = 479283702;

        public const int settlement_name_49 = 2045367643;

        public const int settlement_name_5 = -2039589553;

        public const int settlement_name_50 = 123053343;

        public const int settlement_name_51 = 1689137284;

        public const int settlement_name_52 = -1039746071;

        public const int settlement_name_53 = 526337870;

        public const int settlement_name_54 = -1846315125;

        public const int settlement_name_55 = -280231184;

        public const int settlement_name_56 = 1285852757;

        public const int settlement_name_57 = -1443030598;

        public const int settlement_name_58 = 479283703;

        public const int settlement_name_59 = 2045367644;

        public const int settlement_name_6 = -2039589556;

        public const int settlement_name_60 = 123053340;

        public const int settlement_name_61 = 1689137281;

        public const int settlement_name_62 = -1039746074;

        public const int settlement_name_63 = 526337867;

        public const int settlement_name_64 = -1846315128;

        public const int settlement_name_65 = -280231187;

        public const int settlement_name_66 = 1285852754;

        public const int settlement_name_67 = -1443030601;

        public const int settlement_name_68 = 479283700;

        public const int settlement_name_69 = 2045367641;

        public const int settlement_name_7 = -2039589555;

        public const int settlement_name_70 = 123053341;

        public const int settlement_name_71 = 1689137282;

        public const int settlement_name_72 = -1039746073;

        public const int settlement_name_73 = 526337868;

        public const int settlement_name_74 = -1846315127;

        public const int settlement_name_75 = -280231186;

        public const int settlement_name_76 = 1285852755;

        public const int settlement_name_77 = -1443030600;

        public const int settlement_name_78 = 479283701;

        public const int settlement_name_79 = 2045367642;

        public const int settlement_name_8 = -2039589542;

        public const int settlement_name_80 = 123053354;

        public const int settlement_name_81 = 1689137295;

        public const int settlement_name_82 = -1039746060;

        public const int settlement_name_83 = 526337881;

        public const int settlement_name_84 = -1846315114;

        public const int settlement_name_85 = -280231173;

        public const int settlement_name_86 = 1285852768;

        public const int settlement_name_87 = -1443030587;

        public const int settlement_name_88 = 479283714;

        public const int settlement_name_89 = 2045367655;

        public const int settlement_name_9 = -2039589541;

        public const int settlement_name_90 = 123053355;

        public const int settlement_name_91 = 1689137296;

        /// <summary>
        /// settler_ keys here (adult, adult_male) are a family apart from resource_settler_;
        /// adult_male has the four standard suffixes, while adult itself has only _description and
        /// _name.
        /// </summary>
        public const int settler_adult_description = -626358161;

        public const int settler_adult_male_description = -1673421567;

        public const int settler_adult_male_glossary = 2046178409;

        public const int settler_adult_male_name = 379861404;

        public const int settler_adult_male_nameplural = 992344438;

        public const int settler_adult_name = 2120649776;

        /// <summary>
        /// soiltype_ keys give _name and _description for contaminated, fertile and swamp. The
        /// groundtype_ zone keys use related subject words but form a separate family.
        /// </summary>
        public const int soiltype_contaminated_description = -408826610;

        public const int soiltype_contaminated_name = -601384785;

        public const int soiltype_fertile_description = 979591394;

        public const int soiltype_fertile_name = 1819376807;

        public const int soiltype_swamp_description = -1064375129;

        public const int soiltype_swamp_name = -800952020;

        /// <summary>
        /// The main ui_ block starts here. Its keys use a looser scheme than the other families:
        /// suffixes include _title, _titlePlural, _description, _descriptionInactive, _message,
        /// plural and short. Case differs between related keys, for example ui_changerecipe,
        /// ui_changerecipe_description and ui_changeRecipe_title, so each must be written exactly
        /// as declared.
        /// </summary>
        public const int ui_accept = 1581484115;

        public const int ui_affectedzones = -246534296;

        public const int ui_apply = -1325581625;

        public const int ui_attackDamage_description = 2052303521;

        public const int ui_attackDamage_title = 144472119;

        public const int ui_attackDamagePerSecond_description = -1150853098;

        public const int ui_attackDamagePerSecond_title = -2081120058;

        public const int ui_attackRange_description = 627903377;

        public const int ui_attackRange_title = -139696277;

        public const int ui_attackSpeed_description = 1435895569;

        public const int ui_attackSpeed_title = 2003014911;

        public const int ui_back = -851940026;

        public const int ui_boostwarehouse_description = -151157382;

        public const int ui_buildingCosts = -1041790967;

        public const int ui_buildingCount_description = -421409213;

        public const int ui_buildingCount_title = -1418457291;

        /// <summary>
        /// ui_buildingefficiency_ keys describe a set of efficiency factors; workAreaDistance and
        /// sameTypesNearby have matching _title keys declared later, and
        /// ui_buildingEfficiency_buffPositive and ui_buildingEfficiency_buffNegative further down
        /// use a capital E, which makes them a different identifier prefix.
        /// </summary>
        public const int ui_buildingefficiency_boost = 996687160;

        public const int ui_buildingefficiency_booststreet = 68285873;

        public const int ui_buildingefficiency_boostwarehouse = 1256579537;

        public const int ui_buildingefficiency_description = 745421755;

        public const int ui_buildingefficiency_malus = -1577746565;

        public const int ui_buildingefficiency_sameTypesNearby = 964448691;

        public const int ui_buildingefficiency_title = 761431329;

        public const int ui_buildingefficiency_workAreaDistance = -1615557306;

        public const int ui_buildingsinzone = 272054631;

        public const int ui_buildMenu = 2140106292;

        public const int ui_buildmine = -1233980640;

        public const int ui_cancel = -2059050219;

        public const int ui_cancelConstruction = 753602346;

        public const int ui_cancelConstruction_description = -1681220111;

        public const int ui_cancelDemolish = -1705820060;

        public const int ui_cancelDemolish_description = -701297739;

        /// <summary>
        /// ui_cellproduction_ has a title/description pair here, and a separate
        /// ui_cellproductionGraveyard_ pair is declared much later.
        /// </summary>
        public const int ui_cellproduction_description = -901222589;

        public const int ui_cellproduction_title = 2044369177;

        public const int ui_changerecipe = 1999646797;

        public const int ui_changerecipe_description = 1942086438;

        public const int ui_changeRecipe_title = 199302234;

        public const int ui_close = -1498177783;

        public const int ui_constructionTime_description = 651026024;

        public const int ui_constructionTime_title = -1265679580;

        public const int ui_productionTime_description = -1034607954;

        public const int ui_productionTime_title = 670294858;

        public const int ui_continue = -157051472;

        public const int ui_continuesession = 1281597384;

        /// <summary>
        /// ui_controls_ keys name one input action each with no suffix. Camera movement and
        /// rotation have a general key and directional variants; rotate, rotateInverse and
        /// selectEntities are declared much later.
        /// </summary>
        public const int ui_controls_cameraMove = -877000326;

        public const int ui_controls_cameraMoveDown = 1703747330;

        public const int ui_controls_cameraMoveLeft = -1777744645;

        public const int ui_controls_cameraMoveRight = -843250220;

        public const int ui_controls_cameraMoveUp = 431502549;

        public const int ui_controls_cameraRotate = 982575820;

        public const int ui_controls_cameraRotateLeft = 208944103;

        public const int ui_controls_cameraRotateRight = 1186511506;

        public const int ui_controls_cancelMode = 407498941;

        public const int ui_controls_focusTownCenter = -375389743;

        public const int ui_controls_gameSpeedDefault = 1456147154;

        public const int ui_controls_gameSpeedFast = 1393333625;

        public const int ui_controls_gameSpeedFastest = 1074588127;

        public const int ui_controls_gameSpeedPause = -1762902409;

        public const int ui_controls_hideUI = 812730154;

        public const int ui_controls_openBuildMenu = 303226353;

        public const int ui_controls_openRoadsMenu = 515935744;

        public const int ui_controls_openVehicleMenu = -1348866757;

        public const int ui_controls_place = -369293945;

        public const int ui_controls_selectEntity = -2106990333;

        public const int ui_controls_unitOrder = -1154553490;

        public const int ui_credits = -1906928099;

        public const int ui_debugMenu_title = 1975355998;

        public const int ui_demolishbuilding = 390427386;

        public const int ui_demolishbuilding_description = -732436911;

        public const int ui_dialog_controlremapping_message = 1059154904;

        public const int ui_dismantleVehicle_description = 998091427;

        public const int ui_dismantleVehicle_descriptionInactive = -380988908;

        public const int ui_dismantleVehicle_title = -1278814423;

        public const int ui_doesntwork = 1093274561;

        public const int ui_editTradeRoute = 485962306;

        public const int ui_endscreen_title = 1550967455;

        public const int ui_entermapseed = 1809143248;

        /// <summary>
        /// ui_events_comparisontype_ has three keys: equal, greater and smaller. They are followed
        /// by general ui_events_ keys and the goals subfamily.
        /// </summary>
        public const int ui_events_comparisontype_equal = -311657767;

        public const int ui_events_comparisontype_greater = -630849973;

        public const int ui_events_comparisontype_smaller = -394548907;

        public const int ui_events_description = 1042026453;

        /// <summary>
        /// ui_events_goals_ keys name one goal type each with no suffix. About half are declared
        /// here; the rest (prepareForRain, healthGoal, radiationGoal, resourceTrendGoal and others)
        /// are appended at many later points, so the whole file must be searched for a goal key.
        /// </summary>
        public const int ui_events_goals_buildingamountgoal = -1948767067;

        public const int ui_events_goals_buildingWithStreetConnectionGoal = 1504685896;

        public const int ui_events_goals_happinessGoal = 1954091306;

        public const int ui_events_goals_isplayerzonegoal = 1390413500;

        public const int ui_events_goals_occupiedzonesgoal = -1142125304;

        public const int ui_events_goals_productionCellCountGoal = -720939919;

        public const int ui_events_goals_resourcegoal = -314762343;

        public const int ui_events_goals_technologyGoal = -526443615;

        public const int ui_events_goals_zoneSpecializationGoal = 475290492;

        public const int ui_events_goals_prepareForDrought = 1283741127;

        public const int ui_events_goals_endureDrought = 2125608908;

        public const int ui_events_goals_prepareForRadiation = 678243003;

        public const int ui_events_goals_endureRadiation = -1841660512;

        public const int ui_events_goals_endureSickness = 1206689892;

        public const int ui_events_goals_endureSandstorm = -744759796;

        public const int ui_events_title = -105088501;

        public const int ui_events_titlePlural = 677988785;

        public const int ui_extras = -893470334;

        public const int ui_focus = 1831111671;

        public const int ui_freeworkforce = 1903562423;

        public const int ui_freeworkforce_description = -1584166104;

        public const int ui_gameover_message = -1285788833;

        public const int ui_gamepaused = 574332571;

        public const int ui_gamepaused_subtitle = 1030783126;

        public const int ui_glossary = 1075903585;

        public const int ui_groundTypes = -151237727;

        public const int ui_requiredGroundTypes = -881057328;

        public const int ui_happiness = -338845318;

        public const int ui_happiness_description = 710425349;

        public const int ui_health = 1080984643;

        public const int ui_health_description = 329830878;

        public const int ui_hub_professions = -1278677724;

        public const int ui_hub_research = 1513105944;

        public const int ui_hub_tradeRoutes = -1602701657;

        public const int ui_hub_zones = -1294041996;

        public const int ui_instructions_diagonalRoads = -1928488389;

        public const int ui_instructions_endmode = -97358181;

        public const int ui_instructions_place = 435646828;

        public const int ui_instructions_rotate = -277949058;

        public const int ui_inventoryconsumption_settlers = 610011761;

        public const int ui_inventoryconsumption_settlersdescription = -1617024537;

        public const int ui_keys_shift = 1318921442;

        public const int ui_keys_space = -1087230712;

        public const int ui_learnMore = -189431584;

        public const int ui_loadgame = 266281399;

        public const int ui_loadResource_title = 1412761112;

        public const int ui_mainmenu = -347726105;

        /// <summary>
        /// ui_mainmenu_ keys add a further segment for the menu section: audiooptions_,
        /// gameoptions_, options_display_, options_graphics_, sessionOptions_,
        /// sessionOptionsPreset_, sessionWizard_ and session_. The volume keys here are later
        /// joined by volumeenvironment and volumegeiger.
        /// </summary>
        public const int ui_mainmenu_audiooptions_volumegameplay = 237700873;

        public const int ui_mainmenu_audiooptions_volumemaster = 835840439;

        public const int ui_mainmenu_audiooptions_volumemusic = -981123244;

        public const int ui_mainmenu_audiooptions_volumeui = 1417282887;

        public const int ui_mainmenu_audiooptions_volumevoiceover = 809149631;

        public const int ui_mainmenu_gameoptions_autoSave = 315880427;

        public const int ui_mainmenu_gameoptions_autoSave_interval = 699108907;

        public const int ui_mainmenu_gameoptions_language = 66667951;

        public const int ui_mainmenu_gameoptions_screenshake = 1890468973;

        public const int ui_mainmenu_options_audio = -1315987011;

        public const int ui_mainmenu_options_controls = -1523796469;

        /// <summary>
        /// Display option keys share ui_mainmenu_options_display_. The three fullscreen modes use a
        /// further fullscreen_ segment, while fullscreenMode names the setting itself.
        /// </summary>
        public const int ui_mainmenu_options_display_adjustingText = -375102658;

        public const int ui_mainmenu_options_display_confirmationDialog = -1695547135;

        public const int ui_mainmenu_options_display_displaySelection = 1218307620;

        public const int ui_mainmenu_options_display_fullscreen_borderless = 78275723;

        public const int ui_mainmenu_options_display_fullscreen_exclusive = 1328838398;

        public const int ui_mainmenu_options_display_fullscreen_windowed = 1429995543;

        public const int ui_mainmenu_options_display_fullscreenMode = -1225311726;

        public const int ui_mainmenu_options_display_keep = 53285377;

        public const int ui_mainmenu_options_display_refreshRate = 297206597;

        public const int ui_mainmenu_options_display_reset = 1257782599;

        public const int ui_mainmenu_options_display_resolution = -1039673102;

        public const int ui_mainmenu_options_display_resolutionAndRefreshRate = -1874200108;

        public const int ui_mainmenu_options_display_revert = 1960162030;

        public const int ui_mainmenu_options_display_toggleFullScreen = -835921977;

        public const int ui_mainmenu_options_display_vSyncQuality = -293316270;

        public const int ui_mainmenu_options_game = 1075718549;

        /// <summary>
        /// Graphics option keys share ui_mainmenu_options_graphics_. fpsLimit_Unlimited adds a
        /// value segment after the setting name. Later graphics keys (antialiasing, bloom, sharpen,
        /// groundFog, lowGPUMemory, restartDisclaimer, restartRequired) are appended further down.
        /// </summary>
        public const int ui_mainmenu_options_graphics = 112285550;

        public const int ui_mainmenu_options_graphics_ambientOcclusionQuality = -713502283;

        public const int ui_mainmenu_options_graphics_anisotropicQuality = -1902070059;

        public const int ui_mainmenu_options_graphics_fpsLimit = 1941292917;

        public const int ui_mainmenu_options_graphics_fpsLimit_Unlimited = 1760206813;

        public const int ui_mainmenu_options_graphics_grassQuality = -655291248;

        public const int ui_mainmenu_options_graphics_lodQuality = 1384745231;

        public const int ui_mainmenu_options_graphics_onDemandRendering = 593423933;

        public const int ui_mainmenu_options_graphics_quality = -1495113444;

        public const int ui_mainmenu_options_graphics_shadowQuality = -33566320;

        public const int ui_mainmenu_options_graphics_textureQuality = 872619791;

        /// <summary>
        /// ui_minute has three forms: the base key, plural and short. ui_time_day and
        /// ui_time_dayplural below follow the same plural pattern under a different prefix.
        /// </summary>
        public const int ui_minute = 1421848317;

        public const int ui_minuteplural = -1331032065;

        public const int ui_minuteshort = 1497458091;

        public const int ui_missingConstructionResources = -487918817;

        public const int ui_needsresearch_building = 426479280;

        public const int ui_newgame = 303736309;

        public const int ui_newTradeRoute = -1101586586;

        public const int ui_next = -2048497280;

        public const int ui_noaffectedzones = -732897747;

        public const int ui_notificationhighlight_technologyunlocked = -1092045108;

        public const int ui_notifications_description = 469303834;

        public const int ui_notifications_title = 549698066;

        public const int ui_notifications_titlePlural = 341431124;

        public const int ui_notificationwarning_drought_description = 281652265;

        public const int ui_notificationwarning_drought_title = 948151843;

        public const int ui_notificationwarning_radiation_description = 2044976325;

        public const int ui_notificationwarning_radiation_title = 486641567;

        public const int ui_noupgrade_description = -480805525;

        public const int ui_options = -666251953;

        public const int ui_options_keyRemapping_title = 1977649443;

        public const int ui_pauseMenu = -399696438;

        public const int ui_pauseProduction_description = -1159648637;

        public const int ui_pauseProduction_title = -975471555;

        public const int ui_pauseConstruction_description = 923764389;

        public const int ui_pauseConstruction_title = 1543534335;

        public const int ui_poi = 1313491465;

        public const int ui_poi_description = -1239859314;

        public const int ui_poi_descriptionLootToGo = 1628014055;

        public const int ui_poi_name = -1656063959;

        public const int ui_poi_nameplural = 710314755;

        public const int ui_poiInventory_title = 1982654508;

        public const int ui_producedResources = 2058259942;

        public const int ui_producingBuildings = 934732865;

        public const int ui_productionchain = -2005541487;

        public const int ui_productionInput = -832287498;

        public const int ui_productionOutput = 40863339;

        public const int ui_productionPaused = -578501732;

        public const int ui_profession_title = 1759696954;

        public const int ui_professions_titlePlural = 1976082167;

        public const int ui_quitgame = 1316155296;

        public const int ui_recipes = 89861692;

        public const int ui_remainingstock = 2002370283;

        public const int ui_remove = 1587935769;

        public const int ui_research = -1060800640;

        public const int ui_resourcedeposit_description = -1660609476;

        public const int ui_resourceDeposit_title = 891629676;

        public const int ui_resourceDeposit_titlePlural = 155800618;

        public const int ui_resourceSelection_title = 1279397228;

        public const int ui_restart = -1402384604;

        /// <summary>
        /// ui_roadmap_ keys group into status_ (current, done, fake, next) and updateType_
        /// (earlyaccessrelease, fake, patch, release, update), plus description and title keys that
        /// end in _fake.
        /// </summary>
        public const int ui_roadmap = 1655164143;

        public const int ui_roadmap_description_fake = 1291441798;

        public const int ui_roadmap_status_current = -2127470232;

        public const int ui_roadmap_status_done = -771021133;

        public const int ui_roadmap_status_fake = -1684995014;

        public const int ui_roadmap_status_next = 1514429782;

        public const int ui_roadmap_title_fake = 2032746102;

        public const int ui_roadmap_updateType_earlyaccessrelease = -1224024100;

        public const int ui_roadmap_updateType_fake = 1090545879;

        public const int ui_roadmap_updateType_patch = -21627628;

        public const int ui_roadmap_updateType_release = -748960909;

        public const int ui_roadmap_updateType_update = -1073579137;

        public const int ui_roadsMenu = -959459149;

        public const int ui_savegame = -431866434;

        public const int ui_select = 340776683;

        public const int ui_selectmine = 999823638;

        public const int ui_selectVehicle = 22784195;

        public const int ui_selectVehicles = 1066523568;

        public const int ui_settlementBranch_description = -1377708169;

        public const int ui_settlementbranch_ecology = -1440849791;

        public const int ui_settlementbranch_economy = 1052762729;

        public const int ui_settlementbranch_society = 2099345535;

        public const int ui_settlementBranch_title = 727019441;

        public const int ui_settlementBranch_titlePlural = 196590539;

        public const int ui_settlerradiation = 342006729;

        public const int ui_settlerradiation_description = 663259162;

        public const int ui_slot_description = -156385844;

        public const int ui_slot_descriptionPlural = 739950290;

        public const int ui_slot_title = 2035648836;

        public const int ui_slot_titlePlural = 953209126;

        public const int ui_soilType_title = 1862326877;

        public const int ui_soilType_titlePlural = -904389661;

        public const int ui_soilType_description = 1046509951;

        public const int ui_endExpedition = -240191103;

        public const int ui_startexpedition = 1273235776;

        public const int ui_startexpedition_description = 90938367;

        public const int ui_startgame = -909409911;

        public const int ui_starttrade = 720953605;

        public const int ui_starttrade_description = -1941208834;

        public const int ui_stock = 827748543;

        public const int ui_stock_description = -684389088;

        public const int ui_stockplural = -492011863;

        public const int ui_stocksettlers = -1839438803;

        public const int ui_stockCapacity = 1764361395;

        public const int ui_livingSpace = -531223930;

        public const int ui_survivalmode = 861449080;

        public const int ui_time_day = 1998068757;

        public const int ui_time_dayplural = -1479073961;

        public const int ui_tooltip_moveWorkingArea_description = -1319434017;

        public const int ui_tooltip_moveWorkingArea_title = -1909064051;

        public const int ui_tooltip_startExpedition_validDescription = -395243377;

        public const int ui_tradeRoute_title = 1151636879;

        public const int ui_tradeRoutes_titlePlural = 1321377396;

        /// <summary>
        /// ui_transferresources_warnings_nospace_ has a title and a description. The nearby
        /// ui_transferTo and ui_transferto keys differ in case (transferToPOI, transfertovehicle,
        /// transfertozone), so they must be written exactly as declared.
        /// </summary>
        public const int ui_transferresources_warnings_nospace_description = -349695932;

        public const int ui_transferresources_warnings_nospace_title = 280148488;

        public const int ui_transferToPOI = 424048913;

        public const int ui_transferToPOI_description = -1749460516;

        public const int ui_transfertovehicle = 1030944183;

        public const int ui_transfertovehicle_description = -216043848;

        public const int ui_transfertozone = -1377760979;

        public const int ui_transfertozone_description = 476523812;

        public const int ui_turnover = -806590512;

        public const int ui_undiscoveredarea = 1732806321;

        public const int ui_unittransfer = 2121780572;

        public const int ui_unittransfer_description = -662687609;

        public const int ui_unloadResource_title = -291221649;

        public const int ui_unoccupiedzone = 915499476;

        public const int ui_unoccupiedzone_plural = -230277167;

        public const int ui_upgradebuilding = -1658080727;

        public const int ui_upgradebuilding_description = 1529717566;

        public const int ui_vehicle = -509678221;

        public const int ui_vehicleMenu = -94515552;

        public const int ui_vehicleplural = 2033489193;

        public const int ui_vehicleSelection_title = -1885572614;

        /// <summary>
        /// ui_warnings_ keys pair _title and _description for each warning. The missingRequirements
        /// family has variants for Resources, Entities and SpawnPosition, whose pairs are declared
        /// title first in some places and description first in others; noBuilders and maxCellCount
        /// are declared further down.
        /// </summary>
        public const int ui_warnings_description = 1246833899;

        public const int ui_warnings_limitReached_description = 1044610057;

        public const int ui_warnings_limitReached_title = -2041284133;

        public const int ui_warnings_missingRequirements_description = -1984776822;

        public const int ui_warnings_missingRequirements_title = -278572862;

        public const int ui_warnings_missingRequirementsResources_title = -550507849;

        public const int ui_warnings_missingRequirementsResources_description = -1272802307;

        public const int ui_warnings_missingRequirementsEntities_title = 645992719;

        public const int ui_warnings_missingRequirementsEntities_description = -116751347;

        public const int ui_warnings_missingRequirementsSpawnPosition_title = -1814792180;

        public const int ui_warnings_missingRequirementsSpawnPosition_description = -1378240932;

        public const int ui_warnings_noWorkers_description = -1998308668;

        public const int ui_warnings_noWorkers_title = -1501021812;

        public const int ui_warnings_title = -67719063;

        public const int ui_warnings_titlePlural = 1323149063;

        public const int ui_worksbetter = 966323797;

        public const int ui_worksworse = 114625225;

        public const int ui_worldResource_title = -1882523478;

        public const int ui_worldResource_titlePlural = 640693192;

        public const int ui_zoneColor = -749206114;

        public const int ui_zoneIcon = 1070168574;

        public const int ui_zoneInfo_description = 482644322;

        public const int ui_zoneInfo_title = 1842756162;

        public const int ui_zoneName_placeholder = -81177986;

        public const int ui_zoneoccupation = -170833744;

        public const int ui_zoneoccupation_description = -1708324213;

        /// <summary>
        /// content_zoneoccupation_stepNN_dialog keys come in two forms, with and without a
        /// _tutorial suffix, for steps 01 and 02. The step index here is two digits, unlike the
        /// three-digit indices of content_Event_ keys.
        /// </summary>
        public const int content_zoneoccupation_step01_dialog_tutorial = 649088027;

        public const int content_zoneoccupation_step02_dialog_tutorial = 1778803930;

        public const int content_zoneoccupation_step01_dialog = -1965638224;

        public const int content_zoneoccupation_step02_dialog = -1965460849;

        public const int ui_zoneradiation = -1386746178;

        public const int ui_zoneradiation_description = 948159519;

        public const int ui_zonestateinfluences = -797658228;

        /// <summary>
        /// unit_vehicle_ keys follow unit_vehicle_subject_suffix with the four standard suffixes.
        /// buggy and pathfinder are here; bus, van and truck are declared later, and their
        /// technology keys use technology_vehicle_ with the same subject names.
        /// </summary>
        public const int unit_vehicle_buggy_description = 1495808365;

        public const int unit_vehicle_buggy_glossary = 798141709;

        public const int unit_vehicle_buggy_name = 1170116136;

        public const int unit_vehicle_buggy_nameplural = -224048306;

        public const int unit_vehicle_pathfinder_description = 1652159414;

        public const int unit_vehicle_pathfinder_glossary = 310980660;

        public const int unit_vehicle_pathfinder_name = -1885539051;

        public const int unit_vehicle_pathfinder_nameplural = 941885387;

        public const int unit_vehicle_description = 1577951094;

        public const int unit_vehicle_name = -1108389071;

        /// <summary>
        /// zonenotification_ keys pair _name and _description per subject, as globalnotification_
        /// does, and nobuilders is declared much later. Here the description is declared before the
        /// name, while the globalnotification_ block above lists most subjects with the description
        /// first as well.
        /// </summary>
        public const int zonenotification_corpses_description = -1385777644;

        public const int zonenotification_corpses_name = 1141768335;

        public const int zonenotification_droughtactive_description = 1969947452;

        public const int zonenotification_droughtactive_name = 912247255;

        public const int zonenotification_emptyworkareas_description = -1789841311;

        public const int zonenotification_emptyworkareas_name = 760365760;

        public const int zonenotification_homelesssettlers_description = 708321353;

        public const int zonenotification_homelesssettlers_name = -243067736;

        public const int zonenotification_lowfood_description = 1694753531;

        public const int zonenotification_lowfood_name = -1123167712;

        public const int zonenotification_lowwater_description = 593685056;

        public const int zonenotification_lowwater_name = -1706518719;

        public const int zonenotification_radiationstormactive_description = 702875469;

        public const int zonenotification_radiationstormactive_name = -747424980;

        public const int zonenotification_raining_description = -926338875;

        public const int zonenotification_raining_name = -1420828096;

        public const int zonenotification_sanded_description = -157855870;

        public const int zonenotification_sanded_name = -1121850303;

        public const int zonenotification_sandstormactive_description = -78185324;

        public const int zonenotification_sandstormactive_name = 1401469903;

        public const int zonenotification_sicknessactive_description = -1251072398;

        public const int zonenotification_sicknessactive_name = -724347599;

        /// <summary>
        /// zonestate_ keys pair _name and _description for indrought, insandstorm, raining, sanded
        /// and sickness, with the description declared first in each pair.
        /// </summary>
        public const int zonestate_indrought_description = 1569742279;

        public const int zonestate_indrought_name = 89180166;

        public const int zonestate_insandstorm_description = 335282591;

        public const int zonestate_insandstorm_name = 1357931646;

        public const int zonestate_raining_description = -1927287133;

        public const int zonestate_raining_name = 1630713314;

        public const int zonestate_sanded_description = -1334239068;

        public const int zonestate_sanded_name = 1789801055;

        public const int zonestate_sickness_description = -1022631378;

        public const int zonestate_sickness_name = -663485805;

        /// <summary>
        /// From this point on, keys are appended without sorting. The prefix of each key is the
        /// only reliable guide to its family, and new keys in the same style can be appended at the
        /// end without affecting any existing value.
        /// </summary>
        public const int ui_warnings_noBuilders_title = -1765230747;

        public const int ui_warnings_noBuilders_description = -686857385;

        /// <summary>
        /// IncomingRain event keys alternate Name and Dialog entries; Name003 is declared much
        /// later, separated from Name000 to Name002.
        /// </summary>
        public const int content_Event_IncomingRain_Name000 = 677897035;

        public const int content_Event_IncomingRain_Dialog000 = 784266812;

        public const int content_Event_IncomingRain_Name001 = -888186906;

        public const int content_Event_IncomingRain_Dialog001 = -1944616543;

        public const int content_Event_IncomingRain_Name002 = 1840696449;

        public const int ui_mainmenu_gameoptions_uiClamp = 1618541642;

        public const int ui_amountInWorkArea = -1256256370;

        public const int querytype_settler_name = 1230620156;

        public const int ui_noResourcesAvailable = -1746355238;

        public const int querytype_productionbuilding_name = 423003194;

        /// <summary>
        /// This run completes profession and groundtype sets started earlier: soapmaker nameplural,
        /// toolmaker description, fisher glossary, leadminer description, charcoalburner
        /// description, glazier glossary, mortician nameplural, pharmacist description and others.
        /// Check both places before assuming a set is incomplete.
        /// </summary>
        public const int profession_community_soapmaker_nameplural = -12069452;

        public const int profession_production_toolmaker_description = -382670826;

        public const int content_generic_name_carWorkshop = -1566837131;

        public const int globalnotification_raining_description = 1252035466;

        public const int groundtype_zonedefaultground_name = -969503704;

        public const int profession_food_fisher_glossary = 107170028;

        public const int profession_mine_leadminer_description = -1559447911;

        public const int profession_production_charcoalburner_description = 1687407133;

        public const int profession_production_glazier_glossary = 366727706;

        public const int profession_community_mortician_nameplural = 1086371843;

        public const int profession_community_pharmacist_description = -391484036;

        public const int querytype_settler_nameplural = 146849726;

        public const int querytype_productionbuilding_nameplural = -2132658892;

        public const int profession_processed_refiner_nameplural = 1416330375;

        public const int profession_production_vulcanizer_description = -2033275809;

        public const int profession_industry_powdermaker_name = -135464113;

        public const int groundtype_zonefertile_description = -1945630920;

        public const int profession_production_weaver_name = 655671091;

        public const int profession_raw_claydigger_glossary = 944858606;

        public const int profession_community_papermanufacturer_nameplural = 1069925570;

        public const int profession_raw_forester_name = 1171137546;

        public const int profession_raw_gardener_name = 1003199678;

        public const int groundtype_zonefertile_name = -1074192579;

        public const int profession_raw_lumberjack_name = 858466172;

        public const int groundtype_zonemountain_description = -1735457266;

        public const int profession_raw_none_nameplural = 1627528124;

        public const int groundtype_zonemountain_name = 1695267055;

        public const int profession_raw_swampfarmer_nameplural = -296321817;

        public const int groundtype_zoneruin_description = -971597583;

        public const int groundtype_zonestreet_description = 1187483882;

        public const int groundtype_zoneswamp_description = 1283124633;

        public const int groundtype_zonetointerarea_description = -1852844707;

        public const int profession_mine_copperminer_glossary = 43831582;

        public const int profession_raw_builder_glossary = -1089159446;

        public const int profession_raw_miner_description = 773829940;

        public const int profession_raw_sulfurcollector_description = -766770613;

        public const int querytype_scrap_name = 1686601702;

        public const int querytype_settler_description = -632357699;

        public const int profession_water_watercarrier_description = 1470865651;

        public const int profession_water_description = 14736785;

        /// <summary>
        /// profession_task_ subjects are woodcollector, scrapcollector and foodcollector. Each
        /// set's name, description, nameplural and glossary are split between this run and the
        /// next.
        /// </summary>
        public const int profession_task_woodcollector_name = -454793461;

        public const int profession_task_woodcollector_description = 125314538;

        public const int profession_task_scrapcollector_name = 752730275;

        public const int profession_task_scrapcollector_description = 536514120;

        public const int profession_task_foodcollector_nameplural = 385926916;

        public const int profession_task_foodcollector_glossary = -1782153793;

        public const int profession_task_description = 121178609;

        public const int profession_storage_vehiclemechanic_name = 1710776733;

        public const int profession_processed_name = 989110007;

        public const int profession_community_pharmacist_glossary = -1939383466;

        public const int querytype_scrap_description = -1673973433;

        public const int profession_raw_recycler_name = -1622315969;

        public const int profession_community_roaster_name = -1797664463;

        public const int profession_industry_steelworker_name = -86585615;

        public const int profession_production_vulcanizer_glossary = -294898405;

        public const int profession_production_weaver_description = -1474695442;

        public const int profession_raw_botanist_description = 1927327683;

        public const int profession_raw_builder_name = 1192462235;

        public const int profession_raw_claydigger_name = -562634909;

        public const int profession_raw_description = 812130960;

        public const int profession_raw_forester_nameplural = 379242656;

        public const int profession_raw_gardener_nameplural = 1381709352;

        public const int profession_raw_lumberjack_nameplural = -986456514;

        public const int profession_raw_miner_name = 1650747919;

        public const int profession_raw_salvager_description = 1388097378;

        public const int profession_raw_sulfurcollector_glossary = 205880319;

        public const int profession_storage_description = 740410401;

        public const int profession_storage_vehiclemechanic_glossary = -1788948680;

        public const int groundtype_zoneruin_name = -758190640;

        public const int groundtype_zonestreet_name = -783465751;

        public const int groundtype_zoneswamp_name = -1115364450;

        public const int profession_food_description = 618164200;

        public const int profession_production_weaver_nameplural = 8889045;

        public const int profession_raw_lumberjack_glossary = 862261197;

        public const int profession_raw_miner_glossary = -1604148306;

        public const int profession_storage_vehiclemechanic_description = 1063229922;

        public const int querytype_scrap_nameplural = -1190038820;

        public const int profession_water_watercarrier_glossary = -1316026761;

        public const int profession_water_name = -175771242;

        public const int profession_task_woodcollector_nameplural = -523461675;

        public const int profession_task_woodcollector_glossary = 1574130800;

        public const int profession_task_scrapcollector_nameplural = -522532443;

        public const int profession_task_scrapcollector_glossary = -325049774;

        public const int profession_task_name = -1036695630;

        public const int profession_task_foodcollector_name = -138415142;

        public const int profession_task_foodcollector_description = 329037403;

        public const int profession_storage_vehiclemechanic_nameplural = -1435591561;

        /// <summary>
        /// bridgePatches Dialog006 is declared here, Dialog007 to Dialog012 shortly below, and
        /// Dialog000 to Dialog004, Name000 and Title000 much later. Index order and declaration
        /// order disagree throughout this set.
        /// </summary>
        public const int content_poiSet_bridgePatches_Dialog006 = -1259275909;

        public const int content_poiSet_claypitDigger_Dialog005 = -820448345;

        public const int content_poiSet_claypitDigger_Button000 = 2092766228;

        public const int content_poiSet_claypitDigger_Dialog006 = 1908435010;

        public const int content_poiSet_claypitDigger_Dialog014 = 745635595;

        public const int content_poiSet_claypitDigger_Dialog016 = 1908435009;

        /// <summary>
        /// ui_savegameTitle and its _placeholder variant sit next to ui_autoSavegameTitle and
        /// ui_save; ui_autoSavegameTimer and ui_autoSavegame_noDiskSpace are declared later with
        /// different spelling of the joining segments.
        /// </summary>
        public const int ui_savegameTitle = -1320169720;

        public const int ui_savegameTitle_placeholder = 1343798162;

        public const int ui_autoSavegameTitle = 1862350479;

        public const int ui_save = -1234763240;

        public const int building_raw_woodcuttinglodge02_name = -1929431866;

        public const int building_raw_woodcuttinglodge02_nameplural = -181101988;

        public const int building_raw_woodcuttinglodge02_description = 1316988549;

        public const int building_raw_woodcuttinglodge02_glossary = -243723163;

        public const int content_generic_button_use = 94190098;

        public const int content_poiSet_bridgePatches_Dialog007 = 306808032;

        public const int content_poiSet_bridgePatches_Dialog008 = -96476495;

        public const int content_poiSet_bridgePatches_Dialog009 = 1469607446;

        public const int content_poiSet_bridgePatches_Dialog010 = -452706856;

        public const int content_poiSet_bridgePatches_Dialog011 = 1113377085;

        public const int content_poiSet_bridgePatches_Dialog012 = 710092558;

        public const int ui_requirements = 1620745751;

        public const int ui_missionUpdate = -1313716124;

        public const int ui_expeditionUnlock_bridge_title = 1843194825;

        public const int ui_expeditionUnlock_bridge_message = 870203046;

        public const int ui_expeditionUnlock_resourcePOI_title = 2109101812;

        public const int ui_expeditionUnlock_resourcePOI_message = -1187211459;

        public const int ui_expeditionUnlock_trader_title = -2077579386;

        public const int ui_expeditionUnlock_trader_message = -1456207975;

        public const int ui_swapSingle = 1031829454;

        public const int ui_swapMultiple = 1513187710;

        public const int ui_swapAll = -1222286909;

        /// <summary>
        /// content_expeditionBarks_ keys cover eight actions (fail, loot, move, moveToInteraction,
        /// moveVehicle, select, selectVehicle, success), each in a Single and a Multiple variant
        /// numbered 00 to 03, declared as a complete block. Code picking one must build the action,
        /// variant and a two-digit index from 00 to 03.
        /// </summary>
        public const int content_expeditionBarks_failMultiple_00 = -45222508;

        public const int content_expeditionBarks_failMultiple_01 = -45222507;

        public const int content_expeditionBarks_failMultiple_02 = -45222506;

        public const int content_expeditionBarks_failMultiple_03 = -45222505;

        public const int content_expeditionBarks_failSingle_00 = 2132129724;

        public const int content_expeditionBarks_failSingle_01 = 2132129723;

        public const int content_expeditionBarks_failSingle_02 = 2132129726;

        public const int content_expeditionBarks_failSingle_03 = 2132129725;

        public const int content_expeditionBarks_lootMultiple_00 = 1416066566;

        public const int content_expeditionBarks_lootMultiple_01 = 1416066567;

        public const int content_expeditionBarks_lootMultiple_02 = 1416066568;

        public const int content_expeditionBarks_lootMultiple_03 = 1416066569;

        public const int content_expeditionBarks_lootSingle_00 = -1327903334;

        public const int content_expeditionBarks_lootSingle_01 = -1327903335;

        public const int content_expeditionBarks_lootSingle_02 = -1327903332;

        public const int content_expeditionBarks_lootSingle_03 = -1327903333;

        public const int content_expeditionBarks_moveMultiple_00 = -622091709;

        public const int content_expeditionBarks_moveMultiple_01 = -622091708;

        public const int content_expeditionBarks_moveMultiple_02 = -622091707;

        public const int content_expeditionBarks_moveMultiple_03 = -622091706;

        public const int content_expeditionBarks_moveSingle_00 = 89529709;

        public const int content_expeditionBarks_moveSingle_01 = 89529708;

        public const int content_expeditionBarks_moveSingle_02 = 89529711;

        public const int content_expeditionBarks_moveSingle_03 = 89529710;

        public const int content_expeditionBarks_moveToInteractionMultiple_00 = 845021406;

        public const int content_expeditionBarks_moveToInteractionMultiple_01 = -1883861949;

        public const int content_expeditionBarks_moveToInteractionMultiple_02 = 2007820820;

        public const int content_expeditionBarks_moveToInteractionMultiple_03 = -721062535;

        public const int content_expeditionBarks_moveToInteractionSingle_00 = 521353182;

        public const int content_expeditionBarks_moveToInteractionSingle_01 = -1044730759;

        public const int content_expeditionBarks_moveToInteractionSingle_02 = 1684152596;

        public const int content_expeditionBarks_moveToInteractionSingle_03 = 118068655;

        public const int content_expeditionBarks_moveVehicleMultiple_00 = -1845471041;

        public const int content_expeditionBarks_moveVehicleMultiple_01 = -279387100;

        public const int content_expeditionBarks_moveVehicleMultiple_02 = 1286696841;

        public const int content_expeditionBarks_moveVehicleMultiple_03 = -1442186514;

        public const int content_expeditionBarks_moveVehicleSingle_00 = -2136619303;

        public const int content_expeditionBarks_moveVehicleSingle_01 = 592264052;

        public const int content_expeditionBarks_moveVehicleSingle_02 = 995548579;

        public const int content_expeditionBarks_moveVehicleSingle_03 = -570535362;

        public const int content_expeditionBarks_selectMultiple_00 = -1568290908;

        public const int content_expeditionBarks_selectMultiple_01 = -1568290909;

        public const int content_expeditionBarks_selectMultiple_02 = -1568290910;

        public const int content_expeditionBarks_selectMultiple_03 = -1568290911;

        public const int content_expeditionBarks_selectSingle_00 = 2091728368;

        public const int content_expeditionBarks_selectSingle_01 = 2091728369;

        public const int content_expeditionBarks_selectSingle_02 = 2091728366;

        public const int content_expeditionBarks_selectSingle_03 = 2091728367;

        public const int content_expeditionBarks_selectVehicleMultiple_00 = -779610274;

        public const int content_expeditionBarks_selectVehicleMultiple_01 = 786473667;

        public const int content_expeditionBarks_selectVehicleMultiple_02 = 383189140;

        public const int content_expeditionBarks_selectVehicleMultiple_03 = 1949273081;

        public const int content_expeditionBarks_selectVehicleSingle_00 = 235503198;

        public const int content_expeditionBarks_selectVehicleSingle_01 = -1330580743;

        public const int content_expeditionBarks_selectVehicleSingle_02 = 1398302612;

        public const int content_expeditionBarks_selectVehicleSingle_03 = -167781329;

        public const int content_expeditionBarks_successMultiple_00 = 1875012565;

        public const int content_expeditionBarks_successMultiple_01 = 308928624;

        public const int content_expeditionBarks_successMultiple_02 = -1257155317;

        public const int content_expeditionBarks_successMultiple_03 = 1471728038;

        public const int content_expeditionBarks_successSingle_00 = -1834842617;

        public const int content_expeditionBarks_successSingle_01 = -268758676;

        public const int content_expeditionBarks_successSingle_02 = -672043203;

        public const int content_expeditionBarks_successSingle_03 = 894040738;

        /// <summary>
        /// content_settlerBarks_ keys cover happiness, health and radiation at High, Medium and
        /// Low, each numbered 01 to 03. The index starts at 01 here, unlike the 00-based
        /// expeditionBarks above, so an index built from zero would name no key in this family.
        /// </summary>
        public const int content_settlerBarks_happinessHigh_01 = 430421438;

        public const int content_settlerBarks_happinessHigh_02 = 430421441;

        public const int content_settlerBarks_happinessHigh_03 = 430421440;

        public const int content_settlerBarks_happinessMedium_01 = -1758216847;

        public const int content_settlerBarks_happinessMedium_02 = -1758216850;

        public const int content_settlerBarks_happinessMedium_03 = -1758216849;

        public const int content_settlerBarks_happinessLow_01 = 2043222056;

        public const int content_settlerBarks_happinessLow_02 = 477138115;

        public const int content_settlerBarks_happinessLow_03 = -1088945826;

        public const int content_settlerBarks_healthHigh_01 = -1681694471;

        public const int content_settlerBarks_healthHigh_02 = -1278409944;

        public const int content_settlerBarks_healthHigh_03 = 1450473411;

        public const int content_settlerBarks_healthMedium_01 = 1394630936;

        public const int content_settlerBarks_healthMedium_02 = 991346409;

        public const int content_settlerBarks_healthMedium_03 = -1737536946;

        public const int content_settlerBarks_healthLow_01 = -653277093;

        public const int content_settlerBarks_healthLow_02 = -653277092;

        public const int content_settlerBarks_healthLow_03 = -653277091;

        public const int content_settlerBarks_radiationHigh_01 = 724780708;

        public const int content_settlerBarks_radiationHigh_02 = 724780705;

        public const int content_settlerBarks_radiationHigh_03 = 724780706;

        public const int content_settlerBarks_radiationMedium_01 = 1884866737;

        public const int content_settlerBarks_radiationMedium_02 = 1884866740;

        public const int content_settlerBarks_radiationMedium_03 = 1884866739;

        public const int content_settlerBarks_radiationLow_01 = -2129632550;

        public const int content_settlerBarks_radiationLow_02 = -563548609;

        public const int content_settlerBarks_radiationLow_03 = 1002535332;

        /// <summary>
        /// well02 is a separate building subject with the four standard suffixes, declared apart
        /// from well; technology_economy_building_water_well02_ refers to it.
        /// </summary>
        public const int building_water_well02_name = -1830230729;

        public const int building_water_well02_nameplural = 2011302881;

        public const int building_water_well02_description = -977323400;

        public const int building_water_well02_glossary = -470209854;

        public const int ui_notificationhighlight_zoneOccupied = -1078764975;

        /// <summary>
        /// These buffTrigger_ pairs (coalBuilding, brickKiln, ironCaster, copperCaster, leadCaster,
        /// vulcanizer) use camel case in the subject segment, while the matching building_ keys use
        /// all lower case (coalmaker, brickkiln, ironcaster).
        /// </summary>
        public const int buffTrigger_coalBuilding_description = -1386864452;

        public const int buffTrigger_coalBuilding_name = 1843199095;

        public const int buffTrigger_brickKiln_description = -629101104;

        public const int buffTrigger_brickKiln_name = -892224943;

        public const int buffTrigger_ironCaster_description = 341238241;

        public const int buffTrigger_ironCaster_name = -235656122;

        public const int buffTrigger_copperCaster_description = -103384602;

        public const int buffTrigger_copperCaster_name = -341811263;

        public const int buffTrigger_leadCaster_description = -11545925;

        public const int buffTrigger_leadCaster_name = 2021512598;

        public const int buffTrigger_vulcanizer_description = 2068221180;

        public const int buffTrigger_vulcanizer_name = -1183938409;

        /// <summary>
        /// profession_industry_miner_ is a full set, separate from profession_raw_miner_ declared
        /// elsewhere. The category-level keys that follow (production, industry, community) give
        /// each category a _name and _description.
        /// </summary>
        public const int profession_industry_miner_description = -2015737890;

        public const int profession_industry_miner_glossary = -1078930340;

        public const int profession_industry_miner_name = 687091773;

        public const int profession_industry_miner_nameplural = -699582053;

        public const int profession_production_name = 911294904;

        public const int profession_production_description = -691809481;

        public const int profession_industry_name = -1633708381;

        public const int profession_industry_description = -1887530206;

        public const int profession_community_name = 2030434944;

        public const int profession_community_description = 606043515;

        /// <summary>
        /// ui_common_levels_ keys give one word each for low, medium, high, off and on.
        /// </summary>
        public const int ui_common_levels_low = -1888724537;

        public const int ui_common_levels_medium = -1085400292;

        public const int ui_common_levels_high = 741432017;

        public const int ui_common_levels_off = 1411457044;

        public const int ui_common_levels_on = 674444682;

        public const int ui_mainmenu_options_graphics_antialiasing = 1438460693;

        public const int ui_mainmenu_options_graphics_bloom = 522879514;

        public const int ui_pinProfessionInfo = -49992242;

        public const int ui_pinnedProfessions = 821137078;

        public const int ui_increaseMultiple = 289081703;

        /// <summary>
        /// The houseeconomy and houseecology subjects and their 02 variants are declared here, away
        /// from housesociety. Their 03 variants come later, and the basic technology key for
        /// houseeconomy is spelled houseeconomie, so it cannot be found by reusing the building
        /// subject.
        /// </summary>
        public const int building_housing_houseeconomy02_name = -2142478943;

        public const int building_housing_houseeconomy02_nameplural = -1865678717;

        public const int building_housing_houseeconomy02_description = -873371936;

        public const int building_housing_houseeconomy02_glossary = 1762250882;

        public const int building_housing_houseecology02_name = 2145306377;

        public const int building_housing_houseecology02_nameplural = 1360437099;

        public const int building_housing_houseecology02_description = 2034981832;

        public const int building_housing_houseecology02_glossary = 1218078186;

        public const int building_housing_houseecology_name = -817192281;

        public const int building_housing_houseecology_nameplural = 1917912105;

        public const int building_housing_houseecology_description = 2066077158;

        public const int building_housing_houseecology_glossary = 745877004;

        public const int building_housing_houseeconomy_name = -952054721;

        public const int building_housing_houseeconomy_nameplural = 757733441;

        public const int building_housing_houseeconomy_description = 1223660542;

        public const int building_housing_houseeconomy_glossary = 1222503332;

        /// <summary>
        /// SeedUnlock01 and SeedUnlock02 are separate events, each with Name000, Dialog000 and
        /// Dialog001. SeedUnlockExpedition01 further down is a third event with its own prefix.
        /// </summary>
        public const int content_Event_SeedUnlock01_Name000 = 1846229071;

        public const int content_Event_SeedUnlock01_Dialog000 = -1661834156;

        public const int content_Event_SeedUnlock01_Dialog001 = -95750215;

        public const int content_Event_SeedUnlock02_Name000 = -510323148;

        public const int content_Event_SeedUnlock02_Dialog000 = 509880803;

        public const int content_Event_SeedUnlock02_Dialog001 = -1056203138;

        public const int ui_addCell = 1441978276;

        public const int ui_removeCell = 743199963;

        public const int content_poiSet_claypitDigger_Name001 = 660664454;

        public const int content_generic_dialog_planksFail01 = -63512881;

        /// <summary>
        /// These efficiency keys extend the earlier ui_buildingefficiency_ keys. The buffPositive
        /// and buffNegative keys just below spell buildingEfficiency with a capital E and therefore
        /// form a different identifier prefix.
        /// </summary>
        public const int ui_buildingefficiency_resourceBuffActive = 1778259298;

        public const int ui_buildingefficiency_resourceBuff = 2136555580;

        public const int ui_buildingefficiency_buffActive = -241381514;

        public const int ui_buildingefficiency_buffInactive = 1590976517;

        public const int ui_buildingEfficiency_buffPositive = -2106572659;

        public const int ui_buildingEfficiency_buffNegative = -273048495;

        public const int content_generic_name_key = -1033995645;

        public const int content_generic_dialog_gotKey = -2053571734;

        public const int content_Event_IncomingRain_Name003 = 274612508;

        public const int ui_events_goals_prepareForRain = -293457244;

        public const int content_generic_dialog_noKeyFail = -384349;

        public const int ui_buildingefficiency_workAreaDistance_title = -1653001161;

        public const int ui_buildingefficiency_sameTypesNearby_title = -533097262;

        public const int ui_mainmenu_pressAny = -1148869223;

        public const int ui_productionRecipe = 220381760;

        public const int content_generic_dialog_specialLoot01 = -386421697;

        public const int ui_buildingefficiency_allBuffs = -59928318;

        public const int ui_production = 2017724334;

        public const int content_generic_name_shed = 1791946344;

        public const int content_generic_dialog_specialLoot02 = -1952505638;

        public const int ui_transferFromRuin = -1507097292;

        public const int ui_transferFromRuin_description = -124678017;

        public const int content_generic_dialog_placeLadder01 = -415431821;

        public const int ui_mainmenu_gameoptions_skipPreScreen = -387017437;

        public const int content_generic_dialog_lootCoffee01 = -1768969382;

        public const int content_generic_dialog_lootCloth01 = 1233199080;

        public const int content_generic_dialog_lootFood01 = -141253798;

        public const int content_generic_dialog_lootElectronics01 = -685784137;

        public const int content_generic_dialog_gotAxe01 = -782472594;

        public const int content_generic_name_safe = 1388662113;

        public const int content_generic_dialog_lootCarbonMask01 = 2092466689;

        public const int content_generic_dialog_lootCigars01 = -1533088037;

        public const int content_generic_dialog_gotFuel01 = 1123055752;

        public const int content_generic_dialog_generatorFail01 = 450787367;

        public const int content_generic_dialog_generatorSuccess = 1932547787;

        public const int content_generic_dialog_controlUnitFail = -1485986994;

        public const int content_generic_dialog_bridgeGapFail01 = 472765349;

        public const int content_generic_dialog_doorFail01 = 578268896;

        public const int content_generic_dialog_generatorSuccess01 = 1507152620;

        public const int content_generic_dialog_lootLiquor01 = -1657857230;

        public const int content_generic_name_bottomSupport = 1933694024;

        public const int profession_production_glazier_nameplural = 445669001;

        public const int profession_production_glazier_name = -670041985;

        public const int ui_holdToLock = -1563174258;

        public const int content_generic_name_deliveryTruck = -2035033853;

        public const int content_generic_dialog_specialLoot03 = 776377717;

        public const int profession_raw_miner_nameplural = 42128597;

        /// <summary>
        /// crematorium02 is a separate community subject with the four standard suffixes, declared
        /// apart from crematorium.
        /// </summary>
        public const int building_community_crematorium02_name = 428715183;

        public const int building_community_crematorium02_nameplural = -580659319;

        public const int building_community_crematorium02_description = -981233676;

        public const int building_community_crematorium02_glossary = -1637236898;

        public const int ui_resourceZoneInfo = 2114910553;

        public const int ui_resourceBuildingInfo = -1447223123;

        /// <summary>
        /// ui_analyticsView_ keys pair _title and _description for groundTypes, happinessHealth,
        /// health, none, production and buffs. none_description and the production and buffs pairs
        /// are declared later.
        /// </summary>
        public const int ui_analyticsView_groundTypes_title = -1186316340;

        public const int ui_analyticsView_groundTypes_description = 584505212;

        public const int ui_analyticsView_happinessHealth_title = -1113269449;

        public const int ui_analyticsView_happinessHealth_description = -1587752891;

        public const int ui_analyticsView_health_title = 1575507392;

        public const int ui_analyticsView_health_description = 817995944;

        public const int ui_analyticsView_none_title = 2085043664;

        public const int ui_workforce = -1369882401;

        public const int ui_efficiencyCalculation = -528177415;

        /// <summary>
        /// towncenter02 and graveyard are community or generic building subjects with the four
        /// standard suffixes, declared here rather than in the sorted building block.
        /// </summary>
        public const int building_generic_towncenter02_name = -1527402736;

        public const int building_generic_towncenter02_nameplural = -271355790;

        public const int building_generic_towncenter02_description = -1297903023;

        public const int building_generic_towncenter02_glossary = -871858847;

        public const int building_community_graveyard_name = -1358049836;

        public const int building_community_graveyard_nameplural = -1613308110;

        public const int building_community_graveyard_description = -442045383;

        public const int building_community_graveyard_glossary = -1135313735;

        /// <summary>
        /// technology_seed_ _name keys for thirteen crops are declared first, and their
        /// _description keys follow the building technology blocks. The sugar cane name key spells
        /// sugarCane while its description spells sugarcane, so the two suffixes cannot be built
        /// from one subject string. pear is declared separately later.
        /// </summary>
        public const int technology_seed_caoutchouc_name = -1839747529;

        public const int technology_seed_coloredplants_name = -483794063;

        public const int technology_seed_corn_name = 370731173;

        public const int technology_seed_fiber_name = -1868041209;

        public const int technology_seed_grave_name = 582529868;

        public const int technology_seed_herbs_name = 349427767;

        public const int technology_seed_potato_name = -607395772;

        public const int technology_seed_pumpkin_name = -1864705635;

        public const int technology_seed_reed_name = 1664056455;

        public const int technology_seed_sugarCane_name = 1451672778;

        public const int technology_seed_sunflower_name = -458319296;

        public const int technology_seed_watermelon_name = 724649369;

        public const int technology_seed_wheat_name = -2008197858;

        /// <summary>
        /// technology_ keys for buildings follow technology_branch_building_category_subject_suffix
        /// with _name and _description, where branch is basic, ecology, economy or society and the
        /// category and subject mostly repeat the building_ key. Each branch is a contiguous run
        /// here, but basic and further ecology and society keys are declared much later.
        /// </summary>
        public const int technology_ecology_building_food_acre02_name = -694825047;

        public const int technology_ecology_building_food_acre02_description = 444520072;

        public const int technology_ecology_building_food_aquafarm_name = 108538416;

        public const int technology_ecology_building_food_aquafarm_description = 418105967;

        public const int technology_ecology_building_food_huntinglodge_name = -963558642;

        public const int technology_ecology_building_food_huntinglodge_description = 93611629;

        public const int technology_ecology_building_raw_greenhouse_name = -929139029;

        public const int technology_ecology_building_raw_greenhouse_description = -763966362;

        public const int technology_ecology_building_raw_plantation02_name = -807862320;

        public const int technology_ecology_building_raw_plantation02_description = 1009573333;

        public const int technology_ecology_building_raw_swampfarm_name = 2060881112;

        public const int technology_ecology_building_raw_swampfarm_description = 1369737881;

        public const int technology_ecology_building_raw_treenursery_name = 589380584;

        public const int technology_ecology_building_raw_treenursery_description = -1608663641;

        public const int technology_ecology_building_raw_woodcuttinglodge02_name = 1409275512;

        public const int technology_ecology_building_raw_woodcuttinglodge02_description = 314055283;

        public const int technology_ecology_building_storage_fooddepot02_name = -599633525;

        public const int technology_ecology_building_storage_fooddepot02_description = 155082700;

        public const int technology_ecology_building_storage_waterdepot02_name = -1337137832;

        public const int technology_ecology_building_storage_waterdepot02_description = -235748035;

        public const int technology_ecology_building_water_watercollectionpoint02_name = -445975510;

        public const int technology_ecology_building_water_watercollectionpoint02_description = 1828583301;

        /// <summary>
        /// The economy branch covers industry, mine, production, raw, storage and water buildings.
        /// raw_claypit differs from the building's own category segment, which is mine.
        /// </summary>
        public const int technology_economy_building_industry_ammunitionfactory_name = 591644597;

        public const int technology_economy_building_industry_ammunitionfactory_description = 2139231162;

        public const int technology_economy_building_industry_concretefactory_name = 1869742329;

        public const int technology_economy_building_industry_concretefactory_description = 907799742;

        public const int technology_economy_building_industry_coppercaster_name = 362941291;

        public const int technology_economy_building_industry_coppercaster_description = -1674307540;

        public const int technology_economy_building_industry_ironcaster_name = 1596295244;

        public const int technology_economy_building_industry_ironcaster_description = -345035445;

        public const int technology_economy_building_industry_leadcaster_name = -464320204;

        public const int technology_economy_building_industry_leadcaster_description = 290997749;

        public const int technology_economy_building_industry_powdermaker_name = 940441701;

        public const int technology_economy_building_industry_powdermaker_description = -587843830;

        public const int technology_economy_building_industry_refinery_name = -764444946;

        public const int technology_economy_building_industry_refinery_description = -2032128209;

        public const int technology_economy_building_industry_steelworks_name = -446522953;

        public const int technology_economy_building_industry_steelworks_description = -1683548682;

        public const int technology_economy_building_mine_cementmine_name = -895037846;

        public const int technology_economy_building_mine_cementmine_description = -2078380311;

        public const int technology_economy_building_mine_coppermine_name = 1467700083;

        public const int technology_economy_building_mine_coppermine_description = -1318734476;

        public const int technology_economy_building_mine_iodinemine_name = -1760821500;

        public const int technology_economy_building_mine_iodinemine_description = -1075319419;

        public const int technology_economy_building_mine_ironmine_name = 1402928404;

        public const int technology_economy_building_mine_ironmine_description = -105508141;

        public const int technology_economy_building_mine_leadmine_name = -1035427004;

        public const int technology_economy_building_mine_leadmine_description = 1207626245;

        public const int technology_economy_building_production_brickkiln_name = -1562588356;

        public const int technology_economy_building_production_brickkiln_description = 978449175;

        public const int technology_economy_building_production_coalmaker02_name = 595395872;

        public const int technology_economy_building_production_coalmaker02_description = -354401371;

        public const int technology_economy_building_production_electrician_name = -1182597086;

        public const int technology_economy_building_production_electrician_description = -1282492601;

        public const int technology_economy_building_production_glazier_name = 376527265;

        public const int technology_economy_building_production_glazier_description = 54281788;

        public const int technology_economy_building_production_toolmaker02_name = -1098508451;

        public const int technology_economy_building_production_toolmaker02_description = -1690624328;

        public const int technology_economy_building_production_vulcanizer_name = 1960264446;

        public const int technology_economy_building_production_vulcanizer_description = 867443549;

        public const int technology_economy_building_raw_claypit_name = -1398657870;

        public const int technology_economy_building_raw_claypit_description = -821559597;

        public const int technology_economy_building_storage_materialdepot02_name = -1177305436;

        public const int technology_economy_building_storage_materialdepot02_description = 646196899;

        public const int technology_economy_building_storage_vehicleworkshop_name = -2054149942;

        public const int technology_economy_building_storage_vehicleworkshop_description = 1066323625;

        public const int technology_economy_building_water_well_name = 1672706971;

        public const int technology_economy_building_water_well_description = -938368096;

        public const int technology_economy_building_water_well02_name = -756520655;

        public const int technology_economy_building_water_well02_description = 1667809654;

        public const int technology_seed_caoutchouc_description = -1852450244;

        public const int technology_seed_coloredplants_description = 688231986;

        public const int technology_seed_corn_description = -1248625366;

        public const int technology_seed_fiber_description = -1724350040;

        public const int technology_seed_grave_description = -472738421;

        public const int technology_seed_herbs_description = 1010007126;

        public const int technology_seed_potato_description = 527174377;

        public const int technology_seed_pumpkin_description = -339620930;

        public const int technology_seed_reed_description = 701588492;

        public const int technology_seed_sugarcane_description = 179429899;

        public const int technology_seed_sunflower_description = 1561541345;

        public const int technology_seed_watermelon_description = -1751199394;

        public const int technology_seed_wheat_description = 1684263935;

        /// <summary>
        /// The society branch covers community, generic, housing and production buildings, all
        /// ending in 02 variants or the listed community subjects.
        /// </summary>
        public const int technology_society_building_community_cigarmanufactory_name = 604644738;

        public const int technology_society_building_community_cigarmanufactory_description = 2081363389;

        public const int technology_society_building_community_crematorium_name = 2103200533;

        public const int technology_society_building_community_crematorium_description = -1417340074;

        public const int technology_society_building_community_distillery_name = 211941012;

        public const int technology_society_building_community_distillery_description = -1713370855;

        public const int technology_society_building_community_hospital_name = 2109414769;

        public const int technology_society_building_community_hospital_description = 1367781814;

        public const int technology_society_building_community_market_name = 1915430901;

        public const int technology_society_building_community_market_description = 1036116400;

        public const int technology_society_building_community_papermanufactory_name = -1123651614;

        public const int technology_society_building_community_papermanufactory_description = -1521948579;

        public const int technology_society_building_community_pharmacy_name = 1796412342;

        public const int technology_society_building_community_pharmacy_description = -1465441295;

        public const int technology_society_building_community_roastery_name = 2048114106;

        public const int technology_society_building_community_roastery_description = 1857366261;

        public const int technology_society_building_community_soapmaker_name = 787790896;

        public const int technology_society_building_community_soapmaker_description = 572165297;

        public const int technology_society_building_generic_towncenter02_name = -961484920;

        public const int technology_society_building_generic_towncenter02_description = 588496589;

        public const int technology_society_building_housing_houseecology02_name = -1656340107;

        public const int technology_society_building_housing_houseecology02_description = -1844837584;

        public const int technology_society_building_housing_houseeconomy02_name = -1874423251;

        public const int technology_society_building_housing_houseeconomy02_description = -783594648;

        public const int technology_society_building_housing_housesociety02_name = 1030721195;

        public const int technology_society_building_housing_housesociety02_description = -1252304218;

        public const int technology_society_building_production_dyer_name = -1325876021;

        public const int technology_society_building_production_dyer_description = -1416129172;

        public const int technology_society_building_production_gluemixer_name = 49217253;

        public const int technology_society_building_production_gluemixer_description = 759209056;

        public const int technology_society_building_production_tailor02_name = 262055706;

        public const int technology_society_building_production_tailor02_description = 1900029723;

        /// <summary>
        /// Tutorial_Houses_groupName has a suffix used nowhere else in the content_Event_ family;
        /// it has no kind and index.
        /// </summary>
        public const int content_Event_Tutorial_Houses_groupName = -1973247178;

        /// <summary>
        /// These content_generic_name_ keys name building types (ruin, house, countryHouse and so
        /// on) and are a later addition to the name_ subfamily.
        /// </summary>
        public const int content_generic_name_ruin = -318584988;

        public const int content_generic_name_house = 120470490;

        public const int content_generic_name_countryHouse = 1571229560;

        public const int content_generic_name_apartmentBuilding = -666141368;

        public const int content_generic_name_highRise = -1695281297;

        public const int content_generic_name_barn = 730162099;

        public const int content_generic_name_warehouse = 1925653253;

        public const int content_generic_name_industry = -1768519456;

        public const int content_generic_name_windFarm = 626969132;

        public const int content_generic_name_shop = -983991190;

        public const int content_generic_name_parkingLot = 80687287;

        public const int content_generic_name_drugStore = -1834303881;

        public const int content_generic_name_gasStation = 1931171303;

        /// <summary>
        /// Title000 keys give claypitDigger and bridgePatches a title alongside their Name and
        /// Dialog keys; bridgePatches' Name000 and Dialog000 to Dialog004 follow here, long after
        /// its Dialog006 to Dialog012.
        /// </summary>
        public const int content_poiSet_claypitDigger_Title000 = -1698591326;

        public const int content_poiSet_bridgePatches_Title000 = 1994749689;

        public const int content_poiSet_bridgePatches_Name000 = -1506043144;

        public const int content_poiSet_bridgePatches_Dialog000 = -452706855;

        public const int content_poiSet_bridgePatches_Dialog001 = 1113377086;

        public const int content_poiSet_bridgePatches_Dialog002 = 710092559;

        public const int content_poiSet_bridgePatches_Dialog003 = -2018790796;

        public const int content_poiSet_bridgePatches_Dialog004 = 1872891973;

        public const int content_poiSet_claypitDigger_Dialog002 = -417163818;

        public const int content_generic_name_axe = -1107901022;

        public const int content_generic_dialog_intro12 = -402588064;

        public const int content_generic_dialog_intro13 = -1968672005;

        /// <summary>
        /// The Sickness events here are three separate events by name segment: HighHealth,
        /// LowHeatlh and LowestHealth. LowHeatlh must be written as declared, and none of them
        /// share a prefix with the earlier content_Event_Sickness_ keys.
        /// </summary>
        public const int content_Event_Sickness_HighHealth_Name000 = 2071978485;

        public const int content_Event_Sickness_HighHealth_Dialog000 = 2103248548;

        public const int content_Event_Sickness_LowHeatlh_Name000 = -158515761;

        public const int content_Event_Sickness_LowHeatlh_Dialog000 = -1035498500;

        public const int content_Event_Sickness_LowestHealth_Name000 = 1579310317;

        public const int content_Event_Sickness_LowestHealth_Dialog000 = 595926014;

        public const int content_Event_SafetyNet_LowOnWood_Dialog002 = 1348877954;

        public const int content_Event_SafetyNet_UnprotectedRadiation_Dialog002 = -1888535116;

        public const int content_Event_SeedUnlockExpedition01_Name000 = -2129578566;

        public const int content_Event_SeedUnlockExpedition01_Dialog000 = -220653459;

        public const int content_Event_SeedUnlockExpedition01_Dialog001 = -1786737400;

        public const int content_Event_GenericUnlock_Name000 = 1869634124;

        public const int content_Event_GenericUnlock_Dialog000 = -361880317;

        public const int content_generic_dialog_investigateVehicle = 1217076834;

        public const int ui_resourcePOI_name = 1480728651;

        public const int ui_resourcePOI_namePlural = 723727981;

        public const int ui_events_goals_healthGoal = 653260071;

        public const int ui_events_goals_radiationGoal = -823257688;

        public const int content_Event_CarUnlockExpedition01_Dialog000 = -996930894;

        /// <summary>
        /// bus and van are unit_vehicle_ subjects with the four standard suffixes, declared name
        /// first; truck follows later in the same order.
        /// </summary>
        public const int unit_vehicle_bus_name = 2058391200;

        public const int unit_vehicle_bus_nameplural = -1339965158;

        public const int unit_vehicle_bus_description = -234115589;

        public const int unit_vehicle_bus_glossary = 2014248399;

        public const int unit_vehicle_van_name = -1630628529;

        public const int unit_vehicle_van_nameplural = -453309239;

        public const int unit_vehicle_van_description = 1646931924;

        public const int unit_vehicle_van_glossary = -1619987282;

        public const int content_poiSet_mini_carWorkshop_Dialog001 = 727298434;

        public const int ui_tradeRoutes_waypointInfo = 462389037;

        public const int ui_tradeRoutes_removeTradeRoute = 619140941;

        public const int ui_tradeRoutes_removeWaypoint = -220519871;

        public const int content_generic_dialog_specialFinding01 = -1916099688;

        public const int content_generic_dialog_specialFinding02 = -1916099687;

        public const int ui_mainmenu_options_graphics_restartDisclaimer = -1010411835;

        public const int ui_mainmenu_options_graphics_restartRequired = 1807647703;

        public const int content_poiSet_mini_carWorkshop_Name000 = 158910972;

        public const int ui_events_goals_occupyZonesWithResource = 412384840;

        public const int ui_events_goals_roadCellsBuilt = -1588530843;

        public const int ui_events_goals_happinessTrendGoal = -1193490831;

        public const int profession_raw_name = -345118315;

        public const int technology_vehicle_buggy_name = -104587188;

        public const int technology_vehicle_buggy_description = -540975279;

        public const int technology_seed_pear_name = -621146625;

        public const int technology_seed_pear_description = 1737039076;

        /// <summary>
        /// content_Event_Tutorial_ keys run from Name000 to Name046 and Dialog000 to Dialog085,
        /// with Name and Dialog indices counted independently. Nothing in the names ties a Dialog
        /// to a Name, and both kinds are spread across several runs further down, so the full
        /// identifier is the only way to reach one.
        /// </summary>
        public const int content_Event_Tutorial_Name000 = 1788918553;

        public const int content_Event_Tutorial_Dialog000 = -1872101340;

        public const int content_Event_Tutorial_Dialog001 = 856782015;

        public const int content_Event_Tutorial_Name001 = -939964802;

        public const int content_Event_Tutorial_Dialog002 = 1260066542;

        public const int content_Event_Tutorial_Dialog003 = -306017399;

        public const int content_Event_Tutorial_Name002 = 626119139;

        public const int content_Event_Tutorial_Dialog004 = 453497488;

        public const int content_Event_Tutorial_Dialog005 = -1112586453;

        public const int content_Event_Tutorial_Name003 = -2102764216;

        public const int content_Event_Tutorial_Dialog006 = -709301926;

        public const int content_Event_Tutorial_Dialog007 = 2019581429;

        public const int content_Event_Tutorial_Name004 = -180449915;

        public const int content_Event_Tutorial_Dialog009 = 1213012375;

        public const int content_Event_Tutorial_Name005 = 1385634026;

        public const int content_Event_Tutorial_Dialog011 = 856782014;

        public const int content_Event_Tutorial_Name006 = -1343249329;

        public const int content_Event_Tutorial_Dialog012 = 1260066541;

        public const int content_Event_Tutorial_Dialog013 = -306017400;

        public const int content_Event_Tutorial_Name007 = 222834612;

        public const int content_Event_Tutorial_Dialog014 = 453497487;

        public const int content_Event_Tutorial_Dialog015 = -1112586454;

        public const int content_Event_Tutorial_Name008 = 1432688193;

        public const int content_Event_Tutorial_Dialog016 = -709301927;

        public const int content_Event_Tutorial_Dialog017 = 2019581428;

        public const int content_Event_Tutorial_Name009 = -1296195162;

        public const int content_Event_Tutorial_Dialog018 = -1515870981;

        public const int content_Event_Tutorial_Dialog019 = 1213012374;

        public const int content_Event_Tutorial_Name010 = 1788918552;

        public const int content_Event_Tutorial_Dialog020 = -1872101342;

        public const int content_Event_Tutorial_Dialog021 = 856782013;

        public const int ui_tradeRouteUnitInfo_activeTradeRoute = -1694429288;

        public const int ui_tradeRouteUnitInfo_pausedTradeRoute = -270251592;

        public const int ui_events_goals_professionAmountGoal = 22814325;

        public const int ui_tradeRouteUnitInfo_resumeTradeRoute = -1743711559;

        public const int ui_tradeRouteUnitInfo_pauseTradeRoute = -277322674;

        public const int ui_tradeRoutes_loadVehicle = -1035742604;

        public const int ui_tradeRoutes_unloadVehicle = -604767195;

        public const int content_Event_Tutorial_Name011 = -939964803;

        public const int content_Event_Tutorial_Dialog022 = 1260066540;

        public const int content_Event_Tutorial_Dialog023 = -306017401;

        public const int content_Event_Tutorial_Name012 = 626119138;

        public const int content_Event_Tutorial_Dialog024 = 453497486;

        public const int content_Event_Tutorial_Dialog025 = -1112586455;

        public const int content_Event_Tutorial_Name013 = -2102764217;

        public const int content_Event_Tutorial_Dialog026 = -709301928;

        public const int content_Event_Tutorial_Dialog027 = 2019581427;

        public const int content_Event_Tutorial_Name014 = -180449916;

        public const int content_Event_Tutorial_Dialog028 = -1515870982;

        public const int content_Event_Tutorial_Dialog029 = 1213012373;

        public const int content_Event_Tutorial_Name015 = 1385634025;

        public const int content_Event_Tutorial_Dialog030 = -1872101343;

        public const int content_Event_Tutorial_Dialog031 = 856782012;

        public const int content_Event_Tutorial_Name016 = -1343249330;

        public const int content_Event_Tutorial_Dialog032 = 1260066539;

        public const int content_Event_Tutorial_Dialog033 = -306017402;

        public const int content_Event_Tutorial_Name017 = 222834611;

        public const int content_Event_Tutorial_Dialog034 = 453497485;

        public const int content_Event_Tutorial_Dialog035 = -1112586456;

        public const int content_Event_Tutorial_Name018 = 1432688192;

        public const int content_Event_Tutorial_Dialog036 = -709301929;

        public const int content_Event_Tutorial_Dialog037 = 2019581426;

        public const int content_Event_Tutorial_Name019 = -1296195163;

        public const int content_Event_Tutorial_Dialog038 = -1515870983;

        public const int content_Event_Tutorial_Dialog039 = 1213012372;

        /// <summary>
        /// Here Dialog040 is declared before Name020, the reverse of the preceding pattern of each
        /// Name followed by its Dialogs. Later runs switch between both orders.
        /// </summary>
        public const int content_Event_Tutorial_Dialog040 = -1872101336;

        public const int content_Event_Tutorial_Name020 = 1788918555;

        public const int content_Event_Tutorial_Dialog041 = 856782019;

        public const int content_Event_Tutorial_Name021 = -939964800;

        public const int content_Event_Tutorial_Dialog042 = 1260066546;

        public const int content_Event_Tutorial_Dialog043 = -306017395;

        public const int content_Event_Tutorial_Name022 = 626119141;

        public const int content_Event_Tutorial_Dialog044 = 453497492;

        public const int content_Event_Tutorial_Dialog045 = -1112586449;

        public const int content_Event_Tutorial_Name023 = -2102764214;

        public const int content_Event_Tutorial_Dialog046 = -709301922;

        public const int content_Event_Tutorial_Dialog047 = 2019581433;

        public const int content_Event_Tutorial_Name024 = -180449913;

        public const int content_Event_Tutorial_Dialog048 = -1515870976;

        public const int content_Event_Tutorial_Dialog049 = 1213012379;

        public const int content_Event_Tutorial_Name025 = 1385634028;

        public const int content_Event_Tutorial_Dialog050 = -1872101337;

        public const int content_Event_Tutorial_Dialog051 = 856782018;

        public const int content_Event_Tutorial_Name026 = -1343249327;

        public const int content_Event_Tutorial_Dialog052 = 1260066545;

        public const int content_Event_Tutorial_Dialog053 = -306017396;

        public const int content_Event_Tutorial_Name027 = 222834614;

        public const int content_Event_Tutorial_Dialog054 = 453497491;

        public const int content_Event_Tutorial_Dialog055 = -1112586450;

        public const int content_Event_Tutorial_Name028 = 1432688195;

        public const int content_Event_Tutorial_Dialog056 = -709301923;

        public const int content_Event_Tutorial_Dialog057 = 2019581432;

        public const int content_Event_Tutorial_Name029 = -1296195160;

        public const int content_Event_Tutorial_Dialog058 = -1515870977;

        public const int content_Event_Tutorial_Dialog059 = 1213012378;

        public const int content_Event_Tutorial_Name030 = 1788918554;

        public const int content_Event_Tutorial_Dialog060 = -1872101338;

        public const int content_Event_Tutorial_Dialog061 = 856782017;

        public const int content_Event_Tutorial_Name031 = -939964801;

        public const int content_Event_Tutorial_Dialog062 = 1260066544;

        public const int content_Event_Tutorial_Name032 = 626119140;

        public const int content_Event_Tutorial_Dialog063 = -306017397;

        public const int content_Event_Tutorial_Dialog064 = 453497490;

        public const int content_Event_Tutorial_Name033 = -2102764215;

        public const int content_Event_Tutorial_Dialog065 = -1112586451;

        public const int content_Event_Tutorial_Dialog066 = -709301924;

        public const int content_Event_Tutorial_Name034 = -180449914;

        public const int content_Event_Tutorial_Dialog067 = 2019581431;

        public const int content_Event_Tutorial_Dialog068 = -1515870978;

        public const int content_Event_Tutorial_Name035 = 1385634027;

        public const int content_Event_Tutorial_Dialog069 = 1213012377;

        public const int content_Event_Tutorial_Dialog070 = -1872101339;

        public const int content_Event_Tutorial_Name036 = -1343249328;

        public const int content_Event_Tutorial_Dialog071 = 856782016;

        public const int content_Event_Tutorial_Name037 = 222834613;

        public const int content_Event_Tutorial_Dialog072 = 1260066543;

        public const int content_Event_Tutorial_Dialog073 = -306017398;

        public const int ui_events_goals_resourceTrendGoal = -1280707716;

        public const int content_Event_Tutorial_Name038 = 1432688194;

        public const int ui_events_goals_healthTrendGoal = 619292378;

        public const int ui_rewards = -32715945;

        public const int ui_noEvents = 1269015545;

        public const int ui_mainmenu_options_graphics_lowGPUMemory = -1146372484;

        public const int ui_events_goals_resourcesInSlotInventory = -1556069998;

        /// <summary>
        /// The DuringDrought and DuringRadiation safety-net events are separate event names from
        /// NoWater, NoFood and NoRadiationProtection above. Dialog002 is declared before Dialog001
        /// in the NoWaterDuringDrought event.
        /// </summary>
        public const int content_Event_SafetyNet_NoWaterDuringDrought_Name000 = -1122827847;

        public const int content_Event_SafetyNet_NoWaterDuringDrought_Dialog000 = -1860824778;

        public const int content_Event_SafetyNet_NoWaterDuringDrought_Dialog002 = -698025364;

        public const int content_Event_SafetyNet_NoWaterDuringDrought_Dialog001 = -294740837;

        public const int content_Event_SafetyNet_NoFoodDuringDrought_Name000 = -255029418;

        public const int content_Event_SafetyNet_NoFoodDuringDrought_Dialog000 = 1386663349;

        public const int content_Event_SafetyNet_NoFoodDuringDrought_Dialog001 = 1386663348;

        public const int content_Event_SafetyNet_NoFoodDuringDrought_Dialog002 = 1386663347;

        public const int content_Event_SafetyNet_NoProtectionDuringRadiation_Name000 = 2141999607;

        public const int content_Event_SafetyNet_NoProtectionDuringRadiation_Dialog000 = 1225291742;

        public const int content_Event_SafetyNet_NoProtectionDuringRadiation_Dialog001 = 1225291741;

        public const int content_Event_SafetyNet_LowHealth_Name000 = 2127927773;

        public const int content_Event_SafetyNet_LowHealth_Dialog000 = -2117509450;

        public const int content_Event_SafetyNet_LowHealth_Dialog001 = -2117509449;

        /// <summary>
        /// content_Event_Happiness_ events are named by a further segment (Exodus, Steal,
        /// Outlander, Demand_BetterHouses, Outrage, GrandExodus, Demand_BestHouses, LargeSteal,
        /// Festival and several Demand_ subjects). The Demand_ events add one more segment for the
        /// demanded subject.
        /// </summary>
        public const int content_Event_Happiness_Exodus_Name000 = 1949312017;

        public const int content_Event_Happiness_Exodus_Dialog000 = 1695702670;

        public const int content_Event_Happiness_Steal_Name000 = -2129433236;

        public const int content_Event_Happiness_Steal_Dialog000 = -25360695;

        public const int content_generic_dialog_bridgeGapFail02 = 876049876;

        public const int content_Event_Tutorial_Name039 = -1296195161;

        public const int content_Event_Tutorial_Dialog074 = 453497489;

        public const int content_poiSet_scrapyard_Dialog000 = 930147003;

        /// <summary>
        /// logistician is a community profession with the four standard suffixes declared together.
        /// claydigger's nameplural follows it.
        /// </summary>
        public const int profession_community_logistician_name = -2004202729;

        public const int profession_community_logistician_nameplural = 500074525;

        public const int profession_community_logistician_description = 1752735634;

        public const int profession_community_logistician_glossary = 2068724328;

        public const int profession_raw_claydigger_nameplural = -2050086259;

        public const int content_Event_Tutorial_DemoMission_Name000 = -349489975;

        public const int content_Event_Tutorial_DemoMission_Dialog000 = 2031802324;

        public const int ui_mainmenu_audiooptions_volumeenvironment = -1930149206;

        /// <summary>
        /// ui_common_ keys hold single shared words and headings; common, category,
        /// Headlines_Tutorial, session, Loading and reset vary in case and must be written as
        /// declared.
        /// </summary>
        public const int ui_common_common = 617845752;

        public const int ui_common_category = 876887041;

        public const int ui_common_Headlines_Tutorial = 788223619;

        public const int ui_common_session = -534160613;

        /// <summary>
        /// ui_mainmenu_sessionOptions_ keys usually pair a setting with a _Description key ending
        /// in a capital D. This differs from the lower-case _description used by most other
        /// families, so a suffix built by one rule reaches only one of the two styles.
        /// </summary>
        public const int ui_mainmenu_sessionOptions_ruinSetCount = -1045681866;

        public const int ui_mainmenu_sessionOptions_ruinSetCount_Description = -27206083;

        public const int ui_mainmenu_sessionOptions_advanced = 1557641739;

        public const int ui_mainmenu_sessionOptions_testing_ResetToDefaultSeed = -789144116;

        public const int content_Event_Tutorial_Name040 = 1788918549;

        public const int content_Event_Tutorial_Name041 = -939964806;

        public const int content_Event_Tutorial_Name042 = 626119135;

        public const int ui_techPoints_title = -320533135;

        public const int ui_techPoints_description = 759735315;

        public const int ui_unlockTech = 14326541;

        public const int ui_researchCosts = 827275786;

        public const int ui_research_researchInfo = -607131536;

        public const int ui_events_goals_establishTradeRoute = 710949096;

        public const int content_Event_SafetyNet_NoZone_Name000 = -232838924;

        public const int content_Event_SafetyNet_NoZone_Dialog000 = 1186658817;

        public const int ui_research_layerInfo = 2088771450;

        public const int content_generic_dialog_intro14 = -1565387478;

        public const int ui_common_Loading = -892601261;

        /// <summary>
        /// ui_loading_tip1 to ui_loading_tip20 are declared in numeric order without zero padding,
        /// unlike settlement_name_ and scrappile_ keys. A ui_loading_usefulTip key follows as a
        /// separate heading.
        /// </summary>
        public const int ui_loading_tip1 = -1661835356;

        public const int ui_loading_tip2 = -1661835355;

        public const int ui_loading_tip3 = -1661835354;

        public const int ui_loading_tip4 = -1661835361;

        public const int ui_loading_tip5 = -1661835360;

        public const int ui_loading_tip6 = -1661835359;

        public const int ui_loading_tip7 = -1661835358;

        public const int ui_loading_tip8 = -1661835365;

        public const int ui_loading_tip9 = -1661835364;

        public const int ui_loading_tip10 = 1450041716;

        public const int ui_loading_tip11 = -116042225;

        public const int ui_loading_tip12 = -1682126166;

        public const int ui_loading_tip13 = 1046757189;

        public const int ui_loading_tip14 = -875557112;

        public const int ui_loading_tip15 = 1853326243;

        public const int ui_loading_tip16 = 287242302;

        public const int ui_loading_tip17 = -1278841639;

        public const int ui_loading_tip18 = 1806272076;

        public const int ui_loading_tip19 = 240188135;

        public const int ui_loading_tip20 = 1450041717;

        public const int ui_loading_usefulTip = -530990997;

        public const int ui_expedition_techPointInfo = 1507528937;

        public const int content_Event_GoMakeAnExpedition_Name000 = -795785251;

        public const int content_Event_GoMakeAnExpedition_Dialog000 = -381949554;

        public const int ui_events_goals_techPointsAmountGoal = -1408327260;

        /// <summary>
        /// ui_legalAgreement_ keys hold a header, agree and disagree options and details.
        /// ui_legalAgreementBacktrace and ui_legalAgreementFeedback join the segments without an
        /// underscore, and ui_mainmenu_gameoptions_ has matching keys.
        /// </summary>
        public const int ui_legalAgreement_Header = 1924282974;

        public const int ui_legalAgreementBacktrace = -1924020162;

        public const int ui_legalAgreement_agree = -553205459;

        public const int ui_legalAgreement_disagree = -619730741;

        public const int ui_lockedTech = 136150071;

        public const int ui_needsresearch_building2 = 1661023286;

        public const int ui_mainmenu_gameoptions_legalAgreementBacktrace = -481769750;

        public const int content_Event_Tutorial_Name043 = -2102764220;

        public const int content_Event_Tutorial_Dialog075 = -1112586452;

        public const int content_Event_Tutorial_Name044 = -180449919;

        public const int content_Event_Tutorial_Dialog076 = -709301925;

        public const int content_Event_Tutorial_Dialog077 = 2019581430;

        public const int content_Event_Tutorial_Dialog078 = -1515870979;

        public const int ui_legalAgreement_details = 154808439;

        public const int content_Event_Tutorial_Name045 = 1385634022;

        public const int content_Event_Tutorial_Dialog079 = 1213012376;

        public const int content_Event_Tutorial_Dialog080 = -1872101332;

        public const int ui_zoneInfo_noLakes = -285815603;

        public const int ui_zoneInfo_noTrees = 144604344;

        public const int ui_research_noZonesInfo = 251900575;

        public const int ui_research_zoneInfo = -1981308907;

        public const int ui_save_autoSaving = 1603305668;

        public const int ui_save_saving = -579521667;

        public const int content_Event_Tutorial_Name046 = -1343249333;

        public const int content_Event_Tutorial_Dialog081 = 856782023;

        public const int ui_legalAgreementFeedback = -1944224081;

        public const int ui_mainmenu_gameoptions_legalAgreementFeedback = 694389545;

        public const int ui_instructions_sendExplorer = 1207256316;

        public const int ui_instructions_highlightInteractables = -1600756094;

        public const int content_Event_Tutorial_Dialog082 = 1260066550;

        public const int content_Event_Tutorial_Dialog084 = 453497496;

        public const int unit_vehicle_truck_name = 502527353;

        public const int unit_vehicle_truck_nameplural = 1123491411;

        public const int unit_vehicle_truck_description = -111332738;

        public const int unit_vehicle_truck_glossary = -162791996;

        /// <summary>
        /// ui_itemStatus_ keys give four states: notFound, found, placed and used.
        /// </summary>
        public const int ui_itemStatus_notFound = -1620921186;

        public const int ui_itemStatus_found = -2069882801;

        public const int ui_itemStatus_placed = -1226618160;

        public const int ui_itemStatus_used = 1113112928;

        public const int content_Event_Tutorial_Dialog085 = -1112586445;

        public const int ui_poi_descriptionFinished = -1190120724;

        public const int content_Event_Tutorial_Dialog083 = -306017391;

        /// <summary>
        /// content_generic_description_ keys name five items (axe, fuel, key, planks, ladder).
        /// resource_item_ sets with the same subjects are declared later under a different prefix.
        /// </summary>
        public const int content_generic_description_axe = 134644201;

        public const int content_generic_description_fuel = 254036711;

        public const int content_generic_description_key = -981100748;

        public const int content_generic_description_planks = -1439508264;

        public const int content_generic_description_ladder = 309397719;

        public const int ui_lockedByTutorial_building = 652379491;

        public const int ui_demo_finished_headline = -1867334694;

        public const int ui_demo_finished_content = -492758077;

        public const int ui_demo_finished_link = -513847638;

        public const int ui_demo_finished_continue = -1292692393;

        public const int ui_feedback_description = 1614746511;

        public const int ui_feedback_label = 312634831;

        public const int ui_error_logErrorTitle = -508051676;

        public const int ui_error_logErrorMessage = -1827215953;

        public const int ui_error_openGameFolder = 1505860652;

        /// <summary>
        /// The 03 housing subjects for ecology, economy and society are declared together, each
        /// with the four standard suffixes; their technology_society_ keys follow later.
        /// </summary>
        public const int building_housing_houseecology03_name = 2145305352;

        public const int building_housing_houseecology03_nameplural = 1323671370;

        public const int building_housing_houseecology03_description = 821715081;

        public const int building_housing_houseecology03_glossary = 1216757097;

        public const int building_housing_houseeconomy03_name = -2142479968;

        public const int building_housing_houseeconomy03_nameplural = -1902444446;

        public const int building_housing_houseeconomy03_description = -2086638687;

        public const int building_housing_houseeconomy03_glossary = 1760929793;

        public const int building_housing_housesociety03_name = -723612682;

        public const int building_housing_housesociety03_nameplural = 1267103980;

        public const int building_housing_housesociety03_description = 1325752439;

        public const int building_housing_housesociety03_glossary = 1911934699;

        /// <summary>
        /// ui_expeditionUnlock_ keys pair _title and _message; techPoint also has _titlePlural,
        /// while technology and seed have a title only here.
        /// </summary>
        public const int ui_expeditionUnlock_techPoint_title = 658230674;

        public const int ui_expeditionUnlock_techPoint_message = -576022917;

        public const int ui_expeditionUnlock_technology_title = 1738843640;

        public const int ui_expeditionUnlock_seed_title = -274806435;

        public const int ui_expeditionUnlock_techPoint_titlePlural = -2147476624;

        public const int ui_mainmenu_gameoptions_general = 1180517063;

        public const int ui_mainmenu_gameoptions_ingame = -1538384424;

        public const int ui_mainmenu_gameoptions_privacy = 1655169431;

        public const int ui_expeditionItem_unknown = -2033064284;

        public const int ui_mainmenu_options_graphics_sharpen = 399562594;

        public const int ui_mainmenu_options_graphics_groundFog = -1258229384;

        public const int ui_lockedInDemo = -980443191;

        public const int ui_gameover_seasonsEndured = -1121194837;

        public const int ui_gameover_zonesCaptured = -1744885203;

        public const int ui_gameover_achievements = -1958255182;

        /// <summary>
        /// raincollector is a water building with the four standard suffixes;
        /// technology_ecology_building_water_raincollector_ refers to it.
        /// </summary>
        public const int building_water_raincollector_name = -1738147090;

        public const int building_water_raincollector_nameplural = -1497003864;

        public const int building_water_raincollector_description = -2024466807;

        public const int building_water_raincollector_glossary = -1110909687;

        public const int content_generic_dialog_gotSeed01 = -691942571;

        public const int content_generic_dialog_gotTechpoint01 = -2015718380;

        public const int content_generic_dialog_gotTechpoint02 = -2015718377;

        public const int ui_autoSavegameTimer = 1768242154;

        public const int content_poiSet_scrapyard_Dialog001 = -635936938;

        public const int content_poiSet_scrapyard_Dialog002 = -232652411;

        public const int content_poiSet_scrapyard_Dialog003 = -1798736352;

        public const int ui_mainmenu_gameoptions_uiScaling = 862692036;

        public const int content_generic_dialog_noKeyFail04 = -1625821673;

        public const int ui_cellproductionGraveyard_title = 526033398;

        public const int ui_cellproductionGraveyard_description = -607844978;

        public const int ui_skipExpedition_title = 1211737792;

        public const int ui_skipExpedition_description = -556835928;

        public const int ui_constructionProgress = 478902591;

        public const int ui_destructionProgress = 1259669844;

        public const int ui_prompts_DeleteSavegame = 456980397;

        public const int ui_prompts_QuitGame = -1191840888;

        public const int ui_prompts_NewSession = 735929961;

        public const int ui_prompts_warning = -1024916703;

        public const int ui_MainMenu_CreditsContent = -279418517;

        public const int ui_requiredGroundTypesInRadius = -746244801;

        public const int ui_mainmenu_credits = 1051136250;

        public const int ui_mainmenu_playIntro = -1288990940;

        public const int ui_mainmenu_loadGameMenu_invalidSavegame = 391414094;

        public const int ui_mainmenu_loadGameMenu_invalidSavegame_headline = 1252235491;

        public const int ui_sector = -640454005;

        public const int ui_sectors = -922618868;

        /// <summary>
        /// The basic technology branch follows technology_basic_building_category_subject_ with
        /// _name and _description. The house economy subject is spelled houseeconomie here, unlike
        /// building_housing_houseeconomy, so the two must be written separately.
        /// </summary>
        public const int technology_basic_building_community_graveyard_name = -1524793364;

        public const int technology_basic_building_community_graveyard_description = 1570855629;

        public const int technology_basic_building_food_fishery_name = 990289346;

        public const int technology_basic_building_food_fishery_description = 1206343367;

        public const int technology_basic_building_food_gatheringhut_name = 282590132;

        public const int technology_basic_building_food_gatheringhut_description = -871455371;

        public const int technology_basic_building_housing_houseecology_name = -2002328817;

        public const int technology_basic_building_housing_houseecology_description = -950325302;

        public const int technology_basic_building_housing_houseeconomie_name = 2003128972;

        public const int technology_basic_building_housing_houseeconomie_description = -1480675157;

        public const int technology_basic_building_housing_housesociety_name = -963627559;

        public const int technology_basic_building_housing_housesociety_description = -581096364;

        public const int technology_basic_building_production_coalmaker_name = 1965566908;

        public const int technology_basic_building_production_coalmaker_description = -1610659839;

        public const int technology_basic_building_production_tailor_name = 1783707864;

        public const int technology_basic_building_production_tailor_description = 359605465;

        public const int technology_basic_building_production_toolmaker_name = -1248158487;

        public const int technology_basic_building_production_toolmaker_description = 1834394948;

        public const int technology_basic_building_production_weaver_name = 760046535;

        public const int technology_basic_building_production_weaver_description = -735713656;

        public const int technology_basic_building_raw_plantation_name = 934982012;

        public const int technology_basic_building_raw_plantation_description = 469779393;

        public const int technology_basic_building_raw_recycler_name = 177648395;

        public const int technology_basic_building_raw_recycler_description = 1021333616;

        public const int technology_basic_building_raw_scrapyard_name = -1134188753;

        public const int technology_basic_building_raw_scrapyard_description = 1790124400;

        public const int technology_basic_building_raw_treenursery_name = -1785962906;

        public const int technology_basic_building_raw_treenursery_description = -2051321947;

        public const int technology_basic_building_raw_woodcuttinglodge_name = 328178924;

        public const int technology_basic_building_raw_woodcuttinglodge_description = 945784103;

        public const int technology_basic_building_storage_fooddepot_name = -975738441;

        public const int technology_basic_building_storage_fooddepot_description = -1999774472;

        public const int technology_basic_building_storage_landingstage_name = -759728992;

        public const int technology_basic_building_storage_landingstage_description = 122213285;

        public const int technology_basic_building_storage_materialdepot_name = 661875064;

        public const int technology_basic_building_storage_materialdepot_description = 145831671;

        public const int technology_basic_building_storage_waterdepot_name = 1998076516;

        public const int technology_basic_building_storage_waterdepot_description = -2135565879;

        public const int technology_basic_building_water_watercollectionpoint_name = -1437566618;

        public const int technology_basic_building_water_watercollectionpoint_description = -317036479;

        public const int technology_basic_building_water_well_name = 975652149;

        public const int technology_basic_building_water_well_description = -1245459270;

        /// <summary>
        /// Two ecology-branch technology pairs (acre and raincollector) are declared here, apart
        /// from the main ecology run.
        /// </summary>
        public const int technology_ecology_building_food_acre_name = 1228595755;

        public const int technology_ecology_building_food_acre_description = -57364150;

        public const int technology_ecology_building_water_raincollector_name = 4474572;

        public const int technology_ecology_building_water_raincollector_description = -252157141;

        public const int technology_society_building_housing_houseecology03_name = 1203250960;

        public const int technology_society_building_housing_houseecology03_description = 2028654165;

        public const int technology_society_building_housing_houseeconomy03_name = 985167816;

        public const int technology_society_building_housing_houseeconomy03_description = -1205070195;

        public const int technology_society_building_housing_housesociety03_name = -404655034;

        public const int technology_society_building_housing_housesociety03_description = -1673779765;

        /// <summary>
        /// technology_vehicle_ pairs for bus, truck and van follow; the buggy pair was declared
        /// earlier.
        /// </summary>
        public const int technology_vehicle_bus_name = 1809784736;

        public const int technology_vehicle_bus_description = 1751398075;

        public const int technology_vehicle_truck_name = 1418857821;

        public const int technology_vehicle_truck_description = -1588090718;

        public const int technology_vehicle_van_name = -694161657;

        public const int technology_vehicle_van_description = 1663711052;

        public const int content_generic_name_scrapyard = 385181601;

        public const int content_Event_Drought_Goal = 1993051322;

        public const int content_poiSet_scrapyard_Dialog004 = -1395451825;

        public const int content_poiSet_scrapyard_Dialog005 = 1333431530;

        public const int ui_buildingefficiency_zoneStateInfluence = -1428300103;

        public const int ui_lockedByTutorial_action = 385123759;

        public const int ui_mainmenu_pressAgainToCancel = -892021274;

        public const int ui_expedition_containsTechnology_title = -103002237;

        public const int ui_expedition_containsTechnology_description = -319655171;

        public const int ui_expedition_containsTechPoints_title = -589017368;

        public const int ui_expedition_containsTechPoints_description = -1259934280;

        public const int ui_expedition_specialLoot = 432240860;

        public const int ui_buildingefficiency_boostSpecialization = 2106459663;

        public const int ui_workforce_buffInfo = 36996681;

        public const int ui_mainmenu_overwrite = -1142328849;

        public const int ui_mainmenu_createSave = 1170573957;

        public const int ui_workforce_description = 1545318110;

        public const int ui_workforceConstruction_description = 490829403;

        /// <summary>
        /// ui_tradeRouteErrors_ keys name one error condition each with no suffix, and
        /// globalnotification_tradeRouteIssue_ gives the matching notification pair.
        /// </summary>
        public const int ui_tradeRouteErrors_unitsWithBadResources = 467574681;

        public const int ui_tradeRouteErrors_unitsWithTooFewSlots = -1167570394;

        public const int ui_tradeRouteErrors_blockedSlots = -450041401;

        public const int ui_tradeRouteErrors_noUnits = -1870811908;

        public const int ui_tradeRouteErrors_noWaypoints = 1353363357;

        public const int ui_tradeRouteErrors_noResources = 1751742218;

        public const int globalnotification_tradeRouteIssue_name = -1601857221;

        public const int globalnotification_tradeRouteIssue_description = 389686070;

        public const int globalnotification_vehiclesWithSettlers_name = -778917164;

        public const int globalnotification_vehiclesWithSettlers_description = -2018249421;

        public const int ui_lockedByTutorial_road = -182078967;

        /// <summary>
        /// apothecary is a community profession with the four standard suffixes; deciduoustree
        /// below completes the tree resources next to conifer.
        /// </summary>
        public const int profession_community_apothecary_name = 1502217579;

        public const int profession_community_apothecary_nameplural = 56621429;

        public const int profession_community_apothecary_description = -1550629942;

        public const int profession_community_apothecary_glossary = 454063056;

        public const int resource_tree_deciduoustree_name = -395960927;

        public const int resource_tree_deciduoustree_nameplural = 1634455071;

        public const int resource_tree_deciduoustree_description = -1960733568;

        public const int resource_tree_deciduoustree_glossary = -902872678;

        public const int ui_switchThroughBuildings = -1340874157;

        public const int ui_conjunction_or = 1587039117;

        public const int ui_gotIt = -1358306848;

        public const int ui_controls_rotate = 991815697;

        public const int ui_controls_rotateInverse = -1291739535;

        public const int ui_controls_selectEntities = 2018694017;

        public const int ui_mainmenu_gameoptions_rotationSpeed = 959041958;

        public const int ui_mainmenu_gameoptions_cameraMoveSpeed = -76173198;

        /// <summary>
        /// ui_tutorial_ keys pair _title with _message for each topic. The blueprint and expedition
        /// tutorials declared later use _description instead of _message.
        /// </summary>
        public const int ui_tutorial_gameTime_title = -1040466790;

        public const int ui_tutorial_gameTime_message = 816706055;

        public const int ui_tutorial_zoneInfo_title = 1104073591;

        public const int ui_tutorial_zoneInfo_message = -1705650502;

        public const int ui_tutorial_minimapButtons_title = 1297222849;

        public const int ui_tutorial_minimapButtons_message = 373324484;

        public const int ui_tutorial_globalInfo_title = 223070058;

        public const int ui_tutorial_globalInfo_message = -710094283;

        public const int ui_tutorial_actionMenu_title = 686154920;

        public const int ui_tutorial_actionMenu_message = -791501651;

        public const int ui_tutorial_resourceBar_title = -1103156880;

        public const int ui_tutorial_resourceBar_message = -1198434265;

        public const int ui_tutorial_vehicleControls_title = -207483977;

        public const int ui_tutorial_vehicleControls_message = 1159371590;

        public const int ui_focusSettlement = -17239976;

        public const int ui_remainingTime = -163677910;

        public const int ui_rewardsAndConsequences = 854180642;

        public const int ui_consequences = -1327738247;

        public const int ui_overallProgress = -372432991;

        public const int ui_tutorial_buildingButton_title = 554937251;

        public const int ui_tutorial_buildingButton_message = 1636237072;

        public const int ui_mainmenu_lowGPUMemory_message = 1013152071;

        public const int ui_tutorial_skipTutorials = 497752638;

        public const int ui_mainmenu_sessionOptions_tutorialHelpText = 1910897593;

        public const int ui_mainmenu_sessionOptions_tutorialHelpText_Description = -1870832104;

        public const int ui_notificationhighlight_newResearchLevelUnlocked = -15366821;

        public const int zonenotification_nobuilders_name = -1153803409;

        public const int zonenotification_nobuilders_description = -1254173042;

        public const int ui_radiationProtection = -1788492525;

        public const int ui_radiationProtection_description = -1159771086;

        public const int ui_analyticsView_production_title = -1607518653;

        public const int ui_analyticsView_none_description = 1590303504;

        public const int ui_analyticsView_production_description = -1304641555;

        public const int ui_tradeRoutes_unitInfo = -292933438;

        public const int content_generic_name_rope = 178808082;

        public const int ui_wrongGroundType = -1859467219;

        public const int ui_noResourceSlot = -362065390;

        public const int ui_inventoryFull = 977288578;

        public const int ui_slotFull = 1490517520;

        public const int ui_events_goals_nearbyBuildingAmountGoal = -408313124;

        public const int ui_production_burryingCorpses = 1457707360;

        public const int ui_production_dispensingCommodities = -1375686852;

        public const int content_generic_dialog_foundBooks01 = -1159013326;

        public const int ui_earlyAccessDemo = 317694571;

        public const int ui_stockPOI_description = -748195506;

        public const int ui_resourcePOI_productionInfo = 1309407421;

        public const int content_generic_name_painting = 1965597202;

        public const int content_generic_dialog_hiddenObject01 = -255303863;

        public const int content_generic_dialog_lootPlastic01 = -633572524;

        public const int ui_autoSavegame_noDiskSpace = 1821647438;

        public const int ui_warnings_maxCellCount = -1914234556;

        public const int ui_mainmenu_prompts_deleteSession = -1647639901;

        public const int content_generic_dialog_trailerBlocked = -208175830;

        public const int content_generic_name_brakeWedge = -50220689;

        public const int ui_waypoints = 2057232723;

        public const int ui_tradeRoute_editWarning = 187283337;

        public const int ui_discardChanges = 1396943954;

        public const int content_Event_Happiness_Outlander_Dialog001 = 1776663617;

        public const int content_Event_Happiness_Outlander_Dialog002 = 1776663618;

        public const int content_Event_BridgeReveal_Name000 = -626389517;

        public const int content_Event_BridgeReveal_Dialog000 = -1642150150;

        public const int content_Event_ZoneDead_Name000 = -2112451849;

        public const int content_Event_ZoneDead_Dialog000 = -1771468866;

        public const int ui_vehicleState_movingOnTradeRoute = -233033223;

        public const int ui_vehicleState_pausedOnTradeRoute = 1972375775;

        public const int ui_vehicleState_moving = 1729884319;

        public const int ui_vehicleState_waiting = 1434304120;

        public const int content_Event_Tutorial_Step3_Dialog000 = -420073856;

        public const int content_Event_Tutorial_Step3_Dialog001 = 1146010085;

        public const int content_Event_Tutorial_Step3_Dialog002 = -1582873270;

        public const int content_Event_Tutorial_Step3_Dialog003 = -16789329;

        public const int content_generic_dialog_placeLadder02 = 1150652120;

        /// <summary>
        /// resource_item_ sets follow resource_item_subject_suffix with the four standard suffixes.
        /// Axe, fuel, generator, ladder, lockpicks, planks and rope come first; blowTorch,
        /// sledgehammer, questpills and bookplants follow later, and category-level
        /// resource_item_name and resource_item_description are declared in between.
        /// </summary>
        public const int resource_item_axe_name = 1618834683;

        public const int resource_item_axe_nameplural = 776170713;

        public const int resource_item_axe_description = -1914181766;

        public const int resource_item_axe_glossary = -661692048;

        public const int resource_item_fuel_name = -1886832383;

        public const int resource_item_fuel_nameplural = 1454754855;

        public const int resource_item_fuel_description = 1094214748;

        public const int resource_item_fuel_glossary = 632317622;

        public const int resource_item_generator_name = 354342304;

        public const int resource_item_generator_nameplural = -962334486;

        public const int resource_item_generator_description = 1446239777;

        public const int resource_item_generator_glossary = 1314912753;

        public const int resource_item_ladder_name = 774246269;

        public const int resource_item_ladder_nameplural = 1875697527;

        public const int resource_item_ladder_description = 374299480;

        public const int resource_item_ladder_glossary = -1152893238;

        public const int resource_item_lockpicks_name = 654002822;

        public const int resource_item_lockpicks_nameplural = -44898800;

        public const int resource_item_lockpicks_description = -337840537;

        public const int resource_item_lockpicks_glossary = -1461994917;

        public const int resource_item_planks_name = -330236622;

        public const int resource_item_planks_nameplural = 107119896;

        public const int resource_item_planks_description = -385233011;

        public const int resource_item_planks_glossary = 1459173653;

        public const int resource_item_rope_name = -1744890633;

        public const int resource_item_rope_nameplural = -1939886499;

        public const int resource_item_rope_description = -902640356;

        public const int resource_item_rope_glossary = 1675651734;

        public const int ui_changeResourceLimit_title = -1519054927;

        public const int ui_changeResourceLimit_description = 199834967;

        public const int ui_mainmenu_options_cursormode = 1746694730;

        public const int ui_mainmenu_options_cursormode_free = -244049747;

        public const int ui_mainmenu_options_cursormode_confined = 1865266539;

        public const int content_generic_dialog_specialLoot04 = -1145936584;

        public const int content_generic_dialog_gotGenerator01 = 774174213;

        public const int ui_destroyResource = 1588034919;

        /// <summary>
        /// scrapcollector is a raw building declared here rather than in the sorted raw block.
        /// </summary>
        public const int building_raw_scrapcollector_name = -1163270846;

        public const int building_raw_scrapcollector_nameplural = 832253324;

        public const int building_raw_scrapcollector_description = 1538702787;

        public const int building_raw_scrapcollector_glossary = 966720023;

        /// <summary>
        /// worldresource_ is a family apart from resource_. It has category-level scrap keys and a
        /// scrap_scrappile subject with the four standard suffixes, declared out of suffix order.
        /// </summary>
        public const int worldresource_scrap_scrappile_name = -72230396;

        public const int worldresource_scrap_name = 1730407518;

        public const int worldresource_scrap_description = -2013585347;

        public const int worldresource_scrap_scrappile_nameplural = 1776246726;

        public const int worldresource_scrap_scrappile_description = 1831273509;

        public const int worldresource_scrap_scrappile_glossary = 945439333;

        public const int ui_tradeRoutes_destroyBlockingResources_title = 248544153;

        public const int ui_tradeRoutes_destroyBlockingResources_description = -1846553217;

        public const int content_poiSet_claypitDigger_Dialog020 = -1579963230;

        public const int content_poiSet_claypitDigger_Dialog022 = -417163816;

        public const int content_Event_Happiness_Outlander_Name000 = -1221697937;

        public const int content_Event_Happiness_Outlander_Dialog000 = 1776663616;

        public const int content_Event_Happiness_Demand_BetterHouses_Name000 = 1479234404;

        public const int content_Event_Happiness_Demand_BetterHouses_Dialog000 = -400799163;

        public const int content_Event_Happiness_Demand_BetterHouses_Dialog001 = -400799162;

        public const int content_Event_Happiness_Demand_BetterHouses_Dialog002 = -400799161;

        public const int content_Event_Happiness_Demand_BetterHouses_Name001 = 1479234403;

        public const int content_Event_BridgeReveal_Name001 = 939694424;

        public const int content_Event_BridgeReveal_Dialog001 = 1086733205;

        public const int content_Event_ReactorRepaired_Name000 = -1583476867;

        public const int content_Event_ReactorRepaired_Dialog000 = -1561758358;

        public const int ui_blueprint = 2074835496;

        public const int ui_buildBlueprint = -247348358;

        public const int content_generic_name_vent = -479949947;

        public const int content_generic_dialog_gotLadder01 = -1474561588;

        public const int content_generic_name_breakableWall = 1880840927;

        public const int content_generic_dialog_breakableWallFail01 = 2100398227;

        public const int content_generic_dialog_gotPlanks01 = 1669032825;

        public const int ui_blueprintMode = -921787137;

        public const int resource_item_name = 1986625666;

        public const int resource_item_description = 787634145;

        public const int content_generic_dialog_gotLockpick01 = -1009970574;

        public const int content_generic_dialog_gotSledgehammer01 = -95856052;

        public const int content_generic_dialog_gotBlowtorch01 = -1174800556;

        public const int content_generic_dialog_gotRope01 = -437502840;

        public const int content_generic_dialog_doorFail03 = 578268898;

        public const int content_generic_dialog_cableFail01 = 224631605;

        public const int content_generic_dialog_electricityFail01 = 1493534451;

        public const int content_generic_dialog_rappelFail01 = 1455140836;

        public const int content_generic_dialog_weldingFail01 = 1941737086;

        public const int resource_item_blowTorch_name = -733193289;

        public const int resource_item_blowTorch_nameplural = -300320647;

        public const int resource_item_blowTorch_description = -736930280;

        public const int resource_item_blowTorch_glossary = -1089601710;

        public const int resource_item_sledgehammer_name = -1695266555;

        public const int resource_item_sledgehammer_nameplural = -17134841;

        public const int resource_item_sledgehammer_description = 6835392;

        public const int resource_item_sledgehammer_glossary = 1547496786;

        public const int content_Event_Happiness_Outlander_Dialog003 = 1776663619;

        public const int content_generic_dialog_lootWater01 = 701385459;

        public const int content_generic_dialog_lootIron01 = -750672408;

        public const int content_generic_dialog_lootLead01 = -909985096;

        public const int content_generic_dialog_lootCopper01 = -904686615;

        public const int content_generic_dialog_lootIodine01 = 2080132276;

        public const int content_generic_dialog_lootRubber01 = -603745492;

        public const int content_generic_dialog_lootIronTool01 = -880746038;

        public const int content_generic_dialog_lootTool01 = 1936226300;

        public const int content_generic_dialog_lootVaccine01 = 587258883;

        public const int content_generic_dialog_foundPillsEvent = 1774705459;

        public const int resource_item_questpills_name = 623730895;

        public const int resource_item_questpills_nameplural = 2005841521;

        public const int resource_item_questpills_description = -627988662;

        public const int resource_item_questpills_glossary = 388711808;

        public const int content_generic_dialog_lootRubberGloves01 = 1686440002;

        public const int content_generic_dialog_flavourRadio01 = 1362773360;

        public const int ui_buildModeSnapping_description = -1076828663;

        /// <summary>
        /// The nuclearPowerPlantReactor01 set uses Dialog000 to Dialog017, Name000 to Name003 and
        /// Title000. Dialog012 and Dialog017 are declared near the end, apart from the rest, and
        /// generic names and dialogs are interleaved throughout.
        /// </summary>
        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog000 = -1001573639;

        public const int content_generic_dialog_controlUnitFail02 = -1342591836;

        public const int content_generic_dialog_controlUnitConnected01 = 1696584558;

        public const int content_poiSet_nuclearPowerPlantReactor01_Name000 = -1860320014;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog001 = -1001573640;

        public const int content_generic_name_elevatorControls01 = 1999271143;

        public const int content_poiSet_nuclearPowerPlantReactor01_Title000 = 862364185;

        public const int content_generic_name_craneControls01 = -1139493890;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog002 = -1001573641;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog003 = -1001573642;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog004 = -1001573635;

        public const int content_poiSet_nuclearPowerPlantReactor01_Name001 = -1860320013;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog005 = -1001573636;

        public const int content_generic_dialog_doorBlocked01 = -1120010878;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog006 = -1001573637;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog007 = -1001573638;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog008 = -1001573647;

        public const int content_poiSet_nuclearPowerPlantReactor01_Name002 = -1860320016;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog009 = -1001573648;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog010 = 564510302;

        /// <summary>
        /// content_generic_dialog_flavour keys name one object each with a 01 index. flavourRadio01
        /// and flavourPrinter01 are declared in other places. flavourBicyle01 is spelled as it
        /// stands and differs from content_generic_name_bicycle.
        /// </summary>
        public const int content_generic_dialog_flavourBicyle01 = -5487809;

        public const int content_generic_dialog_flavourCheckout01 = -203464013;

        public const int content_generic_dialog_flavourPlayground01 = 2106990938;

        public const int content_generic_dialog_flavourFuelpump01 = -2140404655;

        public const int content_generic_dialog_flavourGravestone01 = 888134131;

        public const int content_generic_dialog_flavourFridge01 = -828863822;

        public const int content_generic_dialog_flavourMicrowave01 = 992193542;

        public const int content_generic_dialog_flavourTelephone01 = -285280869;

        public const int content_generic_dialog_flavourCoffeeMachine01 = 1955144106;

        public const int content_generic_dialog_flavourClock01 = 218784515;

        public const int content_generic_dialog_flavourPainting01 = -999486787;

        public const int content_generic_dialog_flavourMailbox01 = -579982733;

        public const int content_generic_dialog_flavourWashingMachine01 = -475049137;

        public const int content_generic_dialog_flavourPC01 = 175078714;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog011 = 564510301;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog013 = 564510299;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog014 = 564510306;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog015 = 564510305;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog016 = 564510304;

        public const int content_poiSet_nuclearPowerPlantReactor01_Name003 = -1860320015;

        public const int ui_events_goals_resourcesProducedGoal = 1076751346;

        public const int content_generic_name_mailbox = -574208306;

        /// <summary>
        /// These session option keys follow the setting/_Description pairing; doughtDifficulty is
        /// spelled as it stands, and the drought-related keys elsewhere use a different spelling.
        /// </summary>
        public const int ui_mainmenu_sessionOptions_lowConfidenceConsequences = 1677440719;

        public const int ui_mainmenu_sessionOptions_lowConfidenceConsequences_Description = -40238688;

        public const int ui_mainmenu_sessionOptions_rainDifficulty = 463469776;

        public const int ui_mainmenu_sessionOptions_rainDifficulty_Description = -529794357;

        public const int ui_mainmenu_sessionOptions_doughtDifficulty = -648858441;

        public const int ui_mainmenu_sessionOptions_doughtDifficulty_Description = 1691295202;

        public const int ui_mainmenu_sessionOptions_sicknessDifficulty = 588223603;

        public const int ui_mainmenu_sessionOptions_sicknessDifficulty_Description = -61231650;

        public const int ui_mainmenu_sessionOptions_radiationDifficulty = 441680565;

        public const int ui_mainmenu_sessionOptions_radiationDifficulty_Description = -701160510;

        public const int content_generic_name_radio = -1829469527;

        public const int content_generic_name_playground = -1695575203;

        public const int content_generic_name_bicycle = 466468387;

        public const int ui_buildModeSnapping = 635178768;

        public const int ui_expeditions = -94435547;

        public const int ui_noExpeditionsAvailable = 1213213861;

        public const int ui_noSettlementsAvailable = -1840733403;

        public const int building_water_purifier_name = 28621217;

        public const int building_water_purifier_nameplural = -1340168489;

        public const int building_water_purifier_description = -1673922622;

        public const int building_water_purifier_glossary = -374651184;

        public const int profession_water_purifier_name = 253938345;

        public const int profession_water_purifier_nameplural = 1890731763;

        public const int profession_water_purifier_description = -966736568;

        public const int profession_water_purifier_glossary = -23322230;

        public const int content_generic_name_geigerMeter = -1080413218;

        public const int content_generic_name_whiteboard = -1591679827;

        public const int ui_mainmenu_sessionOptions_allowLargeZones = -1851618846;

        public const int ui_mainmenu_sessionOptions_allowLargeZones_Description = -1388038187;

        public const int ui_mainmenu_sessionOptions_allowMediumZones = -1950499026;

        public const int ui_mainmenu_sessionOptions_allowMediumZones_Description = -562358299;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog012 = 564510300;

        public const int ui_mainmenu_sessionOptions_tabMapLayout = 330876618;

        public const int ui_mainmenu_sessionOptions_tabEvents = -94137795;

        public const int content_generic_dialog_ropeFail01 = -351824896;

        public const int content_generic_dialog_doorFail04 = 578268891;

        public const int content_generic_dialog_doorFail05 = 578268892;

        public const int ui_baseHappiness = -1776239639;

        public const int ui_happinessCalculation = -1640897451;

        public const int ui_mainmenu_sessionOptions_removeFogOfWar = -1290090642;

        public const int ui_mainmenu_sessionOptions_removeFogOfWar_Description = 758494573;

        public const int content_generic_name_radiationSuits = 227900675;

        public const int ui_mainmenu_sessionOptions_permanentDrought = 1226993378;

        public const int ui_mainmenu_sessionOptions_permanentDrought_Description = 1296585961;

        public const int ui_zoneBuffInfluences = 70102338;

        /// <summary>
        /// ui_settlerFluff_ keys name one settler activity each; several pair a going-to form with
        /// an at form (goingToWork/work, goingToConstruction/construction,
        /// goingToCellProduction/cellProduction).
        /// </summary>
        public const int ui_settler = -1473524156;

        public const int ui_settlers = 77922609;

        public const int ui_settlerFluff_work = 1318787583;

        public const int ui_settlerFluff_goingToWork = 1000568540;

        public const int ui_settlerFluff_transportToStorage = -1044694345;

        public const int ui_settlerFluff_visiting = 1118891191;

        public const int ui_settlerFluff_idle = -2035355408;

        public const int ui_settlerFluff_goingToConstruction = 2070871724;

        public const int ui_settlerFluff_construction = -1870805173;

        public const int ui_settlerFluff_workNoResource = -1409951296;

        public const int ui_settlerFluff_goingToWorkNoResource = 1682822315;

        public const int ui_settlerFluff_cellProduction = 405411031;

        public const int ui_settlerFluff_goingToCellProduction = 1552578314;

        public const int ui_mainmenu_sessionOptions_settlerResourceConsumptionDifficulty = 1149700048;

        public const int ui_mainmenu_sessionOptions_settlerResourceConsumptionDifficulty_Description = 1056925137;

        public const int ui_demolishblueprint_description = 156161428;

        public const int ui_mainmenu_sessionOptions_unlockAllTechnologies = -2091592544;

        public const int ui_mainmenu_sessionOptions_unlockAllTechnologies_Description = -921610339;

        public const int ui_mainmenu_sessionOptions_unlockAllSeeds = 952656776;

        public const int ui_mainmenu_sessionOptions_unlockAllSeeds_Description = 498789569;

        public const int ui_mainmenu_sessionOptions_allZonesHaveScrap = 91360476;

        public const int ui_mainmenu_sessionOptions_allZonesHaveScrap_Description = 910207977;

        public const int ui_mainmenu_sessionOptions_allZonesHaveTrees = -308307908;

        public const int ui_mainmenu_sessionOptions_allZonesHaveTrees_Description = 698936571;

        public const int ui_mainmenu_sessionOptions_allZonesHaveLakes = -519690185;

        public const int ui_mainmenu_sessionOptions_allZonesHaveLakes_Description = -1156605176;

        public const int ui_mainmenu_sessionOptions_initialTechPoints = 1740882638;

        public const int ui_mainmenu_sessionOptions_initialTechPoints_Description = -1163552897;

        public const int ui_mainmenu_sessionOptions_startResourcesDifficulty = 430676267;

        public const int ui_mainmenu_sessionOptions_startResourcesDifficulty_Description = 1711425958;

        public const int ui_unlockResearchCell = -242305512;

        public const int content_poiSet_mini_carWorkshop_Dialog005 = 727298430;

        public const int ui_mainmenu_sessionOptions_spawnAdditionalVehicle = -1078575153;

        public const int ui_mainmenu_sessionOptions_spawnAdditionalVehicle_Description = -166153900;

        public const int ui_mainmenu_sessionOptions_scrapDensityOnZones = -1717439432;

        public const int ui_mainmenu_sessionOptions_scrapDensityOnZones_Description = 603050487;

        public const int ui_mainmenu_sessionOptions_treesDensityOnZones = 1283156832;

        public const int ui_mainmenu_sessionOptions_treesDensityOnZones_Description = -1354651475;

        public const int ui_mainmenu_sessionOptions_largeRuinsOnZones = 650939231;

        public const int ui_mainmenu_sessionOptions_largeRuinsOnZones_Description = 381709550;

        public const int ui_mainmenu_sessionOptions_bridgesAreRepaired = 755444007;

        public const int ui_mainmenu_sessionOptions_bridgesAreRepaired_Description = -1648896366;

        /// <summary>
        /// mini_brewery01 has Dialog000 here, Dialog001 and Dialog002 and Name000 further down, and
        /// Dialog003 and Title000 later still.
        /// </summary>
        public const int content_poiSet_mini_brewery01_Dialog000 = 1255627215;

        public const int ui_currentResearch = 1449581811;

        public const int ui_currentResearchInfo = 411339581;

        public const int content_generic_name_offroadVan = 1009027974;

        /// <summary>
        /// mini_swampVan01 is the one poiSet whose five dialogs (000 to 004) are all declared
        /// together.
        /// </summary>
        public const int content_poiSet_mini_swampVan01_Dialog000 = -1710221682;

        public const int content_poiSet_mini_swampVan01_Dialog001 = -144137741;

        public const int content_poiSet_mini_swampVan01_Dialog002 = -547422268;

        public const int content_poiSet_mini_swampVan01_Dialog003 = 1018661673;

        public const int content_poiSet_mini_swampVan01_Dialog004 = 259146786;

        public const int ui_researchTooltip = -888307601;

        public const int content_Event_Happiness_Outrage_Name000 = -897877306;

        public const int content_Event_Happiness_Outrage_Dialog000 = -73297843;

        public const int content_Event_Happiness_GrandExodus_Name000 = -1953309085;

        public const int content_Event_Happiness_GrandExodus_Dialog000 = -1538021514;

        public const int content_Event_Happiness_Demand_BestHouses_Name000 = -1165408372;

        public const int content_Event_Happiness_Demand_BestHouses_Dialog000 = -2112917759;

        public const int content_Event_Happiness_Demand_BestHouses_Dialog001 = -2112917758;

        public const int content_Event_Happiness_Demand_BestHouses_Dialog002 = -2112917761;

        public const int content_Event_Happiness_LargeSteal_Name000 = 1981225827;

        public const int content_Event_Happiness_LargeSteal_Dialog000 = -325460374;

        public const int content_Event_Happiness_Festival_Name000 = 107878267;

        public const int content_Event_Happiness_Festival_Dialog000 = 1092683452;

        public const int content_Event_Happiness_Festival_Dialog001 = -1636199903;

        public const int content_Event_Happiness_Festival_Dialog002 = -2039484430;

        public const int content_Event_Happiness_Festival_Dialog003 = -473400489;

        public const int ui_unlockTechLayer = -1448849526;

        public const int ui_healthCalculation = -2126556452;

        public const int ui_baseHealth = -660394550;

        /// <summary>
        /// Session option values use amount levels (Low, Medium, High) and difficulty levels (Off,
        /// Easy, Medium, Hard) as separate key sets.
        /// </summary>
        public const int ui_mainmenu_sessionOptions_amountLow = 713580849;

        public const int ui_mainmenu_sessionOptions_amountMedium = -1337982240;

        public const int ui_mainmenu_sessionOptions_amountHigh = -1431299829;

        public const int ui_mainmenu_sessionOptions_difficultyOff = 579150925;

        public const int ui_mainmenu_sessionOptions_difficultyEasy = 562959820;

        public const int ui_mainmenu_sessionOptions_difficultyMedium = 1011170291;

        public const int ui_mainmenu_sessionOptions_difficultyHard = -297311643;

        /// <summary>
        /// These safety-net events (GetASecondZone, GetAThirdZone, GetATailor02,
        /// GetTheLastProtection) each have their own name segment. GetATailor02 has only a dialog
        /// key here.
        /// </summary>
        public const int content_Event_SafetyNet_GetASecondZone_Name000 = 867228032;

        public const int content_Event_SafetyNet_GetASecondZone_Dialog000 = -160083237;

        public const int content_Event_SafetyNet_GetASecondZone_Dialog001 = -1726167178;

        public const int content_Event_SafetyNet_GetAThirdZone_Name000 = -2078988741;

        public const int content_Event_SafetyNet_GetAThirdZone_Dialog000 = 1593801060;

        public const int content_Event_SafetyNet_GetATailor02_Dialog000 = 416749734;

        public const int content_Event_SafetyNet_GetTheLastProtection_Name000 = -1974402077;

        public const int content_Event_SafetyNet_GetTheLastProtection_Dialog000 = 999741404;

        public const int content_Event_SafetyNet_GetTheLastProtection_Dialog001 = -1729141951;

        public const int content_Event_Expedition_Pills_Sickness_Dialog000 = -1853944832;

        public const int content_poiSet_mini_brewery01_Dialog001 = 1255627216;

        public const int content_poiSet_mini_brewery01_Name000 = -462059322;

        public const int content_generic_name_valve01 = -1255456807;

        public const int content_poiSet_mini_brewery01_Dialog002 = 1255627213;

        public const int content_generic_dialog_lootFood02 = -141253797;

        /// <summary>
        /// This late buffTrigger_ run (bathhouse, park, pavillion, wishtree) has name-first pairs,
        /// and the building_community_ keys for the same subjects follow with the four standard
        /// suffixes.
        /// </summary>
        public const int buffTrigger_bathhouse_name = 470230295;

        public const int buffTrigger_bathhouse_description = -883653000;

        public const int buffTrigger_park_name = -1481488320;

        public const int buffTrigger_park_description = 1223135109;

        public const int buffTrigger_pavillion_name = -46465676;

        public const int buffTrigger_pavillion_description = 1232763571;

        public const int buffTrigger_wishtree_name = 175866275;

        public const int buffTrigger_wishtree_description = -160639544;

        public const int building_community_bathhouse_name = 1793672566;

        public const int building_community_bathhouse_nameplural = 549900144;

        public const int building_community_bathhouse_description = 929043771;

        public const int building_community_bathhouse_glossary = 1391130791;

        public const int building_community_campfire_name = -1619774470;

        public const int building_community_campfire_nameplural = -319446632;

        public const int building_community_campfire_description = 1802916283;

        public const int building_community_campfire_glossary = -1507506193;

        public const int building_community_park_name = -80405035;

        public const int building_community_park_nameplural = 706472811;

        public const int building_community_park_description = 1790462356;

        public const int building_community_park_glossary = -2009637426;

        public const int building_community_pavillion_name = 1914818367;

        public const int building_community_pavillion_nameplural = 693193405;

        public const int building_community_pavillion_description = 1462630170;

        public const int building_community_pavillion_glossary = -1115440160;

        public const int building_community_wishtree_name = -316279076;

        public const int building_community_wishtree_nameplural = 1329439974;

        public const int building_community_wishtree_description = 769477819;

        public const int building_community_wishtree_glossary = 1734146535;

        public const int building_community_bigstatue_name = -1405531157;

        public const int building_community_bigstatue_nameplural = -1309502511;

        public const int building_community_bigstatue_description = -2006097744;

        public const int building_community_bigstatue_glossary = -922027974;

        public const int content_poiSet_mini_brewery01_Dialog003 = 1255627214;

        public const int content_poiSet_mini_brewery01_Title000 = 1180681187;

        public const int content_Event_SafetyNet_MoreStorageForWater_Name000 = 1003560615;

        public const int content_Event_SafetyNet_MoreStorageForWater_Dialog000 = -56695550;

        public const int content_Event_SafetyNet_MoreStorageForWater_Dialog001 = -56695551;

        public const int content_Event_SafetyNet_MoreStorageForWater_Name001 = 1003560616;

        public const int content_Event_SafetyNet_MoreStorageForWater_Dialog002 = -56695548;

        public const int content_Event_SafetyNet_MoreStorageForWater_Dialog003 = -56695549;

        public const int content_generic_dialog_gotGenerator02 = 774174210;

        public const int content_generic_dialog_gotLockpick02 = -1413255101;

        public const int content_poiSet_nuclearPowerPlantReactor01_Dialog017 = 564510303;

        public const int content_generic_dialog_gotTechpoint03 = -2015718378;

        public const int content_generic_name_plant = -1885755625;

        public const int ui_mainmenu_sessionOptions_mapSeed = -1848950122;

        public const int ui_mainmenu_sessionOptions_tabTesting = 1676988358;

        /// <summary>
        /// ui_mainmenu_sessionOptionsPreset_ keys name presets (builderMode, easy, medium, hard,
        /// maximalChallange, tutorial, custom). tutorial has a _Description with a capital D, while
        /// the others get _description keys declared later.
        /// </summary>
        public const int ui_mainmenu_sessionOptionsPreset_builderMode = -104414206;

        public const int ui_mainmenu_sessionOptionsPreset_easy = 1384352484;

        public const int ui_mainmenu_sessionOptionsPreset_medium = -1174383459;

        public const int ui_mainmenu_sessionOptionsPreset_hard = -2050343389;

        /// <summary>
        /// cigarmanufactory is a community building with the four standard suffixes, declared apart
        /// from the other community buildings.
        /// </summary>
        public const int building_community_cigarmanufactory_description = 955779177;

        public const int building_community_cigarmanufactory_glossary = -1614112575;

        public const int building_community_cigarmanufactory_name = -90313430;

        public const int building_community_cigarmanufactory_nameplural = 1807924940;

        public const int ui_mainmenu_sessionOptionsPreset_maximalChallange = -256738352;

        public const int ui_mainmenu_sessionOptionsPreset_tutorial = 187858252;

        public const int ui_mainmenu_sessionOptionsPreset_tutorial_Description = -1929694395;

        public const int ui_inventoryconsumption_settlers_warning = 549485284;

        public const int resource_item_bookplants_name = 442122232;

        public const int resource_item_bookplants_nameplural = -1623755502;

        public const int resource_item_bookplants_description = -246793357;

        public const int resource_item_bookplants_glossary = -1089800233;

        public const int content_generic_dialog_gotEncyclopedia01 = -868479968;

        public const int ui_analyticsView_buffs_title = 1605339630;

        public const int ui_analyticsView_buffs_description = 1549929394;

        public const int ui_zoneInfo_noScrap = -3468428;

        public const int content_generic_dialog_recollectItem01 = 1461866152;

        public const int ui_mainmenu_sessionWizard_survivalmode_description = -1633950036;

        public const int ui_mainmenu_sessionWizard_tutorial_description = -671882301;

        public const int ui_mainmenu_sessionWizard_scenarios_description = -1730084846;

        public const int ui_mainmenu_audiooptions_volumegeiger = -1776296966;

        public const int ui_noOpenJobs = -1097400286;

        public const int ui_eventsAndWarnings_title = -1411985107;

        public const int ui_tasks_title = -617890032;

        public const int ui_childGrowth_title = 421536159;

        public const int ui_childGrowth_description = -1292369107;

        public const int ui_buildingInhabitants = 1889168910;

        public const int ui_itemSlot_titlePlural = -1231880349;

        public const int ui_changeMode = 1513203014;

        public const int ui_changeSeed = -1356584440;

        public const int ui_resetCamera = 703940799;

        /// <summary>
        /// mini_busWorkshop01 uses Dialog000 to Dialog021 and Name000 to Name003; Dialog016 to
        /// Dialog021 are interleaved with unrelated keys, so the set must be collected by prefix.
        /// </summary>
        public const int content_poiSet_mini_busWorkshop01_Dialog000 = 326396446;

        public const int content_poiSet_mini_busWorkshop01_Dialog001 = 326396447;

        public const int content_poiSet_mini_busWorkshop01_Dialog002 = 326396448;

        public const int content_poiSet_mini_busWorkshop01_Dialog003 = 326396449;

        public const int content_poiSet_mini_busWorkshop01_Dialog004 = 326396442;

        public const int content_poiSet_mini_busWorkshop01_Dialog005 = 326396443;

        public const int content_poiSet_mini_busWorkshop01_Dialog006 = 326396444;

        public const int content_poiSet_mini_busWorkshop01_Dialog007 = 326396445;

        public const int content_poiSet_mini_busWorkshop01_Dialog008 = 326396438;

        public const int content_poiSet_mini_busWorkshop01_Dialog009 = 326396439;

        public const int content_poiSet_mini_busWorkshop01_Dialog010 = 1892480387;

        public const int content_poiSet_mini_busWorkshop01_Dialog011 = 1892480388;

        public const int content_poiSet_mini_busWorkshop01_Dialog012 = 1892480389;

        public const int content_poiSet_mini_busWorkshop01_Dialog013 = 1892480390;

        public const int content_poiSet_mini_busWorkshop01_Dialog014 = 1892480383;

        public const int content_poiSet_mini_busWorkshop01_Dialog015 = 1892480384;

        public const int ui_mainmenu_sessionOptionsPreset_builderMode_description = 1426638675;

        public const int ui_mainmenu_sessionOptionsPreset_easy_description = -2059438641;

        public const int ui_mainmenu_sessionOptionsPreset_medium_description = -353233180;

        public const int ui_mainmenu_sessionOptionsPreset_hard_description = -19836162;

        public const int ui_mainmenu_sessionOptionsPreset_maximalChallange_description = 846051547;

        public const int ui_mainmenu_sessionOptionsPreset_custom_description = -1524350840;

        public const int ui_mainmenu_sessionOptionsPreset_custom = 1099855267;

        public const int ui_mainmenu_session_gameMode = -1474928096;

        public const int content_generic_name_tireRims = 94670399;

        public const int content_poiSet_mini_busWorkshop01_Dialog016 = 1892480385;

        public const int content_generic_name_engine = -1563766924;

        public const int content_poiSet_mini_busWorkshop01_Dialog017 = 1892480386;

        public const int ui_notificationwarning_tradeRouteErrors_description = 27160814;

        public const int ui_notificationwarning_tradeRouteErrors_name = 241971951;

        public const int content_poiSet_mini_busWorkshop01_Dialog018 = 1892480379;

        public const int content_poiSet_mini_busWorkshop01_Name000 = 1769728161;

        public const int content_generic_name_roof = -1125153836;

        public const int content_poiSet_mini_busWorkshop01_Name001 = 1769728160;

        public const int content_poiSet_mini_busWorkshop01_Name002 = 1769728163;

        public const int content_poiSet_mini_busWorkshop01_Name003 = 1769728162;

        public const int content_poiSet_mini_busWorkshop01_Dialog019 = 1892480380;

        public const int content_Event_SafetyNet_BuildATreeNursery_Name000 = 1975660614;

        public const int content_Event_SafetyNet_BuildATreeNursery_Dialog000 = 1962574719;

        public const int content_Event_SafetyNet_BuildATreeNursery_Dialog001 = 1962574720;

        public const int ui_mainmenu_session_EditGameSettings = -1342189110;

        public const int ui_mainmenu_session_StartConditions = 1219054117;

        public const int ui_mainmenu_session_MapSettings = 749065960;

        public const int ui_mainmenu_session_Weather = -1446007431;

        public const int content_generic_dialog_flavourPrinter01 = -2131089091;

        public const int content_poiSet_mini_busWorkshop01_Dialog020 = 1489195860;

        public const int content_generic_name_workshop = 2073772693;

        /// <summary>
        /// The Demand_ happiness events here name their subject Campfire, Pavillon, Bathhouse,
        /// Park, Statue and Wishtree. Pavillon is spelled as it stands and differs from the
        /// pavillion segment used by buffTrigger_ and building_ keys.
        /// </summary>
        public const int content_Event_Happiness_Demand_Campfire_Name000 = 1936685374;

        public const int content_Event_Happiness_Demand_Campfire_Dialog000 = 2114708193;

        public const int content_Event_Happiness_Demand_Campfire_Dialog001 = 2114708192;

        public const int content_Event_Happiness_Demand_Campfire_Dialog002 = 2114708195;

        public const int content_Event_Happiness_Demand_Pavillon_Name000 = -175830428;

        public const int content_Event_Happiness_Demand_Pavillon_Dialog000 = 724306033;

        public const int content_Event_Happiness_Demand_Pavillon_Dialog001 = 724306034;

        public const int content_Event_Happiness_Demand_Pavillon_Dialog002 = 724306031;

        public const int content_Event_Happiness_Demand_Bathhouse_Name000 = 1922375994;

        public const int content_Event_Happiness_Demand_Bathhouse_Dialog000 = -1107624411;

        public const int content_Event_Happiness_Demand_Bathhouse_Dialog001 = 1621258944;

        public const int content_Event_Happiness_Demand_Bathhouse_Dialog002 = 55175003;

        /// <summary>
        /// mini_busCamp01 uses Dialog000 to Dialog011, Name000 and Title000; Dialog010 and
        /// Dialog011 are declared after the set's Name and Title.
        /// </summary>
        public const int content_poiSet_mini_busCamp01_Dialog000 = 1660337330;

        public const int content_poiSet_mini_busCamp01_Dialog001 = 1660337329;

        public const int content_poiSet_mini_busWorkshop01_Dialog021 = 1489195861;

        public const int content_poiSet_mini_busCamp01_Dialog002 = 1660337332;

        public const int content_poiSet_mini_busCamp01_Dialog003 = 1660337331;

        public const int content_poiSet_mini_busCamp01_Dialog004 = 1660337334;

        public const int content_poiSet_mini_busCamp01_Dialog005 = 1660337333;

        public const int content_poiSet_mini_busCamp01_Name000 = -339564561;

        public const int ui_mainmenu_session_gameSettings = 635305206;

        public const int content_Event_Happiness_Demand_Park_Dialog000 = -308416714;

        public const int content_Event_Happiness_Demand_Park_Dialog001 = -308416713;

        public const int content_Event_Happiness_Demand_Park_Dialog002 = -308416716;

        public const int content_Event_Happiness_Demand_Statue_Dialog000 = 556058610;

        public const int content_Event_Happiness_Demand_Statue_Dialog001 = 556058609;

        public const int content_Event_Happiness_Demand_Statue_Dialog002 = 556058612;

        public const int content_Event_Happiness_Demand_Wishtree_Name000 = -746871968;

        public const int content_Event_Happiness_Demand_Wishtree_Dialog000 = -747799235;

        public const int content_Event_Happiness_Demand_Wishtree_Dialog001 = -747799234;

        public const int content_Event_Happiness_Demand_Wishtree_Dialog002 = -747799237;

        public const int content_poiSet_mini_busCamp01_Dialog006 = 1660337336;

        public const int content_poiSet_mini_busCamp01_Dialog007 = 1660337335;

        public const int content_poiSet_mini_busCamp01_Dialog008 = 1660337338;

        public const int content_poiSet_mini_busCamp01_Dialog009 = 1660337337;

        public const int ui_upgrade = 1343796107;

        public const int ui_runningUpgrade_description = -1372516515;

        public const int content_poiSet_mini_busCamp01_Dialog010 = 94253389;

        public const int content_generic_name_bus = 1473171620;

        public const int content_generic_name_campfire = -1758606973;

        public const int content_poiSet_mini_busCamp01_Title000 = -1530384784;

        public const int ui_waitingForBuilders = 119705269;

        public const int content_poiSet_mini_busCamp01_Dialog011 = 94253388;

        public const int ui_expectedRadiation = 354229436;

        public const int ui_radiationProtectionAllowance = 1853599687;

        /// <summary>
        /// ui_prioritizeBuilding_ keys hold a title, a description and two clear actions
        /// (clearAllOfType and clearAll).
        /// </summary>
        public const int ui_prioritizeBuilding_title = 444654111;

        public const int ui_prioritizeBuilding_description = 70614849;

        public const int ui_prioritizeBuilding_clearAllOfType = -331747340;

        public const int ui_prioritizeBuilding_clearAll = 409095019;

        public const int ui_contextMenuInfo = -301468027;

        public const int content_Event_Happiness_Demand_Park_Name000 = 1498044149;

        public const int content_generic_name_sile = 582092795;

        public const int content_generic_dialog_sile01 = -1275732371;

        public const int content_generic_dialog_tower01 = -2040548939;

        public const int content_generic_dialog_tower02 = 1851133830;

        public const int content_generic_dialog_tower03 = -877749525;

        public const int content_generic_dialog_tower04 = -1637264412;

        /// <summary>
        /// content_name_generic_ reverses the order of the segments used by content_generic_name_,
        /// so the two are separate prefixes; keys with the same object word may exist under both.
        /// </summary>
        public const int content_name_generic_viewpoint = -1428571571;

        public const int content_name_generic_voltageLine = -995888558;

        public const int content_name_generic_chimney = -902803399;

        public const int content_name_generic_coolingTower = -752454026;

        public const int content_name_generic_radioTower = 300591818;

        public const int content_name_generic_windTurbine = 1909851367;

        public const int ui_radiationGlobalFactor = -1118467652;

        /// <summary>
        /// These decoration subjects carry their index inside the subject segment (bench01,
        /// flowerbed01 to flowerbed03) and each has the four standard suffixes, declared name
        /// first.
        /// </summary>
        public const int building_decoration_bench01_name = -226580121;

        public const int building_decoration_bench01_nameplural = 1998377329;

        public const int building_decoration_bench01_description = -1886482298;

        public const int building_decoration_bench01_glossary = 1219296460;

        public const int building_decoration_birch01_name = -854346681;

        public const int building_decoration_birch01_nameplural = 319957321;

        public const int building_decoration_birch01_description = -1966029114;

        public const int building_decoration_birch01_glossary = 1253569180;

        public const int building_decoration_flag01_name = -2136631043;

        public const int building_decoration_flag01_nameplural = 2029893887;

        public const int building_decoration_flag01_description = -71925854;

        public const int building_decoration_flag01_glossary = -575920056;

        public const int building_decoration_flowerbed01_name = 1068914883;

        public const int building_decoration_flowerbed01_nameplural = -1578627111;

        public const int building_decoration_flowerbed01_description = -1131421982;

        public const int building_decoration_flowerbed01_glossary = -376871896;

        public const int building_decoration_flowerbed02_name = 1068920128;

        public const int building_decoration_flowerbed02_nameplural = -1390207114;

        public const int building_decoration_flowerbed02_description = 943405857;

        public const int building_decoration_flowerbed02_glossary = -371086167;

        public const int building_decoration_flowerbed03_name = 1068921153;

        public const int building_decoration_flowerbed03_nameplural = -1353441385;

        public const int building_decoration_flowerbed03_description = -2129086112;

        public const int building_decoration_flowerbed03_glossary = -370043862;

        public const int building_decoration_garden01_name = -1104953426;

        public const int building_decoration_garden01_nameplural = -1024192332;

        public const int building_decoration_garden01_description = -1395686573;

        public const int building_decoration_garden01_glossary = 1934932607;

        public const int building_decoration_larch01_name = 1145125029;

        public const int building_decoration_larch01_nameplural = -1699883665;

        public const int building_decoration_larch01_description = 1466008356;

        public const int building_decoration_larch01_glossary = 1817959046;

        public const int building_decoration_shrub01_name = -460855569;

        public const int building_decoration_shrub01_nameplural = -513029211;

        public const int building_decoration_shrub01_description = -1450999664;

        public const int building_decoration_shrub01_glossary = 1307552154;

        public const int content_generic_dialog_noPlantBookFail01 = -1616049293;

        public const int content_generic_dialog_noPlantBookFail02 = -1212764766;

        public const int ui_expeditionUnlock_radiationGlobalFactor_title = -831272493;

        public const int ui_expeditionUnlock_radiationGlobalFactor_description = 432315785;

        public const int ui_unnamedTradeRoute = 1756234976;

        public const int ui_tradeRouteHasErrors = 230373273;

        public const int ui_tutorial_blueprint_title = 982318362;

        public const int ui_tutorial_blueprint_description = -1239508690;

        /// <summary>
        /// resource_settlerCorpse_ and querytype_settlercorpse_ differ in case and in suffix sets;
        /// the first has four suffixes, the second has name, nameplural and description only.
        /// </summary>
        public const int resource_settlerCorpse_name = -1596291624;

        public const int resource_settlerCorpse_description = 1702149949;

        public const int resource_settlerCorpse_nameplural = 259550110;

        public const int resource_settlerCorpse_glossary = 1245849789;

        public const int querytype_settlercorpse_description = 1697876889;

        public const int querytype_settlercorpse_name = 905769528;

        public const int querytype_settlercorpse_nameplural = -399249778;

        public const int querytype_animal_description = 1387035882;

        public const int querytype_animal_name = -2025265137;

        public const int querytype_animal_nameplural = 259445449;

        public const int ui_events_goals_getzonewithfertileground = -1742503668;

        public const int ui_events_goals_getzonewithswamp = 520081354;

        public const int ui_mainmenu_sessionOptions_disableMutualExclusionSoilTypes = 81186311;

        public const int ui_mainmenu_sessionOptions_disableMutualExclusionResourceSlots = 7686224;

        public const int ui_common_reset = 1402844208;

        public const int ui_mainmenu_sessionOptions_reset = -1957244806;

        public const int ui_mainmenu_sessionOptions_custom = -1297685156;

        /// <summary>
        /// sandmine01 has Title000 and Dialog000 to Dialog015, with two generic names (conveyerBelt
        /// and pipe) interleaved.
        /// </summary>
        public const int content_poiSet_sandmine01_Title000 = -598063402;

        public const int content_poiSet_sandmine01_Dialog000 = -577433252;

        public const int content_poiSet_sandmine01_Dialog001 = -577433251;

        public const int content_poiSet_sandmine01_Dialog002 = -577433250;

        public const int content_generic_name_conveyerBelt = -862842764;

        public const int content_poiSet_sandmine01_Dialog003 = -577433249;

        public const int content_poiSet_sandmine01_Dialog004 = -577433248;

        public const int content_poiSet_sandmine01_Dialog005 = -577433247;

        public const int content_poiSet_sandmine01_Dialog006 = -577433246;

        public const int content_poiSet_sandmine01_Dialog007 = -577433245;

        public const int content_poiSet_sandmine01_Dialog008 = -577433260;

        public const int content_poiSet_sandmine01_Dialog009 = -577433259;

        public const int content_poiSet_sandmine01_Dialog010 = 988650689;

        public const int content_poiSet_sandmine01_Dialog011 = 988650690;

        public const int content_poiSet_sandmine01_Dialog012 = 988650691;

        public const int content_poiSet_sandmine01_Dialog013 = 988650692;

        public const int content_name_generic_pipe = 964947806;

        public const int content_poiSet_sandmine01_Dialog014 = 988650693;

        public const int content_poiSet_sandmine01_Dialog015 = 988650694;

        public const int content_poiSet_scrapyard_Dialog006 = 1736716057;

        public const int ui_mainmenu_directxFallback_message = 1239126701;

        public const int ui_researchTime = 384426215;

        public const int content_generic_dialog_PlantBookSuccess01 = 1472442551;

        public const int content_generic_dialog_PlantBookSuccess02 = 1472442554;

        public const int ui_state = 948966390;

        public const int ui_vehicleFilter_allVehicles = 105713668;

        public const int ui_vehicleFilter_vehiclesOnTradeRoutes = 1825360474;

        public const int ui_vehicleFilter_availableVehicles = -518054492;

        public const int content_generic_name_blowTorch = 1648063872;

        public const int buffTrigger_BigStatue_name = 670827558;

        public const int buffTrigger_BigStatue_description = -205609657;

        public const int ui_lockedTechExpedition = -1354839720;

        public const int content_Event_Happiness_Demand_Statue_Name000 = 1208841991;

        public const int ui_mainmenu_sessionOptions_catastropheFrequency = -625875671;

        public const int ui_speed_title = 1123632935;

        public const int ui_mainmenu_session_negativeEffects = 640808048;

        public const int ui_legend = 588690488;

        public const int ui_lockedTechExpeditionAlt = 401647075;

        public const int content_Event_FindSandmine_Name000 = 1542441019;

        public const int content_Event_FindSandmine_Dialog000 = 883403764;

        public const int content_Event_FindSandmine_Dialog001 = -1845479591;

        public const int ui_mainmenu_options_game_enableCameraEdgeScrolling = 1729211330;

        public const int ui_mainmenu_options_game_enableBarks = 1220819328;

        public const int ui_mainmenu_session_mapSeedPlaceholder = 996199661;

        public const int ui_events_goals_findSandmine = -560122814;

        public const int ui_tutorial_expedition01_title = 1179021075;

        public const int ui_tutorial_expedition01_description = -1632050671;

        public const int ui_tutorial_expedition02_title = 2141864836;

        public const int ui_tutorial_expedition02_description = 1439119744;

        public const int ui_tutorial_expedition03_title = 804540297;

        public const int ui_tutorial_expedition03_description = 382570075;

        public const int ui_tutorial_expedition04_title = 1818245114;

        public const int ui_tutorial_expedition04_description = -726769462;

        /// <summary>
        /// building_energy has a bare key with no suffix, plus building_energy_name and
        /// building_energy_description. The energy subjects (powerpole, battery, relaystation,
        /// solarcollector, windturbine, connector, biogaspowerplant) each have the four standard
        /// suffixes.
        /// </summary>
        public const int building_energy = 1215046375;

        public const int building_energy_powerpole_name = 375244549;

        public const int building_energy_name = 692024867;

        public const int building_energy_description = 582739042;

        public const int building_energy_powerpole_nameplural = -2139627185;

        public const int building_energy_powerpole_description = -858562234;

        public const int building_energy_powerpole_glossary = -942677476;

        public const int building_energy_battery_name = -419179867;

        public const int building_energy_battery_nameplural = 1795126343;

        public const int building_energy_battery_description = -1014296636;

        public const int building_energy_battery_glossary = -1927454842;

        public const int building_energy_relaystation_name = -1168524219;

        public const int building_energy_relaystation_nameplural = -22329941;

        public const int building_energy_relaystation_description = -795058998;

        public const int building_energy_relaystation_glossary = 934630312;

        public const int building_energy_solarcollector_name = 87683710;

        public const int building_energy_solarcollector_nameplural = 331890624;

        public const int building_energy_solarcollector_description = -514045479;

        public const int building_energy_solarcollector_glossary = 1152811593;

        public const int building_energy_windturbine_name = -1027967577;

        public const int building_energy_windturbine_nameplural = -708985091;

        public const int building_energy_windturbine_description = 1114102312;

        public const int building_energy_windturbine_glossary = -1468446654;

        public const int ui_requiredResourceDeposit = -32088902;

        public const int ui_tradeRoute_deleteWarning = 1496530552;

        public const int ui_givesBuff = 614927512;

        public const int ui_triggeredBuffsOnBuildingsInProximity = 2032595994;

        public const int ui_executedAt = -409183423;

        public const int building_energy_connector_name = -517355361;

        public const int building_energy_connector_nameplural = -1213834787;

        public const int building_energy_connector_description = -1899985218;

        public const int building_energy_connector_glossary = 271514388;

        public const int building_energy_biogaspowerplant_name = -242415835;

        public const int building_energy_biogaspowerplant_nameplural = 1722608359;

        public const int building_energy_biogaspowerplant_description = 1775625312;

        public const int building_energy_biogaspowerplant_glossary = 803965810;

        /// <summary>
        /// The Unlock_ events for Sandmine, Scrapmine and Claypit each have Name000 and Dialog000,
        /// with the Dialog declared first for Sandmine and last for the others.
        /// </summary>
        public const int content_Event_Unlock_Sandmine_Dialog000 = -740269687;

        public const int content_Event_Unlock_Sandmine_Name000 = -751049904;

        public const int content_Event_Unlock_Scrapmine_Name000 = 1103088585;

        public const int content_Event_Unlock_Scrapmine_Dialog000 = 494357636;

        public const int content_Event_Unlock_Claypit_Name000 = 807816995;

        public const int content_Event_Unlock_Claypit_Dialog000 = 1512305516;

        public const int ui_disallowedProtectionClothing = 1883498618;

        /// <summary>
        /// ZoneRuinHouses has a Name000 and a Button000 and no Dialog key here.
        /// </summary>
        public const int content_Event_ZoneRuinHouses_Name000 = -683627046;

        public const int content_Event_ZoneRuinHouses_Button000 = 1214902373;

        public const int ui_currentTotalConsumption = 432827521;

        public const int ui_currentTotalProduction = -799893993;

        public const int ui_producers = 1905944088;

        public const int ui_consumers = 1287627030;

        /// <summary>
        /// The class ends with this key. New keys can be appended after it with any value that is
        /// not already taken, and existing values should stay unchanged, since every compiled
        /// caller holds its own copy of each value.
        /// </summary>
        public const int ui_maxRequiredWorkforce = 691030728;
}
}

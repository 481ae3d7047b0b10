/*
 * Collects integer sound keys as public const fields of one class, so code can name a sound
 * instead of carrying its raw number. Names run from building sounds, split into ambientsound and
 * clicksound entries per building, through env_exp and env_main sounds to ui_main and ui_menu
 * sounds. The class only supplies values: nothing here looks a key up or plays anything, and every
 * member is a compile-time constant with no state or call order to keep.
 */
namespace VelviRix.Runtime
{
    /// <summary>
    /// Every field carries its own explicit value, so adding, removing or reordering fields never
    /// shifts another key the way auto-numbered enum members would. The C# compiler copies each
    /// const into the assemblies that use it, so a number changed here reaches them only after they
    /// are rebuilt, and it does not reject two fields that hold the same value.
    /// </summary>
    public class SoundEffectKeys
    {
        /// <summary>
        /// Building keys read as building, group, building name and sound kind; in the community
        /// group, crematorium has only a clicksound, while graveyard, hospital, market, pharmacy
        /// and wishtree each have both an ambientsound and a clicksound.
        /// </summary>
        public const int building_community_crematorium_clicksound = 1957951499;

        public const int building_community_graveyard_ambientsound = -600319104;

        public const int building_community_graveyard_clicksound = 1602257660;

        public const int building_community_hospital_ambientsound = -2035359943;

        public const int building_community_hospital_clicksound = 2029697971;

        public const int building_community_market_ambientsound = 928435605;

        public const int building_community_market_clicksound = 1783635831;

        public const int building_community_pharmacy_ambientsound = 570429570;

        public const int building_community_pharmacy_clicksound = 418640770;

        public const int building_community_wishtree_ambientsound = -1675328128;

        public const int building_community_wishtree_clicksound = 819199648;

        /// <summary>
        /// In the food group, acre likewise has only a clicksound, while fishery, gatheringhut and
        /// huntinglodge have both kinds.
        /// </summary>
        public const int building_food_acre_clicksound = -1427181061;

        public const int building_food_fishery_ambientsound = -1127451382;

        public const int building_food_fishery_clicksound = -881855790;

        public const int building_food_gatheringhut_ambientsound = 1723550176;

        public const int building_food_gatheringhut_clicksound = 989443632;

        public const int building_food_huntinglodge_ambientsound = 1582526544;

        public const int building_food_huntinglodge_clicksound = 1089982432;

        /// <summary>
        /// towncenter02 has an ambientsound but no clicksound of its own. It sits ahead of
        /// towncenter because, throughout this class, a longer name is placed before its base name;
        /// well02 and well further down follow the same order.
        /// </summary>
        public const int building_generic_towncenter02_ambientsound = 2117965292;

        public const int building_generic_towncenter_ambientsound = 1408365834;

        public const int building_generic_towncenter_clicksound = -982377842;

        /// <summary>
        /// Housing has a single building, house, with both sound kinds.
        /// </summary>
        public const int building_housing_house_ambientsound = -1926768113;

        public const int building_housing_house_clicksound = 1387594133;

        /// <summary>
        /// Industry holds the three casters, copper, iron and lead, each with both kinds.
        /// </summary>
        public const int building_industry_coppercaster_ambientsound = 1983173553;

        public const int building_industry_coppercaster_clicksound = -1571051469;

        public const int building_industry_ironcaster_ambientsound = -1682374282;

        public const int building_industry_ironcaster_clicksound = -1704271314;

        public const int building_industry_leadcaster_ambientsound = 63993062;

        public const int building_industry_leadcaster_clicksound = 1547658890;

        /// <summary>
        /// The mine group also names its building mine, which gives the doubled name
        /// building_mine_mine for both keys.
        /// </summary>
        public const int building_mine_claypit_ambientsound = -1282838437;

        public const int building_mine_claypit_clicksound = -750509103;

        public const int building_mine_mine_ambientsound = 2075732152;

        public const int building_mine_mine_clicksound = 1997693008;

        /// <summary>
        /// Production is the largest building group: ten buildings, from brickkiln to weaver, each
        /// with an ambientsound and a clicksound.
        /// </summary>
        public const int building_production_brickkiln_ambientsound = 306332686;

        public const int building_production_brickkiln_clicksound = -2053534266;

        public const int building_production_coalmaker_ambientsound = -1628110712;

        public const int building_production_coalmaker_clicksound = -1988395924;

        public const int building_production_dyer_ambientsound = 1476449587;

        public const int building_production_dyer_clicksound = 722638925;

        public const int building_production_electrician_ambientsound = -424898940;

        public const int building_production_electrician_clicksound = 502891304;

        public const int building_production_glazier_ambientsound = 676413471;

        public const int building_production_glazier_clicksound = 1450479237;

        public const int building_production_sewingfactory_ambientsound = -1533193818;

        public const int building_production_sewingfactory_clicksound = 904119866;

        public const int building_production_tailor_ambientsound = 2117715356;

        public const int building_production_tailor_clicksound = -1980541960;

        public const int building_production_toolmaker_ambientsound = 762974737;

        public const int building_production_toolmaker_clicksound = -93194189;

        public const int building_production_vulcanizer_ambientsound = 570384004;

        public const int building_production_vulcanizer_clicksound = -1470993912;

        public const int building_production_weaver_ambientsound = 2134392627;

        public const int building_production_weaver_clicksound = -885121031;

        /// <summary>
        /// Raw covers six buildings, plantation through woodcuttinglodge, all of them paired.
        /// </summary>
        public const int building_raw_plantation_ambientsound = 415857448;

        public const int building_raw_plantation_clicksound = -1807956120;

        public const int building_raw_recycler_ambientsound = 94497863;

        public const int building_raw_recycler_clicksound = 871302433;

        public const int building_raw_scrapyard_ambientsound = 1388050347;

        public const int building_raw_scrapyard_clicksound = -1368090451;

        public const int building_raw_swampfarm_ambientsound = -841911506;

        public const int building_raw_swampfarm_clicksound = -138976490;

        public const int building_raw_treenursery_ambientsound = -1150751526;

        public const int building_raw_treenursery_clicksound = -1612426958;

        public const int building_raw_woodcuttinglodge_ambientsound = 1842156940;

        public const int building_raw_woodcuttinglodge_clicksound = -506860696;

        /// <summary>
        /// Storage covers five buildings, fooddepot through waterdepot, all of them paired.
        /// </summary>
        public const int building_storage_fooddepot_ambientsound = 1149859587;

        public const int building_storage_fooddepot_clicksound = 543064389;

        public const int building_storage_landingstage_ambientsound = -631517964;

        public const int building_storage_landingstage_clicksound = -1589331652;

        public const int building_storage_materialdepot_ambientsound = -1471724392;

        public const int building_storage_materialdepot_clicksound = -753857764;

        public const int building_storage_vehicleworkshop_ambientsound = 1111542652;

        public const int building_storage_vehicleworkshop_clicksound = 464694676;

        public const int building_storage_waterdepot_ambientsound = 1538084240;

        public const int building_storage_waterdepot_clicksound = -993285616;

        /// <summary>
        /// The task group has only clicksound keys, for gatherfood, gatherscrap and gutwood, and no
        /// ambient entries at all.
        /// </summary>
        public const int building_task_gatherfood_clicksound = 441408446;

        public const int building_task_gatherscrap_clicksound = 59186331;

        public const int building_task_gutwood_clicksound = 1460763538;

        /// <summary>
        /// Water pairs raincollector, watercollectionpoint and well, plus well02, which has only an
        /// ambient key.
        /// </summary>
        public const int building_water_raincollector_ambientsound = -1397832294;

        public const int building_water_raincollector_clicksound = 2014481910;

        public const int building_water_watercollectionpoint_ambientsound = -1696561158;

        public const int building_water_watercollectionpoint_clicksound = 984433270;

        public const int building_water_well02_ambientsound = -1761155549;

        public const int building_water_well_ambientsound = 671756421;

        public const int building_water_well_clicksound = 1044800859;

        /// <summary>
        /// Past the building keys, names switch to underscore-separated prefixes such as
        /// env_exp_amb_l and env_exp_imp_o followed by one sound name, with no split into ambient
        /// and click kinds.
        /// </summary>
        public const int env_exp_amb_l_generator = -1801066591;

        public const int env_exp_amb_l_mechanicaltransmission = -795805205;

        public const int env_exp_amb_l_windmillrotation = 196227364;

        public const int env_exp_amb_l_windmillscrap = -71866423;

        /// <summary>
        /// The env_exp_imp_o run is the longest group in the class, with 102 keys listed
        /// alphabetically by the part after the prefix.
        /// </summary>
        public const int env_exp_imp_o_atmbreak = 1321947848;

        public const int env_exp_imp_o_attachonrope = 1085964241;

        public const int env_exp_imp_o_barrelopen = -792780635;

        public const int env_exp_imp_o_biggateopening = 741468388;

        public const int env_exp_imp_o_boxopenaveragesize = 1625060814;

        public const int env_exp_imp_o_breakwallgeneric = -651043005;

        public const int env_exp_imp_o_bunchofsteellaydown = -1581313699;

        public const int env_exp_imp_o_cabinetmoving = 1710113069;

        public const int env_exp_imp_o_cageopening = 1617247559;

        public const int env_exp_imp_o_cannedfoodcollect = -1132525344;

        public const int env_exp_imp_o_carattachtowrope = -307397804;

        public const int env_exp_imp_o_cardboardboxesbrowse = -2116056702;

        public const int env_exp_imp_o_cardooropen = 2064808701;

        public const int env_exp_imp_o_carfallsintowater = -1346839020;

        public const int env_exp_imp_o_carpatchtire = -2129364965;

        public const int env_exp_imp_o_carwreckremovepart = 1030520746;

        public const int env_exp_imp_o_cashregisterloot = 377966883;

        public const int env_exp_imp_o_chairmoveonmetal = -1848321189;

        public const int env_exp_imp_o_chairmoveonwood = 581554665;

        public const int env_exp_imp_o_chestlooting = 1488522778;

        public const int env_exp_imp_o_climbonboxwood = -1083771607;

        public const int env_exp_imp_o_climbrope = 392677992;

        public const int env_exp_imp_o_climbthroughventilatorshaft = -33228231;

        public const int env_exp_imp_o_clothbagsbrowse = -1994467500;

        public const int env_exp_imp_o_collectcablesfromdevice = 1639021485;

        public const int env_exp_imp_o_collectglasbottle = 182455604;

        public const int env_exp_imp_o_collectgravel = 2134652084;

        public const int env_exp_imp_o_collectmetalbox = -584450903;

        public const int env_exp_imp_o_collectoldglass = 916325316;

        public const int env_exp_imp_o_collectsmallwoodenparts = -2034619850;

        public const int env_exp_imp_o_collecttools = -1126508906;

        public const int env_exp_imp_o_containerbumpsonconcrete = 626049143;

        public const int env_exp_imp_o_controlpanelusage = -690511473;

        public const int env_exp_imp_o_cratemoving = -462135660;

        public const int env_exp_imp_o_cupboardopenandbrowse = -1564726690;

        public const int env_exp_imp_o_damageelectrical = 1611026836;

        public const int env_exp_imp_o_disensembleelectricdevice = -2036073099;

        public const int env_exp_imp_o_disensemblehomeappliance = 2017251336;

        public const int env_exp_imp_o_doorgenericbreaking = 673087811;

        public const int env_exp_imp_o_doorgenericopening = 873460156;

        public const int env_exp_imp_o_doorwoodopening = 125851034;

        public const int env_exp_imp_o_drawingonpaper = 427270364;

        public const int env_exp_imp_o_drinkcancollect = -891637801;

        public const int env_exp_imp_o_dumpsterclimb = 1964810542;

        public const int env_exp_imp_o_electricimpact = -1206579990;

        public const int env_exp_imp_o_excavatorbucketensemble = -871705433;

        public const int env_exp_imp_o_excavatorliftsfromarea = 1655920063;

        public const int env_exp_imp_o_forkliftliftfork = 1454027723;

        /// <summary>
        /// Paired switch keys use different wording: the fusebox pair uses turnon and turnout,
        /// while the generator pair further down uses turnon and turnoff.
        /// </summary>
        public const int env_exp_imp_o_fuseboxturnon = 527286519;

        public const int env_exp_imp_o_fuseboxturnout = 1600053248;

        public const int env_exp_imp_o_garagdooropen = -473506305;

        public const int env_exp_imp_o_garbageheapsearching = -755755140;

        public const int env_exp_imp_o_generatorturnoff = 1277276144;

        public const int env_exp_imp_o_generatorturnon = -460370470;

        public const int env_exp_imp_o_illuminatedsignturnsonandbuzzes = -45947433;

        /// <summary>
        /// Ladder keys exist for climbing and placing on both metal and wood, but pickup exists
        /// only for metal, so there is no wooden pickup key to fall back on.
        /// </summary>
        public const int env_exp_imp_o_ladderclimbmetal = -1415739259;

        public const int env_exp_imp_o_ladderclimbwood = -1406094485;

        public const int env_exp_imp_o_ladderpickupmetal = -1281270106;

        public const int env_exp_imp_o_ladderplacemetal = -1004637305;

        public const int env_exp_imp_o_ladderplacewood = 455275037;

        public const int env_exp_imp_o_lootkey = -536714460;

        public const int env_exp_imp_o_meshfencegateopen = 639325304;

        public const int env_exp_imp_o_metalhousingbreak = 2089503936;

        public const int env_exp_imp_o_metalpartsunscrew = -960496699;

        public const int env_exp_imp_o_metalsheetsbrowse = 1848650748;

        /// <summary>
        /// Heavy-object moves come per surface (asphalt, metal and wood), as do the chair moves
        /// (metal and wood), so a new surface needs a new field rather than a parameter.
        /// </summary>
        public const int env_exp_imp_o_moveheavyobjectonasphalt = -1993724794;

        public const int env_exp_imp_o_moveheavyobjectonmetal = -716599442;

        public const int env_exp_imp_o_moveheavyobjectonwood = 1758167670;

        public const int env_exp_imp_o_newseed = -258256466;

        public const int env_exp_imp_o_newtechpoint = -885143131;

        public const int env_exp_imp_o_newvehicleblueprint = -2002185404;

        public const int env_exp_imp_o_oldwindmillturns = -784013400;

        public const int env_exp_imp_o_opendoorwithkey = 1912155970;

        public const int env_exp_imp_o_pallettrollleymove = -1448353053;

        public const int env_exp_imp_o_pileofbooksbrowseandscroll = 498010354;

        public const int env_exp_imp_o_postercollectandinvestigate = 740432152;

        public const int env_exp_imp_o_railcarmove = 227592898;

        public const int env_exp_imp_o_repaircomplexdevice = 18776572;

        public const int env_exp_imp_o_shakesomething = -1749498037;

        public const int env_exp_imp_o_shelfwithglassbottlesbrowse = 95835470;

        public const int env_exp_imp_o_shippingcontainerdoor = 1981610752;

        public const int env_exp_imp_o_sparks = -547225385;

        public const int env_exp_imp_o_stackingboxes = -1628046932;

        public const int env_exp_imp_o_stackofboxesbrowse = 439388937;

        public const int env_exp_imp_o_stackofoldtiresbrowse = 124890606;

        public const int env_exp_imp_o_steelbeamlaydown = 1873121549;

        public const int env_exp_imp_o_tanktapwater = -1823155677;

        public const int env_exp_imp_o_tightenmetalparts = 1840320203;

        public const int env_exp_imp_o_toolboxbrowse = 524874576;

        public const int env_exp_imp_o_trashcanbrowse = -363894575;

        public const int env_exp_imp_o_trashcanmove = 1247752458;

        /// <summary>
        /// The walking keys likewise name each surface separately: metal floor, concrete stairs and
        /// wooden stairs.
        /// </summary>
        public const int env_exp_imp_o_walkonfloormetal = -657478534;

        public const int env_exp_imp_o_walkonstairconcrete = 190873129;

        public const int env_exp_imp_o_walkonstairswood = 1480732500;

        public const int env_exp_imp_o_wasteplasticpickup = 1492783807;

        public const int env_exp_imp_o_watercanisteropenwaterhan = -837567427;

        public const int env_exp_imp_o_waterhanopen = -18358951;

        public const int env_exp_imp_o_watersplash = -1619074581;

        public const int env_exp_imp_o_watertankworkonandknocking = -1044804825;

        public const int env_exp_imp_o_weldingtorch = -1333151193;

        public const int env_exp_imp_o_woodenplankcollect = 595777237;

        public const int env_exp_imp_o_woodenplankplaceonscafford = 611265493;

        /// <summary>
        /// env_main_amb_l lists thirteen keys from forestdrought to windsky, with forestdrought
        /// placed before forest under the longer-name-first ordering.
        /// </summary>
        public const int env_main_amb_l_forestdrought = -439903672;

        public const int env_main_amb_l_forest = -1035739619;

        public const int env_main_amb_l_grass = -818589370;

        public const int env_main_amb_l_lake = 1721503747;

        public const int env_main_amb_l_nosound = 197089798;

        public const int env_main_amb_l_rain = -1773801030;

        public const int env_main_amb_l_river = -1697065994;

        public const int env_main_amb_l_ruingeneric = -512131995;

        public const int env_main_amb_l_sandstorm = -526279877;

        public const int env_main_amb_l_strongrain = -1341044173;

        public const int env_main_amb_l_swamp = -743202296;

        public const int env_main_amb_l_windgeneric = -1730947411;

        public const int env_main_amb_l_windsky = -871809399;

        /// <summary>
        /// env_main_ani_o has one cough key followed by fifteen keys whose names all start with
        /// settler; settlerwalkcyclepushcart again precedes settlerwalkcycle.
        /// </summary>
        public const int env_main_ani_o_cough = -1005855307;

        public const int env_main_ani_o_settlerbroom = -1595316465;

        public const int env_main_ani_o_settlercutwood = -736816333;

        public const int env_main_ani_o_settlerdefaultinteraction = 1125885827;

        public const int env_main_ani_o_settlerfishingcast = -769073317;

        public const int env_main_ani_o_settlerhammeranvil = -1656654920;

        public const int env_main_ani_o_settlerlooting = 1121347114;

        public const int env_main_ani_o_settlerpickfruit = -784930545;

        public const int env_main_ani_o_settlerplanttree = 839499379;

        public const int env_main_ani_o_settlerruncycle = 736251239;

        public const int env_main_ani_o_settlersawing = -1055614161;

        public const int env_main_ani_o_settlerscythe = -1190903256;

        public const int env_main_ani_o_settlershovel = -534918623;

        public const int env_main_ani_o_settlerwalkcyclepushcart = 183039113;

        public const int env_main_ani_o_settlerwalkcycle = 735800779;

        public const int env_main_ani_o_settlerwatercollection = 105404433;

        /// <summary>
        /// env_main_fx splits into an _l set of driving and idle keys plus the geiger keys, and an
        /// _o set of start and stop keys for driving and engine. Both sets are given for bus and
        /// car alike.
        /// </summary>
        public const int env_main_fx_l_busdriving = 392848121;

        public const int env_main_fx_l_busidle = -641002518;

        public const int env_main_fx_l_cardriving = 2009140669;

        public const int env_main_fx_l_caridle = -1606769210;

        /// <summary>
        /// The geiger keys come as low, medium and an unsuffixed geiger, with no high entry; the
        /// unsuffixed one follows the other two.
        /// </summary>
        public const int env_main_fx_l_geigerlow = 601517683;

        public const int env_main_fx_l_geigermedium = -978129750;

        public const int env_main_fx_l_geiger = 866520083;

        public const int env_main_fx_o_busstartdriving = 126515906;

        public const int env_main_fx_o_busstartengine = 226316797;

        public const int env_main_fx_o_busstopdriving = -1964701320;

        public const int env_main_fx_o_busstopengine = -65029275;

        public const int env_main_fx_o_carstartdriving = -777095074;

        public const int env_main_fx_o_carstartengine = -1315314471;

        public const int env_main_fx_o_carstopdriving = -1226083148;

        public const int env_main_fx_o_carstopengine = 2133656393;

        /// <summary>
        /// research is the only env_main_imp_o key.
        /// </summary>
        public const int env_main_imp_o_research = 1567584704;

        /// <summary>
        /// The ui_main keys pair caroff and caron under clk_o and list defeated, placebuildingfail,
        /// settlerdeath, victory, zoneclaimed and zonereveal under imp_o.
        /// </summary>
        public const int ui_main_clk_o_caroff = -1699302705;

        public const int ui_main_clk_o_caron = -95053535;

        public const int ui_main_imp_o_defeated = -2124154878;

        public const int ui_main_imp_o_placebuildingfail = -914027105;

        public const int ui_main_imp_o_settlerdeath = 993814317;

        public const int ui_main_imp_o_victory = -2002877346;

        public const int ui_main_imp_o_zoneclaimed = 763331449;

        public const int ui_main_imp_o_zonereveal = 1559328723;

        /// <summary>
        /// ui_menu_clk_o has a generic set and a rubber set that match one to one (button click,
        /// button disabled, toggle activate, toggle deactivate and toggle disabled), with
        /// placebuilding between them.
        /// </summary>
        public const int ui_menu_clk_o_genericbuttonclick = 1339063009;

        public const int ui_menu_clk_o_genericbuttondisabled = -2085148101;

        public const int ui_menu_clk_o_generictoggleactivate = 773584148;

        public const int ui_menu_clk_o_generictoggledeactivate = -1658707869;

        public const int ui_menu_clk_o_generictoggledisabled = -1454870865;

        public const int ui_menu_clk_o_placebuilding = 37920053;

        public const int ui_menu_clk_o_rubberbuttonclick = 852699250;

        public const int ui_menu_clk_o_rubberbuttondisabled = 864259986;

        public const int ui_menu_clk_o_rubbertoggleactivate = -646900953;

        public const int ui_menu_clk_o_rubbertoggledeactivate = -116036452;

        public const int ui_menu_clk_o_rubbertoggledisabled = -1661720890;

        /// <summary>
        /// ui_menu_fx has one _l key, typewriter, and _o keys that include a typewritersingle
        /// counterpart, the inspector open and close pair, four notification keys and
        /// slidervaluechange.
        /// </summary>
        public const int ui_menu_fx_l_typewriter = -821823784;

        public const int ui_menu_fx_o_inspectorclose = -56235001;

        public const int ui_menu_fx_o_inspectoropen = 934884513;

        public const int ui_menu_fx_o_notificationneutral = -685219810;

        public const int ui_menu_fx_o_notificationpositive = 1543868804;

        public const int ui_menu_fx_o_notificationsandstorm = 1040407838;

        public const int ui_menu_fx_o_notificationwarning = 1562018297;

        public const int ui_menu_fx_o_slidervaluechange = -1586808474;

        public const int ui_menu_fx_o_typewritersingle = 543764647;

        /// <summary>
        /// The ui_menu_mo_o hover keys follow the same generic and rubber split as the click keys.
        /// </summary>
        public const int ui_menu_mo_o_generichover = 1875367553;

        /// <summary>
        /// The name ends in _001_dry_old and must be referenced exactly as written; like every
        /// other field, it is only an identifier for its number, and nothing in this class treats
        /// it differently from generichover.
        /// </summary>
        public const int ui_menu_mo_o_generichover_001_dry_old = -1716249153;

        public const int ui_menu_mo_o_rubberhover = 1295127786;
    }
}

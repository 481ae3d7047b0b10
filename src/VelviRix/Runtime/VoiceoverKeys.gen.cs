/*
 * Holds one public int constant per voiceover line, named by content area and dialog index. Being
 * const, each value is copied into calling code when that code is compiled, so an edited value
 * only reaches assemblies rebuilt against this class. Declaration order has no effect on any
 * value, and the members of one group are not always adjacent, so search by name prefix to find a
 * whole set.
 */
namespace VelviRix.Runtime
{
	/// <summary>
	/// Only constants are declared, yet the class is neither static nor sealed, so it can be
	/// instantiated or derived from; the constants are still reached through the type name.
	/// </summary>
	public class VoiceOverKeys
	{
		public const int content_event_drought_dialog000 = 1298397425;
		public const int content_event_drought_dialog001 = 1298397424;
		public const int content_event_happiness_exodus_dialog000 = 1695702670;
		public const int content_event_happiness_steal_dialog000 = -25360695;
		public const int content_event_risingradiation_dialog000 = -2069471795;
		public const int content_event_risingradiation_dialog001 = -2069471794;
		public const int content_event_sandstorm_dialog000 = -1437897559;
		public const int content_event_sandstorm_dialog001 = -1437897560;
		public const int content_event_sicknessthroughcorpses_dialog000 = -1172326705;
		public const int content_event_sicknessthroughcorpses_dialog001 = 1556556650;
		public const int content_event_sicknessthroughcorpses_dialog002 = -9527291;
		public const int content_event_sickness_dialog000 = -1592287717;
		public const int content_event_sickness_highhealth_dialog000 = 2103248548;
		public const int content_event_sickness_lowesthealth_dialog000 = 595926014;
		public const int content_event_sickness_lowheatlh_dialog000 = -1035498500;
		public const int content_event_zonedead_dialog000 = -1771468866;
		/// <summary>
		/// The second line of this mission, dialog001, is declared much further down among the
		/// later event keys rather than next to this one.
		/// </summary>
		public const int content_event_mission_startingmission_dialog000 = 398408969;
		public const int content_event_tutorial_demomission_dialog000 = 2031802324;
		/// <summary>
		/// The numbered tutorial lines form one contiguous block from dialog000 through dialog085,
		/// ahead of the separately numbered step3 group.
		/// </summary>
		public const int content_event_tutorial_dialog000 = -1872101340;
		public const int content_event_tutorial_dialog001 = 856782015;
		public const int content_event_tutorial_dialog002 = 1260066542;
		public const int content_event_tutorial_dialog003 = -306017399;
		public const int content_event_tutorial_dialog004 = 453497488;
		public const int content_event_tutorial_dialog005 = -1112586453;
		public const int content_event_tutorial_dialog006 = -709301926;
		public const int content_event_tutorial_dialog007 = 2019581429;
		public const int content_event_tutorial_dialog008 = -1515870980;
		public const int content_event_tutorial_dialog009 = 1213012375;
		public const int content_event_tutorial_dialog010 = -1872101341;
		public const int content_event_tutorial_dialog011 = 856782014;
		public const int content_event_tutorial_dialog012 = 1260066541;
		public const int content_event_tutorial_dialog013 = -306017400;
		public const int content_event_tutorial_dialog014 = 453497487;
		public const int content_event_tutorial_dialog015 = -1112586454;
		public const int content_event_tutorial_dialog016 = -709301927;
		public const int content_event_tutorial_dialog017 = 2019581428;
		public const int content_event_tutorial_dialog018 = -1515870981;
		public const int content_event_tutorial_dialog019 = 1213012374;
		public const int content_event_tutorial_dialog020 = -1872101342;
		public const int content_event_tutorial_dialog021 = 856782013;
		public const int content_event_tutorial_dialog022 = 1260066540;
		public const int content_event_tutorial_dialog023 = -306017401;
		public const int content_event_tutorial_dialog024 = 453497486;
		public const int content_event_tutorial_dialog025 = -1112586455;
		public const int content_event_tutorial_dialog026 = -709301928;
		public const int content_event_tutorial_dialog027 = 2019581427;
		public const int content_event_tutorial_dialog028 = -1515870982;
		public const int content_event_tutorial_dialog029 = 1213012373;
		public const int content_event_tutorial_dialog030 = -1872101343;
		public const int content_event_tutorial_dialog031 = 856782012;
		public const int content_event_tutorial_dialog032 = 1260066539;
		public const int content_event_tutorial_dialog033 = -306017402;
		public const int content_event_tutorial_dialog034 = 453497485;
		public const int content_event_tutorial_dialog035 = -1112586456;
		public const int content_event_tutorial_dialog036 = -709301929;
		public const int content_event_tutorial_dialog037 = 2019581426;
		public const int content_event_tutorial_dialog038 = -1515870983;
		public const int content_event_tutorial_dialog039 = 1213012372;
		public const int content_event_tutorial_dialog040 = -1872101336;
		public const int content_event_tutorial_dialog041 = 856782019;
		public const int content_event_tutorial_dialog042 = 1260066546;
		public const int content_event_tutorial_dialog043 = -306017395;
		public const int content_event_tutorial_dialog044 = 453497492;
		public const int content_event_tutorial_dialog045 = -1112586449;
		public const int content_event_tutorial_dialog046 = -709301922;
		public const int content_event_tutorial_dialog047 = 2019581433;
		public const int content_event_tutorial_dialog048 = -1515870976;
		public const int content_event_tutorial_dialog049 = 1213012379;
		public const int content_event_tutorial_dialog050 = -1872101337;
		public const int content_event_tutorial_dialog051 = 856782018;
		public const int content_event_tutorial_dialog052 = 1260066545;
		public const int content_event_tutorial_dialog053 = -306017396;
		public const int content_event_tutorial_dialog054 = 453497491;
		public const int content_event_tutorial_dialog055 = -1112586450;
		public const int content_event_tutorial_dialog056 = -709301923;
		public const int content_event_tutorial_dialog057 = 2019581432;
		public const int content_event_tutorial_dialog058 = -1515870977;
		public const int content_event_tutorial_dialog059 = 1213012378;
		public const int content_event_tutorial_dialog060 = -1872101338;
		public const int content_event_tutorial_dialog061 = 856782017;
		public const int content_event_tutorial_dialog062 = 1260066544;
		public const int content_event_tutorial_dialog063 = -306017397;
		public const int content_event_tutorial_dialog064 = 453497490;
		public const int content_event_tutorial_dialog065 = -1112586451;
		public const int content_event_tutorial_dialog066 = -709301924;
		public const int content_event_tutorial_dialog067 = 2019581431;
		public const int content_event_tutorial_dialog068 = -1515870978;
		public const int content_event_tutorial_dialog069 = 1213012377;
		public const int content_event_tutorial_dialog070 = -1872101339;
		public const int content_event_tutorial_dialog071 = 856782016;
		public const int content_event_tutorial_dialog072 = 1260066543;
		public const int content_event_tutorial_dialog073 = -306017398;
		public const int content_event_tutorial_dialog074 = 453497489;
		public const int content_event_tutorial_dialog075 = -1112586452;
		public const int content_event_tutorial_dialog076 = -709301925;
		public const int content_event_tutorial_dialog077 = 2019581430;
		public const int content_event_tutorial_dialog078 = -1515870979;
		public const int content_event_tutorial_dialog079 = 1213012376;
		public const int content_event_tutorial_dialog080 = -1872101332;
		public const int content_event_tutorial_dialog081 = 856782023;
		public const int content_event_tutorial_dialog082 = 1260066550;
		public const int content_event_tutorial_dialog083 = -306017391;
		public const int content_event_tutorial_dialog084 = 453497496;
		public const int content_event_tutorial_dialog085 = -1112586445;
		/// <summary>
		/// The step3 tutorial lines restart their numbering at dialog000 and are separate members
		/// from the plain tutorial keys above, each with its own value.
		/// </summary>
		public const int content_event_tutorial_step3_dialog000 = -420073856;
		public const int content_event_tutorial_step3_dialog001 = 1146010085;
		public const int content_event_tutorial_step3_dialog002 = -1582873270;
		public const int content_event_tutorial_step3_dialog003 = -16789329;
		/// <summary>
		/// These two keys with the _tutorial suffix are distinct members from the same-named keys
		/// without the suffix declared further down, and their values differ.
		/// </summary>
		public const int content_zoneoccupation_step01_dialog_tutorial = 649088027;
		public const int content_zoneoccupation_step02_dialog_tutorial = 1778803930;
		public const int content_event_carunlockexpedition01_dialog000 = -996930894;
		public const int content_event_seedunlockexpedition01_dialog000 = -220653459;
		public const int content_event_seedunlockexpedition01_dialog001 = -1786737400;
		/// <summary>
		/// The generic dialog keys from here through weldingfail01 are sorted alphabetically by
		/// name.
		/// </summary>
		public const int content_generic_dialog_axefound01 = 1912821200;
		public const int content_generic_dialog_breakablewallfail01 = 2100398227;
		public const int content_generic_dialog_bridgegapfail01 = 472765349;
		public const int content_generic_dialog_bridgegapfail02 = 876049876;
		public const int content_generic_dialog_cabinetloot = 98568897;
		public const int content_generic_dialog_cablefail01 = 224631605;
		public const int content_generic_dialog_controlunitconnected01 = 1696584558;
		/// <summary>
		/// The first control-unit failure line has no numeric suffix, and the next one is numbered
		/// 02; both are separate members.
		/// </summary>
		public const int content_generic_dialog_controlunitfail = -1485986994;
		public const int content_generic_dialog_controlunitfail02 = -1342591836;
		public const int content_generic_dialog_crowbarfound01 = -1729802716;
		public const int content_generic_dialog_doorblocked01 = -1120010878;
		public const int content_generic_dialog_doorfail01 = 578268896;
		public const int content_generic_dialog_doorfail02 = 578268897;
		public const int content_generic_dialog_doorfail03 = 578268898;
		public const int content_generic_dialog_doorfail04 = 578268891;
		public const int content_generic_dialog_doorfail05 = 578268892;
		public const int content_generic_dialog_driverscabfail = -1295916876;
		public const int content_generic_dialog_electricityfail01 = 1493534451;
		public const int content_generic_dialog_flavourbicyle01 = -5487809;
		public const int content_generic_dialog_flavourcheckout01 = -203464013;
		public const int content_generic_dialog_flavourclock01 = 218784515;
		public const int content_generic_dialog_flavourcoffeemachine01 = 1955144106;
		public const int content_generic_dialog_flavourfridge01 = -828863822;
		public const int content_generic_dialog_flavourfuelpump01 = -2140404655;
		public const int content_generic_dialog_flavourmailbox01 = -579982733;
		public const int content_generic_dialog_flavourmicrowave01 = 992193542;
		public const int content_generic_dialog_flavourpc01 = 175078714;
		public const int content_generic_dialog_flavourplayground01 = 2106990938;
		public const int content_generic_dialog_flavourprinter01 = -2131089091;
		public const int content_generic_dialog_flavourradio01 = 1362773360;
		public const int content_generic_dialog_flavourwashingmachine01 = -475049137;
		public const int content_generic_dialog_foundbooks01 = -1159013326;
		public const int content_generic_dialog_foundfood01 = -1846889414;
		public const int content_generic_dialog_foundpillsevent = 1774705459;
		public const int content_generic_dialog_foundwater = -927379380;
		public const int content_generic_dialog_generatorfail01 = 450787367;
		/// <summary>
		/// generatorsuccess and generatorsuccess01 are two separate members with different values,
		/// so a caller must use the exact one it means.
		/// </summary>
		public const int content_generic_dialog_generatorsuccess = 1932547787;
		public const int content_generic_dialog_generatorsuccess01 = 1507152620;
		/// <summary>
		/// ggotgenerator01 is a member separate from gotgenerator01 below, with a different value.
		/// </summary>
		public const int content_generic_dialog_ggotgenerator01 = 1641620404;
		public const int content_generic_dialog_gotaxe01 = -782472594;
		public const int content_generic_dialog_gotblowtorch01 = -1174800556;
		public const int content_generic_dialog_gotencyclopedia01 = -868479968;
		public const int content_generic_dialog_gotfuel01 = 1123055752;
		public const int content_generic_dialog_gotgenerator01 = 774174213;
		public const int content_generic_dialog_gotgenerator02 = 774174210;
		public const int content_generic_dialog_gotkey = -2053571734;
		public const int content_generic_dialog_gotladder01 = -1474561588;
		public const int content_generic_dialog_gotlockpick01 = -1009970574;
		public const int content_generic_dialog_gotlockpick02 = -1413255101;
		public const int content_generic_dialog_gotplanks01 = 1669032825;
		public const int content_generic_dialog_gotrope01 = -437502840;
		public const int content_generic_dialog_gotseed01 = -691942571;
		public const int content_generic_dialog_gotsledgehammer01 = -95856052;
		public const int content_generic_dialog_gottechpoint01 = -2015718380;
		public const int content_generic_dialog_gottechpoint02 = -2015718377;
		public const int content_generic_dialog_gottechpoint03 = -2015718378;
		public const int content_generic_dialog_hiddenobject01 = -255303863;
		/// <summary>
		/// The intro lines run from intro01 through intro14 in one block.
		/// </summary>
		public const int content_generic_dialog_intro01 = -805872592;
		public const int content_generic_dialog_intro02 = -402588065;
		public const int content_generic_dialog_intro03 = -1968672006;
		public const int content_generic_dialog_intro04 = -1565387479;
		public const int content_generic_dialog_intro05 = 1163495876;
		public const int content_generic_dialog_intro06 = 1566780403;
		public const int content_generic_dialog_intro07 = 696462;
		public const int content_generic_dialog_intro08 = 1116441709;
		public const int content_generic_dialog_intro09 = -449642232;
		public const int content_generic_dialog_intro10 = 760211350;
		public const int content_generic_dialog_intro11 = -805872591;
		public const int content_generic_dialog_intro12 = -402588064;
		public const int content_generic_dialog_intro13 = -1968672005;
		public const int content_generic_dialog_intro14 = -1565387478;
		public const int content_generic_dialog_investigatevehicle = 1217076834;
		public const int content_generic_dialog_lootcarbonmask01 = 2092466689;
		public const int content_generic_dialog_lootcigars01 = -1533088037;
		public const int content_generic_dialog_lootcloth01 = 1233199080;
		public const int content_generic_dialog_lootcoffee01 = -1768969382;
		public const int content_generic_dialog_lootcopper01 = -904686615;
		public const int content_generic_dialog_lootelectronics01 = -685784137;
		public const int content_generic_dialog_lootfood01 = -141253798;
		public const int content_generic_dialog_lootfood02 = -141253797;
		public const int content_generic_dialog_lootfound = -121115655;
		public const int content_generic_dialog_lootinside = -2001220053;
		public const int content_generic_dialog_lootiodine01 = 2080132276;
		public const int content_generic_dialog_lootiron01 = -750672408;
		public const int content_generic_dialog_lootirontool01 = -880746038;
		public const int content_generic_dialog_lootlead01 = -909985096;
		public const int content_generic_dialog_lootliquor01 = -1657857230;
		public const int content_generic_dialog_lootplastic01 = -633572524;
		public const int content_generic_dialog_lootrubber01 = -603745492;
		public const int content_generic_dialog_lootrubbergloves01 = 1686440002;
		public const int content_generic_dialog_loottool01 = 1936226300;
		public const int content_generic_dialog_lootvaccine01 = 587258883;
		public const int content_generic_dialog_lootwater01 = 701385459;
		/// <summary>
		/// The first no-key failure line has no numeric suffix, and the following ones start at 02.
		/// </summary>
		public const int content_generic_dialog_nokeyfail = -384349;
		public const int content_generic_dialog_nokeyfail02 = 1862576569;
		public const int content_generic_dialog_nokeyfail03 = -866306786;
		public const int content_generic_dialog_nokeyfail04 = -1625821673;
		public const int content_generic_dialog_placeladder01 = -415431821;
		public const int content_generic_dialog_placeladder02 = 1150652120;
		public const int content_generic_dialog_planksfail01 = -63512881;
		public const int content_generic_dialog_rappelfail01 = 1455140836;
		public const int content_generic_dialog_recollectitem01 = 1461866152;
		public const int content_generic_dialog_repairsuccessful = -1092818916;
		public const int content_generic_dialog_ropefail01 = -351824896;
		public const int content_generic_dialog_specialfinding01 = -1916099688;
		public const int content_generic_dialog_specialfinding02 = -1916099687;
		public const int content_generic_dialog_specialloot01 = -386421697;
		public const int content_generic_dialog_specialloot02 = -1952505638;
		public const int content_generic_dialog_specialloot03 = 776377717;
		public const int content_generic_dialog_specialloot04 = -1145936584;
		public const int content_generic_dialog_storagefoodintro = 541317138;
		public const int content_generic_dialog_storagewaterintro = -1831171615;
		public const int content_generic_dialog_trailerblocked = -208175830;
		public const int content_generic_dialog_weldingfail01 = 1941737086;
		/// <summary>
		/// Point-of-interest set keys follow, each set numbering its own lines from dialog000.
		/// </summary>
		public const int content_poiset_apartmentbuildinglibrary_dialog000 = -1162998181;
		public const int content_poiset_bridgepatches_dialog000 = -452706855;
		public const int content_poiset_bridgepatches_dialog001 = 1113377086;
		public const int content_poiset_bridgepatches_dialog002 = 710092559;
		public const int content_poiset_bridgepatches_dialog003 = -2018790796;
		public const int content_poiset_bridgepatches_dialog004 = 1872891973;
		public const int content_poiset_bridgepatches_dialog005 = -855991382;
		public const int content_poiset_bridgepatches_dialog006 = -1259275909;
		public const int content_poiset_bridgepatches_dialog007 = 306808032;
		public const int content_poiset_bridgepatches_dialog008 = -96476495;
		public const int content_poiset_bridgepatches_dialog009 = 1469607446;
		public const int content_poiset_bridgepatches_dialog010 = -452706856;
		public const int content_poiset_bridgepatches_dialog011 = 1113377085;
		public const int content_poiset_bridgepatches_dialog012 = 710092558;
		public const int content_poiset_claypitdigger_dialog000 = -1579963232;
		public const int content_poiset_claypitdigger_dialog001 = 1148920123;
		public const int content_poiset_claypitdigger_dialog002 = -417163818;
		public const int content_poiset_claypitdigger_dialog003 = -1983247759;
		public const int content_poiset_claypitdigger_dialog004 = 745635596;
		public const int content_poiset_claypitdigger_dialog005 = -820448345;
		public const int content_poiset_claypitdigger_dialog006 = 1908435010;
		public const int content_poiset_claypitdigger_dialog007 = 342351069;
		public const int content_poiset_claypitdigger_dialog008 = -1936193592;
		public const int content_poiset_claypitdigger_dialog009 = 792689763;
		public const int content_poiset_claypitdigger_dialog010 = -1579963233;
		public const int content_poiset_claypitdigger_dialog011 = 1148920122;
		public const int content_poiset_claypitdigger_dialog012 = -417163819;
		public const int content_poiset_claypitdigger_dialog013 = -1983247760;
		public const int content_poiset_claypitdigger_dialog014 = 745635595;
		public const int content_poiset_claypitdigger_dialog015 = -820448346;
		public const int content_poiset_claypitdigger_dialog016 = 1908435009;
		public const int content_poiset_claypitdigger_dialog017 = 342351068;
		public const int content_poiset_claypitdigger_dialog018 = -1936193593;
		public const int content_poiset_claypitdigger_dialog019 = 792689762;
		public const int content_poiset_claypitdigger_dialog020 = -1579963230;
		public const int content_poiset_claypitdigger_dialog021 = 1148920125;
		public const int content_poiset_claypitdigger_dialog022 = -417163816;
		public const int content_poiset_mini_brewery01_dialog000 = 1255627215;
		public const int content_poiset_mini_brewery01_dialog001 = 1255627216;
		public const int content_poiset_mini_brewery01_dialog002 = 1255627213;
		public const int content_poiset_mini_brewery01_dialog003 = 1255627214;
		public const int content_poiset_mini_buscamp01_dialog000 = 1660337330;
		public const int content_poiset_mini_buscamp01_dialog001 = 1660337329;
		public const int content_poiset_mini_buscamp01_dialog002 = 1660337332;
		public const int content_poiset_mini_buscamp01_dialog003 = 1660337331;
		public const int content_poiset_mini_buscamp01_dialog004 = 1660337334;
		public const int content_poiset_mini_buscamp01_dialog005 = 1660337333;
		public const int content_poiset_mini_buscamp01_dialog006 = 1660337336;
		public const int content_poiset_mini_buscamp01_dialog007 = 1660337335;
		public const int content_poiset_mini_buscamp01_dialog008 = 1660337338;
		public const int content_poiset_mini_buscamp01_dialog009 = 1660337337;
		public const int content_poiset_mini_buscamp01_dialog010 = 94253389;
		public const int content_poiset_mini_buscamp01_dialog011 = 94253388;
		public const int content_poiset_mini_busworkshop01_dialog000 = 326396446;
		public const int content_poiset_mini_busworkshop01_dialog001 = 326396447;
		public const int content_poiset_mini_busworkshop01_dialog002 = 326396448;
		public const int content_poiset_mini_busworkshop01_dialog003 = 326396449;
		public const int content_poiset_mini_busworkshop01_dialog004 = 326396442;
		public const int content_poiset_mini_busworkshop01_dialog005 = 326396443;
		public const int content_poiset_mini_busworkshop01_dialog006 = 326396444;
		public const int content_poiset_mini_busworkshop01_dialog007 = 326396445;
		public const int content_poiset_mini_busworkshop01_dialog008 = 326396438;
		public const int content_poiset_mini_busworkshop01_dialog009 = 326396439;
		public const int content_poiset_mini_busworkshop01_dialog010 = 1892480387;
		public const int content_poiset_mini_busworkshop01_dialog011 = 1892480388;
		public const int content_poiset_mini_busworkshop01_dialog012 = 1892480389;
		public const int content_poiset_mini_busworkshop01_dialog013 = 1892480390;
		public const int content_poiset_mini_busworkshop01_dialog014 = 1892480383;
		public const int content_poiset_mini_busworkshop01_dialog015 = 1892480384;
		public const int content_poiset_mini_busworkshop01_dialog016 = 1892480385;
		public const int content_poiset_mini_busworkshop01_dialog017 = 1892480386;
		public const int content_poiset_mini_busworkshop01_dialog018 = 1892480379;
		public const int content_poiset_mini_busworkshop01_dialog019 = 1892480380;
		public const int content_poiset_mini_busworkshop01_dialog020 = 1489195860;
		public const int content_poiset_mini_busworkshop01_dialog021 = 1489195861;
		public const int content_poiset_mini_carworkshop_dialog000 = 727298435;
		public const int content_poiset_mini_carworkshop_dialog001 = 727298434;
		public const int content_poiset_mini_carworkshop_dialog002 = 727298437;
		public const int content_poiset_mini_carworkshop_dialog003 = 727298436;
		public const int content_poiset_mini_carworkshop_dialog004 = 727298431;
		public const int content_poiset_mini_carworkshop_dialog005 = 727298430;
		public const int content_poiset_mini_factory04_1_dialog000 = -1144013156;
		public const int content_poiset_mini_swampvan01_dialog000 = -1710221682;
		public const int content_poiset_mini_swampvan01_dialog001 = -144137741;
		public const int content_poiset_mini_swampvan01_dialog002 = -547422268;
		public const int content_poiset_mini_swampvan01_dialog003 = 1018661673;
		public const int content_poiset_mini_swampvan01_dialog004 = 259146786;
		public const int content_poiset_nuclearpowerplantreactor01_dialog000 = -1001573639;
		public const int content_poiset_nuclearpowerplantreactor01_dialog001 = -1001573640;
		public const int content_poiset_nuclearpowerplantreactor01_dialog002 = -1001573641;
		public const int content_poiset_nuclearpowerplantreactor01_dialog003 = -1001573642;
		public const int content_poiset_nuclearpowerplantreactor01_dialog004 = -1001573635;
		public const int content_poiset_nuclearpowerplantreactor01_dialog005 = -1001573636;
		public const int content_poiset_nuclearpowerplantreactor01_dialog006 = -1001573637;
		public const int content_poiset_nuclearpowerplantreactor01_dialog007 = -1001573638;
		public const int content_poiset_nuclearpowerplantreactor01_dialog008 = -1001573647;
		public const int content_poiset_nuclearpowerplantreactor01_dialog009 = -1001573648;
		public const int content_poiset_nuclearpowerplantreactor01_dialog010 = 564510302;
		public const int content_poiset_nuclearpowerplantreactor01_dialog011 = 564510301;
		public const int content_poiset_nuclearpowerplantreactor01_dialog012 = 564510300;
		public const int content_poiset_nuclearpowerplantreactor01_dialog013 = 564510299;
		public const int content_poiset_nuclearpowerplantreactor01_dialog014 = 564510306;
		public const int content_poiset_nuclearpowerplantreactor01_dialog015 = 564510305;
		public const int content_poiset_nuclearpowerplantreactor01_dialog016 = 564510304;
		public const int content_poiset_nuclearpowerplantreactor01_dialog017 = 564510303;
		public const int content_poiset_scrapyard_dialog000 = 930147003;
		public const int content_poiset_scrapyard_dialog001 = -635936938;
		public const int content_poiset_scrapyard_dialog002 = -232652411;
		public const int content_poiset_scrapyard_dialog003 = -1798736352;
		public const int content_poiset_scrapyard_dialog004 = -1395451825;
		public const int content_poiset_scrapyard_dialog005 = 1333431530;
		/// <summary>
		/// Event keys resume here after the point-of-interest block, so event keys are split across
		/// two regions of the class.
		/// </summary>
		public const int content_event_bridgereveal_dialog000 = -1642150150;
		public const int content_event_bridgereveal_dialog001 = 1086733205;
		public const int content_event_genericunlock_dialog000 = -361880317;
		public const int content_event_gomakeanexpedition_dialog000 = -381949554;
		/// <summary>
		/// Second line of the starting mission, whose dialog000 is declared near the tutorial keys
		/// at the top.
		/// </summary>
		public const int content_event_mission_startingmission_dialog001 = 398408968;
		public const int content_event_reactorrepaired_dialog000 = -1561758358;
		public const int content_event_safetynet_nozone_dialog000 = 1186658817;
		public const int content_event_seedunlock01_dialog000 = -1661834156;
		public const int content_event_seedunlock01_dialog001 = -95750215;
		public const int content_event_seedunlock02_dialog000 = 509880803;
		public const int content_event_seedunlock02_dialog001 = -1056203138;
		public const int content_event_zonereveal_dialog000 = -2104721403;
		/// <summary>
		/// Counterparts of the _tutorial zone-occupation keys declared earlier, with different
		/// values.
		/// </summary>
		public const int content_zoneoccupation_step01_dialog = -1965638224;
		public const int content_zoneoccupation_step02_dialog = -1965460849;
		public const int content_event_expedition_pills_sickness_dialog000 = -1853944832;
		/// <summary>
		/// Each happiness demand group below has three lines, dialog000 through dialog002.
		/// </summary>
		public const int content_event_happiness_demand_bathhouse_dialog000 = -1107624411;
		public const int content_event_happiness_demand_bathhouse_dialog001 = 1621258944;
		public const int content_event_happiness_demand_bathhouse_dialog002 = 55175003;
		public const int content_event_happiness_demand_besthouses_dialog000 = -2112917759;
		public const int content_event_happiness_demand_besthouses_dialog001 = -2112917758;
		public const int content_event_happiness_demand_besthouses_dialog002 = -2112917761;
		public const int content_event_happiness_demand_betterhouses_dialog000 = -400799163;
		public const int content_event_happiness_demand_betterhouses_dialog001 = -400799162;
		public const int content_event_happiness_demand_betterhouses_dialog002 = -400799161;
		public const int content_event_happiness_demand_campfire_dialog000 = 2114708193;
		public const int content_event_happiness_demand_campfire_dialog001 = 2114708192;
		public const int content_event_happiness_demand_campfire_dialog002 = 2114708195;
		public const int content_event_happiness_demand_park_dialog000 = -308416714;
		public const int content_event_happiness_demand_park_dialog001 = -308416713;
		public const int content_event_happiness_demand_park_dialog002 = -308416716;
		public const int content_event_happiness_demand_pavillon_dialog000 = 724306033;
		public const int content_event_happiness_demand_pavillon_dialog001 = 724306034;
		public const int content_event_happiness_demand_pavillon_dialog002 = 724306031;
		public const int content_event_happiness_demand_statue_dialog000 = 556058610;
		public const int content_event_happiness_demand_statue_dialog001 = 556058609;
		public const int content_event_happiness_demand_statue_dialog002 = 556058612;
		public const int content_event_happiness_demand_wishtree_dialog000 = -747799235;
		public const int content_event_happiness_demand_wishtree_dialog001 = -747799234;
		public const int content_event_happiness_demand_wishtree_dialog002 = -747799237;
		public const int content_event_happiness_festival_dialog000 = 1092683452;
		public const int content_event_happiness_festival_dialog001 = -1636199903;
		public const int content_event_happiness_festival_dialog002 = -2039484430;
		public const int content_event_happiness_festival_dialog003 = -473400489;
		public const int content_event_happiness_grandexodus_dialog000 = -1538021514;
		public const int content_event_happiness_largesteal_dialog000 = -325460374;
		public const int content_event_happiness_outlander_dialog000 = 1776663616;
		public const int content_event_happiness_outlander_dialog001 = 1776663617;
		public const int content_event_happiness_outlander_dialog002 = 1776663618;
		public const int content_event_happiness_outlander_dialog003 = 1776663619;
		public const int content_event_happiness_outrage_dialog000 = -73297843;
		public const int content_event_incomingrain_dialog000 = 784266812;
		public const int content_event_incomingrain_dialog001 = -1944616543;
		public const int content_event_nohouses_dialog000 = -610214432;
		public const int content_event_nohouses_dialog001 = 955869509;
		/// <summary>
		/// Safety-net event keys follow, each group numbering its lines from dialog000.
		/// </summary>
		public const int content_event_safetynet_buildatreenursery_dialog000 = 1962574719;
		public const int content_event_safetynet_buildatreenursery_dialog001 = 1962574720;
		public const int content_event_safetynet_getasecondzone_dialog000 = -160083237;
		public const int content_event_safetynet_getasecondzone_dialog001 = -1726167178;
		public const int content_event_safetynet_getatailor02_dialog000 = 416749734;
		public const int content_event_safetynet_getathirdzone_dialog000 = 1593801060;
		public const int content_event_safetynet_getthelastprotection_dialog000 = 999741404;
		public const int content_event_safetynet_getthelastprotection_dialog001 = -1729141951;
		public const int content_event_safetynet_lowhealth_dialog000 = -2117509450;
		public const int content_event_safetynet_lowhealth_dialog001 = -2117509449;
		public const int content_event_safetynet_lowonscrap_dialog000 = -313127536;
		public const int content_event_safetynet_lowonscrap_dialog001 = 1252956405;
		public const int content_event_safetynet_lowonwood_dialog000 = 1348877956;
		public const int content_event_safetynet_lowonwood_dialog001 = 1348877957;
		public const int content_event_safetynet_lowonwood_dialog002 = 1348877954;
		public const int content_event_safetynet_morestorageforwater_dialog000 = -56695550;
		public const int content_event_safetynet_morestorageforwater_dialog001 = -56695551;
		public const int content_event_safetynet_morestorageforwater_dialog002 = -56695548;
		public const int content_event_safetynet_morestorageforwater_dialog003 = -56695549;
		public const int content_event_safetynet_nofoodduringdrought_dialog000 = 1386663349;
		public const int content_event_safetynet_nofoodduringdrought_dialog001 = 1386663348;
		public const int content_event_safetynet_nofoodduringdrought_dialog002 = 1386663347;
		public const int content_event_safetynet_nofood_dialog000 = 2087402433;
		public const int content_event_safetynet_nofood_dialog001 = 521318492;
		public const int content_event_safetynet_noprotectionduringradiation_dialog000 = 1225291742;
		public const int content_event_safetynet_noprotectionduringradiation_dialog001 = 1225291741;
		public const int content_event_safetynet_noradiationprotection_dialog000 = 1534189531;
		public const int content_event_safetynet_noradiationprotection_dialog001 = 1534189532;
		public const int content_event_safetynet_nowaterduringdrought_dialog000 = -1860824778;
		public const int content_event_safetynet_nowaterduringdrought_dialog001 = -294740837;
		public const int content_event_safetynet_nowaterduringdrought_dialog002 = -698025364;
		public const int content_event_safetynet_nowater_dialog000 = -629038064;
		public const int content_event_safetynet_tomanycorpses_dialog000 = 482975749;
		public const int content_event_safetynet_tomanycorpses_dialog001 = 482975750;
		public const int content_event_safetynet_unprotectedradiation_dialog000 = 1243632766;
		public const int content_event_safetynet_unprotectedradiation_dialog001 = -322451175;
		public const int content_event_safetynet_unprotectedradiation_dialog002 = -1888535116;
		public const int content_event_sinkinghappiness_dialog000 = 1886322540;
		/// <summary>
		/// The last member is the single acceptance key, which stands outside the event and
		/// point-of-interest groups.
		/// </summary>
		public const int content_generic_acceptance01_dialog000 = 2098732851;
	}
}

/*
 * Gathers the integer keys for settler and expedition barks into one class of public const fields,
 * which callers reference by name instead of writing the raw numbers.
 */
namespace VelviRix.Runtime
{
    /// <summary>
    /// Because these are const, C# copies each value into every compiled caller, so a changed
    /// number reaches other assemblies only after they are rebuilt.
    /// </summary>
    public class BarkKeys
    {
        /// <summary>
        /// Settler keys form three sets, happiness, health and radiation, each with a high, a low
        /// and a medium entry.
        /// </summary>
        public const int content_settlerbarks_happinesshigh = 1787831724;

        public const int content_settlerbarks_happinesslow = -703298830;

        public const int content_settlerbarks_happinessmedium = -322979493;

        public const int content_settlerbarks_healthhigh = 1895435559;

        public const int content_settlerbarks_healthlow = 497252113;

        public const int content_settlerbarks_healthmedium = -505221134;

        public const int content_settlerbarks_radiationhigh = 1606932054;

        public const int content_settlerbarks_radiationlow = -1065014496;

        public const int content_settlerbarks_radiationmedium = 1265689063;

        /// <summary>
        /// Expedition keys pair a multiple and a single entry for each action, from fail through
        /// success.
        /// </summary>
        public const int content_expeditionbarks_failmultiple = -1356164341;

        public const int content_expeditionbarks_failsingle = 950570169;

        public const int content_expeditionbarks_lootmultiple = 1180839061;

        public const int content_expeditionbarks_lootsingle = -1508257441;

        public const int content_expeditionbarks_movemultiple = -1277856414;

        public const int content_expeditionbarks_movesingle = -1509540094;

        public const int content_expeditionbarks_movetointeractionmultiple = 1356168541;

        public const int content_expeditionbarks_movetointeractionsingle = -1378740997;

        public const int content_expeditionbarks_movevehiclemultiple = 698481034;

        public const int content_expeditionbarks_movevehiclesingle = 227435890;

        public const int content_expeditionbarks_selectmultiple = 635460309;

        public const int content_expeditionbarks_selectsingle = -1253753045;

        public const int content_expeditionbarks_selectvehiclemultiple = -1393516835;

        public const int content_expeditionbarks_selectvehiclesingle = -1157972357;

        public const int content_expeditionbarks_successmultiple = 1082825098;

        public const int content_expeditionbarks_successsingle = -206109010;
    }
}

/*
 * Holds integer constants for localization keys that are known only by a 32-bit hash; each
 * constant's value is exactly the hexadecimal number written in its name.
 */
namespace GarreTo.Runtime
{
    /// <summary>
    /// Keys that are known only by their hash; the hash is the hexadecimal number in the name.
    /// </summary>
    public partial class LocalizationKeys
    {
        /// <summary>
        /// A hexadecimal literal above 0x7FFFFFFF has type uint in C#, so the unchecked cast is
        /// what lets it compile as an int, with its bits unchanged. Because the members are const,
        /// each value is copied into the code that uses it at compile time.
        /// </summary>
        public const int KEY_0088A783 = unchecked((int)0x0088A783);
        public const int KEY_035BEB4A = unchecked((int)0x035BEB4A);
        public const int KEY_0E46C115 = unchecked((int)0x0E46C115);
        public const int KEY_216C282C = unchecked((int)0x216C282C);
        public const int KEY_283F0B2E = unchecked((int)0x283F0B2E);
        public const int KEY_29EBF2CF = unchecked((int)0x29EBF2CF);
        public const int KEY_2C1DABBA = unchecked((int)0x2C1DABBA);
        public const int KEY_2CBC140F = unchecked((int)0x2CBC140F);
        public const int KEY_32C18B59 = unchecked((int)0x32C18B59);
        public const int KEY_3C5FC763 = unchecked((int)0x3C5FC763);
        public const int KEY_3DD0E7E2 = unchecked((int)0x3DD0E7E2);
        public const int KEY_4FB12199 = unchecked((int)0x4FB12199);
        public const int KEY_526AE7E4 = unchecked((int)0x526AE7E4);
        public const int KEY_6DD6601F = unchecked((int)0x6DD6601F);
        public const int KEY_7369C11D = unchecked((int)0x7369C11D);
        /// <summary>
        /// The constants are in ascending hexadecimal order, and from here on the top bit is set.
        /// As int these values are negative, so KEY_8282BC1A compares less than KEY_0088A783 when
        /// keys are sorted or compared as signed numbers.
        /// </summary>
        public const int KEY_8282BC1A = unchecked((int)0x8282BC1A);
        public const int KEY_85916105 = unchecked((int)0x85916105);
        public const int KEY_9230D5E8 = unchecked((int)0x9230D5E8);
        public const int KEY_938BE701 = unchecked((int)0x938BE701);
        public const int KEY_9DFD0FA2 = unchecked((int)0x9DFD0FA2);
        public const int KEY_A446E18B = unchecked((int)0xA446E18B);
        public const int KEY_A80C1E46 = unchecked((int)0xA80C1E46);
        public const int KEY_B020FCF8 = unchecked((int)0xB020FCF8);
        public const int KEY_B02E9E50 = unchecked((int)0xB02E9E50);
        public const int KEY_BB662B3C = unchecked((int)0xBB662B3C);
        public const int KEY_C00391F8 = unchecked((int)0xC00391F8);
        public const int KEY_C061ADA4 = unchecked((int)0xC061ADA4);
        public const int KEY_E0227263 = unchecked((int)0xE0227263);
        public const int KEY_E910CB44 = unchecked((int)0xE910CB44);
        public const int KEY_EE4B2B85 = unchecked((int)0xEE4B2B85);
        public const int KEY_EE91E062 = unchecked((int)0xEE91E062);
        public const int KEY_EED5B0C8 = unchecked((int)0xEED5B0C8);
    }
}

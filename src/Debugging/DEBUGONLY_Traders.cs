/*
 * Resolves two trader asset keys to IDs and records each under a short name in Traders2String,
 * which GetStringFromId reads back. DEBUGONLY_MAPPINGS.Init calls Init last; before that, both
 * fields are 0.
 */
using Service.Asset;
using System.Collections.Generic;

namespace Debugging
{
    /// <summary>
    /// Provides a static mapping of trader IDs to their corresponding string names.
    /// </summary>
    public static class DEBUGONLY_Traders
    {
        public static Dictionary<int, string> Traders2String = new Dictionary<int, string>();
        public static int oleSorensen;
        public static int susanMelfi;

        public static void Init(IAssetService assetService)
        {
            oleSorensen = Assets.StringToID.ToID("trader_oleSorensen");
            Traders2String[oleSorensen] = "oleSorensen";

            susanMelfi = Assets.StringToID.ToID("trader_susanMelfi");
            Traders2String[susanMelfi] = "susanMelfi";
        }


public static string GetStringFromId(int id)
        {
            if (Traders2String.TryGetValue(id, out var result))
            {
                return result;
            }
            // Any id without an entry, such as 3, yields "Unknown-ID:3".
            return "Unknown-ID:" + id;
        }
    }
}

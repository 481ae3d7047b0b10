/*
 * Plain holder of integer hashes for an icon and several localization texts.
 */
using Generator;

using Service.Localization;

using Service.Asset;

namespace Service.UIData {
    public class EnumUIData {
        public int iconHash;
        public int nameLocaHash;
        public int namePluralLocaHash;
        public int descriptionLocaHash;
        public int glossaryLocaHash;
    }
}

/*
 * Publishes the sampled state to Steam. The season count goes under the key season on every
 * sample. On a mode change it sends the mode name and a steam_display token: #StatusWithoutScore
 * in the main menu and #StatusWithScore otherwise.
 */
using Service.Backend;

namespace Service.Backend
{
    public class SteamRichPresence : RichPresenceBase
    {

        protected override void OnAfterSeasonSet()
        {
            base.OnAfterSeasonSet();
            Steamworks.SteamFriends.SetRichPresence("season", $"{seasons}");
        }

        protected override void OnGamemodeChange(Gamemode currentGamemode)
        {
            Steamworks.SteamFriends.SetRichPresence("mode", currentGamemode.ToString());
            Steamworks.SteamFriends.SetRichPresence("steam_display",
                "#StatusWith" + (currentGamemode == Gamemode.MainMenu ? "out" : "") + "Score");
        }
    }
}

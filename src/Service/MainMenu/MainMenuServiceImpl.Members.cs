using Components;

namespace Service.MainMenu
{
    public partial class MainMenuServiceImpl
    {
        /// <summary>
        /// The world of the main-menu scenery, created anew by every SpawnMainMenuWorld.
        /// </summary>
        private EZMiscWorld miscWorld;
    }
}

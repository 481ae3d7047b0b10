namespace Gamestate
{
    public partial class StartupGS
    {
        /// <summary>
        /// The start-up state carries nothing: it only passes on to the main menu.
        /// </summary>
        public struct Context
        {
        }
    }
}

namespace Gamestate
{
    public partial class GameOverGS
    {
        /// <summary>
        /// The game over state carries nothing: its dialog reads the numbers from the services.
        /// </summary>
        public struct Context
        {
        }
    }
}

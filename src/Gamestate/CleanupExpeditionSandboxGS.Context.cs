namespace Gamestate
{
    public partial class CleanupExpeditionSandboxGS
    {
        /// <summary>
        /// The sandbox cleanup carries nothing: it tears down the inter world and returns to the main menu.
        /// </summary>
        public struct Context
        {
        }
    }
}

namespace Gamestate
{
    public partial class Test_RendererGS
    {
        /// <summary>
        /// The renderer test carries nothing: it builds its test scene on entry.
        /// </summary>
        public struct Context
        {
        }
    }
}

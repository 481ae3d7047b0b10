namespace Gamestate
{
    public partial class MapLayoutPreviewGS
    {
        /// <summary>
        /// The map layout preview carries nothing: the layout is rebuilt from the session options.
        /// </summary>
        public struct Context
        {
        }
    }
}

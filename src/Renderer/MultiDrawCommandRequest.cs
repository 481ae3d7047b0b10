// Stand-in for the game's render pipeline: a request to draw several parts of one mesh (nothing is drawn).
namespace Renderer
{
    /// <summary>
    /// Draws several index ranges of one merged mesh with one command.
    /// </summary>
    public static class MultiDrawCommandRequest
    {
        public static class DrawData
        {
            /// <summary>
            /// Where one source mesh starts in the merged vertex and index buffers.
            /// </summary>
            public struct MultiDrawData
            {
                public uint startVertex;
                public uint startIndex;
                public uint indexCount;
            }
        }
    }
}

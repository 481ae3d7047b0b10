// Stand-in for the game's render pipeline: the small-detail placement's material ranges (nothing is drawn).
using UnityEngine;

namespace Renderer
{
    /// <summary>
    /// Places the small detail meshes on the terrain.
    /// </summary>
    public static class DetailPlacement
    {
        /// <summary>
        /// A material and the contiguous range of merged sub-draws it draws.
        /// </summary>
        public struct MultiDrawMaterial
        {
            public Material material;
            public int startDraw;
            public int drawCount;

            public MultiDrawMaterial(Material material, int startDraw, int drawCount)
            {
                this.material = material;
                this.startDraw = startDraw;
                this.drawCount = drawCount;
            }
        }
    }
}

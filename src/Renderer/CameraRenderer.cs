// Stand-in for the game's render pipeline: the camera renderer (nothing is drawn). It keeps what the
// game hands it (the camera's distance to the ground, the small-detail setup) and gives back the
// command buffer the game records its indirect draws into.
using UnityEngine;
using UnityEngine.Rendering;

namespace Renderer
{
    /// <summary>
    /// Renders the cameras of the pipeline. The game records its own draws into ExternalCommandBuffer
    /// and hands over the merged small-detail mesh through SetupDetail.
    /// </summary>
    public class CameraRenderer
    {
        /// <summary>
        /// The pipeline's one camera renderer; it lives as long as the pipeline, i.e. the whole run.
        /// </summary>
        public static CameraRenderer Instance { get; } = new CameraRenderer();

        /// <summary>
        /// Command buffer executed by the camera after its own passes; the game fills it every frame.
        /// </summary>
        public CommandBuffer ExternalCommandBuffer { get; } = new CommandBuffer { name = "External Commands" };

        private float cameraDistanceToGround;

        private Mesh detailMesh;
        private DetailPlacement.MultiDrawMaterial[] detailMaterials;
        private Texture2D detailHeightmap;
        private Texture2D detailDatamap;
        private Texture2D detailMaskmap;
        private float detailMaxHeight;
        private Vector2 detailTerrainSize;
        private MultiDrawCommandRequest.DrawData.MultiDrawData[] detailMultiDrawData;
        private int[] detailTerrainDataIDToMesh;

        public void SetCameraDistanceToGround(float distance)
        {
            cameraDistanceToGround = distance;
        }

        /// <summary>
        /// Hands over the merged small-detail mesh, the materials drawing its ranges of sub-draws and
        /// the terrain maps the detail is placed on.
        /// </summary>
        public void SetupDetail(Mesh mesh, DetailPlacement.MultiDrawMaterial[] materials, Texture2D heightmap, Texture2D datamap,
            Texture2D maskmap, float maxHeight, Vector2 terrainSize, MultiDrawCommandRequest.DrawData.MultiDrawData[] multiDrawData, int[] terrainDataIDToMesh)
        {
            detailMesh = mesh;
            detailMaterials = materials;
            detailHeightmap = heightmap;
            detailDatamap = datamap;
            detailMaskmap = maskmap;
            detailMaxHeight = maxHeight;
            detailTerrainSize = terrainSize;
            detailMultiDrawData = multiDrawData;
            detailTerrainDataIDToMesh = terrainDataIDToMesh;
        }
    }
}

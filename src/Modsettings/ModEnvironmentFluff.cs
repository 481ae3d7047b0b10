using System.Collections.Generic;
using Data;

namespace Modsettings.EnvFluff
{
    /// <summary>
    /// The decoration meshes of the terrain: the small detail meshes painted per cell and the
    /// trees of the area between the zones.
    /// </summary>
    public class ModEnvironmentFluff
    {
        public SmallDetail smallDetail = new SmallDetail();
        public IntermediateArea intermediateArea = new IntermediateArea();
    }

    public class SmallDetail
    {
        /// <summary>
        /// The ground each detail mesh ID of the terrain data map stands for.
        /// </summary>
        public GroundType[] MeshIDToGroundType = new GroundType[0];

        /// <summary>
        /// Every detail mesh; the index is the detail data ID.
        /// </summary>
        public List<EnvFluffMesh> AllMeshes = new List<EnvFluffMesh>();
    }

    public class IntermediateArea
    {
        /// <summary>
        /// Mesh IDs of the trees.
        /// </summary>
        public List<int> trees = new List<int>();
    }

    public class EnvFluffMesh
    {
        public int meshID;
        public MeshType meshType;

        /// <summary>
        /// The terrain texture painted under the mesh.
        /// </summary>
        public int terrainTextureID;

        public enum MeshType
        {
            OPAQUE,
            VEGETATION,
        }
    }
}

using System.Collections.Generic;
using Data;

namespace Modsettings.Roads
{
    /// <summary>
    /// The road types the player can build, sorted by ascending roadType.
    /// </summary>
    public class ModRoads
    {
        public RoadType[] roadTypes = new RoadType[0];
    }

    /// <summary>
    /// A buildable road type.
    /// </summary>
    public class RoadType
    {
        /// <summary>
        /// The value stored in a road cell; 0 is no road.
        /// </summary>
        public byte roadType;
        public int name;
        public int description;

        /// <summary>
        /// Sprite ID of the road's icon.
        /// </summary>
        public int identifierHash;

        /// <summary>
        /// Technology that unlocks the road type.
        /// </summary>
        public int technology;

        /// <summary>
        /// Cost of each started block of lengthForCost cells.
        /// </summary>
        public ResourceAmount[] buildingCost = new ResourceAmount[0];
        public uint lengthForCost = 1;
    }
}

namespace Modsettings
{
    /// <summary>
    /// The meshes the roads of the area between the zones are built from.
    /// </summary>
    public class ModIntermediateAreaRoads
    {
        public List<RoadMesh> straightRoadMeshes = new List<RoadMesh>();
        public List<RoadMesh> terminatorMeshesStart = new List<RoadMesh>();
        public List<RoadMesh> terminatorMeshesEnd = new List<RoadMesh>();
        public List<RoadMesh> ninetyDegreeTurnMeshes = new List<RoadMesh>();
        public List<RoadMesh> threeWayJunctionMeshes = new List<RoadMesh>();
        public List<RoadMesh> fourWayJunctionMeshes = new List<RoadMesh>();

        public class RoadMesh
        {
            public int meshID;
        }
    }
}

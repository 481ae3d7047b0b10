using System.Collections.Generic;
using Components;

namespace Data.Technology
{
    /// <summary>
    /// A researchable technology (content of a .tec file). The concrete kind says what it unlocks:
    /// a building, a seed or another entity.
    /// </summary>
    public abstract class TechnologyBase
    {
        public int technologyID;
        public TechnologyBranch techBranch;

        /// <summary>
        /// Tech points of the branch needed to research it.
        /// </summary>
        public int techpointCost;
        public ResourceAmount[] resourceCost;

        /// <summary>
        /// Research duration in seconds.
        /// </summary>
        public float researchTime;

        /// <summary>
        /// Technologies that must be unlocked first.
        /// </summary>
        public List<int> neededTechnologies = new List<int>();

        /// <summary>
        /// The zone specialization level the technology needs.
        /// </summary>
        public SpecializationAmount specializationAmount;
        public bool startUnlocked;
        public UI ui = new UI();

        public struct SpecializationAmount
        {
            public ZoneSpecializationComponent.Specialization specialization;
            public int amount;
        }

        public class UI
        {
            public int nameLocaHash;
            public int descriptionLocaHash;

            /// <summary>
            /// Position among the technologies of the same branch and cost.
            /// </summary>
            public int uiSorting;
        }
    }

    /// <summary>
    /// Unlocks a building.
    /// </summary>
    public class TechnologyBuilding : TechnologyBase
    {
        /// <summary>
        /// Entity definition of the building.
        /// </summary>
        public int building;
    }

    /// <summary>
    /// Unlocks an entity that is not a building.
    /// </summary>
    public class TechnologyEntity : TechnologyBase
    {
        /// <summary>
        /// Entity definition; 0 when none.
        /// </summary>
        public int entity;
    }

    /// <summary>
    /// Unlocks a seed for field cells: how the plant looks and grows and how settlers harvest it.
    /// </summary>
    public class TechnologySeed : TechnologyBase
    {
        public int meshID;

        /// <summary>
        /// Terrain detail mesh ID painted under a sown cell.
        /// </summary>
        public byte terrainTexture;
        public float initialRipeness;

        /// <summary>
        /// Ripeness gained per second.
        /// </summary>
        public float growSpeed;

        /// <summary>
        /// Random rotation range of a plant in degrees.
        /// </summary>
        public float randomRotation;
        public bool rotateOnAllAxis;
        public float randomPositionOffset;

        public float fluffAnimationDuration;
        public int fluffHarvestAnimation;

        /// <summary>
        /// A harvest sets the cell's ripeness back to initialRipeness.
        /// </summary>
        public bool fluffResetRipenessOnHarvest;

        /// <summary>
        /// Mesh of the tool a harvesting settler carries.
        /// </summary>
        public int fluffHarvestTool;
    }

    public enum TechnologyBranch
    {
        Branch01,
        Branch02,
        Branch03,
    }

    /// <summary>
    /// How a cell of the research view shows its technologies.
    /// </summary>
    public enum ResearchCellState
    {
        Locked,
        Unlockable,
        Unlocked,
    }
}

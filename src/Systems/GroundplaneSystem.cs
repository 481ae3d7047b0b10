/*
 * Stamps each placed building's ground pattern into the terrain's detail mesh map under its
 * footprint, then applies the changes once per frame if any such building exists. For every texel
 * under the rotated footprint, it reads the current ID and saves it to a backup the first time the
 * footprint is written. It then writes the building's ID and flags the grid cell as copied.
 * Harvesters also clear vegetation entities inside their footprint first.
 */
using Components;
using Data;
using Framework;
using Service.Building;
using Service.EntityManager;
using Service.Grid;
using UnityEngine;

namespace Systems
{
    public partial class GroundplaneSystem : DefaultSystem<EZEcsWorld>
    {
        public GroundplaneSystem(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void Init(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void PreInit(Leopotam.EcsLite.EcsSystems systems)
        {
            filter_groundplaneBuildings = world.Filter<TransformComponent>()
                                               .Inc<GridSizeComponent>()
                                               .Inc<ChangeGroundTypeComponent>()
                                               .TagsSet(TagManager.PLACED_TAG)
                                               .TagsSomeSet(TagManager.REGULAR_BUILDING_TAG | TagManager.FALLBACK_BUILDING_TYPE_TAG)
                                               .End(512);

            // The zone's vegetation world is fetched once here and reused for every clearing.
            vegetationWorld = entityManager.GetVegetationWorld(world.ZoneID);
        }

        public override void Run(Leopotam.EcsLite.EcsSystems systems, float deltaTime = 0f)
        {
            float texelSize = terrainService.GetTerrainData().datamap_texelSize;

            // Counted before the loop so that ApplyDetailMeshIDs runs once per frame, and only
            // when something was written.
            bool hasEntities = filter_groundplaneBuildings.GetEntitiesCount() > 0;

            foreach ((int entity, _) in filter_groundplaneBuildings)
            {
                SetDetailMeshForBuilding(entity, texelSize);
            }

            if (hasEntities)
                terrainService.ApplyDetailMeshIDs();
        }

        private void SetDetailMeshForBuilding(int buildingEntity, float terrainTexelSize)
        {
            ref GridSizeComponent gridSizeComp = ref world.GetGridSizeComponent(buildingEntity);
            ref TransformComponent transform = ref world.GetTransformComponent(buildingEntity);

            var dim0 = gridSizeComp.cellSize.x; //cellWidth
            var dim1 = gridSizeComp.cellSize.y; //cellHeight

            var length0 = gridService.CellSize() * dim0;
            var length1 = gridService.CellSize() * dim1;

            var halfLength0 = length0 * 0.5f;
            var halfLength1 = length1 * 0.5f;

            // Footprint size in texels. For example, a cell size of 4, dimensions 2 by 3 and a
            // texel size of 0.5 give lengths 8 and 12, so width 16 and height 24, which is 384
            // entries.
            var width = (int)(length0 / terrainTexelSize);
            var height = (int)(length1 / terrainTexelSize);

            //Clear vegetation
            if (world.HasTagAll(buildingEntity, TagManager.HARVESTER_TAG))
            {
                Vector3 euler = transform._rotation.eulerAngles;
                // At a yaw of 90 or 270 degrees the footprint's sides swap, so the clearing box
                // swaps too. Any other angle uses the unrotated size.
                Vector2 size = Mathf.Approximately(euler.y, 90f) || Mathf.Approximately(euler.y, 270f) ? new Vector2(length1, length0) : new Vector2(length0, length1);
                entityManager.DestroyResourceEntities(vegetationWorld, transform._position, size);
            }

            //set groundplane
            ref ChangeGroundTypeComponent changeGroundTypeComp = ref world.GetOrAddChangeGroundTypeComponent(buildingEntity);

            //if groundplanes is not set, generate a default one
            if (changeGroundTypeComp.detailMeshIDs == null || changeGroundTypeComp.detailMeshIDs.Length == 0)
            {
                // A missing pattern is replaced by width × height copies of a fixed ID. It is
                // stored on the component, so later frames reuse it.
                Framework.Logger.Warning("There is no ChangeGroundTypeComponent set on building [" + DebugHelper.instance.GetDebugInfoString(buildingEntity) + "]! Generating a dummy one! (for now)!");
                int length = width * height;
                changeGroundTypeComp.detailMeshIDs = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    changeGroundTypeComp.detailMeshIDs[i] = 68;
                }
            }

            // The backup is taken once, when the building's ground is first written: its cells then keep the
            // backed up flag until RecoverDetailMeshIDs writes the backup back, so it holds what lay there before.
            CellPosition centreCell = gridService.WorldToCell(transform._position);
            // Only the centre cell's flag decides whether a backup is taken for the whole
            // footprint.
            bool backedUp = gridService.HasCellFlagsAll(centreCell.x, centreCell.y, (uint)OutpostCellFlags.DetailMeshIDCopied);
            if (!backedUp)
                changeGroundTypeComp.backupData = new byte[width * height];

            var buildingCount = 0;
            var transformMatrix = Matrix4x4.TRS(transform._position, transform._rotation, Vector3.one);
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    // x and y count texels, so they step a texel's size across the footprint
                    // from its corner at half the length.
                    var point = transformMatrix.MultiplyPoint(new Vector3(x * terrainTexelSize - halfLength0, 0f, y * terrainTexelSize - halfLength1));
                    var squarePosition = new Vector2(point.x, point.z);

                    var id = this.terrainService.GetDetailMeshIDAtPosition(squarePosition);
                    if (!backedUp)
                        changeGroundTypeComp.backupData[buildingCount] = id;

                    // buildingCount is the row-major index y × width + x, shared by the pattern
                    // and the backup, so both arrays need at least width × height entries.
                    var newIndex = changeGroundTypeComp.detailMeshIDs[buildingCount];

                    this.terrainService.SetDetailMeshIDAtPosition(squarePosition, newIndex);

                    CellPosition cellPos = gridService.WorldToCell(point);
                    // Every cell that any texel falls in gets the copied flag, which makes later
                    // frames skip the backup.
                    gridService.AddCellFlag(cellPos.x, cellPos.y, (uint)OutpostCellFlags.DetailMeshIDCopied);

                    ++buildingCount;
                }
            }
        }
    }
}

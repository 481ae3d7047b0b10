/*
 * Pairs an entity with its squared distance from a query point.
 */
namespace Service.CoarseGrid
{
    public struct CoarseQueryResult
    {
        public float sqrDistance;
        public int entity;

        public CoarseQueryResult(float sqrDistance, int entity)
        {
            this.sqrDistance = sqrDistance;
            this.entity = entity;
        }
    }
}

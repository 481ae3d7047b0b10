/*
 * Pairs a grid ID and its entity query with a bit set to 1 << gridID; for example, ID 3 gives 8.
 * IDs from 31 upward do not give distinct positive bits in an int.
 */
using System;

namespace Service.CoarseGrid
{
    [Serializable]
    public struct GlobalGridData
    {
        public int gridID;
        public CoarseQuery query;
        public readonly int globalGridBit;

        public GlobalGridData(int gridID, CoarseQuery query)
        {
            this.gridID = gridID;
            this.query = query;
            globalGridBit = 1 << gridID;
        }
    }
}

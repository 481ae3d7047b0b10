/*
 * Orders coarse query results by ascending squared distance, nearest first.
 */
using System.Collections.Generic;

namespace Service.CoarseGrid {
    class CoarseQueryResultComparer : IComparer<CoarseQueryResult> {
        public int Compare(CoarseQueryResult x, CoarseQueryResult y) {
            return x.sqrDistance.CompareTo(y.sqrDistance);
        }
    }
}

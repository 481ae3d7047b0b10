/*
 * Holds state shared across graph connections: a map from integer ID to each connection's
 * endpoints, graph selection, one-way flag and cost factor, plus a counter starting at zero and a
 * queue of integers, both for handing out IDs.
 */
namespace Service.Pathfinding {
    public class PathfindingServiceData {
        public System.Collections.Generic.Dictionary<int, NavGraphConnection> navGraphConnections = new System.Collections.Generic.Dictionary<int, NavGraphConnection>();
        public int nextNavGraphConnectionID = 0;
        public System.Collections.Generic.Queue<int> reusableNavGraphConnectionIDs = new System.Collections.Generic.Queue<int>();

        /// <summary>
        /// Plain record of one connection; the constructor stores its five arguments unchanged.
        /// </summary>
        public class NavGraphConnection {
            public UnityEngine.Vector3 start;
            public UnityEngine.Vector3 end;
            public GraphsToConsider graphsToConsider;
            public bool oneWay;
            public float costFactor;
            public NavGraphConnection(UnityEngine.Vector3 start, UnityEngine.Vector3 end, GraphsToConsider graphsToConsider, bool oneWay, float costFactor) {
                this.start = start;
                this.end = end;
                this.graphsToConsider = graphsToConsider;
                this.oneWay = oneWay;
                this.costFactor = costFactor;
            }
        }
    }
}

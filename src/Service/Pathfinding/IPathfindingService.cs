using System.Threading.Tasks;
using Framework.Services;
using UnityEngine;
using Generator;
using Pathfinding;

namespace Service.Pathfinding {
    [EZService]
    public interface IPathfindingService : IService {
        Task SetupNavMesh(Texture2D heightmap, Texture2D meshIDMap, int mapSize, float maxHeight, bool ignoreGroundTypes);

        // sets the desired path
        void RequestPath(Vector3 origin, Vector3 destination, PathRequestData pathRequestData, GraphsToConsider graphsToConsider, bool constrainArea = false);

        // sets a expedition path request. This path can consist of multiple partial paths, in worst case one per tile
        void RequestExpeditionPath(Vector3 origin, Vector3 destination, PathRequestData pathRequestData, bool partial);

        /// <summary>
        /// An area of -1 leaves the search unrestricted by area.
        /// </summary>
        Vector3 GetNearestPoint(Vector3 worldPos, GraphsToConsider graph, float searchDistance = 0f, int area = -1);

        /// <summary>
        /// The area is taken from the node nearest to areaPos, so the result can be reached from
        /// that position.
        /// </summary>
        Vector3 GetNearestPointInArea(Vector3 worldPos, Vector3 areaPos, GraphsToConsider graph, bool fullSearch = false);
        Vector3 GetNearestPointInArea(Vector3 worldPos, uint area, GraphsToConsider graph, bool fullSearch = false);
        /// <summary>
        /// Two positions in the same area are connected on that graph, so a path between them can
        /// exist.
        /// </summary>
        bool ArePosInSameArea(Vector3 posA, Vector3 posB, GraphsToConsider graph);
        uint GetArea(Vector3 position, GraphsToConsider graph, bool fullSearch = false);

        Vector3 GetNearestPointOnGraph(Vector3 startPoint, NavGraph navGraph);

        void ForceNavGraphUpdate();

        /// <summary>
        /// The graph is built from serialized graph data rather than from the terrain maps.
        /// </summary>
        RecastGraph AddRecastGraph(byte[] graphData);

        /// <summary>
        /// One overload reports success and the other, by index, does not, so only the first tells
        /// the caller whether anything was removed.
        /// </summary>
        bool RemoveNavGraph(NavGraph navGraph);
        void RemoveNavGraph(int index);
        NavGraph[] GetNavGraphs();

        // note on the expedition graph mask: it is assumed that the expedition only works on navgraphs which only contain static obstacles. Dynamic obstacles are currently not supported as the events stopping expedition path call of ForcedNavGraphUpdate are too expensive atm
        void SetExpeditionGraphMask(GraphMask expeditionGraphMask);

        // Note: Since SetExpeditionGraphMask just sets the mask and we need to track which masks we set in which order, UpdateExpeditionGraphMaskAdditive mirrors the behaviour of the function to properly keep track of the ID in UpdateExpeditionGraphMaskAdditive if masks were set with that function
        void UpdateExpeditionGraphMaskAdditive(GraphMask expeditionGraphMask);

        void AddGraphToInterGraphMask(NavGraph navGraph);

        /// <summary>
        /// Turns the game's graph selection into the mask that graph queries filter on.
        /// </summary>
        GraphMask _ToGraphMask(GraphsToConsider graphsToConsider);

        // Adds a demolishing penality between 2 Graphnodes
        int AddGraphConnection(Vector3 start, Vector3 end, GraphsToConsider graphsToConsider, bool oneWay);

        int AddInterGraphConnection(Vector3 start, RecastGraph recastGraph, bool oneWay);
        // removes a demolishing penality between 2 Graphnodes

        bool RemoveGraphConnection(int connectionID);

        void RemoveNodeLink(int nodeLinkId);

        // Reconnects all graph connections. Has to be called after a NavGraphUpdate
        void ForceReconnectAllGraphConnections(bool forceNavGraphUpdate);

        // used to get the graphid
        int GetGraphIndex(NavGraph navGraph);

        void UpdateNavGraph(Vector2 minArea, Vector2 maxArea);

        void RequestZoneStreetGraphUpdate(int zoneID, Vector3 roadPositionWS);

        void SetPenality(Vector3 position, NodePenalty penalty, GraphsToConsider graph);

        /// <summary>
        /// The returned ID is the one RemoveNavGraphCut takes to undo the cut.
        /// </summary>
        int CutNavGraph(Vector3 position, Quaternion rotation, Vector3[][] outlines, GraphsToConsider graph);

        void RemoveNavGraphCut(int cutID);

        string GetInterGraphName();
        
        void Tick(float unscaledDeltaTime);

        // used to get additional data when requesting a path
        public struct PathRequestData {
            [Tooltip("The entity that requested the path")]
            public int entity;
            [Tooltip("The seeker that should be used to post-process the path")]
            public SeekerType seekerType;
            public enum SeekerType {
                Settler = 0, 
                Unit = 1, 
                Expedition = 2
            }
            
            
            [Tooltip("if set, this path will be added in front of the calculated path")]
            public Vector3[] additionalStartpath;
            
            [Tooltip("if set, this path will be added after the calculated path")]
            public Vector3[] additionalEndPath;
            
            [Tooltip("This is set by the pathfindingService. Do not change this manually.\r\nTells the pathfindingservice, what kind of path this is. Used to find a path from origin -> street -> target")]
            public ZonePathType _zonePathType;
            /// <summary>
            /// Values after Default are set by the service itself while it splits one request into
            /// a walk to a street and a walk along streets.
            /// </summary>
            public enum ZonePathType {
                Default = 0, // Just make a normal path 
                ToStreet, // Path destination is a street node, calculate the path, then make another path using the streets
                OnStreet, // Path origin is a street node, calculate the path from the origin
                /// <summary>
                /// Lets a caller opt one request out of the street route even while zone
                /// pathfinding is active.
                /// </summary>
                ForceDefault // Zone Pathfinding is active, but this path should be treated as a normal path
            }
            
            [Tooltip("If this is a zone path, then this holds the initial destination. Needed to create path from origin -> street -> target")]
            public Vector3 _originalDestination;

            [Tooltip("If this is a zone path, then this holds the initial origin. Needed to create path from origin -> target if using streets failed")]
            public Vector3 _originalOrigin;

            public PathRequestData(int entity, SeekerType seekerType, Vector3[] additionalStartpath = null, Vector3[] additionalEndPath = null) {
                this.entity = entity;
                this.seekerType = seekerType;
                this.additionalStartpath = additionalStartpath;
                this.additionalEndPath = additionalEndPath;

                // Every request starts as a plain path, and the two original positions stay at
                // zero until the service fills them for a zone path.
                _zonePathType = ZonePathType.Default;
                _originalDestination = Vector3.zero;
                _originalOrigin = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Has no members of its own; it only gives the service a MonoBehaviour to run coroutines on.
    /// </summary>
    public class PathfindingServiceCoroutineSupplier : MonoBehaviour {
    }
}

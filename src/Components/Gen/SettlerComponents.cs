// Components of the settler figures that walk to buildings and act there ("fluff"): the requests
// buildings make, the paths figures walk at a building, and the state of a figure at work.
using System.Collections.Generic;
using UnityEngine;

namespace Components
{
    /// <summary>
    /// The figures a building asks for and the figures that work for it.
    /// </summary>
    public struct FluffRequestComponent
    {
        public enum FluffRequestType
        {
            Building = 0,
            Construction = 1,
            Production = 2,
            Use = 3,
            Spawn = 4,
            Install = 5,
            Run = 6,
            PlantCell = 7,
            HarvestCell = 8,
            CellTarget = 9,
        }

        /// <summary>
        /// A request for a figure: who asks, where the figure goes and what it does there.
        /// </summary>
        public struct BuildingFluffRequest
        {
            public int requestID;
            public int requestingEntity;
            public int targetEntity;
            public Vector3 targetPosition;
            public FluffRequestType fluffRequestType;

            /// <summary>
            /// Extra data of the request, e.g. the cell index of a cell task.
            /// </summary>
            public int data0;

            public int maxRefluffAmount;
        }

        /// <summary>
        /// Request types whose figures walk one of the fluff paths of the target.
        /// </summary>
        public static readonly HashSet<int> fluffRequestType_useFluffPath = new HashSet<int>
        {
            (int)FluffRequestType.Construction,
            (int)FluffRequestType.Use,
        };

        /// <summary>
        /// Request types after which the figure walks back to the requesting building.
        /// </summary>
        public static readonly HashSet<int> fluffRequestType_moveBackToRequester = new HashSet<int>
        {
            (int)FluffRequestType.HarvestCell,
            (int)FluffRequestType.CellTarget,
        };

        public List<int> settlers;
        public List<int> settlersOnSite;
        public List<int> pendingRequests;
        public int maxSettlers;
        public int minSettlersOnSite;

        public static void AddSettler(ref FluffRequestComponent component, int settler)
        {
            component.settlers ??= new List<int>();
            if (!component.settlers.Contains(settler))
            {
                component.settlers.Add(settler);
            }
        }

        public static void RemoveSettler(ref FluffRequestComponent component, int settler)
        {
            component.settlers?.Remove(settler);
            component.settlersOnSite?.Remove(settler);
        }

        public static void AddOnSiteSettler(ref FluffRequestComponent component, int settler)
        {
            component.settlersOnSite ??= new List<int>();
            if (!component.settlersOnSite.Contains(settler))
            {
                component.settlersOnSite.Add(settler);
            }
        }

        public static void RemoveOnSiteSettler(ref FluffRequestComponent component, int settler)
        {
            component.settlersOnSite?.Remove(settler);
        }

        public static void AddPendingRequest(ref FluffRequestComponent component, int requestID)
        {
            component.pendingRequests ??= new List<int>();
            component.pendingRequests.Add(requestID);
        }

        public static void RemovePendingRequest(ref FluffRequestComponent component, int requestID)
        {
            component.pendingRequests?.Remove(requestID);
        }
    }

    /// <summary>
    /// Paths figures walk at a building, in the building's local space.
    /// </summary>
    public struct FluffPathComponent
    {
        public struct FluffPath
        {
            public Vector3[] path;
            public float stayTime;
            public int meshOnWay;
            public int meshAtEnd;
            public int animationAtEnd;
            public bool loopAnimationAtEnd;
            public int followupAnimation;

            /// <summary>
            /// Yaw in degrees at the end of the path, relative to the building.
            /// </summary>
            public float orientationAtEnd;
        }

        public FluffPath[] paths;
        public FluffPath[] pathsConstruction;
    }

    /// <summary>
    /// A figure working on a request: what it carries and plays on the way and at the target, and
    /// how long it stays.
    /// </summary>
    public struct ProcessingFluffComponent
    {
        public FluffRequestComponent.BuildingFluffRequest request;
        public float timer;
        public float timerTarget;
        public int refluffAttempts;
        public Vector3 entryPoint;
        public int meshOnWay;
        public int meshAtEnd;
        public int animationOnWay;
        public int animationAtEnd;
        public bool loopAnimationAtEnd;
        public int followupAnimation;
        public float orientationAtEnd;
    }

    /// <summary>
    /// Sends a figure home, optionally with a task on the way.
    /// </summary>
    public struct CancelFluffComponent
    {
        public enum FollowupRequest
        {
            None = 0,
            DeliverResource = 1,
        }

        public FollowupRequest followupRequest;

        /// <summary>
        /// Data of the follow-up task, e.g. the resource to deliver.
        /// </summary>
        public int data0;
    }

    /// <summary>
    /// The character a figure shows.
    /// </summary>
    public struct CharacterComponent
    {
        public int characterId;

        public int CharacterId => characterId;
    }
}

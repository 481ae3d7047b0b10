// Components of moving entities: paths and the pathfinder that walks them, patrols, navigation
// graph cuts, the coarse grid cell an entity sits in, animations and vehicle physics.
using System.Collections.Generic;
using Data;
using UnityEngine;
using Utils.Physics;

namespace Components
{
    /// <summary>
    /// The path an entity follows; snapToTerrain holds, per node, whether the node is placed on the
    /// terrain surface.
    /// </summary>
    public struct PathComponent
    {
        public List<Vector3> nodes;
        public List<bool> snapToTerrain;

        /// <summary>
        /// Number of nodes at the end of the path that lead from the graph to the exact target.
        /// </summary>
        public int lastEndPathLength;
    }

    /// <summary>
    /// Walks an entity along its PathComponent.
    /// </summary>
    public struct PathfinderComponent
    {
        /// <summary>
        /// Ground types the navigation graph between zones is built on.
        /// </summary>
        public static readonly int[] ValidInterAreaGroundTypes = { (int)GroundType.interArea };

        /// <summary>
        /// Ground types the navigation graphs inside zones are built on: every ground of the zones
        /// (forest among them) and the camps, none of the grounds outside the zones or water.
        /// </summary>
        public static readonly int[] ValidZoneGroundTypes = LandGroundTypes();

        public static readonly int[] ValidZoneStreetGroundTypes = LandGroundTypes();

        public float speed;
        public float turnSpeed;

        /// <summary>
        /// Turn only around the vertical axis, e.g. for units that stay upright on slopes.
        /// </summary>
        public bool rotate2DOnly;
        public int currentNodeIndex;
        public Vector3 currentNode;
        public Vector3 currentDirection;
        public bool snapToTerrain;

        private static int[] LandGroundTypes()
        {
            var result = new List<int> { (int)GroundType.Forest };
            for (int groundType = (int)GroundType.Standard; groundType < (int)GroundType.Bio; groundType++)
            {
                result.Add(groundType);
            }

            return result.ToArray();
        }
    }

    /// <summary>
    /// Holds the id of the path the pathfinding service is computing for the entity.
    /// </summary>
    public struct RequestPathComponent
    {
        public int pathRequestID;
    }

    /// <summary>
    /// Added once a requested path was written to the PathComponent.
    /// </summary>
    public struct OnPathReadyComponent
    {
    }

    /// <summary>
    /// Asks the pathfinding system to stop the entity.
    /// </summary>
    public struct StopPathfinderComponent
    {
    }

    public struct PatrolComponent
    {
        public Vector3[] waypoints;
        public int currentWaypointIndex;
        public bool loopPatrol;
    }

    /// <summary>
    /// Where the path preview of a selected unit currently ends.
    /// </summary>
    public struct PathPreviewComponent
    {
        public Vector3 previewPosition;
    }

    /// <summary>
    /// Outlines cut out of the zone navigation graph around the entity; cutID undoes the cut.
    /// </summary>
    public struct NavGraphCutComponent
    {
        public Vector3[][] outlines;
        public int cutID;
    }

    /// <summary>
    /// The coarse grid cell an entity is registered in, in zone and in global coordinates, and the
    /// rectangle of its outline when it covers more than one point.
    /// </summary>
    public struct CoarseGridComponent
    {
        public int cellX;
        public int cellY;
        public int globalCellX;
        public int globalCellY;

        /// <summary>
        /// One bit per global grid the entity is registered in.
        /// </summary>
        public int globalGridMask;
        public AARect? outlineRect;
    }

    /// <summary>
    /// Animation ids of a walking character, per mood.
    /// </summary>
    public struct AnimationPathfinderComponent
    {
        public struct AnimationSet
        {
            public int idle;
            public int walk;
            public int run;
        }

        public AnimationSet defaultAnimations;
        public AnimationSet lowHappinessAnimations;
        public AnimationSet sicknessAnimations;
        public AnimationSet sandstormAnimations;
    }

    /// <summary>
    /// A request to change or stop the animation an entity plays.
    /// </summary>
    public struct ChangeAnimationComponent
    {
        public enum AnimationAction
        {
            Change = 0,
            Stop = 1,
        }

        public AnimationAction action;
        public int animationID;
        public int nextAnimationID;
        public bool loop;
    }

    /// <summary>
    /// The animation a building plays while it works.
    /// </summary>
    public struct AnimationBuildingComponent
    {
        public int working;
    }

    /// <summary>
    /// A mesh attached to a bone of the animated character.
    /// </summary>
    public struct BoneAttachmentComponent
    {
        public int meshID;
        public byte boneID;
        public uint instanceID;
    }

    /// <summary>
    /// Wheels and body motion of a vehicle.
    /// </summary>
    public struct VehiclePhysicsComponent
    {
        public struct WheelData
        {
            public int mesh;
            public Vector3 slotPosition;
            public float initialRotation;
            public float scale;
            public float maxSteerAngle;
            public int counterWheelIndex;
        }

        public struct RuntimeWheelData
        {
            public uint meshInstance;
            public Vector3 wheelAxis;
            public Vector3 wheelPositionLastFrame;
            public float wheelSpeedRotationLastFrame;
            public Quaternion currentWheelRotation;
        }

        public WheelData[] wheels;
        public RuntimeWheelData[] runtimeWheels;
        public float wheelDamping;
        public float bodyHeightAboveGround;
        public float maxSpeed;
        public bool accelerating;
        public Vector3 positionLastFrame;
        public Quaternion rotationLastFrame;
    }
}

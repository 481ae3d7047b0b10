using System.Collections.Generic;
using Components;
using Data;
using Graph.POIGraph;
using SharedData.Data.Expeditions;
using SharedData.Data.RuinSets;
using UnityEngine;

namespace SharedData.Data.POIs
{
    /// <summary>
    /// A point of interest of a ruin set: its visuals, the stories (event containers) an
    /// expedition there can play, what it produces once integrated, and the expedition scene data
    /// (cameras, lights, effects, sounds and the navigation data for the explorer). Positions are
    /// local to the ruin set.
    /// </summary>
    public class IngamePOISet
    {
        public int id;
        public string assetName;

        /// <summary>
        /// Raised whenever the set changes in a way that invalidates saved expedition progress.
        /// </summary>
        public int versionNumber;
        public float radius;
        public Vector3 rootPosition;
        public Quaternion rootRotation = Quaternion.identity;

        public List<RuinVisual> poiVisuals = new List<RuinVisual>();
        public List<EventContainer> possibleStories = new List<EventContainer>();
        public List<POIResourceProductionStage> resourceProductionStages = new List<POIResourceProductionStage>();

        // sound
        public int ambientSound;
        public Vector3 ambientOffset;

        /// <summary>
        /// Range of the ambient sound as factors of the ruin set's radius.
        /// </summary>
        public float ambientSoundMinDistance;
        public float ambientSoundMaxDistance;
        public Dictionary<string, InteractableSounds> interactableSounds = new Dictionary<string, InteractableSounds>();

        /// <summary>
        /// Where an interactable's sounds play, relative to it.
        /// </summary>
        public Dictionary<string, Vector3> soundOffsets = new Dictionary<string, Vector3>();

        // scene, per interactable: groups of lights and effects, one group per scene state
        public Dictionary<string, List<List<LightsComponent.LightData>>> lights = new Dictionary<string, List<List<LightsComponent.LightData>>>();
        public Dictionary<string, List<List<EffectComponent.EffectData>>> effects = new Dictionary<string, List<List<EffectComponent.EffectData>>>();
        public Dictionary<string, Graph.POIGraph.Data.Transform> cameraPositions = new Dictionary<string, Graph.POIGraph.Data.Transform>();

        // navigation
        public byte[] recastGraphData;
        public byte[] permanentRecastGraphData;
        public List<NodeLinkData> nodeLinks = new List<NodeLinkData>();
        public Dictionary<string, NodeLinkData> interactableNodeLinks = new Dictionary<string, NodeLinkData>();
        public Dictionary<string, byte[]> walkableInteractableGraphData = new Dictionary<string, byte[]>();
        public Dictionary<string, List<Vector3>> walkableInteractableEntryPoints = new Dictionary<string, List<Vector3>>();

        /// <summary>
        /// Interactables that move or disappear, with the navmesh cut they make while in place.
        /// </summary>
        public Dictionary<string, NavmeshCutData> movingOrRemovingInteractables = new Dictionary<string, NavmeshCutData>();

        /// <summary>
        /// The loop and one-shot sound of an interactable (sound IDs).
        /// </summary>
        public class InteractableSounds
        {
            public int loopable;
            public int oneShot;
        }

        /// <summary>
        /// The story with the given ID, null if the set has none.
        /// </summary>
        public EventContainer GetEventContainer(int storyId)
        {
            foreach (EventContainer story in possibleStories)
            {
                if (story.id == storyId)
                {
                    return story;
                }
            }

            return null;
        }

        /// <summary>
        /// Offset of the interactable's sounds; zero when it has none.
        /// </summary>
        public Vector3 GetSoundOffset(string interactable)
        {
            return soundOffsets.TryGetValue(interactable, out Vector3 offset) ? offset : Vector3.zero;
        }
    }

    /// <summary>
    /// One production stage of an integrated point of interest: what it produces every interval
    /// seconds and how much of it may pile up.
    /// </summary>
    public class POIResourceProductionStage
    {
        public float interval;
        public List<ResourceAmount> resources = new List<ResourceAmount>();
        public List<ResourceAmount> maxCaps = new List<ResourceAmount>();
    }

    /// <summary>
    /// Progress of a point of interest, in order.
    /// </summary>
    public enum POIState
    {
        /// <summary>
        /// Still under the fog of war.
        /// </summary>
        UNDISCOVERED = 0,

        /// <summary>
        /// Discovered, no expedition yet.
        /// </summary>
        INACTIVE = 1,

        /// <summary>
        /// An expedition is not possible yet.
        /// </summary>
        RequirementsNotMet = 2,

        /// <summary>
        /// Ready for an expedition.
        /// </summary>
        UNLOCKED = 3,

        /// <summary>
        /// An expedition is running and has an active interaction target.
        /// </summary>
        InteractionTargetActive = 4,

        /// <summary>
        /// All progress done.
        /// </summary>
        COMPLETED = 5,

        /// <summary>
        /// Taken over by the settlement (produces resources).
        /// </summary>
        INTEGRATED = 6,

        /// <summary>
        /// Removed from the world.
        /// </summary>
        Despawned = 7,
    }
}

// Components every world shares: placement, rendering, change tracking, data watches, entity
// identity and the links between entities.
using System.Collections.Generic;
using Service.Data;
using Leopotam.EcsLite;
using UnityEngine;

namespace Components
{
    /// <summary>
    /// Position, rotation and uniform scale of an entity. Write through the Set* extensions so
    /// the change is marked dirty and flagged for the render systems.
    /// </summary>
    public struct TransformComponent
    {
        public Vector3 _position;
        public Quaternion _rotation;
        public float _uniformScale;

        /// <summary>
        /// Turns a point given relative to this transform into world space.
        /// </summary>
        public Vector3 ConvertToWorldSpace(Vector3 localPosition)
        {
            return _position + _rotation * (localPosition * _uniformScale);
        }

        public void ConvertToWorldSpace(ref Vector3 localPosition)
        {
            localPosition = ConvertToWorldSpace(localPosition);
        }

        /// <summary>
        /// Turns a world space point into a point relative to this transform.
        /// </summary>
        public Vector3 ConvertToLocalSpace(Vector3 worldPosition)
        {
            Vector3 local = Quaternion.Inverse(_rotation) * (worldPosition - _position);
            return _uniformScale != 0f ? local / _uniformScale : local;
        }
    }

    /// <summary>
    /// Set whenever the transform was written, so the renderer moves the instance.
    /// </summary>
    public struct TransformChangedComponent
    {
        public bool changed;
    }

    /// <summary>
    /// The render instance of an entity: its mesh, bounds, the GPU instance id and, for entities
    /// that need one, a scene object with its renderers.
    /// </summary>
    public struct RenderComponent
    {
        public Mesh[] mesh;
        public Bounds bounds;
        public uint renderInstanceID;
        public GameObject _gameObject;
        public UnityEngine.Renderer[] _renderers;
    }

    /// <summary>
    /// Which mesh asset an entity is drawn with.
    /// </summary>
    public struct VisualsComponent
    {
        public int meshAssetID;
    }

    /// <summary>
    /// The changes made to an entity since the data watches last ran: tag bits that changed and,
    /// per bitmask group, the component bits that were marked dirty.
    /// </summary>
    public struct DirtyComponent
    {
        public ulong tags;
        public ulong components0;
        public ulong components1;

        public bool IsEmpty()
        {
            return tags == 0ul && components0 == 0ul && components1 == 0ul;
        }

        public void Clear()
        {
            tags = 0ul;
            components0 = 0ul;
            components1 = 0ul;
        }

        /// <summary>
        /// Records a dirty component bit in its group.
        /// </summary>
        public void MarkComponent(int bitmaskGroup, ulong bitmask)
        {
            if (bitmaskGroup == 0) components0 |= bitmask;
            else components1 |= bitmask;
        }

        public bool IsComponentDirty(int bitmaskGroup, ulong bitmask)
        {
            return ((bitmaskGroup == 0 ? components0 : components1) & bitmask) != 0ul;
        }
    }

    /// <summary>
    /// The data subscriptions that watch an entity. Subscriptions added while the watch runs are
    /// queued and applied afterwards; removals during a run are only marked and swept after it.
    /// </summary>
    public struct DataWatchComponent
    {
        private List<IDataSubscription> subscriptions;
        private List<DataSubscriptionBase> queuedSubscriptions;
        private List<DataSubscriptionBase> removedSubscriptions;
        private EcsWorld.EntityData.EntityDataBitmask interest;
        private bool inProgress;

        public List<IDataSubscription> Subscriptions => subscriptions;

        public int SubscriptionAmount => subscriptions == null ? 0 : subscriptions.Count;

        public bool InProgress => inProgress;

        public bool CheckForRemovalAfterExecution => removedSubscriptions != null && removedSubscriptions.Count > 0;

        public bool HasQueuedAddSubscriptions => queuedSubscriptions != null && queuedSubscriptions.Count > 0;

        public void SetInProgress(bool value)
        {
            inProgress = value;
        }

        public void AddSubscription(DataSubscriptionBase subscription)
        {
            if (inProgress)
            {
                queuedSubscriptions ??= new List<DataSubscriptionBase>();
                queuedSubscriptions.Add(subscription);
                return;
            }

            subscriptions ??= new List<IDataSubscription>();
            subscriptions.Add(subscription);
            subscription.registerInterest(ref interest);
        }

        public void RemoveSubscription(DataSubscriptionBase subscription)
        {
            if (queuedSubscriptions != null && queuedSubscriptions.Remove(subscription))
            {
                return;
            }

            if (subscriptions == null)
            {
                return;
            }

            if (inProgress)
            {
                // The running watch still indexes the list; the subscription is dropped after it.
                removedSubscriptions ??= new List<DataSubscriptionBase>();
                removedSubscriptions.Add(subscription);
                return;
            }

            if (subscriptions.Remove(subscription))
            {
                RebuildInterest();
            }
        }

        public void _RemoveMarkedSubscriptions()
        {
            if (removedSubscriptions == null)
            {
                return;
            }

            for (int i = 0; i < removedSubscriptions.Count; i++)
            {
                subscriptions?.Remove(removedSubscriptions[i]);
            }

            removedSubscriptions.Clear();
            if (subscriptions != null)
            {
                RebuildInterest();
            }
        }

        public void _ApplyQueuedSubscriptions()
        {
            if (queuedSubscriptions == null)
            {
                return;
            }

            subscriptions ??= new List<IDataSubscription>();
            for (int i = 0; i < queuedSubscriptions.Count; i++)
            {
                subscriptions.Add(queuedSubscriptions[i]);
                queuedSubscriptions[i].registerInterest(ref interest);
            }

            queuedSubscriptions.Clear();
        }

        public bool InterestedInTag(ulong tagMask)
        {
            return (interest.tagBitMask & tagMask) != 0ul;
        }

        public bool InterestedInComponent(int bitmaskGroup, ulong bitmask)
        {
            ulong components = bitmaskGroup == 0 ? interest.componentBitmask0 : interest.componentBitmask1;
            return (components & bitmask) != 0ul;
        }

        private void RebuildInterest()
        {
            interest = default;
            for (int i = 0; i < subscriptions.Count; i++)
            {
                if (subscriptions[i] is DataSubscriptionBase subscription)
                {
                    subscription.registerInterest(ref interest);
                }
            }
        }
    }

    /// <summary>
    /// Change flags raised during a frame; the component is removed again at the end of the frame.
    /// </summary>
    public struct ChangedComponent
    {
        /// <summary>
        /// Raised when the highlighting of the entity changed.
        /// </summary>
        public const ulong FLAG_HIGHLIGHT = 2ul;

        /// <summary>
        /// The change flags: what changed on the entity this frame.
        /// </summary>
        public static class ChangedFlags
        {
            /// <summary>
            /// Visuals or the recipe output changed, e.g. cells of a field were added.
            /// </summary>
            public const ulong Visuals = 1ul;

            public const ulong Highlight = FLAG_HIGHLIGHT;

            /// <summary>
            /// A buff from buildings nearby changed.
            /// </summary>
            public const ulong Proximity = 4ul;

            public const ulong BaseProximity = 8ul;

            /// <summary>
            /// The entity was moved or placed, e.g. a spawned vehicle.
            /// </summary>
            public const ulong Transform = 16ul;

            public const ulong MaxProximityState = 32ul;
        }

        public ulong flags;

        public void MarkAsChanged(ulong changedFlags)
        {
            flags |= changedFlags;
        }

        public bool IsChanged(ulong changedFlags)
        {
            return (flags & changedFlags) != 0ul;
        }
    }

    /// <summary>
    /// The collider set up for an entity.
    /// </summary>
    public struct ColliderComponent
    {
        /// <summary>
        /// The engine collider made from the render mesh, for raycasts.
        /// </summary>
        public Collider TEMP_unityCollider;

        /// <summary>
        /// The link from the collider's GameObject back to the entity.
        /// </summary>
        public UnityEntity TEMP_unityEntity;
    }

    /// <summary>
    /// Sits on an entity's GameObject so that a raycast hit leads back to the entity.
    /// </summary>
    public class UnityEntity : MonoBehaviour
    {
        public int entity;

        public int GetEntity()
        {
            return entity;
        }
    }

    /// <summary>
    /// Outline highlight of a rendered entity.
    /// </summary>
    public struct HighlightingComponent
    {
        /// <summary>
        /// The colors the render shader knows; the value indexes HighlightingColorLUT.
        /// </summary>
        public enum HighlightingColor
        {
            NoAddOn = 0,
            Selected = 1,
            HOVERED = 2,
            Debuff = 3,
            Blue = 4,
            Allied = 5,
            Positive_Color = 6,
            Negative_Color = 7,
        }

        /// <summary>
        /// The ChangedComponent flag raised when color or alpha change.
        /// </summary>
        public const ulong change = ChangedComponent.FLAG_HIGHLIGHT;

        public static readonly Vector4[] HighlightingColorLUT =
        {
            new Vector4(1f, 1f, 1f, 1f),
            new Vector4(1f, 0.85f, 0.3f, 1f),
            new Vector4(1f, 1f, 1f, 0.6f),
            new Vector4(0.9f, 0.2f, 0.15f, 1f),
            new Vector4(0.25f, 0.55f, 1f, 1f),
            new Vector4(0.3f, 0.85f, 0.35f, 1f),
            new Vector4(0.35f, 0.9f, 0.35f, 1f),
            new Vector4(0.95f, 0.25f, 0.2f, 1f),
        };

        public HighlightingColor color;
        public float alpha;
    }

    /// <summary>
    /// Keeps an entity locked until its lock type is released; tags may be changed on unlock.
    /// </summary>
    public struct LockedEntityComponent
    {
        public enum LockType
        {
            ALLTYPES = 0,
            LockedForManual = 1,
            Rendering = 2,
            Terrain = 3,
        }

        public LockType lockType;
        public ulong? addTagOnUnlock;
        public ulong? removeTagOnUnlock;
    }

    /// <summary>
    /// The entity definition an entity was created from.
    /// </summary>
    public struct EntityDefinitionComponent
    {
        public int entityDefinitionID;
    }

    /// <summary>
    /// Display information of an entity definition.
    /// </summary>
    public struct EntityInfoComponent
    {
        public int nameLocaHash;
        public int namePluralLocaHash;
        public int descriptionLocaHash;
        public int overrideIcon;
        public int uiSorting;
        public bool hidden;

        public static bool CheckTagAll(EZEcsWorld world, int entity, ulong tags)
        {
            return world.HasTagAll(entity, tags);
        }
    }

    /// <summary>
    /// A name the player gave an entity.
    /// </summary>
    public struct CustomNameComponent
    {
        public string customName;
    }

    /// <summary>
    /// A group of entities that belong together, e.g. the buildings of a demolition group.
    /// </summary>
    public struct EntityGroupComponent
    {
        private List<int> entities;

        public List<int> Entities => entities;

        public int EntityAmount => entities == null ? 0 : entities.Count;

        public void AddEntity(int entity)
        {
            entities ??= new List<int>();
            if (!entities.Contains(entity))
            {
                entities.Add(entity);
            }
        }

        public void RemoveEntity(int entity)
        {
            entities?.Remove(entity);
        }
    }

    public struct ParentComponent
    {
        public int parentEntity;
    }

    public struct ChildrenComponent
    {
        public List<int> childEntities;

        public void AddChild(int entity)
        {
            childEntities ??= new List<int>();
            childEntities.Add(entity);
        }

        public void RemoveChild(int entity)
        {
            childEntities?.Remove(entity);
        }
    }

    /// <summary>
    /// How many more times an entity can be used before it is used up.
    /// </summary>
    public struct IterationsComponent
    {
        public int iterationsLeft;
    }

    /// <summary>
    /// Keeps an entity locked until the given total game time.
    /// </summary>
    public struct TimeoutComponent
    {
        public float lockUntilGameTime;
    }

    /// <summary>
    /// The entity another entity works on.
    /// </summary>
    public struct TargetComponent
    {
        public int targetEntity;
    }

    /// <summary>
    /// Marks parts that units react to; parts report their parent entity.
    /// </summary>
    public struct UnitRelevantComponent
    {
        public int parent;
    }

    /// <summary>
    /// Marks an entity as a unit.
    /// </summary>
    public struct UnitComponent
    {
    }

    /// <summary>
    /// Marks a unit that carries a weapon.
    /// </summary>
    public struct WeaponComponent
    {
    }

    public struct HealthComponent
    {
        public int currentHealth;
        public int maxHealth;
    }

    /// <summary>
    /// A scene component that hands data to the entity built from its object.
    /// </summary>
    public abstract class UnityComponent : MonoBehaviour
    {
        public abstract object GetData();
    }
}

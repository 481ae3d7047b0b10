/*
 * Serialized layout of one coarse grid. A flat node array holds a tree whose lowest level begins
 * at offsetToLowestGrid, with nodes linked to parent and children by index. The grid also stores
 * its origin, the offsets for converting between world and grid positions, and its cell size.
 * GridEntity stores an entity with a pointer reference to its TransformComponent and an optional
 * rectangle. Its equality and hash use only the entity ID, so records of the same entity match
 * whatever their transform or rectangle.
 */
using Service.EntityManager;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Utils.Physics;
using UnityEngine;
using Components;

namespace Service.CoarseGrid
{
    [Serializable]
    public struct GridData 
    {
        public Node[] nodes;
        [Tooltip("Marks the node in nodes where the lowest grid starts")]
        public int offsetToLowestGrid;

        [Tooltip("Unique ID for the grid. IDs start at 0 for performance reasons. Lowest IDs are zoneIDs.")]
        public int gridID;

        [Tooltip("Grid worldspace size")]
        public int gridWorldSize;

        [Tooltip("Grid worldspace origin")]
        public Vector2 gridWorldOrigin;

        [Tooltip("The grids cell count per axis. This must be a power of two since a grid can have a quadtree on top for fast queries.")]
        public int cellCountPerAxis;
        public int maxCellIndexPerAxis;

        [Tooltip("Offset to add to world position to get to grid position")]
        public Vector2 worldToGridOffset;
        [Tooltip("Offset to add to grid position to get to world position.")]
        public Vector2 gridToWorldOffset;

        [Tooltip("The size of on cell in the grid at the bottom of the tree/grid structure")]
        public float cellSize;
        public float halfCellSize;

        /// <summary>
        /// Equality and hashing look only at the entity ID, so it works as a set or dictionary key
        /// per entity.
        /// </summary>
        public struct GridEntity : IEqualityComparer<GridEntity>, IEquatable<GridEntity>
        {
            public int entity;
            public PtrRef<TransformComponent> transformPtr;
            public AARect? rect;
            public void SetTransform(ref TransformComponent transform)
            {
                // Keeps a reference to the component; Position reads through it on each call.
                transformPtr = new PtrRef<TransformComponent>(ref transform);
            }

            public void SetRect(AARect? rect)
            {
                this.rect = rect;
            }

            public void RefreshTransfom()
            {
                // For an invalid entity the old reference is kept unchanged.
                if (!MWAGlobal.IsEntityValid(entity))
                {
                    return;
                }
                SetTransform(ref MWAGlobal.GetTransformComponent(entity));
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public Vector3 Position() => transformPtr.Get()._position;

            public bool Equals(GridEntity x, GridEntity y)
            {
                return x.entity == y.entity;
            }

            public bool Equals(GridEntity other)
            {
                return other.entity == entity;
            }

            public override bool Equals(object obj)
            {
                // The unboxing cast throws for an object of another type.
                return Equals((GridEntity)obj);
            }

            public int GetHashCode(GridEntity obj)
            {
                return obj.GetHashCode();
            }

            public override int GetHashCode()
            {
                // The hash is the entity ID itself.
                return entity;
            }

            public static bool operator ==(GridEntity a, GridEntity b)
            {
                return a.entity == b.entity;
            }

            public static bool operator !=(GridEntity a, GridEntity b)
            {
                return !(a.entity == b.entity);
            }
        };
        
        /// <summary>
        /// One tree node, holding its parent and child indices into nodes, its world rectangle and
        /// its contained entities.
        /// </summary>
        public struct Node {
            public int parentNodeIndex;
            public int[] childNodeIndices;
            [Tooltip("Worldspace rectangle of the node. Used for intersection tests.")]
            public AARect rect;
            [Tooltip("Entities contained by this node")]
            public GrowableStructArray<GridEntity> entities;
        }
    }
}

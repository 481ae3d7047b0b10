/*
 * Holds two plain data structs for building placement. One records the entity, definition, recipe
 * index and blueprint flag a building mode works with. The other records the start, end, cell
 * count and valid cells of a cell production selection.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

namespace Service.Building
{
    public struct BuildingModeData
    {
        public int entity;
        public int buildingDefinitionID;
        public int currentRecipeIndex;
        public bool createInBlueprintMode;
    }

    public struct CellProductionModeData
    {
        public int buildingEntity;
        public Vector3 startPoint;
        public Vector3 endPoint;
        public Vector2Int cellCount;
        /// <summary>
        /// List is a reference type, so copying this struct shares one list between the copies, and
        /// a default struct has null here.
        /// </summary>
        public List<Vector3> validCells;
        public bool removeCells;
    }
}

/*
 * Runtime state for building placement and cell production; both members are NonSerialized, so
 * they are left out when this data is serialized.
 */
using System;
using System.Collections.Generic;
using Service.Data;
using UnityEngine;

namespace Service.Building
{
    [Serializable]
    public class BuildingServiceData
    {
        [NonSerialized]
        public BuildingMode buildingMode = new BuildingMode();

        [NonSerialized]
        [EZTest]
        public CellProductionMode cellProductionMode = new CellProductionMode();

        public class BuildingMode
        {
            /// <summary>
            /// The observable flags let listeners react when the mode toggles or changes appear,
            /// while the plain ints beside them are not observed.
            /// </summary>
            public ObservableData<bool> isActive = new ObservableData<bool>();
            public ObservableData<bool> hasChanges = new ObservableData<bool>();
            public int buildingDefinitionID;
            public int entity;
            public int currentRecipeIndex;
        }

        public class CellProductionMode
        {
            public ObservableData<bool> isActive = new ObservableData<bool>();
            public int buildingEntity;
            public int placementEntity;
            public bool removeCells;
            public Vector3 startPoint;
            public Vector3 endPoint;
            public Vector2Int cellCount;

            /// <summary>
            /// Not initialized here, so it stays null until assigned.
            /// </summary>
            public List<Vector3> validCells;
        }
    }
}

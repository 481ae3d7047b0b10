/*
 * Stores expedition selection state through the data service: the selected entity, whether it is a
 * unit, and which entities are selectable.
 */
using Framework.Services;
using System.Collections.Generic;
using Generator;
using UnityEngine;

namespace Service.ExpeditionInput
{
    [EZServiceData]
    public class ExpeditionInputServiceData
    {
        public int              currentlySelectedEntity;
        public bool             unitSelected;
        public Dictionary<int, bool> selectableEntities;
    }
}

/*
 * Input for UIDef_EfficiencyTooltip: the entity to inspect, which must be non-zero, and its rpm.
 */
using Components;
using GentlyUI;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.IngameUI;
using UnityEngine;
using static UserInterface.UIData;

namespace UserInterface
{
    public class UIDef_EfficiencyTooltipData : UITooltipDataBase
    {
        public int entity;

        public float rpm;
    }
}

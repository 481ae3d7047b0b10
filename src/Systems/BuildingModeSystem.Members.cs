using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class BuildingModeSystem
    {
        [InjectService] private Service.Grid.IGridService gridService;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.ZoneOccupation.IZoneOccupationService zoneOccupationService;
        [InjectService] private Service.Audio.IAudioService audioService;
        [InjectService] private Service.UI.IUIService uiService;
        [InjectService] private Service.Zone.IZoneService zoneService;
        [InjectService] private Service.IngameUI.IIngameUIService ingameUIService;

        private EcsFilter<NoFilterData> filter;
        private int cellSize;
        /// <summary>Why placing a building failed.</summary>
        private enum FailType
        {
            MissingResources,
            NoResourceSlot,
            WrongGroundType,
            ProgressionRequirementNotMet,
        }
    }
}

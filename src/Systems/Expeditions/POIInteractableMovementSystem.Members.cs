using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems.Expeditions
{
    public partial class POIInteractableMovementSystem
    {
        [InjectService] private Service.Expedition.IExpeditionService expeditionService;

        private EcsFilter<NoFilterData> filterSelected;
    }
}

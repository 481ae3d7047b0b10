using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class FluffRequestSystem_Remove
    {
        [InjectService] private Service.FluffRequest.IFluffRequestService fluffRequestService;

        private EcsFilter<NoFilterData> filter_buildingsMarkedForDestruction;
    }
}

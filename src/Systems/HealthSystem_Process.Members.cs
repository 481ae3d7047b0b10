using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class HealthSystem_Process
    {
        [InjectService] private Service.EntityManager.IEntityManagerService entityManagerService;

        private EcsFilter<Systems.FilterHealthSystemComponents> filter;
    }
}

using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class BoneAttachmentSystem
    {
        [InjectService] private Service.Render.IRenderService renderService;

        private EcsFilter<NoFilterData> settlers;
    }
}

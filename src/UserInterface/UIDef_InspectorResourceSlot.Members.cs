using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UIDef_InspectorResourceSlot
    {
        [InjectService] private Service.Technology.ITechnologyService technologyService;
        [InjectService] private Service.SelectEntity.ISelectEntityService selectEntityService;

        private Components.ResourceSlotComponent resourceSlotComponent;
        private GentlyUI.UIElements.GMButton actionButton;
    }
}

using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UICharacterDialog_Event
    {
        [InjectService] private Service.UIData.IUIDataService uiDataService;
    }
}

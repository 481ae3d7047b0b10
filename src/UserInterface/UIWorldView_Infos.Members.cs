using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UIWorldView_Infos
    {
        private Components.EZEcsWorld currentZoneWorld;
        private EZInterWorld interWorld;
        private EZMiscWorld miscWorld;
    }
}

using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UIDef_Minimap_POIs
    {
        private EZInterWorld interWorld;
    }
}

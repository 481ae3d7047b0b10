using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UIMinimap
    {
        // TODO METHOD MinimapPointerPositionToWorldPosition :: MinimapPointerPositionToWorldPosition(UnityEngine.Vector2) :: initVar->UnityEngine.Vector3
        // TODO TODO MinimapSize :: arg0->[UnityEngine.Vector2] of Vector2.Scale ; receiver of .x ; receiver of .y
    }
}

using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UILineConnection
    {
        // TODO METHOD GetWorldConnectionPointForOrigin :: GetWorldConnectionPointForOrigin() :: initVar->UnityEngine.Vector3
    }
}

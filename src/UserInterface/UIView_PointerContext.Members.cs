using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UIView_PointerContext
    {
        // TODO TODO UpdatePosition :: ExpressionStatement ; arg1->[System.Action<UnityEngine.Vector3>] of ingameUIService.GetFieldOfInfluencePositionObservable().SubscribeTo
    }
}

using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UIProductionProgressOutputBase
    {
        // TODO METHOD SetupRequiredResource :: SetupRequiredResource(UserInterface.UIResourceOutput, Data.ResourceAmount, bool) :: ExpressionStatement
    }
}

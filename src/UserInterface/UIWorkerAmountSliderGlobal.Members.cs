using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UIWorkerAmountSliderGlobal
    {
        // TODO TODO OnRightClick :: receiver of .AddListener()
    }
}

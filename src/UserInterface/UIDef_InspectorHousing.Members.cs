using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace UserInterface
{
    public partial class UIDef_InspectorHousing
    {
        private string inhabitantOutputPath;
        private UserInterface.UIInhabitantsOutput inhabitantsOutput;
        private StorageComponent storageComponent;
    }
}

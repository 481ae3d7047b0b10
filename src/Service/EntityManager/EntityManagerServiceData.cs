/*
 * Holds the per-zone ECS worlds and vegetation worlds, the shared inter and misc worlds, and a
 * flat array of worlds.
 */
using Leopotam.EcsLite;
using Unity.Mathematics;
using UnityEngine;

using Components;
using Service.Zone;
using System.Collections.Generic;

namespace Service.EntityManager
{
    public class EntityManagerServiceData
    {
        /// <summary>
        /// Starts at zero and is not tied to the list counts here.
        /// </summary>
        public int zoneAmount = 0;
        public List<EZEcsWorld> zoneWorlds = new List<EZEcsWorld>();
        public List<EZVegetationWorld> vegetationWorlds = new List<EZVegetationWorld>();
        public EZInterWorld interWorld;
        public EZMiscWorld miscWorld;

        public EcsWorld[] __allworlds;
    }
}

/*
 * Shows an entity's buff list. On each Setup it spawns a UIDef_Buffs definition into the content
 * grid, passing the entity, its ECS world and the grid, and ResetPooledUI despawns it again from
 * that transform.
 */
using Components;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Data;
using UnityEngine;

namespace UserInterface
{
    public class WorldUI_Analytics_Buffs : WorldUI
    {
        [SerializeField]
        private FlexibleGridLayout content;

        public override void Setup(int? entity, Vector3 worldPosition, Sprite icon, Bounds bounds, bool subscribeToTransform = false)
        {
            base.Setup(entity, worldPosition, icon, bounds, subscribeToTransform);
            
            AllowToShow(true, true);
            
            // This requires a non-null entity, because entity.Value is read for both the entity
            // and its packed world.
            UIDefinitionSpawner.SpawnDefinition<UIDef_Buffs>(this.content.transform as RectTransform, new UIDef_BuffsData()
            {
                entity = entity.Value,
                zoneWorld = (EZEcsWorld)EcsWorld.GetPackedWorld(entity.Value, true),
                layout = this.content
            });
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            
            UIDefinitionSpawner.DespawnDefinition(this.content.transform as RectTransform);
        }
    }
}

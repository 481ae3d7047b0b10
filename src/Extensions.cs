/*
 * Extension helpers over the ECS worlds and component structs. The tag helpers keep IS_BUILDING in
 * step with the requirement flags. The transform setters each follow the same three steps: mark
 * the component dirty on the world, write the fields, then set the changed flag on a separate
 * component. Most of the other helpers read one component and return a field from it or follow the
 * entity it points to.
 */
using Leopotam.EcsLite;
using Components;
using Gamestate;
using System.Runtime.CompilerServices;

using EcsTag.Building;
using UnityEngine.Assertions;
using UnityEngine;
using static Gamestate.LoadSessionGS;

public static class Extensions {
   /// Call this when you changed one of the "mayor car" components.
   public static void MarkWithChangedTag( this EZEcsWorld world, int entity, ulong tags ){
      // GetOrAdd lets this work whether or not the entity already carries a changed component.
      ref var changedComponent = ref world.GetOrAddChangedComponent( entity );
      changedComponent.MarkAsChanged( tags );
   }

   /// Inline it!
   [MethodImpl( MethodImplOptions.AggressiveInlining )]
   public static bool IsConvertResourceBuilding( this EZEcsWorld world, int buildingEntity ){
      return world.HasConvertResourcesComponent(buildingEntity);
   }

   /// Inline it!
   [MethodImpl( MethodImplOptions.AggressiveInlining )]
   public static int GetBuildingConstructionEntity( this EZEcsWorld world, int buildingEntity ){
      return world.GetBuildingConstructionComponent(buildingEntity).constructionTimerEntity;
   }

   public static void AddRequirementTag( this EZEcsWorld world, int entity, ulong flag ){
      // Adding any requirement flag also marks the entity as a building and clears IS_FINISHED.
      world.AddTag(entity, flag);
      world.AddTag(entity, BitTag.IS_BUILDING);
      world.RemoveTag(entity, BitTag.IS_FINISHED);
   }

   public static void RemoveRequirementTag( this EZEcsWorld world, int entity, ulong flag ){
      world.RemoveTag(entity, flag);
      // IS_BUILDING is dropped only when no NEEDS_ANY bit remains. For example, if flag and one
      // other NEEDS_ANY bit were set, removing flag leaves IS_BUILDING in place.
      if(!world.HasTagSome(entity, BitTag.NEEDS_ANY))
         world.RemoveTag(entity, BitTag.IS_BUILDING);
   }

   /// Inline it!
   [MethodImpl( MethodImplOptions.AggressiveInlining )]
   public static ref Components.TimerComponent GetBuildingConstructionTimerComponent(this EZEcsWorld world, int buildingEntity) {
      // The construction component is read by value and only its timer entity id is used, so the
      // returned ref points into the timer entity's component, not the building's.
      BuildingConstructionComponent construction = world.GetBuildingConstructionComponent(buildingEntity);
      return ref world.GetTimerComponent(construction.constructionTimerEntity);
   }

   // Avoid using this on a global component.
   public static void Set( this ref TransformComponent transformComponent, int entity, Vector3 position, Quaternion rotation, float uniformScale, IGlobalEcsWorld world ){
      // Set marks dirty and flags a change once for all three fields, where the single-field
      // setters below would do it three times.
      world.MarkDirtyTransformComponent( entity );

      transformComponent._position = position;
      transformComponent._rotation = rotation;
      transformComponent._uniformScale = uniformScale;

      // The flag lives on its own component, which is added if the entity lacks it.
      world.GetOrAddTransformChangedComponent( entity ).changed = true;
   }

   public static void SetPosition( this ref TransformComponent transformComponent, int entity, Vector3 position, IGlobalEcsWorld world ){
      world.MarkDirtyTransformComponent( entity );

      transformComponent._position = position;

      world.GetOrAddTransformChangedComponent( entity ).changed = true;
   }

   public static void SetRotation( this ref TransformComponent transformComponent, int entity, Quaternion rotation, IGlobalEcsWorld world ){
      world.MarkDirtyTransformComponent( entity );

      transformComponent._rotation = rotation;

      world.GetOrAddTransformChangedComponent( entity ).changed = true;
   }

   public static void SetUniformScale( this ref TransformComponent transformComponent, int entity, float uniformScale, IGlobalEcsWorld world ){
      world.MarkDirtyTransformComponent( entity );

      transformComponent._uniformScale = uniformScale;

      world.GetOrAddTransformChangedComponent( entity ).changed = true;
   }

   public static void SetAllMaxCapsReached( this ref POIResourceProductionComponent resourceProductionComponent, int entity, bool maxCapsReached, EZInterWorld interWorld ){
      // This is marked dirty on the inter-world, not on an IGlobalEcsWorld like the transform
      // setters.
      interWorld.MarkDirtyPOIResourceProductionComponent( entity );

      resourceProductionComponent.allMaxCapsReached = maxCapsReached;
   }

   /// Useful for debug only.
   [MethodImpl( MethodImplOptions.AggressiveInlining )]
   public static DEBUGBuildingTags GetTagMaskEnum( this EZEcsWorld world, int packedEntity ){
      var result = world.GetTagMask(packedEntity);
      // The mask is cast through long into the flags enum, so each set bit shows as a named tag in
      // a debugger.
      return (DEBUGBuildingTags) (long) result;
   }
}

using System.Runtime.CompilerServices;

using Leopotam.EcsLite;
using Components;

using EcsTag.Building;

using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;
using Unity.Collections;

/// Here go the functions that require assets and should not be in the .dll file. Otherwise the Extensions
///   class should be preffered.
public static class EcsUtils {
   // Use StringToID.ToID
   static readonly int BUILDING_CATEGORY_HOUSING = Assets.StringToID.ToID( "building_housing");


   /// Use this only on code paths with low CPU utilization! (e.g. Deserialization)
   [MethodImpl( MethodImplOptions.AggressiveInlining )]
   public static bool IsHouse( this EcsWorld world, int entity ){
      // Returns false when the world is not an EZEcsWorld or the entity has no category component.
      return world is EZEcsWorld ezWorld && ezWorld.HasBuildingCategoryComponent( entity, out BuildingCategoryComponent categoryComponent ) && categoryComponent.category == BUILDING_CATEGORY_HOUSING;
   }

   public static IGlobalEcsWorld GetGlobalEcsWorld( this int packedEntity ){
      // Reinterprets the packed world with no type check, so the packed world must implement
      // IGlobalEcsWorld.
      return UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>( ref EcsWorld.GetPackedWorld( packedEntity, false ));
   }

   [MethodImpl( MethodImplOptions.AggressiveInlining )]
   public static EZEcsWorld GetEZEcsWorld( this EZEcsWorld world, int entity ){
      // Uses the given world when it is non-null, and otherwise resolves it from the packed
      // entity.
      return world ?? EcsWorld.GetPackedWorld<EZEcsWorld>( entity );
   }

   [MethodImpl( MethodImplOptions.AggressiveInlining )]
   public static EZVegetationWorld GetVegtationWorld( this EZVegetationWorld world, int entity ){
      return world ?? EcsWorld.GetPackedWorld<EZVegetationWorld>( entity );
   }

   /// <summary>
   /// Returns whether or not there are only global components in the mask.
   /// </summary>
   public static bool UsingGlobalOnlyComponents( this EcsWorld.Mask.BitMaskData bitmask ){
      // True only when masks 1 and 3 are empty and masks 0 and 2 have no bit at or above 37. Any
      // such bit means a non-global component is included.
      return bitmask.componentMasks[1] == 0
         && bitmask.componentMasks[3] == 0
         && bitmask.componentMasks[0] >> 37 == 0
         && bitmask.componentMasks[2] >> 37 == 0
         ;
   }

   /// <summary>
   /// Only returns the components, not the mask. Returns a copy. Expensive! Only for debugging.
   /// </summary>
   public static (object[] components, DEBUGBuildingTags tags) __DEBUGONLY_GetEntityInfo( this EZEcsWorld world, int entity ){
       return (world.__GetComponents(entity), world.GetTagMaskEnum(entity));
   }
}

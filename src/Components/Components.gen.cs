/*
 * Adds component accessors to EZEcsWorld that wrap its component pools, and forwards the
 * IGlobalEcsWorld tag and entity-data members to the EcsWorld base. Component helpers return refs
 * into the pool storage, so writes through them change the stored component directly. Dirty
 * marking for a component passes the same (index, mask) pair that its bitmask getter and property
 * return. The packed-entity overload of HasBuildingCategoryComponent resolves the owning world
 * first and then calls the plain entity overloads on that world.
 */
using Leopotam.EcsLite;
using System.Runtime.CompilerServices;
namespace Components
{
    public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingCostsComponent(int entity) => pBuildingCostsComponent.Del(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingCostsComponentIfPresent(int entity)
        {
            var pool = pBuildingCostsComponent;
            // Del is only reached when Has is true, so this variant accepts entities that lack the
            // component, unlike DelBuildingCostsComponent.
            if (pool.Has(entity)) pool.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyBuildingCostsComponent(int entity)
        {
            // The pair (1, 4611686018427387904UL) must stay identical to the one returned by
            // GetBitmaskInfoBuildingCostsComponent and BitmaskBuildingCostsComponent; changing one
            // without the others would make them disagree.
            em._MarkComponentDirty(entity, 1, 4611686018427387904UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoBuildingCostsComponent() => (1, 4611686018427387904UL);

        public (int, ulong) BitmaskBuildingCostsComponent => (1, 4611686018427387904UL);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingCategoryComponent GetBuildingCategoryComponent(int entity) => ref pBuildingCategoryComponent.Get(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingCategoryComponent GetOrAddBuildingCategoryComponent(int entity)
        {
            var pool = pBuildingCategoryComponent;
            // Has is checked first so an existing component is returned by reference rather than
            // added a second time; either branch yields a ref into the same pool.
            return ref (pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity));
        }

        public bool HasBuildingCategoryComponent(int packedEntity, out BuildingCategoryComponent result)
        {
            // The world is resolved from the packed id, so the lookup below runs against that
            // world, which need not be this instance.
            var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (world.HasBuildingCategoryComponent(packedEntity))
            {
                result = world.GetBuildingCategoryComponent(packedEntity);
                return true;
            }
            // An out parameter must be assigned on every path, so a miss writes default before
            // returning false.
            result = default; return false;
        }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasBuildingCategoryComponent(int entity) => pBuildingCategoryComponent.Has(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingCategoryComponent AddBuildingCategoryComponent(int entity) => ref pBuildingCategoryComponent.Add(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingCategoryComponent(int entity) => pBuildingCategoryComponent.Del(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingCategoryComponentIfPresent(int entity)
        {
            var pool = pBuildingCategoryComponent;
            if (pool.Has(entity)) pool.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyBuildingCategoryComponent(int entity)
        {
            // This uses the same index 1 as BuildingCostsComponent but a different mask, so the
            // two components have separate dirty marks within that index.
            em._MarkComponentDirty(entity, 1, 9223372036854775808UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoBuildingCategoryComponent() => (1, 9223372036854775808UL);

        public (int, ulong) BitmaskBuildingCategoryComponent => (1, 9223372036854775808UL);

		/// <summary>
		/// These explicit implementations only forward to the EcsWorld base, so calls through
		/// IGlobalEcsWorld read and write the same tag masks and entity data as direct base calls.
		/// </summary>
		void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1) => base.AddTag(packedEntity, tag1);

		void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1, ulong tag2) => base.AddTag(packedEntity, tag1, tag2);

		void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) => base.AddTag(packedEntity, tag1, tag2, tag3);

		ulong IGlobalEcsWorld.GetTagMask(int packedEntity) => base.GetTagMask(packedEntity);

		void IGlobalEcsWorld.SetTagMask(int packedEntity, ulong setMask) => base.SetTagMask(packedEntity, setMask);

		void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1) => base.RemoveTag(packedEntity, tag1);

		void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1, ulong tag2) => base.RemoveTag(packedEntity, tag1, tag2);

		void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) => base.RemoveTag(packedEntity, tag1, tag2, tag3);

		bool IGlobalEcsWorld.HasTagAll(int packedEntity, ulong bitmask) => base.HasTagAll(packedEntity, bitmask);

		bool IGlobalEcsWorld.HasTagSome(int packedEntity, ulong bitmask) => base.HasTagSome(packedEntity, bitmask);

		ref EcsWorld.EntityData IGlobalEcsWorld.GetEntityData(int packedEntity) => ref base.GetEntityData(packedEntity);

		bool IGlobalEcsWorld.IsEntityValid(int packedEntity) => base.IsEntityValid(packedEntity);
    }
}

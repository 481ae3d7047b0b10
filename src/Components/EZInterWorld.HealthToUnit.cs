/*
 * Gives typed access to this world's pools for HealthComponent, SlotBasedInventoryComponent and
 * UnitComponent, and exposes tag and entity operations of the base EcsWorld through
 * IGlobalEcsWorld. Each component region pairs thin wrappers over its pool (Has, Add, Del) with a
 * dirty-marking call and a fixed (slot, bit) pair. The dirty-marking call passes that pair to
 * em._MarkComponentDirty together with this world. All three components use slot 1 with bits 61,
 * 62 and 63. The IGlobalEcsWorld members are explicit implementations that forward unchanged to
 * the base methods.
 */
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;

namespace Components
{
    public partial class EZInterWorld : EcsWorld, IGlobalEcsWorld
    {

        #region HealthComponent

        /// <summary>
        /// Resolves the owning world from the packed entity rather than using this instance, then
        /// reads the component through that world's accessors. It returns false with result set to
        /// default when the component is absent, so a false result can't be told apart from a
        /// stored default value by result alone.
        /// </summary>
        public bool HasHealthComponent(int packedEntity, out HealthComponent result)
        {
            // Lookup goes through EcsWorld.GetPackedWorld so the call works even when the packed
            // entity belongs to a different EZInterWorld than the one it is called on.
            var typedWorld = EcsWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (typedWorld.HasHealthComponent(packedEntity))
            {
                // result is an out parameter, not a ref, so assigning a new value to it later does
                // not replace what the pool stores.
                result = typedWorld.GetHealthComponent(packedEntity);
                return true;
            }
            else
            {
                result = default(HealthComponent);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasHealthComponent(int entity) => pHealthComponent.Has(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref HealthComponent AddHealthComponent(int entity) => ref pHealthComponent.Add(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelHealthComponent(int entity) => pHealthComponent.Del(entity);

        /// <summary>
        /// Checks Has before Del, so Del is only reached for entities that currently carry the
        /// component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelHealthComponentIfPresent(int entity)
        {
            var pool = pHealthComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyHealthComponent(int entity)
        {
            // The dirty mark is identified by slot 1 and bit 61 (1UL << 61). This pair has to stay
            // identical to what GetBitmaskInfoHealthComponent and BitmaskHealthComponent return,
            // or dirty tracking and bitmask consumers would disagree on which component was
            // changed.
            em._MarkComponentDirty(entity, 1, 1UL << 61, this);
        }

        /// <summary>
        /// The method and the property below return the same constant pair; either can be used
        /// where a (slot, mask) tuple is needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitmask0Slot, ulong bitmask0) GetBitmaskInfoHealthComponent() => (1, 1UL << 61);

        public (int bitmask0Slot, ulong bitmask0) BitmaskHealthComponent => (1, 1UL << 61);

        #endregion

        #region SlotBasedInventoryComponent

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref SlotBasedInventoryComponent GetSlotBasedInventoryComponent(int entity) => ref pSlotBasedInventoryComponent.Get(entity);

        /// <summary>
        /// Checks Has first and returns a ref to the existing component when there is one, so
        /// callers never call Add on an entity that already has the component. An entity without it
        /// gets a fresh component from Add.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref SlotBasedInventoryComponent GetOrAddSlotBasedInventoryComponent(int entity)
        {
            var pool = pSlotBasedInventoryComponent;
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            else
            {
                return ref pool.Add(entity);
            }
        }

        /// <summary>
        /// Follows the same packed-world lookup as HasHealthComponent, returning default with false
        /// when absent.
        /// </summary>
        public bool HasSlotBasedInventoryComponent(int packedEntity, out SlotBasedInventoryComponent result)
        {
            var typedWorld = EcsWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (typedWorld.HasSlotBasedInventoryComponent(packedEntity))
            {
                result = typedWorld.GetSlotBasedInventoryComponent(packedEntity);
                return true;
            }
            else
            {
                result = default(SlotBasedInventoryComponent);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasSlotBasedInventoryComponent(int entity) => pSlotBasedInventoryComponent.Has(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref SlotBasedInventoryComponent AddSlotBasedInventoryComponent(int entity) => ref pSlotBasedInventoryComponent.Add(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelSlotBasedInventoryComponent(int entity) => pSlotBasedInventoryComponent.Del(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelSlotBasedInventoryComponentIfPresent(int entity)
        {
            var pool = pSlotBasedInventoryComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtySlotBasedInventoryComponent(int entity)
        {
            // Slot 1, bit 62, matching GetBitmaskInfoSlotBasedInventoryComponent and
            // BitmaskSlotBasedInventoryComponent.
            em._MarkComponentDirty(entity, 1, 1UL << 62, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitmask0Slot, ulong bitmask0) GetBitmaskInfoSlotBasedInventoryComponent() => (1, 1UL << 62);

        public (int bitmask0Slot, ulong bitmask0) BitmaskSlotBasedInventoryComponent => (1, 1UL << 62);

        #endregion

        #region UnitComponent

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref UnitComponent GetUnitComponent(int entity) => ref pUnitComponent.Get(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref UnitComponent GetOrAddUnitComponent(int entity)
        {
            var pool = pUnitComponent;
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            else
            {
                return ref pool.Add(entity);
            }
        }

        public bool HasUnitComponent(int packedEntity, out UnitComponent result)
        {
            var typedWorld = EcsWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (typedWorld.HasUnitComponent(packedEntity))
            {
                result = typedWorld.GetUnitComponent(packedEntity);
                return true;
            }
            else
            {
                result = default(UnitComponent);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasUnitComponent(int entity) => pUnitComponent.Has(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref UnitComponent AddUnitComponent(int entity) => ref pUnitComponent.Add(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelUnitComponent(int entity) => pUnitComponent.Del(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelUnitComponentIfPresent(int entity)
        {
            var pool = pUnitComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyUnitComponent(int entity)
        {
            // Slot 1, bit 63, the top bit of the ulong. This leaves no higher bit in slot 1, so a
            // component added after this one needs a different slot.
            em._MarkComponentDirty(entity, 1, 1UL << 63, this);
        }

        /// <summary>
        /// The same (1, 1UL &lt;&lt; 63) pair as MarkDirtyUnitComponent. Change all three together.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitmask0Slot, ulong bitmask0) GetBitmaskInfoUnitComponent() => (1, 1UL << 63);

        public (int bitmask0Slot, ulong bitmask0) BitmaskUnitComponent => (1, 1UL << 63);

        #endregion

        #region IGlobalEcsWorld

        /// <summary>
        /// Explicit interface implementations are reachable only through an IGlobalEcsWorld
        /// reference. Each forwards to base so that interface callers run the EcsWorld
        /// implementation. Tags are bits in a ulong; the overloads take one to three of them per
        /// call.
        /// </summary>
        void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1) => base.AddTag(packedEntity, tag1);

        void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1, ulong tag2) => base.AddTag(packedEntity, tag1, tag2);

        void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) => base.AddTag(packedEntity, tag1, tag2, tag3);

        /// <summary>
        /// GetTagMask and SetTagMask work on the whole ulong mask of the packed entity rather than
        /// on single tags.
        /// </summary>
        ulong IGlobalEcsWorld.GetTagMask(int packedEntity) => base.GetTagMask(packedEntity);

        void IGlobalEcsWorld.SetTagMask(int packedEntity, ulong setMask) => base.SetTagMask(packedEntity, setMask);

        void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1) => base.RemoveTag(packedEntity, tag1);

        void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1, ulong tag2) => base.RemoveTag(packedEntity, tag1, tag2);

        void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) => base.RemoveTag(packedEntity, tag1, tag2, tag3);

        bool IGlobalEcsWorld.HasTagAll(int packedEntity, ulong bitmask) => base.HasTagAll(packedEntity, bitmask);

        bool IGlobalEcsWorld.HasTagSome(int packedEntity, ulong bitmask) => base.HasTagSome(packedEntity, bitmask);

        /// <summary>
        /// Returns by ref, so the caller can modify the entity data held by the world directly,
        /// without a copy.
        /// </summary>
        ref EcsWorld.EntityData IGlobalEcsWorld.GetEntityData(int packedEntity) => ref base.GetEntityData(packedEntity);

        bool IGlobalEcsWorld.IsEntityValid(int packedEntity) => base.IsEntityValid(packedEntity);

        #endregion
    }
}

using System.Runtime.CompilerServices;
using Leopotam.EcsLite;
using Utils;

#if ENABLE_IL2CPP
using Unity.IL2CPP.CompilerServices;
#endif

namespace Components
{
    public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld
    {
        #region TargetComponent
        public bool HasTargetComponent(int packedEntity, out TargetComponent result)
        {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);

            if (world.HasTargetComponent(packedEntity))
            {
                result = world.GetTargetComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasTargetComponent(int entity)
        {
            return pTargetComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TargetComponent AddTargetComponent(int entity)
        {
            return ref pTargetComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelTargetComponent(int entity)
        {
            pTargetComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelTargetComponentIfPresent(int entity)
        {
            var pool = pTargetComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyTargetComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 4503599627370496ul, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int BitmaskIndex, ulong Mask) GetBitmaskInfoTargetComponent()
        {
            return ( 1, 4503599627370496ul );
        }

        public (int BitmaskIndex, ulong Mask) BitmaskTargetComponent => ( 1, 4503599627370496ul );
        
        #endregion
        
        #region ConsumeEntityComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ConsumeEntityComponent GetConsumeEntityComponent(int entity)
        {
            return ref pConsumeEntityComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ConsumeEntityComponent GetOrAddConsumeEntityComponent(int entity)
        {
            var pool = pConsumeEntityComponent;
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasConsumeEntityComponent(int packedEntity, out ConsumeEntityComponent result)
        {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);

            if (world.HasConsumeEntityComponent(packedEntity))
            {
                result = world.GetConsumeEntityComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasConsumeEntityComponent(int entity)
        {
            return pConsumeEntityComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ConsumeEntityComponent AddConsumeEntityComponent(int entity)
        {
            return ref pConsumeEntityComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelConsumeEntityComponent(int entity)
        {
            pConsumeEntityComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelConsumeEntityComponentIfPresent(int entity)
        {
            var pool = pConsumeEntityComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyConsumeEntityComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 9007199254740992ul, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int BitmaskIndex, ulong Mask) GetBitmaskInfoConsumeEntityComponent()
        {
            return ( 1, 9007199254740992ul );
        }

        public (int BitmaskIndex, ulong Mask) BitmaskConsumeEntityComponent => ( 1, 9007199254740992ul );
        
        #endregion
        
        #region FieldOfInfluenceComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FieldOfInfluenceComponent GetFieldOfInfluenceComponent(int entity)
        {
            return ref pFieldOfInfluenceComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FieldOfInfluenceComponent GetOrAddFieldOfInfluenceComponent(int entity)
        {
            var pool = pFieldOfInfluenceComponent;
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasFieldOfInfluenceComponent(int packedEntity, out FieldOfInfluenceComponent result)
        {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);

            if (world.HasFieldOfInfluenceComponent(packedEntity))
            {
                result = world.GetFieldOfInfluenceComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasFieldOfInfluenceComponent(int entity)
        {
            return pFieldOfInfluenceComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FieldOfInfluenceComponent AddFieldOfInfluenceComponent(int entity)
        {
            return ref pFieldOfInfluenceComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelFieldOfInfluenceComponent(int entity)
        {
            pFieldOfInfluenceComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelFieldOfInfluenceComponentIfPresent(int entity)
        {
            var pool = pFieldOfInfluenceComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyFieldOfInfluenceComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 18014398509481984ul, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int BitmaskIndex, ulong Mask) GetBitmaskInfoFieldOfInfluenceComponent()
        {
            return ( 1, 18014398509481984ul );
        }

        public (int BitmaskIndex, ulong Mask) BitmaskFieldOfInfluenceComponent => ( 1, 18014398509481984ul );
        
        #endregion
        
        #region SpawnEntityComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref SpawnEntityComponent GetSpawnEntityComponent(int entity)
        {
            return ref pSpawnEntityComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref SpawnEntityComponent GetOrAddSpawnEntityComponent(int entity)
        {
            var pool = pSpawnEntityComponent;
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasSpawnEntityComponent(int packedEntity, out SpawnEntityComponent result)
        {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);

            if (world.HasSpawnEntityComponent(packedEntity))
            {
                result = world.GetSpawnEntityComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasSpawnEntityComponent(int entity)
        {
            return pSpawnEntityComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref SpawnEntityComponent AddSpawnEntityComponent(int entity)
        {
            return ref pSpawnEntityComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelSpawnEntityComponent(int entity)
        {
            pSpawnEntityComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelSpawnEntityComponentIfPresent(int entity)
        {
            var pool = pSpawnEntityComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtySpawnEntityComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 36028797018963968ul, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int BitmaskIndex, ulong Mask) GetBitmaskInfoSpawnEntityComponent()
        {
            return ( 1, 36028797018963968ul );
        }

        public (int BitmaskIndex, ulong Mask) BitmaskSpawnEntityComponent => ( 1, 36028797018963968ul );
        
        #endregion
        
        #region ConvertResourcesComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ConvertResourcesComponent GetConvertResourcesComponent(int entity)
        {
            return ref pConvertResourcesComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ConvertResourcesComponent GetOrAddConvertResourcesComponent(int entity)
        {
            var pool = pConvertResourcesComponent;
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasConvertResourcesComponent(int packedEntity, out ConvertResourcesComponent result)
        {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);

            if (world.HasConvertResourcesComponent(packedEntity))
            {
                result = world.GetConvertResourcesComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasConvertResourcesComponent(int entity)
        {
            return pConvertResourcesComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ConvertResourcesComponent AddConvertResourcesComponent(int entity)
        {
            return ref pConvertResourcesComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelConvertResourcesComponent(int entity)
        {
            pConvertResourcesComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelConvertResourcesComponentIfPresent(int entity)
        {
            var pool = pConvertResourcesComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyConvertResourcesComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 72057594037927936ul, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int BitmaskIndex, ulong Mask) GetBitmaskInfoConvertResourcesComponent()
        {
            return ( 1, 72057594037927936ul );
        }

        public (int BitmaskIndex, ulong Mask) BitmaskConvertResourcesComponent => ( 1, 72057594037927936ul );
        
        #endregion
        
        #region EntityRequirementsComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityRequirementsComponent GetEntityRequirementsComponent(int entity)
        {
            return ref pEntityRequirementsComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityRequirementsComponent GetOrAddEntityRequirementsComponent(int entity)
        {
            var pool = pEntityRequirementsComponent;
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasEntityRequirementsComponent(int packedEntity, out EntityRequirementsComponent result)
        {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);

            if (world.HasEntityRequirementsComponent(packedEntity))
            {
                result = world.GetEntityRequirementsComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasEntityRequirementsComponent(int entity)
        {
            return pEntityRequirementsComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityRequirementsComponent AddEntityRequirementsComponent(int entity)
        {
            return ref pEntityRequirementsComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelEntityRequirementsComponent(int entity)
        {
            pEntityRequirementsComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelEntityRequirementsComponentIfPresent(int entity)
        {
            var pool = pEntityRequirementsComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyEntityRequirementsComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 144115188075855872ul, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int BitmaskIndex, ulong Mask) GetBitmaskInfoEntityRequirementsComponent()
        {
            return ( 1, 144115188075855872ul );
        }

        public (int BitmaskIndex, ulong Mask) BitmaskEntityRequirementsComponent => ( 1, 144115188075855872ul );
        
        #endregion
        
        #region ResourceRequirementsComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ResourceRequirementsComponent GetResourceRequirementsComponent(int entity)
        {
            return ref pResourceRequirementsComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ResourceRequirementsComponent GetOrAddResourceRequirementsComponent(int entity)
        {
            var pool = pResourceRequirementsComponent;
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasResourceRequirementsComponent(int packedEntity, out ResourceRequirementsComponent result)
        {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);

            if (world.HasResourceRequirementsComponent(packedEntity))
            {
                result = world.GetResourceRequirementsComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasResourceRequirementsComponent(int entity)
        {
            return pResourceRequirementsComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ResourceRequirementsComponent AddResourceRequirementsComponent(int entity)
        {
            return ref pResourceRequirementsComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelResourceRequirementsComponent(int entity)
        {
            pResourceRequirementsComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelResourceRequirementsComponentIfPresent(int entity)
        {
            var pool = pResourceRequirementsComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyResourceRequirementsComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 288230376151711744ul, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int BitmaskIndex, ulong Mask) GetBitmaskInfoResourceRequirementsComponent()
        {
            return ( 1, 288230376151711744ul );
        }

        public (int BitmaskIndex, ulong Mask) BitmaskResourceRequirementsComponent => ( 1, 288230376151711744ul );
        
        #endregion
        
        #region WorkersComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref WorkersComponent GetWorkersComponent(int entity)
        {
            return ref pWorkersComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref WorkersComponent GetOrAddWorkersComponent(int entity)
        {
            var pool = pWorkersComponent;
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasWorkersComponent(int packedEntity, out WorkersComponent result)
        {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);

            if (world.HasWorkersComponent(packedEntity))
            {
                result = world.GetWorkersComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasWorkersComponent(int entity)
        {
            return pWorkersComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref WorkersComponent AddWorkersComponent(int entity)
        {
            return ref pWorkersComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelWorkersComponent(int entity)
        {
            pWorkersComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelWorkersComponentIfPresent(int entity)
        {
            var pool = pWorkersComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyWorkersComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 576460752303423488ul, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int BitmaskIndex, ulong Mask) GetBitmaskInfoWorkersComponent()
        {
            return ( 1, 576460752303423488ul );
        }

        public (int BitmaskIndex, ulong Mask) BitmaskWorkersComponent => ( 1, 576460752303423488ul );
        
        #endregion
        
        #region ProductionComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ProductionComponent GetProductionComponent(int entity)
        {
            return ref pProductionComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ProductionComponent GetOrAddProductionComponent(int entity)
        {
            var pool = pProductionComponent;
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasProductionComponent(int packedEntity, out ProductionComponent result)
        {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);

            if (world.HasProductionComponent(packedEntity))
            {
                result = world.GetProductionComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasProductionComponent(int entity)
        {
            return pProductionComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ProductionComponent AddProductionComponent(int entity)
        {
            return ref pProductionComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelProductionComponent(int entity)
        {
            pProductionComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelProductionComponentIfPresent(int entity)
        {
            var pool = pProductionComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyProductionComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 1152921504606846976ul, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int BitmaskIndex, ulong Mask) GetBitmaskInfoProductionComponent()
        {
            return ( 1, 1152921504606846976ul );
        }

        public (int BitmaskIndex, ulong Mask) BitmaskProductionComponent => ( 1, 1152921504606846976ul );
        
        #endregion
        
        #region BuildingConstructionComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingConstructionComponent GetBuildingConstructionComponent(int entity)
        {
            return ref pBuildingConstructionComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingConstructionComponent GetOrAddBuildingConstructionComponent(int entity)
        {
            var pool = pBuildingConstructionComponent;
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasBuildingConstructionComponent(int packedEntity, out BuildingConstructionComponent result)
        {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);

            if (world.HasBuildingConstructionComponent(packedEntity))
            {
                result = world.GetBuildingConstructionComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasBuildingConstructionComponent(int entity)
        {
            return pBuildingConstructionComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingConstructionComponent AddBuildingConstructionComponent(int entity)
        {
            return ref pBuildingConstructionComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingConstructionComponent(int entity)
        {
            pBuildingConstructionComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingConstructionComponentIfPresent(int entity)
        {
            var pool = pBuildingConstructionComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyBuildingConstructionComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 2305843009213693952ul, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int BitmaskIndex, ulong Mask) GetBitmaskInfoBuildingConstructionComponent()
        {
            return ( 1, 2305843009213693952ul );
        }

        public (int BitmaskIndex, ulong Mask) BitmaskBuildingConstructionComponent => ( 1, 2305843009213693952ul );
        
        #endregion
        
        #region BuildingCostsComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingCostsComponent GetBuildingCostsComponent(int entity)
        {
            return ref pBuildingCostsComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingCostsComponent GetOrAddBuildingCostsComponent(int entity)
        {
            var pool = pBuildingCostsComponent;
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasBuildingCostsComponent(int packedEntity, out BuildingCostsComponent result)
        {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);

            if (world.HasBuildingCostsComponent(packedEntity))
            {
                result = world.GetBuildingCostsComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasBuildingCostsComponent(int entity)
        {
            return pBuildingCostsComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingCostsComponent AddBuildingCostsComponent(int entity)
        {
            return ref pBuildingCostsComponent.Add(entity);
        }
        
        #endregion
    }
}

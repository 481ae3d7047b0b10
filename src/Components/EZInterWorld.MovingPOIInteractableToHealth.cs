/*
 * Provides typed accessors on the ECS world for a run of component types, each group wrapping one
 * pool field named p followed by the component name. Within a group, Get, Add and Del forward
 * straight to the pool, while GetOrAdd and DelIfPresent test with Has first. The out-parameter Has
 * resolves a world from the packed id before it reads. Groups that carry a mask repeat one (1,
 * mask) pair in MarkDirty, GetBitmaskInfo and a Bitmask property, and each mask is a single bit
 * twice the mask of the group before it. Get expects the component to be present, so callers that
 * are unsure should test with Has or use GetOrAdd.
 */
using Leopotam.EcsLite;

namespace Components
{
	public partial class EZInterWorld : EcsWorld, IGlobalEcsWorld
	{
		//POITriggerAreaComponent
		
		public (int, ulong) BitmaskPOITriggerAreaComponent => (1, 1125899906842624ul);
		
		
		//MovingPOIInteractableComponent
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref MovingPOIInteractableComponent GetMovingPOIInteractableComponent(int entity) {
			// Returns a ref into the pool's storage, so writes through it change the stored
			// component directly with no write-back step. The caller must already know the entity
			// has this component, which is what Has or GetOrAdd establish.
			return ref pMovingPOIInteractableComponent.Get(entity);
		}
		
		/// <summary>
		/// Makes sure the component is present in one call. Add is reached only when Has reports
		/// false, so this method never adds the component a second time to the same entity. Both
		/// paths hand back a ref to the stored instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref MovingPOIInteractableComponent GetOrAddMovingPOIInteractableComponent(int entity)
		{
			// Reading the pool field into a local once lets the presence check and the access that
			// follows share the same reference.
			var p = pMovingPOIInteractableComponent;
			if( p.Has( entity ) )
				return ref p.Get( entity );

			// Reached only for an entity that lacks the component, so the ref returned points at
			// the freshly added instance rather than an existing one.
			return ref p.Add( entity );
		}
		
		/// <summary>
		/// Unlike the int overload, this looks up a world from packedEntity through
		/// GetPackedWorld&lt;EZInterWorld&gt; and asks that world rather than this instance's pool
		/// field. It then assigns the component it finds to result.
		/// </summary>
		public bool HasMovingPOIInteractableComponent(int packedEntity, out MovingPOIInteractableComponent result) {
			// The local called entity holds the world returned here. packedEntity itself is passed
			// on unchanged as the entity id to that world's Has and Get.
			var entity = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZInterWorld>( packedEntity );
			if ( entity.HasMovingPOIInteractableComponent( packedEntity ) )
			{
				// Get is called only after Has returned true for the same id on the same world, so
				// the read never targets an absent component.
				result = entity.GetMovingPOIInteractableComponent( packedEntity );
				return true;
			}
			// When the component is absent, result is the component type's default and the method
			// returns false, so result carries no meaning unless the return value is checked
			// first.
			result = default;
			return false;
		}
		
		/// <summary>
		/// Plain presence test on this instance's pool. Unlike the out overload, it does not
		/// resolve a world from the id.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool HasMovingPOIInteractableComponent(int entity) {
			return pMovingPOIInteractableComponent.Has(entity);
		}
		
		/// <summary>
		/// Adds without checking. When the entity may already carry the component, GetOrAdd avoids
		/// a second Add on the same entity.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref MovingPOIInteractableComponent AddMovingPOIInteractableComponent(int entity)
		{
			return ref pMovingPOIInteractableComponent.Add(entity);
		}
		
		/// <summary>
		/// Removes without checking for presence; DelIfPresent is the guarded form.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelMovingPOIInteractableComponent(int entity) {
			pMovingPOIInteractableComponent.Del(entity);
		}
		
		/// <summary>
		/// Tests Has before Del, so for an entity without the component this method does nothing.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelMovingPOIInteractableComponentIfPresent(int entity)
		{
			var p = pMovingPOIInteractableComponent;
			if( p.Has( entity ) )
				p.Del( entity );
		}
		
		/// <summary>
		/// Leaves the component's data untouched. It only passes the entity, this component's (1,
		/// 2251799813685248) pair and this world to em._MarkComponentDirty. The pair must match
		/// GetBitmaskInfo and the Bitmask property below, because all three state the same value
		/// separately.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyMovingPOIInteractableComponent(int entity) {
			em._MarkComponentDirty(entity, 1, 2251799813685248ul, this);
		}
		
		/// <summary>
		/// Method form of the same pair as the Bitmask property; editing one without the other
		/// would make them disagree.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoMovingPOIInteractableComponent()
		{
			return (1, 2251799813685248ul);
		}
		
		/// <summary>
		/// The mask 2251799813685248 is exactly twice the 1125899906842624 used for
		/// POITriggerAreaComponent, and each is a single set bit. The two masks therefore share no
		/// bits while the first element stays 1 for both.
		/// </summary>
		public (int, ulong) BitmaskMovingPOIInteractableComponent => (1, 2251799813685248ul);
		
		
				
		//POIComponent
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref POIComponent GetPOIComponent(int entity) {
			// Same contract as the other Get accessors: it returns a ref into pool storage and is
			// valid only when the entity has POIComponent.
			return ref pPOIComponent.Get(entity);
		}
		
		/// <summary>
		/// The Has-then-Add order keeps this from adding POIComponent twice to one entity. Either
		/// way the caller receives a ref it can write through.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref POIComponent GetOrAddPOIComponent(int entity)
		{
			var p = pPOIComponent;
			if( p.Has( entity ) )
				return ref p.Get( entity );

			return ref p.Add( entity );
		}
		
		/// <summary>
		/// Resolves the world from packedEntity first, so the answer reflects the pool of whichever
		/// world GetPackedWorld returns for that id.
		/// </summary>
		public bool HasPOIComponent(int packedEntity, out POIComponent result) {
			var entity = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZInterWorld>( packedEntity );
			if ( entity.HasPOIComponent( packedEntity ) )
			{
				result = entity.GetPOIComponent( packedEntity );
				return true;
			}
			// Absent case: result becomes default POIComponent and false is returned.
			result = default;
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool HasPOIComponent(int entity) {
			return pPOIComponent.Has(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref POIComponent AddPOIComponent(int entity)
		{
			return ref pPOIComponent.Add(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelPOIComponent(int entity) {
			pPOIComponent.Del(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelPOIComponentIfPresent(int entity)
		{
			// Guarded removal; if the entity has no POIComponent, it is left unchanged.
			var p = pPOIComponent;
			if( p.Has( entity ) )
				p.Del( entity );
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyPOIComponent(int entity) {
			// Passes (1, 4503599627370496) to em._MarkComponentDirty. This pair must equal what
			// GetBitmaskInfoPOIComponent and BitmaskPOIComponent return.
			em._MarkComponentDirty(entity, 1, 4503599627370496ul, this);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoPOIComponent()
		{
			return (1, 4503599627370496ul);
		}
		
		/// <summary>
		/// 4503599627370496 is twice the 2251799813685248 used for MovingPOIInteractableComponent,
		/// which keeps one distinct bit per component.
		/// </summary>
		public (int, ulong) BitmaskPOIComponent => (1, 4503599627370496ul);
		
		
				
		//SettlerInventoryConsumptionComponent
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref SettlerInventoryConsumptionComponent GetSettlerInventoryConsumptionComponent(int entity) {
			// Returns a ref, so changes made through it land in the stored
			// SettlerInventoryConsumptionComponent without a separate write.
			return ref pSettlerInventoryConsumptionComponent.Get(entity);
		}
		
		/// <summary>
		/// Has is checked first, so Add runs only for an entity that does not yet have a
		/// SettlerInventoryConsumptionComponent.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref SettlerInventoryConsumptionComponent GetOrAddSettlerInventoryConsumptionComponent(int entity)
		{
			var p = pSettlerInventoryConsumptionComponent;
			if( p.Has( entity ) )
				return ref p.Get( entity );

			return ref p.Add( entity );
		}
		
		/// <summary>
		/// Out overload: result holds data only when true is returned; otherwise it is the default
		/// value. The lookup goes through the world resolved from packedEntity.
		/// </summary>
		public bool HasSettlerInventoryConsumptionComponent(int packedEntity, out SettlerInventoryConsumptionComponent result) {
			var entity = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZInterWorld>( packedEntity );
			if ( entity.HasSettlerInventoryConsumptionComponent( packedEntity ) )
			{
				result = entity.GetSettlerInventoryConsumptionComponent( packedEntity );
				return true;
			}
			result = default;
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool HasSettlerInventoryConsumptionComponent(int entity) {
			return pSettlerInventoryConsumptionComponent.Has(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref SettlerInventoryConsumptionComponent AddSettlerInventoryConsumptionComponent(int entity)
		{
			return ref pSettlerInventoryConsumptionComponent.Add(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelSettlerInventoryConsumptionComponent(int entity) {
			pSettlerInventoryConsumptionComponent.Del(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelSettlerInventoryConsumptionComponentIfPresent(int entity)
		{
			// Checks presence before removing, so calling this on an entity that lacks the
			// component does nothing.
			var p = pSettlerInventoryConsumptionComponent;
			if( p.Has( entity ) )
				p.Del( entity );
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void MarkDirtySettlerInventoryConsumptionComponent(int entity) {
			// Same dirty call shape as the other groups, here with the pair (1, 9007199254740992).
			em._MarkComponentDirty(entity, 1, 9007199254740992ul, this);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoSettlerInventoryConsumptionComponent()
		{
			return (1, 9007199254740992ul);
		}
		
		/// <summary>
		/// 9007199254740992 doubles the 4503599627370496 used for POIComponent. Reusing any of
		/// these bits for another component would let two components report the same mask.
		/// </summary>
		public (int, ulong) BitmaskSettlerInventoryConsumptionComponent => (1, 9007199254740992ul);
		
		
				
		//MovingToPOIInteractionComponent
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref MovingToPOIInteractionComponent GetMovingToPOIInteractionComponent(int entity) {
			// Unchecked ref access; pair it with HasMovingToPOIInteractionComponent when presence
			// is not known.
			return ref pMovingToPOIInteractionComponent.Get(entity);
		}
		
		/// <summary>
		/// Either returns the existing MovingToPOIInteractionComponent or adds one, never both in
		/// the same call.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref MovingToPOIInteractionComponent GetOrAddMovingToPOIInteractionComponent(int entity)
		{
			var p = pMovingToPOIInteractionComponent;
			if( p.Has( entity ) )
				return ref p.Get( entity );

			return ref p.Add( entity );
		}
		
		/// <summary>
		/// Resolves the world from packedEntity and queries it with the same id, then assigns the
		/// stored component to result on success.
		/// </summary>
		public bool HasMovingToPOIInteractionComponent(int packedEntity, out MovingToPOIInteractionComponent result) {
			var entity = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZInterWorld>( packedEntity );
			if ( entity.HasMovingToPOIInteractionComponent( packedEntity ) )
			{
				result = entity.GetMovingToPOIInteractionComponent( packedEntity );
				return true;
			}
			// On absence, the out value is default(MovingToPOIInteractionComponent) and the method
			// returns false.
			result = default;
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool HasMovingToPOIInteractionComponent(int entity) {
			return pMovingToPOIInteractionComponent.Has(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref MovingToPOIInteractionComponent AddMovingToPOIInteractionComponent(int entity)
		{
			return ref pMovingToPOIInteractionComponent.Add(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelMovingToPOIInteractionComponent(int entity) {
			pMovingToPOIInteractionComponent.Del(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelMovingToPOIInteractionComponentIfPresent(int entity)
		{
			var p = pMovingToPOIInteractionComponent;
			if( p.Has( entity ) )
				p.Del( entity );
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyMovingToPOIInteractionComponent(int entity) {
			// Marks with (1, 18014398509481984), the same pair that
			// GetBitmaskInfoMovingToPOIInteractionComponent returns.
			em._MarkComponentDirty(entity, 1, 18014398509481984ul, this);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoMovingToPOIInteractionComponent()
		{
			return (1, 18014398509481984ul);
		}
		
		/// <summary>
		/// 18014398509481984 is twice the 9007199254740992 used for
		/// SettlerInventoryConsumptionComponent.
		/// </summary>
		public (int, ulong) BitmaskMovingToPOIInteractionComponent => (1, 18014398509481984ul);
		
		
				
		//RuinVisualComponent
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref RuinVisualComponent GetRuinVisualComponent(int entity) {
			// Ref into pool storage for RuinVisualComponent; valid only when the entity has one.
			return ref pRuinVisualComponent.Get(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref RuinVisualComponent GetOrAddRuinVisualComponent(int entity)
		{
			var p = pRuinVisualComponent;
			if( p.Has( entity ) )
				return ref p.Get( entity );

			return ref p.Add( entity );
		}
		
		/// <summary>
		/// Presence is checked on the world that GetPackedWorld resolves from packedEntity, and
		/// result is filled only on success.
		/// </summary>
		public bool HasRuinVisualComponent(int packedEntity, out RuinVisualComponent result) {
			var entity = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZInterWorld>( packedEntity );
			if ( entity.HasRuinVisualComponent( packedEntity ) )
			{
				result = entity.GetRuinVisualComponent( packedEntity );
				return true;
			}
			result = default;
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool HasRuinVisualComponent(int entity) {
			return pRuinVisualComponent.Has(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref RuinVisualComponent AddRuinVisualComponent(int entity)
		{
			return ref pRuinVisualComponent.Add(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelRuinVisualComponent(int entity) {
			pRuinVisualComponent.Del(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelRuinVisualComponentIfPresent(int entity)
		{
			// Guarded Del; an entity without RuinVisualComponent is left untouched.
			var p = pRuinVisualComponent;
			if( p.Has( entity ) )
				p.Del( entity );
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyRuinVisualComponent(int entity) {
			// Hands the pair (1, 36028797018963968) and this world to em._MarkComponentDirty
			// without changing the component.
			em._MarkComponentDirty(entity, 1, 36028797018963968ul, this);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoRuinVisualComponent()
		{
			return (1, 36028797018963968ul);
		}
		
		/// <summary>
		/// 36028797018963968 is twice the 18014398509481984 used for
		/// MovingToPOIInteractionComponent.
		/// </summary>
		public (int, ulong) BitmaskRuinVisualComponent => (1, 36028797018963968ul);
		
		
				
		//TradeComponent
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref TradeComponent GetTradeComponent(int entity) {
			// Writes through this ref change the stored TradeComponent; the entity must already
			// have one.
			return ref pTradeComponent.Get(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref TradeComponent GetOrAddTradeComponent(int entity)
		{
			// Local pool reference shared by the Has check and the Get or Add that follows it.
			var p = pTradeComponent;
			if( p.Has( entity ) )
				return ref p.Get( entity );

			return ref p.Add( entity );
		}
		
		/// <summary>
		/// Returns false with a default TradeComponent when the resolved world's pool lacks the
		/// component for this id.
		/// </summary>
		public bool HasTradeComponent(int packedEntity, out TradeComponent result) {
			var entity = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZInterWorld>( packedEntity );
			if ( entity.HasTradeComponent( packedEntity ) )
			{
				result = entity.GetTradeComponent( packedEntity );
				return true;
			}
			result = default;
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool HasTradeComponent(int entity) {
			return pTradeComponent.Has(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref TradeComponent AddTradeComponent(int entity)
		{
			return ref pTradeComponent.Add(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelTradeComponent(int entity) {
			pTradeComponent.Del(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelTradeComponentIfPresent(int entity)
		{
			var p = pTradeComponent;
			// Has guard so Del runs only on an entity that actually has TradeComponent.
			if( p.Has( entity ) )
				p.Del( entity );
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyTradeComponent(int entity) {
			// Uses mask 72057594037927936, which must match GetBitmaskInfoTradeComponent and
			// BitmaskTradeComponent.
			em._MarkComponentDirty(entity, 1, 72057594037927936ul, this);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoTradeComponent()
		{
			return (1, 72057594037927936ul);
		}
		
		/// <summary>
		/// 72057594037927936 doubles the 36028797018963968 used for RuinVisualComponent.
		/// </summary>
		public (int, ulong) BitmaskTradeComponent => (1, 72057594037927936ul);
		
		
				
		//POIInteractableComponent
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref POIInteractableComponent GetPOIInteractableComponent(int entity) {
			// Unchecked ref access to POIInteractableComponent, which is a separate pool from
			// POIComponent and MovingPOIInteractableComponent.
			return ref pPOIInteractableComponent.Get(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref POIInteractableComponent GetOrAddPOIInteractableComponent(int entity)
		{
			// Has-then-Add pattern; returns the existing POIInteractableComponent when present
			// instead of adding another.
			var p = pPOIInteractableComponent;
			if( p.Has( entity ) )
				return ref p.Get( entity );

			return ref p.Add( entity );
		}
		
		public bool HasPOIInteractableComponent(int packedEntity, out POIInteractableComponent result) {
			var entity = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZInterWorld>( packedEntity );
			if ( entity.HasPOIInteractableComponent( packedEntity ) )
			{
				result = entity.GetPOIInteractableComponent( packedEntity );
				return true;
			}
			// On absence, result is default POIInteractableComponent and false is returned.
			result = default;
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool HasPOIInteractableComponent(int entity) {
			return pPOIInteractableComponent.Has(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref POIInteractableComponent AddPOIInteractableComponent(int entity)
		{
			return ref pPOIInteractableComponent.Add(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelPOIInteractableComponent(int entity) {
			pPOIInteractableComponent.Del(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelPOIInteractableComponentIfPresent(int entity)
		{
			var p = pPOIInteractableComponent;
			if( p.Has( entity ) )
				p.Del( entity );
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyPOIInteractableComponent(int entity) {
			// Marks with (1, 144115188075855872), repeated in
			// GetBitmaskInfoPOIInteractableComponent and the property below.
			em._MarkComponentDirty(entity, 1, 144115188075855872ul, this);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoPOIInteractableComponent()
		{
			return (1, 144115188075855872ul);
		}
		
		/// <summary>
		/// 144115188075855872 is twice the 72057594037927936 used for TradeComponent.
		/// </summary>
		public (int, ulong) BitmaskPOIInteractableComponent => (1, 144115188075855872ul);
		
		
				
		//TradingPostComponent
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref TradingPostComponent GetTradingPostComponent(int entity) {
			// Ref into pool storage for TradingPostComponent; presence must already be known.
			return ref pTradingPostComponent.Get(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref TradingPostComponent GetOrAddTradingPostComponent(int entity)
		{
			var p = pTradingPostComponent;
			if( p.Has( entity ) )
				return ref p.Get( entity );

			return ref p.Add( entity );
		}
		
		/// <summary>
		/// Looks the id up on the world resolved from packedEntity, not on this instance's pool
		/// field.
		/// </summary>
		public bool HasTradingPostComponent(int packedEntity, out TradingPostComponent result) {
			var entity = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZInterWorld>( packedEntity );
			if ( entity.HasTradingPostComponent( packedEntity ) )
			{
				result = entity.GetTradingPostComponent( packedEntity );
				return true;
			}
			result = default;
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool HasTradingPostComponent(int entity) {
			return pTradingPostComponent.Has(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref TradingPostComponent AddTradingPostComponent(int entity)
		{
			return ref pTradingPostComponent.Add(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelTradingPostComponent(int entity) {
			pTradingPostComponent.Del(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelTradingPostComponentIfPresent(int entity)
		{
			// Guarded removal for TradingPostComponent; does nothing when it is absent.
			var p = pTradingPostComponent;
			if( p.Has( entity ) )
				p.Del( entity );
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyTradingPostComponent(int entity) {
			// Passes (1, 288230376151711744) to em._MarkComponentDirty.
			em._MarkComponentDirty(entity, 1, 288230376151711744ul, this);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoTradingPostComponent()
		{
			return (1, 288230376151711744ul);
		}
		
		/// <summary>
		/// 288230376151711744 doubles the 144115188075855872 used for POIInteractableComponent.
		/// </summary>
		public (int, ulong) BitmaskTradingPostComponent => (1, 288230376151711744ul);
		
		
				
		//TradeRouteComponent
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref TradeRouteComponent GetTradeRouteComponent(int entity) {
			// Ref access to TradeRouteComponent; writes through it update the stored value.
			return ref pTradeRouteComponent.Get(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref TradeRouteComponent GetOrAddTradeRouteComponent(int entity)
		{
			var p = pTradeRouteComponent;
			if( p.Has( entity ) )
				return ref p.Get( entity );

			return ref p.Add( entity );
		}
		
		/// <summary>
		/// result is meaningful only when this returns true; otherwise it is default
		/// TradeRouteComponent.
		/// </summary>
		public bool HasTradeRouteComponent(int packedEntity, out TradeRouteComponent result) {
			var entity = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZInterWorld>( packedEntity );
			if ( entity.HasTradeRouteComponent( packedEntity ) )
			{
				result = entity.GetTradeRouteComponent( packedEntity );
				return true;
			}
			result = default;
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool HasTradeRouteComponent(int entity) {
			return pTradeRouteComponent.Has(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref TradeRouteComponent AddTradeRouteComponent(int entity)
		{
			return ref pTradeRouteComponent.Add(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelTradeRouteComponent(int entity) {
			pTradeRouteComponent.Del(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelTradeRouteComponentIfPresent(int entity)
		{
			// Has check first, so Del is skipped for an entity without TradeRouteComponent.
			var p = pTradeRouteComponent;
			if( p.Has( entity ) )
				p.Del( entity );
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyTradeRouteComponent(int entity) {
			// Marks with (1, 576460752303423488), the same pair returned by
			// GetBitmaskInfoTradeRouteComponent.
			em._MarkComponentDirty(entity, 1, 576460752303423488ul, this);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoTradeRouteComponent()
		{
			return (1, 576460752303423488ul);
		}
		
		/// <summary>
		/// 576460752303423488 is twice the 288230376151711744 used for TradingPostComponent.
		/// </summary>
		public (int, ulong) BitmaskTradeRouteComponent => (1, 576460752303423488ul);
		
		
				
		//WeaponComponent
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref WeaponComponent GetWeaponComponent(int entity) {
			// Unchecked ref access to WeaponComponent.
			return ref pWeaponComponent.Get(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref WeaponComponent GetOrAddWeaponComponent(int entity)
		{
			// Shared local pool reference; Add runs only when Has reports the entity lacks
			// WeaponComponent.
			var p = pWeaponComponent;
			if( p.Has( entity ) )
				return ref p.Get( entity );

			return ref p.Add( entity );
		}
		
		public bool HasWeaponComponent(int packedEntity, out WeaponComponent result) {
			var entity = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZInterWorld>( packedEntity );
			if ( entity.HasWeaponComponent( packedEntity ) )
			{
				result = entity.GetWeaponComponent( packedEntity );
				return true;
			}
			// Absent case: default WeaponComponent is assigned and false is returned.
			result = default;
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool HasWeaponComponent(int entity) {
			return pWeaponComponent.Has(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref WeaponComponent AddWeaponComponent(int entity)
		{
			return ref pWeaponComponent.Add(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelWeaponComponent(int entity) {
			pWeaponComponent.Del(entity);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void DelWeaponComponentIfPresent(int entity)
		{
			var p = pWeaponComponent;
			if( p.Has( entity ) )
				p.Del( entity );
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyWeaponComponent(int entity) {
			// Passes (1, 1152921504606846976) and this world to em._MarkComponentDirty.
			em._MarkComponentDirty(entity, 1, 1152921504606846976ul, this);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoWeaponComponent()
		{
			return (1, 1152921504606846976ul);
		}
		
		/// <summary>
		/// 1152921504606846976 is twice the 576460752303423488 used for TradeRouteComponent,
		/// continuing the one-bit-per-component sequence.
		/// </summary>
		public (int, ulong) BitmaskWeaponComponent => (1, 1152921504606846976ul);
		
		
				
		//HealthComponent
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref HealthComponent GetHealthComponent(int entity) {
			// Ref into pool storage for HealthComponent; valid only when the entity already has
			// one.
			return ref pHealthComponent.Get(entity);
		}
		
		/// <summary>
		/// As in the other groups, Add runs only when Has is false, so an existing HealthComponent
		/// is returned rather than added again.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public ref HealthComponent GetOrAddHealthComponent(int entity)
		{
			var p = pHealthComponent;
			if( p.Has( entity ) )
				return ref p.Get( entity );

			return ref p.Add( entity );
		}
		
	}
}

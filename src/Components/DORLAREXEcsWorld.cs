/*
 * Exposes static accessors that take only a packed entity int, look up the owning EZEcsWorld
 * through EcsWorld.GetPackedWorld<EZEcsWorld>, and forward the call to that world's method of the
 * same name. Each component type gets the same eight operations: a ref getter, a ref get-or-add, a
 * presence test, a presence test with an out value, a ref add, two removals and an inlined
 * MarkDirty call. A tag block and an entity-data getter close the class. All storage, checks and
 * failure handling happen in the world the call reaches, not here. Every call looks up the world
 * again from the packed value, and the out overloads of the Has methods are the only members that
 * reuse one lookup for two world calls.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using Leopotam.EcsLite;
using Components;

namespace Components {
    /// <summary>
    /// The class is not declared static, but it has no fields or instance members, so creating an
    /// instance gains nothing and members are called through the type name.
    /// </summary>
    public class DORLAREXEcsWorld
	{

        // TransformComponent
		
		public static ref TransformComponent GetTransformComponent(int packedEntity)
		{
			// Returns a ref straight into the world's TransformComponent storage, so assigning
			// fields through it changes the stored data without a separate write-back step.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTransformComponent(packedEntity);
		}
		
		/// <summary>
		/// Use this instead of AddTransformComponent when the entity may already carry the
		/// component; either way the caller receives a ref to a live slot.
		/// </summary>
		public static ref TransformComponent GetOrAddTransformComponent(int packedEntity)
		{
			// The choice between reading an existing slot and creating one is made by the world's
			// GetOrAddTransformComponent, not here.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddTransformComponent(packedEntity);

		}

		public static bool HasTransformComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasTransformComponent(packedEntity);
		}

		/// <summary>
		/// Combines the presence test and the read; the bool says whether result holds real data.
		/// </summary>
		public static bool HasTransformComponent(int packedEntity, out TransformComponent result)
		{
			// The world is looked up once and kept in w, so the check and the read share it
			// instead of resolving the packed entity twice.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasTransformComponent(packedEntity)) {
				// The ref returned by the getter is read into result; if TransformComponent is a
				// struct this is a copy, and later edits to result never reach storage.
				result = w.GetTransformComponent(packedEntity);
				return true;
			}
			// C# requires the out parameter to be assigned on every path, so on a miss it gets the
			// type's default, and callers must test the returned bool before using result.
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the newly added slot so the caller can fill it in right after creating
		/// it.
		/// </summary>
		public static ref TransformComponent AddTransformComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddTransformComponent(packedEntity);
		}

		public static void DelTransformComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTransformComponent(packedEntity);
		}

		/// <summary>
		/// Use this variant where the component may be absent; both removal methods leave all
		/// handling of a missing component to the world.
		/// </summary>
		public static void DelTransformComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTransformComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// AggressiveInlining asks the JIT to inline this wrapper, so the call site can perform the
		/// world lookup and the forward directly.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTransformComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyTransformComponent(packedEntity);
		}
		// RenderComponent
		
		public static ref RenderComponent GetRenderComponent(int packedEntity)
		{
			// Like the other getters, this looks up the world from the packed value on every call;
			// store the returned ref in a ref local if several fields are edited.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetRenderComponent(packedEntity);
		}
		
		/// <summary>
		/// Either outcome of the world's GetOrAddRenderComponent yields a writable ref, so callers
		/// need no prior HasRenderComponent check.
		/// </summary>
		public static ref RenderComponent GetOrAddRenderComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddRenderComponent(packedEntity);

		}

		/// <summary>
		/// Only the presence flag comes back; no component data is read.
		/// </summary>
		public static bool HasRenderComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasRenderComponent(packedEntity);
		}

		public static bool HasRenderComponent(int packedEntity, out RenderComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// The read below runs only when the world reports the component present, so this
			// method never calls GetRenderComponent for a missing one.
			if (w.HasRenderComponent(packedEntity)) {
				result = w.GetRenderComponent(packedEntity);
				return true;
			}
			// On a miss result is set to default: all fields zeroed for a struct, null for a
			// class.
			result = default;
			return false;
		}
		/// <summary>
		/// Whether adding RenderComponent to an entity that already has it is allowed is decided
		/// inside the world's AddRenderComponent.
		/// </summary>
		public static ref RenderComponent AddRenderComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddRenderComponent(packedEntity);
		}

		public static void DelRenderComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelRenderComponent(packedEntity);
		}

		public static void DelRenderComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelRenderComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// Inlining this thin forwarder can remove one call frame; what marking dirty does is
		/// defined by the world.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyRenderComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyRenderComponent(packedEntity);
		}
		// DirtyComponent
		
		public static ref DirtyComponent GetDirtyComponent(int packedEntity)
		{
			// Returns the stored DirtyComponent by ref; the world is found from the packed entity
			// alone, so no world reference is passed in.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetDirtyComponent(packedEntity);
		}
		
		/// <summary>
		/// A single call that leaves the entity holding DirtyComponent and returns a ref to it.
		/// </summary>
		public static ref DirtyComponent GetOrAddDirtyComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddDirtyComponent(packedEntity);

		}

		public static bool HasDirtyComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasDirtyComponent(packedEntity);
		}

		/// <summary>
		/// Returns DirtyComponent together with a presence flag; result is a snapshot when the
		/// component is a struct.
		/// </summary>
		public static bool HasDirtyComponent(int packedEntity, out DirtyComponent result)
		{
			// One world lookup serves both the check and the read below.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasDirtyComponent(packedEntity)) {
				result = w.GetDirtyComponent(packedEntity);
				return true;
			}
			// Default fills the out parameter when the check fails, so its content means nothing
			// on a false return.
			result = default;
			return false;
		}
		public static ref DirtyComponent AddDirtyComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddDirtyComponent(packedEntity);
		}

		public static void DelDirtyComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelDirtyComponent(packedEntity);
		}

		/// <summary>
		/// Use where DirtyComponent may be missing; how a missing component is handled lives in the
		/// world's DelDirtyComponentIfPresent.
		/// </summary>
		public static void DelDirtyComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelDirtyComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// The name MarkDirtyDirtyComponent follows the same MarkDirty-plus-component-name pattern
		/// as every other group here and forwards the same way.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyDirtyComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyDirtyComponent(packedEntity);
		}
		// DataWatchComponent
		
		public static ref DataWatchComponent GetDataWatchComponent(int packedEntity)
		{
			// Returns a ref into the world's DataWatchComponent storage, so field writes through
			// it change the stored component in place.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetDataWatchComponent(packedEntity);
		}
		
		/// <summary>
		/// One call that ends with DataWatchComponent on the entity and a writable ref to it,
		/// whether or not it was there before.
		/// </summary>
		public static ref DataWatchComponent GetOrAddDataWatchComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddDataWatchComponent(packedEntity);

		}

		public static bool HasDataWatchComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasDataWatchComponent(packedEntity);
		}

		public static bool HasDataWatchComponent(int packedEntity, out DataWatchComponent result)
		{
			// The world is resolved once into w and shared by the check and the read, where
			// separate HasDataWatchComponent and GetDataWatchComponent calls would resolve it
			// twice.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasDataWatchComponent(packedEntity)) {
				result = w.GetDataWatchComponent(packedEntity);
				return true;
			}
			// C# requires the out parameter to be assigned on every path, so a miss leaves result
			// at default: zeroed fields for a struct, null for a class.
			result = default;
			return false;
		}
		public static ref DataWatchComponent AddDataWatchComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddDataWatchComponent(packedEntity);
		}

		public static void DelDataWatchComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelDataWatchComponent(packedEntity);
		}

		public static void DelDataWatchComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelDataWatchComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// AggressiveInlining hints to the JIT that this one-line forward may be inlined into
		/// callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyDataWatchComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyDataWatchComponent(packedEntity);
		}
		// TimerComponent
		
		public static ref TimerComponent GetTimerComponent(int packedEntity)
		{
			// Looks up the owning world from the packed entity on every call, then returns that
			// world's ref to TimerComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTimerComponent(packedEntity);
		}
		
		public static ref TimerComponent GetOrAddTimerComponent(int packedEntity)
		{
			// Whether an existing TimerComponent is reused or a new one is created is settled
			// inside the world's GetOrAddTimerComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddTimerComponent(packedEntity);

		}

		public static bool HasTimerComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasTimerComponent(packedEntity);
		}

		/// <summary>
		/// Answers presence and returns TimerComponent in one call; suits read-only use, since
		/// result is detached from storage when TimerComponent is a struct.
		/// </summary>
		public static bool HasTimerComponent(int packedEntity, out TimerComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasTimerComponent(packedEntity)) {
				// Reached only after the check succeeds; if TimerComponent is a struct this
				// assignment copies it, so later edits to result are not stored.
				result = w.GetTimerComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the freshly added TimerComponent so its fields can be filled straight
		/// after creation.
		/// </summary>
		public static ref TimerComponent AddTimerComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddTimerComponent(packedEntity);
		}

		public static void DelTimerComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTimerComponent(packedEntity);
		}

		public static void DelTimerComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTimerComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTimerComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyTimerComponent(packedEntity);
		}
		// VisualsComponent
		
		public static ref VisualsComponent GetVisualsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetVisualsComponent(packedEntity);
		}
		
		/// <summary>
		/// Suits code that must leave VisualsComponent on the entity without first calling
		/// HasVisualsComponent; the returned ref is writable either way.
		/// </summary>
		public static ref VisualsComponent GetOrAddVisualsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddVisualsComponent(packedEntity);

		}

		/// <summary>
		/// Returns only the presence flag; no VisualsComponent data is read or copied.
		/// </summary>
		public static bool HasVisualsComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasVisualsComponent(packedEntity);
		}

		public static bool HasVisualsComponent(int packedEntity, out VisualsComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// GetVisualsComponent is reached only when this check passes, so this method never
			// reads the component from an entity that lacks it.
			if (w.HasVisualsComponent(packedEntity)) {
				result = w.GetVisualsComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref VisualsComponent AddVisualsComponent(int packedEntity)
		{
			// Pure forward with no presence check, so any rule about adding VisualsComponent twice
			// lives in the world's AddVisualsComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddVisualsComponent(packedEntity);
		}

		public static void DelVisualsComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelVisualsComponent(packedEntity);
		}

		public static void DelVisualsComponentIfPresent(int packedEntity)
		{
			// Forwards to the world's DelVisualsComponentIfPresent, which callers use in place of
			// a HasVisualsComponent check followed by DelVisualsComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelVisualsComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyVisualsComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyVisualsComponent(packedEntity);
		}
		// EntityGroupComponent
		
		public static ref EntityGroupComponent GetEntityGroupComponent(int packedEntity)
		{
			// Returns the world's ref to EntityGroupComponent; the packed entity alone is enough
			// to find the world, so callers pass no world.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetEntityGroupComponent(packedEntity);
		}
		
		public static ref EntityGroupComponent GetOrAddEntityGroupComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddEntityGroupComponent(packedEntity);

		}

		public static bool HasEntityGroupComponent(int packedEntity)
		{
			// Forwards the presence test; the world lookup is the only extra work this wrapper
			// does.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasEntityGroupComponent(packedEntity);
		}

		public static bool HasEntityGroupComponent(int packedEntity, out EntityGroupComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasEntityGroupComponent(packedEntity)) {
				result = w.GetEntityGroupComponent(packedEntity);
				// true tells the caller that result holds the entity's EntityGroupComponent as it
				// was at the moment of the read.
				return true;
			}
			result = default;
			return false;
		}
		public static ref EntityGroupComponent AddEntityGroupComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddEntityGroupComponent(packedEntity);
		}

		/// <summary>
		/// Removal goes straight to the world's DelEntityGroupComponent; what happens when the
		/// entity lacks the component is decided there.
		/// </summary>
		public static void DelEntityGroupComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityGroupComponent(packedEntity);
		}

		public static void DelEntityGroupComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityGroupComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityGroupComponent(int packedEntity)
		{
			// Forwards the dirty mark for EntityGroupComponent; what marking does is defined by
			// the world's MarkDirtyEntityGroupComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyEntityGroupComponent(packedEntity);
		}
		// TimerSetFlagAfterFinishComponent
		
		public static ref TimerSetFlagAfterFinishComponent GetTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			// Gives direct ref access to the entity's TimerSetFlagAfterFinishComponent; no copy is
			// made on the way out, unlike the out overload of the Has method.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTimerSetFlagAfterFinishComponent(packedEntity);
		}
		
		/// <summary>
		/// Saves a Has check before adding: the world's GetOrAddTimerSetFlagAfterFinishComponent
		/// decides whether to reuse or create the component.
		/// </summary>
		public static ref TimerSetFlagAfterFinishComponent GetOrAddTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddTimerSetFlagAfterFinishComponent(packedEntity);

		}

		public static bool HasTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasTimerSetFlagAfterFinishComponent(packedEntity);
		}

		public static bool HasTimerSetFlagAfterFinishComponent(int packedEntity, out TimerSetFlagAfterFinishComponent result)
		{
			// Keeping the resolved world in w means the packed entity is mapped to its world only
			// once for this whole method.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasTimerSetFlagAfterFinishComponent(packedEntity)) {
				result = w.GetTimerSetFlagAfterFinishComponent(packedEntity);
				return true;
			}
			// result is set to default here; its content carries no meaning, and only the false
			// return says the component is absent.
			result = default;
			return false;
		}
		public static ref TimerSetFlagAfterFinishComponent AddTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddTimerSetFlagAfterFinishComponent(packedEntity);
		}

		public static void DelTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTimerSetFlagAfterFinishComponent(packedEntity);
		}

		public static void DelTimerSetFlagAfterFinishComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTimerSetFlagAfterFinishComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// Marked for aggressive inlining; the wrapper adds only the world lookup, so inlining can
		/// drop the extra call frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyTimerSetFlagAfterFinishComponent(packedEntity);
		}
		// DeBuffComponent
		
		public static ref DeBuffComponent GetDeBuffComponent(int packedEntity)
		{
			// Holding the result in a ref local lets a caller edit several DeBuffComponent fields
			// while paying for the world lookup once.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetDeBuffComponent(packedEntity);
		}
		
		public static ref DeBuffComponent GetOrAddDeBuffComponent(int packedEntity)
		{
			// Returns by ref whatever slot the world's GetOrAddDeBuffComponent settles on,
			// existing or new.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddDeBuffComponent(packedEntity);

		}

		public static bool HasDeBuffComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasDeBuffComponent(packedEntity);
		}

		/// <summary>
		/// Prefer this to HasDeBuffComponent followed by GetDeBuffComponent when a copy is enough,
		/// as it resolves the world once instead of twice.
		/// </summary>
		public static bool HasDeBuffComponent(int packedEntity, out DeBuffComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasDeBuffComponent(packedEntity)) {
				// The ref from GetDeBuffComponent is read into result here; to change the stored
				// component, write through that getter's ref instead.
				result = w.GetDeBuffComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// What happens when DeBuffComponent already exists is up to the world's
		/// AddDeBuffComponent; this wrapper only passes the entity on.
		/// </summary>
		public static ref DeBuffComponent AddDeBuffComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddDeBuffComponent(packedEntity);
		}

		public static void DelDeBuffComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelDeBuffComponent(packedEntity);
		}

		public static void DelDeBuffComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelDeBuffComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyDeBuffComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyDeBuffComponent(packedEntity);
		}
		// TransformChangedComponent
		
		public static ref TransformChangedComponent GetTransformChangedComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTransformChangedComponent(packedEntity);
		}
		
		/// <summary>
		/// Use this where TransformChangedComponent may or may not exist yet; a separate Has check
		/// plus Add would resolve the world twice.
		/// </summary>
		public static ref TransformChangedComponent GetOrAddTransformChangedComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddTransformChangedComponent(packedEntity);

		}

		/// <summary>
		/// Use when only the flag matters; the out overload below also reads the component through
		/// GetTransformChangedComponent.
		/// </summary>
		public static bool HasTransformChangedComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasTransformChangedComponent(packedEntity);
		}

		public static bool HasTransformChangedComponent(int packedEntity, out TransformChangedComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// Checking first keeps the read below from running for an entity without
			// TransformChangedComponent.
			if (w.HasTransformChangedComponent(packedEntity)) {
				result = w.GetTransformChangedComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref TransformChangedComponent AddTransformChangedComponent(int packedEntity)
		{
			// The world's AddTransformChangedComponent returns the slot by ref and this method
			// passes that ref through unchanged.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddTransformChangedComponent(packedEntity);
		}

		public static void DelTransformChangedComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTransformChangedComponent(packedEntity);
		}

		public static void DelTransformChangedComponentIfPresent(int packedEntity)
		{
			// Both removal wrappers forward without checks; the difference between them lies in
			// the world methods they call.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTransformChangedComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTransformChangedComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyTransformChangedComponent(packedEntity);
		}
		// ColliderComponent
		
		public static ref ColliderComponent GetColliderComponent(int packedEntity)
		{
			// Writes through this ref change the stored ColliderComponent directly; the world is
			// looked up afresh on each call.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetColliderComponent(packedEntity);
		}
		
		public static ref ColliderComponent GetOrAddColliderComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddColliderComponent(packedEntity);

		}

		public static bool HasColliderComponent(int packedEntity)
		{
			// Only a bool comes back, so this is the overload to use when the ColliderComponent
			// data is not needed.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasColliderComponent(packedEntity);
		}

		public static bool HasColliderComponent(int packedEntity, out ColliderComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasColliderComponent(packedEntity)) {
				result = w.GetColliderComponent(packedEntity);
				// Reached only when ColliderComponent was present and has been read into result.
				return true;
			}
			result = default;
			return false;
		}
		public static ref ColliderComponent AddColliderComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddColliderComponent(packedEntity);
		}

		/// <summary>
		/// Where ColliderComponent may be missing, DelColliderComponentIfPresent below is the
		/// variant named for that case.
		/// </summary>
		public static void DelColliderComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelColliderComponent(packedEntity);
		}

		public static void DelColliderComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelColliderComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyColliderComponent(int packedEntity)
		{
			// Inlined at call sites when the JIT honours the hint, leaving just the world lookup
			// and the forward.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyColliderComponent(packedEntity);
		}
		// IterationsComponent
		
		public static ref IterationsComponent GetIterationsComponent(int packedEntity)
		{
			// Returns a ref into the world's IterationsComponent storage, so field writes through
			// it change the stored component in place.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetIterationsComponent(packedEntity);
		}
		
		/// <summary>
		/// One call that ends with IterationsComponent on the entity and a writable ref to it,
		/// whether or not it was there before.
		/// </summary>
		public static ref IterationsComponent GetOrAddIterationsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddIterationsComponent(packedEntity);

		}

		public static bool HasIterationsComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasIterationsComponent(packedEntity);
		}

		public static bool HasIterationsComponent(int packedEntity, out IterationsComponent result)
		{
			// The world is resolved once into w and shared by the check and the read, where
			// separate Has and Get calls would resolve it twice.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasIterationsComponent(packedEntity)) {
				result = w.GetIterationsComponent(packedEntity);
				return true;
			}
			// C# requires the out parameter to be assigned on every path, so a miss leaves result
			// at default: zeroed fields for a struct, null for a class.
			result = default;
			return false;
		}
		public static ref IterationsComponent AddIterationsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddIterationsComponent(packedEntity);
		}

		public static void DelIterationsComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelIterationsComponent(packedEntity);
		}

		public static void DelIterationsComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelIterationsComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// AggressiveInlining hints to the JIT that this one-line forward may be inlined into
		/// callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyIterationsComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyIterationsComponent(packedEntity);
		}
		// EntityDefinitionComponent
		
		public static ref EntityDefinitionComponent GetEntityDefinitionComponent(int packedEntity)
		{
			// Looks up the owning world from the packed entity on every call, then returns that
			// world's ref to EntityDefinitionComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetEntityDefinitionComponent(packedEntity);
		}
		
		public static ref EntityDefinitionComponent GetOrAddEntityDefinitionComponent(int packedEntity)
		{
			// Whether an existing EntityDefinitionComponent is reused or a new one is created is
			// settled inside the world's GetOrAddEntityDefinitionComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddEntityDefinitionComponent(packedEntity);

		}

		public static bool HasEntityDefinitionComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasEntityDefinitionComponent(packedEntity);
		}

		/// <summary>
		/// Answers presence and returns EntityDefinitionComponent in one call; suits read-only use,
		/// since result is detached from storage when the component is a struct.
		/// </summary>
		public static bool HasEntityDefinitionComponent(int packedEntity, out EntityDefinitionComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasEntityDefinitionComponent(packedEntity)) {
				// Reached only after the check succeeds; if the component is a struct this
				// assignment copies it, so later edits to result are not stored.
				result = w.GetEntityDefinitionComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the freshly added EntityDefinitionComponent so its fields can be filled
		/// straight after creation.
		/// </summary>
		public static ref EntityDefinitionComponent AddEntityDefinitionComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddEntityDefinitionComponent(packedEntity);
		}

		public static void DelEntityDefinitionComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityDefinitionComponent(packedEntity);
		}

		public static void DelEntityDefinitionComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityDefinitionComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityDefinitionComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyEntityDefinitionComponent(packedEntity);
		}
		// PathComponent
		
		public static ref PathComponent GetPathComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetPathComponent(packedEntity);
		}
		
		/// <summary>
		/// Suits code that must leave PathComponent on the entity without first calling
		/// HasPathComponent; the returned ref is writable either way.
		/// </summary>
		public static ref PathComponent GetOrAddPathComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddPathComponent(packedEntity);

		}

		/// <summary>
		/// Returns only the presence flag; no PathComponent data is read or copied.
		/// </summary>
		public static bool HasPathComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasPathComponent(packedEntity);
		}

		public static bool HasPathComponent(int packedEntity, out PathComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// GetPathComponent is reached only when this check passes, so this method never reads
			// the component from an entity that lacks it.
			if (w.HasPathComponent(packedEntity)) {
				result = w.GetPathComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref PathComponent AddPathComponent(int packedEntity)
		{
			// Pure forward with no presence check, so any rule about adding PathComponent twice
			// lives in the world's AddPathComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddPathComponent(packedEntity);
		}

		public static void DelPathComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelPathComponent(packedEntity);
		}

		public static void DelPathComponentIfPresent(int packedEntity)
		{
			// Forwards to the world's DelPathComponentIfPresent, which callers use in place of a
			// HasPathComponent check followed by DelPathComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelPathComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyPathComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyPathComponent(packedEntity);
		}
		// PathfinderComponent
		
		public static ref PathfinderComponent GetPathfinderComponent(int packedEntity)
		{
			// Returns the world's ref to PathfinderComponent; the packed entity alone is enough to
			// find the world, so callers pass no world.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetPathfinderComponent(packedEntity);
		}
		
		public static ref PathfinderComponent GetOrAddPathfinderComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddPathfinderComponent(packedEntity);

		}

		public static bool HasPathfinderComponent(int packedEntity)
		{
			// Forwards the presence test; the world lookup is the only extra work this wrapper
			// does.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasPathfinderComponent(packedEntity);
		}

		public static bool HasPathfinderComponent(int packedEntity, out PathfinderComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasPathfinderComponent(packedEntity)) {
				result = w.GetPathfinderComponent(packedEntity);
				// true tells the caller that result holds the entity's PathfinderComponent as it
				// was at the moment of the read.
				return true;
			}
			result = default;
			return false;
		}
		public static ref PathfinderComponent AddPathfinderComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddPathfinderComponent(packedEntity);
		}

		/// <summary>
		/// Removal goes straight to the world's DelPathfinderComponent; what happens when the
		/// entity lacks the component is decided there.
		/// </summary>
		public static void DelPathfinderComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelPathfinderComponent(packedEntity);
		}

		public static void DelPathfinderComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelPathfinderComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyPathfinderComponent(int packedEntity)
		{
			// Forwards the dirty mark for PathfinderComponent; what marking does is defined by the
			// world's MarkDirtyPathfinderComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyPathfinderComponent(packedEntity);
		}
		// RequestPathComponent
		
		public static ref RequestPathComponent GetRequestPathComponent(int packedEntity)
		{
			// Gives direct ref access to the entity's RequestPathComponent; no copy is made on the
			// way out, unlike the out overload of HasRequestPathComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetRequestPathComponent(packedEntity);
		}
		
		/// <summary>
		/// Saves a Has check before adding: the world's GetOrAddRequestPathComponent decides
		/// whether to reuse or create the component.
		/// </summary>
		public static ref RequestPathComponent GetOrAddRequestPathComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddRequestPathComponent(packedEntity);

		}

		public static bool HasRequestPathComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasRequestPathComponent(packedEntity);
		}

		public static bool HasRequestPathComponent(int packedEntity, out RequestPathComponent result)
		{
			// Keeping the resolved world in w means the packed entity is mapped to its world only
			// once for this whole method.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasRequestPathComponent(packedEntity)) {
				result = w.GetRequestPathComponent(packedEntity);
				return true;
			}
			// result is set to default here; its content carries no meaning, and only the false
			// return says RequestPathComponent is absent.
			result = default;
			return false;
		}
		public static ref RequestPathComponent AddRequestPathComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddRequestPathComponent(packedEntity);
		}

		public static void DelRequestPathComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelRequestPathComponent(packedEntity);
		}

		public static void DelRequestPathComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelRequestPathComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// Marked for aggressive inlining; the wrapper adds only the world lookup, so inlining can
		/// drop the extra call frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyRequestPathComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyRequestPathComponent(packedEntity);
		}
		// OnPathReadyComponent
		
		public static ref OnPathReadyComponent GetOnPathReadyComponent(int packedEntity)
		{
			// Holding the result in a ref local lets a caller edit several OnPathReadyComponent
			// fields while paying for the world lookup once.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOnPathReadyComponent(packedEntity);
		}
		
		public static ref OnPathReadyComponent GetOrAddOnPathReadyComponent(int packedEntity)
		{
			// Returns by ref whatever slot the world's GetOrAddOnPathReadyComponent settles on,
			// existing or new.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddOnPathReadyComponent(packedEntity);

		}

		public static bool HasOnPathReadyComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasOnPathReadyComponent(packedEntity);
		}

		/// <summary>
		/// Prefer this to HasOnPathReadyComponent followed by GetOnPathReadyComponent when a copy
		/// is enough, as it resolves the world once instead of twice.
		/// </summary>
		public static bool HasOnPathReadyComponent(int packedEntity, out OnPathReadyComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasOnPathReadyComponent(packedEntity)) {
				// The ref from GetOnPathReadyComponent is read into result here; to change the
				// stored component, write through that getter's ref instead.
				result = w.GetOnPathReadyComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// What happens when OnPathReadyComponent already exists is up to the world's
		/// AddOnPathReadyComponent; this wrapper only passes the entity on.
		/// </summary>
		public static ref OnPathReadyComponent AddOnPathReadyComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddOnPathReadyComponent(packedEntity);
		}

		public static void DelOnPathReadyComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelOnPathReadyComponent(packedEntity);
		}

		public static void DelOnPathReadyComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelOnPathReadyComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyOnPathReadyComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyOnPathReadyComponent(packedEntity);
		}
		// CoarseGridComponent
		
		public static ref CoarseGridComponent GetCoarseGridComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetCoarseGridComponent(packedEntity);
		}
		
		/// <summary>
		/// Use this where CoarseGridComponent may or may not exist yet; a separate Has check plus
		/// Add would resolve the world twice.
		/// </summary>
		public static ref CoarseGridComponent GetOrAddCoarseGridComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddCoarseGridComponent(packedEntity);

		}

		/// <summary>
		/// Use when only the flag matters; the out overload below also reads the component through
		/// GetCoarseGridComponent.
		/// </summary>
		public static bool HasCoarseGridComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasCoarseGridComponent(packedEntity);
		}

		public static bool HasCoarseGridComponent(int packedEntity, out CoarseGridComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// Checking first keeps the read below from running for an entity without
			// CoarseGridComponent.
			if (w.HasCoarseGridComponent(packedEntity)) {
				result = w.GetCoarseGridComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref CoarseGridComponent AddCoarseGridComponent(int packedEntity)
		{
			// The world's AddCoarseGridComponent returns the slot by ref and this method passes
			// that ref through unchanged.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddCoarseGridComponent(packedEntity);
		}

		public static void DelCoarseGridComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelCoarseGridComponent(packedEntity);
		}

		public static void DelCoarseGridComponentIfPresent(int packedEntity)
		{
			// Both removal wrappers forward without checks; the difference between them lies in
			// the world methods they call.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelCoarseGridComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyCoarseGridComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyCoarseGridComponent(packedEntity);
		}
		// StopPathfinderComponent
		
		public static ref StopPathfinderComponent GetStopPathfinderComponent(int packedEntity)
		{
			// Writes through this ref change the stored StopPathfinderComponent directly; the
			// world is looked up afresh on each call.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetStopPathfinderComponent(packedEntity);
		}
		
		public static ref StopPathfinderComponent GetOrAddStopPathfinderComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddStopPathfinderComponent(packedEntity);

		}

		public static bool HasStopPathfinderComponent(int packedEntity)
		{
			// Only a bool comes back, so this is the overload to use when the
			// StopPathfinderComponent data is not needed.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasStopPathfinderComponent(packedEntity);
		}

		public static bool HasStopPathfinderComponent(int packedEntity, out StopPathfinderComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasStopPathfinderComponent(packedEntity)) {
				result = w.GetStopPathfinderComponent(packedEntity);
				// Reached only when StopPathfinderComponent was present and has been read into
				// result.
				return true;
			}
			result = default;
			return false;
		}
		public static ref StopPathfinderComponent AddStopPathfinderComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddStopPathfinderComponent(packedEntity);
		}

		/// <summary>
		/// Where StopPathfinderComponent may be missing, DelStopPathfinderComponentIfPresent below
		/// is the variant named for that case.
		/// </summary>
		public static void DelStopPathfinderComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelStopPathfinderComponent(packedEntity);
		}

		public static void DelStopPathfinderComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelStopPathfinderComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyStopPathfinderComponent(int packedEntity)
		{
			// Inlined at call sites when the JIT honours the hint, leaving just the world lookup
			// and the forward.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyStopPathfinderComponent(packedEntity);
		}
		// PatrolComponent
		
		public static ref PatrolComponent GetPatrolComponent(int packedEntity)
		{
			// Returns a ref into the world's PatrolComponent storage, so field writes through it
			// change the stored component in place.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetPatrolComponent(packedEntity);
		}
		
		/// <summary>
		/// One call that ends with PatrolComponent on the entity and a writable ref to it, whether
		/// or not it was there before.
		/// </summary>
		public static ref PatrolComponent GetOrAddPatrolComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddPatrolComponent(packedEntity);

		}

		public static bool HasPatrolComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasPatrolComponent(packedEntity);
		}

		public static bool HasPatrolComponent(int packedEntity, out PatrolComponent result)
		{
			// The world is resolved once into w and shared by the check and the read, where
			// separate HasPatrolComponent and GetPatrolComponent calls would resolve it twice.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasPatrolComponent(packedEntity)) {
				result = w.GetPatrolComponent(packedEntity);
				return true;
			}
			// C# requires the out parameter to be assigned on every path, so a miss leaves result
			// at default: zeroed fields for a struct, null for a class.
			result = default;
			return false;
		}
		public static ref PatrolComponent AddPatrolComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddPatrolComponent(packedEntity);
		}

		public static void DelPatrolComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelPatrolComponent(packedEntity);
		}

		public static void DelPatrolComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelPatrolComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// AggressiveInlining hints to the JIT that this one-line forward may be inlined into
		/// callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyPatrolComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyPatrolComponent(packedEntity);
		}
		// EntityInfoComponent
		
		public static ref EntityInfoComponent GetEntityInfoComponent(int packedEntity)
		{
			// Looks up the owning world from the packed entity on every call, then returns that
			// world's ref to EntityInfoComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetEntityInfoComponent(packedEntity);
		}
		
		public static ref EntityInfoComponent GetOrAddEntityInfoComponent(int packedEntity)
		{
			// Whether an existing EntityInfoComponent is reused or a new one is created is settled
			// inside the world's GetOrAddEntityInfoComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddEntityInfoComponent(packedEntity);

		}

		public static bool HasEntityInfoComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasEntityInfoComponent(packedEntity);
		}

		/// <summary>
		/// Answers presence and returns EntityInfoComponent in one call; suits read-only use, since
		/// result is detached from storage when the component is a struct.
		/// </summary>
		public static bool HasEntityInfoComponent(int packedEntity, out EntityInfoComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasEntityInfoComponent(packedEntity)) {
				// Reached only after the check succeeds; if the component is a struct this
				// assignment copies it, so later edits to result are not stored.
				result = w.GetEntityInfoComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the freshly added EntityInfoComponent so its fields can be filled
		/// straight after creation.
		/// </summary>
		public static ref EntityInfoComponent AddEntityInfoComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddEntityInfoComponent(packedEntity);
		}

		public static void DelEntityInfoComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityInfoComponent(packedEntity);
		}

		public static void DelEntityInfoComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityInfoComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityInfoComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyEntityInfoComponent(packedEntity);
		}
		// AudioAmbientComponent
		
		public static ref AudioAmbientComponent GetAudioAmbientComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetAudioAmbientComponent(packedEntity);
		}
		
		/// <summary>
		/// Suits code that must leave AudioAmbientComponent on the entity without first calling
		/// HasAudioAmbientComponent; the returned ref is writable either way.
		/// </summary>
		public static ref AudioAmbientComponent GetOrAddAudioAmbientComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddAudioAmbientComponent(packedEntity);

		}

		/// <summary>
		/// Returns only the presence flag; no AudioAmbientComponent data is read or copied.
		/// </summary>
		public static bool HasAudioAmbientComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasAudioAmbientComponent(packedEntity);
		}

		public static bool HasAudioAmbientComponent(int packedEntity, out AudioAmbientComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// GetAudioAmbientComponent is reached only when this check passes, so this method
			// never reads the component from an entity that lacks it.
			if (w.HasAudioAmbientComponent(packedEntity)) {
				result = w.GetAudioAmbientComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref AudioAmbientComponent AddAudioAmbientComponent(int packedEntity)
		{
			// Pure forward with no presence check, so any rule about adding AudioAmbientComponent
			// twice lives in the world's AddAudioAmbientComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddAudioAmbientComponent(packedEntity);
		}

		public static void DelAudioAmbientComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelAudioAmbientComponent(packedEntity);
		}

		public static void DelAudioAmbientComponentIfPresent(int packedEntity)
		{
			// Forwards to the world's DelAudioAmbientComponentIfPresent, which callers use in
			// place of a Has check followed by DelAudioAmbientComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelAudioAmbientComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAudioAmbientComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyAudioAmbientComponent(packedEntity);
		}
		// AudioOnClickComponent
		
		public static ref AudioOnClickComponent GetAudioOnClickComponent(int packedEntity)
		{
			// Returns the world's ref to AudioOnClickComponent; the packed entity alone is enough
			// to find the world, so callers pass no world.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetAudioOnClickComponent(packedEntity);
		}
		
		public static ref AudioOnClickComponent GetOrAddAudioOnClickComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddAudioOnClickComponent(packedEntity);

		}

		public static bool HasAudioOnClickComponent(int packedEntity)
		{
			// Forwards the presence test; the world lookup is the only extra work this wrapper
			// does.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasAudioOnClickComponent(packedEntity);
		}

		public static bool HasAudioOnClickComponent(int packedEntity, out AudioOnClickComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasAudioOnClickComponent(packedEntity)) {
				result = w.GetAudioOnClickComponent(packedEntity);
				// true tells the caller that result holds the entity's AudioOnClickComponent as it
				// was at the moment of the read.
				return true;
			}
			result = default;
			return false;
		}
		public static ref AudioOnClickComponent AddAudioOnClickComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddAudioOnClickComponent(packedEntity);
		}

		/// <summary>
		/// Removal goes straight to the world's DelAudioOnClickComponent; what happens when the
		/// entity lacks the component is decided there.
		/// </summary>
		public static void DelAudioOnClickComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelAudioOnClickComponent(packedEntity);
		}

		public static void DelAudioOnClickComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelAudioOnClickComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAudioOnClickComponent(int packedEntity)
		{
			// Forwards the dirty mark for AudioOnClickComponent; what marking does is defined by
			// the world's MarkDirtyAudioOnClickComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyAudioOnClickComponent(packedEntity);
		}
		// ChildrenComponent
		
		public static ref ChildrenComponent GetChildrenComponent(int packedEntity)
		{
			// Gives direct ref access to the entity's ChildrenComponent; no copy is made on the
			// way out, unlike the out overload of HasChildrenComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetChildrenComponent(packedEntity);
		}
		
		/// <summary>
		/// Saves a Has check before adding: the world's GetOrAddChildrenComponent decides whether
		/// to reuse or create the component.
		/// </summary>
		public static ref ChildrenComponent GetOrAddChildrenComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddChildrenComponent(packedEntity);

		}

		public static bool HasChildrenComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasChildrenComponent(packedEntity);
		}

		public static bool HasChildrenComponent(int packedEntity, out ChildrenComponent result)
		{
			// Keeping the resolved world in w means the packed entity is mapped to its world only
			// once for this whole method.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasChildrenComponent(packedEntity)) {
				result = w.GetChildrenComponent(packedEntity);
				return true;
			}
			// result is set to default here; its content carries no meaning, and only the false
			// return says ChildrenComponent is absent.
			result = default;
			return false;
		}
		public static ref ChildrenComponent AddChildrenComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddChildrenComponent(packedEntity);
		}

		public static void DelChildrenComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelChildrenComponent(packedEntity);
		}

		public static void DelChildrenComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelChildrenComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// Marked for aggressive inlining; the wrapper adds only the world lookup, so inlining can
		/// drop the extra call frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChildrenComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyChildrenComponent(packedEntity);
		}
		// ChangeGroundTypeComponent
		
		public static ref ChangeGroundTypeComponent GetChangeGroundTypeComponent(int packedEntity)
		{
			// Holding the result in a ref local lets a caller edit several
			// ChangeGroundTypeComponent fields while paying for the world lookup once.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetChangeGroundTypeComponent(packedEntity);
		}
		
		public static ref ChangeGroundTypeComponent GetOrAddChangeGroundTypeComponent(int packedEntity)
		{
			// Returns by ref whatever slot the world's GetOrAddChangeGroundTypeComponent settles
			// on, existing or new.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddChangeGroundTypeComponent(packedEntity);

		}

		public static bool HasChangeGroundTypeComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasChangeGroundTypeComponent(packedEntity);
		}

		/// <summary>
		/// Prefer this to the plain Has followed by the getter when a copy is enough, as it
		/// resolves the world once instead of twice.
		/// </summary>
		public static bool HasChangeGroundTypeComponent(int packedEntity, out ChangeGroundTypeComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasChangeGroundTypeComponent(packedEntity)) {
				// The ref from GetChangeGroundTypeComponent is read into result here; to change
				// the stored component, write through that getter's ref instead.
				result = w.GetChangeGroundTypeComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// What happens when ChangeGroundTypeComponent already exists is up to the world's
		/// AddChangeGroundTypeComponent; this wrapper only passes the entity on.
		/// </summary>
		public static ref ChangeGroundTypeComponent AddChangeGroundTypeComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddChangeGroundTypeComponent(packedEntity);
		}

		public static void DelChangeGroundTypeComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelChangeGroundTypeComponent(packedEntity);
		}

		public static void DelChangeGroundTypeComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelChangeGroundTypeComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChangeGroundTypeComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyChangeGroundTypeComponent(packedEntity);
		}
		// HighlightingComponent
		
		public static ref HighlightingComponent GetHighlightingComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetHighlightingComponent(packedEntity);
		}
		
		/// <summary>
		/// Use this where HighlightingComponent may or may not exist yet; a separate Has check plus
		/// Add would resolve the world twice.
		/// </summary>
		public static ref HighlightingComponent GetOrAddHighlightingComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddHighlightingComponent(packedEntity);

		}

		/// <summary>
		/// Use when only the flag matters; the out overload below also reads the component through
		/// GetHighlightingComponent.
		/// </summary>
		public static bool HasHighlightingComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasHighlightingComponent(packedEntity);
		}

		public static bool HasHighlightingComponent(int packedEntity, out HighlightingComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// Checking first keeps the read below from running for an entity without
			// HighlightingComponent.
			if (w.HasHighlightingComponent(packedEntity)) {
				result = w.GetHighlightingComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref HighlightingComponent AddHighlightingComponent(int packedEntity)
		{
			// The world's AddHighlightingComponent returns the slot by ref and this method passes
			// that ref through unchanged.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddHighlightingComponent(packedEntity);
		}

		public static void DelHighlightingComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelHighlightingComponent(packedEntity);
		}

		public static void DelHighlightingComponentIfPresent(int packedEntity)
		{
			// Both removal wrappers forward without checks; the difference between them lies in
			// the world methods they call.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelHighlightingComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyHighlightingComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyHighlightingComponent(packedEntity);
		}
		// ChangedComponent
		
		public static ref ChangedComponent GetChangedComponent(int packedEntity)
		{
			// Writes through this ref change the stored ChangedComponent directly; the world is
			// looked up afresh on each call.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetChangedComponent(packedEntity);
		}
		
		public static ref ChangedComponent GetOrAddChangedComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddChangedComponent(packedEntity);

		}

		public static bool HasChangedComponent(int packedEntity)
		{
			// Only a bool comes back, so this is the overload to use when the ChangedComponent
			// data is not needed.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasChangedComponent(packedEntity);
		}

		public static bool HasChangedComponent(int packedEntity, out ChangedComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasChangedComponent(packedEntity)) {
				result = w.GetChangedComponent(packedEntity);
				// Reached only when ChangedComponent was present and has been read into result.
				return true;
			}
			result = default;
			return false;
		}
		public static ref ChangedComponent AddChangedComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddChangedComponent(packedEntity);
		}

		/// <summary>
		/// Where ChangedComponent may be missing, DelChangedComponentIfPresent below is the variant
		/// named for that case.
		/// </summary>
		public static void DelChangedComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelChangedComponent(packedEntity);
		}

		public static void DelChangedComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelChangedComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChangedComponent(int packedEntity)
		{
			// Inlined at call sites when the JIT honours the hint, leaving just the world lookup
			// and the forward.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyChangedComponent(packedEntity);
		}
		// LockedEntityComponent
		
		public static ref LockedEntityComponent GetLockedEntityComponent(int packedEntity)
		{
			// Returns a ref into the world's LockedEntityComponent storage, so field writes
			// through it change the stored component in place.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetLockedEntityComponent(packedEntity);
		}
		
		/// <summary>
		/// One call that ends with LockedEntityComponent on the entity and a writable ref to it,
		/// whether or not it was there before.
		/// </summary>
		public static ref LockedEntityComponent GetOrAddLockedEntityComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddLockedEntityComponent(packedEntity);

		}

		public static bool HasLockedEntityComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasLockedEntityComponent(packedEntity);
		}

		public static bool HasLockedEntityComponent(int packedEntity, out LockedEntityComponent result)
		{
			// The world is resolved once into w and shared by the check and the read, where
			// separate Has and Get calls would resolve it twice.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasLockedEntityComponent(packedEntity)) {
				result = w.GetLockedEntityComponent(packedEntity);
				return true;
			}
			// C# requires the out parameter to be assigned on every path, so a miss leaves result
			// at default: zeroed fields for a struct, null for a class.
			result = default;
			return false;
		}
		public static ref LockedEntityComponent AddLockedEntityComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddLockedEntityComponent(packedEntity);
		}

		public static void DelLockedEntityComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelLockedEntityComponent(packedEntity);
		}

		public static void DelLockedEntityComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelLockedEntityComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// AggressiveInlining hints to the JIT that this one-line forward may be inlined into
		/// callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyLockedEntityComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyLockedEntityComponent(packedEntity);
		}
		// ChangeAnimationComponent
		
		public static ref ChangeAnimationComponent GetChangeAnimationComponent(int packedEntity)
		{
			// Looks up the owning world from the packed entity on every call, then returns that
			// world's ref to ChangeAnimationComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetChangeAnimationComponent(packedEntity);
		}
		
		public static ref ChangeAnimationComponent GetOrAddChangeAnimationComponent(int packedEntity)
		{
			// Whether an existing ChangeAnimationComponent is reused or a new one is created is
			// settled inside the world's GetOrAddChangeAnimationComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddChangeAnimationComponent(packedEntity);

		}

		public static bool HasChangeAnimationComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasChangeAnimationComponent(packedEntity);
		}

		/// <summary>
		/// Answers presence and returns ChangeAnimationComponent in one call; suits read-only use,
		/// since result is detached from storage when the component is a struct.
		/// </summary>
		public static bool HasChangeAnimationComponent(int packedEntity, out ChangeAnimationComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasChangeAnimationComponent(packedEntity)) {
				// Reached only after the check succeeds; if the component is a struct this
				// assignment copies it, so later edits to result are not stored.
				result = w.GetChangeAnimationComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the freshly added ChangeAnimationComponent so its fields can be filled
		/// straight after creation.
		/// </summary>
		public static ref ChangeAnimationComponent AddChangeAnimationComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddChangeAnimationComponent(packedEntity);
		}

		public static void DelChangeAnimationComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelChangeAnimationComponent(packedEntity);
		}

		public static void DelChangeAnimationComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelChangeAnimationComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChangeAnimationComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyChangeAnimationComponent(packedEntity);
		}
		// AnimationPathfinderComponent
		
		public static ref AnimationPathfinderComponent GetAnimationPathfinderComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetAnimationPathfinderComponent(packedEntity);
		}
		
		/// <summary>
		/// Suits code that must leave AnimationPathfinderComponent on the entity without a prior
		/// Has call; the returned ref is writable either way.
		/// </summary>
		public static ref AnimationPathfinderComponent GetOrAddAnimationPathfinderComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddAnimationPathfinderComponent(packedEntity);

		}

		/// <summary>
		/// Returns only the presence flag; no AnimationPathfinderComponent data is read or copied.
		/// </summary>
		public static bool HasAnimationPathfinderComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasAnimationPathfinderComponent(packedEntity);
		}

		public static bool HasAnimationPathfinderComponent(int packedEntity, out AnimationPathfinderComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// GetAnimationPathfinderComponent is reached only when this check passes, so this
			// method never reads the component from an entity that lacks it.
			if (w.HasAnimationPathfinderComponent(packedEntity)) {
				result = w.GetAnimationPathfinderComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref AnimationPathfinderComponent AddAnimationPathfinderComponent(int packedEntity)
		{
			// Pure forward with no presence check, so any rule about adding
			// AnimationPathfinderComponent twice lives in the world's Add method.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddAnimationPathfinderComponent(packedEntity);
		}

		public static void DelAnimationPathfinderComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelAnimationPathfinderComponent(packedEntity);
		}

		public static void DelAnimationPathfinderComponentIfPresent(int packedEntity)
		{
			// Forwards to the world's DelAnimationPathfinderComponentIfPresent, which callers use
			// in place of a Has check followed by the plain Del.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelAnimationPathfinderComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAnimationPathfinderComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyAnimationPathfinderComponent(packedEntity);
		}
		// UnitRelevantComponent
		
		public static ref UnitRelevantComponent GetUnitRelevantComponent(int packedEntity)
		{
			// Returns the world's ref to UnitRelevantComponent; the packed entity alone is enough
			// to find the world, so callers pass no world.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetUnitRelevantComponent(packedEntity);
		}
		
		public static ref UnitRelevantComponent GetOrAddUnitRelevantComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddUnitRelevantComponent(packedEntity);

		}

		public static bool HasUnitRelevantComponent(int packedEntity)
		{
			// Forwards the presence test; the world lookup is the only extra work this wrapper
			// does.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasUnitRelevantComponent(packedEntity);
		}

		public static bool HasUnitRelevantComponent(int packedEntity, out UnitRelevantComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasUnitRelevantComponent(packedEntity)) {
				result = w.GetUnitRelevantComponent(packedEntity);
				// true tells the caller that result holds the entity's UnitRelevantComponent as it
				// was at the moment of the read.
				return true;
			}
			result = default;
			return false;
		}
		public static ref UnitRelevantComponent AddUnitRelevantComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddUnitRelevantComponent(packedEntity);
		}

		/// <summary>
		/// Removal goes straight to the world's DelUnitRelevantComponent; what happens when the
		/// entity lacks the component is decided there.
		/// </summary>
		public static void DelUnitRelevantComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelUnitRelevantComponent(packedEntity);
		}

		public static void DelUnitRelevantComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelUnitRelevantComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyUnitRelevantComponent(int packedEntity)
		{
			// Forwards the dirty mark for UnitRelevantComponent; what marking does is defined by
			// the world's MarkDirtyUnitRelevantComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyUnitRelevantComponent(packedEntity);
		}
		// ParentComponent
		
		public static ref ParentComponent GetParentComponent(int packedEntity)
		{
			// Gives direct ref access to the entity's ParentComponent; no copy is made on the way
			// out, unlike the out overload of HasParentComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetParentComponent(packedEntity);
		}
		
		/// <summary>
		/// Saves a Has check before adding: the world's GetOrAddParentComponent decides whether to
		/// reuse or create the component.
		/// </summary>
		public static ref ParentComponent GetOrAddParentComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddParentComponent(packedEntity);

		}

		public static bool HasParentComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasParentComponent(packedEntity);
		}

		public static bool HasParentComponent(int packedEntity, out ParentComponent result)
		{
			// Keeping the resolved world in w means the packed entity is mapped to its world only
			// once for this whole method.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasParentComponent(packedEntity)) {
				result = w.GetParentComponent(packedEntity);
				return true;
			}
			// result is set to default here; its content carries no meaning, and only the false
			// return says ParentComponent is absent.
			result = default;
			return false;
		}
		public static ref ParentComponent AddParentComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddParentComponent(packedEntity);
		}

		public static void DelParentComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelParentComponent(packedEntity);
		}

		public static void DelParentComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelParentComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// Marked for aggressive inlining; the wrapper adds only the world lookup, so inlining can
		/// drop the extra call frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyParentComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyParentComponent(packedEntity);
		}
		// NavGraphCutComponent
		
		public static ref NavGraphCutComponent GetNavGraphCutComponent(int packedEntity)
		{
			// Holding the result in a ref local lets a caller edit several NavGraphCutComponent
			// fields while paying for the world lookup once.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetNavGraphCutComponent(packedEntity);
		}
		
		public static ref NavGraphCutComponent GetOrAddNavGraphCutComponent(int packedEntity)
		{
			// Returns by ref whatever slot the world's GetOrAddNavGraphCutComponent settles on,
			// existing or new.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddNavGraphCutComponent(packedEntity);

		}

		public static bool HasNavGraphCutComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasNavGraphCutComponent(packedEntity);
		}

		/// <summary>
		/// Prefer this to HasNavGraphCutComponent followed by GetNavGraphCutComponent when a copy
		/// is enough, as it resolves the world once instead of twice.
		/// </summary>
		public static bool HasNavGraphCutComponent(int packedEntity, out NavGraphCutComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasNavGraphCutComponent(packedEntity)) {
				// The ref from GetNavGraphCutComponent is read into result here; to change the
				// stored component, write through that getter's ref instead.
				result = w.GetNavGraphCutComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// What happens when NavGraphCutComponent already exists is up to the world's
		/// AddNavGraphCutComponent; this wrapper only passes the entity on.
		/// </summary>
		public static ref NavGraphCutComponent AddNavGraphCutComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddNavGraphCutComponent(packedEntity);
		}

		public static void DelNavGraphCutComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelNavGraphCutComponent(packedEntity);
		}

		public static void DelNavGraphCutComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelNavGraphCutComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyNavGraphCutComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyNavGraphCutComponent(packedEntity);
		}
		// LightsComponent
		
		public static ref LightsComponent GetLightsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetLightsComponent(packedEntity);
		}
		
		/// <summary>
		/// Use this where LightsComponent may or may not exist yet; a separate Has check plus Add
		/// would resolve the world twice.
		/// </summary>
		public static ref LightsComponent GetOrAddLightsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddLightsComponent(packedEntity);

		}

		/// <summary>
		/// Use when only the flag matters; the out overload below also reads the component through
		/// GetLightsComponent.
		/// </summary>
		public static bool HasLightsComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasLightsComponent(packedEntity);
		}

		public static bool HasLightsComponent(int packedEntity, out LightsComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// Checking first keeps the read below from running for an entity without
			// LightsComponent.
			if (w.HasLightsComponent(packedEntity)) {
				result = w.GetLightsComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref LightsComponent AddLightsComponent(int packedEntity)
		{
			// The world's AddLightsComponent returns the slot by ref and this method passes that
			// ref through unchanged.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddLightsComponent(packedEntity);
		}

		public static void DelLightsComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelLightsComponent(packedEntity);
		}

		public static void DelLightsComponentIfPresent(int packedEntity)
		{
			// Both removal wrappers forward without checks; the difference between them lies in
			// the world methods they call.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelLightsComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyLightsComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyLightsComponent(packedEntity);
		}
		// AudioVehicleComponent
		
		public static ref AudioVehicleComponent GetAudioVehicleComponent(int packedEntity)
		{
			// Writes through this ref change the stored AudioVehicleComponent directly; the world
			// is looked up afresh on each call.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetAudioVehicleComponent(packedEntity);
		}
		
		public static ref AudioVehicleComponent GetOrAddAudioVehicleComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddAudioVehicleComponent(packedEntity);

		}

		public static bool HasAudioVehicleComponent(int packedEntity)
		{
			// Only a bool comes back, so this is the overload to use when the
			// AudioVehicleComponent data is not needed.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasAudioVehicleComponent(packedEntity);
		}

		public static bool HasAudioVehicleComponent(int packedEntity, out AudioVehicleComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasAudioVehicleComponent(packedEntity)) {
				result = w.GetAudioVehicleComponent(packedEntity);
				// Reached only when AudioVehicleComponent was present and has been read into
				// result.
				return true;
			}
			result = default;
			return false;
		}
		public static ref AudioVehicleComponent AddAudioVehicleComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddAudioVehicleComponent(packedEntity);
		}

		/// <summary>
		/// Where AudioVehicleComponent may be missing, DelAudioVehicleComponentIfPresent below is
		/// the variant named for that case.
		/// </summary>
		public static void DelAudioVehicleComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelAudioVehicleComponent(packedEntity);
		}

		public static void DelAudioVehicleComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelAudioVehicleComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAudioVehicleComponent(int packedEntity)
		{
			// Inlined at call sites when the JIT honours the hint, leaving just the world lookup
			// and the forward.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyAudioVehicleComponent(packedEntity);
		}
		// EffectComponent
		
		public static ref EffectComponent GetEffectComponent(int packedEntity)
		{
			// Returns a ref into the world's EffectComponent storage, so field writes through it
			// change the stored component in place.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetEffectComponent(packedEntity);
		}
		
		/// <summary>
		/// One call that ends with EffectComponent on the entity and a writable ref to it, whether
		/// or not it was there before.
		/// </summary>
		public static ref EffectComponent GetOrAddEffectComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddEffectComponent(packedEntity);

		}

		public static bool HasEffectComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasEffectComponent(packedEntity);
		}

		public static bool HasEffectComponent(int packedEntity, out EffectComponent result)
		{
			// The world is resolved once into w and shared by the check and the read, where
			// separate HasEffectComponent and GetEffectComponent calls would resolve it twice.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasEffectComponent(packedEntity)) {
				result = w.GetEffectComponent(packedEntity);
				return true;
			}
			// C# requires the out parameter to be assigned on every path, so a miss leaves result
			// at default: zeroed fields for a struct, null for a class.
			result = default;
			return false;
		}
		public static ref EffectComponent AddEffectComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddEffectComponent(packedEntity);
		}

		public static void DelEffectComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEffectComponent(packedEntity);
		}

		public static void DelEffectComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEffectComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// AggressiveInlining hints to the JIT that this one-line forward may be inlined into
		/// callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEffectComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyEffectComponent(packedEntity);
		}
		// TimeoutComponent
		
		public static ref TimeoutComponent GetTimeoutComponent(int packedEntity)
		{
			// Looks up the owning world from the packed entity on every call, then returns that
			// world's ref to TimeoutComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTimeoutComponent(packedEntity);
		}
		
		public static ref TimeoutComponent GetOrAddTimeoutComponent(int packedEntity)
		{
			// Whether an existing TimeoutComponent is reused or a new one is created is settled
			// inside the world's GetOrAddTimeoutComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddTimeoutComponent(packedEntity);

		}

		public static bool HasTimeoutComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasTimeoutComponent(packedEntity);
		}

		/// <summary>
		/// Answers presence and returns TimeoutComponent in one call; suits read-only use, since
		/// result is detached from storage when the component is a struct.
		/// </summary>
		public static bool HasTimeoutComponent(int packedEntity, out TimeoutComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasTimeoutComponent(packedEntity)) {
				// Reached only after the check succeeds; if the component is a struct this
				// assignment copies it, so later edits to result are not stored.
				result = w.GetTimeoutComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the freshly added TimeoutComponent so its fields can be filled straight
		/// after creation.
		/// </summary>
		public static ref TimeoutComponent AddTimeoutComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddTimeoutComponent(packedEntity);
		}

		public static void DelTimeoutComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTimeoutComponent(packedEntity);
		}

		public static void DelTimeoutComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTimeoutComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTimeoutComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyTimeoutComponent(packedEntity);
		}
		// CustomNameComponent
		
		public static ref CustomNameComponent GetCustomNameComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetCustomNameComponent(packedEntity);
		}
		
		/// <summary>
		/// Suits code that must leave CustomNameComponent on the entity without first calling
		/// HasCustomNameComponent; the returned ref is writable either way.
		/// </summary>
		public static ref CustomNameComponent GetOrAddCustomNameComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddCustomNameComponent(packedEntity);

		}

		/// <summary>
		/// Returns only the presence flag; no CustomNameComponent data is read or copied.
		/// </summary>
		public static bool HasCustomNameComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasCustomNameComponent(packedEntity);
		}

		public static bool HasCustomNameComponent(int packedEntity, out CustomNameComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// GetCustomNameComponent is reached only when this check passes, so this method never
			// reads the component from an entity that lacks it.
			if (w.HasCustomNameComponent(packedEntity)) {
				result = w.GetCustomNameComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref CustomNameComponent AddCustomNameComponent(int packedEntity)
		{
			// Pure forward with no presence check, so any rule about adding CustomNameComponent
			// twice lives in the world's AddCustomNameComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddCustomNameComponent(packedEntity);
		}

		public static void DelCustomNameComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelCustomNameComponent(packedEntity);
		}

		public static void DelCustomNameComponentIfPresent(int packedEntity)
		{
			// Forwards to the world's DelCustomNameComponentIfPresent, which callers use in place
			// of a Has check followed by DelCustomNameComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelCustomNameComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyCustomNameComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyCustomNameComponent(packedEntity);
		}
		// TownCenterComponent
		
		public static ref TownCenterComponent GetTownCenterComponent(int packedEntity)
		{
			// Returns the world's ref to TownCenterComponent; the packed entity alone is enough to
			// find the world, so callers pass no world.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTownCenterComponent(packedEntity);
		}
		
		public static ref TownCenterComponent GetOrAddTownCenterComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddTownCenterComponent(packedEntity);

		}

		public static bool HasTownCenterComponent(int packedEntity)
		{
			// Forwards the presence test; the world lookup is the only extra work this wrapper
			// does.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasTownCenterComponent(packedEntity);
		}

		public static bool HasTownCenterComponent(int packedEntity, out TownCenterComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasTownCenterComponent(packedEntity)) {
				result = w.GetTownCenterComponent(packedEntity);
				// true tells the caller that result holds the entity's TownCenterComponent as it
				// was at the moment of the read.
				return true;
			}
			result = default;
			return false;
		}
		public static ref TownCenterComponent AddTownCenterComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddTownCenterComponent(packedEntity);
		}

		/// <summary>
		/// Removal goes straight to the world's DelTownCenterComponent; what happens when the
		/// entity lacks the component is decided there.
		/// </summary>
		public static void DelTownCenterComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTownCenterComponent(packedEntity);
		}

		public static void DelTownCenterComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTownCenterComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTownCenterComponent(int packedEntity)
		{
			// Forwards the dirty mark for TownCenterComponent; what marking does is defined by the
			// world's MarkDirtyTownCenterComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyTownCenterComponent(packedEntity);
		}
		// BuildingProximityComponent
		
		public static ref BuildingProximityComponent GetBuildingProximityComponent(int packedEntity)
		{
			// Gives direct ref access to the entity's BuildingProximityComponent; no copy is made
			// on the way out, unlike the out overload of the Has method.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetBuildingProximityComponent(packedEntity);
		}
		
		/// <summary>
		/// Saves a Has check before adding: the world's GetOrAddBuildingProximityComponent decides
		/// whether to reuse or create the component.
		/// </summary>
		public static ref BuildingProximityComponent GetOrAddBuildingProximityComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddBuildingProximityComponent(packedEntity);

		}

		public static bool HasBuildingProximityComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasBuildingProximityComponent(packedEntity);
		}

		public static bool HasBuildingProximityComponent(int packedEntity, out BuildingProximityComponent result)
		{
			// Keeping the resolved world in w means the packed entity is mapped to its world only
			// once for this whole method.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasBuildingProximityComponent(packedEntity)) {
				result = w.GetBuildingProximityComponent(packedEntity);
				return true;
			}
			// result is set to default here; its content carries no meaning, and only the false
			// return says BuildingProximityComponent is absent.
			result = default;
			return false;
		}
		public static ref BuildingProximityComponent AddBuildingProximityComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddBuildingProximityComponent(packedEntity);
		}

		public static void DelBuildingProximityComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingProximityComponent(packedEntity);
		}

		public static void DelBuildingProximityComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingProximityComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// Marked for aggressive inlining; the wrapper adds only the world lookup, so inlining can
		/// drop the extra call frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyBuildingProximityComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyBuildingProximityComponent(packedEntity);
		}
		// FluffPathComponent
		
		public static ref FluffPathComponent GetFluffPathComponent(int packedEntity)
		{
			// Holding the result in a ref local lets a caller edit several FluffPathComponent
			// fields while paying for the world lookup once.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetFluffPathComponent(packedEntity);
		}
		
		public static ref FluffPathComponent GetOrAddFluffPathComponent(int packedEntity)
		{
			// Returns by ref whatever slot the world's GetOrAddFluffPathComponent settles on,
			// existing or new.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddFluffPathComponent(packedEntity);

		}

		public static bool HasFluffPathComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasFluffPathComponent(packedEntity);
		}

		/// <summary>
		/// Prefer this to HasFluffPathComponent followed by GetFluffPathComponent when a copy is
		/// enough, as it resolves the world once instead of twice.
		/// </summary>
		public static bool HasFluffPathComponent(int packedEntity, out FluffPathComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasFluffPathComponent(packedEntity)) {
				// The ref from GetFluffPathComponent is read into result here; to change the
				// stored component, write through that getter's ref instead.
				result = w.GetFluffPathComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// What happens when FluffPathComponent already exists is up to the world's
		/// AddFluffPathComponent; this wrapper only passes the entity on.
		/// </summary>
		public static ref FluffPathComponent AddFluffPathComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddFluffPathComponent(packedEntity);
		}

		public static void DelFluffPathComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelFluffPathComponent(packedEntity);
		}

		public static void DelFluffPathComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelFluffPathComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyFluffPathComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyFluffPathComponent(packedEntity);
		}
		// AnimationBuildingComponent
		
		public static ref AnimationBuildingComponent GetAnimationBuildingComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetAnimationBuildingComponent(packedEntity);
		}
		
		/// <summary>
		/// Use this where AnimationBuildingComponent may or may not exist yet; a separate Has check
		/// plus Add would resolve the world twice.
		/// </summary>
		public static ref AnimationBuildingComponent GetOrAddAnimationBuildingComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddAnimationBuildingComponent(packedEntity);

		}

		/// <summary>
		/// Use when only the flag matters; the out overload below also reads the component through
		/// GetAnimationBuildingComponent.
		/// </summary>
		public static bool HasAnimationBuildingComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasAnimationBuildingComponent(packedEntity);
		}

		public static bool HasAnimationBuildingComponent(int packedEntity, out AnimationBuildingComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// Checking first keeps the read below from running for an entity without
			// AnimationBuildingComponent.
			if (w.HasAnimationBuildingComponent(packedEntity)) {
				result = w.GetAnimationBuildingComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref AnimationBuildingComponent AddAnimationBuildingComponent(int packedEntity)
		{
			// The world's AddAnimationBuildingComponent returns the slot by ref and this method
			// passes that ref through unchanged.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddAnimationBuildingComponent(packedEntity);
		}

		public static void DelAnimationBuildingComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelAnimationBuildingComponent(packedEntity);
		}

		public static void DelAnimationBuildingComponentIfPresent(int packedEntity)
		{
			// Both removal wrappers forward without checks; the difference between them lies in
			// the world methods they call.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelAnimationBuildingComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAnimationBuildingComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyAnimationBuildingComponent(packedEntity);
		}
		// BuildingInhabitantsComponent
		
		public static ref BuildingInhabitantsComponent GetBuildingInhabitantsComponent(int packedEntity)
		{
			// Writes through this ref change the stored BuildingInhabitantsComponent directly; the
			// world is looked up afresh on each call.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetBuildingInhabitantsComponent(packedEntity);
		}
		
		public static ref BuildingInhabitantsComponent GetOrAddBuildingInhabitantsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddBuildingInhabitantsComponent(packedEntity);

		}

		public static bool HasBuildingInhabitantsComponent(int packedEntity)
		{
			// Only a bool comes back, so this is the overload to use when the
			// BuildingInhabitantsComponent data is not needed.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasBuildingInhabitantsComponent(packedEntity);
		}

		public static bool HasBuildingInhabitantsComponent(int packedEntity, out BuildingInhabitantsComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasBuildingInhabitantsComponent(packedEntity)) {
				result = w.GetBuildingInhabitantsComponent(packedEntity);
				// Reached only when BuildingInhabitantsComponent was present and has been read
				// into result.
				return true;
			}
			result = default;
			return false;
		}
		public static ref BuildingInhabitantsComponent AddBuildingInhabitantsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddBuildingInhabitantsComponent(packedEntity);
		}

		/// <summary>
		/// Where BuildingInhabitantsComponent may be missing, the IfPresent variant below is the
		/// one named for that case.
		/// </summary>
		public static void DelBuildingInhabitantsComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingInhabitantsComponent(packedEntity);
		}

		public static void DelBuildingInhabitantsComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingInhabitantsComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyBuildingInhabitantsComponent(int packedEntity)
		{
			// Inlined at call sites when the JIT honours the hint, leaving just the world lookup
			// and the forward.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyBuildingInhabitantsComponent(packedEntity);
		}
		// FieldOfInfluenceMalusComponent
		
		public static ref FieldOfInfluenceMalusComponent GetFieldOfInfluenceMalusComponent(int packedEntity)
		{
			// Returns a ref into the world's FieldOfInfluenceMalusComponent storage, so field
			// writes through it change the stored component in place.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetFieldOfInfluenceMalusComponent(packedEntity);
		}
		
		/// <summary>
		/// One call that ends with FieldOfInfluenceMalusComponent on the entity and a writable ref
		/// to it, whether or not it was there before.
		/// </summary>
		public static ref FieldOfInfluenceMalusComponent GetOrAddFieldOfInfluenceMalusComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddFieldOfInfluenceMalusComponent(packedEntity);

		}

		public static bool HasFieldOfInfluenceMalusComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasFieldOfInfluenceMalusComponent(packedEntity);
		}

		public static bool HasFieldOfInfluenceMalusComponent(int packedEntity, out FieldOfInfluenceMalusComponent result)
		{
			// The world is resolved once into w and shared by the check and the read, where
			// separate Has and Get calls would resolve it twice.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasFieldOfInfluenceMalusComponent(packedEntity)) {
				result = w.GetFieldOfInfluenceMalusComponent(packedEntity);
				return true;
			}
			// C# requires the out parameter to be assigned on every path, so a miss leaves result
			// at default: zeroed fields for a struct, null for a class.
			result = default;
			return false;
		}
		public static ref FieldOfInfluenceMalusComponent AddFieldOfInfluenceMalusComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddFieldOfInfluenceMalusComponent(packedEntity);
		}

		public static void DelFieldOfInfluenceMalusComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelFieldOfInfluenceMalusComponent(packedEntity);
		}

		public static void DelFieldOfInfluenceMalusComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelFieldOfInfluenceMalusComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// AggressiveInlining hints to the JIT that this one-line forward may be inlined into
		/// callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyFieldOfInfluenceMalusComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyFieldOfInfluenceMalusComponent(packedEntity);
		}
		// BuffTriggerComponent
		
		public static ref BuffTriggerComponent GetBuffTriggerComponent(int packedEntity)
		{
			// Looks up the owning world from the packed entity on every call, then returns that
			// world's ref to BuffTriggerComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetBuffTriggerComponent(packedEntity);
		}
		
		public static ref BuffTriggerComponent GetOrAddBuffTriggerComponent(int packedEntity)
		{
			// Whether an existing BuffTriggerComponent is reused or a new one is created is
			// settled inside the world's GetOrAddBuffTriggerComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddBuffTriggerComponent(packedEntity);

		}

		public static bool HasBuffTriggerComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasBuffTriggerComponent(packedEntity);
		}

		/// <summary>
		/// Answers presence and returns BuffTriggerComponent in one call; suits read-only use,
		/// since result is detached from storage when the component is a struct.
		/// </summary>
		public static bool HasBuffTriggerComponent(int packedEntity, out BuffTriggerComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasBuffTriggerComponent(packedEntity)) {
				// Reached only after the check succeeds; if the component is a struct this
				// assignment copies it, so later edits to result are not stored.
				result = w.GetBuffTriggerComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the freshly added BuffTriggerComponent so its fields can be filled
		/// straight after creation.
		/// </summary>
		public static ref BuffTriggerComponent AddBuffTriggerComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddBuffTriggerComponent(packedEntity);
		}

		public static void DelBuffTriggerComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuffTriggerComponent(packedEntity);
		}

		public static void DelBuffTriggerComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuffTriggerComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyBuffTriggerComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyBuffTriggerComponent(packedEntity);
		}
		// ZoneBuffComponent
		
		public static ref ZoneBuffComponent GetZoneBuffComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetZoneBuffComponent(packedEntity);
		}
		
		/// <summary>
		/// Suits code that must leave ZoneBuffComponent on the entity without first calling
		/// HasZoneBuffComponent; the returned ref is writable either way.
		/// </summary>
		public static ref ZoneBuffComponent GetOrAddZoneBuffComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddZoneBuffComponent(packedEntity);

		}

		/// <summary>
		/// Returns only the presence flag; no ZoneBuffComponent data is read or copied.
		/// </summary>
		public static bool HasZoneBuffComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasZoneBuffComponent(packedEntity);
		}

		public static bool HasZoneBuffComponent(int packedEntity, out ZoneBuffComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// GetZoneBuffComponent is reached only when this check passes, so this method never
			// reads the component from an entity that lacks it.
			if (w.HasZoneBuffComponent(packedEntity)) {
				result = w.GetZoneBuffComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref ZoneBuffComponent AddZoneBuffComponent(int packedEntity)
		{
			// Pure forward with no presence check, so any rule about adding ZoneBuffComponent
			// twice lives in the world's AddZoneBuffComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddZoneBuffComponent(packedEntity);
		}

		public static void DelZoneBuffComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelZoneBuffComponent(packedEntity);
		}

		public static void DelZoneBuffComponentIfPresent(int packedEntity)
		{
			// Forwards to the world's DelZoneBuffComponentIfPresent, which callers use in place of
			// a HasZoneBuffComponent check followed by DelZoneBuffComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelZoneBuffComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyZoneBuffComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyZoneBuffComponent(packedEntity);
		}
		// ResourceCleanerComponent
		
		public static ref ResourceCleanerComponent GetResourceCleanerComponent(int packedEntity)
		{
			// Returns the world's ref to ResourceCleanerComponent; the packed entity alone is
			// enough to find the world, so callers pass no world.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetResourceCleanerComponent(packedEntity);
		}
		
		public static ref ResourceCleanerComponent GetOrAddResourceCleanerComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddResourceCleanerComponent(packedEntity);

		}

		public static bool HasResourceCleanerComponent(int packedEntity)
		{
			// Forwards the presence test; the world lookup is the only extra work this wrapper
			// does.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasResourceCleanerComponent(packedEntity);
		}

		public static bool HasResourceCleanerComponent(int packedEntity, out ResourceCleanerComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasResourceCleanerComponent(packedEntity)) {
				result = w.GetResourceCleanerComponent(packedEntity);
				// true tells the caller that result holds the entity's ResourceCleanerComponent as
				// it was at the moment of the read.
				return true;
			}
			result = default;
			return false;
		}
		public static ref ResourceCleanerComponent AddResourceCleanerComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddResourceCleanerComponent(packedEntity);
		}

		/// <summary>
		/// Removal goes straight to the world's DelResourceCleanerComponent; what happens when the
		/// entity lacks the component is decided there.
		/// </summary>
		public static void DelResourceCleanerComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelResourceCleanerComponent(packedEntity);
		}

		public static void DelResourceCleanerComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelResourceCleanerComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyResourceCleanerComponent(int packedEntity)
		{
			// Forwards the dirty mark for ResourceCleanerComponent; what marking does is defined
			// by the world's MarkDirtyResourceCleanerComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyResourceCleanerComponent(packedEntity);
		}
		// NeedsResourceCleaningComponent
		
		public static ref NeedsResourceCleaningComponent GetNeedsResourceCleaningComponent(int packedEntity)
		{
			// Gives direct ref access to the entity's NeedsResourceCleaningComponent; no copy is
			// made on the way out, unlike the out overload of the Has method.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetNeedsResourceCleaningComponent(packedEntity);
		}
		
		/// <summary>
		/// Saves a Has check before adding: the world's GetOrAddNeedsResourceCleaningComponent
		/// decides whether to reuse or create the component.
		/// </summary>
		public static ref NeedsResourceCleaningComponent GetOrAddNeedsResourceCleaningComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddNeedsResourceCleaningComponent(packedEntity);

		}

		public static bool HasNeedsResourceCleaningComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasNeedsResourceCleaningComponent(packedEntity);
		}

		public static bool HasNeedsResourceCleaningComponent(int packedEntity, out NeedsResourceCleaningComponent result)
		{
			// Keeping the resolved world in w means the packed entity is mapped to its world only
			// once for this whole method.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasNeedsResourceCleaningComponent(packedEntity)) {
				result = w.GetNeedsResourceCleaningComponent(packedEntity);
				return true;
			}
			// result is set to default here; its content carries no meaning, and only the false
			// return says NeedsResourceCleaningComponent is absent.
			result = default;
			return false;
		}
		public static ref NeedsResourceCleaningComponent AddNeedsResourceCleaningComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddNeedsResourceCleaningComponent(packedEntity);
		}

		public static void DelNeedsResourceCleaningComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelNeedsResourceCleaningComponent(packedEntity);
		}

		public static void DelNeedsResourceCleaningComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelNeedsResourceCleaningComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// Marked for aggressive inlining; the wrapper adds only the world lookup, so inlining can
		/// drop the extra call frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyNeedsResourceCleaningComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyNeedsResourceCleaningComponent(packedEntity);
		}
		// CellProductionComponent
		
		public static ref CellProductionComponent GetCellProductionComponent(int packedEntity)
		{
			// Holding the result in a ref local lets a caller edit several CellProductionComponent
			// fields while paying for the world lookup once.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetCellProductionComponent(packedEntity);
		}
		
		public static ref CellProductionComponent GetOrAddCellProductionComponent(int packedEntity)
		{
			// Returns by ref whatever slot the world's GetOrAddCellProductionComponent settles on,
			// existing or new.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddCellProductionComponent(packedEntity);

		}

		public static bool HasCellProductionComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasCellProductionComponent(packedEntity);
		}

		/// <summary>
		/// Prefer this to HasCellProductionComponent followed by GetCellProductionComponent when a
		/// copy is enough, as it resolves the world once instead of twice.
		/// </summary>
		public static bool HasCellProductionComponent(int packedEntity, out CellProductionComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasCellProductionComponent(packedEntity)) {
				// The ref from GetCellProductionComponent is read into result here; to change the
				// stored component, write through that getter's ref instead.
				result = w.GetCellProductionComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// What happens when CellProductionComponent already exists is up to the world's
		/// AddCellProductionComponent; this wrapper only passes the entity on.
		/// </summary>
		public static ref CellProductionComponent AddCellProductionComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddCellProductionComponent(packedEntity);
		}

		public static void DelCellProductionComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelCellProductionComponent(packedEntity);
		}

		public static void DelCellProductionComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelCellProductionComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyCellProductionComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyCellProductionComponent(packedEntity);
		}
		// BuildingUpgradeComponent
		
		public static ref BuildingUpgradeComponent GetBuildingUpgradeComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetBuildingUpgradeComponent(packedEntity);
		}
		
		/// <summary>
		/// Use this where BuildingUpgradeComponent may or may not exist yet; a separate Has check
		/// plus Add would resolve the world twice.
		/// </summary>
		public static ref BuildingUpgradeComponent GetOrAddBuildingUpgradeComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddBuildingUpgradeComponent(packedEntity);

		}

		/// <summary>
		/// Use when only the flag matters; the out overload below also reads the component through
		/// GetBuildingUpgradeComponent.
		/// </summary>
		public static bool HasBuildingUpgradeComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasBuildingUpgradeComponent(packedEntity);
		}

		public static bool HasBuildingUpgradeComponent(int packedEntity, out BuildingUpgradeComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// Checking first keeps the read below from running for an entity without
			// BuildingUpgradeComponent.
			if (w.HasBuildingUpgradeComponent(packedEntity)) {
				result = w.GetBuildingUpgradeComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref BuildingUpgradeComponent AddBuildingUpgradeComponent(int packedEntity)
		{
			// The world's AddBuildingUpgradeComponent returns the slot by ref and this method
			// passes that ref through unchanged.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddBuildingUpgradeComponent(packedEntity);
		}

		public static void DelBuildingUpgradeComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingUpgradeComponent(packedEntity);
		}

		public static void DelBuildingUpgradeComponentIfPresent(int packedEntity)
		{
			// Both removal wrappers forward without checks; the difference between them lies in
			// the world methods they call.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingUpgradeComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyBuildingUpgradeComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyBuildingUpgradeComponent(packedEntity);
		}
		// ManualProductionComponent
		
		public static ref ManualProductionComponent GetManualProductionComponent(int packedEntity)
		{
			// Writes through this ref change the stored ManualProductionComponent directly; the
			// world is looked up afresh on each call.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetManualProductionComponent(packedEntity);
		}
		
		public static ref ManualProductionComponent GetOrAddManualProductionComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddManualProductionComponent(packedEntity);

		}

		public static bool HasManualProductionComponent(int packedEntity)
		{
			// Only a bool comes back, so this is the overload to use when the
			// ManualProductionComponent data is not needed.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasManualProductionComponent(packedEntity);
		}

		public static bool HasManualProductionComponent(int packedEntity, out ManualProductionComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasManualProductionComponent(packedEntity)) {
				result = w.GetManualProductionComponent(packedEntity);
				// Reached only when ManualProductionComponent was present and has been read into
				// result.
				return true;
			}
			result = default;
			return false;
		}
		public static ref ManualProductionComponent AddManualProductionComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddManualProductionComponent(packedEntity);
		}

		/// <summary>
		/// Where ManualProductionComponent may be missing, DelManualProductionComponentIfPresent
		/// below is the variant named for that case.
		/// </summary>
		public static void DelManualProductionComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelManualProductionComponent(packedEntity);
		}

		public static void DelManualProductionComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelManualProductionComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyManualProductionComponent(int packedEntity)
		{
			// Inlined at call sites when the JIT honours the hint, leaving just the world lookup
			// and the forward.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyManualProductionComponent(packedEntity);
		}
		// ProductionQueueComponent
		
		public static ref ProductionQueueComponent GetProductionQueueComponent(int packedEntity)
		{
			// Returns a ref into the world's ProductionQueueComponent storage, so field writes
			// through it change the stored component in place.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetProductionQueueComponent(packedEntity);
		}
		
		/// <summary>
		/// One call that ends with ProductionQueueComponent on the entity and a writable ref to it,
		/// whether or not it was there before.
		/// </summary>
		public static ref ProductionQueueComponent GetOrAddProductionQueueComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddProductionQueueComponent(packedEntity);

		}

		public static bool HasProductionQueueComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasProductionQueueComponent(packedEntity);
		}

		public static bool HasProductionQueueComponent(int packedEntity, out ProductionQueueComponent result)
		{
			// The world is resolved once into w and shared by the check and the read, where
			// separate Has and Get calls would resolve it twice.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasProductionQueueComponent(packedEntity)) {
				result = w.GetProductionQueueComponent(packedEntity);
				return true;
			}
			// C# requires the out parameter to be assigned on every path, so a miss leaves result
			// at default: zeroed fields for a struct, null for a class.
			result = default;
			return false;
		}
		public static ref ProductionQueueComponent AddProductionQueueComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddProductionQueueComponent(packedEntity);
		}

		public static void DelProductionQueueComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelProductionQueueComponent(packedEntity);
		}

		public static void DelProductionQueueComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelProductionQueueComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// AggressiveInlining hints to the JIT that this one-line forward may be inlined into
		/// callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyProductionQueueComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyProductionQueueComponent(packedEntity);
		}
		// CharacterComponent
		
		public static ref CharacterComponent GetCharacterComponent(int packedEntity)
		{
			// Looks up the owning world from the packed entity on every call, then returns that
			// world's ref to CharacterComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetCharacterComponent(packedEntity);
		}
		
		public static ref CharacterComponent GetOrAddCharacterComponent(int packedEntity)
		{
			// Whether an existing CharacterComponent is reused or a new one is created is settled
			// inside the world's GetOrAddCharacterComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddCharacterComponent(packedEntity);

		}

		public static bool HasCharacterComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasCharacterComponent(packedEntity);
		}

		/// <summary>
		/// Answers presence and returns CharacterComponent in one call; suits read-only use, since
		/// result is detached from storage when the component is a struct.
		/// </summary>
		public static bool HasCharacterComponent(int packedEntity, out CharacterComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasCharacterComponent(packedEntity)) {
				// Reached only after the check succeeds; if the component is a struct this
				// assignment copies it, so later edits to result are not stored.
				result = w.GetCharacterComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the freshly added CharacterComponent so its fields can be filled
		/// straight after creation.
		/// </summary>
		public static ref CharacterComponent AddCharacterComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddCharacterComponent(packedEntity);
		}

		public static void DelCharacterComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelCharacterComponent(packedEntity);
		}

		public static void DelCharacterComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelCharacterComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyCharacterComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyCharacterComponent(packedEntity);
		}
		// BuildingWarningComponent
		
		public static ref BuildingWarningComponent GetBuildingWarningComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetBuildingWarningComponent(packedEntity);
		}
		
		/// <summary>
		/// Suits code that must leave BuildingWarningComponent on the entity without first calling
		/// HasBuildingWarningComponent; the returned ref is writable either way.
		/// </summary>
		public static ref BuildingWarningComponent GetOrAddBuildingWarningComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddBuildingWarningComponent(packedEntity);

		}

		/// <summary>
		/// Returns only the presence flag; no BuildingWarningComponent data is read or copied.
		/// </summary>
		public static bool HasBuildingWarningComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasBuildingWarningComponent(packedEntity);
		}

		public static bool HasBuildingWarningComponent(int packedEntity, out BuildingWarningComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// GetBuildingWarningComponent is reached only when this check passes, so this method
			// never reads the component from an entity that lacks it.
			if (w.HasBuildingWarningComponent(packedEntity)) {
				result = w.GetBuildingWarningComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref BuildingWarningComponent AddBuildingWarningComponent(int packedEntity)
		{
			// Pure forward with no presence check, so any rule about adding
			// BuildingWarningComponent twice lives in the world's AddBuildingWarningComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddBuildingWarningComponent(packedEntity);
		}

		public static void DelBuildingWarningComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingWarningComponent(packedEntity);
		}

		public static void DelBuildingWarningComponentIfPresent(int packedEntity)
		{
			// Forwards to the world's DelBuildingWarningComponentIfPresent, which callers use in
			// place of a Has check followed by DelBuildingWarningComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingWarningComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyBuildingWarningComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyBuildingWarningComponent(packedEntity);
		}
		// GroundRequirmentComponent
		
		public static ref GroundRequirmentComponent GetGroundRequirmentComponent(int packedEntity)
		{
			// Returns the world's ref to GroundRequirmentComponent; the packed entity alone is
			// enough to find the world, so callers pass no world.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetGroundRequirmentComponent(packedEntity);
		}
		
		public static ref GroundRequirmentComponent GetOrAddGroundRequirmentComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddGroundRequirmentComponent(packedEntity);

		}

		public static bool HasGroundRequirmentComponent(int packedEntity)
		{
			// Forwards the presence test; the world lookup is the only extra work this wrapper
			// does.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasGroundRequirmentComponent(packedEntity);
		}

		public static bool HasGroundRequirmentComponent(int packedEntity, out GroundRequirmentComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasGroundRequirmentComponent(packedEntity)) {
				result = w.GetGroundRequirmentComponent(packedEntity);
				// true tells the caller that result holds the entity's GroundRequirmentComponent
				// as it was at the moment of the read.
				return true;
			}
			result = default;
			return false;
		}
		public static ref GroundRequirmentComponent AddGroundRequirmentComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddGroundRequirmentComponent(packedEntity);
		}

		/// <summary>
		/// Removal goes straight to the world's DelGroundRequirmentComponent; what happens when the
		/// entity lacks the component is decided there.
		/// </summary>
		public static void DelGroundRequirmentComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelGroundRequirmentComponent(packedEntity);
		}

		public static void DelGroundRequirmentComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelGroundRequirmentComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyGroundRequirmentComponent(int packedEntity)
		{
			// Forwards the dirty mark for GroundRequirmentComponent; what marking does is defined
			// by the world's MarkDirtyGroundRequirmentComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyGroundRequirmentComponent(packedEntity);
		}
		// EntityOccupiedByComponent
		
		public static ref EntityOccupiedByComponent GetEntityOccupiedByComponent(int packedEntity)
		{
			// Gives direct ref access to the entity's EntityOccupiedByComponent; no copy is made
			// on the way out, unlike the out overload of the Has method.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetEntityOccupiedByComponent(packedEntity);
		}
		
		/// <summary>
		/// Saves a Has check before adding: the world's GetOrAddEntityOccupiedByComponent decides
		/// whether to reuse or create the component.
		/// </summary>
		public static ref EntityOccupiedByComponent GetOrAddEntityOccupiedByComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddEntityOccupiedByComponent(packedEntity);

		}

		public static bool HasEntityOccupiedByComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasEntityOccupiedByComponent(packedEntity);
		}

		public static bool HasEntityOccupiedByComponent(int packedEntity, out EntityOccupiedByComponent result)
		{
			// Keeping the resolved world in w means the packed entity is mapped to its world only
			// once for this whole method.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasEntityOccupiedByComponent(packedEntity)) {
				result = w.GetEntityOccupiedByComponent(packedEntity);
				return true;
			}
			// result is set to default here; its content carries no meaning, and only the false
			// return says EntityOccupiedByComponent is absent.
			result = default;
			return false;
		}
		public static ref EntityOccupiedByComponent AddEntityOccupiedByComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddEntityOccupiedByComponent(packedEntity);
		}

		public static void DelEntityOccupiedByComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityOccupiedByComponent(packedEntity);
		}

		public static void DelEntityOccupiedByComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityOccupiedByComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// Marked for aggressive inlining; the wrapper adds only the world lookup, so inlining can
		/// drop the extra call frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityOccupiedByComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyEntityOccupiedByComponent(packedEntity);
		}
		// EntityOccupationComponent
		
		public static ref EntityOccupationComponent GetEntityOccupationComponent(int packedEntity)
		{
			// Holding the result in a ref local lets a caller edit several
			// EntityOccupationComponent fields while paying for the world lookup once.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetEntityOccupationComponent(packedEntity);
		}
		
		public static ref EntityOccupationComponent GetOrAddEntityOccupationComponent(int packedEntity)
		{
			// Returns by ref whatever slot the world's GetOrAddEntityOccupationComponent settles
			// on, existing or new.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddEntityOccupationComponent(packedEntity);

		}

		public static bool HasEntityOccupationComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasEntityOccupationComponent(packedEntity);
		}

		/// <summary>
		/// Prefer this to the plain Has followed by GetEntityOccupationComponent when a copy is
		/// enough, as it resolves the world once instead of twice.
		/// </summary>
		public static bool HasEntityOccupationComponent(int packedEntity, out EntityOccupationComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasEntityOccupationComponent(packedEntity)) {
				// The ref from GetEntityOccupationComponent is read into result here; to change
				// the stored component, write through that getter's ref instead.
				result = w.GetEntityOccupationComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// What happens when EntityOccupationComponent already exists is up to the world's
		/// AddEntityOccupationComponent; this wrapper only passes the entity on.
		/// </summary>
		public static ref EntityOccupationComponent AddEntityOccupationComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddEntityOccupationComponent(packedEntity);
		}

		public static void DelEntityOccupationComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityOccupationComponent(packedEntity);
		}

		public static void DelEntityOccupationComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityOccupationComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityOccupationComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyEntityOccupationComponent(packedEntity);
		}
		// ResourceSlotComponent
		
		public static ref ResourceSlotComponent GetResourceSlotComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetResourceSlotComponent(packedEntity);
		}
		
		/// <summary>
		/// Use this where ResourceSlotComponent may or may not exist yet; a separate Has check plus
		/// Add would resolve the world twice.
		/// </summary>
		public static ref ResourceSlotComponent GetOrAddResourceSlotComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddResourceSlotComponent(packedEntity);

		}

		/// <summary>
		/// Use when only the flag matters; the out overload below also reads the component through
		/// GetResourceSlotComponent.
		/// </summary>
		public static bool HasResourceSlotComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasResourceSlotComponent(packedEntity);
		}

		public static bool HasResourceSlotComponent(int packedEntity, out ResourceSlotComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// Checking first keeps the read below from running for an entity without
			// ResourceSlotComponent.
			if (w.HasResourceSlotComponent(packedEntity)) {
				result = w.GetResourceSlotComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref ResourceSlotComponent AddResourceSlotComponent(int packedEntity)
		{
			// The world's AddResourceSlotComponent returns the slot by ref and this method passes
			// that ref through unchanged.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddResourceSlotComponent(packedEntity);
		}

		public static void DelResourceSlotComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelResourceSlotComponent(packedEntity);
		}

		public static void DelResourceSlotComponentIfPresent(int packedEntity)
		{
			// Both removal wrappers forward without checks; the difference between them lies in
			// the world methods they call.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelResourceSlotComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyResourceSlotComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyResourceSlotComponent(packedEntity);
		}
		// ResourceSlotRequirementComponent
		
		public static ref ResourceSlotRequirementComponent GetResourceSlotRequirementComponent(int packedEntity)
		{
			// Writes through this ref change the stored ResourceSlotRequirementComponent directly;
			// the world is looked up afresh on each call.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetResourceSlotRequirementComponent(packedEntity);
		}
		
		public static ref ResourceSlotRequirementComponent GetOrAddResourceSlotRequirementComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddResourceSlotRequirementComponent(packedEntity);

		}

		public static bool HasResourceSlotRequirementComponent(int packedEntity)
		{
			// Only a bool comes back, so this is the overload to use when the
			// ResourceSlotRequirementComponent data is not needed.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasResourceSlotRequirementComponent(packedEntity);
		}

		public static bool HasResourceSlotRequirementComponent(int packedEntity, out ResourceSlotRequirementComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasResourceSlotRequirementComponent(packedEntity)) {
				result = w.GetResourceSlotRequirementComponent(packedEntity);
				// Reached only when ResourceSlotRequirementComponent was present and has been read
				// into result.
				return true;
			}
			result = default;
			return false;
		}
		public static ref ResourceSlotRequirementComponent AddResourceSlotRequirementComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddResourceSlotRequirementComponent(packedEntity);
		}

		/// <summary>
		/// Where ResourceSlotRequirementComponent may be missing, the IfPresent variant below is
		/// the one named for that case.
		/// </summary>
		public static void DelResourceSlotRequirementComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelResourceSlotRequirementComponent(packedEntity);
		}

		public static void DelResourceSlotRequirementComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelResourceSlotRequirementComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyResourceSlotRequirementComponent(int packedEntity)
		{
			// Inlined at call sites when the JIT honours the hint, leaving just the world lookup
			// and the forward.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyResourceSlotRequirementComponent(packedEntity);
		}
		// ZoneSpecializationComponent
		
		public static ref ZoneSpecializationComponent GetZoneSpecializationComponent(int packedEntity)
		{
			// Returns a ref into the world's ZoneSpecializationComponent storage, so field writes
			// through it change the stored component in place.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetZoneSpecializationComponent(packedEntity);
		}
		
		/// <summary>
		/// One call that ends with ZoneSpecializationComponent on the entity and a writable ref to
		/// it, whether or not it was there before.
		/// </summary>
		public static ref ZoneSpecializationComponent GetOrAddZoneSpecializationComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddZoneSpecializationComponent(packedEntity);

		}

		public static bool HasZoneSpecializationComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasZoneSpecializationComponent(packedEntity);
		}

		public static bool HasZoneSpecializationComponent(int packedEntity, out ZoneSpecializationComponent result)
		{
			// The world is resolved once into w and shared by the check and the read, where
			// separate Has and Get calls would resolve it twice.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasZoneSpecializationComponent(packedEntity)) {
				result = w.GetZoneSpecializationComponent(packedEntity);
				return true;
			}
			// C# requires the out parameter to be assigned on every path, so a miss leaves result
			// at default: zeroed fields for a struct, null for a class.
			result = default;
			return false;
		}
		public static ref ZoneSpecializationComponent AddZoneSpecializationComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddZoneSpecializationComponent(packedEntity);
		}

		public static void DelZoneSpecializationComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelZoneSpecializationComponent(packedEntity);
		}

		public static void DelZoneSpecializationComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelZoneSpecializationComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// AggressiveInlining hints to the JIT that this one-line forward may be inlined into
		/// callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyZoneSpecializationComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyZoneSpecializationComponent(packedEntity);
		}
		// ZoneStateInfluenceComponent
		
		public static ref ZoneStateInfluenceComponent GetZoneStateInfluenceComponent(int packedEntity)
		{
			// Looks up the owning world from the packed entity on every call, then returns that
			// world's ref to ZoneStateInfluenceComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetZoneStateInfluenceComponent(packedEntity);
		}
		
		public static ref ZoneStateInfluenceComponent GetOrAddZoneStateInfluenceComponent(int packedEntity)
		{
			// Whether an existing ZoneStateInfluenceComponent is reused or a new one is created is
			// settled inside the world's GetOrAdd method for it.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddZoneStateInfluenceComponent(packedEntity);

		}

		public static bool HasZoneStateInfluenceComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasZoneStateInfluenceComponent(packedEntity);
		}

		/// <summary>
		/// Answers presence and returns ZoneStateInfluenceComponent in one call; suits read-only
		/// use, since result is detached from storage when the component is a struct.
		/// </summary>
		public static bool HasZoneStateInfluenceComponent(int packedEntity, out ZoneStateInfluenceComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasZoneStateInfluenceComponent(packedEntity)) {
				// Reached only after the check succeeds; if the component is a struct this
				// assignment copies it, so later edits to result are not stored.
				result = w.GetZoneStateInfluenceComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the freshly added ZoneStateInfluenceComponent so its fields can be
		/// filled straight after creation.
		/// </summary>
		public static ref ZoneStateInfluenceComponent AddZoneStateInfluenceComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddZoneStateInfluenceComponent(packedEntity);
		}

		public static void DelZoneStateInfluenceComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelZoneStateInfluenceComponent(packedEntity);
		}

		public static void DelZoneStateInfluenceComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelZoneStateInfluenceComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyZoneStateInfluenceComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyZoneStateInfluenceComponent(packedEntity);
		}
		// RoadConnectionToTownCenterComponent
		
		public static ref RoadConnectionToTownCenterComponent GetRoadConnectionToTownCenterComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetRoadConnectionToTownCenterComponent(packedEntity);
		}
		
		/// <summary>
		/// Suits code that must leave RoadConnectionToTownCenterComponent on the entity without a
		/// prior Has call; the returned ref is writable either way.
		/// </summary>
		public static ref RoadConnectionToTownCenterComponent GetOrAddRoadConnectionToTownCenterComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddRoadConnectionToTownCenterComponent(packedEntity);

		}

		/// <summary>
		/// Returns only the presence flag; no RoadConnectionToTownCenterComponent data is read or
		/// copied.
		/// </summary>
		public static bool HasRoadConnectionToTownCenterComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasRoadConnectionToTownCenterComponent(packedEntity);
		}

		public static bool HasRoadConnectionToTownCenterComponent(int packedEntity, out RoadConnectionToTownCenterComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// The getter is reached only when this check passes, so this method never reads
			// RoadConnectionToTownCenterComponent from an entity that lacks it.
			if (w.HasRoadConnectionToTownCenterComponent(packedEntity)) {
				result = w.GetRoadConnectionToTownCenterComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref RoadConnectionToTownCenterComponent AddRoadConnectionToTownCenterComponent(int packedEntity)
		{
			// Pure forward with no presence check, so any rule about adding
			// RoadConnectionToTownCenterComponent twice lives in the world's Add method.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddRoadConnectionToTownCenterComponent(packedEntity);
		}

		public static void DelRoadConnectionToTownCenterComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelRoadConnectionToTownCenterComponent(packedEntity);
		}

		public static void DelRoadConnectionToTownCenterComponentIfPresent(int packedEntity)
		{
			// Forwards to the world's IfPresent removal, which callers use in place of a Has check
			// followed by DelRoadConnectionToTownCenterComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelRoadConnectionToTownCenterComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyRoadConnectionToTownCenterComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyRoadConnectionToTownCenterComponent(packedEntity);
		}
		// GridSizeComponent
		
		public static ref GridSizeComponent GetGridSizeComponent(int packedEntity)
		{
			// Returns the world's ref to GridSizeComponent; the packed entity alone is enough to
			// find the world, so callers pass no world.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetGridSizeComponent(packedEntity);
		}
		
		public static ref GridSizeComponent GetOrAddGridSizeComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddGridSizeComponent(packedEntity);

		}

		public static bool HasGridSizeComponent(int packedEntity)
		{
			// Forwards the presence test; the world lookup is the only extra work this wrapper
			// does.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasGridSizeComponent(packedEntity);
		}

		public static bool HasGridSizeComponent(int packedEntity, out GridSizeComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasGridSizeComponent(packedEntity)) {
				result = w.GetGridSizeComponent(packedEntity);
				// true tells the caller that result holds the entity's GridSizeComponent as it was
				// at the moment of the read.
				return true;
			}
			result = default;
			return false;
		}
		public static ref GridSizeComponent AddGridSizeComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddGridSizeComponent(packedEntity);
		}

		/// <summary>
		/// Removal goes straight to the world's DelGridSizeComponent; what happens when the entity
		/// lacks the component is decided there.
		/// </summary>
		public static void DelGridSizeComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelGridSizeComponent(packedEntity);
		}

		public static void DelGridSizeComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelGridSizeComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyGridSizeComponent(int packedEntity)
		{
			// Forwards the dirty mark for GridSizeComponent; what marking does is defined by the
			// world's MarkDirtyGridSizeComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyGridSizeComponent(packedEntity);
		}
		// BoneAttachmentComponent
		
		public static ref BoneAttachmentComponent GetBoneAttachmentComponent(int packedEntity)
		{
			// Gives direct ref access to the entity's BoneAttachmentComponent; no copy is made on
			// the way out, unlike the out overload of HasBoneAttachmentComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetBoneAttachmentComponent(packedEntity);
		}
		
		/// <summary>
		/// Saves a Has check before adding: the world's GetOrAddBoneAttachmentComponent decides
		/// whether to reuse or create the component.
		/// </summary>
		public static ref BoneAttachmentComponent GetOrAddBoneAttachmentComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddBoneAttachmentComponent(packedEntity);

		}

		public static bool HasBoneAttachmentComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasBoneAttachmentComponent(packedEntity);
		}

		public static bool HasBoneAttachmentComponent(int packedEntity, out BoneAttachmentComponent result)
		{
			// Keeping the resolved world in w means the packed entity is mapped to its world only
			// once for this whole method.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasBoneAttachmentComponent(packedEntity)) {
				result = w.GetBoneAttachmentComponent(packedEntity);
				return true;
			}
			// result is set to default here; its content carries no meaning, and only the false
			// return says BoneAttachmentComponent is absent.
			result = default;
			return false;
		}
		public static ref BoneAttachmentComponent AddBoneAttachmentComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddBoneAttachmentComponent(packedEntity);
		}

		public static void DelBoneAttachmentComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBoneAttachmentComponent(packedEntity);
		}

		public static void DelBoneAttachmentComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBoneAttachmentComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// Marked for aggressive inlining; the wrapper adds only the world lookup, so inlining can
		/// drop the extra call frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyBoneAttachmentComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyBoneAttachmentComponent(packedEntity);
		}
		// ProcessingFluffComponent
		
		public static ref ProcessingFluffComponent GetProcessingFluffComponent(int packedEntity)
		{
			// Holding the result in a ref local lets a caller edit several
			// ProcessingFluffComponent fields while paying for the world lookup once.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetProcessingFluffComponent(packedEntity);
		}
		
		public static ref ProcessingFluffComponent GetOrAddProcessingFluffComponent(int packedEntity)
		{
			// Returns by ref whatever slot the world's GetOrAddProcessingFluffComponent settles
			// on, existing or new.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddProcessingFluffComponent(packedEntity);

		}

		public static bool HasProcessingFluffComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasProcessingFluffComponent(packedEntity);
		}

		/// <summary>
		/// Prefer this to HasProcessingFluffComponent followed by GetProcessingFluffComponent when
		/// a copy is enough, as it resolves the world once instead of twice.
		/// </summary>
		public static bool HasProcessingFluffComponent(int packedEntity, out ProcessingFluffComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasProcessingFluffComponent(packedEntity)) {
				// The ref from GetProcessingFluffComponent is read into result here; to change the
				// stored component, write through that getter's ref instead.
				result = w.GetProcessingFluffComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// What happens when ProcessingFluffComponent already exists is up to the world's
		/// AddProcessingFluffComponent; this wrapper only passes the entity on.
		/// </summary>
		public static ref ProcessingFluffComponent AddProcessingFluffComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddProcessingFluffComponent(packedEntity);
		}

		public static void DelProcessingFluffComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelProcessingFluffComponent(packedEntity);
		}

		public static void DelProcessingFluffComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelProcessingFluffComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyProcessingFluffComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyProcessingFluffComponent(packedEntity);
		}
		// CancelFluffComponent
		
		public static ref CancelFluffComponent GetCancelFluffComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetCancelFluffComponent(packedEntity);
		}
		
		/// <summary>
		/// Use this where CancelFluffComponent may or may not exist yet; a separate Has check plus
		/// Add would resolve the world twice.
		/// </summary>
		public static ref CancelFluffComponent GetOrAddCancelFluffComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddCancelFluffComponent(packedEntity);

		}

		/// <summary>
		/// Use when only the flag matters; the out overload below also reads the component through
		/// GetCancelFluffComponent.
		/// </summary>
		public static bool HasCancelFluffComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasCancelFluffComponent(packedEntity);
		}

		public static bool HasCancelFluffComponent(int packedEntity, out CancelFluffComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// Checking first keeps the read below from running for an entity without
			// CancelFluffComponent.
			if (w.HasCancelFluffComponent(packedEntity)) {
				result = w.GetCancelFluffComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref CancelFluffComponent AddCancelFluffComponent(int packedEntity)
		{
			// The world's AddCancelFluffComponent returns the slot by ref and this method passes
			// that ref through unchanged.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddCancelFluffComponent(packedEntity);
		}

		public static void DelCancelFluffComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelCancelFluffComponent(packedEntity);
		}

		public static void DelCancelFluffComponentIfPresent(int packedEntity)
		{
			// Both removal wrappers forward without checks; the difference between them lies in
			// the world methods they call.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelCancelFluffComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyCancelFluffComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyCancelFluffComponent(packedEntity);
		}
		// FluffRequestComponent
		
		public static ref FluffRequestComponent GetFluffRequestComponent(int packedEntity)
		{
			// Writes through this ref change the stored FluffRequestComponent directly; the world
			// is looked up afresh on each call.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetFluffRequestComponent(packedEntity);
		}
		
		public static ref FluffRequestComponent GetOrAddFluffRequestComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddFluffRequestComponent(packedEntity);

		}

		public static bool HasFluffRequestComponent(int packedEntity)
		{
			// Only a bool comes back, so this is the overload to use when the
			// FluffRequestComponent data is not needed.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasFluffRequestComponent(packedEntity);
		}

		public static bool HasFluffRequestComponent(int packedEntity, out FluffRequestComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasFluffRequestComponent(packedEntity)) {
				result = w.GetFluffRequestComponent(packedEntity);
				// Reached only when FluffRequestComponent was present and has been read into
				// result.
				return true;
			}
			result = default;
			return false;
		}
		public static ref FluffRequestComponent AddFluffRequestComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddFluffRequestComponent(packedEntity);
		}

		/// <summary>
		/// Where FluffRequestComponent may be missing, DelFluffRequestComponentIfPresent below is
		/// the variant named for that case.
		/// </summary>
		public static void DelFluffRequestComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelFluffRequestComponent(packedEntity);
		}

		public static void DelFluffRequestComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelFluffRequestComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyFluffRequestComponent(int packedEntity)
		{
			// Inlined at call sites when the JIT honours the hint, leaving just the world lookup
			// and the forward.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyFluffRequestComponent(packedEntity);
		}
		// StorageComponent
		
		public static ref StorageComponent GetStorageComponent(int packedEntity)
		{
			// Returns a ref into the world's StorageComponent storage, so field writes through it
			// change the stored component in place.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetStorageComponent(packedEntity);
		}
		
		/// <summary>
		/// One call that ends with StorageComponent on the entity and a writable ref to it, whether
		/// or not it was there before.
		/// </summary>
		public static ref StorageComponent GetOrAddStorageComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddStorageComponent(packedEntity);

		}

		public static bool HasStorageComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasStorageComponent(packedEntity);
		}

		public static bool HasStorageComponent(int packedEntity, out StorageComponent result)
		{
			// The world is resolved once into w and shared by the check and the read, where
			// separate HasStorageComponent and GetStorageComponent calls would resolve it twice.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasStorageComponent(packedEntity)) {
				result = w.GetStorageComponent(packedEntity);
				return true;
			}
			// C# requires the out parameter to be assigned on every path, so a miss leaves result
			// at default: zeroed fields for a struct, null for a class.
			result = default;
			return false;
		}
		public static ref StorageComponent AddStorageComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddStorageComponent(packedEntity);
		}

		public static void DelStorageComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelStorageComponent(packedEntity);
		}

		public static void DelStorageComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelStorageComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// AggressiveInlining hints to the JIT that this one-line forward may be inlined into
		/// callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyStorageComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyStorageComponent(packedEntity);
		}
		// TargetComponent
		
		public static ref TargetComponent GetTargetComponent(int packedEntity)
		{
			// Looks up the owning world from the packed entity on every call, then returns that
			// world's ref to TargetComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTargetComponent(packedEntity);
		}
		
		public static ref TargetComponent GetOrAddTargetComponent(int packedEntity)
		{
			// Whether an existing TargetComponent is reused or a new one is created is settled
			// inside the world's GetOrAddTargetComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddTargetComponent(packedEntity);

		}

		public static bool HasTargetComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasTargetComponent(packedEntity);
		}

		/// <summary>
		/// Answers presence and returns TargetComponent in one call; suits read-only use, since
		/// result is detached from storage when the component is a struct.
		/// </summary>
		public static bool HasTargetComponent(int packedEntity, out TargetComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasTargetComponent(packedEntity)) {
				// Reached only after the check succeeds; if the component is a struct this
				// assignment copies it, so later edits to result are not stored.
				result = w.GetTargetComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the freshly added TargetComponent so its fields can be filled straight
		/// after creation.
		/// </summary>
		public static ref TargetComponent AddTargetComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddTargetComponent(packedEntity);
		}

		public static void DelTargetComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTargetComponent(packedEntity);
		}

		public static void DelTargetComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelTargetComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTargetComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyTargetComponent(packedEntity);
		}
		// ConsumeEntityComponent
		
		public static ref ConsumeEntityComponent GetConsumeEntityComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetConsumeEntityComponent(packedEntity);
		}
		
		/// <summary>
		/// Suits code that must leave ConsumeEntityComponent on the entity without first calling
		/// HasConsumeEntityComponent; the returned ref is writable either way.
		/// </summary>
		public static ref ConsumeEntityComponent GetOrAddConsumeEntityComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddConsumeEntityComponent(packedEntity);

		}

		/// <summary>
		/// Returns only the presence flag; no ConsumeEntityComponent data is read or copied.
		/// </summary>
		public static bool HasConsumeEntityComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasConsumeEntityComponent(packedEntity);
		}

		public static bool HasConsumeEntityComponent(int packedEntity, out ConsumeEntityComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// GetConsumeEntityComponent is reached only when this check passes, so this method
			// never reads the component from an entity that lacks it.
			if (w.HasConsumeEntityComponent(packedEntity)) {
				result = w.GetConsumeEntityComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref ConsumeEntityComponent AddConsumeEntityComponent(int packedEntity)
		{
			// Pure forward with no presence check, so any rule about adding ConsumeEntityComponent
			// twice lives in the world's AddConsumeEntityComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddConsumeEntityComponent(packedEntity);
		}

		public static void DelConsumeEntityComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelConsumeEntityComponent(packedEntity);
		}

		public static void DelConsumeEntityComponentIfPresent(int packedEntity)
		{
			// Forwards to the world's DelConsumeEntityComponentIfPresent, which callers use in
			// place of a Has check followed by DelConsumeEntityComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelConsumeEntityComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyConsumeEntityComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyConsumeEntityComponent(packedEntity);
		}
		// FieldOfInfluenceComponent
		
		public static ref FieldOfInfluenceComponent GetFieldOfInfluenceComponent(int packedEntity)
		{
			// Returns the world's ref to FieldOfInfluenceComponent; the packed entity alone is
			// enough to find the world, so callers pass no world.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetFieldOfInfluenceComponent(packedEntity);
		}
		
		public static ref FieldOfInfluenceComponent GetOrAddFieldOfInfluenceComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddFieldOfInfluenceComponent(packedEntity);

		}

		public static bool HasFieldOfInfluenceComponent(int packedEntity)
		{
			// Forwards the presence test; the world lookup is the only extra work this wrapper
			// does.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasFieldOfInfluenceComponent(packedEntity);
		}

		public static bool HasFieldOfInfluenceComponent(int packedEntity, out FieldOfInfluenceComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasFieldOfInfluenceComponent(packedEntity)) {
				result = w.GetFieldOfInfluenceComponent(packedEntity);
				// true tells the caller that result holds the entity's FieldOfInfluenceComponent
				// as it was at the moment of the read.
				return true;
			}
			result = default;
			return false;
		}
		public static ref FieldOfInfluenceComponent AddFieldOfInfluenceComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddFieldOfInfluenceComponent(packedEntity);
		}

		/// <summary>
		/// Removal goes straight to the world's DelFieldOfInfluenceComponent; what happens when the
		/// entity lacks the component is decided there.
		/// </summary>
		public static void DelFieldOfInfluenceComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelFieldOfInfluenceComponent(packedEntity);
		}

		public static void DelFieldOfInfluenceComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelFieldOfInfluenceComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyFieldOfInfluenceComponent(int packedEntity)
		{
			// Forwards the dirty mark for FieldOfInfluenceComponent; what marking does is defined
			// by the world's MarkDirtyFieldOfInfluenceComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyFieldOfInfluenceComponent(packedEntity);
		}
		// SpawnEntityComponent
		
		public static ref SpawnEntityComponent GetSpawnEntityComponent(int packedEntity)
		{
			// Gives direct ref access to the entity's SpawnEntityComponent; no copy is made on the
			// way out, unlike the out overload of HasSpawnEntityComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetSpawnEntityComponent(packedEntity);
		}
		
		/// <summary>
		/// Saves a Has check before adding: the world's GetOrAddSpawnEntityComponent decides
		/// whether to reuse or create the component.
		/// </summary>
		public static ref SpawnEntityComponent GetOrAddSpawnEntityComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddSpawnEntityComponent(packedEntity);

		}

		public static bool HasSpawnEntityComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasSpawnEntityComponent(packedEntity);
		}

		public static bool HasSpawnEntityComponent(int packedEntity, out SpawnEntityComponent result)
		{
			// Keeping the resolved world in w means the packed entity is mapped to its world only
			// once for this whole method.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasSpawnEntityComponent(packedEntity)) {
				result = w.GetSpawnEntityComponent(packedEntity);
				return true;
			}
			// result is set to default here; its content carries no meaning, and only the false
			// return says SpawnEntityComponent is absent.
			result = default;
			return false;
		}
		public static ref SpawnEntityComponent AddSpawnEntityComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddSpawnEntityComponent(packedEntity);
		}

		public static void DelSpawnEntityComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelSpawnEntityComponent(packedEntity);
		}

		public static void DelSpawnEntityComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelSpawnEntityComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// Marked for aggressive inlining; the wrapper adds only the world lookup, so inlining can
		/// drop the extra call frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtySpawnEntityComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtySpawnEntityComponent(packedEntity);
		}
		// ConvertResourcesComponent
		
		public static ref ConvertResourcesComponent GetConvertResourcesComponent(int packedEntity)
		{
			// Holding the result in a ref local lets a caller edit several
			// ConvertResourcesComponent fields while paying for the world lookup once.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetConvertResourcesComponent(packedEntity);
		}
		
		public static ref ConvertResourcesComponent GetOrAddConvertResourcesComponent(int packedEntity)
		{
			// Returns by ref whatever slot the world's GetOrAddConvertResourcesComponent settles
			// on, existing or new.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddConvertResourcesComponent(packedEntity);

		}

		public static bool HasConvertResourcesComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasConvertResourcesComponent(packedEntity);
		}

		/// <summary>
		/// Prefer this to HasConvertResourcesComponent followed by GetConvertResourcesComponent
		/// when a copy is enough, as it resolves the world once instead of twice.
		/// </summary>
		public static bool HasConvertResourcesComponent(int packedEntity, out ConvertResourcesComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasConvertResourcesComponent(packedEntity)) {
				// The ref from GetConvertResourcesComponent is read into result here; to change
				// the stored component, write through that getter's ref instead.
				result = w.GetConvertResourcesComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// What happens when ConvertResourcesComponent already exists is up to the world's
		/// AddConvertResourcesComponent; this wrapper only passes the entity on.
		/// </summary>
		public static ref ConvertResourcesComponent AddConvertResourcesComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddConvertResourcesComponent(packedEntity);
		}

		public static void DelConvertResourcesComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelConvertResourcesComponent(packedEntity);
		}

		public static void DelConvertResourcesComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelConvertResourcesComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyConvertResourcesComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyConvertResourcesComponent(packedEntity);
		}
		// EntityRequirementsComponent
		
		public static ref EntityRequirementsComponent GetEntityRequirementsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetEntityRequirementsComponent(packedEntity);
		}
		
		/// <summary>
		/// Use this where EntityRequirementsComponent may or may not exist yet; a separate Has
		/// check plus Add would resolve the world twice.
		/// </summary>
		public static ref EntityRequirementsComponent GetOrAddEntityRequirementsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddEntityRequirementsComponent(packedEntity);

		}

		/// <summary>
		/// Use when only the flag matters; the out overload below also reads the component through
		/// GetEntityRequirementsComponent.
		/// </summary>
		public static bool HasEntityRequirementsComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasEntityRequirementsComponent(packedEntity);
		}

		public static bool HasEntityRequirementsComponent(int packedEntity, out EntityRequirementsComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// Checking first keeps the read below from running for an entity without
			// EntityRequirementsComponent.
			if (w.HasEntityRequirementsComponent(packedEntity)) {
				result = w.GetEntityRequirementsComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref EntityRequirementsComponent AddEntityRequirementsComponent(int packedEntity)
		{
			// The world's AddEntityRequirementsComponent returns the slot by ref and this method
			// passes that ref through unchanged.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddEntityRequirementsComponent(packedEntity);
		}

		public static void DelEntityRequirementsComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityRequirementsComponent(packedEntity);
		}

		public static void DelEntityRequirementsComponentIfPresent(int packedEntity)
		{
			// Both removal wrappers forward without checks; the difference between them lies in
			// the world methods they call.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelEntityRequirementsComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityRequirementsComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyEntityRequirementsComponent(packedEntity);
		}
		// ResourceRequirementsComponent
		
		public static ref ResourceRequirementsComponent GetResourceRequirementsComponent(int packedEntity)
		{
			// Writes through this ref change the stored ResourceRequirementsComponent directly;
			// the world is looked up afresh on each call.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetResourceRequirementsComponent(packedEntity);
		}
		
		public static ref ResourceRequirementsComponent GetOrAddResourceRequirementsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddResourceRequirementsComponent(packedEntity);

		}

		public static bool HasResourceRequirementsComponent(int packedEntity)
		{
			// Only a bool comes back, so this is the overload to use when the
			// ResourceRequirementsComponent data is not needed.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasResourceRequirementsComponent(packedEntity);
		}

		public static bool HasResourceRequirementsComponent(int packedEntity, out ResourceRequirementsComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasResourceRequirementsComponent(packedEntity)) {
				result = w.GetResourceRequirementsComponent(packedEntity);
				// Reached only when ResourceRequirementsComponent was present and has been read
				// into result.
				return true;
			}
			result = default;
			return false;
		}
		public static ref ResourceRequirementsComponent AddResourceRequirementsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddResourceRequirementsComponent(packedEntity);
		}

		/// <summary>
		/// Where ResourceRequirementsComponent may be missing, the IfPresent variant below is the
		/// one named for that case.
		/// </summary>
		public static void DelResourceRequirementsComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelResourceRequirementsComponent(packedEntity);
		}

		public static void DelResourceRequirementsComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelResourceRequirementsComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyResourceRequirementsComponent(int packedEntity)
		{
			// Inlined at call sites when the JIT honours the hint, leaving just the world lookup
			// and the forward.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyResourceRequirementsComponent(packedEntity);
		}
		// WorkersComponent
		
		public static ref WorkersComponent GetWorkersComponent(int packedEntity)
		{
			// Returns a ref into the world's WorkersComponent storage, so field writes through it
			// change the stored component in place.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetWorkersComponent(packedEntity);
		}
		
		/// <summary>
		/// One call that ends with WorkersComponent on the entity and a writable ref to it, whether
		/// or not it was there before.
		/// </summary>
		public static ref WorkersComponent GetOrAddWorkersComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddWorkersComponent(packedEntity);

		}

		public static bool HasWorkersComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasWorkersComponent(packedEntity);
		}

		public static bool HasWorkersComponent(int packedEntity, out WorkersComponent result)
		{
			// The world is resolved once into w and shared by the check and the read, where
			// separate HasWorkersComponent and GetWorkersComponent calls would resolve it twice.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasWorkersComponent(packedEntity)) {
				result = w.GetWorkersComponent(packedEntity);
				return true;
			}
			// C# requires the out parameter to be assigned on every path, so a miss leaves result
			// at default: zeroed fields for a struct, null for a class.
			result = default;
			return false;
		}
		public static ref WorkersComponent AddWorkersComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddWorkersComponent(packedEntity);
		}

		public static void DelWorkersComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelWorkersComponent(packedEntity);
		}

		public static void DelWorkersComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelWorkersComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// AggressiveInlining hints to the JIT that this one-line forward may be inlined into
		/// callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyWorkersComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyWorkersComponent(packedEntity);
		}
		// ProductionComponent
		
		public static ref ProductionComponent GetProductionComponent(int packedEntity)
		{
			// Looks up the owning world from the packed entity on every call, then returns that
			// world's ref to ProductionComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetProductionComponent(packedEntity);
		}
		
		public static ref ProductionComponent GetOrAddProductionComponent(int packedEntity)
		{
			// Whether an existing ProductionComponent is reused or a new one is created is settled
			// inside the world's GetOrAddProductionComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddProductionComponent(packedEntity);

		}

		public static bool HasProductionComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasProductionComponent(packedEntity);
		}

		/// <summary>
		/// Answers presence and returns ProductionComponent in one call; suits read-only use, since
		/// result is detached from storage when the component is a struct.
		/// </summary>
		public static bool HasProductionComponent(int packedEntity, out ProductionComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasProductionComponent(packedEntity)) {
				// Reached only after the check succeeds; if the component is a struct this
				// assignment copies it, so later edits to result are not stored.
				result = w.GetProductionComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the freshly added ProductionComponent so its fields can be filled
		/// straight after creation.
		/// </summary>
		public static ref ProductionComponent AddProductionComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddProductionComponent(packedEntity);
		}

		public static void DelProductionComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelProductionComponent(packedEntity);
		}

		public static void DelProductionComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelProductionComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyProductionComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyProductionComponent(packedEntity);
		}
		// BuildingConstructionComponent
		
		public static ref BuildingConstructionComponent GetBuildingConstructionComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetBuildingConstructionComponent(packedEntity);
		}
		
		/// <summary>
		/// Suits code that must leave BuildingConstructionComponent on the entity without a prior
		/// Has call; the returned ref is writable either way.
		/// </summary>
		public static ref BuildingConstructionComponent GetOrAddBuildingConstructionComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddBuildingConstructionComponent(packedEntity);

		}

		/// <summary>
		/// Returns only the presence flag; no BuildingConstructionComponent data is read or copied.
		/// </summary>
		public static bool HasBuildingConstructionComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasBuildingConstructionComponent(packedEntity);
		}

		public static bool HasBuildingConstructionComponent(int packedEntity, out BuildingConstructionComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			// GetBuildingConstructionComponent is reached only when this check passes, so this
			// method never reads the component from an entity that lacks it.
			if (w.HasBuildingConstructionComponent(packedEntity)) {
				result = w.GetBuildingConstructionComponent(packedEntity);
				return true;
			}
			result = default;
			return false;
		}
		public static ref BuildingConstructionComponent AddBuildingConstructionComponent(int packedEntity)
		{
			// Pure forward with no presence check, so any rule about adding
			// BuildingConstructionComponent twice lives in the world's Add method.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddBuildingConstructionComponent(packedEntity);
		}

		public static void DelBuildingConstructionComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingConstructionComponent(packedEntity);
		}

		public static void DelBuildingConstructionComponentIfPresent(int packedEntity)
		{
			// Forwards to the world's DelBuildingConstructionComponentIfPresent, which callers use
			// in place of a Has check followed by the plain Del.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingConstructionComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyBuildingConstructionComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyBuildingConstructionComponent(packedEntity);
		}
		// BuildingCostsComponent
		
		public static ref BuildingCostsComponent GetBuildingCostsComponent(int packedEntity)
		{
			// Returns the world's ref to BuildingCostsComponent; the packed entity alone is enough
			// to find the world, so callers pass no world.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetBuildingCostsComponent(packedEntity);
		}
		
		public static ref BuildingCostsComponent GetOrAddBuildingCostsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddBuildingCostsComponent(packedEntity);

		}

		public static bool HasBuildingCostsComponent(int packedEntity)
		{
			// Forwards the presence test; the world lookup is the only extra work this wrapper
			// does.
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasBuildingCostsComponent(packedEntity);
		}

		public static bool HasBuildingCostsComponent(int packedEntity, out BuildingCostsComponent result)
		{
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasBuildingCostsComponent(packedEntity)) {
				result = w.GetBuildingCostsComponent(packedEntity);
				// true tells the caller that result holds the entity's BuildingCostsComponent as
				// it was at the moment of the read.
				return true;
			}
			result = default;
			return false;
		}
		public static ref BuildingCostsComponent AddBuildingCostsComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddBuildingCostsComponent(packedEntity);
		}

		/// <summary>
		/// Removal goes straight to the world's DelBuildingCostsComponent; what happens when the
		/// entity lacks the component is decided there.
		/// </summary>
		public static void DelBuildingCostsComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingCostsComponent(packedEntity);
		}

		public static void DelBuildingCostsComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingCostsComponentIfPresent(packedEntity);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyBuildingCostsComponent(int packedEntity)
		{
			// Forwards the dirty mark for BuildingCostsComponent; what marking does is defined by
			// the world's MarkDirtyBuildingCostsComponent.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyBuildingCostsComponent(packedEntity);
		}
		// BuildingCategoryComponent
		
		public static ref BuildingCategoryComponent GetBuildingCategoryComponent(int packedEntity)
		{
			// Gives direct ref access to the entity's BuildingCategoryComponent; no copy is made
			// on the way out, unlike the out overload of HasBuildingCategoryComponent.
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetBuildingCategoryComponent(packedEntity);
		}
		
		/// <summary>
		/// Saves a Has check before adding: the world's GetOrAddBuildingCategoryComponent decides
		/// whether to reuse or create the component.
		/// </summary>
		public static ref BuildingCategoryComponent GetOrAddBuildingCategoryComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetOrAddBuildingCategoryComponent(packedEntity);

		}

		public static bool HasBuildingCategoryComponent(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasBuildingCategoryComponent(packedEntity);
		}

		public static bool HasBuildingCategoryComponent(int packedEntity, out BuildingCategoryComponent result)
		{
			// Keeping the resolved world in w means the packed entity is mapped to its world only
			// once for this whole method.
			var w = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
			if (w.HasBuildingCategoryComponent(packedEntity)) {
				result = w.GetBuildingCategoryComponent(packedEntity);
				return true;
			}
			// result is set to default here; its content carries no meaning, and only the false
			// return says BuildingCategoryComponent is absent.
			result = default;
			return false;
		}
		public static ref BuildingCategoryComponent AddBuildingCategoryComponent(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddBuildingCategoryComponent(packedEntity);
		}

		public static void DelBuildingCategoryComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingCategoryComponent(packedEntity);
		}

		public static void DelBuildingCategoryComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).DelBuildingCategoryComponentIfPresent(packedEntity);
		}
		
		/// <summary>
		/// Marked for aggressive inlining; the wrapper adds only the world lookup, so inlining can
		/// drop the extra call frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyBuildingCategoryComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).MarkDirtyBuildingCategoryComponent(packedEntity);
		}
		// Tags
		public static void AddTag(int packedEntity, ulong tag1)
		{
			// Looks up the world from the packed entity and forwards one ulong tag; the two- and
			// three-argument overloads below pass several tags in one call.
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddTag(packedEntity, tag1);
		}

		/// <summary>
		/// Passes both tags in a single forward, so the world is looked up once rather than twice
		/// as two single-tag calls would need.
		/// </summary>
		public static void AddTag(int packedEntity, ulong tag1, ulong tag2)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddTag(packedEntity, tag1, tag2);
		}

		/// <summary>
		/// Three tags is the largest overload here; more tags take further calls, each looking up
		/// the world again.
		/// </summary>
		public static void AddTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).AddTag(packedEntity, tag1, tag2, tag3);
		}

		/// <summary>
		/// Returns the entity's whole tag mask as one ulong, which holds 64 bits.
		/// </summary>
		public static ulong GetTagMask(int packedEntity)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTagMask(packedEntity);
		}

		/// <summary>
		/// Forwards setMask to the world's SetTagMask; reading with GetTagMask, changing the value
		/// and writing it back here applies several edits with one final write.
		/// </summary>
		public static void SetTagMask(int packedEntity, ulong setMask)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).SetTagMask(packedEntity, setMask);
		}

		/// <summary>
		/// Removes one tag through the world; the overloads below take two or three.
		/// </summary>
		public static void RemoveTag(int packedEntity, ulong tag1)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).RemoveTag(packedEntity, tag1);
		}

		/// <summary>
		/// Two tags removed with a single forward and a single world lookup.
		/// </summary>
		public static void RemoveTag(int packedEntity, ulong tag1, ulong tag2)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).RemoveTag(packedEntity, tag1, tag2);
		}

		/// <summary>
		/// Three-tag removal; larger sets take repeated calls.
		/// </summary>
		public static void RemoveTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3)
		{
			EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).RemoveTag(packedEntity, tag1, tag2, tag3);
		}

		/// <summary>
		/// Forwards bitmask to the world's HasTagAll; how the mask is matched against the entity's
		/// tags is defined there.
		/// </summary>
		public static bool HasTagAll(int packedEntity, ulong bitmask)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasTagAll(packedEntity, bitmask);
		}

		/// <summary>
		/// Same forward as HasTagAll but to HasTagSome; the two differ here only in the world
		/// method they call.
		/// </summary>
		public static bool HasTagSome(int packedEntity, ulong bitmask)
		{
			return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).HasTagSome(packedEntity, bitmask);
		}

		/// <summary>
		/// Returns a ref to the world's EcsWorld.EntityData record for the entity, so writes
		/// through it change that record directly.
		/// </summary>
		public static  ref EcsWorld.EntityData GetEntityData(int packedEntity)
		{
			return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetEntityData(packedEntity);
		}
	}

}

/*
 * Every method here takes a packed entity id, resolves the owning world with
 * EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity), and calls the member of the same name
 * on that world with the same id. Each component region offers the same set of calls: Get,
 * GetOrAdd, Has, a Has overload with an out value, Add, Del, DelIfPresent and MarkDirty. After the
 * component regions come helpers for tag masks and access to raw entity data. The class has no
 * fields, so all state and every presence, range or liveness rule lives in the world object.
 * Ref-returning methods pass the world's reference through untouched, and writes through it go
 * wherever that reference points.
 */
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;

namespace Components
{
	/// <summary>
	/// The class is not static, but it declares only static members and no fields, so an instance
	/// would carry nothing. Each call resolves the world again and keeps nothing between calls.
	/// </summary>
	public class DORLAREXVegetationWorld
	{
		// Components wrapped
		#region TransformComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TransformComponent GetTransformComponent(int packedEntity)
		{
			// The world is resolved from the packed id on every call, and its own reference to the
			// TransformComponent is returned unchanged. No presence check happens here, so the
			// world's GetTransformComponent decides what happens for an entity without this
			// component.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetTransformComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TransformComponent GetOrAddTransformComponent(int packedEntity)
		{
			// The same packed id is used both to pick the world and as the entity argument.
			// Nothing here unpacks or validates it; the id goes straight to GetPackedWorld and
			// then to the world's method.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddTransformComponent(packedEntity);
		}

		public static bool HasTransformComponent(int packedEntity)
		{
			// The world's bool is returned as is. Two wrapper calls in a row perform two separate
			// world lookups, because nothing is cached between calls.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasTransformComponent(packedEntity);

		}

		/// <summary>
		/// The world is looked up once and reused for both calls. Trace: if the entity lacks the
		/// component, HasTransformComponent returns false, the Get call is skipped, result becomes
		/// default and the method returns false.
		/// </summary>
		public static bool HasTransformComponent(int packedEntity, out TransformComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasTransformComponent(packedEntity))
			{
				// This runs only when HasTransformComponent has just returned true on the same
				// world object. The Get call is therefore never made for an entity the world
				// reports as lacking the component.
				result = world.GetTransformComponent(packedEntity);
				return true;
			}

			// C# requires every out parameter to be assigned on every path that returns. This
			// assignment must stay, even though callers that receive false should ignore result.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TransformComponent AddTransformComponent(int packedEntity)
		{
			// The call is forwarded without first asking HasTransformComponent. Any rule about
			// adding a component that already exists is applied, or not, by the world alone.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddTransformComponent(packedEntity);
		}

		public static void DelTransformComponent(int packedEntity)
		{
			// The world's DelTransformComponent is called unconditionally. Use the IfPresent
			// variant below when the entity may not have the component, because this wrapper does
			// no presence test before deleting.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelTransformComponent(packedEntity);
		}

		/// <summary>
		/// Del and DelIfPresent reach two distinct world methods. No presence test happens here
		/// before either, so choosing between them only changes which world method runs.
		/// </summary>
		public static void DelTransformComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelTransformComponentIfPresent(packedEntity);
		}

		/// <summary>
		/// AggressiveInlining is only a request to the JIT. Even when the call is inlined, the
		/// world lookup below still runs each time.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTransformComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyTransformComponent(packedEntity);
		}
		#endregion

		#region RenderComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RenderComponent GetRenderComponent(int packedEntity)
		{
			// Binding the result with ref var keeps access to the stored RenderComponent. Binding
			// it to a plain var gives a separate copy if RenderComponent is a value type, and
			// later edits would then not reach the world.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetRenderComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RenderComponent GetOrAddRenderComponent(int packedEntity)
		{
			// The world's GetOrAddRenderComponent decides whether a RenderComponent is added or an
			// existing one is returned. The wrapper neither checks nor adds anything itself.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddRenderComponent(packedEntity);
		}

		public static bool HasRenderComponent(int packedEntity)
		{
			// The result comes directly from the world's HasRenderComponent for the same id. There
			// is no fallback if the id resolves to an unexpected world.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasRenderComponent(packedEntity);

		}

		public static bool HasRenderComponent(int packedEntity, out RenderComponent result)
		{
			// Keeping the resolved world in a local means the presence check and the read below
			// hit one object, rather than resolving the packed id twice.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasRenderComponent(packedEntity))
			{
				result = world.GetRenderComponent(packedEntity);
				return true;
			}

			// When the component is absent, result is set to default(RenderComponent). That is
			// null for a reference type and all-zero fields for a value type, whichever
			// RenderComponent is.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RenderComponent AddRenderComponent(int packedEntity)
		{
			// The returned ref lets a caller set fields of the new RenderComponent in place right
			// after adding, with no second Get call. Example: ref var r = ref
			// AddRenderComponent(id); then assign r's fields.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddRenderComponent(packedEntity);
		}

		public static void DelRenderComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelRenderComponent(packedEntity);
		}

		public static void DelRenderComponentIfPresent(int packedEntity)
		{
			// This has the same signature and forwarding as DelRenderComponent and differs only in
			// the world method it reaches. The wrapper itself behaves identically for present and
			// absent components.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelRenderComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyRenderComponent(int packedEntity)
		{
			// Any exception thrown by GetPackedWorld or by the world's MarkDirtyRenderComponent is
			// not caught here and reaches the caller.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyRenderComponent(packedEntity);
		}
		#endregion

		#region DirtyComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref DirtyComponent GetDirtyComponent(int packedEntity)
		{
			// A ref obtained from a method call may be returned from a static method under C#
			// ref-safety rules, because it does not point at a local of this method.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetDirtyComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref DirtyComponent GetOrAddDirtyComponent(int packedEntity)
		{
			// There is a single forwarding call with no branch. For a DirtyComponent that already
			// exists, the world's GetOrAdd method decides whether its current data is returned or
			// replaced.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddDirtyComponent(packedEntity);
		}

		public static bool HasDirtyComponent(int packedEntity)
		{
			// Only presence is reported; no component value is read, which makes this the cheaper
			// choice when the data itself is not needed.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasDirtyComponent(packedEntity);

		}

		/// <summary>
		/// The bool alone separates a missing DirtyComponent from a present one whose value happens
		/// to equal default. Inspecting result without the return value cannot tell these apart.
		/// </summary>
		public static bool HasDirtyComponent(int packedEntity, out DirtyComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasDirtyComponent(packedEntity))
			{
				// Assigning the ref-returned value to an out parameter stores a value, not a
				// reference. For a value type, later writes to result do not change the stored
				// component; use GetDirtyComponent for in-place edits.
				result = world.GetDirtyComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref DirtyComponent AddDirtyComponent(int packedEntity)
		{
			// The component type is fixed by the method name, and the world is fixed by the
			// EZVegetationWorld type argument. The packed id is the only runtime input.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddDirtyComponent(packedEntity);
		}

		public static void DelDirtyComponent(int packedEntity)
		{
			// Deletion goes straight to the world. Refs obtained earlier from the Get, GetOrAdd or
			// Add wrappers for this entity are not tracked or cleared by this class.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelDirtyComponent(packedEntity);
		}

		public static void DelDirtyComponentIfPresent(int packedEntity)
		{
			// This forwards to DelDirtyComponentIfPresent with the same id. As with every Del
			// wrapper here, no check runs before the call.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelDirtyComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyDirtyComponent(int packedEntity)
		{
			// The call reaches the world's MarkDirtyDirtyComponent, which targets the
			// DirtyComponent itself like every other MarkDirty wrapper. The wrapper does not add
			// or remove a DirtyComponent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyDirtyComponent(packedEntity);
		}
		#endregion

		#region DataWatchComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref DataWatchComponent GetDataWatchComponent(int packedEntity)
		{
			// Each call performs its own GetPackedWorld lookup. Code that reads DataWatchComponent
			// and then several other components of one entity pays for one lookup per wrapper
			// call.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetDataWatchComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref DataWatchComponent GetOrAddDataWatchComponent(int packedEntity)
		{
			// Whether the DataWatchComponent is created is decided by the world. The ref returned
			// is the world's reference, so edits through ref var need no later write-back.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddDataWatchComponent(packedEntity);
		}

		public static bool HasDataWatchComponent(int packedEntity)
		{
			// Presence is reported as the world reports it, for the world chosen by the packed id.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasDataWatchComponent(packedEntity);

		}

		/// <summary>
		/// Trace for a present component: HasDataWatchComponent returns true, GetDataWatchComponent
		/// fills result from the same world, and true is returned. Only two world calls follow the
		/// single lookup.
		/// </summary>
		public static bool HasDataWatchComponent(int packedEntity, out DataWatchComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasDataWatchComponent(packedEntity))
			{
				result = world.GetDataWatchComponent(packedEntity);
				return true;
			}

			// The default assignment sits after the if block, so it runs only when the presence
			// check failed. The success branch returns before reaching it.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref DataWatchComponent AddDataWatchComponent(int packedEntity)
		{
			// No presence test is made before adding. Callers that may already hold a
			// DataWatchComponent on the entity can use GetOrAddDataWatchComponent, whose behaviour
			// is set by the world.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddDataWatchComponent(packedEntity);
		}

		public static void DelDataWatchComponent(int packedEntity)
		{
			// The id is forwarded verbatim. Whether deleting an absent component is allowed is up
			// to the world's DelDataWatchComponent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelDataWatchComponent(packedEntity);
		}

		public static void DelDataWatchComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelDataWatchComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyDataWatchComponent(int packedEntity)
		{
			// This forwards MarkDirty for DataWatchComponent. Nothing is returned, so the caller
			// cannot learn from this wrapper whether the mark had any effect.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyDataWatchComponent(packedEntity);
		}
		#endregion

		#region TimerComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TimerComponent GetTimerComponent(int packedEntity)
		{
			// The world's ref is returned without a copy. If TimerComponent is a value type,
			// updating its fields through ref var changes the stored data directly.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetTimerComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TimerComponent GetOrAddTimerComponent(int packedEntity)
		{
			// The single GetOrAdd call lets callers avoid a separate Has check followed by Add.
			// Both of those would need their own world lookups through these wrappers.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddTimerComponent(packedEntity);
		}

		public static bool HasTimerComponent(int packedEntity)
		{
			// This returns exactly the world's HasTimerComponent result for this packed id.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasTimerComponent(packedEntity);

		}

		public static bool HasTimerComponent(int packedEntity, out TimerComponent result)
		{
			// The world is captured once for the check and the read, so both operate on the same
			// object even though each wrapper elsewhere resolves it afresh.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasTimerComponent(packedEntity))
			{
				result = world.GetTimerComponent(packedEntity);
				return true;
			}

			// C# would reject the method if result were left unassigned on this path. Setting it
			// to default makes the false case well defined for callers.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TimerComponent AddTimerComponent(int packedEntity)
		{
			// The component is added by the world, and the ref returned points at the world's new
			// TimerComponent. Writes through it land in the world's storage and not in a local.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddTimerComponent(packedEntity);
		}

		public static void DelTimerComponent(int packedEntity)
		{
			// This calls the world's DelTimerComponent with no guard of its own.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelTimerComponent(packedEntity);
		}

		public static void DelTimerComponentIfPresent(int packedEntity)
		{
			// The IfPresent form is a separate world method. This wrapper adds nothing beyond the
			// world lookup, so any difference in behaviour comes from the world.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelTimerComponentIfPresent(packedEntity);
		}

		/// <summary>
		/// Like every MarkDirty wrapper here, this carries AggressiveInlining while the other
		/// wrappers in the region do not. The attribute changes only how the JIT may compile the
		/// call, not what it does.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTimerComponent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyTimerComponent(packedEntity);
		}
		#endregion

		#region VisualsComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref VisualsComponent GetVisualsComponent(int packedEntity)
		{
			// The ref to VisualsComponent comes from the world chosen by the packed id. Calling
			// this with the id of an entity from another world leaves the outcome to
			// GetPackedWorld.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetVisualsComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref VisualsComponent GetOrAddVisualsComponent(int packedEntity)
		{
			// Forwarding is direct: the same id, the same component type, and the world's
			// reference returned as is.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddVisualsComponent(packedEntity);
		}

		public static bool HasVisualsComponent(int packedEntity)
		{
			// This forwards the presence query. Callers who then need the value can use the out
			// overload below to avoid a second world lookup.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasVisualsComponent(packedEntity);

		}

		/// <summary>
		/// This overload performs one GetPackedWorld call where HasVisualsComponent followed by
		/// GetVisualsComponent through the wrappers would perform two.
		/// </summary>
		public static bool HasVisualsComponent(int packedEntity, out VisualsComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasVisualsComponent(packedEntity))
			{
				result = world.GetVisualsComponent(packedEntity);
				return true;
			}

			// The false path always yields default(VisualsComponent) in result. Only the bool
			// return says whether the entity actually has the component.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref VisualsComponent AddVisualsComponent(int packedEntity)
		{
			// No existence check happens before AddVisualsComponent. Whether adding a component
			// that is already there is allowed is decided by the world.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddVisualsComponent(packedEntity);
		}

		public static void DelVisualsComponent(int packedEntity)
		{
			// Deletion passes straight through. This class keeps no record of which components an
			// entity has, so nothing here needs updating afterwards.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelVisualsComponent(packedEntity);
		}

		public static void DelVisualsComponentIfPresent(int packedEntity)
		{
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelVisualsComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyVisualsComponent(int packedEntity)
		{
			// This forwards the dirty mark for VisualsComponent. The world receives the unmodified
			// packed id.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyVisualsComponent(packedEntity);
		}
		#endregion

		#region EntityGroupComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EntityGroupComponent GetEntityGroupComponent(int packedEntity)
		{
			// The reference returned is the world's own. Modifying EntityGroupComponent through it
			// needs no separate setter call, and no setter wrapper exists in this class.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetEntityGroupComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EntityGroupComponent GetOrAddEntityGroupComponent(int packedEntity)
		{
			// Use this when the caller cannot know whether the component exists yet. The world,
			// not this wrapper, decides between returning and creating.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddEntityGroupComponent(packedEntity);
		}

		public static bool HasEntityGroupComponent(int packedEntity)
		{
			// The world's answer is passed back unchanged; no other component is consulted.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasEntityGroupComponent(packedEntity);

		}

		/// <summary>
		/// The world is read once; its presence check then guards the read. If the check is true,
		/// result receives the world's current EntityGroupComponent value.
		/// </summary>
		public static bool HasEntityGroupComponent(int packedEntity, out EntityGroupComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasEntityGroupComponent(packedEntity))
			{
				result = world.GetEntityGroupComponent(packedEntity);
				return true;
			}

			// Setting default here means the false branch never leaves result undefined, as the C#
			// rules for out parameters require.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EntityGroupComponent AddEntityGroupComponent(int packedEntity)
		{
			// The ref returned from Add can be used immediately to fill fields of the new
			// EntityGroupComponent, without a second world lookup.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddEntityGroupComponent(packedEntity);
		}

		public static void DelEntityGroupComponent(int packedEntity)
		{
			// The call is forwarded to the world's DelEntityGroupComponent with no local
			// bookkeeping.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelEntityGroupComponent(packedEntity);
		}

		public static void DelEntityGroupComponentIfPresent(int packedEntity)
		{
			// DelIfPresent for EntityGroupComponent forwards in the same way; the wrapper adds no
			// test of its own.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelEntityGroupComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityGroupComponent(int packedEntity)
		{
			// Only the dirty mark is forwarded. No component data is read or written by this
			// wrapper.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyEntityGroupComponent(packedEntity);
		}
		#endregion

		#region TimerSetFlagAfterFinishComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TimerSetFlagAfterFinishComponent GetTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			// The long component name changes nothing in the forwarding; the world resolved from
			// the packed id returns its TimerSetFlagAfterFinishComponent reference.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetTimerSetFlagAfterFinishComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TimerSetFlagAfterFinishComponent GetOrAddTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			// GetOrAdd forwards as a single call. Callers can write through the returned ref
			// whether or not the component existed before.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddTimerSetFlagAfterFinishComponent(packedEntity);
		}

		public static bool HasTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			// The presence check for TimerSetFlagAfterFinishComponent is forwarded to the world.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasTimerSetFlagAfterFinishComponent(packedEntity);

		}

		public static bool HasTimerSetFlagAfterFinishComponent(int packedEntity, out TimerSetFlagAfterFinishComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasTimerSetFlagAfterFinishComponent(packedEntity))
			{
				// This assignment reads the world's current value at this moment. Later changes in
				// the world are not reflected in result if the type is a value type.
				result = world.GetTimerSetFlagAfterFinishComponent(packedEntity);
				return true;
			}

			// With the component missing, the caller gets false and a default value. Code that
			// uses result must test the return first.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TimerSetFlagAfterFinishComponent AddTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			// Adding is forwarded; the returned ref points into the world's storage for the new
			// component.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddTimerSetFlagAfterFinishComponent(packedEntity);
		}

		public static void DelTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			// This deletes through the world, and nothing is checked here first.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelTimerSetFlagAfterFinishComponent(packedEntity);
		}

		public static void DelTimerSetFlagAfterFinishComponentIfPresent(int packedEntity)
		{
			// This is the IfPresent variant of deletion for this component. Its behaviour on a
			// missing component is the world's.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelTimerSetFlagAfterFinishComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTimerSetFlagAfterFinishComponent(int packedEntity)
		{
			// AggressiveInlining affects only compilation; the forwarded call and its arguments
			// are the same as in any other wrapper.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyTimerSetFlagAfterFinishComponent(packedEntity);
		}
		#endregion

		#region DeBuffComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref DeBuffComponent GetDeBuffComponent(int packedEntity)
		{
			// A ref into the world for DeBuffComponent. Holding it in a ref local lets several
			// field edits share one lookup.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetDeBuffComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref DeBuffComponent GetOrAddDeBuffComponent(int packedEntity)
		{
			// The world decides whether to add. The wrapper returns the world's ref in either
			// case.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddDeBuffComponent(packedEntity);
		}

		public static bool HasDeBuffComponent(int packedEntity)
		{
			// This forwards the has-check for DeBuffComponent.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasDeBuffComponent(packedEntity);

		}

		/// <summary>
		/// Trace, entity without DeBuffComponent: the world lookup runs once, HasDeBuffComponent
		/// returns false, result is set to default and false is returned. GetDeBuffComponent is
		/// never called.
		/// </summary>
		public static bool HasDeBuffComponent(int packedEntity, out DeBuffComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasDeBuffComponent(packedEntity))
			{
				// This line is reached only after a true presence check on the same world instance
				// stored in the world local.
				result = world.GetDeBuffComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref DeBuffComponent AddDeBuffComponent(int packedEntity)
		{
			// This forwards the add. Callers wanting to avoid a possible duplicate add can use
			// GetOrAddDeBuffComponent instead.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddDeBuffComponent(packedEntity);
		}

		public static void DelDeBuffComponent(int packedEntity)
		{
			// Delete is forwarded directly to the world.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelDeBuffComponent(packedEntity);
		}

		public static void DelDeBuffComponentIfPresent(int packedEntity)
		{
			// This forwards to the world's DelDeBuffComponentIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelDeBuffComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyDeBuffComponent(int packedEntity)
		{
			// This forwards the dirty mark. Each call resolves the world again from the packed id.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyDeBuffComponent(packedEntity);
		}
		#endregion

		#region TransformChangedComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TransformChangedComponent GetTransformChangedComponent(int packedEntity)
		{
			// The world's reference to TransformChangedComponent is returned. The wrapper keeps no
			// handle, so nothing here outlives the call.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetTransformChangedComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TransformChangedComponent GetOrAddTransformChangedComponent(int packedEntity)
		{
			// Single-call get-or-add; the world owns the decision and the storage.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddTransformChangedComponent(packedEntity);
		}

		public static bool HasTransformChangedComponent(int packedEntity)
		{
			// The bool comes straight from the world.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasTransformChangedComponent(packedEntity);

		}

		public static bool HasTransformChangedComponent(int packedEntity, out TransformChangedComponent result)
		{
			// One world lookup serves both the check and the read that follows.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasTransformChangedComponent(packedEntity))
			{
				result = world.GetTransformChangedComponent(packedEntity);
				return true;
			}

			// The out parameter receives default when the component is absent.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TransformChangedComponent AddTransformChangedComponent(int packedEntity)
		{
			// Add is forwarded, and its ref is returned for in-place initialisation.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddTransformChangedComponent(packedEntity);
		}

		public static void DelTransformChangedComponent(int packedEntity)
		{
			// This forwards delete without checking presence here.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelTransformChangedComponent(packedEntity);
		}

		public static void DelTransformChangedComponentIfPresent(int packedEntity)
		{
			// This forwards the IfPresent delete.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelTransformChangedComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTransformChangedComponent(int packedEntity)
		{
			// This forwards MarkDirty for TransformChangedComponent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyTransformChangedComponent(packedEntity);
		}
		#endregion

		#region ColliderComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ColliderComponent GetColliderComponent(int packedEntity)
		{
			// This passes back the world's reference to ColliderComponent. Writes through a ref
			// local go to the world's copy rather than to a temporary.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetColliderComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ColliderComponent GetOrAddColliderComponent(int packedEntity)
		{
			// The world's GetOrAddColliderComponent picks between the existing component and a new
			// one.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddColliderComponent(packedEntity);
		}

		public static bool HasColliderComponent(int packedEntity)
		{
			// This reports whether the world holds a ColliderComponent for this id.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasColliderComponent(packedEntity);

		}

		public static bool HasColliderComponent(int packedEntity, out ColliderComponent result)
		{
			// Storing the world in a local means GetPackedWorld runs once rather than twice for
			// this check-then-read.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasColliderComponent(packedEntity))
			{
				result = world.GetColliderComponent(packedEntity);
				return true;
			}

			// result gets default(ColliderComponent) on the absent path, as definite assignment
			// requires.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ColliderComponent AddColliderComponent(int packedEntity)
		{
			// This forwards Add and returns the reference to the new ColliderComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddColliderComponent(packedEntity);
		}

		public static void DelColliderComponent(int packedEntity)
		{
			// This forwards Del to the world with no local checks.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelColliderComponent(packedEntity);
		}

		public static void DelColliderComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent to the world.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelColliderComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyColliderComponent(int packedEntity)
		{
			// This forwards the dirty mark for ColliderComponent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyColliderComponent(packedEntity);
		}
		#endregion

		#region IterationsComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref IterationsComponent GetIterationsComponent(int packedEntity)
		{
			// The world's ref to IterationsComponent is returned directly, with no intermediate
			// copy.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetIterationsComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref IterationsComponent GetOrAddIterationsComponent(int packedEntity)
		{
			// The world, not this class, decides whether IterationsComponent is created.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddIterationsComponent(packedEntity);
		}

		public static bool HasIterationsComponent(int packedEntity)
		{
			// This forwards the presence check.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasIterationsComponent(packedEntity);

		}

		public static bool HasIterationsComponent(int packedEntity, out IterationsComponent result)
		{
			// The world is resolved once here, in contrast with the single-call wrappers, which
			// each resolve it afresh.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasIterationsComponent(packedEntity))
			{
				result = world.GetIterationsComponent(packedEntity);
				return true;
			}

			// This is the absent path: result is defaulted and the method returns false.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref IterationsComponent AddIterationsComponent(int packedEntity)
		{
			// This forwards Add; the ref returned can be used to set initial values.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddIterationsComponent(packedEntity);
		}

		public static void DelIterationsComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelIterationsComponent(packedEntity);
		}

		public static void DelIterationsComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelIterationsComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyIterationsComponent(int packedEntity)
		{
			// This forwards the MarkDirty call with the same id.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyIterationsComponent(packedEntity);
		}
		#endregion

		#region EntityDefinitionComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EntityDefinitionComponent GetEntityDefinitionComponent(int packedEntity)
		{
			// The reference returned belongs to the world's EntityDefinitionComponent storage.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetEntityDefinitionComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EntityDefinitionComponent GetOrAddEntityDefinitionComponent(int packedEntity)
		{
			// Get-or-add is left to the world's GetOrAddEntityDefinitionComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddEntityDefinitionComponent(packedEntity);
		}

		public static bool HasEntityDefinitionComponent(int packedEntity)
		{
			// This passes through the world's presence answer.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasEntityDefinitionComponent(packedEntity);

		}

		public static bool HasEntityDefinitionComponent(int packedEntity, out EntityDefinitionComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasEntityDefinitionComponent(packedEntity))
			{
				// This reads the value only when presence was confirmed by the line above.
				result = world.GetEntityDefinitionComponent(packedEntity);
				return true;
			}

			// This defaults the out value when the component is missing.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EntityDefinitionComponent AddEntityDefinitionComponent(int packedEntity)
		{
			// This forwards Add for EntityDefinitionComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddEntityDefinitionComponent(packedEntity);
		}

		public static void DelEntityDefinitionComponent(int packedEntity)
		{
			// This forwards Del, unguarded here.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelEntityDefinitionComponent(packedEntity);
		}

		public static void DelEntityDefinitionComponentIfPresent(int packedEntity)
		{
			// This forwards the IfPresent delete for EntityDefinitionComponent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelEntityDefinitionComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityDefinitionComponent(int packedEntity)
		{
			// This forwards the dirty mark.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyEntityDefinitionComponent(packedEntity);
		}
		#endregion

		#region PathComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref PathComponent GetPathComponent(int packedEntity)
		{
			// The ref for PathComponent comes from the world chosen by the packed id.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetPathComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref PathComponent GetOrAddPathComponent(int packedEntity)
		{
			// This forwards get-or-add and returns the world's reference.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddPathComponent(packedEntity);
		}

		public static bool HasPathComponent(int packedEntity)
		{
			// This forwards the presence test.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasPathComponent(packedEntity);

		}

		public static bool HasPathComponent(int packedEntity, out PathComponent result)
		{
			// One world lookup covers the check and the read.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasPathComponent(packedEntity))
			{
				result = world.GetPathComponent(packedEntity);
				return true;
			}

			// The not-found case yields default and false.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref PathComponent AddPathComponent(int packedEntity)
		{
			// This forwards Add and passes on its ref.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddPathComponent(packedEntity);
		}

		public static void DelPathComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelPathComponent(packedEntity);
		}

		public static void DelPathComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelPathComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyPathComponent(int packedEntity)
		{
			// This forwards MarkDirty for PathComponent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyPathComponent(packedEntity);
		}
		#endregion

		#region PathfinderComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref PathfinderComponent GetPathfinderComponent(int packedEntity)
		{
			// This returns the world's reference to PathfinderComponent unchanged.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetPathfinderComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref PathfinderComponent GetOrAddPathfinderComponent(int packedEntity)
		{
			// The world decides whether to add or return the existing PathfinderComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddPathfinderComponent(packedEntity);
		}

		public static bool HasPathfinderComponent(int packedEntity)
		{
			// This forwards the has-check.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasPathfinderComponent(packedEntity);

		}

		public static bool HasPathfinderComponent(int packedEntity, out PathfinderComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasPathfinderComponent(packedEntity))
			{
				// This reads the component after a confirmed presence check on the same world.
				result = world.GetPathfinderComponent(packedEntity);
				return true;
			}

			// This defaults result for an entity lacking PathfinderComponent.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref PathfinderComponent AddPathfinderComponent(int packedEntity)
		{
			// This forwards Add and returns the new component's ref.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddPathfinderComponent(packedEntity);
		}

		public static void DelPathfinderComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelPathfinderComponent(packedEntity);
		}

		public static void DelPathfinderComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelPathfinderComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyPathfinderComponent(int packedEntity)
		{
			// This forwards the dirty mark.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyPathfinderComponent(packedEntity);
		}
		#endregion

		#region RequestPathComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RequestPathComponent GetRequestPathComponent(int packedEntity)
		{
			// This gets a ref to RequestPathComponent from the resolved world.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetRequestPathComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RequestPathComponent GetOrAddRequestPathComponent(int packedEntity)
		{
			// Get-or-add is handled entirely in the world.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddRequestPathComponent(packedEntity);
		}

		public static bool HasRequestPathComponent(int packedEntity)
		{
			// This forwards the presence query.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasRequestPathComponent(packedEntity);

		}

		public static bool HasRequestPathComponent(int packedEntity, out RequestPathComponent result)
		{
			// The world is looked up once for this paired check and read.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasRequestPathComponent(packedEntity))
			{
				result = world.GetRequestPathComponent(packedEntity);
				return true;
			}

			// The missing-component path sets result to default.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RequestPathComponent AddRequestPathComponent(int packedEntity)
		{
			// This forwards Add for RequestPathComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddRequestPathComponent(packedEntity);
		}

		public static void DelRequestPathComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelRequestPathComponent(packedEntity);
		}

		public static void DelRequestPathComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelRequestPathComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyRequestPathComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyRequestPathComponent(packedEntity);
		}
		#endregion

		#region OnPathReadyComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref OnPathReadyComponent GetOnPathReadyComponent(int packedEntity)
		{
			// This returns the world's ref to OnPathReadyComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOnPathReadyComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref OnPathReadyComponent GetOrAddOnPathReadyComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddOnPathReadyComponent(packedEntity);
		}

		public static bool HasOnPathReadyComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasOnPathReadyComponent(packedEntity);

		}

		public static bool HasOnPathReadyComponent(int packedEntity, out OnPathReadyComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasOnPathReadyComponent(packedEntity))
			{
				// This reads the value after a true presence check.
				result = world.GetOnPathReadyComponent(packedEntity);
				return true;
			}

			// result is defaulted when the component is absent.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref OnPathReadyComponent AddOnPathReadyComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddOnPathReadyComponent(packedEntity);
		}

		public static void DelOnPathReadyComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelOnPathReadyComponent(packedEntity);
		}

		public static void DelOnPathReadyComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelOnPathReadyComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyOnPathReadyComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyOnPathReadyComponent(packedEntity);
		}
		#endregion

		#region CoarseGridComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref CoarseGridComponent GetCoarseGridComponent(int packedEntity)
		{
			// This returns the world's ref to CoarseGridComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetCoarseGridComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref CoarseGridComponent GetOrAddCoarseGridComponent(int packedEntity)
		{
			// The world decides between create and reuse.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddCoarseGridComponent(packedEntity);
		}

		public static bool HasCoarseGridComponent(int packedEntity)
		{
			// This forwards the presence check for CoarseGridComponent.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasCoarseGridComponent(packedEntity);

		}

		public static bool HasCoarseGridComponent(int packedEntity, out CoarseGridComponent result)
		{
			// One world lookup serves both calls in this method.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasCoarseGridComponent(packedEntity))
			{
				result = world.GetCoarseGridComponent(packedEntity);
				return true;
			}

			// This is the default out value for a missing CoarseGridComponent.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref CoarseGridComponent AddCoarseGridComponent(int packedEntity)
		{
			// This forwards Add and returns its ref.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddCoarseGridComponent(packedEntity);
		}

		public static void DelCoarseGridComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelCoarseGridComponent(packedEntity);
		}

		public static void DelCoarseGridComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelCoarseGridComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyCoarseGridComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyCoarseGridComponent(packedEntity);
		}
		#endregion

		#region StopPathfinderComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref StopPathfinderComponent GetStopPathfinderComponent(int packedEntity)
		{
			// This returns the world's reference to StopPathfinderComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetStopPathfinderComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref StopPathfinderComponent GetOrAddStopPathfinderComponent(int packedEntity)
		{
			// This forwards get-or-add to the world.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddStopPathfinderComponent(packedEntity);
		}

		public static bool HasStopPathfinderComponent(int packedEntity)
		{
			// This forwards the presence check.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasStopPathfinderComponent(packedEntity);

		}

		public static bool HasStopPathfinderComponent(int packedEntity, out StopPathfinderComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasStopPathfinderComponent(packedEntity))
			{
				// This is read only when the check above succeeded.
				result = world.GetStopPathfinderComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref StopPathfinderComponent AddStopPathfinderComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddStopPathfinderComponent(packedEntity);
		}

		public static void DelStopPathfinderComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelStopPathfinderComponent(packedEntity);
		}

		public static void DelStopPathfinderComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelStopPathfinderComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyStopPathfinderComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyStopPathfinderComponent(packedEntity);
		}
		#endregion

		#region PatrolComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref PatrolComponent GetPatrolComponent(int packedEntity)
		{
			// This returns the world's ref to PatrolComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetPatrolComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref PatrolComponent GetOrAddPatrolComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddPatrolComponent(packedEntity);
		}

		public static bool HasPatrolComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasPatrolComponent(packedEntity);

		}

		public static bool HasPatrolComponent(int packedEntity, out PatrolComponent result)
		{
			// The world is resolved once for the check and the read.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasPatrolComponent(packedEntity))
			{
				result = world.GetPatrolComponent(packedEntity);
				return true;
			}

			// This defaults result when PatrolComponent is missing.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref PatrolComponent AddPatrolComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddPatrolComponent(packedEntity);
		}

		public static void DelPatrolComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelPatrolComponent(packedEntity);
		}

		public static void DelPatrolComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelPatrolComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyPatrolComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyPatrolComponent(packedEntity);
		}
		#endregion

		#region EntityInfoComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EntityInfoComponent GetEntityInfoComponent(int packedEntity)
		{
			// This returns the world's ref to EntityInfoComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetEntityInfoComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EntityInfoComponent GetOrAddEntityInfoComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddEntityInfoComponent(packedEntity);
		}

		public static bool HasEntityInfoComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasEntityInfoComponent(packedEntity);

		}

		public static bool HasEntityInfoComponent(int packedEntity, out EntityInfoComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasEntityInfoComponent(packedEntity))
			{
				// This reads after a confirmed presence check.
				result = world.GetEntityInfoComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is absent.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EntityInfoComponent AddEntityInfoComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddEntityInfoComponent(packedEntity);
		}

		public static void DelEntityInfoComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelEntityInfoComponent(packedEntity);
		}

		public static void DelEntityInfoComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelEntityInfoComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityInfoComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyEntityInfoComponent(packedEntity);
		}
		#endregion

		#region AudioAmbientComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AudioAmbientComponent GetAudioAmbientComponent(int packedEntity)
		{
			// This returns the world's ref to AudioAmbientComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetAudioAmbientComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AudioAmbientComponent GetOrAddAudioAmbientComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddAudioAmbientComponent(packedEntity);
		}

		public static bool HasAudioAmbientComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasAudioAmbientComponent(packedEntity);

		}

		public static bool HasAudioAmbientComponent(int packedEntity, out AudioAmbientComponent result)
		{
			// There is a single world lookup for the paired calls.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasAudioAmbientComponent(packedEntity))
			{
				result = world.GetAudioAmbientComponent(packedEntity);
				return true;
			}

			// This defaults result on the missing path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AudioAmbientComponent AddAudioAmbientComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddAudioAmbientComponent(packedEntity);
		}

		public static void DelAudioAmbientComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelAudioAmbientComponent(packedEntity);
		}

		public static void DelAudioAmbientComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelAudioAmbientComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAudioAmbientComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyAudioAmbientComponent(packedEntity);
		}
		#endregion

		#region AudioOnClickComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AudioOnClickComponent GetAudioOnClickComponent(int packedEntity)
		{
			// This returns the world's ref to AudioOnClickComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetAudioOnClickComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AudioOnClickComponent GetOrAddAudioOnClickComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddAudioOnClickComponent(packedEntity);
		}

		public static bool HasAudioOnClickComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasAudioOnClickComponent(packedEntity);

		}

		public static bool HasAudioOnClickComponent(int packedEntity, out AudioOnClickComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasAudioOnClickComponent(packedEntity))
			{
				// This reads after the presence check.
				result = world.GetAudioOnClickComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is absent.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AudioOnClickComponent AddAudioOnClickComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddAudioOnClickComponent(packedEntity);
		}

		public static void DelAudioOnClickComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelAudioOnClickComponent(packedEntity);
		}

		public static void DelAudioOnClickComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelAudioOnClickComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAudioOnClickComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyAudioOnClickComponent(packedEntity);
		}
		#endregion

		#region ChildrenComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChildrenComponent GetChildrenComponent(int packedEntity)
		{
			// This returns the world's ref to ChildrenComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetChildrenComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChildrenComponent GetOrAddChildrenComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddChildrenComponent(packedEntity);
		}

		public static bool HasChildrenComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasChildrenComponent(packedEntity);

		}

		public static bool HasChildrenComponent(int packedEntity, out ChildrenComponent result)
		{
			// The world is resolved once here.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasChildrenComponent(packedEntity))
			{
				result = world.GetChildrenComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChildrenComponent AddChildrenComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddChildrenComponent(packedEntity);
		}

		public static void DelChildrenComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelChildrenComponent(packedEntity);
		}

		public static void DelChildrenComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelChildrenComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChildrenComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyChildrenComponent(packedEntity);
		}
		#endregion

		#region ChangeGroundTypeComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChangeGroundTypeComponent GetChangeGroundTypeComponent(int packedEntity)
		{
			// This returns the world's ref to ChangeGroundTypeComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetChangeGroundTypeComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChangeGroundTypeComponent GetOrAddChangeGroundTypeComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddChangeGroundTypeComponent(packedEntity);
		}

		public static bool HasChangeGroundTypeComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasChangeGroundTypeComponent(packedEntity);

		}

		public static bool HasChangeGroundTypeComponent(int packedEntity, out ChangeGroundTypeComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasChangeGroundTypeComponent(packedEntity))
			{
				// This reads after a true check.
				result = world.GetChangeGroundTypeComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChangeGroundTypeComponent AddChangeGroundTypeComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddChangeGroundTypeComponent(packedEntity);
		}

		public static void DelChangeGroundTypeComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelChangeGroundTypeComponent(packedEntity);
		}

		public static void DelChangeGroundTypeComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelChangeGroundTypeComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChangeGroundTypeComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyChangeGroundTypeComponent(packedEntity);
		}
		#endregion

		#region HighlightingComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref HighlightingComponent GetHighlightingComponent(int packedEntity)
		{
			// This returns the world's ref to HighlightingComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetHighlightingComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref HighlightingComponent GetOrAddHighlightingComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddHighlightingComponent(packedEntity);
		}

		public static bool HasHighlightingComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasHighlightingComponent(packedEntity);

		}

		public static bool HasHighlightingComponent(int packedEntity, out HighlightingComponent result)
		{
			// There is a single world lookup for the check and the read.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasHighlightingComponent(packedEntity))
			{
				result = world.GetHighlightingComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is missing.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref HighlightingComponent AddHighlightingComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddHighlightingComponent(packedEntity);
		}

		public static void DelHighlightingComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelHighlightingComponent(packedEntity);
		}

		public static void DelHighlightingComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelHighlightingComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyHighlightingComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyHighlightingComponent(packedEntity);
		}
		#endregion

		#region ChangedComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChangedComponent GetChangedComponent(int packedEntity)
		{
			// This returns the world's ref to ChangedComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetChangedComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChangedComponent GetOrAddChangedComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddChangedComponent(packedEntity);
		}

		public static bool HasChangedComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasChangedComponent(packedEntity);

		}

		public static bool HasChangedComponent(int packedEntity, out ChangedComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasChangedComponent(packedEntity))
			{
				// This reads after the presence check.
				result = world.GetChangedComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChangedComponent AddChangedComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddChangedComponent(packedEntity);
		}

		public static void DelChangedComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelChangedComponent(packedEntity);
		}

		public static void DelChangedComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelChangedComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChangedComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyChangedComponent(packedEntity);
		}
		#endregion

		#region LockedEntityComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref LockedEntityComponent GetLockedEntityComponent(int packedEntity)
		{
			// This returns the world's ref to LockedEntityComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetLockedEntityComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref LockedEntityComponent GetOrAddLockedEntityComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddLockedEntityComponent(packedEntity);
		}

		public static bool HasLockedEntityComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasLockedEntityComponent(packedEntity);

		}

		public static bool HasLockedEntityComponent(int packedEntity, out LockedEntityComponent result)
		{
			// The world is resolved once for both calls.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasLockedEntityComponent(packedEntity))
			{
				result = world.GetLockedEntityComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is absent.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref LockedEntityComponent AddLockedEntityComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddLockedEntityComponent(packedEntity);
		}

		public static void DelLockedEntityComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelLockedEntityComponent(packedEntity);
		}

		public static void DelLockedEntityComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelLockedEntityComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyLockedEntityComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyLockedEntityComponent(packedEntity);
		}
		#endregion

		#region ChangeAnimationComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChangeAnimationComponent GetChangeAnimationComponent(int packedEntity)
		{
			// This returns the world's ref to ChangeAnimationComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetChangeAnimationComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChangeAnimationComponent GetOrAddChangeAnimationComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddChangeAnimationComponent(packedEntity);
		}

		public static bool HasChangeAnimationComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasChangeAnimationComponent(packedEntity);

		}

		public static bool HasChangeAnimationComponent(int packedEntity, out ChangeAnimationComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasChangeAnimationComponent(packedEntity))
			{
				// This reads after a true check.
				result = world.GetChangeAnimationComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ChangeAnimationComponent AddChangeAnimationComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddChangeAnimationComponent(packedEntity);
		}

		public static void DelChangeAnimationComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelChangeAnimationComponent(packedEntity);
		}

		public static void DelChangeAnimationComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelChangeAnimationComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChangeAnimationComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyChangeAnimationComponent(packedEntity);
		}
		#endregion

		#region AnimationPathfinderComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AnimationPathfinderComponent GetAnimationPathfinderComponent(int packedEntity)
		{
			// This returns the world's ref to AnimationPathfinderComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetAnimationPathfinderComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AnimationPathfinderComponent GetOrAddAnimationPathfinderComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddAnimationPathfinderComponent(packedEntity);
		}

		public static bool HasAnimationPathfinderComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasAnimationPathfinderComponent(packedEntity);

		}

		public static bool HasAnimationPathfinderComponent(int packedEntity, out AnimationPathfinderComponent result)
		{
			// There is a single world lookup here.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasAnimationPathfinderComponent(packedEntity))
			{
				result = world.GetAnimationPathfinderComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is missing.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AnimationPathfinderComponent AddAnimationPathfinderComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddAnimationPathfinderComponent(packedEntity);
		}

		public static void DelAnimationPathfinderComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelAnimationPathfinderComponent(packedEntity);
		}

		public static void DelAnimationPathfinderComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelAnimationPathfinderComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAnimationPathfinderComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyAnimationPathfinderComponent(packedEntity);
		}
		#endregion

		#region UnitRelevantComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref UnitRelevantComponent GetUnitRelevantComponent(int packedEntity)
		{
			// This returns the world's ref to UnitRelevantComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetUnitRelevantComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref UnitRelevantComponent GetOrAddUnitRelevantComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddUnitRelevantComponent(packedEntity);
		}

		public static bool HasUnitRelevantComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasUnitRelevantComponent(packedEntity);

		}

		public static bool HasUnitRelevantComponent(int packedEntity, out UnitRelevantComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasUnitRelevantComponent(packedEntity))
			{
				// This reads after the presence check.
				result = world.GetUnitRelevantComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref UnitRelevantComponent AddUnitRelevantComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddUnitRelevantComponent(packedEntity);
		}

		public static void DelUnitRelevantComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelUnitRelevantComponent(packedEntity);
		}

		public static void DelUnitRelevantComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelUnitRelevantComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyUnitRelevantComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyUnitRelevantComponent(packedEntity);
		}
		#endregion

		#region ParentComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ParentComponent GetParentComponent(int packedEntity)
		{
			// This returns the world's ref to ParentComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetParentComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ParentComponent GetOrAddParentComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddParentComponent(packedEntity);
		}

		public static bool HasParentComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasParentComponent(packedEntity);

		}

		public static bool HasParentComponent(int packedEntity, out ParentComponent result)
		{
			// The world is resolved once for the check and the read.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasParentComponent(packedEntity))
			{
				result = world.GetParentComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is absent.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ParentComponent AddParentComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddParentComponent(packedEntity);
		}

		public static void DelParentComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelParentComponent(packedEntity);
		}

		public static void DelParentComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelParentComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyParentComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyParentComponent(packedEntity);
		}
		#endregion

		#region NavGraphCutComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref NavGraphCutComponent GetNavGraphCutComponent(int packedEntity)
		{
			// This returns the world's ref to NavGraphCutComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetNavGraphCutComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref NavGraphCutComponent GetOrAddNavGraphCutComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddNavGraphCutComponent(packedEntity);
		}

		public static bool HasNavGraphCutComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasNavGraphCutComponent(packedEntity);

		}

		public static bool HasNavGraphCutComponent(int packedEntity, out NavGraphCutComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasNavGraphCutComponent(packedEntity))
			{
				// This reads after a true check.
				result = world.GetNavGraphCutComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref NavGraphCutComponent AddNavGraphCutComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddNavGraphCutComponent(packedEntity);
		}

		public static void DelNavGraphCutComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelNavGraphCutComponent(packedEntity);
		}

		public static void DelNavGraphCutComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelNavGraphCutComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyNavGraphCutComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyNavGraphCutComponent(packedEntity);
		}
		#endregion

		#region LightsComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref LightsComponent GetLightsComponent(int packedEntity)
		{
			// This returns the world's ref to LightsComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetLightsComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref LightsComponent GetOrAddLightsComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddLightsComponent(packedEntity);
		}

		public static bool HasLightsComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasLightsComponent(packedEntity);

		}

		public static bool HasLightsComponent(int packedEntity, out LightsComponent result)
		{
			// There is a single world lookup here.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasLightsComponent(packedEntity))
			{
				result = world.GetLightsComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is missing.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref LightsComponent AddLightsComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddLightsComponent(packedEntity);
		}

		public static void DelLightsComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelLightsComponent(packedEntity);
		}

		public static void DelLightsComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelLightsComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyLightsComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyLightsComponent(packedEntity);
		}
		#endregion

		#region AudioVehicleComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AudioVehicleComponent GetAudioVehicleComponent(int packedEntity)
		{
			// This returns the world's ref to AudioVehicleComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetAudioVehicleComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AudioVehicleComponent GetOrAddAudioVehicleComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddAudioVehicleComponent(packedEntity);
		}

		public static bool HasAudioVehicleComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasAudioVehicleComponent(packedEntity);

		}

		public static bool HasAudioVehicleComponent(int packedEntity, out AudioVehicleComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasAudioVehicleComponent(packedEntity))
			{
				// This reads after the presence check.
				result = world.GetAudioVehicleComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref AudioVehicleComponent AddAudioVehicleComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddAudioVehicleComponent(packedEntity);
		}

		public static void DelAudioVehicleComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelAudioVehicleComponent(packedEntity);
		}

		public static void DelAudioVehicleComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelAudioVehicleComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAudioVehicleComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyAudioVehicleComponent(packedEntity);
		}
		#endregion

		#region EffectComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EffectComponent GetEffectComponent(int packedEntity)
		{
			// This returns the world's ref to EffectComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetEffectComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EffectComponent GetOrAddEffectComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddEffectComponent(packedEntity);
		}

		public static bool HasEffectComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasEffectComponent(packedEntity);

		}

		public static bool HasEffectComponent(int packedEntity, out EffectComponent result)
		{
			// The world is resolved once for both calls.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasEffectComponent(packedEntity))
			{
				result = world.GetEffectComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is absent.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref EffectComponent AddEffectComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddEffectComponent(packedEntity);
		}

		public static void DelEffectComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelEffectComponent(packedEntity);
		}

		public static void DelEffectComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelEffectComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEffectComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyEffectComponent(packedEntity);
		}
		#endregion

		#region TimeoutComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TimeoutComponent GetTimeoutComponent(int packedEntity)
		{
			// This returns the world's ref to TimeoutComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetTimeoutComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TimeoutComponent GetOrAddTimeoutComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddTimeoutComponent(packedEntity);
		}

		public static bool HasTimeoutComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasTimeoutComponent(packedEntity);

		}

		public static bool HasTimeoutComponent(int packedEntity, out TimeoutComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasTimeoutComponent(packedEntity))
			{
				// This reads after a true check.
				result = world.GetTimeoutComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref TimeoutComponent AddTimeoutComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddTimeoutComponent(packedEntity);
		}

		public static void DelTimeoutComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelTimeoutComponent(packedEntity);
		}

		public static void DelTimeoutComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelTimeoutComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTimeoutComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyTimeoutComponent(packedEntity);
		}
		#endregion

		#region RuinSetGroundTypesComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RuinSetGroundTypesComponent GetRuinSetGroundTypesComponent(int packedEntity)
		{
			// This returns the world's ref to RuinSetGroundTypesComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetRuinSetGroundTypesComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RuinSetGroundTypesComponent GetOrAddRuinSetGroundTypesComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddRuinSetGroundTypesComponent(packedEntity);
		}

		public static bool HasRuinSetGroundTypesComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasRuinSetGroundTypesComponent(packedEntity);

		}

		public static bool HasRuinSetGroundTypesComponent(int packedEntity, out RuinSetGroundTypesComponent result)
		{
			// There is a single world lookup here.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasRuinSetGroundTypesComponent(packedEntity))
			{
				result = world.GetRuinSetGroundTypesComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is missing.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RuinSetGroundTypesComponent AddRuinSetGroundTypesComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddRuinSetGroundTypesComponent(packedEntity);
		}

		public static void DelRuinSetGroundTypesComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelRuinSetGroundTypesComponent(packedEntity);
		}

		public static void DelRuinSetGroundTypesComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelRuinSetGroundTypesComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyRuinSetGroundTypesComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyRuinSetGroundTypesComponent(packedEntity);
		}
		#endregion

		#region RuinSetComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RuinSetComponent GetRuinSetComponent(int packedEntity)
		{
			// This returns the world's ref to RuinSetComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetRuinSetComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RuinSetComponent GetOrAddRuinSetComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddRuinSetComponent(packedEntity);
		}

		public static bool HasRuinSetComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasRuinSetComponent(packedEntity);

		}

		public static bool HasRuinSetComponent(int packedEntity, out RuinSetComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasRuinSetComponent(packedEntity))
			{
				// This reads after the presence check.
				result = world.GetRuinSetComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RuinSetComponent AddRuinSetComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddRuinSetComponent(packedEntity);
		}

		public static void DelRuinSetComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelRuinSetComponent(packedEntity);
		}

		public static void DelRuinSetComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelRuinSetComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyRuinSetComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyRuinSetComponent(packedEntity);
		}
		#endregion

		#region SpawnChildEntityComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref SpawnChildEntityComponent GetSpawnChildEntityComponent(int packedEntity)
		{
			// This returns the world's ref to SpawnChildEntityComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetSpawnChildEntityComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref SpawnChildEntityComponent GetOrAddSpawnChildEntityComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddSpawnChildEntityComponent(packedEntity);
		}

		public static bool HasSpawnChildEntityComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasSpawnChildEntityComponent(packedEntity);

		}

		public static bool HasSpawnChildEntityComponent(int packedEntity, out SpawnChildEntityComponent result)
		{
			// The world is resolved once for the check and the read.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasSpawnChildEntityComponent(packedEntity))
			{
				result = world.GetSpawnChildEntityComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is absent.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref SpawnChildEntityComponent AddSpawnChildEntityComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddSpawnChildEntityComponent(packedEntity);
		}

		public static void DelSpawnChildEntityComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelSpawnChildEntityComponent(packedEntity);
		}

		public static void DelSpawnChildEntityComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelSpawnChildEntityComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtySpawnChildEntityComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtySpawnChildEntityComponent(packedEntity);
		}
		#endregion

		#region GrowComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref GrowComponent GetGrowComponent(int packedEntity)
		{
			// This returns the world's ref to GrowComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetGrowComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref GrowComponent GetOrAddGrowComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddGrowComponent(packedEntity);
		}

		public static bool HasGrowComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasGrowComponent(packedEntity);

		}

		public static bool HasGrowComponent(int packedEntity, out GrowComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasGrowComponent(packedEntity))
			{
				// This reads after a true check.
				result = world.GetGrowComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref GrowComponent AddGrowComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddGrowComponent(packedEntity);
		}

		public static void DelGrowComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelGrowComponent(packedEntity);
		}

		public static void DelGrowComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelGrowComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyGrowComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyGrowComponent(packedEntity);
		}
		#endregion

		#region FluffPathComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref FluffPathComponent GetFluffPathComponent(int packedEntity)
		{
			// This returns the world's ref to FluffPathComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetFluffPathComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref FluffPathComponent GetOrAddFluffPathComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddFluffPathComponent(packedEntity);
		}

		public static bool HasFluffPathComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasFluffPathComponent(packedEntity);

		}

		public static bool HasFluffPathComponent(int packedEntity, out FluffPathComponent result)
		{
			// There is a single world lookup here.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasFluffPathComponent(packedEntity))
			{
				result = world.GetFluffPathComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is missing.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref FluffPathComponent AddFluffPathComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddFluffPathComponent(packedEntity);
		}

		public static void DelFluffPathComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelFluffPathComponent(packedEntity);
		}

		public static void DelFluffPathComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelFluffPathComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyFluffPathComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyFluffPathComponent(packedEntity);
		}
		#endregion

		#region RuinSetEntityComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RuinSetEntityComponent GetRuinSetEntityComponent(int packedEntity)
		{
			// This returns the world's ref to RuinSetEntityComponent.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetRuinSetEntityComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RuinSetEntityComponent GetOrAddRuinSetEntityComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddRuinSetEntityComponent(packedEntity);
		}

		public static bool HasRuinSetEntityComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasRuinSetEntityComponent(packedEntity);

		}

		public static bool HasRuinSetEntityComponent(int packedEntity, out RuinSetEntityComponent result)
		{
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasRuinSetEntityComponent(packedEntity))
			{
				// This reads after the presence check.
				result = world.GetRuinSetEntityComponent(packedEntity);
				return true;
			}

			// This defaults result on the absent path.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref RuinSetEntityComponent AddRuinSetEntityComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddRuinSetEntityComponent(packedEntity);
		}

		public static void DelRuinSetEntityComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelRuinSetEntityComponent(packedEntity);
		}

		public static void DelRuinSetEntityComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelRuinSetEntityComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyRuinSetEntityComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyRuinSetEntityComponent(packedEntity);
		}
		#endregion

		#region ZoneBuffComponent-Leopotam.EcsLite.IEcsComponent

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ZoneBuffComponent GetZoneBuffComponent(int packedEntity)
		{
			// This returns the world's ref to ZoneBuffComponent, the last component wrapped before
			// the tag helpers.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetZoneBuffComponent(packedEntity);
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ZoneBuffComponent GetOrAddZoneBuffComponent(int packedEntity)
		{
			// This forwards get-or-add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetOrAddZoneBuffComponent(packedEntity);
		}

		public static bool HasZoneBuffComponent(int packedEntity)
		{
			// This forwards has.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasZoneBuffComponent(packedEntity);

		}

		public static bool HasZoneBuffComponent(int packedEntity, out ZoneBuffComponent result)
		{
			// The world is resolved once for the check and the read.
			var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
			if (world.HasZoneBuffComponent(packedEntity))
			{
				result = world.GetZoneBuffComponent(packedEntity);
				return true;
			}

			// This defaults result when the component is absent.
			result = default;
			return false;
		}

		/// <summary>
		/// Returns ref code lint.
		/// </summary>
		public static ref ZoneBuffComponent AddZoneBuffComponent(int packedEntity)
		{
			// This forwards Add.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddZoneBuffComponent(packedEntity);
		}

		public static void DelZoneBuffComponent(int packedEntity)
		{
			// This forwards Del.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelZoneBuffComponent(packedEntity);
		}

		public static void DelZoneBuffComponentIfPresent(int packedEntity)
		{
			// This forwards DelIfPresent.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).DelZoneBuffComponentIfPresent(packedEntity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyZoneBuffComponent(int packedEntity)
		{
			// This forwards MarkDirty.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).MarkDirtyZoneBuffComponent(packedEntity);
		}
		#endregion
		#region CommonEntityExtensions

		/// <summary>
		/// The single-tag form passes the ulong tag through untouched. Combining or validating bits
		/// is left to the world's AddTag.
		/// </summary>
		public static void AddTag(int packedEntity, ulong tag1)
		{
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddTag(packedEntity, tag1);
		}

		/// <summary>
		/// The two-tag overload maps one to one onto the world's two-argument AddTag, in the same
		/// argument order. No combined mask is built here.
		/// </summary>
		public static void AddTag(int packedEntity, ulong tag1, ulong tag2)
		{
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddTag(packedEntity, tag1, tag2);
		}

		/// <summary>
		/// Three tags is the largest overload this class offers; there is no params form. Callers
		/// with more tags chain calls, and each call resolves the world again.
		/// </summary>
		public static void AddTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3)
		{
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).AddTag(packedEntity, tag1, tag2, tag3);
		}

		public static ulong GetTagMask(int packedEntity)
		{
			// The world's ulong mask for the entity is returned unchanged. A read here followed by
			// a SetTagMask call is two separate world lookups, and nothing in this class ties them
			// together.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetTagMask(packedEntity);
		}

		/// <summary>
		/// This will reset the mask value
		/// </summary>
		public static void SetTagMask(int packedEntity, ulong setMask)
		{
			// Unlike AddTag and RemoveTag, this takes one whole ulong mask rather than individual
			// tags. The value is forwarded exactly as given.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).SetTagMask(packedEntity, setMask);
		}

		public static void RemoveTag(int packedEntity, ulong tag1)
		{
			// The single tag is forwarded to the world's RemoveTag; the wrapper does no bit
			// arithmetic.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).RemoveTag(packedEntity, tag1);
		}

		public static void RemoveTag(int packedEntity, ulong tag1, ulong tag2)
		{
			// The two-tag removal forwards both values, in order, to the matching world overload.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).RemoveTag(packedEntity, tag1, tag2);
		}

		public static void RemoveTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3)
		{
			// The three-tag removal mirrors the three-tag AddTag overload, with the same argument
			// order.
			EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).RemoveTag(packedEntity, tag1, tag2, tag3);
		}
		#endregion

		#region CommonEntityMasksProcessMask

		public static bool HasTagAll(int packedEntity, ulong bitmask)
		{
			// The bitmask is passed as given, and the bool comes from the world's HasTagAll. The
			// wrapper does not compare it against GetTagMask.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasTagAll(packedEntity, bitmask);
		}

		public static bool HasTagSome(int packedEntity, ulong bitmask)
		{
			// This is the companion of HasTagAll; both the mask and the result pass through
			// unchanged.
			return EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).HasTagSome(packedEntity, bitmask);
		}
		#endregion

		public static ref EcsWorld.EntityData GetEntityData(int packedEntity)
		{
			// This returns a ref to the world's EcsWorld.EntityData entry for this packed id.
			// Binding it with ref var lets edits reach the world's entry directly rather than a
			// local copy.
			return ref EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity).GetEntityData(packedEntity);
		}
	}
}

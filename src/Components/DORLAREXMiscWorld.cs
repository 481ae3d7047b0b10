/*
 * Gives static, entity-only access to the components and tags of an EZMiscWorld. Every method
 * takes a packed entity int and asks Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld> to find
 * the owning world from that int alone. It then passes the same int, unchanged, to the instance
 * method of the same name on that world. Each component type gets the same eight entry points:
 * Get, GetOrAdd, Has, a Has overload with an out value, Add, Del, DelIfPresent and MarkDirty. The
 * class keeps no state, so the world is looked up again on every call. Ref-returning members hand
 * back the world's own references, so writes through them land in the world directly.
 */
namespace Components
{
	/// <summary>
	/// Has no fields and only static members, so callers never create or share an instance of it.
	/// All data lives in the EZMiscWorld found per call, so no ordering between calls is needed
	/// here.
	/// </summary>
	public class DORLAREXMiscWorld
	{
		/// <summary>
		/// Returns by ref, so a caller can change fields through the result and the change lands in
		/// the variable the world referenced, with no copy-back step. The packed int is used both
		/// to find the world and as the argument to it.
		/// </summary>
		public static ref TransformComponent GetTransformComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetTransformComponent(packedEntity); }
		/// <summary>
		/// Forwards a combined check-and-insert in one call. The world lookup therefore runs once,
		/// where HasTransformComponent followed by AddTransformComponent would run it twice.
		/// </summary>
		public static ref TransformComponent GetOrAddTransformComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddTransformComponent(packedEntity); }
		/// <summary>
		/// Answers presence only. Reading the value afterwards with GetTransformComponent looks the
		/// world up a second time, which the out overload below avoids.
		/// </summary>
		public static bool HasTransformComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasTransformComponent(packedEntity); }
		/// <summary>
		/// Try-style read that returns presence and the value together.
		/// </summary>
		public static bool HasTransformComponent(int packedEntity, out TransformComponent result)
		{
			// The world is stored in a local, so the presence test and the read both go to the
			// same instance and GetPackedWorld runs only once for this method.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// GetTransformComponent is reached only after this test succeeds, so this method never
			// calls the getter for an entity that lacks the component.
			if (world.HasTransformComponent(packedEntity))
			{
				// The value read through the world's ref is assigned to the out variable.
				// Reassigning result later does not change what the world holds; use
				// GetTransformComponent to edit in place.
				result = world.GetTransformComponent(packedEntity);
				return true;
			}

			// On a miss the out value is the type's default. Callers must test the returned bool
			// rather than inspect result; for example, an entity without the component yields
			// false plus default.
			result = default;
			return false;
		}
		/// <summary>
		/// Returns by ref, so the caller can set fields on the newly attached component right away,
		/// without a second lookup through GetTransformComponent.
		/// </summary>
		public static ref TransformComponent AddTransformComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddTransformComponent(packedEntity); }
		/// <summary>
		/// Forwards removal unchanged. This wrapper adds no presence check of its own, so what
		/// happens for an entity without the component is up to the world's method.
		/// </summary>
		public static void DelTransformComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelTransformComponent(packedEntity); }
		/// <summary>
		/// Passes through to the world's IfPresent method of the same name; like Del, it takes only
		/// the packed entity and returns nothing.
		/// </summary>
		public static void DelTransformComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelTransformComponentIfPresent(packedEntity); }
		/// <summary>
		/// AggressiveInlining asks the JIT to inline this wrapper at call sites, leaving only the
		/// world lookup and the forwarded call. Among the per-component wrappers, only the
		/// MarkDirty ones carry this hint.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTransformComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyTransformComponent(packedEntity); }

		/// <summary>
		/// Like every getter here, it does no presence check before forwarding. When presence is
		/// uncertain, use HasRenderComponent first, or GetOrAddRenderComponent.
		/// </summary>
		public static ref RenderComponent GetRenderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetRenderComponent(packedEntity); }
		/// <summary>
		/// Use this when a RenderComponent may or may not exist yet. It forwards once, so the
		/// packed world lookup happens a single time.
		/// </summary>
		public static ref RenderComponent GetOrAddRenderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddRenderComponent(packedEntity); }
		/// <summary>
		/// Returns only a bool. Pair it with the out overload when the value is needed too, to save
		/// a second world lookup.
		/// </summary>
		public static bool HasRenderComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasRenderComponent(packedEntity); }
		public static bool HasRenderComponent(int packedEntity, out RenderComponent result)
		{
			// One GetPackedWorld call serves both the Has and the Get below, where calling the two
			// public wrappers in turn would resolve the world twice.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasRenderComponent(packedEntity))
			{
				// Runs only on the true branch, so the read never happens for an entity the world
				// reports as lacking RenderComponent.
				result = world.GetRenderComponent(packedEntity);
				return true;
			}

			// Reached only when the test failed. Assigning default keeps the out parameter
			// definitely assigned on every path, as C# requires.
			result = default;
			return false;
		}
		/// <summary>
		/// The ref return lets the new RenderComponent be filled in place right after it is
		/// attached.
		/// </summary>
		public static ref RenderComponent AddRenderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddRenderComponent(packedEntity); }
		public static void DelRenderComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelRenderComponent(packedEntity); }
		public static void DelRenderComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelRenderComponentIfPresent(packedEntity); }
		/// <summary>
		/// Carries the same inline hint as the other MarkDirty wrappers; the packed entity goes on
		/// unchanged.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyRenderComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyRenderComponent(packedEntity); }

		/// <summary>
		/// Ref getter for DirtyComponent. The reference comes straight from the world's method, so
		/// it points at the same variable every other ref to this component points at.
		/// </summary>
		public static ref DirtyComponent GetDirtyComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetDirtyComponent(packedEntity); }
		/// <summary>
		/// Single forwarded call for get-or-create of DirtyComponent, returned by ref so the caller
		/// can edit it at once.
		/// </summary>
		public static ref DirtyComponent GetOrAddDirtyComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddDirtyComponent(packedEntity); }
		public static bool HasDirtyComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasDirtyComponent(packedEntity); }
		/// <summary>
		/// Out variant for DirtyComponent: one world lookup, then a presence test, then a read only
		/// if the test passes.
		/// </summary>
		public static bool HasDirtyComponent(int packedEntity, out DirtyComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasDirtyComponent(packedEntity))
			{
				// result holds the value read through the ref, not the ref itself. Later edits
				// must go through GetDirtyComponent to reach the stored component.
				result = world.GetDirtyComponent(packedEntity);
				return true;
			}

			// A missing DirtyComponent gives default here, and the false return is the only
			// reliable signal of absence.
			result = default;
			return false;
		}
		/// <summary>
		/// Attaches DirtyComponent and hands back a ref to it for in-place setup.
		/// </summary>
		public static ref DirtyComponent AddDirtyComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddDirtyComponent(packedEntity); }
		public static void DelDirtyComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelDirtyComponent(packedEntity); }
		public static void DelDirtyComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelDirtyComponentIfPresent(packedEntity); }
		/// <summary>
		/// MarkDirtyDirtyComponent is the MarkDirty entry point for DirtyComponent and forwards the
		/// packed entity like the others.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyDirtyComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyDirtyComponent(packedEntity); }

		/// <summary>
		/// Returns the world's ref for DataWatchComponent. Writes through it need no further call
		/// to take effect.
		/// </summary>
		public static ref DataWatchComponent GetDataWatchComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetDataWatchComponent(packedEntity); }
		/// <summary>
		/// Prefer this over a Has check followed by Add when creating on demand: it costs one world
		/// lookup instead of two.
		/// </summary>
		public static ref DataWatchComponent GetOrAddDataWatchComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddDataWatchComponent(packedEntity); }
		public static bool HasDataWatchComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasDataWatchComponent(packedEntity); }
		/// <summary>
		/// Fetches DataWatchComponent by value when present; the bool tells whether result is
		/// meaningful.
		/// </summary>
		public static bool HasDataWatchComponent(int packedEntity, out DataWatchComponent result)
		{
			// The local world keeps both calls below on the same instance found from this packed
			// int.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasDataWatchComponent(packedEntity))
			{
				// Copies what the world's ref points at into result at the moment of the call.
				// Later changes in the world are not reflected in result.
				result = world.GetDataWatchComponent(packedEntity);
				return true;
			}

			// With no DataWatchComponent on the entity, result is default and false is returned.
			result = default;
			return false;
		}
		/// <summary>
		/// Ref return from Add allows initialising the new DataWatchComponent without a second
		/// lookup.
		/// </summary>
		public static ref DataWatchComponent AddDataWatchComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddDataWatchComponent(packedEntity); }
		/// <summary>
		/// Pure forwarding; the wrapper neither checks presence nor catches anything the world
		/// raises.
		/// </summary>
		public static void DelDataWatchComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelDataWatchComponent(packedEntity); }
		public static void DelDataWatchComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelDataWatchComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyDataWatchComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyDataWatchComponent(packedEntity); }

		/// <summary>
		/// Ref getter for TimerComponent. Because the result is a ref, a caller can change a field
		/// in place each frame without reading and writing back.
		/// </summary>
		public static ref TimerComponent GetTimerComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetTimerComponent(packedEntity); }
		/// <summary>
		/// Forwards get-or-create for TimerComponent in one call, with one world lookup.
		/// </summary>
		public static ref TimerComponent GetOrAddTimerComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddTimerComponent(packedEntity); }
		public static bool HasTimerComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasTimerComponent(packedEntity); }
		/// <summary>
		/// Try-read for TimerComponent returning presence plus value.
		/// </summary>
		public static bool HasTimerComponent(int packedEntity, out TimerComponent result)
		{
			// Caching the world in a local keeps the lookup to one call for this method.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasTimerComponent(packedEntity))
			{
				// Reached only after HasTimerComponent reports true on the same world, so the
				// getter is never called on a miss here.
				result = world.GetTimerComponent(packedEntity);
				return true;
			}

			// Default stands in for the absent TimerComponent; check the returned bool before
			// using result.
			result = default;
			return false;
		}
		/// <summary>
		/// Attaches TimerComponent; the returned ref is where initial values should be written.
		/// </summary>
		public static ref TimerComponent AddTimerComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddTimerComponent(packedEntity); }
		public static void DelTimerComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelTimerComponent(packedEntity); }
		public static void DelTimerComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelTimerComponentIfPresent(packedEntity); }
		/// <summary>
		/// Inline hint again applies only to the MarkDirty forwarder.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTimerComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyTimerComponent(packedEntity); }

		/// <summary>
		/// Like the other getters, it forwards without checking; callers needing safety on absent
		/// data use the out overload below.
		/// </summary>
		public static ref VisualsComponent GetVisualsComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetVisualsComponent(packedEntity); }
		/// <summary>
		/// One call gives a ref to a VisualsComponent that exists afterwards whether or not it
		/// existed before, as named by the forwarded method.
		/// </summary>
		public static ref VisualsComponent GetOrAddVisualsComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddVisualsComponent(packedEntity); }
		public static bool HasVisualsComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasVisualsComponent(packedEntity); }
		/// <summary>
		/// Value-returning presence test for VisualsComponent.
		/// </summary>
		public static bool HasVisualsComponent(int packedEntity, out VisualsComponent result)
		{
			// A single resolved world serves both the test and the read.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasVisualsComponent(packedEntity))
			{
				// The assignment reads through the world's ref into result. Reassigning result
				// does not change the world's VisualsComponent.
				result = world.GetVisualsComponent(packedEntity);
				return true;
			}

			// Absent VisualsComponent leaves result at default; only the false return signals
			// this.
			result = default;
			return false;
		}
		/// <summary>
		/// The ref return lets the caller set up the just-added VisualsComponent directly.
		/// </summary>
		public static ref VisualsComponent AddVisualsComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddVisualsComponent(packedEntity); }
		/// <summary>
		/// Forwards removal of VisualsComponent; no state here needs updating afterwards, since the
		/// class has none.
		/// </summary>
		public static void DelVisualsComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelVisualsComponent(packedEntity); }
		public static void DelVisualsComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelVisualsComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyVisualsComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyVisualsComponent(packedEntity); }

		/// <summary>
		/// Ref getter for EntityGroupComponent, resolving the owning world from the packed int on
		/// every call.
		/// </summary>
		public static ref EntityGroupComponent GetEntityGroupComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetEntityGroupComponent(packedEntity); }
		/// <summary>
		/// Get-or-add in one forwarded call rather than a Has check and an Add, which would resolve
		/// the world twice.
		/// </summary>
		public static ref EntityGroupComponent GetOrAddEntityGroupComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddEntityGroupComponent(packedEntity); }
		public static bool HasEntityGroupComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasEntityGroupComponent(packedEntity); }
		/// <summary>
		/// Out overload for EntityGroupComponent; the world is found once for both steps.
		/// </summary>
		public static bool HasEntityGroupComponent(int packedEntity, out EntityGroupComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// The guard ensures the getter below only runs when the world reports the component
			// present.
			if (world.HasEntityGroupComponent(packedEntity))
			{
				// result receives the value, so reassigning it leaves the world's component alone.
				result = world.GetEntityGroupComponent(packedEntity);
				return true;
			}

			// On false, result is default(EntityGroupComponent), so a caller that ignores the bool
			// would see default data.
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the new EntityGroupComponent for immediate in-place setup.
		/// </summary>
		public static ref EntityGroupComponent AddEntityGroupComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddEntityGroupComponent(packedEntity); }
		public static void DelEntityGroupComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelEntityGroupComponent(packedEntity); }
		public static void DelEntityGroupComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelEntityGroupComponentIfPresent(packedEntity); }
		/// <summary>
		/// The JIT inline hint trims the wrapper cost on this MarkDirty call path.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityGroupComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyEntityGroupComponent(packedEntity); }

		/// <summary>
		/// Ref getter for TimerSetFlagAfterFinishComponent. Writes through the returned ref reach
		/// the world without any further call.
		/// </summary>
		public static ref TimerSetFlagAfterFinishComponent GetTimerSetFlagAfterFinishComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetTimerSetFlagAfterFinishComponent(packedEntity); }
		/// <summary>
		/// Single forwarded call for get-or-create, with the world looked up once.
		/// </summary>
		public static ref TimerSetFlagAfterFinishComponent GetOrAddTimerSetFlagAfterFinishComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddTimerSetFlagAfterFinishComponent(packedEntity); }
		public static bool HasTimerSetFlagAfterFinishComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasTimerSetFlagAfterFinishComponent(packedEntity); }
		/// <summary>
		/// Presence test plus value read for TimerSetFlagAfterFinishComponent, with one world
		/// lookup.
		/// </summary>
		public static bool HasTimerSetFlagAfterFinishComponent(int packedEntity, out TimerSetFlagAfterFinishComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Both this test and the read below run against the same world instance held in the
			// local.
			if (world.HasTimerSetFlagAfterFinishComponent(packedEntity))
			{
				// Assigned only when present; the value is taken through the world's ref at this
				// moment.
				result = world.GetTimerSetFlagAfterFinishComponent(packedEntity);
				return true;
			}

			// Default result with false return marks the absent case.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds the component and returns a ref for setting its initial fields in place.
		/// </summary>
		public static ref TimerSetFlagAfterFinishComponent AddTimerSetFlagAfterFinishComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddTimerSetFlagAfterFinishComponent(packedEntity); }
		/// <summary>
		/// Removal forwarded unchanged with the packed entity.
		/// </summary>
		public static void DelTimerSetFlagAfterFinishComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelTimerSetFlagAfterFinishComponent(packedEntity); }
		public static void DelTimerSetFlagAfterFinishComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelTimerSetFlagAfterFinishComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTimerSetFlagAfterFinishComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyTimerSetFlagAfterFinishComponent(packedEntity); }

		/// <summary>
		/// Returns the world's ref to DeBuffComponent; like all getters here, it performs no
		/// presence check before forwarding.
		/// </summary>
		public static ref DeBuffComponent GetDeBuffComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetDeBuffComponent(packedEntity); }
		/// <summary>
		/// Attaches DeBuffComponent if the world's method needs to, and returns a ref in either
		/// case, in one call.
		/// </summary>
		public static ref DeBuffComponent GetOrAddDeBuffComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddDeBuffComponent(packedEntity); }
		public static bool HasDeBuffComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasDeBuffComponent(packedEntity); }
		/// <summary>
		/// Out overload gives the DeBuffComponent by value when present.
		/// </summary>
		public static bool HasDeBuffComponent(int packedEntity, out DeBuffComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Branches on presence so that the getter is only called for entities that have
			// DeBuffComponent.
			if (world.HasDeBuffComponent(packedEntity))
			{
				// Edits to result stay local; use GetDeBuffComponent for in-place changes.
				result = world.GetDeBuffComponent(packedEntity);
				return true;
			}

			// Default-initialised result on the miss path; the bool is the authoritative answer.
			result = default;
			return false;
		}
		/// <summary>
		/// Ref return for setting up a freshly added DeBuffComponent.
		/// </summary>
		public static ref DeBuffComponent AddDeBuffComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddDeBuffComponent(packedEntity); }
		public static void DelDeBuffComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelDeBuffComponent(packedEntity); }
		public static void DelDeBuffComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelDeBuffComponentIfPresent(packedEntity); }
		/// <summary>
		/// Same AggressiveInlining hint as every other MarkDirty wrapper here.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyDeBuffComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyDeBuffComponent(packedEntity); }

		/// <summary>
		/// Ref getter for TransformChangedComponent, forwarded with the packed entity as received.
		/// </summary>
		public static ref TransformChangedComponent GetTransformChangedComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetTransformChangedComponent(packedEntity); }
		/// <summary>
		/// Get-or-add forwarded as one call, costing one world lookup.
		/// </summary>
		public static ref TransformChangedComponent GetOrAddTransformChangedComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddTransformChangedComponent(packedEntity); }
		public static bool HasTransformChangedComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasTransformChangedComponent(packedEntity); }
		/// <summary>
		/// Returns presence of TransformChangedComponent and, when present, its value.
		/// </summary>
		public static bool HasTransformChangedComponent(int packedEntity, out TransformChangedComponent result)
		{
			// The world is resolved once and reused for both the test and the read.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasTransformChangedComponent(packedEntity))
			{
				// The value is read only on the present branch, through the same world instance as
				// the test.
				result = world.GetTransformChangedComponent(packedEntity);
				return true;
			}

			// A missing TransformChangedComponent gives default plus false.
			result = default;
			return false;
		}
		/// <summary>
		/// Ref from Add lets the caller fill TransformChangedComponent without calling Get
		/// afterwards.
		/// </summary>
		public static ref TransformChangedComponent AddTransformChangedComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddTransformChangedComponent(packedEntity); }
		/// <summary>
		/// Forwards removal; presence is not checked in this wrapper.
		/// </summary>
		public static void DelTransformChangedComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelTransformChangedComponent(packedEntity); }
		public static void DelTransformChangedComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelTransformChangedComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTransformChangedComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyTransformChangedComponent(packedEntity); }

		/// <summary>
		/// Ref getter for ColliderComponent; holding the ref lets a caller update fields directly
		/// in the world.
		/// </summary>
		public static ref ColliderComponent GetColliderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetColliderComponent(packedEntity); }
		/// <summary>
		/// One forwarded call instead of a Has check followed by Add or Get.
		/// </summary>
		public static ref ColliderComponent GetOrAddColliderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddColliderComponent(packedEntity); }
		public static bool HasColliderComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasColliderComponent(packedEntity); }
		/// <summary>
		/// Try-read for ColliderComponent with one world lookup.
		/// </summary>
		public static bool HasColliderComponent(int packedEntity, out ColliderComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Gates the read so the getter never runs for an entity without ColliderComponent in
			// this method.
			if (world.HasColliderComponent(packedEntity))
			{
				// result gets the value, not a reference, so later assignments to it are not
				// stored back.
				result = world.GetColliderComponent(packedEntity);
				return true;
			}

			// Default value on the false path; test the bool before trusting result.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds ColliderComponent and returns a ref for immediate setup.
		/// </summary>
		public static ref ColliderComponent AddColliderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddColliderComponent(packedEntity); }
		public static void DelColliderComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelColliderComponent(packedEntity); }
		public static void DelColliderComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelColliderComponentIfPresent(packedEntity); }
		/// <summary>
		/// Inline hint on the MarkDirty forwarder only, matching the other blocks.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyColliderComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyColliderComponent(packedEntity); }

		/// <summary>
		/// Ref getter for IterationsComponent, forwarded without any presence check.
		/// </summary>
		public static ref IterationsComponent GetIterationsComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetIterationsComponent(packedEntity); }
		/// <summary>
		/// Get-or-create in one call; the returned ref is usable immediately.
		/// </summary>
		public static ref IterationsComponent GetOrAddIterationsComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddIterationsComponent(packedEntity); }
		public static bool HasIterationsComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasIterationsComponent(packedEntity); }
		/// <summary>
		/// Out overload returning IterationsComponent by value when the world has it.
		/// </summary>
		public static bool HasIterationsComponent(int packedEntity, out IterationsComponent result)
		{
			// A single GetPackedWorld call covers both steps below.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasIterationsComponent(packedEntity))
			{
				// The read happens only after a successful presence test on the same world.
				result = world.GetIterationsComponent(packedEntity);
				return true;
			}

			// Absent IterationsComponent yields default and false.
			result = default;
			return false;
		}
		/// <summary>
		/// The ref return supports in-place initialisation of the new IterationsComponent.
		/// </summary>
		public static ref IterationsComponent AddIterationsComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddIterationsComponent(packedEntity); }
		/// <summary>
		/// Removal forwarded as-is with the packed entity.
		/// </summary>
		public static void DelIterationsComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelIterationsComponent(packedEntity); }
		public static void DelIterationsComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelIterationsComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyIterationsComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyIterationsComponent(packedEntity); }

		/// <summary>
		/// Ref getter for EntityDefinitionComponent; writes through the result update the world's
		/// component directly.
		/// </summary>
		public static ref EntityDefinitionComponent GetEntityDefinitionComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetEntityDefinitionComponent(packedEntity); }
		/// <summary>
		/// Forwards get-or-add in one call, so the world is found only once.
		/// </summary>
		public static ref EntityDefinitionComponent GetOrAddEntityDefinitionComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddEntityDefinitionComponent(packedEntity); }
		public static bool HasEntityDefinitionComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasEntityDefinitionComponent(packedEntity); }
		/// <summary>
		/// Presence-and-value read for EntityDefinitionComponent.
		/// </summary>
		public static bool HasEntityDefinitionComponent(int packedEntity, out EntityDefinitionComponent result)
		{
			// The local world ties the Has and Get calls below to one instance.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasEntityDefinitionComponent(packedEntity))
			{
				// Copies the current value out through the world's ref into result.
				result = world.GetEntityDefinitionComponent(packedEntity);
				return true;
			}

			// On a miss, result holds default(EntityDefinitionComponent) and the method returns
			// false.
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the new EntityDefinitionComponent for setting its fields.
		/// </summary>
		public static ref EntityDefinitionComponent AddEntityDefinitionComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddEntityDefinitionComponent(packedEntity); }
		public static void DelEntityDefinitionComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelEntityDefinitionComponent(packedEntity); }
		public static void DelEntityDefinitionComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelEntityDefinitionComponentIfPresent(packedEntity); }
		/// <summary>
		/// Inline hint again, as for each MarkDirty wrapper.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityDefinitionComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyEntityDefinitionComponent(packedEntity); }

		/// <summary>
		/// Ref getter for PathComponent, with no presence check in the wrapper itself.
		/// </summary>
		public static ref PathComponent GetPathComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetPathComponent(packedEntity); }
		/// <summary>
		/// Single call get-or-add for PathComponent, returning a ref either way.
		/// </summary>
		public static ref PathComponent GetOrAddPathComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddPathComponent(packedEntity); }
		public static bool HasPathComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasPathComponent(packedEntity); }
		/// <summary>
		/// Out overload: one world lookup, a presence test, then a conditional read.
		/// </summary>
		public static bool HasPathComponent(int packedEntity, out PathComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Reads PathComponent only when this test passes.
			if (world.HasPathComponent(packedEntity))
			{
				// result is a separate variable, so changing it does not alter the world's
				// PathComponent.
				result = world.GetPathComponent(packedEntity);
				return true;
			}

			// Default result signals nothing by itself; rely on the false return.
			result = default;
			return false;
		}
		/// <summary>
		/// Attaches PathComponent and returns a ref to fill in.
		/// </summary>
		public static ref PathComponent AddPathComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddPathComponent(packedEntity); }
		/// <summary>
		/// Removal forwarded with the packed entity unchanged.
		/// </summary>
		public static void DelPathComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelPathComponent(packedEntity); }
		public static void DelPathComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelPathComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyPathComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyPathComponent(packedEntity); }

		/// <summary>
		/// Ref getter for PathfinderComponent, forwarded to the world found from the packed int.
		/// </summary>
		public static ref PathfinderComponent GetPathfinderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetPathfinderComponent(packedEntity); }
		/// <summary>
		/// Get-or-add forwarded in one call, which avoids a second world lookup.
		/// </summary>
		public static ref PathfinderComponent GetOrAddPathfinderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddPathfinderComponent(packedEntity); }
		public static bool HasPathfinderComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasPathfinderComponent(packedEntity); }
		/// <summary>
		/// Try-read variant for PathfinderComponent.
		/// </summary>
		public static bool HasPathfinderComponent(int packedEntity, out PathfinderComponent result)
		{
			// One world instance, found once, serves both calls below.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasPathfinderComponent(packedEntity))
			{
				// Read only on the present path, through the world instance tested just above.
				result = world.GetPathfinderComponent(packedEntity);
				return true;
			}

			// Missing PathfinderComponent leaves result at default and returns false.
			result = default;
			return false;
		}
		/// <summary>
		/// The ref return allows the new PathfinderComponent to be set up in place.
		/// </summary>
		public static ref PathfinderComponent AddPathfinderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddPathfinderComponent(packedEntity); }
		public static void DelPathfinderComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelPathfinderComponent(packedEntity); }
		public static void DelPathfinderComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelPathfinderComponentIfPresent(packedEntity); }
		/// <summary>
		/// AggressiveInlining on the MarkDirty wrapper, as in every block.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyPathfinderComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyPathfinderComponent(packedEntity); }

		/// <summary>
		/// Ref getter for RequestPathComponent; like the others, it does no presence check before
		/// forwarding.
		/// </summary>
		public static ref RequestPathComponent GetRequestPathComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetRequestPathComponent(packedEntity); }
		/// <summary>
		/// One forwarded call to get or create RequestPathComponent by ref.
		/// </summary>
		public static ref RequestPathComponent GetOrAddRequestPathComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddRequestPathComponent(packedEntity); }
		public static bool HasRequestPathComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasRequestPathComponent(packedEntity); }
		/// <summary>
		/// Presence plus value for RequestPathComponent in one world lookup.
		/// </summary>
		public static bool HasRequestPathComponent(int packedEntity, out RequestPathComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Ensures the getter below only runs when RequestPathComponent exists on the entity.
			if (world.HasRequestPathComponent(packedEntity))
			{
				// Takes the value at call time; later world changes are not mirrored into result.
				result = world.GetRequestPathComponent(packedEntity);
				return true;
			}

			// Default plus false marks an entity without RequestPathComponent.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds RequestPathComponent and returns a ref for immediate setup.
		/// </summary>
		public static ref RequestPathComponent AddRequestPathComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddRequestPathComponent(packedEntity); }
		/// <summary>
		/// Removal forwarded as received.
		/// </summary>
		public static void DelRequestPathComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelRequestPathComponent(packedEntity); }
		public static void DelRequestPathComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelRequestPathComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyRequestPathComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyRequestPathComponent(packedEntity); }

		/// <summary>
		/// Ref getter for OnPathReadyComponent; the returned reference aliases the world's
		/// component.
		/// </summary>
		public static ref OnPathReadyComponent GetOnPathReadyComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOnPathReadyComponent(packedEntity); }
		/// <summary>
		/// Get-or-add forwarded once, so one world lookup.
		/// </summary>
		public static ref OnPathReadyComponent GetOrAddOnPathReadyComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddOnPathReadyComponent(packedEntity); }
		public static bool HasOnPathReadyComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasOnPathReadyComponent(packedEntity); }
		/// <summary>
		/// Out overload for OnPathReadyComponent.
		/// </summary>
		public static bool HasOnPathReadyComponent(int packedEntity, out OnPathReadyComponent result)
		{
			// Resolving the world once keeps the test and the read on the same instance.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasOnPathReadyComponent(packedEntity))
			{
				// Reached only when the test above reports the component present.
				result = world.GetOnPathReadyComponent(packedEntity);
				return true;
			}

			// On false, result is default(OnPathReadyComponent).
			result = default;
			return false;
		}
		/// <summary>
		/// The ref return supports initialising the added OnPathReadyComponent in place.
		/// </summary>
		public static ref OnPathReadyComponent AddOnPathReadyComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddOnPathReadyComponent(packedEntity); }
		public static void DelOnPathReadyComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelOnPathReadyComponent(packedEntity); }
		public static void DelOnPathReadyComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelOnPathReadyComponentIfPresent(packedEntity); }
		/// <summary>
		/// Inline hint on the MarkDirty forwarder.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyOnPathReadyComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyOnPathReadyComponent(packedEntity); }

		/// <summary>
		/// Ref getter for CoarseGridComponent; it forwards without checking presence.
		/// </summary>
		public static ref CoarseGridComponent GetCoarseGridComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetCoarseGridComponent(packedEntity); }
		/// <summary>
		/// One call that yields a ref whether or not CoarseGridComponent was there before.
		/// </summary>
		public static ref CoarseGridComponent GetOrAddCoarseGridComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddCoarseGridComponent(packedEntity); }
		public static bool HasCoarseGridComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasCoarseGridComponent(packedEntity); }
		/// <summary>
		/// Try-read for CoarseGridComponent with a single world lookup.
		/// </summary>
		public static bool HasCoarseGridComponent(int packedEntity, out CoarseGridComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Guards the read so the getter is not called on a miss.
			if (world.HasCoarseGridComponent(packedEntity))
			{
				// result gets a value, so assignments to it are not written back to the world.
				result = world.GetCoarseGridComponent(packedEntity);
				return true;
			}

			// Default stands in for the absent CoarseGridComponent; check the bool.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds CoarseGridComponent and returns a ref for filling its fields.
		/// </summary>
		public static ref CoarseGridComponent AddCoarseGridComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddCoarseGridComponent(packedEntity); }
		/// <summary>
		/// Forwards removal with the packed entity.
		/// </summary>
		public static void DelCoarseGridComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelCoarseGridComponent(packedEntity); }
		public static void DelCoarseGridComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelCoarseGridComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyCoarseGridComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyCoarseGridComponent(packedEntity); }

		/// <summary>
		/// Ref getter for StopPathfinderComponent, forwarded to the resolved world.
		/// </summary>
		public static ref StopPathfinderComponent GetStopPathfinderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetStopPathfinderComponent(packedEntity); }
		/// <summary>
		/// Get-or-add in one call instead of a Has check plus Add.
		/// </summary>
		public static ref StopPathfinderComponent GetOrAddStopPathfinderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddStopPathfinderComponent(packedEntity); }
		public static bool HasStopPathfinderComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasStopPathfinderComponent(packedEntity); }
		/// <summary>
		/// Out overload returning StopPathfinderComponent by value when present.
		/// </summary>
		public static bool HasStopPathfinderComponent(int packedEntity, out StopPathfinderComponent result)
		{
			// The world is cached in a local for both steps.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasStopPathfinderComponent(packedEntity))
			{
				// Read only on the present branch.
				result = world.GetStopPathfinderComponent(packedEntity);
				return true;
			}

			// Absent component gives default and false.
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the new StopPathfinderComponent for setup.
		/// </summary>
		public static ref StopPathfinderComponent AddStopPathfinderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddStopPathfinderComponent(packedEntity); }
		public static void DelStopPathfinderComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelStopPathfinderComponent(packedEntity); }
		public static void DelStopPathfinderComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelStopPathfinderComponentIfPresent(packedEntity); }
		/// <summary>
		/// Inline hint, matching every other MarkDirty wrapper.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyStopPathfinderComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyStopPathfinderComponent(packedEntity); }

		/// <summary>
		/// Ref getter for PatrolComponent; writes through the ref reach the world directly.
		/// </summary>
		public static ref PatrolComponent GetPatrolComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetPatrolComponent(packedEntity); }
		/// <summary>
		/// Forwards get-or-create for PatrolComponent in one call.
		/// </summary>
		public static ref PatrolComponent GetOrAddPatrolComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddPatrolComponent(packedEntity); }
		public static bool HasPatrolComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasPatrolComponent(packedEntity); }
		/// <summary>
		/// Presence-and-value read for PatrolComponent.
		/// </summary>
		public static bool HasPatrolComponent(int packedEntity, out PatrolComponent result)
		{
			// One lookup, then the test and the read on that one world.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasPatrolComponent(packedEntity))
			{
				// result holds the value read through the world's ref at this point.
				result = world.GetPatrolComponent(packedEntity);
				return true;
			}

			// Default result and false when the entity lacks PatrolComponent.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds PatrolComponent and returns a ref for in-place initialisation.
		/// </summary>
		public static ref PatrolComponent AddPatrolComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddPatrolComponent(packedEntity); }
		/// <summary>
		/// Removal forwarded unchanged.
		/// </summary>
		public static void DelPatrolComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelPatrolComponent(packedEntity); }
		public static void DelPatrolComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelPatrolComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyPatrolComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyPatrolComponent(packedEntity); }

		/// <summary>
		/// Ref getter for EntityInfoComponent, with no check in the wrapper.
		/// </summary>
		public static ref EntityInfoComponent GetEntityInfoComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetEntityInfoComponent(packedEntity); }
		/// <summary>
		/// One forwarded call for get-or-add, with one world lookup.
		/// </summary>
		public static ref EntityInfoComponent GetOrAddEntityInfoComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddEntityInfoComponent(packedEntity); }
		public static bool HasEntityInfoComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasEntityInfoComponent(packedEntity); }
		/// <summary>
		/// Try-read for EntityInfoComponent.
		/// </summary>
		public static bool HasEntityInfoComponent(int packedEntity, out EntityInfoComponent result)
		{
			// A single world instance backs both the Has and the Get below.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasEntityInfoComponent(packedEntity))
			{
				// Only reached when EntityInfoComponent is present.
				result = world.GetEntityInfoComponent(packedEntity);
				return true;
			}

			// Default plus false for the absent case.
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the added EntityInfoComponent for setup.
		/// </summary>
		public static ref EntityInfoComponent AddEntityInfoComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddEntityInfoComponent(packedEntity); }
		public static void DelEntityInfoComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelEntityInfoComponent(packedEntity); }
		public static void DelEntityInfoComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelEntityInfoComponentIfPresent(packedEntity); }
		/// <summary>
		/// AggressiveInlining hint on this MarkDirty forwarder.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEntityInfoComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyEntityInfoComponent(packedEntity); }

		/// <summary>
		/// Ref getter for AudioAmbientComponent; the ref aliases the world's component.
		/// </summary>
		public static ref AudioAmbientComponent GetAudioAmbientComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetAudioAmbientComponent(packedEntity); }
		/// <summary>
		/// Get-or-add forwarded as one call.
		/// </summary>
		public static ref AudioAmbientComponent GetOrAddAudioAmbientComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddAudioAmbientComponent(packedEntity); }
		public static bool HasAudioAmbientComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasAudioAmbientComponent(packedEntity); }
		/// <summary>
		/// Out overload for AudioAmbientComponent.
		/// </summary>
		public static bool HasAudioAmbientComponent(int packedEntity, out AudioAmbientComponent result)
		{
			// Looks the world up once for both steps.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasAudioAmbientComponent(packedEntity))
			{
				// The value is copied out only after a successful presence test.
				result = world.GetAudioAmbientComponent(packedEntity);
				return true;
			}

			// result is default when AudioAmbientComponent is missing; the return is false.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds AudioAmbientComponent and returns a ref to fill in.
		/// </summary>
		public static ref AudioAmbientComponent AddAudioAmbientComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddAudioAmbientComponent(packedEntity); }
		/// <summary>
		/// Forwards removal with the packed entity.
		/// </summary>
		public static void DelAudioAmbientComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelAudioAmbientComponent(packedEntity); }
		public static void DelAudioAmbientComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelAudioAmbientComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAudioAmbientComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyAudioAmbientComponent(packedEntity); }

		/// <summary>
		/// Ref getter for AudioOnClickComponent, forwarded without a presence check.
		/// </summary>
		public static ref AudioOnClickComponent GetAudioOnClickComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetAudioOnClickComponent(packedEntity); }
		/// <summary>
		/// One call to get or create AudioOnClickComponent by ref.
		/// </summary>
		public static ref AudioOnClickComponent GetOrAddAudioOnClickComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddAudioOnClickComponent(packedEntity); }
		public static bool HasAudioOnClickComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasAudioOnClickComponent(packedEntity); }
		/// <summary>
		/// Presence test that also yields the AudioOnClickComponent value.
		/// </summary>
		public static bool HasAudioOnClickComponent(int packedEntity, out AudioOnClickComponent result)
		{
			// One GetPackedWorld call covers the test and the read.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasAudioOnClickComponent(packedEntity))
			{
				// Reassigning result afterwards does not touch the world's component.
				result = world.GetAudioOnClickComponent(packedEntity);
				return true;
			}

			// Absent component leaves default in result and returns false.
			result = default;
			return false;
		}
		/// <summary>
		/// The ref return lets the new AudioOnClickComponent be initialised in place.
		/// </summary>
		public static ref AudioOnClickComponent AddAudioOnClickComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddAudioOnClickComponent(packedEntity); }
		public static void DelAudioOnClickComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelAudioOnClickComponent(packedEntity); }
		public static void DelAudioOnClickComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelAudioOnClickComponentIfPresent(packedEntity); }
		/// <summary>
		/// Inline hint on the MarkDirty wrapper, as in the other blocks.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAudioOnClickComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyAudioOnClickComponent(packedEntity); }

		/// <summary>
		/// Ref getter for ChildrenComponent; writes through it go straight to the world.
		/// </summary>
		public static ref ChildrenComponent GetChildrenComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetChildrenComponent(packedEntity); }
		/// <summary>
		/// Get-or-add forwarded once, so one world lookup.
		/// </summary>
		public static ref ChildrenComponent GetOrAddChildrenComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddChildrenComponent(packedEntity); }
		public static bool HasChildrenComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasChildrenComponent(packedEntity); }
		/// <summary>
		/// Try-read for ChildrenComponent.
		/// </summary>
		public static bool HasChildrenComponent(int packedEntity, out ChildrenComponent result)
		{
			// The world is held in a local so both calls use the same instance.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasChildrenComponent(packedEntity))
			{
				// Read only when ChildrenComponent is present.
				result = world.GetChildrenComponent(packedEntity);
				return true;
			}

			// Default plus false signals an entity without ChildrenComponent.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds ChildrenComponent and returns a ref for setup.
		/// </summary>
		public static ref ChildrenComponent AddChildrenComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddChildrenComponent(packedEntity); }
		/// <summary>
		/// Removal forwarded as received.
		/// </summary>
		public static void DelChildrenComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelChildrenComponent(packedEntity); }
		public static void DelChildrenComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelChildrenComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChildrenComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyChildrenComponent(packedEntity); }

		/// <summary>
		/// Ref getter for ChangeGroundTypeComponent, with no presence check in the wrapper.
		/// </summary>
		public static ref ChangeGroundTypeComponent GetChangeGroundTypeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetChangeGroundTypeComponent(packedEntity); }
		/// <summary>
		/// Single forwarded get-or-add call.
		/// </summary>
		public static ref ChangeGroundTypeComponent GetOrAddChangeGroundTypeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddChangeGroundTypeComponent(packedEntity); }
		public static bool HasChangeGroundTypeComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasChangeGroundTypeComponent(packedEntity); }
		/// <summary>
		/// Out overload returning ChangeGroundTypeComponent when present.
		/// </summary>
		public static bool HasChangeGroundTypeComponent(int packedEntity, out ChangeGroundTypeComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Keeps the getter from running for an entity without the component.
			if (world.HasChangeGroundTypeComponent(packedEntity))
			{
				// result receives the value, not a reference to stored data.
				result = world.GetChangeGroundTypeComponent(packedEntity);
				return true;
			}

			// On false, result is default(ChangeGroundTypeComponent).
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the newly added ChangeGroundTypeComponent.
		/// </summary>
		public static ref ChangeGroundTypeComponent AddChangeGroundTypeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddChangeGroundTypeComponent(packedEntity); }
		public static void DelChangeGroundTypeComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelChangeGroundTypeComponent(packedEntity); }
		public static void DelChangeGroundTypeComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelChangeGroundTypeComponentIfPresent(packedEntity); }
		/// <summary>
		/// AggressiveInlining on the MarkDirty forwarder.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChangeGroundTypeComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyChangeGroundTypeComponent(packedEntity); }

		/// <summary>
		/// Ref getter for HighlightingComponent; the ref points at the world's component.
		/// </summary>
		public static ref HighlightingComponent GetHighlightingComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetHighlightingComponent(packedEntity); }
		/// <summary>
		/// One call to get or create HighlightingComponent.
		/// </summary>
		public static ref HighlightingComponent GetOrAddHighlightingComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddHighlightingComponent(packedEntity); }
		public static bool HasHighlightingComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasHighlightingComponent(packedEntity); }
		/// <summary>
		/// Try-read for HighlightingComponent in one world lookup.
		/// </summary>
		public static bool HasHighlightingComponent(int packedEntity, out HighlightingComponent result)
		{
			// The same world instance handles both the test and the read.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasHighlightingComponent(packedEntity))
			{
				// Read after a successful presence test only.
				result = world.GetHighlightingComponent(packedEntity);
				return true;
			}

			// Default and false for the absent case.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds HighlightingComponent and returns a ref for in-place setup.
		/// </summary>
		public static ref HighlightingComponent AddHighlightingComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddHighlightingComponent(packedEntity); }
		/// <summary>
		/// Forwards removal of HighlightingComponent.
		/// </summary>
		public static void DelHighlightingComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelHighlightingComponent(packedEntity); }
		public static void DelHighlightingComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelHighlightingComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyHighlightingComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyHighlightingComponent(packedEntity); }

		/// <summary>
		/// Ref getter for ChangedComponent, forwarded without a check.
		/// </summary>
		public static ref ChangedComponent GetChangedComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetChangedComponent(packedEntity); }
		/// <summary>
		/// Get-or-add in one forwarded call.
		/// </summary>
		public static ref ChangedComponent GetOrAddChangedComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddChangedComponent(packedEntity); }
		public static bool HasChangedComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasChangedComponent(packedEntity); }
		/// <summary>
		/// Presence-and-value read for ChangedComponent.
		/// </summary>
		public static bool HasChangedComponent(int packedEntity, out ChangedComponent result)
		{
			// Resolves the world once for the two calls below.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasChangedComponent(packedEntity))
			{
				// Later changes through result are not stored back into the world.
				result = world.GetChangedComponent(packedEntity);
				return true;
			}

			// Missing ChangedComponent gives default and false.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds ChangedComponent and returns a ref for setting it up.
		/// </summary>
		public static ref ChangedComponent AddChangedComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddChangedComponent(packedEntity); }
		public static void DelChangedComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelChangedComponent(packedEntity); }
		public static void DelChangedComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelChangedComponentIfPresent(packedEntity); }
		/// <summary>
		/// Inline hint on this MarkDirty wrapper as well.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChangedComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyChangedComponent(packedEntity); }

		/// <summary>
		/// Ref getter for LockedEntityComponent; writes through it reach the world directly.
		/// </summary>
		public static ref LockedEntityComponent GetLockedEntityComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetLockedEntityComponent(packedEntity); }
		/// <summary>
		/// One forwarded call for get-or-create.
		/// </summary>
		public static ref LockedEntityComponent GetOrAddLockedEntityComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddLockedEntityComponent(packedEntity); }
		public static bool HasLockedEntityComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasLockedEntityComponent(packedEntity); }
		/// <summary>
		/// Out overload for LockedEntityComponent.
		/// </summary>
		public static bool HasLockedEntityComponent(int packedEntity, out LockedEntityComponent result)
		{
			// Uses a single world instance for both steps.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasLockedEntityComponent(packedEntity))
			{
				// Read only on the present branch.
				result = world.GetLockedEntityComponent(packedEntity);
				return true;
			}

			// Default result and false when LockedEntityComponent is absent.
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the new LockedEntityComponent for initialisation.
		/// </summary>
		public static ref LockedEntityComponent AddLockedEntityComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddLockedEntityComponent(packedEntity); }
		/// <summary>
		/// Removal forwarded with the packed entity unchanged.
		/// </summary>
		public static void DelLockedEntityComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelLockedEntityComponent(packedEntity); }
		public static void DelLockedEntityComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelLockedEntityComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyLockedEntityComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyLockedEntityComponent(packedEntity); }

		/// <summary>
		/// Ref getter for ChangeAnimationComponent, forwarded to the resolved world.
		/// </summary>
		public static ref ChangeAnimationComponent GetChangeAnimationComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetChangeAnimationComponent(packedEntity); }
		/// <summary>
		/// Get-or-add forwarded once.
		/// </summary>
		public static ref ChangeAnimationComponent GetOrAddChangeAnimationComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddChangeAnimationComponent(packedEntity); }
		public static bool HasChangeAnimationComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasChangeAnimationComponent(packedEntity); }
		/// <summary>
		/// Try-read for ChangeAnimationComponent.
		/// </summary>
		public static bool HasChangeAnimationComponent(int packedEntity, out ChangeAnimationComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Guards the getter so it runs only for entities with the component.
			if (world.HasChangeAnimationComponent(packedEntity))
			{
				// result is a value taken at this moment; use the ref getter to edit in place.
				result = world.GetChangeAnimationComponent(packedEntity);
				return true;
			}

			// On a miss, default plus false.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds ChangeAnimationComponent and returns a ref to fill in.
		/// </summary>
		public static ref ChangeAnimationComponent AddChangeAnimationComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddChangeAnimationComponent(packedEntity); }
		public static void DelChangeAnimationComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelChangeAnimationComponent(packedEntity); }
		public static void DelChangeAnimationComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelChangeAnimationComponentIfPresent(packedEntity); }
		/// <summary>
		/// AggressiveInlining on the MarkDirty forwarder, as in each block.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyChangeAnimationComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyChangeAnimationComponent(packedEntity); }

		/// <summary>
		/// Ref getter for AnimationPathfinderComponent, with no presence check in the wrapper.
		/// </summary>
		public static ref AnimationPathfinderComponent GetAnimationPathfinderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetAnimationPathfinderComponent(packedEntity); }
		/// <summary>
		/// Single call to get or add AnimationPathfinderComponent by ref.
		/// </summary>
		public static ref AnimationPathfinderComponent GetOrAddAnimationPathfinderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddAnimationPathfinderComponent(packedEntity); }
		public static bool HasAnimationPathfinderComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasAnimationPathfinderComponent(packedEntity); }
		/// <summary>
		/// Presence test plus value for AnimationPathfinderComponent.
		/// </summary>
		public static bool HasAnimationPathfinderComponent(int packedEntity, out AnimationPathfinderComponent result)
		{
			// One world lookup serves the test and the read.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasAnimationPathfinderComponent(packedEntity))
			{
				// Read only after the test succeeds on the same world.
				result = world.GetAnimationPathfinderComponent(packedEntity);
				return true;
			}

			// Absent component yields default and false.
			result = default;
			return false;
		}
		/// <summary>
		/// Ref return for in-place setup of the new AnimationPathfinderComponent.
		/// </summary>
		public static ref AnimationPathfinderComponent AddAnimationPathfinderComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddAnimationPathfinderComponent(packedEntity); }
		/// <summary>
		/// Removal forwarded unchanged.
		/// </summary>
		public static void DelAnimationPathfinderComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelAnimationPathfinderComponent(packedEntity); }
		public static void DelAnimationPathfinderComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelAnimationPathfinderComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAnimationPathfinderComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyAnimationPathfinderComponent(packedEntity); }

		/// <summary>
		/// Ref getter for UnitRelevantComponent; writes through it land in the world.
		/// </summary>
		public static ref UnitRelevantComponent GetUnitRelevantComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetUnitRelevantComponent(packedEntity); }
		/// <summary>
		/// Forwards get-or-add as a single call.
		/// </summary>
		public static ref UnitRelevantComponent GetOrAddUnitRelevantComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddUnitRelevantComponent(packedEntity); }
		public static bool HasUnitRelevantComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasUnitRelevantComponent(packedEntity); }
		/// <summary>
		/// Out overload for UnitRelevantComponent.
		/// </summary>
		public static bool HasUnitRelevantComponent(int packedEntity, out UnitRelevantComponent result)
		{
			// Caches the resolved world for both calls below.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasUnitRelevantComponent(packedEntity))
			{
				// Assigned only when the component exists; later reassignment of result stays
				// local.
				result = world.GetUnitRelevantComponent(packedEntity);
				return true;
			}

			// Default plus false for an entity without UnitRelevantComponent.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds UnitRelevantComponent and returns a ref to initialise.
		/// </summary>
		public static ref UnitRelevantComponent AddUnitRelevantComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddUnitRelevantComponent(packedEntity); }
		public static void DelUnitRelevantComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelUnitRelevantComponent(packedEntity); }
		public static void DelUnitRelevantComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelUnitRelevantComponentIfPresent(packedEntity); }
		/// <summary>
		/// Inline hint on the MarkDirty wrapper.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyUnitRelevantComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyUnitRelevantComponent(packedEntity); }

		/// <summary>
		/// Ref getter for ParentComponent, forwarded without checking presence.
		/// </summary>
		public static ref ParentComponent GetParentComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetParentComponent(packedEntity); }
		/// <summary>
		/// One forwarded get-or-create call for ParentComponent.
		/// </summary>
		public static ref ParentComponent GetOrAddParentComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddParentComponent(packedEntity); }
		public static bool HasParentComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasParentComponent(packedEntity); }
		/// <summary>
		/// Try-read for ParentComponent with one world lookup.
		/// </summary>
		public static bool HasParentComponent(int packedEntity, out ParentComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Prevents the getter from running when ParentComponent is absent.
			if (world.HasParentComponent(packedEntity))
			{
				// Value read through the world's ref into result.
				result = world.GetParentComponent(packedEntity);
				return true;
			}

			// On false, result is default(ParentComponent).
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the added ParentComponent for setup.
		/// </summary>
		public static ref ParentComponent AddParentComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddParentComponent(packedEntity); }
		/// <summary>
		/// Forwards removal of ParentComponent.
		/// </summary>
		public static void DelParentComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelParentComponent(packedEntity); }
		public static void DelParentComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelParentComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyParentComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyParentComponent(packedEntity); }

		/// <summary>
		/// Ref getter for NavGraphCutComponent; the ref aliases the world's component.
		/// </summary>
		public static ref NavGraphCutComponent GetNavGraphCutComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetNavGraphCutComponent(packedEntity); }
		/// <summary>
		/// Get-or-add in one call, with one lookup.
		/// </summary>
		public static ref NavGraphCutComponent GetOrAddNavGraphCutComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddNavGraphCutComponent(packedEntity); }
		public static bool HasNavGraphCutComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasNavGraphCutComponent(packedEntity); }
		/// <summary>
		/// Presence-and-value read for NavGraphCutComponent.
		/// </summary>
		public static bool HasNavGraphCutComponent(int packedEntity, out NavGraphCutComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Both this test and the read below use the world held in the local.
			if (world.HasNavGraphCutComponent(packedEntity))
			{
				// Read only when NavGraphCutComponent is present.
				result = world.GetNavGraphCutComponent(packedEntity);
				return true;
			}

			// Missing component gives default and false.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds NavGraphCutComponent and returns a ref for setup.
		/// </summary>
		public static ref NavGraphCutComponent AddNavGraphCutComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddNavGraphCutComponent(packedEntity); }
		public static void DelNavGraphCutComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelNavGraphCutComponent(packedEntity); }
		public static void DelNavGraphCutComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelNavGraphCutComponentIfPresent(packedEntity); }
		/// <summary>
		/// AggressiveInlining on the MarkDirty forwarder.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyNavGraphCutComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyNavGraphCutComponent(packedEntity); }

		/// <summary>
		/// Ref getter for LightsComponent, forwarded without a check.
		/// </summary>
		public static ref LightsComponent GetLightsComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetLightsComponent(packedEntity); }
		/// <summary>
		/// Single call that returns a ref to LightsComponent, adding it if the world's method does
		/// so.
		/// </summary>
		public static ref LightsComponent GetOrAddLightsComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddLightsComponent(packedEntity); }
		public static bool HasLightsComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasLightsComponent(packedEntity); }
		/// <summary>
		/// Try-read for LightsComponent.
		/// </summary>
		public static bool HasLightsComponent(int packedEntity, out LightsComponent result)
		{
			// The world is found once for both steps.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasLightsComponent(packedEntity))
			{
				// result holds a value, so edits to it are not seen by the world.
				result = world.GetLightsComponent(packedEntity);
				return true;
			}

			// Default result and false when LightsComponent is absent.
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the new LightsComponent for in-place setup.
		/// </summary>
		public static ref LightsComponent AddLightsComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddLightsComponent(packedEntity); }
		/// <summary>
		/// Removal forwarded with the packed entity.
		/// </summary>
		public static void DelLightsComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelLightsComponent(packedEntity); }
		public static void DelLightsComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelLightsComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyLightsComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyLightsComponent(packedEntity); }

		/// <summary>
		/// Ref getter for AudioVehicleComponent; writes go straight to the world.
		/// </summary>
		public static ref AudioVehicleComponent GetAudioVehicleComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetAudioVehicleComponent(packedEntity); }
		/// <summary>
		/// Get-or-add forwarded once.
		/// </summary>
		public static ref AudioVehicleComponent GetOrAddAudioVehicleComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddAudioVehicleComponent(packedEntity); }
		public static bool HasAudioVehicleComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasAudioVehicleComponent(packedEntity); }
		/// <summary>
		/// Out overload for AudioVehicleComponent.
		/// </summary>
		public static bool HasAudioVehicleComponent(int packedEntity, out AudioVehicleComponent result)
		{
			// Uses one world instance for the test and the read.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasAudioVehicleComponent(packedEntity))
			{
				// Read only after a successful presence test.
				result = world.GetAudioVehicleComponent(packedEntity);
				return true;
			}

			// Default plus false when the entity lacks AudioVehicleComponent.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds AudioVehicleComponent and returns a ref to fill in.
		/// </summary>
		public static ref AudioVehicleComponent AddAudioVehicleComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddAudioVehicleComponent(packedEntity); }
		public static void DelAudioVehicleComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelAudioVehicleComponent(packedEntity); }
		public static void DelAudioVehicleComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelAudioVehicleComponentIfPresent(packedEntity); }
		/// <summary>
		/// Inline hint on the MarkDirty wrapper.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyAudioVehicleComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyAudioVehicleComponent(packedEntity); }

		/// <summary>
		/// Ref getter for EffectComponent, forwarded without a presence check.
		/// </summary>
		public static ref EffectComponent GetEffectComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetEffectComponent(packedEntity); }
		/// <summary>
		/// One forwarded get-or-create call.
		/// </summary>
		public static ref EffectComponent GetOrAddEffectComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddEffectComponent(packedEntity); }
		public static bool HasEffectComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasEffectComponent(packedEntity); }
		/// <summary>
		/// Try-read for EffectComponent with a single world lookup.
		/// </summary>
		public static bool HasEffectComponent(int packedEntity, out EffectComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Guards the read so the getter only runs when EffectComponent exists.
			if (world.HasEffectComponent(packedEntity))
			{
				// result receives the current value; later world changes are not reflected.
				result = world.GetEffectComponent(packedEntity);
				return true;
			}

			// Default and false for the absent case.
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the added EffectComponent for setup.
		/// </summary>
		public static ref EffectComponent AddEffectComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddEffectComponent(packedEntity); }
		/// <summary>
		/// Removal forwarded unchanged.
		/// </summary>
		public static void DelEffectComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelEffectComponent(packedEntity); }
		public static void DelEffectComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelEffectComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyEffectComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyEffectComponent(packedEntity); }

		/// <summary>
		/// Ref getter for TimeoutComponent; the ref lets a caller change fields in place.
		/// </summary>
		public static ref TimeoutComponent GetTimeoutComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetTimeoutComponent(packedEntity); }
		/// <summary>
		/// Get-or-add in one call for TimeoutComponent.
		/// </summary>
		public static ref TimeoutComponent GetOrAddTimeoutComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddTimeoutComponent(packedEntity); }
		public static bool HasTimeoutComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasTimeoutComponent(packedEntity); }
		/// <summary>
		/// Presence test plus value for TimeoutComponent.
		/// </summary>
		public static bool HasTimeoutComponent(int packedEntity, out TimeoutComponent result)
		{
			// The world is resolved once and reused.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasTimeoutComponent(packedEntity))
			{
				// Read only on the present branch.
				result = world.GetTimeoutComponent(packedEntity);
				return true;
			}

			// Missing TimeoutComponent gives default and false.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds TimeoutComponent and returns a ref for initialisation.
		/// </summary>
		public static ref TimeoutComponent AddTimeoutComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddTimeoutComponent(packedEntity); }
		public static void DelTimeoutComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelTimeoutComponent(packedEntity); }
		public static void DelTimeoutComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelTimeoutComponentIfPresent(packedEntity); }
		/// <summary>
		/// AggressiveInlining on the MarkDirty forwarder.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyTimeoutComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyTimeoutComponent(packedEntity); }

		/// <summary>
		/// Ref getter for MainMenuRuinSetComponent, forwarded to the resolved world.
		/// </summary>
		public static ref MainMenuRuinSetComponent GetMainMenuRuinSetComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetMainMenuRuinSetComponent(packedEntity); }
		/// <summary>
		/// Single call get-or-add for MainMenuRuinSetComponent.
		/// </summary>
		public static ref MainMenuRuinSetComponent GetOrAddMainMenuRuinSetComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddMainMenuRuinSetComponent(packedEntity); }
		public static bool HasMainMenuRuinSetComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasMainMenuRuinSetComponent(packedEntity); }
		/// <summary>
		/// Out overload returning MainMenuRuinSetComponent when present.
		/// </summary>
		public static bool HasMainMenuRuinSetComponent(int packedEntity, out MainMenuRuinSetComponent result)
		{
			// One world lookup for both steps.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasMainMenuRuinSetComponent(packedEntity))
			{
				// Reassigning result later does not change the stored component.
				result = world.GetMainMenuRuinSetComponent(packedEntity);
				return true;
			}

			// Default plus false when the component is absent.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds MainMenuRuinSetComponent and returns a ref to set up.
		/// </summary>
		public static ref MainMenuRuinSetComponent AddMainMenuRuinSetComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddMainMenuRuinSetComponent(packedEntity); }
		/// <summary>
		/// Forwards removal with the packed entity.
		/// </summary>
		public static void DelMainMenuRuinSetComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelMainMenuRuinSetComponent(packedEntity); }
		public static void DelMainMenuRuinSetComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelMainMenuRuinSetComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyMainMenuRuinSetComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyMainMenuRuinSetComponent(packedEntity); }

		/// <summary>
		/// Ref getter for CellProductionModeComponent, with no check in the wrapper.
		/// </summary>
		public static ref CellProductionModeComponent GetCellProductionModeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetCellProductionModeComponent(packedEntity); }
		/// <summary>
		/// Get-or-add forwarded as one call.
		/// </summary>
		public static ref CellProductionModeComponent GetOrAddCellProductionModeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddCellProductionModeComponent(packedEntity); }
		public static bool HasCellProductionModeComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasCellProductionModeComponent(packedEntity); }
		/// <summary>
		/// Try-read for CellProductionModeComponent.
		/// </summary>
		public static bool HasCellProductionModeComponent(int packedEntity, out CellProductionModeComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Keeps the getter from running for an entity without the component.
			if (world.HasCellProductionModeComponent(packedEntity))
			{
				// Value read through the world's ref at this moment.
				result = world.GetCellProductionModeComponent(packedEntity);
				return true;
			}

			// On false, result is default(CellProductionModeComponent).
			result = default;
			return false;
		}
		/// <summary>
		/// Returns a ref to the new CellProductionModeComponent for setup.
		/// </summary>
		public static ref CellProductionModeComponent AddCellProductionModeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddCellProductionModeComponent(packedEntity); }
		public static void DelCellProductionModeComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelCellProductionModeComponent(packedEntity); }
		public static void DelCellProductionModeComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelCellProductionModeComponentIfPresent(packedEntity); }
		/// <summary>
		/// Inline hint on the MarkDirty wrapper.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyCellProductionModeComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyCellProductionModeComponent(packedEntity); }

		/// <summary>
		/// Ref getter for SlotBasedInventoryComponent; writes through it reach the world.
		/// </summary>
		public static ref SlotBasedInventoryComponent GetSlotBasedInventoryComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetSlotBasedInventoryComponent(packedEntity); }
		/// <summary>
		/// One call to get or create SlotBasedInventoryComponent.
		/// </summary>
		public static ref SlotBasedInventoryComponent GetOrAddSlotBasedInventoryComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddSlotBasedInventoryComponent(packedEntity); }
		public static bool HasSlotBasedInventoryComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasSlotBasedInventoryComponent(packedEntity); }
		/// <summary>
		/// Presence-and-value read for SlotBasedInventoryComponent.
		/// </summary>
		public static bool HasSlotBasedInventoryComponent(int packedEntity, out SlotBasedInventoryComponent result)
		{
			// A single world instance handles both calls.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasSlotBasedInventoryComponent(packedEntity))
			{
				// Read only when the component is present.
				result = world.GetSlotBasedInventoryComponent(packedEntity);
				return true;
			}

			// Default and false for an entity without SlotBasedInventoryComponent.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds SlotBasedInventoryComponent and returns a ref to initialise.
		/// </summary>
		public static ref SlotBasedInventoryComponent AddSlotBasedInventoryComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddSlotBasedInventoryComponent(packedEntity); }
		/// <summary>
		/// Removal forwarded unchanged.
		/// </summary>
		public static void DelSlotBasedInventoryComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelSlotBasedInventoryComponent(packedEntity); }
		public static void DelSlotBasedInventoryComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelSlotBasedInventoryComponentIfPresent(packedEntity); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtySlotBasedInventoryComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtySlotBasedInventoryComponent(packedEntity); }

		/// <summary>
		/// Ref getter for GridSizeComponent, forwarded without a presence check.
		/// </summary>
		public static ref GridSizeComponent GetGridSizeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetGridSizeComponent(packedEntity); }
		/// <summary>
		/// Get-or-add in a single forwarded call.
		/// </summary>
		public static ref GridSizeComponent GetOrAddGridSizeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddGridSizeComponent(packedEntity); }
		public static bool HasGridSizeComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasGridSizeComponent(packedEntity); }
		/// <summary>
		/// Try-read for GridSizeComponent with one world lookup.
		/// </summary>
		public static bool HasGridSizeComponent(int packedEntity, out GridSizeComponent result)
		{
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// Guards the getter so it only runs when GridSizeComponent exists.
			if (world.HasGridSizeComponent(packedEntity))
			{
				// result is a value; edit through GetGridSizeComponent to change the stored data.
				result = world.GetGridSizeComponent(packedEntity);
				return true;
			}

			// Missing GridSizeComponent gives default and false.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds GridSizeComponent and returns a ref for in-place setup.
		/// </summary>
		public static ref GridSizeComponent AddGridSizeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddGridSizeComponent(packedEntity); }
		public static void DelGridSizeComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelGridSizeComponent(packedEntity); }
		public static void DelGridSizeComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelGridSizeComponentIfPresent(packedEntity); }
		/// <summary>
		/// AggressiveInlining on the MarkDirty forwarder.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyGridSizeComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyGridSizeComponent(packedEntity); }

		/// <summary>
		/// Ref getter for BuildingModeComponent; the ref aliases the world's component.
		/// </summary>
		public static ref BuildingModeComponent GetBuildingModeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetBuildingModeComponent(packedEntity); }
		/// <summary>
		/// Forwards get-or-add in one call.
		/// </summary>
		public static ref BuildingModeComponent GetOrAddBuildingModeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetOrAddBuildingModeComponent(packedEntity); }
		public static bool HasBuildingModeComponent(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasBuildingModeComponent(packedEntity); }
		/// <summary>
		/// Out overload for BuildingModeComponent.
		/// </summary>
		public static bool HasBuildingModeComponent(int packedEntity, out BuildingModeComponent result)
		{
			// Resolves the world once for the test and the read.
			var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasBuildingModeComponent(packedEntity))
			{
				// Read only after a successful presence test.
				result = world.GetBuildingModeComponent(packedEntity);
				return true;
			}

			// Default plus false when BuildingModeComponent is absent.
			result = default;
			return false;
		}
		/// <summary>
		/// Adds BuildingModeComponent and returns a ref for setup.
		/// </summary>
		public static ref BuildingModeComponent AddBuildingModeComponent(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddBuildingModeComponent(packedEntity); }
		public static void DelBuildingModeComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelBuildingModeComponent(packedEntity); }
		public static void DelBuildingModeComponentIfPresent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).DelBuildingModeComponentIfPresent(packedEntity); }
		/// <summary>
		/// Inline hint on the last MarkDirty wrapper, like the rest.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void MarkDirtyBuildingModeComponent(int packedEntity) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).MarkDirtyBuildingModeComponent(packedEntity); }
		/// <summary>
		/// Tag methods work with ulong values, so one mask has room for 64 bit positions. The world
		/// receives the packed entity and the tag values exactly as given.
		/// </summary>
		public static void AddTag(int packedEntity, ulong tag1) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddTag(packedEntity, tag1); }
		/// <summary>
		/// The two- and three-tag overloads pass several tags in one forwarded call, so the world
		/// is looked up once rather than once per tag.
		/// </summary>
		public static void AddTag(int packedEntity, ulong tag1, ulong tag2) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddTag(packedEntity, tag1, tag2); }
		public static void AddTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).AddTag(packedEntity, tag1, tag2, tag3); }
		/// <summary>
		/// Returns the entity's whole ulong mask in one call. Pairing it with SetTagMask means two
		/// separate world lookups, one per call.
		/// </summary>
		public static ulong GetTagMask(int packedEntity) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetTagMask(packedEntity); }
		/// <summary>
		/// Forwards a complete mask rather than single tags. A read-modify-write built on
		/// GetTagMask therefore takes two separate calls.
		/// </summary>
		public static void SetTagMask(int packedEntity, ulong setMask) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).SetTagMask(packedEntity, setMask); }
		/// <summary>
		/// RemoveTag mirrors AddTag, with one-, two- and three-tag overloads that each resolve the
		/// world once.
		/// </summary>
		public static void RemoveTag(int packedEntity, ulong tag1) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).RemoveTag(packedEntity, tag1); }
		public static void RemoveTag(int packedEntity, ulong tag1, ulong tag2) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).RemoveTag(packedEntity, tag1, tag2); }
		public static void RemoveTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) { Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).RemoveTag(packedEntity, tag1, tag2, tag3); }
		/// <summary>
		/// HasTagAll and HasTagSome both pass the bitmask on unchanged. Which bits count as
		/// matching is decided by the world's methods, not by these wrappers.
		/// </summary>
		public static bool HasTagAll(int packedEntity, ulong bitmask) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasTagAll(packedEntity, bitmask); }
		public static bool HasTagSome(int packedEntity, ulong bitmask) { return Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).HasTagSome(packedEntity, bitmask); }
		/// <summary>
		/// Returns by ref the Leopotam.EcsLite EcsWorld.EntityData for this entity, as supplied by
		/// the world's GetEntityData. Writes through the ref act on that data directly.
		/// </summary>
		public static ref Leopotam.EcsLite.EcsWorld.EntityData GetEntityData(int packedEntity) { return ref Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity).GetEntityData(packedEntity); }
	}
}

/*
 * Sends every component, tag and entity-data operation for a packed entity id to the world that
 * owns that id. Each static method calls EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity)
 * and passes the same id to the method of the same name on the world it gets back. The class holds
 * no state, so the world is looked up again on every call and nothing is kept between calls. Each
 * component type gets the same eight wrappers (Get, GetOrAdd, two Has overloads, Add, Del,
 * DelIfPresent and MarkDirty), and after the component blocks come the tag-mask wrappers and a ref
 * accessor for the library's per-entity data. Apart from the Has overload with an out parameter,
 * every wrapper is a single forwarding call. The ref-returning wrappers pass on the world's
 * reference unchanged, so a write through them goes wherever that reference points, not into a
 * local copy.
 */
using Pathfinding;

namespace Components
{
    /// <summary>
    /// The class itself is not static, but every member is static and there are no fields, so an
    /// instance would carry nothing; callers use the members through the type name.
    /// </summary>
    public class DORLAREXInterWorld
    {
        /// <summary>
        /// Returns the reference that the resolved world's GetTransformComponent returns, so an
        /// assignment through it changes what the world holds, not a local copy. Nothing here
        /// checks whether the component is present. An entity without it gets whatever the world's
        /// getter does in that case, so call HasTransformComponent first when presence is
        /// uncertain.
        /// </summary>
        public static ref TransformComponent GetTransformComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetTransformComponent(packedEntity);
        }

        /// <summary>
        /// This is one forwarding call and the wrapper does not test presence itself. Any choice
        /// between reading an existing component and creating a new one is made inside the world's
        /// GetOrAddTransformComponent.
        /// </summary>
        public static ref TransformComponent GetOrAddTransformComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddTransformComponent(packedEntity);
        }

        public static bool HasTransformComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasTransformComponent(packedEntity);
        }

        /// <summary>
        /// Looks up the world once and asks it up to twice: HasTransformComponent first, then
        /// GetTransformComponent only on a hit. result receives the value read at that moment, and
        /// giving result a new value later does not touch the world.
        /// </summary>
        public static bool HasTransformComponent(int packedEntity, out TransformComponent result)
        {
            // The world is kept in a local so that both calls below go to the same world object
            // and GetPackedWorld runs once instead of twice.
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasTransformComponent(packedEntity))
            {
                result = world.GetTransformComponent(packedEntity);
                return true;
            }

            // An out parameter must be assigned on every path, so a miss gives the type's default:
            // all fields zeroed for a value type, null for a reference type. Check the return
            // value before using result.
            result = default;
            return false;
        }

        /// <summary>
        /// Because the result comes back by ref, the caller can fill in the new component's fields
        /// right away without a second lookup through GetTransformComponent.
        /// </summary>
        public static ref TransformComponent AddTransformComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddTransformComponent(packedEntity);
        }

        public static void DelTransformComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTransformComponent(packedEntity);
        }

        /// <summary>
        /// Calls the world's own IfPresent method instead of pairing HasTransformComponent with
        /// DelTransformComponent here. The world is looked up only once, and the world decides
        /// about presence.
        /// </summary>
        public static void DelTransformComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTransformComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// AggressiveInlining asks the JIT to fold this one-line forwarder into its callers. In
        /// this class only the MarkDirty wrappers carry the hint; every other wrapper is an
        /// ordinary call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTransformComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyTransformComponent(packedEntity);
        }

        /// <summary>
        /// Has the same shape as the transform getter: the ref comes straight from the world's
        /// GetRenderComponent and nothing here tests for presence first.
        /// </summary>
        public static ref RenderComponent GetRenderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetRenderComponent(packedEntity);
        }

        public static ref RenderComponent GetOrAddRenderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddRenderComponent(packedEntity);
        }

        /// <summary>
        /// Makes one world call. Prefer it over the out overload when only presence matters, since
        /// that overload also makes a Get call on a hit.
        /// </summary>
        public static bool HasRenderComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasRenderComponent(packedEntity);
        }

        /// <summary>
        /// Makes up to two world calls, HasRenderComponent and then GetRenderComponent. When the
        /// caller needs only presence, the single-argument overload above does the job with one
        /// call.
        /// </summary>
        public static bool HasRenderComponent(int packedEntity, out RenderComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasRenderComponent(packedEntity))
            {
                // Reads through the world's returned reference into result. If RenderComponent is
                // a value type, edits to result stay local, so use GetRenderComponent to change
                // the stored component in place.
                result = world.GetRenderComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        public static ref RenderComponent AddRenderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddRenderComponent(packedEntity);
        }

        /// <summary>
        /// Unlike DelRenderComponentIfPresent below, nothing here checks presence first. The
        /// world's DelRenderComponent alone decides what happens to an entity that lacks the
        /// component.
        /// </summary>
        public static void DelRenderComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRenderComponent(packedEntity);
        }

        public static void DelRenderComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRenderComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyRenderComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyRenderComponent(packedEntity);
        }

        public static ref DirtyComponent GetDirtyComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetDirtyComponent(packedEntity);
        }

        /// <summary>
        /// The caller does not need to call HasDirtyComponent first. Whatever decision is made
        /// happens inside the world method this forwards to.
        /// </summary>
        public static ref DirtyComponent GetOrAddDirtyComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddDirtyComponent(packedEntity);
        }

        public static bool HasDirtyComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasDirtyComponent(packedEntity);
        }

        /// <summary>
        /// On a miss, result becomes default(DirtyComponent) and the method returns false. On a
        /// hit, result holds the value the world's getter produced.
        /// </summary>
        public static bool HasDirtyComponent(int packedEntity, out DirtyComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasDirtyComponent(packedEntity))
            {
                result = world.GetDirtyComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The ref comes from AddDirtyComponent on the world chosen by packedEntity, so the slot it
        /// points at belongs to that world and to no other.
        /// </summary>
        public static ref DirtyComponent AddDirtyComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddDirtyComponent(packedEntity);
        }

        public static void DelDirtyComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelDirtyComponent(packedEntity);
        }

        public static void DelDirtyComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelDirtyComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// The wrapper name is built the same way as in every other block, MarkDirty followed by
        /// the type name, which gives MarkDirtyDirtyComponent here. It calls the world method with
        /// that exact name and carries the same inlining hint.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyDirtyComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyDirtyComponent(packedEntity);
        }

        /// <summary>
        /// The world is looked up from packedEntity on every call. If GetPackedWorld maps two ids
        /// to different worlds, two calls in a row reach different storage.
        /// </summary>
        public static ref DataWatchComponent GetDataWatchComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetDataWatchComponent(packedEntity);
        }

        public static ref DataWatchComponent GetOrAddDataWatchComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddDataWatchComponent(packedEntity);
        }

        public static bool HasDataWatchComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasDataWatchComponent(packedEntity);
        }

        /// <summary>
        /// Both inner calls use the single world stored in the local variable, so the presence
        /// check and the read cannot land on different worlds.
        /// </summary>
        public static bool HasDataWatchComponent(int packedEntity, out DataWatchComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasDataWatchComponent(packedEntity))
            {
                result = world.GetDataWatchComponent(packedEntity);
                return true;
            }

            // default(DataWatchComponent) only fills the out slot on this path. The false return
            // is what tells the caller the component was absent.
            result = default;
            return false;
        }

        public static ref DataWatchComponent AddDataWatchComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddDataWatchComponent(packedEntity);
        }

        public static void DelDataWatchComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelDataWatchComponent(packedEntity);
        }

        /// <summary>
        /// Makes one GetPackedWorld call and then calls the world's DelDataWatchComponentIfPresent.
        /// This wrapper adds no presence check of its own.
        /// </summary>
        public static void DelDataWatchComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelDataWatchComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyDataWatchComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyDataWatchComponent(packedEntity);
        }

        /// <summary>
        /// The ref return lets a caller either assign a whole TimerComponent or change one field
        /// through the result, and the change goes where the world's reference points.
        /// </summary>
        public static ref TimerComponent GetTimerComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetTimerComponent(packedEntity);
        }

        public static ref TimerComponent GetOrAddTimerComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddTimerComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's answer unchanged. No caching happens here, so each call asks the
        /// world again.
        /// </summary>
        public static bool HasTimerComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasTimerComponent(packedEntity);
        }

        /// <summary>
        /// Follows the Has-then-Get pattern on one resolved world. A true return guarantees only
        /// that result was read from the world during this call.
        /// </summary>
        public static bool HasTimerComponent(int packedEntity, out TimerComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasTimerComponent(packedEntity))
            {
                result = world.GetTimerComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Setup code can hold the returned ref in a ref local and set fields on the new
        /// TimerComponent without calling GetTimerComponent again.
        /// </summary>
        public static ref TimerComponent AddTimerComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddTimerComponent(packedEntity);
        }

        public static void DelTimerComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTimerComponent(packedEntity);
        }

        public static void DelTimerComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTimerComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Every block has this inlined forwarder, for TimerComponent and for each other type in
        /// the same way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTimerComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyTimerComponent(packedEntity);
        }

        /// <summary>
        /// Returns a ref with no presence test in this wrapper. Code that may run on entities
        /// without VisualsComponent should go through HasVisualsComponent or the GetOrAdd wrapper.
        /// </summary>
        public static ref VisualsComponent GetVisualsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetVisualsComponent(packedEntity);
        }

        /// <summary>
        /// Combines fetching and creating in one world call. The wrapper itself makes no decision
        /// about whether VisualsComponent already exists.
        /// </summary>
        public static ref VisualsComponent GetOrAddVisualsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddVisualsComponent(packedEntity);
        }

        public static bool HasVisualsComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasVisualsComponent(packedEntity);
        }

        /// <summary>
        /// A caller that needs a ref it can write to should use GetVisualsComponent after a true
        /// result. The value here reaches the caller through an out parameter, not a ref.
        /// </summary>
        public static bool HasVisualsComponent(int packedEntity, out VisualsComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasVisualsComponent(packedEntity))
            {
                result = world.GetVisualsComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The ref returned here points at the component the world just added, so writes through it
        /// set up the fresh VisualsComponent.
        /// </summary>
        public static ref VisualsComponent AddVisualsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddVisualsComponent(packedEntity);
        }

        public static void DelVisualsComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelVisualsComponent(packedEntity);
        }

        /// <summary>
        /// Use this variant when the caller cannot be sure the entity has VisualsComponent.
        /// DelVisualsComponent above does no check in this wrapper.
        /// </summary>
        public static void DelVisualsComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelVisualsComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyVisualsComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyVisualsComponent(packedEntity);
        }

        /// <summary>
        /// A single forwarder: the world chosen by packedEntity supplies the EntityGroupComponent
        /// reference, and it is returned unchanged.
        /// </summary>
        public static ref EntityGroupComponent GetEntityGroupComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetEntityGroupComponent(packedEntity);
        }

        public static ref EntityGroupComponent GetOrAddEntityGroupComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddEntityGroupComponent(packedEntity);
        }

        public static bool HasEntityGroupComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasEntityGroupComponent(packedEntity);
        }

        /// <summary>
        /// Stores the world in a local and reuses it for both HasEntityGroupComponent and
        /// GetEntityGroupComponent, so the lookup by id happens once.
        /// </summary>
        public static bool HasEntityGroupComponent(int packedEntity, out EntityGroupComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasEntityGroupComponent(packedEntity))
            {
                result = world.GetEntityGroupComponent(packedEntity);
                return true;
            }

            // This path is reached only when the world reports the entity has no
            // EntityGroupComponent. result is then the type's default and must not be treated as
            // real data.
            result = default;
            return false;
        }

        public static ref EntityGroupComponent AddEntityGroupComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddEntityGroupComponent(packedEntity);
        }

        /// <summary>
        /// Forwards straight to the world's delete method. Whether removing a component that is not
        /// there is allowed is decided there, not here.
        /// </summary>
        public static void DelEntityGroupComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelEntityGroupComponent(packedEntity);
        }

        public static void DelEntityGroupComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelEntityGroupComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// The inlining hint only changes how the JIT may compile the call. The result is the same
        /// as a plain call to the world's MarkDirtyEntityGroupComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyEntityGroupComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyEntityGroupComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to TimerSetFlagAfterFinishComponent for this packed id. Writes
        /// through it are not copies.
        /// </summary>
        public static ref TimerSetFlagAfterFinishComponent GetTimerSetFlagAfterFinishComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetTimerSetFlagAfterFinishComponent(packedEntity);
        }

        /// <summary>
        /// This one forwarding call is also the only world lookup, which can stand in for a
        /// HasTimerSetFlagAfterFinishComponent check followed by a separate call.
        /// </summary>
        public static ref TimerSetFlagAfterFinishComponent GetOrAddTimerSetFlagAfterFinishComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddTimerSetFlagAfterFinishComponent(packedEntity);
        }

        public static bool HasTimerSetFlagAfterFinishComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasTimerSetFlagAfterFinishComponent(packedEntity);
        }

        /// <summary>
        /// Returns true together with a read value, or false with the default value. Either way,
        /// the world is looked up just once for the two inner calls.
        /// </summary>
        public static bool HasTimerSetFlagAfterFinishComponent(int packedEntity, out TimerSetFlagAfterFinishComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasTimerSetFlagAfterFinishComponent(packedEntity))
            {
                result = world.GetTimerSetFlagAfterFinishComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Hands back the world's ref to the newly added TimerSetFlagAfterFinishComponent so its
        /// fields can be set immediately.
        /// </summary>
        public static ref TimerSetFlagAfterFinishComponent AddTimerSetFlagAfterFinishComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddTimerSetFlagAfterFinishComponent(packedEntity);
        }

        public static void DelTimerSetFlagAfterFinishComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTimerSetFlagAfterFinishComponent(packedEntity);
        }

        /// <summary>
        /// The IfPresent wrapper forwards without any local check, so its behaviour on an absent
        /// component is entirely the world's.
        /// </summary>
        public static void DelTimerSetFlagAfterFinishComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTimerSetFlagAfterFinishComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTimerSetFlagAfterFinishComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyTimerSetFlagAfterFinishComponent(packedEntity);
        }

        /// <summary>
        /// Returns by ref like every component getter in this class, so an assignment to
        /// DeBuffComponent through it goes to the world's storage.
        /// </summary>
        public static ref DeBuffComponent GetDeBuffComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetDeBuffComponent(packedEntity);
        }

        public static ref DeBuffComponent GetOrAddDeBuffComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddDeBuffComponent(packedEntity);
        }

        /// <summary>
        /// One world call that returns a bool. It reads no component data, unlike the two-argument
        /// overload below.
        /// </summary>
        public static bool HasDeBuffComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasDeBuffComponent(packedEntity);
        }

        public static bool HasDeBuffComponent(int packedEntity, out DeBuffComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasDeBuffComponent(packedEntity))
            {
                // Runs only after HasDeBuffComponent on the same world returned true, so the read
                // happens after a positive presence check.
                result = world.GetDeBuffComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The world picked from packedEntity performs the add. The returned ref points into that
        /// world.
        /// </summary>
        public static ref DeBuffComponent AddDeBuffComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddDeBuffComponent(packedEntity);
        }

        public static void DelDeBuffComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelDeBuffComponent(packedEntity);
        }

        public static void DelDeBuffComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelDeBuffComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Same inlined forwarding shape as every MarkDirty wrapper, here calling
        /// MarkDirtyDeBuffComponent on the resolved world.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyDeBuffComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyDeBuffComponent(packedEntity);
        }

        /// <summary>
        /// The getter forwards to the world's GetTransformChangedComponent. Because the ref is
        /// passed through, the caller works on the world's instance.
        /// </summary>
        public static ref TransformChangedComponent GetTransformChangedComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetTransformChangedComponent(packedEntity);
        }

        public static ref TransformChangedComponent GetOrAddTransformChangedComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddTransformChangedComponent(packedEntity);
        }

        public static bool HasTransformChangedComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasTransformChangedComponent(packedEntity);
        }

        /// <summary>
        /// The local world variable guarantees that the Has call and the Get call inspect the same
        /// world for this entity.
        /// </summary>
        public static bool HasTransformChangedComponent(int packedEntity, out TransformChangedComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasTransformChangedComponent(packedEntity))
            {
                result = world.GetTransformChangedComponent(packedEntity);
                return true;
            }

            // Hands back default(TransformChangedComponent) on a miss, because the language
            // requires the out parameter to be assigned before returning.
            result = default;
            return false;
        }

        public static ref TransformChangedComponent AddTransformChangedComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddTransformChangedComponent(packedEntity);
        }

        /// <summary>
        /// No Has check in this wrapper. Pair it with HasTransformChangedComponent or use the
        /// IfPresent variant when presence is not known.
        /// </summary>
        public static void DelTransformChangedComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTransformChangedComponent(packedEntity);
        }

        /// <summary>
        /// Resolves the world once and lets it handle an entity that may not have
        /// TransformChangedComponent.
        /// </summary>
        public static void DelTransformChangedComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTransformChangedComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTransformChangedComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyTransformChangedComponent(packedEntity);
        }

        /// <summary>
        /// Returns a ref to ColliderComponent from the entity's own world. This wrapper does
        /// nothing extra before or after that call.
        /// </summary>
        public static ref ColliderComponent GetColliderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetColliderComponent(packedEntity);
        }

        /// <summary>
        /// Asks the world for a ColliderComponent in one step. Creating versus reading is the
        /// world's call, not this wrapper's.
        /// </summary>
        public static ref ColliderComponent GetOrAddColliderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddColliderComponent(packedEntity);
        }

        public static bool HasColliderComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasColliderComponent(packedEntity);
        }

        /// <summary>
        /// Makes two world calls on a hit and one on a miss. result holds a value read at call
        /// time, not a live view of the stored component.
        /// </summary>
        public static bool HasColliderComponent(int packedEntity, out ColliderComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasColliderComponent(packedEntity))
            {
                result = world.GetColliderComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The caller receives the world's ref to the new ColliderComponent and can populate it
        /// before doing anything else.
        /// </summary>
        public static ref ColliderComponent AddColliderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddColliderComponent(packedEntity);
        }

        public static void DelColliderComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelColliderComponent(packedEntity);
        }

        public static void DelColliderComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelColliderComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// The hint lets the JIT place the body, a single forwarding call, directly at each call
        /// site.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyColliderComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyColliderComponent(packedEntity);
        }

        /// <summary>
        /// Provides ref access to IterationsComponent through whichever world GetPackedWorld
        /// returns for this id.
        /// </summary>
        public static ref IterationsComponent GetIterationsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetIterationsComponent(packedEntity);
        }

        public static ref IterationsComponent GetOrAddIterationsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddIterationsComponent(packedEntity);
        }

        /// <summary>
        /// Returns whatever the world's HasIterationsComponent returns for the packed id, with no
        /// extra logic.
        /// </summary>
        public static bool HasIterationsComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasIterationsComponent(packedEntity);
        }

        /// <summary>
        /// On a true return, result holds the IterationsComponent as read. On a false return, it
        /// holds the type's default value.
        /// </summary>
        public static bool HasIterationsComponent(int packedEntity, out IterationsComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasIterationsComponent(packedEntity))
            {
                // The assignment copies out whatever the world's reference currently refers to.
                // Later changes to result do not flow back to the world.
                result = world.GetIterationsComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        public static ref IterationsComponent AddIterationsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddIterationsComponent(packedEntity);
        }

        public static void DelIterationsComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelIterationsComponent(packedEntity);
        }

        /// <summary>
        /// Calls the world's IfPresent method directly, so this wrapper never reaches
        /// DelIterationsComponent itself.
        /// </summary>
        public static void DelIterationsComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelIterationsComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyIterationsComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyIterationsComponent(packedEntity);
        }

        /// <summary>
        /// The EntityDefinitionComponent reference is the world's own, so reading and writing
        /// through it act on stored data.
        /// </summary>
        public static ref EntityDefinitionComponent GetEntityDefinitionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetEntityDefinitionComponent(packedEntity);
        }

        /// <summary>
        /// One call gives a ref whether the component already existed or, if the world creates it,
        /// is new. The wrapper cannot tell which happened.
        /// </summary>
        public static ref EntityDefinitionComponent GetOrAddEntityDefinitionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddEntityDefinitionComponent(packedEntity);
        }

        public static bool HasEntityDefinitionComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasEntityDefinitionComponent(packedEntity);
        }

        /// <summary>
        /// Looks up the world once, checks presence, and reads only when the check succeeds.
        /// Otherwise it writes default and returns false.
        /// </summary>
        public static bool HasEntityDefinitionComponent(int packedEntity, out EntityDefinitionComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasEntityDefinitionComponent(packedEntity))
            {
                result = world.GetEntityDefinitionComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the ref from the world's AddEntityDefinitionComponent so the caller can
        /// initialise the component in place.
        /// </summary>
        public static ref EntityDefinitionComponent AddEntityDefinitionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddEntityDefinitionComponent(packedEntity);
        }

        public static void DelEntityDefinitionComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelEntityDefinitionComponent(packedEntity);
        }

        public static void DelEntityDefinitionComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelEntityDefinitionComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Marks through the world's MarkDirtyEntityDefinitionComponent. Nothing else happens in
        /// this inlined wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyEntityDefinitionComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyEntityDefinitionComponent(packedEntity);
        }

        /// <summary>
        /// Like every other getter, it returns the world's ref without checking. Use
        /// HasPathComponent first if PathComponent may be missing.
        /// </summary>
        public static ref PathComponent GetPathComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetPathComponent(packedEntity);
        }

        /// <summary>
        /// A direct forward. It avoids the caller writing HasPathComponent followed by
        /// AddPathComponent or GetPathComponent.
        /// </summary>
        public static ref PathComponent GetOrAddPathComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddPathComponent(packedEntity);
        }

        public static bool HasPathComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasPathComponent(packedEntity);
        }

        /// <summary>
        /// Both inner calls go through the local world. A true return means PathComponent was
        /// present when the check ran.
        /// </summary>
        public static bool HasPathComponent(int packedEntity, out PathComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasPathComponent(packedEntity))
            {
                result = world.GetPathComponent(packedEntity);
                return true;
            }

            // default(PathComponent) keeps the out contract on the failure path. The caller should
            // branch on the bool.
            result = default;
            return false;
        }

        public static ref PathComponent AddPathComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddPathComponent(packedEntity);
        }

        /// <summary>
        /// Plain delete through the resolved world, with no presence check added here.
        /// </summary>
        public static void DelPathComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPathComponent(packedEntity);
        }

        public static void DelPathComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPathComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPathComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyPathComponent(packedEntity);
        }

        /// <summary>
        /// Returns the reference to PathfinderComponent held by the entity's world.
        /// </summary>
        public static ref PathfinderComponent GetPathfinderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetPathfinderComponent(packedEntity);
        }

        public static ref PathfinderComponent GetOrAddPathfinderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// Makes a single world call that returns only presence. Cheaper in calls than the out
        /// overload when the component's value is not needed.
        /// </summary>
        public static bool HasPathfinderComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// On success result is filled from GetPathfinderComponent on the same world. On failure it
        /// is default and false is returned.
        /// </summary>
        public static bool HasPathfinderComponent(int packedEntity, out PathfinderComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasPathfinderComponent(packedEntity))
            {
                result = world.GetPathfinderComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The returned ref lets the new PathfinderComponent be configured right after it is added.
        /// </summary>
        public static ref PathfinderComponent AddPathfinderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddPathfinderComponent(packedEntity);
        }

        public static void DelPathfinderComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// Forwards to the world's IfPresent removal, so calling it for an entity without
        /// PathfinderComponent is left to the world to handle.
        /// </summary>
        public static void DelPathfinderComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPathfinderComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPathfinderComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// Forwards the packed id and returns the world's ref to RequestPathComponent as is.
        /// </summary>
        public static ref RequestPathComponent GetRequestPathComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetRequestPathComponent(packedEntity);
        }

        /// <summary>
        /// Does its work in one world call. No Has or Add runs in this wrapper.
        /// </summary>
        public static ref RequestPathComponent GetOrAddRequestPathComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddRequestPathComponent(packedEntity);
        }

        public static bool HasRequestPathComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasRequestPathComponent(packedEntity);
        }

        /// <summary>
        /// The world is fetched once into the local. The Has and Get calls then run against it in
        /// that order, and Get only on success.
        /// </summary>
        public static bool HasRequestPathComponent(int packedEntity, out RequestPathComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasRequestPathComponent(packedEntity))
            {
                result = world.GetRequestPathComponent(packedEntity);
                return true;
            }

            // This branch writes default(RequestPathComponent) because the out parameter must be
            // assigned. Callers rely on the false return.
            result = default;
            return false;
        }

        public static ref RequestPathComponent AddRequestPathComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddRequestPathComponent(packedEntity);
        }

        /// <summary>
        /// No presence guard here. DelRequestPathComponentIfPresent is the variant for uncertain
        /// presence.
        /// </summary>
        public static void DelRequestPathComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRequestPathComponent(packedEntity);
        }

        public static void DelRequestPathComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRequestPathComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// The JIT hint aside, this behaves exactly like a direct call to the world's
        /// MarkDirtyRequestPathComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyRequestPathComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyRequestPathComponent(packedEntity);
        }

        /// <summary>
        /// The ref points at the OnPathReadyComponent held by the world that packedEntity maps to.
        /// </summary>
        public static ref OnPathReadyComponent GetOnPathReadyComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOnPathReadyComponent(packedEntity);
        }

        public static ref OnPathReadyComponent GetOrAddOnPathReadyComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddOnPathReadyComponent(packedEntity);
        }

        public static bool HasOnPathReadyComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasOnPathReadyComponent(packedEntity);
        }

        /// <summary>
        /// Makes two world calls when the component exists and one when it does not. It returns
        /// false and the default value on a miss.
        /// </summary>
        public static bool HasOnPathReadyComponent(int packedEntity, out OnPathReadyComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasOnPathReadyComponent(packedEntity))
            {
                // Reached only after a positive HasOnPathReadyComponent on the same world. The
                // value is read out into result here.
                result = world.GetOnPathReadyComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Adds through the resolved world and returns its ref so setup can happen in place.
        /// </summary>
        public static ref OnPathReadyComponent AddOnPathReadyComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddOnPathReadyComponent(packedEntity);
        }

        public static void DelOnPathReadyComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelOnPathReadyComponent(packedEntity);
        }

        /// <summary>
        /// One world lookup, then the world's own conditional delete for OnPathReadyComponent.
        /// </summary>
        public static void DelOnPathReadyComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelOnPathReadyComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyOnPathReadyComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyOnPathReadyComponent(packedEntity);
        }

        /// <summary>
        /// Forwards to GetCoarseGridComponent on the entity's world and returns the reference as
        /// given.
        /// </summary>
        public static ref CoarseGridComponent GetCoarseGridComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetCoarseGridComponent(packedEntity);
        }

        /// <summary>
        /// Calls the world's GetOrAddCoarseGridComponent once. The wrapper itself does not check
        /// whether the component already exists.
        /// </summary>
        public static ref CoarseGridComponent GetOrAddCoarseGridComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddCoarseGridComponent(packedEntity);
        }

        public static bool HasCoarseGridComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasCoarseGridComponent(packedEntity);
        }

        /// <summary>
        /// Uses the one world in the local for both steps. result reflects the component's value at
        /// the moment of the read.
        /// </summary>
        public static bool HasCoarseGridComponent(int packedEntity, out CoarseGridComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasCoarseGridComponent(packedEntity))
            {
                result = world.GetCoarseGridComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The new CoarseGridComponent is reached through the returned ref, so no follow-up
        /// GetCoarseGridComponent is needed to set it up.
        /// </summary>
        public static ref CoarseGridComponent AddCoarseGridComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddCoarseGridComponent(packedEntity);
        }

        public static void DelCoarseGridComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelCoarseGridComponent(packedEntity);
        }

        public static void DelCoarseGridComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelCoarseGridComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Same inlined single forward as the other MarkDirty wrappers, targeting
        /// MarkDirtyCoarseGridComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyCoarseGridComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyCoarseGridComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref for StopPathfinderComponent. Changes through it are made in
        /// place.
        /// </summary>
        public static ref StopPathfinderComponent GetStopPathfinderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetStopPathfinderComponent(packedEntity);
        }

        public static ref StopPathfinderComponent GetOrAddStopPathfinderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddStopPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// One call that answers presence for StopPathfinderComponent through the resolved world.
        /// </summary>
        public static bool HasStopPathfinderComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasStopPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// Has first, Get second, both on one world. A miss leaves result as the default value and
        /// returns false.
        /// </summary>
        public static bool HasStopPathfinderComponent(int packedEntity, out StopPathfinderComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasStopPathfinderComponent(packedEntity))
            {
                result = world.GetStopPathfinderComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        public static ref StopPathfinderComponent AddStopPathfinderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddStopPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// The bare delete: the wrapper does not check whether StopPathfinderComponent exists
        /// before forwarding.
        /// </summary>
        public static void DelStopPathfinderComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelStopPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// Leaves the presence decision to the world's IfPresent method after a single world
        /// lookup.
        /// </summary>
        public static void DelStopPathfinderComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelStopPathfinderComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyStopPathfinderComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyStopPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// Returns a ref to PatrolComponent from the owning world without checking presence here.
        /// </summary>
        public static ref PatrolComponent GetPatrolComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetPatrolComponent(packedEntity);
        }

        /// <summary>
        /// A single world call that can stand in for a Has check followed by either Add or Get in
        /// caller code.
        /// </summary>
        public static ref PatrolComponent GetOrAddPatrolComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddPatrolComponent(packedEntity);
        }

        public static bool HasPatrolComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasPatrolComponent(packedEntity);
        }

        /// <summary>
        /// The local world is shared by the check and the read. If PatrolComponent is a value type,
        /// result is a detached copy.
        /// </summary>
        public static bool HasPatrolComponent(int packedEntity, out PatrolComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasPatrolComponent(packedEntity))
            {
                result = world.GetPatrolComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the ref of the freshly added PatrolComponent so its fields can be written
        /// directly.
        /// </summary>
        public static ref PatrolComponent AddPatrolComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddPatrolComponent(packedEntity);
        }

        public static void DelPatrolComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPatrolComponent(packedEntity);
        }

        public static void DelPatrolComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPatrolComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Inlining hint on a one-line forward to MarkDirtyPatrolComponent, the same pattern as
        /// every block.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPatrolComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyPatrolComponent(packedEntity);
        }

        /// <summary>
        /// The EntityInfoComponent reference comes straight from the world. Writes through it act
        /// on stored data.
        /// </summary>
        public static ref EntityInfoComponent GetEntityInfoComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetEntityInfoComponent(packedEntity);
        }

        public static ref EntityInfoComponent GetOrAddEntityInfoComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddEntityInfoComponent(packedEntity);
        }

        public static bool HasEntityInfoComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasEntityInfoComponent(packedEntity);
        }

        /// <summary>
        /// Makes up to two world calls. The out value is either what the world returned or, when
        /// the check fails, the default.
        /// </summary>
        public static bool HasEntityInfoComponent(int packedEntity, out EntityInfoComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasEntityInfoComponent(packedEntity))
            {
                // The value behind the world's reference is read into result. Reassigning result
                // afterwards leaves the world unchanged.
                result = world.GetEntityInfoComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Adds the component through the world that owns the packed id and passes back its ref.
        /// </summary>
        public static ref EntityInfoComponent AddEntityInfoComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddEntityInfoComponent(packedEntity);
        }

        /// <summary>
        /// Forwards without any presence test. Use the IfPresent variant below when
        /// EntityInfoComponent may be missing.
        /// </summary>
        public static void DelEntityInfoComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelEntityInfoComponent(packedEntity);
        }

        public static void DelEntityInfoComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelEntityInfoComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyEntityInfoComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyEntityInfoComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to AudioAmbientComponent for the given id.
        /// </summary>
        public static ref AudioAmbientComponent GetAudioAmbientComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetAudioAmbientComponent(packedEntity);
        }

        /// <summary>
        /// A single call into the world's GetOrAdd method. Presence handling is the world's, not
        /// this wrapper's.
        /// </summary>
        public static ref AudioAmbientComponent GetOrAddAudioAmbientComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddAudioAmbientComponent(packedEntity);
        }

        public static bool HasAudioAmbientComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasAudioAmbientComponent(packedEntity);
        }

        /// <summary>
        /// The world is resolved once. The Has and Get calls both hit it, and Get runs only when
        /// Has succeeds.
        /// </summary>
        public static bool HasAudioAmbientComponent(int packedEntity, out AudioAmbientComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasAudioAmbientComponent(packedEntity))
            {
                result = world.GetAudioAmbientComponent(packedEntity);
                return true;
            }

            // A miss gives result = default(AudioAmbientComponent) with a false return. Do not
            // read result without checking the return value.
            result = default;
            return false;
        }

        public static ref AudioAmbientComponent AddAudioAmbientComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddAudioAmbientComponent(packedEntity);
        }

        public static void DelAudioAmbientComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelAudioAmbientComponent(packedEntity);
        }

        /// <summary>
        /// Calls the world's conditional removal, so this wrapper is the one to use when the
        /// component may already be gone.
        /// </summary>
        public static void DelAudioAmbientComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelAudioAmbientComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyAudioAmbientComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyAudioAmbientComponent(packedEntity);
        }

        /// <summary>
        /// Ref-returning getter for AudioOnClickComponent. There is no check here that the entity
        /// has it.
        /// </summary>
        public static ref AudioOnClickComponent GetAudioOnClickComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetAudioOnClickComponent(packedEntity);
        }

        public static ref AudioOnClickComponent GetOrAddAudioOnClickComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddAudioOnClickComponent(packedEntity);
        }

        /// <summary>
        /// Returns the presence flag only. No component value is read, which is cheaper than the
        /// out overload.
        /// </summary>
        public static bool HasAudioOnClickComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasAudioOnClickComponent(packedEntity);
        }

        /// <summary>
        /// Takes a snapshot into result after a successful presence check on the same world.
        /// Returns false and the default value otherwise.
        /// </summary>
        public static bool HasAudioOnClickComponent(int packedEntity, out AudioOnClickComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasAudioOnClickComponent(packedEntity))
            {
                result = world.GetAudioOnClickComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The ref from the world's AddAudioOnClickComponent allows immediate in-place
        /// initialisation.
        /// </summary>
        public static ref AudioOnClickComponent AddAudioOnClickComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddAudioOnClickComponent(packedEntity);
        }

        public static void DelAudioOnClickComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelAudioOnClickComponent(packedEntity);
        }

        public static void DelAudioOnClickComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelAudioOnClickComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Inlined single forward to the world's MarkDirtyAudioOnClickComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyAudioOnClickComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyAudioOnClickComponent(packedEntity);
        }

        /// <summary>
        /// Returns the ChildrenComponent reference from the entity's world. A caller that modifies
        /// it modifies stored data.
        /// </summary>
        public static ref ChildrenComponent GetChildrenComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetChildrenComponent(packedEntity);
        }

        /// <summary>
        /// One forwarding call. Whether a ChildrenComponent had to be created is not reported to
        /// the caller.
        /// </summary>
        public static ref ChildrenComponent GetOrAddChildrenComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddChildrenComponent(packedEntity);
        }

        public static bool HasChildrenComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasChildrenComponent(packedEntity);
        }

        /// <summary>
        /// Checks presence and reads through one resolved world. result is a value captured at call
        /// time.
        /// </summary>
        public static bool HasChildrenComponent(int packedEntity, out ChildrenComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasChildrenComponent(packedEntity))
            {
                result = world.GetChildrenComponent(packedEntity);
                return true;
            }

            // The failure branch assigns default(ChildrenComponent) to satisfy the out rule, and
            // false marks result as unusable.
            result = default;
            return false;
        }

        public static ref ChildrenComponent AddChildrenComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddChildrenComponent(packedEntity);
        }

        /// <summary>
        /// Unchecked delete: the world's DelChildrenComponent handles the entity whether or not the
        /// component is there.
        /// </summary>
        public static void DelChildrenComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelChildrenComponent(packedEntity);
        }

        public static void DelChildrenComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelChildrenComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyChildrenComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyChildrenComponent(packedEntity);
        }

        /// <summary>
        /// Forwards to the world's GetChangeGroundTypeComponent and returns its ref directly.
        /// </summary>
        public static ref ChangeGroundTypeComponent GetChangeGroundTypeComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetChangeGroundTypeComponent(packedEntity);
        }

        /// <summary>
        /// The caller gets a ChangeGroundTypeComponent ref from one world call. Creation, when it
        /// happens, is the world's doing.
        /// </summary>
        public static ref ChangeGroundTypeComponent GetOrAddChangeGroundTypeComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddChangeGroundTypeComponent(packedEntity);
        }

        public static bool HasChangeGroundTypeComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasChangeGroundTypeComponent(packedEntity);
        }

        /// <summary>
        /// Two calls on one world when the component is present, one when it is not. The out value
        /// follows the bool.
        /// </summary>
        public static bool HasChangeGroundTypeComponent(int packedEntity, out ChangeGroundTypeComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasChangeGroundTypeComponent(packedEntity))
            {
                result = world.GetChangeGroundTypeComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the new component's ref so fields can be assigned straight after adding.
        /// </summary>
        public static ref ChangeGroundTypeComponent AddChangeGroundTypeComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddChangeGroundTypeComponent(packedEntity);
        }

        public static void DelChangeGroundTypeComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelChangeGroundTypeComponent(packedEntity);
        }

        /// <summary>
        /// Single lookup followed by the world's IfPresent delete, with no check in this wrapper.
        /// </summary>
        public static void DelChangeGroundTypeComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelChangeGroundTypeComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyChangeGroundTypeComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyChangeGroundTypeComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to HighlightingComponent. The wrapper adds no presence check.
        /// </summary>
        public static ref HighlightingComponent GetHighlightingComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetHighlightingComponent(packedEntity);
        }

        public static ref HighlightingComponent GetOrAddHighlightingComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddHighlightingComponent(packedEntity);
        }

        /// <summary>
        /// A one-call presence test on the resolved world.
        /// </summary>
        public static bool HasHighlightingComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasHighlightingComponent(packedEntity);
        }

        /// <summary>
        /// Both inner calls run on the world held in the local. A false return pairs with the
        /// type's default value in result.
        /// </summary>
        public static bool HasHighlightingComponent(int packedEntity, out HighlightingComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasHighlightingComponent(packedEntity))
            {
                // Reads the value out through the world's reference. If HighlightingComponent is a
                // value type, field edits on result do not reach the world.
                result = world.GetHighlightingComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        public static ref HighlightingComponent AddHighlightingComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddHighlightingComponent(packedEntity);
        }

        public static void DelHighlightingComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelHighlightingComponent(packedEntity);
        }

        public static void DelHighlightingComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelHighlightingComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Same inlined forward pattern, here calling MarkDirtyHighlightingComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyHighlightingComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyHighlightingComponent(packedEntity);
        }

        /// <summary>
        /// The getter hands over the world's ref to ChangedComponent without checking presence.
        /// </summary>
        public static ref ChangedComponent GetChangedComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetChangedComponent(packedEntity);
        }

        /// <summary>
        /// One world call covers both the case where ChangedComponent exists and the case where it
        /// does not.
        /// </summary>
        public static ref ChangedComponent GetOrAddChangedComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddChangedComponent(packedEntity);
        }

        public static bool HasChangedComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasChangedComponent(packedEntity);
        }

        /// <summary>
        /// Stores the world in a local and calls Has then Get on it. result holds the read value or
        /// the default.
        /// </summary>
        public static bool HasChangedComponent(int packedEntity, out ChangedComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasChangedComponent(packedEntity))
            {
                result = world.GetChangedComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The caller can write the new ChangedComponent's fields through the returned ref without
        /// another lookup.
        /// </summary>
        public static ref ChangedComponent AddChangedComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddChangedComponent(packedEntity);
        }

        public static void DelChangedComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelChangedComponent(packedEntity);
        }

        /// <summary>
        /// Hands the conditional delete to the world in one call after the lookup.
        /// </summary>
        public static void DelChangedComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelChangedComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyChangedComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyChangedComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref for LockedEntityComponent, so edits through it change stored
        /// state.
        /// </summary>
        public static ref LockedEntityComponent GetLockedEntityComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetLockedEntityComponent(packedEntity);
        }

        public static ref LockedEntityComponent GetOrAddLockedEntityComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddLockedEntityComponent(packedEntity);
        }

        /// <summary>
        /// Returns presence straight from the world's HasLockedEntityComponent.
        /// </summary>
        public static bool HasLockedEntityComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasLockedEntityComponent(packedEntity);
        }

        /// <summary>
        /// result is only meaningful when this returns true. On false it is
        /// default(LockedEntityComponent).
        /// </summary>
        public static bool HasLockedEntityComponent(int packedEntity, out LockedEntityComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasLockedEntityComponent(packedEntity))
            {
                result = world.GetLockedEntityComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Adds LockedEntityComponent in the resolved world and returns a ref to it for setup.
        /// </summary>
        public static ref LockedEntityComponent AddLockedEntityComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddLockedEntityComponent(packedEntity);
        }

        /// <summary>
        /// Does not check presence before deleting. DelLockedEntityComponentIfPresent is the
        /// variant for uncertain cases.
        /// </summary>
        public static void DelLockedEntityComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelLockedEntityComponent(packedEntity);
        }

        public static void DelLockedEntityComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelLockedEntityComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyLockedEntityComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyLockedEntityComponent(packedEntity);
        }

        /// <summary>
        /// Forwards to GetChangeAnimationComponent on the owning world and passes the ref back.
        /// </summary>
        public static ref ChangeAnimationComponent GetChangeAnimationComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetChangeAnimationComponent(packedEntity);
        }

        /// <summary>
        /// A single call returns a usable ref whether or not the component existed, if the world's
        /// method creates one when it is missing.
        /// </summary>
        public static ref ChangeAnimationComponent GetOrAddChangeAnimationComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddChangeAnimationComponent(packedEntity);
        }

        public static bool HasChangeAnimationComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasChangeAnimationComponent(packedEntity);
        }

        /// <summary>
        /// Runs the presence check and the read on the same local world, so GetPackedWorld is
        /// called once for both.
        /// </summary>
        public static bool HasChangeAnimationComponent(int packedEntity, out ChangeAnimationComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasChangeAnimationComponent(packedEntity))
            {
                result = world.GetChangeAnimationComponent(packedEntity);
                return true;
            }

            // Assigns the default value to meet the out-parameter rule. Callers tell this case
            // apart by the false return.
            result = default;
            return false;
        }

        public static ref ChangeAnimationComponent AddChangeAnimationComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddChangeAnimationComponent(packedEntity);
        }

        public static void DelChangeAnimationComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelChangeAnimationComponent(packedEntity);
        }

        public static void DelChangeAnimationComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelChangeAnimationComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// An inlined single call to MarkDirtyChangeAnimationComponent on the resolved world.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyChangeAnimationComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyChangeAnimationComponent(packedEntity);
        }

        /// <summary>
        /// Returns the AnimationPathfinderComponent ref from the world that owns the packed id.
        /// </summary>
        public static ref AnimationPathfinderComponent GetAnimationPathfinderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetAnimationPathfinderComponent(packedEntity);
        }

        public static ref AnimationPathfinderComponent GetOrAddAnimationPathfinderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddAnimationPathfinderComponent(packedEntity);
        }

        public static bool HasAnimationPathfinderComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasAnimationPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// On a hit, two world calls leave a read copy in result. On a miss, one call leaves the
        /// default value.
        /// </summary>
        public static bool HasAnimationPathfinderComponent(int packedEntity, out AnimationPathfinderComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasAnimationPathfinderComponent(packedEntity))
            {
                // The read happens only after the world confirmed presence, and goes into result
                // by value.
                result = world.GetAnimationPathfinderComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The returned ref lets the caller set up the new AnimationPathfinderComponent
        /// immediately.
        /// </summary>
        public static ref AnimationPathfinderComponent AddAnimationPathfinderComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddAnimationPathfinderComponent(packedEntity);
        }

        public static void DelAnimationPathfinderComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelAnimationPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// Forwards to the world's IfPresent removal after a single world lookup.
        /// </summary>
        public static void DelAnimationPathfinderComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelAnimationPathfinderComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyAnimationPathfinderComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyAnimationPathfinderComponent(packedEntity);
        }

        /// <summary>
        /// Returns by ref, so assigning to or through the result updates the world's
        /// UnitRelevantComponent.
        /// </summary>
        public static ref UnitRelevantComponent GetUnitRelevantComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetUnitRelevantComponent(packedEntity);
        }

        public static ref UnitRelevantComponent GetOrAddUnitRelevantComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddUnitRelevantComponent(packedEntity);
        }

        /// <summary>
        /// A single forward that returns the presence flag for UnitRelevantComponent.
        /// </summary>
        public static bool HasUnitRelevantComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasUnitRelevantComponent(packedEntity);
        }

        /// <summary>
        /// Looks up the world once. If HasUnitRelevantComponent is false, the Get call is skipped
        /// entirely.
        /// </summary>
        public static bool HasUnitRelevantComponent(int packedEntity, out UnitRelevantComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasUnitRelevantComponent(packedEntity))
            {
                result = world.GetUnitRelevantComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        public static ref UnitRelevantComponent AddUnitRelevantComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddUnitRelevantComponent(packedEntity);
        }

        /// <summary>
        /// Unchecked removal through the resolved world. The world alone handles an entity without
        /// the component.
        /// </summary>
        public static void DelUnitRelevantComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelUnitRelevantComponent(packedEntity);
        }

        public static void DelUnitRelevantComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelUnitRelevantComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Inlined forward to MarkDirtyUnitRelevantComponent, the same as every MarkDirty wrapper
        /// here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyUnitRelevantComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyUnitRelevantComponent(packedEntity);
        }

        /// <summary>
        /// Hands back the world's ParentComponent reference, not a copy.
        /// </summary>
        public static ref ParentComponent GetParentComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetParentComponent(packedEntity);
        }

        /// <summary>
        /// One world call. The wrapper does not report whether the ParentComponent was newly
        /// created.
        /// </summary>
        public static ref ParentComponent GetOrAddParentComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddParentComponent(packedEntity);
        }

        public static bool HasParentComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasParentComponent(packedEntity);
        }

        /// <summary>
        /// Both calls share one resolved world. result becomes the value read, or
        /// default(ParentComponent) when absent.
        /// </summary>
        public static bool HasParentComponent(int packedEntity, out ParentComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasParentComponent(packedEntity))
            {
                result = world.GetParentComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the ref to the freshly added ParentComponent for in-place initialisation.
        /// </summary>
        public static ref ParentComponent AddParentComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddParentComponent(packedEntity);
        }

        public static void DelParentComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelParentComponent(packedEntity);
        }

        /// <summary>
        /// Conditional delete handled by the world, reached with a single lookup.
        /// </summary>
        public static void DelParentComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelParentComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyParentComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyParentComponent(packedEntity);
        }

        /// <summary>
        /// Returns a ref to NavGraphCutComponent from the entity's world, with no check in this
        /// wrapper.
        /// </summary>
        public static ref NavGraphCutComponent GetNavGraphCutComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetNavGraphCutComponent(packedEntity);
        }

        public static ref NavGraphCutComponent GetOrAddNavGraphCutComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddNavGraphCutComponent(packedEntity);
        }

        /// <summary>
        /// One call that reports presence only, without reading component data.
        /// </summary>
        public static bool HasNavGraphCutComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasNavGraphCutComponent(packedEntity);
        }

        /// <summary>
        /// Checks and then reads on the same local world. The out value is a snapshot, not a live
        /// reference.
        /// </summary>
        public static bool HasNavGraphCutComponent(int packedEntity, out NavGraphCutComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasNavGraphCutComponent(packedEntity))
            {
                result = world.GetNavGraphCutComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The new NavGraphCutComponent is reachable through the returned ref straight away.
        /// </summary>
        public static ref NavGraphCutComponent AddNavGraphCutComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddNavGraphCutComponent(packedEntity);
        }

        public static void DelNavGraphCutComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelNavGraphCutComponent(packedEntity);
        }

        public static void DelNavGraphCutComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelNavGraphCutComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// A single forward to MarkDirtyNavGraphCutComponent, inlined where the JIT agrees.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyNavGraphCutComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyNavGraphCutComponent(packedEntity);
        }

        /// <summary>
        /// Forwards the id to GetLightsComponent and returns that ref unchanged.
        /// </summary>
        public static ref LightsComponent GetLightsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetLightsComponent(packedEntity);
        }

        /// <summary>
        /// Avoids a separate presence check in caller code. The world's GetOrAdd method handles
        /// both cases.
        /// </summary>
        public static ref LightsComponent GetOrAddLightsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddLightsComponent(packedEntity);
        }

        public static bool HasLightsComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasLightsComponent(packedEntity);
        }

        /// <summary>
        /// Returns true with a value read through GetLightsComponent, or false with the default
        /// value, after one world lookup.
        /// </summary>
        public static bool HasLightsComponent(int packedEntity, out LightsComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasLightsComponent(packedEntity))
            {
                result = world.GetLightsComponent(packedEntity);
                return true;
            }

            // The default assignment exists because out parameters must be set on every return
            // path.
            result = default;
            return false;
        }

        public static ref LightsComponent AddLightsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddLightsComponent(packedEntity);
        }

        /// <summary>
        /// The plain delete adds no guard here. Prefer DelLightsComponentIfPresent when
        /// LightsComponent may be missing.
        /// </summary>
        public static void DelLightsComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelLightsComponent(packedEntity);
        }

        public static void DelLightsComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelLightsComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyLightsComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyLightsComponent(packedEntity);
        }

        /// <summary>
        /// Returns the AudioVehicleComponent ref from the world the packed id maps to.
        /// </summary>
        public static ref AudioVehicleComponent GetAudioVehicleComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetAudioVehicleComponent(packedEntity);
        }

        public static ref AudioVehicleComponent GetOrAddAudioVehicleComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddAudioVehicleComponent(packedEntity);
        }

        /// <summary>
        /// A single world call for presence. No component value is read.
        /// </summary>
        public static bool HasAudioVehicleComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasAudioVehicleComponent(packedEntity);
        }

        /// <summary>
        /// One resolved world serves both the check and the read. On a miss result is
        /// default(AudioVehicleComponent).
        /// </summary>
        public static bool HasAudioVehicleComponent(int packedEntity, out AudioVehicleComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasAudioVehicleComponent(packedEntity))
            {
                result = world.GetAudioVehicleComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Adds through the world and returns its ref, letting the caller fill in fields without a
        /// second call.
        /// </summary>
        public static ref AudioVehicleComponent AddAudioVehicleComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddAudioVehicleComponent(packedEntity);
        }

        public static void DelAudioVehicleComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelAudioVehicleComponent(packedEntity);
        }

        /// <summary>
        /// Forwards to the world's IfPresent removal. This wrapper does not call
        /// HasAudioVehicleComponent itself.
        /// </summary>
        public static void DelAudioVehicleComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelAudioVehicleComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyAudioVehicleComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyAudioVehicleComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to EffectComponent. Changes through it are made in the stored
        /// component.
        /// </summary>
        public static ref EffectComponent GetEffectComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetEffectComponent(packedEntity);
        }

        /// <summary>
        /// One forward to the world's GetOrAddEffectComponent, with no local branching.
        /// </summary>
        public static ref EffectComponent GetOrAddEffectComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddEffectComponent(packedEntity);
        }

        public static bool HasEffectComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasEffectComponent(packedEntity);
        }

        /// <summary>
        /// Makes up to two world calls on one looked-up world. A true return means result was read
        /// during this call.
        /// </summary>
        public static bool HasEffectComponent(int packedEntity, out EffectComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasEffectComponent(packedEntity))
            {
                // Copies the value behind the world's reference into result. Later reassignments
                // of result stay local.
                result = world.GetEffectComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        public static ref EffectComponent AddEffectComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddEffectComponent(packedEntity);
        }

        public static void DelEffectComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelEffectComponent(packedEntity);
        }

        public static void DelEffectComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelEffectComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Inlined single forward to MarkDirtyEffectComponent on the resolved world.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyEffectComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyEffectComponent(packedEntity);
        }

        /// <summary>
        /// Forwards to GetTimeoutComponent and returns its ref. Presence is not checked here.
        /// </summary>
        public static ref TimeoutComponent GetTimeoutComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetTimeoutComponent(packedEntity);
        }

        public static ref TimeoutComponent GetOrAddTimeoutComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddTimeoutComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's presence answer for TimeoutComponent in one call.
        /// </summary>
        public static bool HasTimeoutComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasTimeoutComponent(packedEntity);
        }

        /// <summary>
        /// Runs the check and the read on the same world. false pairs with
        /// default(TimeoutComponent) in result.
        /// </summary>
        public static bool HasTimeoutComponent(int packedEntity, out TimeoutComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasTimeoutComponent(packedEntity))
            {
                result = world.GetTimeoutComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The returned ref points at the just-added TimeoutComponent for immediate setup.
        /// </summary>
        public static ref TimeoutComponent AddTimeoutComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddTimeoutComponent(packedEntity);
        }

        public static void DelTimeoutComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTimeoutComponent(packedEntity);
        }

        /// <summary>
        /// Lets the world decide what to do when TimeoutComponent is absent, after one lookup.
        /// </summary>
        public static void DelTimeoutComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTimeoutComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTimeoutComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyTimeoutComponent(packedEntity);
        }

        /// <summary>
        /// Returns the CustomNameComponent ref held by the entity's world.
        /// </summary>
        public static ref CustomNameComponent GetCustomNameComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetCustomNameComponent(packedEntity);
        }

        /// <summary>
        /// A single call. Whether the world created a CustomNameComponent is not visible to the
        /// caller.
        /// </summary>
        public static ref CustomNameComponent GetOrAddCustomNameComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddCustomNameComponent(packedEntity);
        }

        public static bool HasCustomNameComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasCustomNameComponent(packedEntity);
        }

        /// <summary>
        /// Resolves the world once for both steps. result is the read value on success and the
        /// default on failure.
        /// </summary>
        public static bool HasCustomNameComponent(int packedEntity, out CustomNameComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasCustomNameComponent(packedEntity))
            {
                result = world.GetCustomNameComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Ref return from the world's add, so the new CustomNameComponent can be initialised in
        /// place.
        /// </summary>
        public static ref CustomNameComponent AddCustomNameComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddCustomNameComponent(packedEntity);
        }

        /// <summary>
        /// Does not check before deleting. The IfPresent variant below is for entities that may
        /// lack the component.
        /// </summary>
        public static void DelCustomNameComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelCustomNameComponent(packedEntity);
        }

        public static void DelCustomNameComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelCustomNameComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyCustomNameComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyCustomNameComponent(packedEntity);
        }

        /// <summary>
        /// Passes back the world's ref for RuinSetComponent unchanged.
        /// </summary>
        public static ref RuinSetComponent GetRuinSetComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetRuinSetComponent(packedEntity);
        }

        /// <summary>
        /// Presence handling for RuinSetComponent is the world's job. This wrapper only forwards.
        /// </summary>
        public static ref RuinSetComponent GetOrAddRuinSetComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddRuinSetComponent(packedEntity);
        }

        public static bool HasRuinSetComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasRuinSetComponent(packedEntity);
        }

        /// <summary>
        /// The local world ensures Has and Get look at the same storage. result is valid only when
        /// this returns true.
        /// </summary>
        public static bool HasRuinSetComponent(int packedEntity, out RuinSetComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasRuinSetComponent(packedEntity))
            {
                result = world.GetRuinSetComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the ref to the added RuinSetComponent so the caller can set its fields at once.
        /// </summary>
        public static ref RuinSetComponent AddRuinSetComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddRuinSetComponent(packedEntity);
        }

        public static void DelRuinSetComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRuinSetComponent(packedEntity);
        }

        public static void DelRuinSetComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRuinSetComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Same inlined single forward, here to MarkDirtyRuinSetComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyRuinSetComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyRuinSetComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to ExpeditionFloatingUIComponent, with no presence check here.
        /// </summary>
        public static ref ExpeditionFloatingUIComponent GetExpeditionFloatingUIComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetExpeditionFloatingUIComponent(packedEntity);
        }

        public static ref ExpeditionFloatingUIComponent GetOrAddExpeditionFloatingUIComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddExpeditionFloatingUIComponent(packedEntity);
        }

        /// <summary>
        /// One call returning presence only, through the world resolved from packedEntity.
        /// </summary>
        public static bool HasExpeditionFloatingUIComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasExpeditionFloatingUIComponent(packedEntity);
        }

        /// <summary>
        /// On a hit result receives the value read through GetExpeditionFloatingUIComponent. On a
        /// miss it is the type's default.
        /// </summary>
        public static bool HasExpeditionFloatingUIComponent(int packedEntity, out ExpeditionFloatingUIComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasExpeditionFloatingUIComponent(packedEntity))
            {
                result = world.GetExpeditionFloatingUIComponent(packedEntity);
                return true;
            }

            // This branch is reached only on a failed presence check and assigns default to
            // satisfy the out rule.
            result = default;
            return false;
        }

        public static ref ExpeditionFloatingUIComponent AddExpeditionFloatingUIComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddExpeditionFloatingUIComponent(packedEntity);
        }

        public static void DelExpeditionFloatingUIComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelExpeditionFloatingUIComponent(packedEntity);
        }

        /// <summary>
        /// Forwards to the world's conditional delete after a single lookup.
        /// </summary>
        public static void DelExpeditionFloatingUIComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelExpeditionFloatingUIComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyExpeditionFloatingUIComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyExpeditionFloatingUIComponent(packedEntity);
        }

        /// <summary>
        /// Ref access to VehiclePhysicsComponent in the owning world. Writes go to stored data.
        /// </summary>
        public static ref VehiclePhysicsComponent GetVehiclePhysicsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetVehiclePhysicsComponent(packedEntity);
        }

        /// <summary>
        /// Forwards once. The caller gets a ref without first calling HasVehiclePhysicsComponent.
        /// </summary>
        public static ref VehiclePhysicsComponent GetOrAddVehiclePhysicsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddVehiclePhysicsComponent(packedEntity);
        }

        public static bool HasVehiclePhysicsComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasVehiclePhysicsComponent(packedEntity);
        }

        /// <summary>
        /// Two world calls on success and one on failure, all on one resolved world.
        /// </summary>
        public static bool HasVehiclePhysicsComponent(int packedEntity, out VehiclePhysicsComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasVehiclePhysicsComponent(packedEntity))
            {
                result = world.GetVehiclePhysicsComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Adds the component and returns its ref for immediate initialisation.
        /// </summary>
        public static ref VehiclePhysicsComponent AddVehiclePhysicsComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddVehiclePhysicsComponent(packedEntity);
        }

        /// <summary>
        /// Unchecked delete: a call for an entity without VehiclePhysicsComponent is handled
        /// entirely by the world.
        /// </summary>
        public static void DelVehiclePhysicsComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelVehiclePhysicsComponent(packedEntity);
        }

        public static void DelVehiclePhysicsComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelVehiclePhysicsComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyVehiclePhysicsComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyVehiclePhysicsComponent(packedEntity);
        }

        /// <summary>
        /// Returns the ref from the world's GetRuinVisualParentComponent without checking presence.
        /// </summary>
        public static ref RuinVisualParentComponent GetRuinVisualParentComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetRuinVisualParentComponent(packedEntity);
        }

        /// <summary>
        /// One world call that can stand in for separate Has and Add calls in caller code.
        /// </summary>
        public static ref RuinVisualParentComponent GetOrAddRuinVisualParentComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddRuinVisualParentComponent(packedEntity);
        }

        public static bool HasRuinVisualParentComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasRuinVisualParentComponent(packedEntity);
        }

        /// <summary>
        /// Uses the single local world for Has then Get. A false return means result holds only the
        /// default.
        /// </summary>
        public static bool HasRuinVisualParentComponent(int packedEntity, out RuinVisualParentComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasRuinVisualParentComponent(packedEntity))
            {
                result = world.GetRuinVisualParentComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The returned ref lets the new RuinVisualParentComponent be set up directly.
        /// </summary>
        public static ref RuinVisualParentComponent AddRuinVisualParentComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddRuinVisualParentComponent(packedEntity);
        }

        public static void DelRuinVisualParentComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRuinVisualParentComponent(packedEntity);
        }

        public static void DelRuinVisualParentComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRuinVisualParentComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Inlined forward to the world's MarkDirtyRuinVisualParentComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyRuinVisualParentComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyRuinVisualParentComponent(packedEntity);
        }

        /// <summary>
        /// Forwards to the world and returns its ref to POIInventoryComponent.
        /// </summary>
        public static ref POIInventoryComponent GetPOIInventoryComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetPOIInventoryComponent(packedEntity);
        }

        public static ref POIInventoryComponent GetOrAddPOIInventoryComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddPOIInventoryComponent(packedEntity);
        }

        /// <summary>
        /// Reports presence through a single world call.
        /// </summary>
        public static bool HasPOIInventoryComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasPOIInventoryComponent(packedEntity);
        }

        /// <summary>
        /// Reads POIInventoryComponent into result only after a positive check on the same world.
        /// Otherwise it writes the default and returns false.
        /// </summary>
        public static bool HasPOIInventoryComponent(int packedEntity, out POIInventoryComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasPOIInventoryComponent(packedEntity))
            {
                // The value is copied out through the reference. If the type is a value type,
                // later edits to result are not stored.
                result = world.GetPOIInventoryComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        public static ref POIInventoryComponent AddPOIInventoryComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddPOIInventoryComponent(packedEntity);
        }

        public static void DelPOIInventoryComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPOIInventoryComponent(packedEntity);
        }

        /// <summary>
        /// The world's IfPresent delete is reached in one lookup. No check is done here.
        /// </summary>
        public static void DelPOIInventoryComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPOIInventoryComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPOIInventoryComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyPOIInventoryComponent(packedEntity);
        }

        /// <summary>
        /// Returns the UnitProximityComponent ref from the owning world.
        /// </summary>
        public static ref UnitProximityComponent GetUnitProximityComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetUnitProximityComponent(packedEntity);
        }

        /// <summary>
        /// A single forward. Which path the world takes, existing or new, is not reported.
        /// </summary>
        public static ref UnitProximityComponent GetOrAddUnitProximityComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddUnitProximityComponent(packedEntity);
        }

        public static bool HasUnitProximityComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasUnitProximityComponent(packedEntity);
        }

        /// <summary>
        /// The local world keeps both calls on the same storage. result is
        /// default(UnitProximityComponent) when absent.
        /// </summary>
        public static bool HasUnitProximityComponent(int packedEntity, out UnitProximityComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasUnitProximityComponent(packedEntity))
            {
                result = world.GetUnitProximityComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the new component's ref so fields can be assigned without a further lookup.
        /// </summary>
        public static ref UnitProximityComponent AddUnitProximityComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddUnitProximityComponent(packedEntity);
        }

        /// <summary>
        /// Removes with no check in this wrapper. Use the IfPresent form when presence is
        /// uncertain.
        /// </summary>
        public static void DelUnitProximityComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelUnitProximityComponent(packedEntity);
        }

        public static void DelUnitProximityComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelUnitProximityComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyUnitProximityComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyUnitProximityComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to POIResourceProductionComponent, with no presence check.
        /// </summary>
        public static ref POIResourceProductionComponent GetPOIResourceProductionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetPOIResourceProductionComponent(packedEntity);
        }

        public static ref POIResourceProductionComponent GetOrAddPOIResourceProductionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddPOIResourceProductionComponent(packedEntity);
        }

        /// <summary>
        /// Returns only the presence flag from the resolved world.
        /// </summary>
        public static bool HasPOIResourceProductionComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasPOIResourceProductionComponent(packedEntity);
        }

        /// <summary>
        /// Both steps use one world instance. A true return comes with the value read at call time.
        /// </summary>
        public static bool HasPOIResourceProductionComponent(int packedEntity, out POIResourceProductionComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasPOIResourceProductionComponent(packedEntity))
            {
                result = world.GetPOIResourceProductionComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Adds through the world and returns the ref for in-place setup.
        /// </summary>
        public static ref POIResourceProductionComponent AddPOIResourceProductionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddPOIResourceProductionComponent(packedEntity);
        }

        public static void DelPOIResourceProductionComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPOIResourceProductionComponent(packedEntity);
        }

        public static void DelPOIResourceProductionComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPOIResourceProductionComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Same inlined single call pattern, forwarding to MarkDirtyPOIResourceProductionComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPOIResourceProductionComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyPOIResourceProductionComponent(packedEntity);
        }

        /// <summary>
        /// Returns the PathPreviewComponent ref straight from the world.
        /// </summary>
        public static ref PathPreviewComponent GetPathPreviewComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetPathPreviewComponent(packedEntity);
        }

        /// <summary>
        /// One world call that covers the component being present or absent.
        /// </summary>
        public static ref PathPreviewComponent GetOrAddPathPreviewComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddPathPreviewComponent(packedEntity);
        }

        public static bool HasPathPreviewComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasPathPreviewComponent(packedEntity);
        }

        /// <summary>
        /// Resolves the world once. Has decides whether Get runs, and a miss leaves result at its
        /// default.
        /// </summary>
        public static bool HasPathPreviewComponent(int packedEntity, out PathPreviewComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasPathPreviewComponent(packedEntity))
            {
                result = world.GetPathPreviewComponent(packedEntity);
                return true;
            }

            // The default assignment is required by the out parameter. Callers must rely on the
            // false return.
            result = default;
            return false;
        }

        public static ref PathPreviewComponent AddPathPreviewComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddPathPreviewComponent(packedEntity);
        }

        public static void DelPathPreviewComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPathPreviewComponent(packedEntity);
        }

        /// <summary>
        /// Lets the world's IfPresent method deal with a possibly missing PathPreviewComponent.
        /// </summary>
        public static void DelPathPreviewComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPathPreviewComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPathPreviewComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyPathPreviewComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's CharacterComponent ref, so changes through it are made in place.
        /// </summary>
        public static ref CharacterComponent GetCharacterComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetCharacterComponent(packedEntity);
        }

        public static ref CharacterComponent GetOrAddCharacterComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddCharacterComponent(packedEntity);
        }

        /// <summary>
        /// One call for presence, with no component read.
        /// </summary>
        public static bool HasCharacterComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasCharacterComponent(packedEntity);
        }

        /// <summary>
        /// result is either the CharacterComponent value read after a positive check or
        /// default(CharacterComponent).
        /// </summary>
        public static bool HasCharacterComponent(int packedEntity, out CharacterComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasCharacterComponent(packedEntity))
            {
                result = world.GetCharacterComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the ref to the newly added CharacterComponent for immediate field assignment.
        /// </summary>
        public static ref CharacterComponent AddCharacterComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddCharacterComponent(packedEntity);
        }

        /// <summary>
        /// Forwards the delete with no presence guard here.
        /// </summary>
        public static void DelCharacterComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelCharacterComponent(packedEntity);
        }

        public static void DelCharacterComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelCharacterComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyCharacterComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyCharacterComponent(packedEntity);
        }

        /// <summary>
        /// Returns the ref from the world's GetRuinSetEntityComponent for this id.
        /// </summary>
        public static ref RuinSetEntityComponent GetRuinSetEntityComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetRuinSetEntityComponent(packedEntity);
        }

        /// <summary>
        /// A single forwarding call. Presence logic, if any, lives in the world.
        /// </summary>
        public static ref RuinSetEntityComponent GetOrAddRuinSetEntityComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddRuinSetEntityComponent(packedEntity);
        }

        public static bool HasRuinSetEntityComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasRuinSetEntityComponent(packedEntity);
        }

        /// <summary>
        /// Check and read share one local world. false means result holds only the type's default.
        /// </summary>
        public static bool HasRuinSetEntityComponent(int packedEntity, out RuinSetEntityComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasRuinSetEntityComponent(packedEntity))
            {
                result = world.GetRuinSetEntityComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The returned ref gives direct access to the just-added RuinSetEntityComponent.
        /// </summary>
        public static ref RuinSetEntityComponent AddRuinSetEntityComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddRuinSetEntityComponent(packedEntity);
        }

        public static void DelRuinSetEntityComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRuinSetEntityComponent(packedEntity);
        }

        public static void DelRuinSetEntityComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRuinSetEntityComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Inlined forward to MarkDirtyRuinSetEntityComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyRuinSetEntityComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyRuinSetEntityComponent(packedEntity);
        }

        /// <summary>
        /// Passes through the world's ref to POITriggerAreaComponent without checking presence.
        /// </summary>
        public static ref POITriggerAreaComponent GetPOITriggerAreaComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetPOITriggerAreaComponent(packedEntity);
        }

        public static ref POITriggerAreaComponent GetOrAddPOITriggerAreaComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddPOITriggerAreaComponent(packedEntity);
        }

        /// <summary>
        /// A single world call that answers presence.
        /// </summary>
        public static bool HasPOITriggerAreaComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasPOITriggerAreaComponent(packedEntity);
        }

        /// <summary>
        /// Up to two calls on one world. The value in result is a snapshot taken after a successful
        /// check.
        /// </summary>
        public static bool HasPOITriggerAreaComponent(int packedEntity, out POITriggerAreaComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasPOITriggerAreaComponent(packedEntity))
            {
                result = world.GetPOITriggerAreaComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Adds and returns the ref so the POITriggerAreaComponent can be filled in right away.
        /// </summary>
        public static ref POITriggerAreaComponent AddPOITriggerAreaComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddPOITriggerAreaComponent(packedEntity);
        }

        public static void DelPOITriggerAreaComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPOITriggerAreaComponent(packedEntity);
        }

        /// <summary>
        /// Calls the world's conditional delete after one lookup, with no local check.
        /// </summary>
        public static void DelPOITriggerAreaComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPOITriggerAreaComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPOITriggerAreaComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyPOITriggerAreaComponent(packedEntity);
        }

        /// <summary>
        /// Returns the MovingPOIInteractableComponent ref from the entity's world.
        /// </summary>
        public static ref MovingPOIInteractableComponent GetMovingPOIInteractableComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetMovingPOIInteractableComponent(packedEntity);
        }

        /// <summary>
        /// One call, with no separate Has needed from the caller. The world's method handles
        /// creation if required.
        /// </summary>
        public static ref MovingPOIInteractableComponent GetOrAddMovingPOIInteractableComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddMovingPOIInteractableComponent(packedEntity);
        }

        public static bool HasMovingPOIInteractableComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasMovingPOIInteractableComponent(packedEntity);
        }

        /// <summary>
        /// The local world is used for both calls. A miss gives
        /// default(MovingPOIInteractableComponent) and false.
        /// </summary>
        public static bool HasMovingPOIInteractableComponent(int packedEntity, out MovingPOIInteractableComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasMovingPOIInteractableComponent(packedEntity))
            {
                result = world.GetMovingPOIInteractableComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the ref to the added component, allowing in-place initialisation.
        /// </summary>
        public static ref MovingPOIInteractableComponent AddMovingPOIInteractableComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddMovingPOIInteractableComponent(packedEntity);
        }

        public static void DelMovingPOIInteractableComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelMovingPOIInteractableComponent(packedEntity);
        }

        public static void DelMovingPOIInteractableComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelMovingPOIInteractableComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Same inlined single forward, to MarkDirtyMovingPOIInteractableComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyMovingPOIInteractableComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyMovingPOIInteractableComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to POIComponent, with no presence check in this wrapper.
        /// </summary>
        public static ref POIComponent GetPOIComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetPOIComponent(packedEntity);
        }

        public static ref POIComponent GetOrAddPOIComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddPOIComponent(packedEntity);
        }

        /// <summary>
        /// Presence only, from one call to the resolved world.
        /// </summary>
        public static bool HasPOIComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasPOIComponent(packedEntity);
        }

        /// <summary>
        /// Looks up the world once, checks, and reads on success. result is the default when
        /// POIComponent is absent.
        /// </summary>
        public static bool HasPOIComponent(int packedEntity, out POIComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasPOIComponent(packedEntity))
            {
                result = world.GetPOIComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The ref returned here is to the POIComponent the world just added.
        /// </summary>
        public static ref POIComponent AddPOIComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddPOIComponent(packedEntity);
        }

        /// <summary>
        /// Forwards the delete unchecked. Use DelPOIComponentIfPresent when the entity may not have
        /// it.
        /// </summary>
        public static void DelPOIComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPOIComponent(packedEntity);
        }

        public static void DelPOIComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPOIComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPOIComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyPOIComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to SettlerInventoryConsumptionComponent for this packed id.
        /// </summary>
        public static ref SettlerInventoryConsumptionComponent GetSettlerInventoryConsumptionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetSettlerInventoryConsumptionComponent(packedEntity);
        }

        /// <summary>
        /// A single forward to the world's GetOrAdd method.
        /// </summary>
        public static ref SettlerInventoryConsumptionComponent GetOrAddSettlerInventoryConsumptionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddSettlerInventoryConsumptionComponent(packedEntity);
        }

        public static bool HasSettlerInventoryConsumptionComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasSettlerInventoryConsumptionComponent(packedEntity);
        }

        /// <summary>
        /// Both calls run on the one world in the local. On a hit result holds the value read at
        /// that moment.
        /// </summary>
        public static bool HasSettlerInventoryConsumptionComponent(int packedEntity, out SettlerInventoryConsumptionComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasSettlerInventoryConsumptionComponent(packedEntity))
            {
                result = world.GetSettlerInventoryConsumptionComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the new component's ref for immediate setup.
        /// </summary>
        public static ref SettlerInventoryConsumptionComponent AddSettlerInventoryConsumptionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddSettlerInventoryConsumptionComponent(packedEntity);
        }

        public static void DelSettlerInventoryConsumptionComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelSettlerInventoryConsumptionComponent(packedEntity);
        }

        public static void DelSettlerInventoryConsumptionComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelSettlerInventoryConsumptionComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Inlined forward to MarkDirtySettlerInventoryConsumptionComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtySettlerInventoryConsumptionComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtySettlerInventoryConsumptionComponent(packedEntity);
        }

        /// <summary>
        /// Passes back the world's MovingToPOIInteractionComponent ref unchanged.
        /// </summary>
        public static ref MovingToPOIInteractionComponent GetMovingToPOIInteractionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetMovingToPOIInteractionComponent(packedEntity);
        }

        public static ref MovingToPOIInteractionComponent GetOrAddMovingToPOIInteractionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddMovingToPOIInteractionComponent(packedEntity);
        }

        /// <summary>
        /// One world call giving presence only.
        /// </summary>
        public static bool HasMovingToPOIInteractionComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasMovingToPOIInteractionComponent(packedEntity);
        }

        /// <summary>
        /// Checks before reading, on the same world. false comes with
        /// default(MovingToPOIInteractionComponent).
        /// </summary>
        public static bool HasMovingToPOIInteractionComponent(int packedEntity, out MovingToPOIInteractionComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasMovingToPOIInteractionComponent(packedEntity))
            {
                result = world.GetMovingToPOIInteractionComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Adds through the resolved world and returns the ref so the new component can be written
        /// immediately.
        /// </summary>
        public static ref MovingToPOIInteractionComponent AddMovingToPOIInteractionComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddMovingToPOIInteractionComponent(packedEntity);
        }

        public static void DelMovingToPOIInteractionComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelMovingToPOIInteractionComponent(packedEntity);
        }

        /// <summary>
        /// The world's conditional delete handles an absent component. This wrapper only forwards.
        /// </summary>
        public static void DelMovingToPOIInteractionComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelMovingToPOIInteractionComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyMovingToPOIInteractionComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyMovingToPOIInteractionComponent(packedEntity);
        }

        /// <summary>
        /// Returns the RuinVisualComponent ref from the owning world, with no check here.
        /// </summary>
        public static ref RuinVisualComponent GetRuinVisualComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetRuinVisualComponent(packedEntity);
        }

        /// <summary>
        /// One call that yields a ref without the caller checking presence first.
        /// </summary>
        public static ref RuinVisualComponent GetOrAddRuinVisualComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddRuinVisualComponent(packedEntity);
        }

        public static bool HasRuinVisualComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasRuinVisualComponent(packedEntity);
        }

        /// <summary>
        /// Uses the local world for Has then Get. result is meaningful only when true is returned.
        /// </summary>
        public static bool HasRuinVisualComponent(int packedEntity, out RuinVisualComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasRuinVisualComponent(packedEntity))
            {
                result = world.GetRuinVisualComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the ref to the added RuinVisualComponent for in-place initialisation.
        /// </summary>
        public static ref RuinVisualComponent AddRuinVisualComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddRuinVisualComponent(packedEntity);
        }

        public static void DelRuinVisualComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRuinVisualComponent(packedEntity);
        }

        public static void DelRuinVisualComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelRuinVisualComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Inlined single forward to MarkDirtyRuinVisualComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyRuinVisualComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyRuinVisualComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to TradeComponent. Writes through it change stored data.
        /// </summary>
        public static ref TradeComponent GetTradeComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetTradeComponent(packedEntity);
        }

        public static ref TradeComponent GetOrAddTradeComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddTradeComponent(packedEntity);
        }

        /// <summary>
        /// Returns presence from one world call.
        /// </summary>
        public static bool HasTradeComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasTradeComponent(packedEntity);
        }

        /// <summary>
        /// One world lookup, then Has and, on success, Get. A miss writes default(TradeComponent)
        /// and returns false.
        /// </summary>
        public static bool HasTradeComponent(int packedEntity, out TradeComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasTradeComponent(packedEntity))
            {
                result = world.GetTradeComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the new TradeComponent's ref so setup needs no further lookup.
        /// </summary>
        public static ref TradeComponent AddTradeComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddTradeComponent(packedEntity);
        }

        /// <summary>
        /// Deletes with no local guard. The IfPresent variant exists for uncertain presence.
        /// </summary>
        public static void DelTradeComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTradeComponent(packedEntity);
        }

        public static void DelTradeComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTradeComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTradeComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyTradeComponent(packedEntity);
        }

        /// <summary>
        /// Returns the POIInteractableComponent ref from the world resolved for this id.
        /// </summary>
        public static ref POIInteractableComponent GetPOIInteractableComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetPOIInteractableComponent(packedEntity);
        }

        /// <summary>
        /// A single forward. The caller cannot tell whether the component was created.
        /// </summary>
        public static ref POIInteractableComponent GetOrAddPOIInteractableComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddPOIInteractableComponent(packedEntity);
        }

        public static bool HasPOIInteractableComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasPOIInteractableComponent(packedEntity);
        }

        /// <summary>
        /// Check and read use the same world. The out value is captured at call time.
        /// </summary>
        public static bool HasPOIInteractableComponent(int packedEntity, out POIInteractableComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasPOIInteractableComponent(packedEntity))
            {
                result = world.GetPOIInteractableComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The ref from the world's add points at the new POIInteractableComponent.
        /// </summary>
        public static ref POIInteractableComponent AddPOIInteractableComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddPOIInteractableComponent(packedEntity);
        }

        public static void DelPOIInteractableComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPOIInteractableComponent(packedEntity);
        }

        public static void DelPOIInteractableComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelPOIInteractableComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Same inlined forward, to MarkDirtyPOIInteractableComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPOIInteractableComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyPOIInteractableComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to TradingPostComponent without a presence test.
        /// </summary>
        public static ref TradingPostComponent GetTradingPostComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetTradingPostComponent(packedEntity);
        }

        public static ref TradingPostComponent GetOrAddTradingPostComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddTradingPostComponent(packedEntity);
        }

        /// <summary>
        /// Presence check through one world call.
        /// </summary>
        public static bool HasTradingPostComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasTradingPostComponent(packedEntity);
        }

        /// <summary>
        /// result holds the TradingPostComponent read after a positive check, or the default value
        /// when absent.
        /// </summary>
        public static bool HasTradingPostComponent(int packedEntity, out TradingPostComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasTradingPostComponent(packedEntity))
            {
                result = world.GetTradingPostComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Adds the component and returns its ref for immediate field assignment.
        /// </summary>
        public static ref TradingPostComponent AddTradingPostComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddTradingPostComponent(packedEntity);
        }

        public static void DelTradingPostComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTradingPostComponent(packedEntity);
        }

        /// <summary>
        /// Forwards to the world's IfPresent delete after one lookup.
        /// </summary>
        public static void DelTradingPostComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTradingPostComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTradingPostComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyTradingPostComponent(packedEntity);
        }

        /// <summary>
        /// Passes through the world's ref to TradeRouteComponent.
        /// </summary>
        public static ref TradeRouteComponent GetTradeRouteComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetTradeRouteComponent(packedEntity);
        }

        /// <summary>
        /// One forwarding call. Any create-if-missing behaviour belongs to the world.
        /// </summary>
        public static ref TradeRouteComponent GetOrAddTradeRouteComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddTradeRouteComponent(packedEntity);
        }

        public static bool HasTradeRouteComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasTradeRouteComponent(packedEntity);
        }

        /// <summary>
        /// The world is looked up once and used for both calls. A miss leaves result at
        /// default(TradeRouteComponent).
        /// </summary>
        public static bool HasTradeRouteComponent(int packedEntity, out TradeRouteComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasTradeRouteComponent(packedEntity))
            {
                result = world.GetTradeRouteComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// The returned ref lets the caller fill in the new TradeRouteComponent directly.
        /// </summary>
        public static ref TradeRouteComponent AddTradeRouteComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddTradeRouteComponent(packedEntity);
        }

        public static void DelTradeRouteComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTradeRouteComponent(packedEntity);
        }

        public static void DelTradeRouteComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelTradeRouteComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Inlined single forward to MarkDirtyTradeRouteComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTradeRouteComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyTradeRouteComponent(packedEntity);
        }

        /// <summary>
        /// Returns the WeaponComponent ref from the entity's world, with no check here.
        /// </summary>
        public static ref WeaponComponent GetWeaponComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetWeaponComponent(packedEntity);
        }

        public static ref WeaponComponent GetOrAddWeaponComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddWeaponComponent(packedEntity);
        }

        /// <summary>
        /// One call that reports presence.
        /// </summary>
        public static bool HasWeaponComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasWeaponComponent(packedEntity);
        }

        /// <summary>
        /// Up to two calls on one world. true means result was read from the world during this
        /// call.
        /// </summary>
        public static bool HasWeaponComponent(int packedEntity, out WeaponComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasWeaponComponent(packedEntity))
            {
                result = world.GetWeaponComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the ref to the added WeaponComponent for in-place setup.
        /// </summary>
        public static ref WeaponComponent AddWeaponComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddWeaponComponent(packedEntity);
        }

        /// <summary>
        /// Unchecked delete. Use DelWeaponComponentIfPresent if the component may be absent.
        /// </summary>
        public static void DelWeaponComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelWeaponComponent(packedEntity);
        }

        public static void DelWeaponComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelWeaponComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyWeaponComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyWeaponComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to HealthComponent, so edits through it change the stored
        /// component.
        /// </summary>
        public static ref HealthComponent GetHealthComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetHealthComponent(packedEntity);
        }

        /// <summary>
        /// A single call into the world's GetOrAddHealthComponent.
        /// </summary>
        public static ref HealthComponent GetOrAddHealthComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddHealthComponent(packedEntity);
        }

        public static bool HasHealthComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasHealthComponent(packedEntity);
        }

        /// <summary>
        /// Checks presence and reads on one resolved world. A miss gives default(HealthComponent)
        /// and false.
        /// </summary>
        public static bool HasHealthComponent(int packedEntity, out HealthComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasHealthComponent(packedEntity))
            {
                result = world.GetHealthComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Hands back the ref of the freshly added HealthComponent for initialisation.
        /// </summary>
        public static ref HealthComponent AddHealthComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddHealthComponent(packedEntity);
        }

        public static void DelHealthComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelHealthComponent(packedEntity);
        }

        public static void DelHealthComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelHealthComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// Same inlined forward, to MarkDirtyHealthComponent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyHealthComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyHealthComponent(packedEntity);
        }

        /// <summary>
        /// Returns the SlotBasedInventoryComponent ref from the owning world.
        /// </summary>
        public static ref SlotBasedInventoryComponent GetSlotBasedInventoryComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetSlotBasedInventoryComponent(packedEntity);
        }

        public static ref SlotBasedInventoryComponent GetOrAddSlotBasedInventoryComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddSlotBasedInventoryComponent(packedEntity);
        }

        /// <summary>
        /// Presence only, in a single world call.
        /// </summary>
        public static bool HasSlotBasedInventoryComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasSlotBasedInventoryComponent(packedEntity);
        }

        /// <summary>
        /// Both steps run on the same local world. result is a value captured at call time, or the
        /// default on a miss.
        /// </summary>
        public static bool HasSlotBasedInventoryComponent(int packedEntity, out SlotBasedInventoryComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasSlotBasedInventoryComponent(packedEntity))
            {
                result = world.GetSlotBasedInventoryComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the ref to the newly added component so its fields can be set directly.
        /// </summary>
        public static ref SlotBasedInventoryComponent AddSlotBasedInventoryComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddSlotBasedInventoryComponent(packedEntity);
        }

        public static void DelSlotBasedInventoryComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelSlotBasedInventoryComponent(packedEntity);
        }

        /// <summary>
        /// The world's conditional delete is reached with one lookup, with no check in this
        /// wrapper.
        /// </summary>
        public static void DelSlotBasedInventoryComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelSlotBasedInventoryComponentIfPresent(packedEntity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtySlotBasedInventoryComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtySlotBasedInventoryComponent(packedEntity);
        }

        /// <summary>
        /// Returns the world's ref to UnitComponent, with no presence check in this wrapper.
        /// </summary>
        public static ref UnitComponent GetUnitComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetUnitComponent(packedEntity);
        }

        /// <summary>
        /// One forward. Whether UnitComponent had to be created is left to and hidden by the world.
        /// </summary>
        public static ref UnitComponent GetOrAddUnitComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetOrAddUnitComponent(packedEntity);
        }

        public static bool HasUnitComponent(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasUnitComponent(packedEntity);
        }

        /// <summary>
        /// Looks up the world once, runs Has and then Get on success. false pairs with
        /// default(UnitComponent).
        /// </summary>
        public static bool HasUnitComponent(int packedEntity, out UnitComponent result)
        {
            var world = EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasUnitComponent(packedEntity))
            {
                result = world.GetUnitComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Returns the ref to the added UnitComponent for immediate setup.
        /// </summary>
        public static ref UnitComponent AddUnitComponent(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddUnitComponent(packedEntity);
        }

        public static void DelUnitComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelUnitComponent(packedEntity);
        }

        public static void DelUnitComponentIfPresent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).DelUnitComponentIfPresent(packedEntity);
        }

        /// <summary>
        /// The last of the inlined MarkDirty forwarders, calling MarkDirtyUnitComponent on the
        /// resolved world.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyUnitComponent(int packedEntity)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).MarkDirtyUnitComponent(packedEntity);
        }

        /// <summary>
        /// Tags are passed as ulong values to the world's AddTag with the same count of arguments.
        /// This wrapper does not combine or inspect them.
        /// </summary>
        public static void AddTag(int packedEntity, ulong tag1)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddTag(packedEntity, tag1);
        }

        /// <summary>
        /// The two-tag overload calls the world's two-tag AddTag in a single lookup instead of two
        /// separate AddTag calls.
        /// </summary>
        public static void AddTag(int packedEntity, ulong tag1, ulong tag2)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddTag(packedEntity, tag1, tag2);
        }

        /// <summary>
        /// Three tags is the most any AddTag overload here takes. Adding four tags needs two calls,
        /// for example AddTag(e, a, b, c) followed by AddTag(e, d).
        /// </summary>
        public static void AddTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).AddTag(packedEntity, tag1, tag2, tag3);
        }

        /// <summary>
        /// Returns the entity's whole tag mask as one ulong from the world. Any bit operations on
        /// it are done by the caller.
        /// </summary>
        public static ulong GetTagMask(int packedEntity)
        {
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetTagMask(packedEntity);
        }

        /// <summary>
        /// This replaces the entire mask with a new bitmask (as opposed to add/remove which modifies existing).
        /// </summary>
        public static void SetTagMask(int packedEntity, ulong setMask)
        {
            // The mask is handed to the world exactly as given. To keep existing bits, a caller
            // must fold in the value from GetTagMask before passing it here.
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).SetTagMask(packedEntity, setMask);
        }

        /// <summary>
        /// Forwards one tag to the world's RemoveTag, which alone decides what happens for a tag
        /// the entity does not have.
        /// </summary>
        public static void RemoveTag(int packedEntity, ulong tag1)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).RemoveTag(packedEntity, tag1);
        }

        /// <summary>
        /// Two tags in one call share a single world lookup.
        /// </summary>
        public static void RemoveTag(int packedEntity, ulong tag1, ulong tag2)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).RemoveTag(packedEntity, tag1, tag2);
        }

        /// <summary>
        /// As with AddTag, three is the most tags per call. Removing more needs repeated calls.
        /// </summary>
        public static void RemoveTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3)
        {
            EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).RemoveTag(packedEntity, tag1, tag2, tag3);
        }

        /// <summary>
        /// returns true only if all bits in entity's tagmask match the bits in your bitmask
        /// </summary>
        public static bool HasTagAll(int packedEntity, ulong bitmask)
        {
            // The bitmask goes to the world unchanged. All the comparison happens in the world's
            // HasTagAll.
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasTagAll(packedEntity, bitmask);
        }

        /// <summary>
        /// returns true if ANY bits in entity's tagmask match the bits in your bitmask
        /// </summary>
        public static bool HasTagSome(int packedEntity, ulong bitmask)
        {
            // A pure forward to the world's HasTagSome. This wrapper does not evaluate the mask.
            return EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).HasTagSome(packedEntity, bitmask);
        }

        /// <summary>
        /// Returns by ref the Leopotam.EcsLite EcsWorld.EntityData for the packed id, looked up
        /// through the same world resolution as every wrapper above, so writes through it change
        /// the world's entry for that entity.
        /// </summary>
        public static ref Leopotam.EcsLite.EcsWorld.EntityData GetEntityData(int packedEntity)
        {
            return ref EZInterWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetEntityData(packedEntity);
        }
    }
}

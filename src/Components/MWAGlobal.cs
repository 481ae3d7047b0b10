/*
 * Routes component, tag and entity-data operations for an entity known only by a packed int to the
 * ECS world that owns it. Every static method calls EcsWorld.GetPackedWorld with the packed value
 * and reinterprets the returned EcsWorld reference as IGlobalEcsWorld through UnsafeUtility.As. It
 * then calls the same-named member there, passing the packed value unchanged, so callers never
 * hold a world reference themselves. Each component group follows one pattern: Get, GetOrAdd, two
 * Has overloads, Add, Del, DelIfPresent and MarkDirty, with ref results handed straight back from
 * the world. Nothing here keeps state, and the world is looked up afresh on every call.
 */
namespace Components {
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using Leopotam.EcsLite;
    using UnityEngine;
    
    public partial class MWAGlobal {

        //----//
        // TransformComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TransformComponent GetTransformComponent (int packedEntity) {
            // Finds the owning world from packedEntity alone, then returns by ref the reference
            // produced by the world's GetTransformComponent. Assignments made through it land
            // wherever that reference points; this wrapper holds no copy. The true flag is what
            // every component and tag wrapper passes, while the two entity-data wrappers at the
            // end pass false.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetTransformComponent (packedEntity);
        }

        /// <summary>
        /// One call replaces HasTransformComponent followed by GetTransformComponent or
        /// AddTransformComponent. The world is looked up once instead of twice, and the choice
        /// between returning the existing component and adding one is made inside the world's own
        /// method.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TransformComponent GetOrAddTransformComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddTransformComponent (packedEntity);
        }

        /// <summary>
        /// Returns the world's answer unchanged. Following this with GetTransformComponent repeats
        /// the GetPackedWorld lookup, so a check plus a read costs two lookups, while the out
        /// overload below does both in one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasTransformComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTransformComponent (packedEntity);
        }

        /// <summary>
        /// This overload has no AggressiveInlining attribute, so the JIT decides on its own whether
        /// to inline it. The out parameter is assigned only by handing it on to the world's
        /// overload, which is how this wrapper meets the C# rule that an out argument be assigned
        /// before return.
        /// </summary>
        public static bool HasTransformComponent (int packedEntity, out TransformComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTransformComponent (packedEntity, out result);
        }

        /// <summary>
        /// Hands back the ref returned by the world's AddTransformComponent. What happens when the
        /// entity already has the component is decided there; GetOrAddTransformComponent is the
        /// wrapper for callers who cannot rule that case out.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TransformComponent AddTransformComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddTransformComponent (packedEntity);
        }

        /// <summary>
        /// Adds no presence check of its own; it differs from DelTransformComponentIfPresent below
        /// only in which world method it reaches.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelTransformComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelTransformComponent (packedEntity);
        }

        /// <summary>
        /// Any test for whether the component exists is made in the world's
        /// DelTransformComponentIfPresent, since this body forwards the packed value and nothing
        /// more.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelTransformComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelTransformComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Returns nothing and records nothing locally; whatever marking means for
        /// TransformComponent is carried out entirely by the world's MarkDirtyTransformComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTransformComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyTransformComponent (packedEntity);
        }

        //----//
        // RenderComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref RenderComponent GetRenderComponent (int packedEntity) {
            // The body is a single call, so AggressiveInlining lets the JIT drop the wrapper
            // frame, leaving only the GetPackedWorld lookup and the world's GetRenderComponent in
            // the caller.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetRenderComponent (packedEntity);
        }

        /// <summary>
        /// Returns the world's ref, so fields can be set in place right after the call, as in
        /// GetOrAddRenderComponent(e).field = value, without a second lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref RenderComponent GetOrAddRenderComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddRenderComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasRenderComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasRenderComponent (packedEntity);
        }

        /// <summary>
        /// The world's overload fills result; with this form a presence test and a read of
        /// RenderComponent cost one GetPackedWorld call instead of two.
        /// </summary>
        public static bool HasRenderComponent (int packedEntity, out RenderComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasRenderComponent (packedEntity, out result);
        }

        /// <summary>
        /// UnsafeUtility.As reinterprets the EcsWorld reference in place, with no cast and no new
        /// object, so AddRenderComponent binds at compile time to the IGlobalEcsWorld member of
        /// that same world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref RenderComponent AddRenderComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddRenderComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelRenderComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelRenderComponent (packedEntity);
        }

        /// <summary>
        /// Forwards to the world's IfPresent variant; the choice between this and
        /// DelRenderComponent is left entirely to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelRenderComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelRenderComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// The packed value goes to the world in its packed form, the same int that selected the
        /// world, so the world's MarkDirtyRenderComponent receives the whole encoding rather than
        /// an index split off here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyRenderComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyRenderComponent (packedEntity);
        }

        //----//
        // DirtyComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref DirtyComponent GetDirtyComponent (int packedEntity) {
            // Returns by ref whatever the world's GetDirtyComponent returns; this wrapper neither
            // checks that the entity has a DirtyComponent nor catches anything the world throws.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetDirtyComponent (packedEntity);
        }

        /// <summary>
        /// Lets a caller obtain a DirtyComponent reference whether or not one exists yet, in a
        /// single world lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref DirtyComponent GetOrAddDirtyComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddDirtyComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasDirtyComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasDirtyComponent (packedEntity);
        }

        /// <summary>
        /// No AggressiveInlining here, unlike the neighbouring wrappers; the result value comes
        /// solely from the world's HasDirtyComponent overload with an out parameter.
        /// </summary>
        public static bool HasDirtyComponent (int packedEntity, out DirtyComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasDirtyComponent (packedEntity, out result);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref DirtyComponent AddDirtyComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddDirtyComponent (packedEntity);
        }

        /// <summary>
        /// DelDirtyComponent and DelDirtyComponentIfPresent reach different world methods, and the
        /// wrapper adds nothing that would make one stand in for the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelDirtyComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelDirtyComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelDirtyComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelDirtyComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// The name is kept as it stands: it marks the DirtyComponent itself through the world's
        /// MarkDirtyDirtyComponent, and nothing here ties it to AddDirtyComponent or
        /// DelDirtyComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyDirtyComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyDirtyComponent (packedEntity);
        }

        //----//
        // DataWatchComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref DataWatchComponent GetDataWatchComponent (int packedEntity) {
            // The world is chosen per call from the packed int, so entities from different worlds
            // can be passed to the same static method with no setup.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetDataWatchComponent (packedEntity);
        }

        /// <summary>
        /// Hands the world's ref back as-is; a caller that stores it keeps a reference chosen by
        /// the world, not a snapshot taken here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref DataWatchComponent GetOrAddDataWatchComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddDataWatchComponent (packedEntity);
        }

        /// <summary>
        /// Plain boolean from the world's HasDataWatchComponent; no caching, so a second call
        /// re-reads the current state through a fresh lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasDataWatchComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasDataWatchComponent (packedEntity);
        }

        public static bool HasDataWatchComponent (int packedEntity, out DataWatchComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasDataWatchComponent (packedEntity, out result);
        }

        /// <summary>
        /// Add and GetOrAdd both return a ref to DataWatchComponent; they differ only in which
        /// world method is reached, and no existence check runs before the forward.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref DataWatchComponent AddDataWatchComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddDataWatchComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelDataWatchComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelDataWatchComponent (packedEntity);
        }

        /// <summary>
        /// The void body forwards once and returns, so any exception from the world's
        /// DelDataWatchComponentIfPresent surfaces unchanged to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelDataWatchComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelDataWatchComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// MarkDirtyDataWatchComponent is a separate world call from the Get or Add that changed
        /// the data; callers issue it themselves, as no wrapper here triggers it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyDataWatchComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyDataWatchComponent (packedEntity);
        }

        //----//
        // TimerComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TimerComponent GetTimerComponent (int packedEntity) {
            // A ref return means writing through GetTimerComponent(e) changes the TimerComponent
            // the world refers to, with no separate set call.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetTimerComponent (packedEntity);
        }

        /// <summary>
        /// For code that may touch a timer for the first time, this saves the Has-then-Add pair and
        /// its second GetPackedWorld lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TimerComponent GetOrAddTimerComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddTimerComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasTimerComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTimerComponent (packedEntity);
        }

        /// <summary>
        /// result takes whatever the world's overload assigns; the returned bool and result both
        /// come from that one call.
        /// </summary>
        public static bool HasTimerComponent (int packedEntity, out TimerComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTimerComponent (packedEntity, out result);
        }

        /// <summary>
        /// The world's AddTimerComponent decides the starting contents of the new component; this
        /// wrapper writes nothing into it before returning the ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TimerComponent AddTimerComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddTimerComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelTimerComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelTimerComponent (packedEntity);
        }

        /// <summary>
        /// Only the world method name differs from DelTimerComponent; the packed entity reaches the
        /// world unchanged in both.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelTimerComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelTimerComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Like every MarkDirty wrapper here, it forwards exactly once and keeps no flag of its
        /// own.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTimerComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyTimerComponent (packedEntity);
        }

        //----//
        // VisualsComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref VisualsComponent GetVisualsComponent (int packedEntity) {
            // As with the other Get wrappers, the call returns the ref from the world's
            // GetVisualsComponent unchanged, so the reference is whatever the world supplies.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetVisualsComponent (packedEntity);
        }

        /// <summary>
        /// GetOrAddVisualsComponent folds presence handling into the world; the wrapper itself
        /// makes no decision.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref VisualsComponent GetOrAddVisualsComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddVisualsComponent (packedEntity);
        }

        /// <summary>
        /// Three separate Has checks on one entity cost three lookups; grouping work under one call
        /// such as the out overload reduces that count.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasVisualsComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasVisualsComponent (packedEntity);
        }

        public static bool HasVisualsComponent (int packedEntity, out VisualsComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasVisualsComponent (packedEntity, out result);
        }

        /// <summary>
        /// Returns the new component by ref so the caller can fill its fields straight after the
        /// add, in the same expression if needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref VisualsComponent AddVisualsComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddVisualsComponent (packedEntity);
        }

        /// <summary>
        /// No return value; after this call the world's own state is what HasVisualsComponent will
        /// next report on.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelVisualsComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelVisualsComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelVisualsComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelVisualsComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Marking goes through the world in one forwarded call, and this wrapper leaves
        /// VisualsComponent's data untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyVisualsComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyVisualsComponent (packedEntity);
        }

        //----//
        // EntityGroupComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EntityGroupComponent GetEntityGroupComponent (int packedEntity) {
            // Resolving the world needs only packedEntity, so code holding just that int can read
            // the EntityGroupComponent without any world object in scope.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetEntityGroupComponent (packedEntity);
        }

        /// <summary>
        /// A single GetPackedWorld lookup covers both the existence test and the fetch or add
        /// inside the world's method.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EntityGroupComponent GetOrAddEntityGroupComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddEntityGroupComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasEntityGroupComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasEntityGroupComponent (packedEntity);
        }

        /// <summary>
        /// The out value is produced by the world's HasEntityGroupComponent overload; the wrapper
        /// just returns its bool.
        /// </summary>
        public static bool HasEntityGroupComponent (int packedEntity, out EntityGroupComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasEntityGroupComponent (packedEntity, out result);
        }

        /// <summary>
        /// The ref handed back belongs to the world's storage choice; this wrapper neither keeps
        /// nor copies it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EntityGroupComponent AddEntityGroupComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddEntityGroupComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelEntityGroupComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelEntityGroupComponent (packedEntity);
        }

        /// <summary>
        /// Forwards to the IfPresent world method; callers sure the component exists can use
        /// DelEntityGroupComponent instead, which reaches the other world method.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelEntityGroupComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelEntityGroupComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// One lookup and one forwarded call, with no local record that the EntityGroupComponent
        /// was marked.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyEntityGroupComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyEntityGroupComponent (packedEntity);
        }

        //----//
        // TimerSetFlagAfterFinishComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TimerSetFlagAfterFinishComponent GetTimerSetFlagAfterFinishComponent (int packedEntity) {
            // Long component names are kept verbatim in each wrapper so the static call mirrors
            // the world member it reaches one to one.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetTimerSetFlagAfterFinishComponent (packedEntity);
        }

        /// <summary>
        /// Returns by ref from the world's GetOrAddTimerSetFlagAfterFinishComponent, so the
        /// component can be set up in place after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TimerSetFlagAfterFinishComponent GetOrAddTimerSetFlagAfterFinishComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddTimerSetFlagAfterFinishComponent (packedEntity);
        }

        /// <summary>
        /// The bool comes straight from the world; this wrapper does not look at the component's
        /// contents.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasTimerSetFlagAfterFinishComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTimerSetFlagAfterFinishComponent (packedEntity);
        }

        /// <summary>
        /// result is filled by the world's out overload, and the bool reports what that overload
        /// returned, all in one lookup.
        /// </summary>
        public static bool HasTimerSetFlagAfterFinishComponent (int packedEntity, out TimerSetFlagAfterFinishComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTimerSetFlagAfterFinishComponent (packedEntity, out result);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TimerSetFlagAfterFinishComponent AddTimerSetFlagAfterFinishComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddTimerSetFlagAfterFinishComponent (packedEntity);
        }

        /// <summary>
        /// Deletion is forwarded once; no follow-up such as a MarkDirty call is issued by this
        /// wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelTimerSetFlagAfterFinishComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelTimerSetFlagAfterFinishComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelTimerSetFlagAfterFinishComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelTimerSetFlagAfterFinishComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Forwards to MarkDirtyTimerSetFlagAfterFinishComponent on the resolved world, with
        /// packedEntity passed unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTimerSetFlagAfterFinishComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyTimerSetFlagAfterFinishComponent (packedEntity);
        }

        //----//
        // DeBuffComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref DeBuffComponent GetDeBuffComponent (int packedEntity) {
            // GetDeBuffComponent forwards without a presence check, so whether reading an absent
            // DeBuffComponent is allowed is up to the world's method.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetDeBuffComponent (packedEntity);
        }

        /// <summary>
        /// Use this over Add when the entity may already carry a DeBuffComponent; the world's
        /// method handles both cases behind one lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref DeBuffComponent GetOrAddDeBuffComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddDeBuffComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasDeBuffComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasDeBuffComponent (packedEntity);
        }

        /// <summary>
        /// The out form returns the flag and the component together through one lookup.
        /// </summary>
        public static bool HasDeBuffComponent (int packedEntity, out DeBuffComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasDeBuffComponent (packedEntity, out result);
        }

        /// <summary>
        /// The ref from AddDeBuffComponent lets initial values be written directly, for example
        /// AddDeBuffComponent(e).field = x.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref DeBuffComponent AddDeBuffComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddDeBuffComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelDeBuffComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelDeBuffComponent (packedEntity);
        }

        /// <summary>
        /// The IfPresent form reaches a different world method from DelDeBuffComponent, and the
        /// packed value reaches it unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelDeBuffComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelDeBuffComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Marks the DeBuffComponent through the world alone; nothing here ties the mark to the
        /// earlier change.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyDeBuffComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyDeBuffComponent (packedEntity);
        }

        //----//
        // TransformChangedComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TransformChangedComponent GetTransformChangedComponent (int packedEntity) {
            // The returned ref is whatever the world's GetTransformChangedComponent returns; this
            // wrapper adds no bounds or presence test.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetTransformChangedComponent (packedEntity);
        }

        /// <summary>
        /// Combines the existence test with fetching or adding in the world, at the cost of one
        /// GetPackedWorld call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TransformChangedComponent GetOrAddTransformChangedComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddTransformChangedComponent (packedEntity);
        }

        /// <summary>
        /// Since each Has call performs its own lookup, testing TransformChangedComponent and
        /// TransformComponent on one entity costs two lookups.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasTransformChangedComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTransformChangedComponent (packedEntity);
        }

        public static bool HasTransformChangedComponent (int packedEntity, out TransformChangedComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTransformChangedComponent (packedEntity, out result);
        }

        /// <summary>
        /// AddTransformChangedComponent hands back the world's ref for immediate filling.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TransformChangedComponent AddTransformChangedComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddTransformChangedComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelTransformChangedComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelTransformChangedComponent (packedEntity);
        }

        /// <summary>
        /// Forwards to DelTransformChangedComponentIfPresent; the wrapper has no branch of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelTransformChangedComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelTransformChangedComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// A separate world call from MarkDirtyTransformComponent; each component type has its own
        /// MarkDirty forwarder here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTransformChangedComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyTransformChangedComponent (packedEntity);
        }

        //----//
        // ColliderComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ColliderComponent GetColliderComponent (int packedEntity) {
            // The ref from GetColliderComponent comes straight from the world, so fields of the
            // collider can be edited in place through it.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetColliderComponent (packedEntity);
        }

        /// <summary>
        /// One wrapper call gives a ColliderComponent reference whether or not the entity had one
        /// before.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ColliderComponent GetOrAddColliderComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddColliderComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasColliderComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasColliderComponent (packedEntity);
        }

        /// <summary>
        /// Both the bool and result come from the world's HasColliderComponent overload; this
        /// method computes neither.
        /// </summary>
        public static bool HasColliderComponent (int packedEntity, out ColliderComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasColliderComponent (packedEntity, out result);
        }

        /// <summary>
        /// Adding goes through the IGlobalEcsWorld view of the same world object that
        /// GetPackedWorld returned, found from the packed int.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ColliderComponent AddColliderComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddColliderComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelColliderComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelColliderComponent (packedEntity);
        }

        /// <summary>
        /// Choose between this and DelColliderComponent by which world method should handle the
        /// call; the wrapper itself behaves the same for both.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelColliderComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelColliderComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// The mark is requested through the world, and the wrapper returns without further work.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyColliderComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyColliderComponent (packedEntity);
        }

        //----//
        // IterationsComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref IterationsComponent GetIterationsComponent (int packedEntity) {
            // Like all Get wrappers, the result is a ref; binding it with ref var keeps writes
            // pointed at the world's component rather than a local copy.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetIterationsComponent (packedEntity);
        }

        /// <summary>
        /// Collapses Has plus Get or Add into one world call and a single lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref IterationsComponent GetOrAddIterationsComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddIterationsComponent (packedEntity);
        }

        /// <summary>
        /// Returns whether the world reports an IterationsComponent for the packed entity; the
        /// wrapper never reads the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasIterationsComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasIterationsComponent (packedEntity);
        }

        public static bool HasIterationsComponent (int packedEntity, out IterationsComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasIterationsComponent (packedEntity, out result);
        }

        /// <summary>
        /// The new IterationsComponent is returned by ref for setup, with its starting values left
        /// to the world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref IterationsComponent AddIterationsComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddIterationsComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelIterationsComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelIterationsComponent (packedEntity);
        }

        /// <summary>
        /// IfPresent is forwarded as is; no second call to HasIterationsComponent is made here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelIterationsComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelIterationsComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Forwards exactly once to the world's MarkDirtyIterationsComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyIterationsComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyIterationsComponent (packedEntity);
        }

        //----//
        // EntityDefinitionComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EntityDefinitionComponent GetEntityDefinitionComponent (int packedEntity) {
            // Reading the EntityDefinitionComponent needs only the packed int; the owning world is
            // derived inside this call.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetEntityDefinitionComponent (packedEntity);
        }

        /// <summary>
        /// GetOrAdd keeps the world lookup count at one for a read that may need to create the
        /// component first.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EntityDefinitionComponent GetOrAddEntityDefinitionComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddEntityDefinitionComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasEntityDefinitionComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasEntityDefinitionComponent (packedEntity);
        }

        /// <summary>
        /// The world's overload assigns result, and its bool is returned unchanged.
        /// </summary>
        public static bool HasEntityDefinitionComponent (int packedEntity, out EntityDefinitionComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasEntityDefinitionComponent (packedEntity, out result);
        }

        /// <summary>
        /// The ref result of AddEntityDefinitionComponent can be written at once to fill the new
        /// component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EntityDefinitionComponent AddEntityDefinitionComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddEntityDefinitionComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelEntityDefinitionComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelEntityDefinitionComponent (packedEntity);
        }

        /// <summary>
        /// The wrapper has no try or check around this call, so the world's
        /// DelEntityDefinitionComponentIfPresent alone governs what happens when nothing is there.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelEntityDefinitionComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelEntityDefinitionComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Marking is one forwarded call; nothing is recorded on the static class.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyEntityDefinitionComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyEntityDefinitionComponent (packedEntity);
        }

        //----//
        // PathComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref PathComponent GetPathComponent (int packedEntity) {
            // The ref from GetPathComponent is the world's own; writing through it changes the
            // PathComponent the world refers to.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetPathComponent (packedEntity);
        }

        /// <summary>
        /// Where a PathComponent may be absent, this avoids calling HasPathComponent and then
        /// AddPathComponent, which would cost two lookups.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref PathComponent GetOrAddPathComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddPathComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasPathComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasPathComponent (packedEntity);
        }

        /// <summary>
        /// result and the returned bool both come from the world's HasPathComponent overload in a
        /// single lookup.
        /// </summary>
        public static bool HasPathComponent (int packedEntity, out PathComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasPathComponent (packedEntity, out result);
        }

        /// <summary>
        /// AddPathComponent returns the world's ref so the path data can be filled in directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref PathComponent AddPathComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddPathComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelPathComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelPathComponent (packedEntity);
        }

        /// <summary>
        /// Forwards to the IfPresent world method with packedEntity unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelPathComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelPathComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Only forwards; marking the PathComponent has no effect on the other path-related
        /// components unless the world's method does so.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPathComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyPathComponent (packedEntity);
        }

        //----//
        // PathfinderComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref PathfinderComponent GetPathfinderComponent (int packedEntity) {
            // GetPathfinderComponent returns the world's ref without a presence check in this
            // wrapper.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetPathfinderComponent (packedEntity);
        }

        /// <summary>
        /// One lookup gets a PathfinderComponent reference whether or not it existed.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref PathfinderComponent GetOrAddPathfinderComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddPathfinderComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasPathfinderComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasPathfinderComponent (packedEntity);
        }

        /// <summary>
        /// The out overload answers and fetches the PathfinderComponent through one GetPackedWorld
        /// call.
        /// </summary>
        public static bool HasPathfinderComponent (int packedEntity, out PathfinderComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasPathfinderComponent (packedEntity, out result);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref PathfinderComponent AddPathfinderComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddPathfinderComponent (packedEntity);
        }

        /// <summary>
        /// DelPathfinderComponent reaches the world's plain Del method; the IfPresent variant below
        /// reaches a different one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelPathfinderComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelPathfinderComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelPathfinderComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelPathfinderComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Forwards the mark to the world and returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPathfinderComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyPathfinderComponent (packedEntity);
        }

        //----//
        // RequestPathComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref RequestPathComponent GetRequestPathComponent (int packedEntity) {
            // Passes the world's ref straight back; caller writes update the RequestPathComponent
            // the world refers to.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetRequestPathComponent (packedEntity);
        }

        /// <summary>
        /// Fetching or adding a RequestPathComponent is one world call behind one lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref RequestPathComponent GetOrAddRequestPathComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddRequestPathComponent (packedEntity);
        }

        /// <summary>
        /// Forwards the presence test for RequestPathComponent and returns the world's bool
        /// untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasRequestPathComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasRequestPathComponent (packedEntity);
        }

        public static bool HasRequestPathComponent (int packedEntity, out RequestPathComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasRequestPathComponent (packedEntity, out result);
        }

        /// <summary>
        /// The returned ref allows the new RequestPathComponent to be filled immediately.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref RequestPathComponent AddRequestPathComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddRequestPathComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelRequestPathComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelRequestPathComponent (packedEntity);
        }

        /// <summary>
        /// The IfPresent call goes to the world with the packed value as received.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelRequestPathComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelRequestPathComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// One forwarded call to MarkDirtyRequestPathComponent, with no local bookkeeping.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyRequestPathComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyRequestPathComponent (packedEntity);
        }

        //----//
        // OnPathReadyComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref OnPathReadyComponent GetOnPathReadyComponent (int packedEntity) {
            // GetOnPathReadyComponent hands back the world's ref unchanged.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOnPathReadyComponent (packedEntity);
        }

        /// <summary>
        /// Combines the check and fetch-or-add for OnPathReadyComponent into one world call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref OnPathReadyComponent GetOrAddOnPathReadyComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddOnPathReadyComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasOnPathReadyComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasOnPathReadyComponent (packedEntity);
        }

        /// <summary>
        /// Both outputs come from the world's out overload for OnPathReadyComponent.
        /// </summary>
        public static bool HasOnPathReadyComponent (int packedEntity, out OnPathReadyComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasOnPathReadyComponent (packedEntity, out result);
        }

        /// <summary>
        /// Returns a ref to the OnPathReadyComponent the world adds, with its initial state set by
        /// the world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref OnPathReadyComponent AddOnPathReadyComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddOnPathReadyComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelOnPathReadyComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelOnPathReadyComponent (packedEntity);
        }

        /// <summary>
        /// Forwards to the IfPresent world method; the wrapper makes no decision of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelOnPathReadyComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelOnPathReadyComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Marks through the world only; nothing is stored here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyOnPathReadyComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyOnPathReadyComponent (packedEntity);
        }

        //----//
        // CoarseGridComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref CoarseGridComponent GetCoarseGridComponent (int packedEntity) {
            // The CoarseGridComponent reference comes from the world as-is, and caller writes go
            // through to it.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetCoarseGridComponent (packedEntity);
        }

        /// <summary>
        /// Saves a second lookup compared with checking HasCoarseGridComponent before adding.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref CoarseGridComponent GetOrAddCoarseGridComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddCoarseGridComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasCoarseGridComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasCoarseGridComponent (packedEntity);
        }

        /// <summary>
        /// result is whatever the world's overload assigns, returned alongside its bool.
        /// </summary>
        public static bool HasCoarseGridComponent (int packedEntity, out CoarseGridComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasCoarseGridComponent (packedEntity, out result);
        }

        /// <summary>
        /// The caller can write the new CoarseGridComponent's fields straight through the returned
        /// ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref CoarseGridComponent AddCoarseGridComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddCoarseGridComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelCoarseGridComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelCoarseGridComponent (packedEntity);
        }

        /// <summary>
        /// Forwards to DelCoarseGridComponentIfPresent on the resolved world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelCoarseGridComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelCoarseGridComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// A single forwarded mark call for CoarseGridComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyCoarseGridComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyCoarseGridComponent (packedEntity);
        }

        //----//
        // StopPathfinderComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref StopPathfinderComponent GetStopPathfinderComponent (int packedEntity) {
            // Returns the world's ref to StopPathfinderComponent without checking presence here.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetStopPathfinderComponent (packedEntity);
        }

        /// <summary>
        /// Fetch-or-add for StopPathfinderComponent in one world call, so one lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref StopPathfinderComponent GetOrAddStopPathfinderComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddStopPathfinderComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasStopPathfinderComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasStopPathfinderComponent (packedEntity);
        }

        /// <summary>
        /// The bool and result come together from the world's overload.
        /// </summary>
        public static bool HasStopPathfinderComponent (int packedEntity, out StopPathfinderComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasStopPathfinderComponent (packedEntity, out result);
        }

        /// <summary>
        /// AddStopPathfinderComponent returns by ref for immediate setup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref StopPathfinderComponent AddStopPathfinderComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddStopPathfinderComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelStopPathfinderComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelStopPathfinderComponent (packedEntity);
        }

        /// <summary>
        /// IfPresent deletion is forwarded with no extra logic.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelStopPathfinderComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelStopPathfinderComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Forwards the mark call and returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyStopPathfinderComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyStopPathfinderComponent (packedEntity);
        }

        //----//
        // PatrolComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref PatrolComponent GetPatrolComponent (int packedEntity) {
            // PatrolComponent is reached through the world found from the packed int; the ref
            // returned is the world's.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetPatrolComponent (packedEntity);
        }

        /// <summary>
        /// A single call covers both the existing and the missing PatrolComponent case.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref PatrolComponent GetOrAddPatrolComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddPatrolComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasPatrolComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasPatrolComponent (packedEntity);
        }

        /// <summary>
        /// Reading patrol data with this overload costs one lookup against two for Has then Get.
        /// </summary>
        public static bool HasPatrolComponent (int packedEntity, out PatrolComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasPatrolComponent (packedEntity, out result);
        }

        /// <summary>
        /// The ref result lets the caller fill the new PatrolComponent at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref PatrolComponent AddPatrolComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddPatrolComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelPatrolComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelPatrolComponent (packedEntity);
        }

        /// <summary>
        /// Forwards the IfPresent removal to the world as-is.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelPatrolComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelPatrolComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Marking is handled wholly by the world's MarkDirtyPatrolComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyPatrolComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyPatrolComponent (packedEntity);
        }

        //----//
        // EntityInfoComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EntityInfoComponent GetEntityInfoComponent (int packedEntity) {
            // Hands back the world's EntityInfoComponent ref; edits through it need no further
            // call.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetEntityInfoComponent (packedEntity);
        }

        /// <summary>
        /// Keeps to one lookup when the EntityInfoComponent might still be missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EntityInfoComponent GetOrAddEntityInfoComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddEntityInfoComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasEntityInfoComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasEntityInfoComponent (packedEntity);
        }

        /// <summary>
        /// Both outputs are set by the world's out overload.
        /// </summary>
        public static bool HasEntityInfoComponent (int packedEntity, out EntityInfoComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasEntityInfoComponent (packedEntity, out result);
        }

        /// <summary>
        /// AddEntityInfoComponent returns by ref so the component can be set up in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EntityInfoComponent AddEntityInfoComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddEntityInfoComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelEntityInfoComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelEntityInfoComponent (packedEntity);
        }

        /// <summary>
        /// Only forwards to the world's IfPresent removal.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelEntityInfoComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelEntityInfoComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Forwards the mark with the packed value unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyEntityInfoComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyEntityInfoComponent (packedEntity);
        }

        //----//
        // AudioAmbientComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AudioAmbientComponent GetAudioAmbientComponent (int packedEntity) {
            // AudioAmbientComponent is returned by ref from the world without any check in this
            // wrapper.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetAudioAmbientComponent (packedEntity);
        }

        /// <summary>
        /// Fetch-or-add in one world call; no separate Has is needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AudioAmbientComponent GetOrAddAudioAmbientComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddAudioAmbientComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasAudioAmbientComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasAudioAmbientComponent (packedEntity);
        }

        /// <summary>
        /// The out overload gives presence and value in one lookup.
        /// </summary>
        public static bool HasAudioAmbientComponent (int packedEntity, out AudioAmbientComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasAudioAmbientComponent (packedEntity, out result);
        }

        /// <summary>
        /// The ref return lets sound settings on the new component be written straight away.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AudioAmbientComponent AddAudioAmbientComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddAudioAmbientComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelAudioAmbientComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelAudioAmbientComponent (packedEntity);
        }

        /// <summary>
        /// The IfPresent removal is forwarded unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelAudioAmbientComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelAudioAmbientComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// One call to the world's MarkDirtyAudioAmbientComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyAudioAmbientComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyAudioAmbientComponent (packedEntity);
        }

        //----//
        // AudioOnClickComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AudioOnClickComponent GetAudioOnClickComponent (int packedEntity) {
            // Returns the world's AudioOnClickComponent ref unchanged.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetAudioOnClickComponent (packedEntity);
        }

        /// <summary>
        /// Combines the presence test and creation in the world's method.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AudioOnClickComponent GetOrAddAudioOnClickComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddAudioOnClickComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasAudioOnClickComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasAudioOnClickComponent (packedEntity);
        }

        /// <summary>
        /// Bool and result both come from the world's overload.
        /// </summary>
        public static bool HasAudioOnClickComponent (int packedEntity, out AudioOnClickComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasAudioOnClickComponent (packedEntity, out result);
        }

        /// <summary>
        /// The new component's ref is handed back for setup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AudioOnClickComponent AddAudioOnClickComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddAudioOnClickComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelAudioOnClickComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelAudioOnClickComponent (packedEntity);
        }

        /// <summary>
        /// Forwards to the IfPresent removal on the resolved world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelAudioOnClickComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelAudioOnClickComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Marks through the world and returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyAudioOnClickComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyAudioOnClickComponent (packedEntity);
        }

        //----//
        // ChildrenComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChildrenComponent GetChildrenComponent (int packedEntity) {
            // The ChildrenComponent ref is the world's own, so changes made through it need no
            // write-back call.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetChildrenComponent (packedEntity);
        }

        /// <summary>
        /// One lookup for fetch-or-add of ChildrenComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChildrenComponent GetOrAddChildrenComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddChildrenComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasChildrenComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasChildrenComponent (packedEntity);
        }

        /// <summary>
        /// The out overload reads ChildrenComponent and reports presence in one call.
        /// </summary>
        public static bool HasChildrenComponent (int packedEntity, out ChildrenComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasChildrenComponent (packedEntity, out result);
        }

        /// <summary>
        /// AddChildrenComponent returns by ref for immediate filling.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChildrenComponent AddChildrenComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddChildrenComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelChildrenComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelChildrenComponent (packedEntity);
        }

        /// <summary>
        /// Forwards the IfPresent removal with no extra steps.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelChildrenComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelChildrenComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Only forwards the mark to the world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyChildrenComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyChildrenComponent (packedEntity);
        }

        //----//
        // ChangeGroundTypeComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChangeGroundTypeComponent GetChangeGroundTypeComponent (int packedEntity) {
            // Returns the world's ref to ChangeGroundTypeComponent unchanged.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetChangeGroundTypeComponent (packedEntity);
        }

        /// <summary>
        /// Single world call whether or not the component already exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChangeGroundTypeComponent GetOrAddChangeGroundTypeComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddChangeGroundTypeComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasChangeGroundTypeComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasChangeGroundTypeComponent (packedEntity);
        }

        /// <summary>
        /// Presence and value come back together from the world.
        /// </summary>
        public static bool HasChangeGroundTypeComponent (int packedEntity, out ChangeGroundTypeComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasChangeGroundTypeComponent (packedEntity, out result);
        }

        /// <summary>
        /// Write the new component's fields through the returned ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChangeGroundTypeComponent AddChangeGroundTypeComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddChangeGroundTypeComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelChangeGroundTypeComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelChangeGroundTypeComponent (packedEntity);
        }

        /// <summary>
        /// IfPresent removal forwarded to the world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelChangeGroundTypeComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelChangeGroundTypeComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Forwards the mark call once.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyChangeGroundTypeComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyChangeGroundTypeComponent (packedEntity);
        }

        //----//
        // HighlightingComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref HighlightingComponent GetHighlightingComponent (int packedEntity) {
            // HighlightingComponent comes back by ref directly from the world.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetHighlightingComponent (packedEntity);
        }

        /// <summary>
        /// Fetch-or-add in one lookup for HighlightingComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref HighlightingComponent GetOrAddHighlightingComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddHighlightingComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasHighlightingComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasHighlightingComponent (packedEntity);
        }

        /// <summary>
        /// The out form replaces a Has then Get pair, saving one lookup.
        /// </summary>
        public static bool HasHighlightingComponent (int packedEntity, out HighlightingComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasHighlightingComponent (packedEntity, out result);
        }

        /// <summary>
        /// Returns a ref to the new HighlightingComponent for setup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref HighlightingComponent AddHighlightingComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddHighlightingComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelHighlightingComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelHighlightingComponent (packedEntity);
        }

        /// <summary>
        /// Removal only if present, decided by the world's method.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelHighlightingComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelHighlightingComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Forwards the mark to the world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyHighlightingComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyHighlightingComponent (packedEntity);
        }

        //----//
        // ChangedComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChangedComponent GetChangedComponent (int packedEntity) {
            // Returns the world's ChangedComponent ref as-is.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetChangedComponent (packedEntity);
        }

        /// <summary>
        /// Fetch-or-add of ChangedComponent in one world call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChangedComponent GetOrAddChangedComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddChangedComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasChangedComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasChangedComponent (packedEntity);
        }

        /// <summary>
        /// result and the bool both come from the world's overload.
        /// </summary>
        public static bool HasChangedComponent (int packedEntity, out ChangedComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasChangedComponent (packedEntity, out result);
        }

        /// <summary>
        /// The ref return lets the new ChangedComponent be filled straight away.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChangedComponent AddChangedComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddChangedComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelChangedComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelChangedComponent (packedEntity);
        }

        /// <summary>
        /// Forwards the IfPresent removal without a local check.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelChangedComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelChangedComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// One forwarded mark for ChangedComponent; separate from
        /// MarkDirtyTransformChangedComponent above.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyChangedComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyChangedComponent (packedEntity);
        }

        //----//
        // LockedEntityComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref LockedEntityComponent GetLockedEntityComponent (int packedEntity) {
            // LockedEntityComponent is returned by ref straight from the world.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetLockedEntityComponent (packedEntity);
        }

        /// <summary>
        /// One call covers both existing and missing LockedEntityComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref LockedEntityComponent GetOrAddLockedEntityComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddLockedEntityComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasLockedEntityComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasLockedEntityComponent (packedEntity);
        }

        /// <summary>
        /// The out overload yields presence and value in a single lookup.
        /// </summary>
        public static bool HasLockedEntityComponent (int packedEntity, out LockedEntityComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasLockedEntityComponent (packedEntity, out result);
        }

        /// <summary>
        /// The new LockedEntityComponent is returned by ref for setup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref LockedEntityComponent AddLockedEntityComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddLockedEntityComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelLockedEntityComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelLockedEntityComponent (packedEntity);
        }

        /// <summary>
        /// IfPresent removal, forwarded with the packed value unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelLockedEntityComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelLockedEntityComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Marks through the world and returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyLockedEntityComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyLockedEntityComponent (packedEntity);
        }

        //----//
        // ChangeAnimationComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChangeAnimationComponent GetChangeAnimationComponent (int packedEntity) {
            // Returns the world's ref to ChangeAnimationComponent.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetChangeAnimationComponent (packedEntity);
        }

        /// <summary>
        /// Fetch-or-add in one world call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChangeAnimationComponent GetOrAddChangeAnimationComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddChangeAnimationComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasChangeAnimationComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasChangeAnimationComponent (packedEntity);
        }

        /// <summary>
        /// Both outputs come from the world's overload.
        /// </summary>
        public static bool HasChangeAnimationComponent (int packedEntity, out ChangeAnimationComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasChangeAnimationComponent (packedEntity, out result);
        }

        /// <summary>
        /// The returned ref lets the animation change be filled in directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ChangeAnimationComponent AddChangeAnimationComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddChangeAnimationComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelChangeAnimationComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelChangeAnimationComponent (packedEntity);
        }

        /// <summary>
        /// Forwards the IfPresent removal to the world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelChangeAnimationComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelChangeAnimationComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// One forwarded mark call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyChangeAnimationComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyChangeAnimationComponent (packedEntity);
        }

        //----//
        // AnimationPathfinderComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AnimationPathfinderComponent GetAnimationPathfinderComponent (int packedEntity) {
            // AnimationPathfinderComponent is its own component type, with its own forwarders
            // separate from the PathfinderComponent ones above.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetAnimationPathfinderComponent (packedEntity);
        }

        /// <summary>
        /// Fetch-or-add of AnimationPathfinderComponent costs one lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AnimationPathfinderComponent GetOrAddAnimationPathfinderComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddAnimationPathfinderComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasAnimationPathfinderComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasAnimationPathfinderComponent (packedEntity);
        }

        /// <summary>
        /// The out overload returns the flag and fills result through the world.
        /// </summary>
        public static bool HasAnimationPathfinderComponent (int packedEntity, out AnimationPathfinderComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasAnimationPathfinderComponent (packedEntity, out result);
        }

        /// <summary>
        /// Returns a ref to the new component so it can be filled at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AnimationPathfinderComponent AddAnimationPathfinderComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddAnimationPathfinderComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelAnimationPathfinderComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelAnimationPathfinderComponent (packedEntity);
        }

        /// <summary>
        /// IfPresent removal passed to the world unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelAnimationPathfinderComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelAnimationPathfinderComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Forwards the mark and keeps nothing here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyAnimationPathfinderComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyAnimationPathfinderComponent (packedEntity);
        }

        //----//
        // UnitRelevantComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref UnitRelevantComponent GetUnitRelevantComponent (int packedEntity) {
            // Returns by ref whatever the world's GetUnitRelevantComponent gives.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetUnitRelevantComponent (packedEntity);
        }

        /// <summary>
        /// One lookup for fetch-or-add of UnitRelevantComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref UnitRelevantComponent GetOrAddUnitRelevantComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddUnitRelevantComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasUnitRelevantComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasUnitRelevantComponent (packedEntity);
        }

        /// <summary>
        /// Presence and value in one call through the world's overload.
        /// </summary>
        public static bool HasUnitRelevantComponent (int packedEntity, out UnitRelevantComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasUnitRelevantComponent (packedEntity, out result);
        }

        /// <summary>
        /// The ref from AddUnitRelevantComponent is ready for immediate writes.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref UnitRelevantComponent AddUnitRelevantComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddUnitRelevantComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelUnitRelevantComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelUnitRelevantComponent (packedEntity);
        }

        /// <summary>
        /// Forwards the IfPresent removal with no extra logic.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelUnitRelevantComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelUnitRelevantComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// One call to the world's mark method.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyUnitRelevantComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyUnitRelevantComponent (packedEntity);
        }

        //----//
        // ParentComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ParentComponent GetParentComponent (int packedEntity) {
            // The ParentComponent ref comes straight from the world, so edits through it are seen
            // by whatever the world refers to.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetParentComponent (packedEntity);
        }

        /// <summary>
        /// Fetch-or-add for ParentComponent in one world call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ParentComponent GetOrAddParentComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddParentComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasParentComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasParentComponent (packedEntity);
        }

        /// <summary>
        /// The out overload avoids a second lookup when reading ParentComponent.
        /// </summary>
        public static bool HasParentComponent (int packedEntity, out ParentComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasParentComponent (packedEntity, out result);
        }

        /// <summary>
        /// ParentComponent and ChildrenComponent are added through separate wrappers, and nothing
        /// here links the two.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref ParentComponent AddParentComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddParentComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelParentComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelParentComponent (packedEntity);
        }

        /// <summary>
        /// IfPresent removal, forwarded as received.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelParentComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelParentComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Forwards the mark for ParentComponent only.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyParentComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyParentComponent (packedEntity);
        }

        //----//
        // NavGraphCutComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref NavGraphCutComponent GetNavGraphCutComponent (int packedEntity) {
            // Returns the world's NavGraphCutComponent ref unchanged.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetNavGraphCutComponent (packedEntity);
        }

        /// <summary>
        /// One lookup covers both the missing and the existing case.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref NavGraphCutComponent GetOrAddNavGraphCutComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddNavGraphCutComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasNavGraphCutComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasNavGraphCutComponent (packedEntity);
        }

        /// <summary>
        /// Bool and result both set by the world's overload.
        /// </summary>
        public static bool HasNavGraphCutComponent (int packedEntity, out NavGraphCutComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasNavGraphCutComponent (packedEntity, out result);
        }

        /// <summary>
        /// The new component is returned by ref for setup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref NavGraphCutComponent AddNavGraphCutComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddNavGraphCutComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelNavGraphCutComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelNavGraphCutComponent (packedEntity);
        }

        /// <summary>
        /// Forwards the IfPresent removal to the world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelNavGraphCutComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelNavGraphCutComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Marks through the world in one call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyNavGraphCutComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyNavGraphCutComponent (packedEntity);
        }

        //----//
        // LightsComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref LightsComponent GetLightsComponent (int packedEntity) {
            // LightsComponent is handed back by ref from the world.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetLightsComponent (packedEntity);
        }

        /// <summary>
        /// Fetch-or-add of LightsComponent with a single lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref LightsComponent GetOrAddLightsComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddLightsComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasLightsComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasLightsComponent (packedEntity);
        }

        /// <summary>
        /// One call gives presence and the component value.
        /// </summary>
        public static bool HasLightsComponent (int packedEntity, out LightsComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasLightsComponent (packedEntity, out result);
        }

        /// <summary>
        /// Fill the new LightsComponent through the returned ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref LightsComponent AddLightsComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddLightsComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelLightsComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelLightsComponent (packedEntity);
        }

        /// <summary>
        /// IfPresent removal forwarded unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelLightsComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelLightsComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Forwards the mark call and returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyLightsComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyLightsComponent (packedEntity);
        }

        //----//
        // AudioVehicleComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AudioVehicleComponent GetAudioVehicleComponent (int packedEntity) {
            // Returns the world's AudioVehicleComponent ref as-is.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetAudioVehicleComponent (packedEntity);
        }

        /// <summary>
        /// One world call for fetch-or-add.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AudioVehicleComponent GetOrAddAudioVehicleComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddAudioVehicleComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasAudioVehicleComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasAudioVehicleComponent (packedEntity);
        }

        /// <summary>
        /// Presence and value from the world's overload in one lookup.
        /// </summary>
        public static bool HasAudioVehicleComponent (int packedEntity, out AudioVehicleComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasAudioVehicleComponent (packedEntity, out result);
        }

        /// <summary>
        /// The returned ref allows the new component to be set up at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref AudioVehicleComponent AddAudioVehicleComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddAudioVehicleComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelAudioVehicleComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelAudioVehicleComponent (packedEntity);
        }

        /// <summary>
        /// IfPresent removal passed straight to the world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelAudioVehicleComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelAudioVehicleComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Forwards the mark to the world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyAudioVehicleComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyAudioVehicleComponent (packedEntity);
        }

        //----//
        // EffectComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EffectComponent GetEffectComponent (int packedEntity) {
            // EffectComponent is returned by ref from the world without a check here.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetEffectComponent (packedEntity);
        }

        /// <summary>
        /// Fetch-or-add in a single world call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EffectComponent GetOrAddEffectComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddEffectComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasEffectComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasEffectComponent (packedEntity);
        }

        /// <summary>
        /// The out overload returns the flag and fills result in one lookup.
        /// </summary>
        public static bool HasEffectComponent (int packedEntity, out EffectComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasEffectComponent (packedEntity, out result);
        }

        /// <summary>
        /// Returns a ref to the new EffectComponent for immediate writes.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref EffectComponent AddEffectComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddEffectComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelEffectComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelEffectComponent (packedEntity);
        }

        /// <summary>
        /// IfPresent removal forwarded to the world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelEffectComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelEffectComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// One forwarded mark call for EffectComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyEffectComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyEffectComponent (packedEntity);
        }

        //----//
        // TimeoutComponent.cs
        //----//

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TimeoutComponent GetTimeoutComponent (int packedEntity) {
            // Returns the world's TimeoutComponent ref unchanged; TimeoutComponent and
            // TimerComponent each have their own set of forwarders.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetTimeoutComponent (packedEntity);
        }

        /// <summary>
        /// Fetch-or-add of TimeoutComponent behind one lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TimeoutComponent GetOrAddTimeoutComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetOrAddTimeoutComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasTimeoutComponent (int packedEntity) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTimeoutComponent (packedEntity);
        }

        /// <summary>
        /// Both outputs are assigned by the world's overload.
        /// </summary>
        public static bool HasTimeoutComponent (int packedEntity, out TimeoutComponent result) {
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTimeoutComponent (packedEntity, out result);
        }

        /// <summary>
        /// The ref from AddTimeoutComponent can be written to straight away.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ref TimeoutComponent AddTimeoutComponent (int packedEntity) {
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddTimeoutComponent (packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelTimeoutComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelTimeoutComponent (packedEntity);
        }

        /// <summary>
        /// Forwards the IfPresent removal with the packed value unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DelTimeoutComponentIfPresent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).DelTimeoutComponentIfPresent (packedEntity);
        }

        /// <summary>
        /// Last component forwarder; it marks TimeoutComponent through the world and returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void MarkDirtyTimeoutComponent (int packedEntity) {
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).MarkDirtyTimeoutComponent (packedEntity);
        }

        //----//
        // Tag.cs
        //----//

        public static void AddTag (int packedEntity, ulong tag1) {
            // Tag wrappers carry no AggressiveInlining attribute, unlike most component wrappers,
            // and forward the ulong tag to the world's AddTag as received.
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddTag(packedEntity, tag1);
        }
        /// <summary>
        /// Two tags go to the world in one call, so adding both costs one GetPackedWorld lookup
        /// rather than two.
        /// </summary>
        public static void AddTag (int packedEntity, ulong tag1, ulong tag2) {
            // tag1 and tag2 are passed in the order given; how they combine is decided by the
            // world's AddTag.
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddTag(packedEntity, tag1, tag2);
        }
        /// <summary>
        /// Three tags in one call means one lookup against three for separate single-tag calls.
        /// </summary>
        public static void AddTag (int packedEntity, ulong tag1, ulong tag2, ulong tag3) {
            // Forwards tag1, tag2 and tag3 in order to the world's three-argument AddTag.
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).AddTag(packedEntity, tag1, tag2, tag3);
        }

        /// <summary>
        /// Returns the world's ulong mask for the entity; a ulong holds 64 bits, and this wrapper
        /// applies no masking of its own.
        /// </summary>
        public static ulong GetTagMask (int packedEntity) {
            // The value is returned exactly as the world computes it.
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).GetTagMask(packedEntity);
        }
        
        /// <summary>
        /// Passes setMask whole to the world's SetTagMask; the wrapper neither merges it with
        /// GetTagMask nor changes it.
        /// </summary>
        public static void SetTagMask (int packedEntity, ulong setMask) {
            // A read-modify-write through GetTagMask and then SetTagMask costs two lookups and two
            // separate world calls.
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).SetTagMask(packedEntity, setMask);
        }

        /// <summary>
        /// Mirrors the single-tag AddTag, forwarding tag1 unchanged to the world's RemoveTag.
        /// </summary>
        public static void RemoveTag (int packedEntity, ulong tag1) {
            // Removing one tag costs one lookup and one world call.
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).RemoveTag(packedEntity, tag1);
        }
        /// <summary>
        /// Removing two tags in one call saves a lookup over two single calls.
        /// </summary>
        public static void RemoveTag (int packedEntity, ulong tag1, ulong tag2) {
            // Both tags go to the world in the order given.
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).RemoveTag(packedEntity, tag1, tag2);
        }
        /// <summary>
        /// Three-tag removal in one lookup, matching the three-tag AddTag.
        /// </summary>
        public static void RemoveTag (int packedEntity, ulong tag1, ulong tag2, ulong tag3) {
            // tag1, tag2 and tag3 are forwarded in order to the world's RemoveTag.
            Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).RemoveTag(packedEntity, tag1, tag2, tag3);
        }

        /// <summary>
        /// Passes bitmask unchanged to the world's HasTagAll and returns its bool; the test itself
        /// runs in the world.
        /// </summary>
        public static bool HasTagAll (int packedEntity, ulong bitmask) {
            // No local bit arithmetic; the result is the world's answer.
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTagAll(packedEntity, bitmask);
        }
        
        /// <summary>
        /// Forwards to HasTagSome with the same bitmask argument shape as HasTagAll; how the two
        /// tests differ is set by the world's methods.
        /// </summary>
        public static bool HasTagSome (int packedEntity, ulong bitmask) {
            // Returns the world's bool unchanged.
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(packedEntity, true)).HasTagSome(packedEntity, bitmask);
        }

        //----//
        // CommonExtensions.cs
        //----//

        public static ref EcsWorld.EntityData GetEntityData (int packedEntity) {
            // Passes false to GetPackedWorld, where every component and tag wrapper passes true;
            // what that flag changes is decided inside EcsWorld.GetPackedWorld. The result is a
            // ref to EcsWorld.EntityData returned by the world.
            return ref Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld (packedEntity, false)).GetEntityData (packedEntity);
        }

        /// <summary>
        /// Also passes false to GetPackedWorld, like GetEntityData, then returns the world's
        /// IsEntityValid answer.
        /// </summary>
        public static bool IsEntityValid (int packedEntity) {
            // The bool is returned exactly as IsEntityValid computes it, with no extra test in
            // this wrapper.
            return Unity.Collections.LowLevel.Unsafe.UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld (packedEntity, false)).IsEntityValid (packedEntity);
        }
    }
}

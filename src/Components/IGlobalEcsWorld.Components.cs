/*
 * Defines the access contract a game ECS world exposes on top of Leopotam.EcsLite. Every component
 * type gets the same eight typed members, keyed by an int entity: get, get-or-add, has, add, has
 * with an out result, delete, delete-if-present and mark-dirty. Get, GetOrAdd and Add give back
 * ref returns, so callers edit component fields in place, while the out overload of Has hands the
 * value over through a separate variable. After the component members come tag operations over one
 * ulong mask per entity, raw access to the library's EcsWorld.EntityData and a validity check.
 * Storage, dirtiness tracking and zone binding are left to whatever implements the interface.
 */
using System;
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;
using Object = UnityEngine.Object;

namespace Components;
#pragma warning disable 1591

/// <summary>
/// Shares its simple name with GeneratorComponents.IGlobalEcsWorld, which declares a different
/// member set. A file that imports both namespaces must qualify the name, or the reference is
/// ambiguous.
/// </summary>
public interface IGlobalEcsWorld {
    /// <summary>
    /// Read-only through this interface, and no member here changes it, so from the caller's side
    /// the zone an implementation reports is fixed.
    /// </summary>
    public int ZoneID { get; }

    /// <summary>
    /// Returns by ref, so assigning to a field of the result writes to the variable the
    /// implementation hands back, with no copy and no write-back step. The signature has no
    /// presence check built in, so a caller that is not sure the component exists should go through
    /// Has, GetOrAdd or the out overload first.
    /// </summary>
    public ref TransformComponent GetTransformComponent(int entity);

    /// <summary>
    /// Covers the unknown-presence case in one call instead of a Has test followed by Add or Get,
    /// and the returned ref can be filled in directly.
    /// </summary>
    public ref TransformComponent GetOrAddTransformComponent(int entity);

    /// <summary>
    /// Answers presence only; call it before Get or Add when the caller has to branch on whether
    /// the component exists.
    /// </summary>
    public bool HasTransformComponent(int entity);

    /// <summary>
    /// Returns a ref to the newly added component, so its fields can be set in the same statement
    /// without a second Get call.
    /// </summary>
    public ref TransformComponent AddTransformComponent(int entity);

    /// <summary>
    /// Takes packedEntity where the sibling members take entity. Both are plain int, so the
    /// compiler cannot catch a mix-up between the two forms. The value arrives through an out
    /// variable, not a ref. If the component type is a struct, edits to result do not reach the
    /// world, so follow a true result with Get to modify it in place.
    /// </summary>
    public bool HasTransformComponent(int packedEntity, out TransformComponent result);

    /// <summary>
    /// One of two removal entry points. Pair it with a preceding Has when presence is uncertain, or
    /// use the IfPresent variant below.
    /// </summary>
    public void DelTransformComponent(int entity);

    public void DelTransformComponentIfPresent(int entity);

    /// <summary>
    /// Takes only the entity and returns nothing, so marking dirty tells the caller nothing about
    /// whether the component was present.
    /// </summary>
    public void MarkDirtyTransformComponent(int entity);

    /// <summary>
    /// RenderComponent and every group below repeat the TransformComponent member set one for one,
    /// so the notes on that group apply to each of them.
    /// </summary>
    public ref RenderComponent GetRenderComponent(int entity);

    public ref RenderComponent GetOrAddRenderComponent(int entity);

    public bool HasRenderComponent(int entity);

    public ref RenderComponent AddRenderComponent(int entity);

    public bool HasRenderComponent(int packedEntity, out RenderComponent result);

    public void DelRenderComponent(int entity);

    public void DelRenderComponentIfPresent(int entity);

    public void MarkDirtyRenderComponent(int entity);

    public ref DirtyComponent GetDirtyComponent(int entity);

    public ref DirtyComponent GetOrAddDirtyComponent(int entity);

    public bool HasDirtyComponent(int entity);

    public ref DirtyComponent AddDirtyComponent(int entity);

    public bool HasDirtyComponent(int packedEntity, out DirtyComponent result);

    public void DelDirtyComponent(int entity);

    public void DelDirtyComponentIfPresent(int entity);

    /// <summary>
    /// The doubled word comes from the uniform MarkDirty-plus-component-name pattern applied to
    /// DirtyComponent itself.
    /// </summary>
    public void MarkDirtyDirtyComponent(int entity);

    public ref DataWatchComponent GetDataWatchComponent(int entity);

    public ref DataWatchComponent GetOrAddDataWatchComponent(int entity);

    public bool HasDataWatchComponent(int entity);

    public ref DataWatchComponent AddDataWatchComponent(int entity);

    public bool HasDataWatchComponent(int packedEntity, out DataWatchComponent result);

    public void DelDataWatchComponent(int entity);

    public void DelDataWatchComponentIfPresent(int entity);

    public void MarkDirtyDataWatchComponent(int entity);

    public ref TimerComponent GetTimerComponent(int entity);

    public ref TimerComponent GetOrAddTimerComponent(int entity);

    public bool HasTimerComponent(int entity);

    public ref TimerComponent AddTimerComponent(int entity);

    public bool HasTimerComponent(int packedEntity, out TimerComponent result);

    public void DelTimerComponent(int entity);

    public void DelTimerComponentIfPresent(int entity);

    public void MarkDirtyTimerComponent(int entity);

    public ref VisualsComponent GetVisualsComponent(int entity);

    public ref VisualsComponent GetOrAddVisualsComponent(int entity);

    public bool HasVisualsComponent(int entity);

    public ref VisualsComponent AddVisualsComponent(int entity);

    public bool HasVisualsComponent(int packedEntity, out VisualsComponent result);

    public void DelVisualsComponent(int entity);

    public void DelVisualsComponentIfPresent(int entity);

    public void MarkDirtyVisualsComponent(int entity);

    public ref EntityGroupComponent GetEntityGroupComponent(int entity);

    public ref EntityGroupComponent GetOrAddEntityGroupComponent(int entity);

    public bool HasEntityGroupComponent(int entity);

    public ref EntityGroupComponent AddEntityGroupComponent(int entity);

    public bool HasEntityGroupComponent(int packedEntity, out EntityGroupComponent result);

    public void DelEntityGroupComponent(int entity);

    public void DelEntityGroupComponentIfPresent(int entity);

    public void MarkDirtyEntityGroupComponent(int entity);

    public ref TimerSetFlagAfterFinishComponent GetTimerSetFlagAfterFinishComponent(int entity);

    public ref TimerSetFlagAfterFinishComponent GetOrAddTimerSetFlagAfterFinishComponent(int entity);

    public bool HasTimerSetFlagAfterFinishComponent(int entity);

    public ref TimerSetFlagAfterFinishComponent AddTimerSetFlagAfterFinishComponent(int entity);

    public bool HasTimerSetFlagAfterFinishComponent(int packedEntity, out TimerSetFlagAfterFinishComponent result);

    public void DelTimerSetFlagAfterFinishComponent(int entity);

    public void DelTimerSetFlagAfterFinishComponentIfPresent(int entity);

    public void MarkDirtyTimerSetFlagAfterFinishComponent(int entity);

    public ref DeBuffComponent GetDeBuffComponent(int entity);

    public ref DeBuffComponent GetOrAddDeBuffComponent(int entity);

    public bool HasDeBuffComponent(int entity);

    public ref DeBuffComponent AddDeBuffComponent(int entity);

    public bool HasDeBuffComponent(int packedEntity, out DeBuffComponent result);

    public void DelDeBuffComponent(int entity);

    public void DelDeBuffComponentIfPresent(int entity);

    public void MarkDirtyDeBuffComponent(int entity);

    public ref TransformChangedComponent GetTransformChangedComponent(int entity);

    public ref TransformChangedComponent GetOrAddTransformChangedComponent(int entity);

    public bool HasTransformChangedComponent(int entity);

    public ref TransformChangedComponent AddTransformChangedComponent(int entity);

    public bool HasTransformChangedComponent(int packedEntity, out TransformChangedComponent result);

    public void DelTransformChangedComponent(int entity);

    public void DelTransformChangedComponentIfPresent(int entity);

    public void MarkDirtyTransformChangedComponent(int entity);

    public ref ColliderComponent GetColliderComponent(int entity);

    public ref ColliderComponent GetOrAddColliderComponent(int entity);

    public bool HasColliderComponent(int entity);

    public ref ColliderComponent AddColliderComponent(int entity);

    public bool HasColliderComponent(int packedEntity, out ColliderComponent result);

    public void DelColliderComponent(int entity);

    public void DelColliderComponentIfPresent(int entity);

    public void MarkDirtyColliderComponent(int entity);

    public ref IterationsComponent GetIterationsComponent(int entity);

    public ref IterationsComponent GetOrAddIterationsComponent(int entity);

    public bool HasIterationsComponent(int entity);

    public ref IterationsComponent AddIterationsComponent(int entity);

    public bool HasIterationsComponent(int packedEntity, out IterationsComponent result);

    public void DelIterationsComponent(int entity);

    public void DelIterationsComponentIfPresent(int entity);

    public void MarkDirtyIterationsComponent(int entity);

    public ref EntityDefinitionComponent GetEntityDefinitionComponent(int entity);

    public ref EntityDefinitionComponent GetOrAddEntityDefinitionComponent(int entity);

    public bool HasEntityDefinitionComponent(int entity);

    public ref EntityDefinitionComponent AddEntityDefinitionComponent(int entity);

    public bool HasEntityDefinitionComponent(int packedEntity, out EntityDefinitionComponent result);

    public void DelEntityDefinitionComponent(int entity);

    public void DelEntityDefinitionComponentIfPresent(int entity);

    public void MarkDirtyEntityDefinitionComponent(int entity);

    public ref PathComponent GetPathComponent(int entity);

    public ref PathComponent GetOrAddPathComponent(int entity);

    public bool HasPathComponent(int entity);

    public ref PathComponent AddPathComponent(int entity);

    public bool HasPathComponent(int packedEntity, out PathComponent result);

    public void DelPathComponent(int entity);

    public void DelPathComponentIfPresent(int entity);

    public void MarkDirtyPathComponent(int entity);

    public ref PathfinderComponent GetPathfinderComponent(int entity);

    public ref PathfinderComponent GetOrAddPathfinderComponent(int entity);

    public bool HasPathfinderComponent(int entity);

    public ref PathfinderComponent AddPathfinderComponent(int entity);

    public bool HasPathfinderComponent(int packedEntity, out PathfinderComponent result);

    public void DelPathfinderComponent(int entity);

    public void DelPathfinderComponentIfPresent(int entity);

    public void MarkDirtyPathfinderComponent(int entity);

    public ref RequestPathComponent GetRequestPathComponent(int entity);

    public ref RequestPathComponent GetOrAddRequestPathComponent(int entity);

    public bool HasRequestPathComponent(int entity);

    public ref RequestPathComponent AddRequestPathComponent(int entity);

    public bool HasRequestPathComponent(int packedEntity, out RequestPathComponent result);

    public void DelRequestPathComponent(int entity);

    public void DelRequestPathComponentIfPresent(int entity);

    public void MarkDirtyRequestPathComponent(int entity);

    public ref OnPathReadyComponent GetOnPathReadyComponent(int entity);

    public ref OnPathReadyComponent GetOrAddOnPathReadyComponent(int entity);

    public bool HasOnPathReadyComponent(int entity);

    public ref OnPathReadyComponent AddOnPathReadyComponent(int entity);

    public bool HasOnPathReadyComponent(int packedEntity, out OnPathReadyComponent result);

    public void DelOnPathReadyComponent(int entity);

    public void DelOnPathReadyComponentIfPresent(int entity);

    public void MarkDirtyOnPathReadyComponent(int entity);

    public ref CoarseGridComponent GetCoarseGridComponent(int entity);

    public ref CoarseGridComponent GetOrAddCoarseGridComponent(int entity);

    public bool HasCoarseGridComponent(int entity);

    public ref CoarseGridComponent AddCoarseGridComponent(int entity);

    public bool HasCoarseGridComponent(int packedEntity, out CoarseGridComponent result);

    public void DelCoarseGridComponent(int entity);

    public void DelCoarseGridComponentIfPresent(int entity);

    public void MarkDirtyCoarseGridComponent(int entity);

    public ref StopPathfinderComponent GetStopPathfinderComponent(int entity);

    public ref StopPathfinderComponent GetOrAddStopPathfinderComponent(int entity);

    public bool HasStopPathfinderComponent(int entity);

    public ref StopPathfinderComponent AddStopPathfinderComponent(int entity);

    public bool HasStopPathfinderComponent(int packedEntity, out StopPathfinderComponent result);

    public void DelStopPathfinderComponent(int entity);

    public void DelStopPathfinderComponentIfPresent(int entity);

    public void MarkDirtyStopPathfinderComponent(int entity);

    public ref PatrolComponent GetPatrolComponent(int entity);

    public ref PatrolComponent GetOrAddPatrolComponent(int entity);

    public bool HasPatrolComponent(int entity);

    public ref PatrolComponent AddPatrolComponent(int entity);

    public bool HasPatrolComponent(int packedEntity, out PatrolComponent result);

    public void DelPatrolComponent(int entity);

    public void DelPatrolComponentIfPresent(int entity);

    public void MarkDirtyPatrolComponent(int entity);

    public ref EntityInfoComponent GetEntityInfoComponent(int entity);

    public ref EntityInfoComponent GetOrAddEntityInfoComponent(int entity);

    public bool HasEntityInfoComponent(int entity);

    public ref EntityInfoComponent AddEntityInfoComponent(int entity);

    public bool HasEntityInfoComponent(int packedEntity, out EntityInfoComponent result);

    public void DelEntityInfoComponent(int entity);

    public void DelEntityInfoComponentIfPresent(int entity);

    public void MarkDirtyEntityInfoComponent(int entity);

    public ref AudioAmbientComponent GetAudioAmbientComponent(int entity);

    public ref AudioAmbientComponent GetOrAddAudioAmbientComponent(int entity);

    public bool HasAudioAmbientComponent(int entity);

    public ref AudioAmbientComponent AddAudioAmbientComponent(int entity);

    public bool HasAudioAmbientComponent(int packedEntity, out AudioAmbientComponent result);

    public void DelAudioAmbientComponent(int entity);

    public void DelAudioAmbientComponentIfPresent(int entity);

    public void MarkDirtyAudioAmbientComponent(int entity);

    public ref AudioOnClickComponent GetAudioOnClickComponent(int entity);

    public ref AudioOnClickComponent GetOrAddAudioOnClickComponent(int entity);

    public bool HasAudioOnClickComponent(int entity);

    public ref AudioOnClickComponent AddAudioOnClickComponent(int entity);

    public bool HasAudioOnClickComponent(int packedEntity, out AudioOnClickComponent result);

    public void DelAudioOnClickComponent(int entity);

    public void DelAudioOnClickComponentIfPresent(int entity);

    public void MarkDirtyAudioOnClickComponent(int entity);

    public ref ChildrenComponent GetChildrenComponent(int entity);

    public ref ChildrenComponent GetOrAddChildrenComponent(int entity);

    public bool HasChildrenComponent(int entity);

    public ref ChildrenComponent AddChildrenComponent(int entity);

    public bool HasChildrenComponent(int packedEntity, out ChildrenComponent result);

    public void DelChildrenComponent(int entity);

    public void DelChildrenComponentIfPresent(int entity);

    public void MarkDirtyChildrenComponent(int entity);

    public ref ChangeGroundTypeComponent GetChangeGroundTypeComponent(int entity);

    public ref ChangeGroundTypeComponent GetOrAddChangeGroundTypeComponent(int entity);

    public bool HasChangeGroundTypeComponent(int entity);

    public ref ChangeGroundTypeComponent AddChangeGroundTypeComponent(int entity);

    public bool HasChangeGroundTypeComponent(int packedEntity, out ChangeGroundTypeComponent result);

    public void DelChangeGroundTypeComponent(int entity);

    public void DelChangeGroundTypeComponentIfPresent(int entity);

    public void MarkDirtyChangeGroundTypeComponent(int entity);

    public ref HighlightingComponent GetHighlightingComponent(int entity);

    public ref HighlightingComponent GetOrAddHighlightingComponent(int entity);

    public bool HasHighlightingComponent(int entity);

    public ref HighlightingComponent AddHighlightingComponent(int entity);

    public bool HasHighlightingComponent(int packedEntity, out HighlightingComponent result);

    public void DelHighlightingComponent(int entity);

    public void DelHighlightingComponentIfPresent(int entity);

    public void MarkDirtyHighlightingComponent(int entity);

    public ref ChangedComponent GetChangedComponent(int entity);

    public ref ChangedComponent GetOrAddChangedComponent(int entity);

    public bool HasChangedComponent(int entity);

    public ref ChangedComponent AddChangedComponent(int entity);

    public bool HasChangedComponent(int packedEntity, out ChangedComponent result);

    public void DelChangedComponent(int entity);

    public void DelChangedComponentIfPresent(int entity);

    public void MarkDirtyChangedComponent(int entity);

    public ref LockedEntityComponent GetLockedEntityComponent(int entity);

    public ref LockedEntityComponent GetOrAddLockedEntityComponent(int entity);

    public bool HasLockedEntityComponent(int entity);

    public ref LockedEntityComponent AddLockedEntityComponent(int entity);

    public bool HasLockedEntityComponent(int packedEntity, out LockedEntityComponent result);

    public void DelLockedEntityComponent(int entity);

    public void DelLockedEntityComponentIfPresent(int entity);

    public void MarkDirtyLockedEntityComponent(int entity);

    public ref ChangeAnimationComponent GetChangeAnimationComponent(int entity);

    public ref ChangeAnimationComponent GetOrAddChangeAnimationComponent(int entity);

    public bool HasChangeAnimationComponent(int entity);

    public ref ChangeAnimationComponent AddChangeAnimationComponent(int entity);

    public bool HasChangeAnimationComponent(int packedEntity, out ChangeAnimationComponent result);

    public void DelChangeAnimationComponent(int entity);

    public void DelChangeAnimationComponentIfPresent(int entity);

    public void MarkDirtyChangeAnimationComponent(int entity);

    public ref AnimationPathfinderComponent GetAnimationPathfinderComponent(int entity);

    public ref AnimationPathfinderComponent GetOrAddAnimationPathfinderComponent(int entity);

    public bool HasAnimationPathfinderComponent(int entity);

    public ref AnimationPathfinderComponent AddAnimationPathfinderComponent(int entity);

    public bool HasAnimationPathfinderComponent(int packedEntity, out AnimationPathfinderComponent result);

    public void DelAnimationPathfinderComponent(int entity);

    public void DelAnimationPathfinderComponentIfPresent(int entity);

    public void MarkDirtyAnimationPathfinderComponent(int entity);

    public ref UnitRelevantComponent GetUnitRelevantComponent(int entity);

    public ref UnitRelevantComponent GetOrAddUnitRelevantComponent(int entity);

    public bool HasUnitRelevantComponent(int entity);

    public ref UnitRelevantComponent AddUnitRelevantComponent(int entity);

    public bool HasUnitRelevantComponent(int packedEntity, out UnitRelevantComponent result);

    public void DelUnitRelevantComponent(int entity);

    public void DelUnitRelevantComponentIfPresent(int entity);

    public void MarkDirtyUnitRelevantComponent(int entity);

    public ref ParentComponent GetParentComponent(int entity);

    public ref ParentComponent GetOrAddParentComponent(int entity);

    public bool HasParentComponent(int entity);

    public ref ParentComponent AddParentComponent(int entity);

    public bool HasParentComponent(int packedEntity, out ParentComponent result);

    public void DelParentComponent(int entity);

    public void DelParentComponentIfPresent(int entity);

    public void MarkDirtyParentComponent(int entity);

    public ref NavGraphCutComponent GetNavGraphCutComponent(int entity);

    public ref NavGraphCutComponent GetOrAddNavGraphCutComponent(int entity);

    public bool HasNavGraphCutComponent(int entity);

    public ref NavGraphCutComponent AddNavGraphCutComponent(int entity);

    public bool HasNavGraphCutComponent(int packedEntity, out NavGraphCutComponent result);

    public void DelNavGraphCutComponent(int entity);

    public void DelNavGraphCutComponentIfPresent(int entity);

    public void MarkDirtyNavGraphCutComponent(int entity);

    public ref LightsComponent GetLightsComponent(int entity);

    public ref LightsComponent GetOrAddLightsComponent(int entity);

    public bool HasLightsComponent(int entity);

    public ref LightsComponent AddLightsComponent(int entity);

    public bool HasLightsComponent(int packedEntity, out LightsComponent result);

    public void DelLightsComponent(int entity);

    public void DelLightsComponentIfPresent(int entity);

    public void MarkDirtyLightsComponent(int entity);

    public ref AudioVehicleComponent GetAudioVehicleComponent(int entity);

    public ref AudioVehicleComponent GetOrAddAudioVehicleComponent(int entity);

    public bool HasAudioVehicleComponent(int entity);

    public ref AudioVehicleComponent AddAudioVehicleComponent(int entity);

    public bool HasAudioVehicleComponent(int packedEntity, out AudioVehicleComponent result);

    public void DelAudioVehicleComponent(int entity);

    public void DelAudioVehicleComponentIfPresent(int entity);

    public void MarkDirtyAudioVehicleComponent(int entity);

    public ref EffectComponent GetEffectComponent(int entity);

    public ref EffectComponent GetOrAddEffectComponent(int entity);

    public bool HasEffectComponent(int entity);

    public ref EffectComponent AddEffectComponent(int entity);

    public bool HasEffectComponent(int packedEntity, out EffectComponent result);

    public void DelEffectComponent(int entity);

    public void DelEffectComponentIfPresent(int entity);

    public void MarkDirtyEffectComponent(int entity);

    public ref TimeoutComponent GetTimeoutComponent(int entity);

    public ref TimeoutComponent GetOrAddTimeoutComponent(int entity);

    public bool HasTimeoutComponent(int entity);

    public ref TimeoutComponent AddTimeoutComponent(int entity);

    public bool HasTimeoutComponent(int packedEntity, out TimeoutComponent result);

    public void DelTimeoutComponent(int entity);

    public void DelTimeoutComponentIfPresent(int entity);

    public void MarkDirtyTimeoutComponent(int entity);


    /// <summary>
    /// Tags are ulong values, the same type as the mask GetTagMask returns, so one 64-bit mask can
    /// hold at most 64 distinct single-bit tags. The two- and three-argument overloads add several
    /// tags in one call.
    /// </summary>
    public void AddTag(int packedEntity, ulong tag1);

    public void AddTag(int packedEntity, ulong tag1, ulong tag2);

    public void AddTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3);

    /// <summary>
    /// Returns the entity's whole mask. Together with SetTagMask it allows a read-modify-write of
    /// several bits at once, for example SetTagMask(e, GetTagMask(e) &amp; ~mask).
    /// </summary>
    public ulong GetTagMask(int packedEntity);

    public void SetTagMask(int packedEntity, ulong setMask);

    /// <summary>
    /// Mirrors the AddTag overloads, taking one, two or three tags.
    /// </summary>
    public void RemoveTag(int packedEntity, ulong tag1);

    public void RemoveTag(int packedEntity, ulong tag1, ulong tag2);

    public void RemoveTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3);

    /// <summary>
    /// HasTagAll and HasTagSome take one combined bitmask rather than separate tags, so callers OR
    /// their tags together first. The names distinguish requiring every bit from requiring at least
    /// one. For example, with an entity mask of 0b0101 and a bitmask of 0b0011, only the Some form
    /// would match.
    /// </summary>
    public bool HasTagAll(int packedEntity, ulong bitmask);

    public bool HasTagSome(int packedEntity, ulong bitmask);

    /// <summary>
    /// Returns the library's EcsWorld.EntityData by ref rather than as a copy, which gives callers
    /// direct access to the per-entity record alongside the typed members above.
    /// </summary>
    public ref EcsWorld.EntityData GetEntityData(int packedEntity);

    /// <summary>
    /// Takes the packedEntity form, like the tag members and the out overloads of Has.
    /// </summary>
    public bool IsEntityValid(int packedEntity);
}

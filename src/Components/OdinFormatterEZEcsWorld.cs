/*
 * Converts an EZEcsWorld to and from an Odin serializer stream. Write emits a fixed header of
 * counts, name, indices and world info, then a type tag plus pool data for each of 70 component
 * pools, a Separator type tag, an int separator, and last a copy of the entity data with the bits
 * of ten unsaved pools cleared. Read walks the same sequence, sends each tag to the matching pool,
 * grows every pool's sparse array to the largest size read, checks the separator and assigns the
 * entities. Both rely on the serializers cached by the static constructor and on reading values in
 * exactly the order they were written.
 */
using System;
using System.Collections.Generic;
using Components;
using Framework;
using JetBrains.Annotations;
using Leopotam.EcsLite;
using OdinSerializer;

namespace Components
{
	public partial class OdinFormatterEZEcsWorld : MinimalBaseFormatter<EZEcsWorld>
	{
		/// <summary>
		/// Looks up each Odin serializer once per type and keeps it in a static field, so Read and
		/// Write reuse the same instances on every call instead of resolving them per value. Both
		/// methods assume these fields are already set, and C# runs a static constructor before the
		/// class is first used, so that holds on any call.
		/// </summary>
		static OdinFormatterEZEcsWorld()
		{
			// serInt carries every plain count, index and bitmask in the header, and also the int
			// separator that sits between the pool section and the entity array.
			serInt = Serializer.Get<int>();
			// Used only for the entity data array, which is the last value in the stream in both
			// directions.
			serEntityArray = Serializer.Get<EcsWorld.EntityData[]>();
			serIntArray = Serializer.Get<int[]>();
			// Carries the world Name; Read assigns whatever string comes back straight to
			// world.Name without any check.
			serString = Serializer.Get<string>();
			// Serializes the world info block that sits between the header integers and the first
			// pool tag.
			serWorldInfo = Serializer.Get<Data.WorldInfo>();
			// Type values act as tags: one precedes each pool block, and typeof(Separator) ends
			// the pool section. Read compares the Type values it gets back against typeof
			// expressions with ==, so a tag matches only its exact type.
			serTypeSerializer = Serializer.Get<Type>();
			// The recycled entity queue goes through the stream as one Queue<int> value, not
			// element by element.
			serQueue = Serializer.Get<Queue<int>>();
		}

		/// <summary>
		/// The base formatter takes the instance to fill from here. Read dereferences pool fields
		/// such as pTransformComponent directly and only loads data into them, so the object
		/// created here must already hold every pool that Read touches.
		/// </summary>
		protected override EZEcsWorld GetUninitializedObject()
		{
			return new EZEcsWorld();
		}

		/// <summary>
		/// Reads values in exactly the order Write produced them. A value it does not need is still
		/// read and discarded, so the reader stays positioned on the next field. The header comes
		/// first, then the tagged pool blocks up to the Separator tag, then the sparse array resize
		/// pass, and finally the separator int check and the entity array.
		/// </summary>
		protected override void Read([CanBeNull] ref EZEcsWorld world, IDataReader reader)
		{
			// Entities.Length does not need restoring because world.Entities is replaced at the
			// end by the array read from the stream, which carries its own length.
			serInt.ReadValue(reader); // read world.Entities.Length --> ignore
			// _entitiesCount is taken from the stream, so after loading it holds the saved world's
			// count, whatever the fresh instance started with.
			world._entitiesCount = serInt.ReadValue(reader);
			serInt.ReadValue(reader); // EZEcsWorld._poolsCount = _components in EcsPools --> just 5 usefull coz readonly --> ignore
			serInt.ReadValue(reader); // Dont need _RecycledEntitiesCount
			// Assigns the deserialized queue object itself to _recycledEntities, replacing the
			// queue the fresh instance held.
			world._recycledEntities = serQueue.ReadValue(reader);
			world.Name = serString.ReadValue(reader);
			serInt.ReadValue(reader); // EZEcsWorld._usedCount;  --> Not usefull becaust _usedCount (EZEcsWorld property) is readonly, its just EcsPools.Length with foreach check for null!
			// _worldIdx and then worldBitmask are assigned from the next two ints, in the same
			// order Write emits them.
			world._worldIdx = serInt.ReadValue(reader);
			world.worldBitmask = serInt.ReadValue(reader);

			// The world info is read into a local and passed to __SetWorldInfo; this formatter
			// does not store it in a field itself.
			var worldInfo = serWorldInfo.ReadValue(reader);
			world.__SetWorldInfo(worldInfo);

			// maxValue tracks the largest SparseArraySize among the pools actually read from the
			// stream; skipped tags never raise it. If no pool block comes before the Separator tag
			// it stays 0, and then the resize pass changes nothing, because no array length is
			// below 0.
			int maxValue = 0;
			
			// The first tag is read before the loop so the loop condition can test it; each pass
			// reads the next tag at its end. An empty pool section is just an immediate Separator
			// tag, which skips the loop body entirely.
			var serializedType = serTypeSerializer.ReadValue(reader);
			// Collects every unrecognised tag in the order it is met, duplicates included, so the
			// warning after the loop can list them all at once.
			List<Type> invalidTypes = new List<Type>();
			// Upper bound on loop passes. Write emits 70 pool tags, so a stream it produced
			// reaches the Separator tag well inside 138 passes. A stream with more tags, or one in
			// which the Separator tag is never found, stops after 138 passes.
			int maxRuns = 138;
			// The loop has two exits: the Separator tag, after which the resize and entity steps
			// run, and the pass budget, which returns from Read.
			while (serializedType != typeof(Separator))
			{
				// When the budget is used up Read returns at once. The warning, the resize pass,
				// the separator check and the entity assignment are all bypassed, and the reader
				// is left wherever the last pool block ended.
				if (maxRuns <= 0)
					return;

				// Because tags are matched by exact equality, the branches do not need to follow
				// the stream order; the order only decides how many comparisons a tag near the end
				// of the chain costs. Each branch pairs with one _Write call in Write, and a tag
				// with no branch falls to the else at the bottom.
				if (serializedType == typeof(TransformComponent))
				{
					// The data is loaded into the pool object the world already holds. Nothing is
					// returned or assigned here, so the pool field must exist before Read starts,
					// and the branch must use the same component type as the tag it matched.
					OdinFormatterEcsPool<TransformComponent>._Read(world.pTransformComponent, reader);
                    // SparseArraySize is sampled right after each pool is read. Example: if the
                    // transform pool reports 256 and a later pool reports 512, maxValue ends at
                    // 512, and the transform pool's array is grown from 256 to 512 in the resize
                    // pass.
                    maxValue = Math.Max(maxValue, world.pTransformComponent.SparseArraySize());
				}
                else if (serializedType == typeof(TimerComponent))
                {
                    // TimerComponent is the second tag Write emits, so in a stream from this
                    // formatter it normally arrives right after TransformComponent, though any
                    // order is accepted.
                    OdinFormatterEcsPool<TimerComponent>._Read(world.pTimerComponent, reader);
                    maxValue = Math.Max(maxValue, world.pTimerComponent.SparseArraySize());
                }
                else if (serializedType == typeof(VisualsComponent))
                {
                    OdinFormatterEcsPool<VisualsComponent>._Read(world.pVisualsComponent, reader);
                    maxValue = Math.Max(maxValue, world.pVisualsComponent.SparseArraySize());
                }
                else if (serializedType == typeof(EntityGroupComponent))
                {
                    OdinFormatterEcsPool<EntityGroupComponent>._Read(world.pEntityGroupComponent, reader);
                    maxValue = Math.Max(maxValue, world.pEntityGroupComponent.SparseArraySize());
                }
                else if (serializedType == typeof(TimerSetFlagAfterFinishComponent))
                {
                    OdinFormatterEcsPool<TimerSetFlagAfterFinishComponent>._Read(world.pTimerSetFlagAfterFinishComponent, reader);
                    maxValue = Math.Max(maxValue, world.pTimerSetFlagAfterFinishComponent.SparseArraySize());
                }
                else if (serializedType == typeof(DeBuffComponent))
                {
                    OdinFormatterEcsPool<DeBuffComponent>._Read(world.pDeBuffComponent, reader);
                    maxValue = Math.Max(maxValue, world.pDeBuffComponent.SparseArraySize());
                }
                else if (serializedType == typeof(TransformChangedComponent))
                {
                    OdinFormatterEcsPool<TransformChangedComponent>._Read(world.pTransformChangedComponent, reader);
                    maxValue = Math.Max(maxValue, world.pTransformChangedComponent.SparseArraySize());
                }
                else if (serializedType == typeof(IterationsComponent))
                {
                    OdinFormatterEcsPool<IterationsComponent>._Read(world.pIterationsComponent, reader);
                    maxValue = Math.Max(maxValue, world.pIterationsComponent.SparseArraySize());
                }
                else if (serializedType == typeof(EntityDefinitionComponent))
                {
                    OdinFormatterEcsPool<EntityDefinitionComponent>._Read(world.pEntityDefinitionComponent, reader);
                    maxValue = Math.Max(maxValue, world.pEntityDefinitionComponent.SparseArraySize());
                }
                else if (serializedType == typeof(PathComponent))
                {
                    OdinFormatterEcsPool<PathComponent>._Read(world.pPathComponent, reader);
                    maxValue = Math.Max(maxValue, world.pPathComponent.SparseArraySize());
                }
                else if (serializedType == typeof(PathfinderComponent))
                {
                    OdinFormatterEcsPool<PathfinderComponent>._Read(world.pPathfinderComponent, reader);
                    maxValue = Math.Max(maxValue, world.pPathfinderComponent.SparseArraySize());
                }
                else if (serializedType == typeof(RequestPathComponent))
                {
                    OdinFormatterEcsPool<RequestPathComponent>._Read(world.pRequestPathComponent, reader);
                    maxValue = Math.Max(maxValue, world.pRequestPathComponent.SparseArraySize());
                }
                else if (serializedType == typeof(OnPathReadyComponent))
                {
                    OdinFormatterEcsPool<OnPathReadyComponent>._Read(world.pOnPathReadyComponent, reader);
                    maxValue = Math.Max(maxValue, world.pOnPathReadyComponent.SparseArraySize());
                }
                else if (serializedType == typeof(CoarseGridComponent))
                {
                    OdinFormatterEcsPool<CoarseGridComponent>._Read(world.pCoarseGridComponent, reader);
                    maxValue = Math.Max(maxValue, world.pCoarseGridComponent.SparseArraySize());
                }
                else if (serializedType == typeof(StopPathfinderComponent))
                {
                    OdinFormatterEcsPool<StopPathfinderComponent>._Read(world.pStopPathfinderComponent, reader);
                    maxValue = Math.Max(maxValue, world.pStopPathfinderComponent.SparseArraySize());
                }
                else if (serializedType == typeof(PatrolComponent))
                {
                    OdinFormatterEcsPool<PatrolComponent>._Read(world.pPatrolComponent, reader);
                    maxValue = Math.Max(maxValue, world.pPatrolComponent.SparseArraySize());
                }
                else if (serializedType == typeof(EntityInfoComponent))
                {
                    OdinFormatterEcsPool<EntityInfoComponent>._Read(world.pEntityInfoComponent, reader);
                    maxValue = Math.Max(maxValue, world.pEntityInfoComponent.SparseArraySize());
                }
                else if (serializedType == typeof(AudioOnClickComponent))
                {
                    // AudioOnClickComponent is saved and restored here. The ambient and vehicle
                    // audio pools have no branch at all; Read only resizes them, and Write clears
                    // their bits from the saved entity data.
                    OdinFormatterEcsPool<AudioOnClickComponent>._Read(world.pAudioOnClickComponent, reader);
                    maxValue = Math.Max(maxValue, world.pAudioOnClickComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ChildrenComponent))
                {
                    OdinFormatterEcsPool<ChildrenComponent>._Read(world.pChildrenComponent, reader);
                    maxValue = Math.Max(maxValue, world.pChildrenComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ChangedComponent))
                {
                    OdinFormatterEcsPool<ChangedComponent>._Read(world.pChangedComponent, reader);
                    maxValue = Math.Max(maxValue, world.pChangedComponent.SparseArraySize());
                }
                else if (serializedType == typeof(LockedEntityComponent))
                {
                    OdinFormatterEcsPool<LockedEntityComponent>._Read(world.pLockedEntityComponent, reader);
                    maxValue = Math.Max(maxValue, world.pLockedEntityComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ChangeAnimationComponent))
                {
                    OdinFormatterEcsPool<ChangeAnimationComponent>._Read(world.pChangeAnimationComponent, reader);
                    maxValue = Math.Max(maxValue, world.pChangeAnimationComponent.SparseArraySize());
                }
                else if (serializedType == typeof(UnitRelevantComponent))
                {
                    OdinFormatterEcsPool<UnitRelevantComponent>._Read(world.pUnitRelevantComponent, reader);
                    maxValue = Math.Max(maxValue, world.pUnitRelevantComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ParentComponent))
                {
                    OdinFormatterEcsPool<ParentComponent>._Read(world.pParentComponent, reader);
                    maxValue = Math.Max(maxValue, world.pParentComponent.SparseArraySize());
                }
                else if (serializedType == typeof(NavGraphCutComponent))
                {
                    OdinFormatterEcsPool<NavGraphCutComponent>._Read(world.pNavGraphCutComponent, reader);
                    maxValue = Math.Max(maxValue, world.pNavGraphCutComponent.SparseArraySize());
                }
                else if (serializedType == typeof(LightsComponent))
                {
                    OdinFormatterEcsPool<LightsComponent>._Read(world.pLightsComponent, reader);
                    maxValue = Math.Max(maxValue, world.pLightsComponent.SparseArraySize());
                }
                else if (serializedType == typeof(EffectComponent))
                {
                    OdinFormatterEcsPool<EffectComponent>._Read(world.pEffectComponent, reader);
                    maxValue = Math.Max(maxValue, world.pEffectComponent.SparseArraySize());
                }
                else if (serializedType == typeof(TimeoutComponent))
                {
                    OdinFormatterEcsPool<TimeoutComponent>._Read(world.pTimeoutComponent, reader);
                    maxValue = Math.Max(maxValue, world.pTimeoutComponent.SparseArraySize());
                }
                else if (serializedType == typeof(CustomNameComponent))
                {
                    OdinFormatterEcsPool<CustomNameComponent>._Read(world.pCustomNameComponent, reader);
                    maxValue = Math.Max(maxValue, world.pCustomNameComponent.SparseArraySize());
                }
                else if (serializedType == typeof(BuildingProximityComponent))
                {
                    OdinFormatterEcsPool<BuildingProximityComponent>._Read(world.pBuildingProximityComponent, reader);
                    maxValue = Math.Max(maxValue, world.pBuildingProximityComponent.SparseArraySize());
                }
                else if (serializedType == typeof(FluffPathComponent))
                {
                    OdinFormatterEcsPool<FluffPathComponent>._Read(world.pFluffPathComponent, reader);
                    maxValue = Math.Max(maxValue, world.pFluffPathComponent.SparseArraySize());
                }
                else if (serializedType == typeof(AnimationBuildingComponent))
                {
                    OdinFormatterEcsPool<AnimationBuildingComponent>._Read(world.pAnimationBuildingComponent, reader);
                    maxValue = Math.Max(maxValue, world.pAnimationBuildingComponent.SparseArraySize());
                }
                else if (serializedType == typeof(BuildingInhabitantsComponent))
                {
                    OdinFormatterEcsPool<BuildingInhabitantsComponent>._Read(world.pBuildingInhabitantsComponent, reader);
                    maxValue = Math.Max(maxValue, world.pBuildingInhabitantsComponent.SparseArraySize());
                }
                else if (serializedType == typeof(FieldOfInfluenceMalusComponent))
                {
                    OdinFormatterEcsPool<FieldOfInfluenceMalusComponent>._Read(world.pFieldOfInfluenceMalusComponent, reader);
                    maxValue = Math.Max(maxValue, world.pFieldOfInfluenceMalusComponent.SparseArraySize());
                }
                else if (serializedType == typeof(BuffTriggerComponent))
                {
                    OdinFormatterEcsPool<BuffTriggerComponent>._Read(world.pBuffTriggerComponent, reader);
                    maxValue = Math.Max(maxValue, world.pBuffTriggerComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ZoneBuffComponent))
                {
                    OdinFormatterEcsPool<ZoneBuffComponent>._Read(world.pZoneBuffComponent, reader);
                    maxValue = Math.Max(maxValue, world.pZoneBuffComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ResourceCleanerComponent))
                {
                    OdinFormatterEcsPool<ResourceCleanerComponent>._Read(world.pResourceCleanerComponent, reader);
                    maxValue = Math.Max(maxValue, world.pResourceCleanerComponent.SparseArraySize());
                }
                else if (serializedType == typeof(NeedsResourceCleaningComponent))
                {
                    OdinFormatterEcsPool<NeedsResourceCleaningComponent>._Read(world.pNeedsResourceCleaningComponent, reader);
                    maxValue = Math.Max(maxValue, world.pNeedsResourceCleaningComponent.SparseArraySize());
                }
                else if (serializedType == typeof(CellProductionComponent))
                {
                    OdinFormatterEcsPool<CellProductionComponent>._Read(world.pCellProductionComponent, reader);
                    maxValue = Math.Max(maxValue, world.pCellProductionComponent.SparseArraySize());
                }
                else if (serializedType == typeof(BuildingUpgradeComponent))
                {
                    OdinFormatterEcsPool<BuildingUpgradeComponent>._Read(world.pBuildingUpgradeComponent, reader);
                    maxValue = Math.Max(maxValue, world.pBuildingUpgradeComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ManualProductionComponent))
                {
                    OdinFormatterEcsPool<ManualProductionComponent>._Read(world.pManualProductionComponent, reader);
                    maxValue = Math.Max(maxValue, world.pManualProductionComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ProductionQueueComponent))
                {
                    OdinFormatterEcsPool<ProductionQueueComponent>._Read(world.pProductionQueueComponent, reader);
                    maxValue = Math.Max(maxValue, world.pProductionQueueComponent.SparseArraySize());
                }
                else if (serializedType == typeof(CharacterComponent))
                {
                    OdinFormatterEcsPool<CharacterComponent>._Read(world.pCharacterComponent, reader);
                    maxValue = Math.Max(maxValue, world.pCharacterComponent.SparseArraySize());
                }
                else if (serializedType == typeof(BuildingWarningComponent))
                {
                    OdinFormatterEcsPool<BuildingWarningComponent>._Read(world.pBuildingWarningComponent, reader);
                    maxValue = Math.Max(maxValue, world.pBuildingWarningComponent.SparseArraySize());
                }
                else if (serializedType == typeof(GroundRequirmentComponent))
                {
                    OdinFormatterEcsPool<GroundRequirmentComponent>._Read(world.pGroundRequirmentComponent, reader);
                    maxValue = Math.Max(maxValue, world.pGroundRequirmentComponent.SparseArraySize());
                }
                else if (serializedType == typeof(EntityOccupiedByComponent))
                {
                    OdinFormatterEcsPool<EntityOccupiedByComponent>._Read(world.pEntityOccupiedByComponent, reader);
                    maxValue = Math.Max(maxValue, world.pEntityOccupiedByComponent.SparseArraySize());
                }
                else if (serializedType == typeof(EntityOccupationComponent))
                {
                    OdinFormatterEcsPool<EntityOccupationComponent>._Read(world.pEntityOccupationComponent, reader);
                    maxValue = Math.Max(maxValue, world.pEntityOccupationComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ResourceSlotComponent))
                {
                    OdinFormatterEcsPool<ResourceSlotComponent>._Read(world.pResourceSlotComponent, reader);
                    maxValue = Math.Max(maxValue, world.pResourceSlotComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ResourceSlotRequirementComponent))
                {
                    OdinFormatterEcsPool<ResourceSlotRequirementComponent>._Read(world.pResourceSlotRequirementComponent, reader);
                    maxValue = Math.Max(maxValue, world.pResourceSlotRequirementComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ZoneSpecializationComponent))
                {
                    OdinFormatterEcsPool<ZoneSpecializationComponent>._Read(world.pZoneSpecializationComponent, reader);
                    maxValue = Math.Max(maxValue, world.pZoneSpecializationComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ZoneStateInfluenceComponent))
                {
                    OdinFormatterEcsPool<ZoneStateInfluenceComponent>._Read(world.pZoneStateInfluenceComponent, reader);
                    maxValue = Math.Max(maxValue, world.pZoneStateInfluenceComponent.SparseArraySize());
                }
                else if (serializedType == typeof(RoadConnectionToTownCenterComponent))
                {
                    OdinFormatterEcsPool<RoadConnectionToTownCenterComponent>._Read(world.pRoadConnectionToTownCenterComponent, reader);
                    maxValue = Math.Max(maxValue, world.pRoadConnectionToTownCenterComponent.SparseArraySize());
                }
                else if (serializedType == typeof(GridSizeComponent))
                {
                    OdinFormatterEcsPool<GridSizeComponent>._Read(world.pGridSizeComponent, reader);
                    maxValue = Math.Max(maxValue, world.pGridSizeComponent.SparseArraySize());
                }
                else if (serializedType == typeof(BoneAttachmentComponent))
                {
                    OdinFormatterEcsPool<BoneAttachmentComponent>._Read(world.pBoneAttachmentComponent, reader);
                    maxValue = Math.Max(maxValue, world.pBoneAttachmentComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ProcessingFluffComponent))
                {
                    OdinFormatterEcsPool<ProcessingFluffComponent>._Read(world.pProcessingFluffComponent, reader);
                    maxValue = Math.Max(maxValue, world.pProcessingFluffComponent.SparseArraySize());
                }
                else if (serializedType == typeof(CancelFluffComponent))
                {
                    OdinFormatterEcsPool<CancelFluffComponent>._Read(world.pCancelFluffComponent, reader);
                    maxValue = Math.Max(maxValue, world.pCancelFluffComponent.SparseArraySize());
                }
                else if (serializedType == typeof(FluffRequestComponent))
                {
                    OdinFormatterEcsPool<FluffRequestComponent>._Read(world.pFluffRequestComponent, reader);
                    maxValue = Math.Max(maxValue, world.pFluffRequestComponent.SparseArraySize());
                }
                else if (serializedType == typeof(StorageComponent))
                {
                    OdinFormatterEcsPool<StorageComponent>._Read(world.pStorageComponent, reader);
                    maxValue = Math.Max(maxValue, world.pStorageComponent.SparseArraySize());
                }
                else if (serializedType == typeof(TargetComponent))
                {
                    OdinFormatterEcsPool<TargetComponent>._Read(world.pTargetComponent, reader);
                    maxValue = Math.Max(maxValue, world.pTargetComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ConsumeEntityComponent))
                {
                    OdinFormatterEcsPool<ConsumeEntityComponent>._Read(world.pConsumeEntityComponent, reader);
                    maxValue = Math.Max(maxValue, world.pConsumeEntityComponent.SparseArraySize());
                }
                else if (serializedType == typeof(FieldOfInfluenceComponent))
                {
                    OdinFormatterEcsPool<FieldOfInfluenceComponent>._Read(world.pFieldOfInfluenceComponent, reader);
                    maxValue = Math.Max(maxValue, world.pFieldOfInfluenceComponent.SparseArraySize());
                }
                else if (serializedType == typeof(SpawnEntityComponent))
                {
                    OdinFormatterEcsPool<SpawnEntityComponent>._Read(world.pSpawnEntityComponent, reader);
                    maxValue = Math.Max(maxValue, world.pSpawnEntityComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ConvertResourcesComponent))
                {
                    OdinFormatterEcsPool<ConvertResourcesComponent>._Read(world.pConvertResourcesComponent, reader);
                    maxValue = Math.Max(maxValue, world.pConvertResourcesComponent.SparseArraySize());
                }
                else if (serializedType == typeof(EntityRequirementsComponent))
                {
                    OdinFormatterEcsPool<EntityRequirementsComponent>._Read(world.pEntityRequirementsComponent, reader);
                    maxValue = Math.Max(maxValue, world.pEntityRequirementsComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ResourceRequirementsComponent))
                {
                    OdinFormatterEcsPool<ResourceRequirementsComponent>._Read(world.pResourceRequirementsComponent, reader);
                    maxValue = Math.Max(maxValue, world.pResourceRequirementsComponent.SparseArraySize());
                }
                else if (serializedType == typeof(WorkersComponent))
                {
                    OdinFormatterEcsPool<WorkersComponent>._Read(world.pWorkersComponent, reader);
                    maxValue = Math.Max(maxValue, world.pWorkersComponent.SparseArraySize());
                }
                else if (serializedType == typeof(ProductionComponent))
                {
                    OdinFormatterEcsPool<ProductionComponent>._Read(world.pProductionComponent, reader);
                    maxValue = Math.Max(maxValue, world.pProductionComponent.SparseArraySize());
                }
                else if (serializedType == typeof(BuildingConstructionComponent))
                {
                    OdinFormatterEcsPool<BuildingConstructionComponent>._Read(world.pBuildingConstructionComponent, reader);
                    maxValue = Math.Max(maxValue, world.pBuildingConstructionComponent.SparseArraySize());
                }
                else if (serializedType == typeof(BuildingCostsComponent))
                {
                    OdinFormatterEcsPool<BuildingCostsComponent>._Read(world.pBuildingCostsComponent, reader);
                    maxValue = Math.Max(maxValue, world.pBuildingCostsComponent.SparseArraySize());
                }
                else if (serializedType == typeof(BuildingCategoryComponent))
                {
                    // BuildingCategoryComponent is the last tag Write emits, so in a stream from
                    // this formatter the tag read after this branch is the Separator.
                    OdinFormatterEcsPool<BuildingCategoryComponent>._Read(world.pBuildingCategoryComponent, reader);
                    maxValue = Math.Max(maxValue, world.pBuildingCategoryComponent.SparseArraySize());
                }
				else
				{
					// Unknown tags do not stop the load. They are gathered and reported once after
					// the loop, and the pool named by that tag stays as it was. Its data is skipped.
					invalidTypes.Add(serializedType);
					// _Skip advances the reader past one pool block without knowing its component
					// type, so the next tag read starts at the right position. Without it, the
					// next tag read would begin inside this block's data.
					OdinFormatterEcsPool._Skip(reader);
				}
				
				// The next tag is read at the end of each pass, so the loop exits right after the
				// Separator tag has been read, leaving the reader at the separator int.
				serializedType = serTypeSerializer.ReadValue(reader);
				// Counts down once per tag, known or unknown. The Separator tag itself never uses
				// a pass, because the loop condition stops on it first.
				maxRuns--;
			}

			// The warning is logged once, after all tags are processed, and joins the type names
			// with commas. Loading continues either way.
			if(invalidTypes.Count > 0)
				Logger.Warning($"\nDeserialzing EcsWorld[{world.GetType()}]: EcsPools for following types could not be restored:" +
				                  $"{string.Join(',', invalidTypes)}");

            // Grows each pool's sparse array to maxValue when it is shorter and never shrinks one.
            // The list covers all 80 pools: the 70 read above plus ten that are never saved.
            // Afterwards every pool's sparse array is at least as long as the longest one loaded,
            // so the same index range is valid in every pool.
            if (world.pTransformComponent._sparseItems.Length < maxValue)
            {
                // Array.Resize keeps the existing elements, fills the new tail with default
                // values, and stores the new array back into the field through the ref argument.
                Array.Resize(ref world.pTransformComponent._sparseItems, maxValue);
            }
            // pRenderComponent has no branch in the loop, so here its sparse array still has
            // whatever length the fresh instance gave it. This resize is the only change Read
            // makes to it.
            if (world.pRenderComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pRenderComponent._sparseItems, maxValue);
            }
            if (world.pDirtyComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pDirtyComponent._sparseItems, maxValue);
            }
            if (world.pDataWatchComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pDataWatchComponent._sparseItems, maxValue);
            }
            if (world.pTimerComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pTimerComponent._sparseItems, maxValue);
            }
            if (world.pVisualsComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pVisualsComponent._sparseItems, maxValue);
            }
            if (world.pEntityGroupComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pEntityGroupComponent._sparseItems, maxValue);
            }
            if (world.pTimerSetFlagAfterFinishComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pTimerSetFlagAfterFinishComponent._sparseItems, maxValue);
            }
            if (world.pDeBuffComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pDeBuffComponent._sparseItems, maxValue);
            }
            if (world.pTransformChangedComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pTransformChangedComponent._sparseItems, maxValue);
            }
            if (world.pColliderComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pColliderComponent._sparseItems, maxValue);
            }
            if (world.pIterationsComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pIterationsComponent._sparseItems, maxValue);
            }
            if (world.pEntityDefinitionComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pEntityDefinitionComponent._sparseItems, maxValue);
            }
            if (world.pPathComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pPathComponent._sparseItems, maxValue);
            }
            if (world.pPathfinderComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pPathfinderComponent._sparseItems, maxValue);
            }
            if (world.pRequestPathComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pRequestPathComponent._sparseItems, maxValue);
            }
            if (world.pOnPathReadyComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pOnPathReadyComponent._sparseItems, maxValue);
            }
            if (world.pCoarseGridComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pCoarseGridComponent._sparseItems, maxValue);
            }
            if (world.pStopPathfinderComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pStopPathfinderComponent._sparseItems, maxValue);
            }
            if (world.pPatrolComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pPatrolComponent._sparseItems, maxValue);
            }
            if (world.pEntityInfoComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pEntityInfoComponent._sparseItems, maxValue);
            }
            // AudioAmbientComponent sits between two saved pools in this list. The order of these
            // checks does not matter, because each one compares a single array against maxValue.
            if (world.pAudioAmbientComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pAudioAmbientComponent._sparseItems, maxValue);
            }
            if (world.pAudioOnClickComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pAudioOnClickComponent._sparseItems, maxValue);
            }
            if (world.pChildrenComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pChildrenComponent._sparseItems, maxValue);
            }
            if (world.pChangeGroundTypeComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pChangeGroundTypeComponent._sparseItems, maxValue);
            }
            if (world.pHighlightingComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pHighlightingComponent._sparseItems, maxValue);
            }
            if (world.pChangedComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pChangedComponent._sparseItems, maxValue);
            }
            if (world.pLockedEntityComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pLockedEntityComponent._sparseItems, maxValue);
            }
            if (world.pChangeAnimationComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pChangeAnimationComponent._sparseItems, maxValue);
            }
            if (world.pAnimationPathfinderComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pAnimationPathfinderComponent._sparseItems, maxValue);
            }
            if (world.pUnitRelevantComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pUnitRelevantComponent._sparseItems, maxValue);
            }
            if (world.pParentComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pParentComponent._sparseItems, maxValue);
            }
            if (world.pNavGraphCutComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pNavGraphCutComponent._sparseItems, maxValue);
            }
            if (world.pLightsComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pLightsComponent._sparseItems, maxValue);
            }
            if (world.pAudioVehicleComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pAudioVehicleComponent._sparseItems, maxValue);
            }
            if (world.pEffectComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pEffectComponent._sparseItems, maxValue);
            }
            if (world.pTimeoutComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pTimeoutComponent._sparseItems, maxValue);
            }
            if (world.pCustomNameComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pCustomNameComponent._sparseItems, maxValue);
            }
            // TownCenterComponent is the last of the ten unsaved pools in this list; every check
            // after it concerns a pool restored in the loop.
            if (world.pTownCenterComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pTownCenterComponent._sparseItems, maxValue);
            }
            if (world.pBuildingProximityComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pBuildingProximityComponent._sparseItems, maxValue);
            }
            if (world.pFluffPathComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pFluffPathComponent._sparseItems, maxValue);
            }
            if (world.pAnimationBuildingComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pAnimationBuildingComponent._sparseItems, maxValue);
            }
            if (world.pBuildingInhabitantsComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pBuildingInhabitantsComponent._sparseItems, maxValue);
            }
            if (world.pFieldOfInfluenceMalusComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pFieldOfInfluenceMalusComponent._sparseItems, maxValue);
            }
            if (world.pBuffTriggerComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pBuffTriggerComponent._sparseItems, maxValue);
            }
            if (world.pZoneBuffComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pZoneBuffComponent._sparseItems, maxValue);
            }
            if (world.pResourceCleanerComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pResourceCleanerComponent._sparseItems, maxValue);
            }
            if (world.pNeedsResourceCleaningComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pNeedsResourceCleaningComponent._sparseItems, maxValue);
            }
            if (world.pCellProductionComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pCellProductionComponent._sparseItems, maxValue);
            }
            if (world.pBuildingUpgradeComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pBuildingUpgradeComponent._sparseItems, maxValue);
            }
            if (world.pManualProductionComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pManualProductionComponent._sparseItems, maxValue);
            }
            if (world.pProductionQueueComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pProductionQueueComponent._sparseItems, maxValue);
            }
            if (world.pCharacterComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pCharacterComponent._sparseItems, maxValue);
            }
            if (world.pBuildingWarningComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pBuildingWarningComponent._sparseItems, maxValue);
            }
            if (world.pGroundRequirmentComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pGroundRequirmentComponent._sparseItems, maxValue);
            }
            if (world.pEntityOccupiedByComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pEntityOccupiedByComponent._sparseItems, maxValue);
            }
            if (world.pEntityOccupationComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pEntityOccupationComponent._sparseItems, maxValue);
            }
            if (world.pResourceSlotComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pResourceSlotComponent._sparseItems, maxValue);
            }
            if (world.pResourceSlotRequirementComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pResourceSlotRequirementComponent._sparseItems, maxValue);
            }
            if (world.pZoneSpecializationComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pZoneSpecializationComponent._sparseItems, maxValue);
            }
            if (world.pZoneStateInfluenceComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pZoneStateInfluenceComponent._sparseItems, maxValue);
            }
            if (world.pRoadConnectionToTownCenterComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pRoadConnectionToTownCenterComponent._sparseItems, maxValue);
            }
            if (world.pGridSizeComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pGridSizeComponent._sparseItems, maxValue);
            }
            if (world.pBoneAttachmentComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pBoneAttachmentComponent._sparseItems, maxValue);
            }
            if (world.pProcessingFluffComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pProcessingFluffComponent._sparseItems, maxValue);
            }
            if (world.pCancelFluffComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pCancelFluffComponent._sparseItems, maxValue);
            }
            if (world.pFluffRequestComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pFluffRequestComponent._sparseItems, maxValue);
            }
            if (world.pStorageComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pStorageComponent._sparseItems, maxValue);
            }
            if (world.pTargetComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pTargetComponent._sparseItems, maxValue);
            }
            if (world.pConsumeEntityComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pConsumeEntityComponent._sparseItems, maxValue);
            }
            if (world.pFieldOfInfluenceComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pFieldOfInfluenceComponent._sparseItems, maxValue);
            }
            if (world.pSpawnEntityComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pSpawnEntityComponent._sparseItems, maxValue);
            }
            if (world.pConvertResourcesComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pConvertResourcesComponent._sparseItems, maxValue);
            }
            if (world.pEntityRequirementsComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pEntityRequirementsComponent._sparseItems, maxValue);
            }
            if (world.pResourceRequirementsComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pResourceRequirementsComponent._sparseItems, maxValue);
            }
            if (world.pWorkersComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pWorkersComponent._sparseItems, maxValue);
            }
            if (world.pProductionComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pProductionComponent._sparseItems, maxValue);
            }
            if (world.pBuildingConstructionComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pBuildingConstructionComponent._sparseItems, maxValue);
            }
            if (world.pBuildingCostsComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pBuildingCostsComponent._sparseItems, maxValue);
            }
            // After this last check every pool satisfies _sparseItems.Length >= maxValue, and only
            // then is the entity array read.
            if (world.pBuildingCategoryComponent._sparseItems.Length < maxValue)
            {
                Array.Resize(ref world.pBuildingCategoryComponent._sparseItems, maxValue);
            }

			// Reads the int separator that Write emits after its stripping loops. A mismatch means
			// the pool section was read to a different length than it was written, so Read throws
			// rather than read the entity array from the wrong position. By then the pools have
			// already been loaded into the world.
			if(serInt.ReadValue(reader) != SEPARATOR)
				throw new Exception("Format-Exception! Expected separator!!");
            // The entity array is assigned last and replaces world.Entities outright. Its
            // component bits are the ones Write saved, with the bits of the ten unsaved pools
            // already cleared.
            world.Entities = serEntityArray.ReadValue(reader);
		}

		/// <summary>
		/// Emits the header, the world info, the 70 tagged pool blocks and the Separator tag, then
		/// clears the bits of the unsaved pools in a copy of the entity array and writes the int
		/// separator and that copy. The order of writes here defines the stream format, so any
		/// change must be made at the same position in Read.
		/// </summary>
		protected override void Write([CanBeNull] ref EZEcsWorld world, IDataWriter writer)
		{
			// Written only to keep the stream layout; Read discards it and takes the length from
			// the entity array at the end.
			serInt.WriteValue(world.Entities.Length, writer);
            // _entitiesCount is the one header count that Read actually restores.
            serInt.WriteValue(world._entitiesCount, writer);
			// The clearing loops below index EntityDataBackup, and this array, not world.Entities,
			// is what gets written at the end.
			EcsWorld.EntityData[] EntityDataBackup = new EcsWorld.EntityData[world.Entities.Length];
			// Array.Copy takes exactly Entities.Length elements, so the written array has the same
			// length as the first header int.
			Array.Copy(world.Entities, EntityDataBackup, world.Entities.Length);

			// Scratch buffer for __CollectEntities, sized _entitiesCount + 1 and reused for each
			// of the ten unsaved pools. Each call's return value says how many leading slots hold
			// entity ids for that pool; for example, a return of 3 means only slots 0 to 2 are
			// visited, so leftover ids from an earlier pool are never read.
			int[] EntitiesPoolArray = new int[world._entitiesCount + 1];
			
			// _poolsCount is written for layout only; Read reads it and discards it.
			serInt.WriteValue(world._poolsCount, writer);
			// Read discards this count and keeps only the queue written next.
			serInt.WriteValue(world._recycledEntitiesCount, writer);
			serQueue.WriteValue(world._recycledEntities, writer);
			serString.WriteValue(world.Name, writer);
			// A constant rather than a value taken from the world; Read reads it into the slot it
			// discards.
			serInt.WriteValue(AMOUNT_SERIALIZED_POOLS, writer);
			// _worldIdx and then worldBitmask, in the same order Read assigns them.
			serInt.WriteValue(world._worldIdx, writer);
			serInt.WriteValue(world.worldBitmask, writer);
            
			// The world info is read here from the __worldinfo field, while Read hands it back
			// through __SetWorldInfo; both sides use serWorldInfo, so the types must match.
			serWorldInfo.WriteValue(world.__worldinfo, writer);
            
			// Each pool block is a Type tag followed by the pool's data. The tag must come first
			// because Read chooses a branch, or _Skip, from it before reading any pool data.
			serTypeSerializer.WriteValue(typeof(TransformComponent), writer);
			// _Write serializes the pool's contents. The matching _Read branch must consume
			// exactly what this produces, or the next tag will not line up.
			OdinFormatterEcsPool<TransformComponent>._Write(world.pTransformComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(TimerComponent), writer);
            OdinFormatterEcsPool<TimerComponent>._Write(world.pTimerComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(VisualsComponent), writer);
            OdinFormatterEcsPool<VisualsComponent>._Write(world.pVisualsComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(EntityGroupComponent), writer);
            OdinFormatterEcsPool<EntityGroupComponent>._Write(world.pEntityGroupComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(TimerSetFlagAfterFinishComponent), writer);
            OdinFormatterEcsPool<TimerSetFlagAfterFinishComponent>._Write(world.pTimerSetFlagAfterFinishComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(DeBuffComponent), writer);
            OdinFormatterEcsPool<DeBuffComponent>._Write(world.pDeBuffComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(TransformChangedComponent), writer);
            OdinFormatterEcsPool<TransformChangedComponent>._Write(world.pTransformChangedComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(IterationsComponent), writer);
            OdinFormatterEcsPool<IterationsComponent>._Write(world.pIterationsComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(EntityDefinitionComponent), writer);
            OdinFormatterEcsPool<EntityDefinitionComponent>._Write(world.pEntityDefinitionComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(PathComponent), writer);
            OdinFormatterEcsPool<PathComponent>._Write(world.pPathComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(PathfinderComponent), writer);
            OdinFormatterEcsPool<PathfinderComponent>._Write(world.pPathfinderComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(RequestPathComponent), writer);
            OdinFormatterEcsPool<RequestPathComponent>._Write(world.pRequestPathComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(OnPathReadyComponent), writer);
            OdinFormatterEcsPool<OnPathReadyComponent>._Write(world.pOnPathReadyComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(CoarseGridComponent), writer);
            OdinFormatterEcsPool<CoarseGridComponent>._Write(world.pCoarseGridComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(StopPathfinderComponent), writer);
            OdinFormatterEcsPool<StopPathfinderComponent>._Write(world.pStopPathfinderComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(PatrolComponent), writer);
            OdinFormatterEcsPool<PatrolComponent>._Write(world.pPatrolComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(EntityInfoComponent), writer);
            OdinFormatterEcsPool<EntityInfoComponent>._Write(world.pEntityInfoComponent, writer);
            
            // AudioOnClickComponent is saved; the ambient and vehicle audio pools are not written
            // here, and their bits are cleared from the entity data below.
            serTypeSerializer.WriteValue(typeof(AudioOnClickComponent), writer);
            OdinFormatterEcsPool<AudioOnClickComponent>._Write(world.pAudioOnClickComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ChildrenComponent), writer);
            OdinFormatterEcsPool<ChildrenComponent>._Write(world.pChildrenComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ChangedComponent), writer);
            OdinFormatterEcsPool<ChangedComponent>._Write(world.pChangedComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(LockedEntityComponent), writer);
            OdinFormatterEcsPool<LockedEntityComponent>._Write(world.pLockedEntityComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ChangeAnimationComponent), writer);
            OdinFormatterEcsPool<ChangeAnimationComponent>._Write(world.pChangeAnimationComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(UnitRelevantComponent), writer);
            OdinFormatterEcsPool<UnitRelevantComponent>._Write(world.pUnitRelevantComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ParentComponent), writer);
            OdinFormatterEcsPool<ParentComponent>._Write(world.pParentComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(NavGraphCutComponent), writer);
            OdinFormatterEcsPool<NavGraphCutComponent>._Write(world.pNavGraphCutComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(LightsComponent), writer);
            OdinFormatterEcsPool<LightsComponent>._Write(world.pLightsComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(EffectComponent), writer);
            OdinFormatterEcsPool<EffectComponent>._Write(world.pEffectComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(TimeoutComponent), writer);
            OdinFormatterEcsPool<TimeoutComponent>._Write(world.pTimeoutComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(CustomNameComponent), writer);
            OdinFormatterEcsPool<CustomNameComponent>._Write(world.pCustomNameComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(BuildingProximityComponent), writer);
            OdinFormatterEcsPool<BuildingProximityComponent>._Write(world.pBuildingProximityComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(FluffPathComponent), writer);
            OdinFormatterEcsPool<FluffPathComponent>._Write(world.pFluffPathComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(AnimationBuildingComponent), writer);
            OdinFormatterEcsPool<AnimationBuildingComponent>._Write(world.pAnimationBuildingComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(BuildingInhabitantsComponent), writer);
            OdinFormatterEcsPool<BuildingInhabitantsComponent>._Write(world.pBuildingInhabitantsComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(FieldOfInfluenceMalusComponent), writer);
            OdinFormatterEcsPool<FieldOfInfluenceMalusComponent>._Write(world.pFieldOfInfluenceMalusComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(BuffTriggerComponent), writer);
            OdinFormatterEcsPool<BuffTriggerComponent>._Write(world.pBuffTriggerComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ZoneBuffComponent), writer);
            OdinFormatterEcsPool<ZoneBuffComponent>._Write(world.pZoneBuffComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ResourceCleanerComponent), writer);
            OdinFormatterEcsPool<ResourceCleanerComponent>._Write(world.pResourceCleanerComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(NeedsResourceCleaningComponent), writer);
            OdinFormatterEcsPool<NeedsResourceCleaningComponent>._Write(world.pNeedsResourceCleaningComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(CellProductionComponent), writer);
            OdinFormatterEcsPool<CellProductionComponent>._Write(world.pCellProductionComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(BuildingUpgradeComponent), writer);
            OdinFormatterEcsPool<BuildingUpgradeComponent>._Write(world.pBuildingUpgradeComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ManualProductionComponent), writer);
            OdinFormatterEcsPool<ManualProductionComponent>._Write(world.pManualProductionComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ProductionQueueComponent), writer);
            OdinFormatterEcsPool<ProductionQueueComponent>._Write(world.pProductionQueueComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(CharacterComponent), writer);
            OdinFormatterEcsPool<CharacterComponent>._Write(world.pCharacterComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(BuildingWarningComponent), writer);
            OdinFormatterEcsPool<BuildingWarningComponent>._Write(world.pBuildingWarningComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(GroundRequirmentComponent), writer);
            OdinFormatterEcsPool<GroundRequirmentComponent>._Write(world.pGroundRequirmentComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(EntityOccupiedByComponent), writer);
            OdinFormatterEcsPool<EntityOccupiedByComponent>._Write(world.pEntityOccupiedByComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(EntityOccupationComponent), writer);
            OdinFormatterEcsPool<EntityOccupationComponent>._Write(world.pEntityOccupationComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ResourceSlotComponent), writer);
            OdinFormatterEcsPool<ResourceSlotComponent>._Write(world.pResourceSlotComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ResourceSlotRequirementComponent), writer);
            OdinFormatterEcsPool<ResourceSlotRequirementComponent>._Write(world.pResourceSlotRequirementComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ZoneSpecializationComponent), writer);
            OdinFormatterEcsPool<ZoneSpecializationComponent>._Write(world.pZoneSpecializationComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ZoneStateInfluenceComponent), writer);
            OdinFormatterEcsPool<ZoneStateInfluenceComponent>._Write(world.pZoneStateInfluenceComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(RoadConnectionToTownCenterComponent), writer);
            OdinFormatterEcsPool<RoadConnectionToTownCenterComponent>._Write(world.pRoadConnectionToTownCenterComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(GridSizeComponent), writer);
            OdinFormatterEcsPool<GridSizeComponent>._Write(world.pGridSizeComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(BoneAttachmentComponent), writer);
            OdinFormatterEcsPool<BoneAttachmentComponent>._Write(world.pBoneAttachmentComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ProcessingFluffComponent), writer);
            OdinFormatterEcsPool<ProcessingFluffComponent>._Write(world.pProcessingFluffComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(CancelFluffComponent), writer);
            OdinFormatterEcsPool<CancelFluffComponent>._Write(world.pCancelFluffComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(FluffRequestComponent), writer);
            OdinFormatterEcsPool<FluffRequestComponent>._Write(world.pFluffRequestComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(StorageComponent), writer);
            OdinFormatterEcsPool<StorageComponent>._Write(world.pStorageComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(TargetComponent), writer);
            OdinFormatterEcsPool<TargetComponent>._Write(world.pTargetComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ConsumeEntityComponent), writer);
            OdinFormatterEcsPool<ConsumeEntityComponent>._Write(world.pConsumeEntityComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(FieldOfInfluenceComponent), writer);
            OdinFormatterEcsPool<FieldOfInfluenceComponent>._Write(world.pFieldOfInfluenceComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(SpawnEntityComponent), writer);
            OdinFormatterEcsPool<SpawnEntityComponent>._Write(world.pSpawnEntityComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ConvertResourcesComponent), writer);
            OdinFormatterEcsPool<ConvertResourcesComponent>._Write(world.pConvertResourcesComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(EntityRequirementsComponent), writer);
            OdinFormatterEcsPool<EntityRequirementsComponent>._Write(world.pEntityRequirementsComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ResourceRequirementsComponent), writer);
            OdinFormatterEcsPool<ResourceRequirementsComponent>._Write(world.pResourceRequirementsComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(WorkersComponent), writer);
            OdinFormatterEcsPool<WorkersComponent>._Write(world.pWorkersComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(ProductionComponent), writer);
            OdinFormatterEcsPool<ProductionComponent>._Write(world.pProductionComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(BuildingConstructionComponent), writer);
            OdinFormatterEcsPool<BuildingConstructionComponent>._Write(world.pBuildingConstructionComponent, writer);
            
            serTypeSerializer.WriteValue(typeof(BuildingCostsComponent), writer);
            OdinFormatterEcsPool<BuildingCostsComponent>._Write(world.pBuildingCostsComponent, writer);
            
            // Last pool written, matching the last branch in Read's chain.
            serTypeSerializer.WriteValue(typeof(BuildingCategoryComponent), writer);
            OdinFormatterEcsPool<BuildingCategoryComponent>._Write(world.pBuildingCategoryComponent, writer);
            
            // The Separator tag ends the pool section, and Read's loop stops on it. Only the 70
            // pools above are written, so any other pool gets no data back in Read and is only
            // resized.
            serTypeSerializer.WriteValue(typeof(Separator), writer);

            // For each unsaved pool, __CollectEntities writes the ids of its entities into
            // EntitiesPoolArray and returns how many it wrote. The for initializer calls it once,
            // so i is fixed before the body runs, and the body clears that pool's bit on each
            // listed entity in the backup.
            for (int i = world.pRenderComponent.__CollectEntities(EntitiesPoolArray), index = 0; index < i; index++)
            {
                // _bitmaskFieldId and _componentBitmask say where this pool's bit lives in
                // EntityData. Clearing them keeps the saved entity masks in line with the pools
                // that are actually written, so a loaded entity does not report a component whose
                // pool holds no data for it.
                EntityDataBackup[EntitiesPoolArray[index]].UnsetComponentBit(world.pRenderComponent._bitmaskFieldId, world.pRenderComponent._componentBitmask);
            }
            for (int i = world.pDirtyComponent.__CollectEntities(EntitiesPoolArray), index = 0; index < i; index++)
            {
                EntityDataBackup[EntitiesPoolArray[index]].UnsetComponentBit(world.pDirtyComponent._bitmaskFieldId, world.pDirtyComponent._componentBitmask);
            }
            for (int i = world.pDataWatchComponent.__CollectEntities(EntitiesPoolArray), index = 0; index < i; index++)
            {
                EntityDataBackup[EntitiesPoolArray[index]].UnsetComponentBit(world.pDataWatchComponent._bitmaskFieldId, world.pDataWatchComponent._componentBitmask);
            }
            for (int i = world.pColliderComponent.__CollectEntities(EntitiesPoolArray), index = 0; index < i; index++)
            {
                EntityDataBackup[EntitiesPoolArray[index]].UnsetComponentBit(world.pColliderComponent._bitmaskFieldId, world.pColliderComponent._componentBitmask);
            }
            for (int i = world.pAudioAmbientComponent.__CollectEntities(EntitiesPoolArray), index = 0; index < i; index++)
            {
                EntityDataBackup[EntitiesPoolArray[index]].UnsetComponentBit(world.pAudioAmbientComponent._bitmaskFieldId, world.pAudioAmbientComponent._componentBitmask);
            }
            for (int i = world.pChangeGroundTypeComponent.__CollectEntities(EntitiesPoolArray), index = 0; index < i; index++)
            {
                EntityDataBackup[EntitiesPoolArray[index]].UnsetComponentBit(world.pChangeGroundTypeComponent._bitmaskFieldId, world.pChangeGroundTypeComponent._componentBitmask);
            }
            for (int i = world.pHighlightingComponent.__CollectEntities(EntitiesPoolArray), index = 0; index < i; index++)
            {
                EntityDataBackup[EntitiesPoolArray[index]].UnsetComponentBit(world.pHighlightingComponent._bitmaskFieldId, world.pHighlightingComponent._componentBitmask);
            }
            for (int i = world.pAnimationPathfinderComponent.__CollectEntities(EntitiesPoolArray), index = 0; index < i; index++)
            {
                EntityDataBackup[EntitiesPoolArray[index]].UnsetComponentBit(world.pAnimationPathfinderComponent._bitmaskFieldId, world.pAnimationPathfinderComponent._componentBitmask);
            }
            for (int i = world.pAudioVehicleComponent.__CollectEntities(EntitiesPoolArray), index = 0; index < i; index++)
            {
                EntityDataBackup[EntitiesPoolArray[index]].UnsetComponentBit(world.pAudioVehicleComponent._bitmaskFieldId, world.pAudioVehicleComponent._componentBitmask);
            }
            // TownCenterComponent is the last of the ten unsaved pools stripped here; all ten also
            // appear in Read's resize pass and in no loop branch.
            for (int i = world.pTownCenterComponent.__CollectEntities(EntitiesPoolArray), index = 0; index < i; index++)
            {
                EntityDataBackup[EntitiesPoolArray[index]].UnsetComponentBit(world.pTownCenterComponent._bitmaskFieldId, world.pTownCenterComponent._componentBitmask);
            }

			// Written after the stripping loops, while Read expects it right after the Separator
			// tag. The loops write nothing to the writer, so the positions still match.
			serInt.WriteValue(SEPARATOR, writer);
			// The stripped copy is the final value in the stream; Read assigns it straight to
			// world.Entities once the separator check passes.
			serEntityArray.WriteValue(EntityDataBackup, writer);
		}
	}
}

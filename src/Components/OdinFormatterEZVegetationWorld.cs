/*
 * Saves and restores an EZVegetationWorld through OdinSerializer as one flat stream. The stream
 * holds the world's header values, then a series of component Type tags each followed by that
 * pool's data, closed by the Separator type, then an integer SEPARATOR marker and finally the
 * entity array. Write fixes this order, and Read has to consume the same values in the same order,
 * because the stream carries no field names to realign on. Pool contents are written and read by
 * OdinFormatterEcsPool<T>. For pools that Write does not store, the component bits are cleared in
 * a copied entity array. On Read, the sparse array of every pool, stored or not, is grown to the
 * largest size any loaded pool reports.
 */
using System;
using System.Collections.Generic;
using Leopotam.EcsLite;
using OdinSerializer;

namespace Components
{
    public partial class OdinFormatterEZVegetationWorld : MinimalBaseFormatter<EZVegetationWorld>
    {
        /// <summary>
        /// Each serializer handles one value type of the stream layout. serInt covers every header
        /// integer as well as the SEPARATOR marker. All of them are fetched once in the static
        /// constructor and then reused by every Read and Write call.
        /// </summary>
        private static readonly Serializer<int> serInt;
        /// <summary>
        /// Used only for the last value in the stream, the entity array, which Read assigns to
        /// world.Entities as a whole.
        /// </summary>
        private static readonly Serializer<EcsWorld.EntityData[]> serEntityArray;
        private static readonly Serializer<int[]> serIntArray;
        private static readonly Serializer<string> serString;
        private static readonly Serializer<Data.WorldInfo> serWorldInfo;
        /// <summary>
        /// Writes and reads the Type tag that comes before each pool's data. Read's loop compares
        /// these tags against typeof(...) to choose the pool that receives the data.
        /// </summary>
        private static readonly Serializer<Type> serTypeSerializer;
        /// <summary>
        /// Carries the world's recycled entity queue, which Read assigns back without transforming
        /// it.
        /// </summary>
        private static readonly Serializer<Queue<int>> serQueue;

        /// <summary>
        /// Runs once before the class is first used, so all the serializer fields are set before
        /// any Read or Write reaches them.
        /// </summary>
        static OdinFormatterEZVegetationWorld()
        {
            serInt = Serializer.Get<int>();
            serEntityArray = Serializer.Get<EcsWorld.EntityData[]>();
            serIntArray = Serializer.Get<int[]>();
            serString = Serializer.Get<string>();
            serWorldInfo = Serializer.Get<Data.WorldInfo>();
            serTypeSerializer = Serializer.Get<Type>();
            serQueue = Serializer.Get<Queue<int>>();
        }

        /// <summary>
        /// Returns a normally constructed world, not a raw allocation. Read dereferences members
        /// such as world.pTransformComponent and their _sparseItems arrays with no null checks, so
        /// every pool must already exist before data is read into it.
        /// </summary>
        protected override EZVegetationWorld GetUninitializedObject()
        {
            return new EZVegetationWorld();
        }

        /// <summary>
        /// Consumes the stream in the order Write produced it. First come the header values, then
        /// tag/pool pairs until the Separator tag, then a resize pass over all pools, a marker
        /// check, and the entity array. Any read taken out of or added to the header breaks
        /// alignment for every value after it.
        /// </summary>
        protected override void Read(ref EZVegetationWorld world, IDataReader reader)
        {
            // The first value is the entity array length that Write stored. It is read only to
            // move past it, because world.Entities is later replaced by the stored array, whose
            // own length carries the same information.
            serInt.ReadValue(reader);
            world._entitiesCount = serInt.ReadValue(reader);

            // These two header integers sit between _entitiesCount and the recycled queue, so they
            // must be read at exactly this point for the queue read that follows to start at the
            // right place.
            var _poolsCount = serInt.ReadValue(reader);
            var _recycledEntitiesCount = serInt.ReadValue(reader);
            world._recycledEntities = serQueue.ReadValue(reader);
            // The name is read as a plain string value in the same slot Write used for world.Name.
            world.Name = serString.ReadValue(reader);
            // This is the position of the count Write emits from AMOUNT_SERIALIZED_POOLS. The pool
            // loop below stops on the Separator tag, not on a count.
            var loadedAmountSerPools = serInt.ReadValue(reader);
            world._worldIdx = serInt.ReadValue(reader);
            world.worldBitmask = serInt.ReadValue(reader);
            // The world info is applied through __SetWorldInfo. Write, by contrast, takes it
            // straight from the __worldinfo field.
            world.__SetWorldInfo(serWorldInfo.ReadValue(reader));

            // Tracks the largest sparse array size reported by any loaded pool. It starts at 0, so
            // if no pool is loaded, every Length < maxPoolSize test below is false and no array is
            // resized.
            var maxPoolSize = 0;
            // The first tag is read before the loop, and each iteration reads the next tag at its
            // end. If the very first tag is Separator, no pool is read at all.
            var type = serTypeSerializer.ReadValue(reader);
            var failures = new List<Type>();
            // Caps how many pool sections are handled. The check runs before each section and the
            // counter drops after it, so 138 sections are processed. A 139th tag that is not
            // Separator makes Read return at once, skipping the resize pass, the separator check
            // and the assignment of world.Entities.
            int loops = 138;
            while (type != typeof(Separator))
            {
                if (loops <= 0)
                {
                    return;
                }

                // Tags are matched by exact Type equality, so a type whose identity no longer
                // matches falls through to the skip branch below. Each matched branch reads into
                // the pool object that already exists on the world instead of creating a new one.
                if (type == typeof(TransformComponent))
                {
                    OdinFormatterEcsPool<TransformComponent>._Read(world.pTransformComponent, reader);
                    // Once a pool is read, its sparse array size feeds the running maximum.
                    // Example: Transform reports 512 and Timer later reports 128; maxPoolSize
                    // stays 512, and the resize pass then grows the Timer pool's array to 512.
                    maxPoolSize = Math.Max(maxPoolSize, world.pTransformComponent.SparseArraySize());
                }
                else if (type == typeof(TimerComponent))
                {
                    // Same pattern as the Transform branch: the data goes into the world's
                    // existing pool, and its sparse size then competes for the maximum.
                    OdinFormatterEcsPool<TimerComponent>._Read(world.pTimerComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pTimerComponent.SparseArraySize());
                }
                else if (type == typeof(VisualsComponent))
                {
                    OdinFormatterEcsPool<VisualsComponent>._Read(world.pVisualsComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pVisualsComponent.SparseArraySize());
                }
                else if (type == typeof(EntityGroupComponent))
                {
                    OdinFormatterEcsPool<EntityGroupComponent>._Read(world.pEntityGroupComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pEntityGroupComponent.SparseArraySize());
                }
                else if (type == typeof(TimerSetFlagAfterFinishComponent))
                {
                    // The call only wraps across lines. Like every branch, it has to consume
                    // exactly this pool's bytes so that the next tag read lands on a Type value.
                    OdinFormatterEcsPool<TimerSetFlagAfterFinishComponent>._Read(world.pTimerSetFlagAfterFinishComponent,
                        reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pTimerSetFlagAfterFinishComponent.SparseArraySize());
                }
                else if (type == typeof(DeBuffComponent))
                {
                    OdinFormatterEcsPool<DeBuffComponent>._Read(world.pDeBuffComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pDeBuffComponent.SparseArraySize());
                }
                else if (type == typeof(TransformChangedComponent))
                {
                    OdinFormatterEcsPool<TransformChangedComponent>._Read(world.pTransformChangedComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pTransformChangedComponent.SparseArraySize());
                }
                else if (type == typeof(IterationsComponent))
                {
                    // Branch order does not matter for correctness, since only one branch can
                    // equal a given tag. Write's order only affects which branch runs first.
                    OdinFormatterEcsPool<IterationsComponent>._Read(world.pIterationsComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pIterationsComponent.SparseArraySize());
                }
                else if (type == typeof(EntityDefinitionComponent))
                {
                    OdinFormatterEcsPool<EntityDefinitionComponent>._Read(world.pEntityDefinitionComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pEntityDefinitionComponent.SparseArraySize());
                }
                else if (type == typeof(PathComponent))
                {
                    OdinFormatterEcsPool<PathComponent>._Read(world.pPathComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pPathComponent.SparseArraySize());
                }
                else if (type == typeof(PathfinderComponent))
                {
                    OdinFormatterEcsPool<PathfinderComponent>._Read(world.pPathfinderComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pPathfinderComponent.SparseArraySize());
                }
                else if (type == typeof(RequestPathComponent))
                {
                    OdinFormatterEcsPool<RequestPathComponent>._Read(world.pRequestPathComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pRequestPathComponent.SparseArraySize());
                }
                else if (type == typeof(OnPathReadyComponent))
                {
                    OdinFormatterEcsPool<OnPathReadyComponent>._Read(world.pOnPathReadyComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pOnPathReadyComponent.SparseArraySize());
                }
                else if (type == typeof(CoarseGridComponent))
                {
                    OdinFormatterEcsPool<CoarseGridComponent>._Read(world.pCoarseGridComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pCoarseGridComponent.SparseArraySize());
                }
                else if (type == typeof(StopPathfinderComponent))
                {
                    OdinFormatterEcsPool<StopPathfinderComponent>._Read(world.pStopPathfinderComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pStopPathfinderComponent.SparseArraySize());
                }
                else if (type == typeof(PatrolComponent))
                {
                    OdinFormatterEcsPool<PatrolComponent>._Read(world.pPatrolComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pPatrolComponent.SparseArraySize());
                }
                else if (type == typeof(EntityInfoComponent))
                {
                    OdinFormatterEcsPool<EntityInfoComponent>._Read(world.pEntityInfoComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pEntityInfoComponent.SparseArraySize());
                }
                else if (type == typeof(AudioOnClickComponent))
                {
                    OdinFormatterEcsPool<AudioOnClickComponent>._Read(world.pAudioOnClickComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pAudioOnClickComponent.SparseArraySize());
                }
                else if (type == typeof(ChildrenComponent))
                {
                    OdinFormatterEcsPool<ChildrenComponent>._Read(world.pChildrenComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pChildrenComponent.SparseArraySize());
                }
                else if (type == typeof(ChangedComponent))
                {
                    OdinFormatterEcsPool<ChangedComponent>._Read(world.pChangedComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pChangedComponent.SparseArraySize());
                }
                else if (type == typeof(LockedEntityComponent))
                {
                    OdinFormatterEcsPool<LockedEntityComponent>._Read(world.pLockedEntityComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pLockedEntityComponent.SparseArraySize());
                }
                else if (type == typeof(ChangeAnimationComponent))
                {
                    OdinFormatterEcsPool<ChangeAnimationComponent>._Read(world.pChangeAnimationComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pChangeAnimationComponent.SparseArraySize());
                }
                else if (type == typeof(UnitRelevantComponent))
                {
                    OdinFormatterEcsPool<UnitRelevantComponent>._Read(world.pUnitRelevantComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pUnitRelevantComponent.SparseArraySize());
                }
                else if (type == typeof(ParentComponent))
                {
                    OdinFormatterEcsPool<ParentComponent>._Read(world.pParentComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pParentComponent.SparseArraySize());
                }
                else if (type == typeof(NavGraphCutComponent))
                {
                    OdinFormatterEcsPool<NavGraphCutComponent>._Read(world.pNavGraphCutComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pNavGraphCutComponent.SparseArraySize());
                }
                else if (type == typeof(LightsComponent))
                {
                    OdinFormatterEcsPool<LightsComponent>._Read(world.pLightsComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pLightsComponent.SparseArraySize());
                }
                else if (type == typeof(EffectComponent))
                {
                    OdinFormatterEcsPool<EffectComponent>._Read(world.pEffectComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pEffectComponent.SparseArraySize());
                }
                else if (type == typeof(TimeoutComponent))
                {
                    OdinFormatterEcsPool<TimeoutComponent>._Read(world.pTimeoutComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pTimeoutComponent.SparseArraySize());
                }
                else if (type == typeof(RuinSetGroundTypesComponent))
                {
                    OdinFormatterEcsPool<RuinSetGroundTypesComponent>._Read(world.pRuinSetGroundTypesComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pRuinSetGroundTypesComponent.SparseArraySize());
                }
                else if (type == typeof(RuinSetComponent))
                {
                    OdinFormatterEcsPool<RuinSetComponent>._Read(world.pRuinSetComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pRuinSetComponent.SparseArraySize());
                }
                else if (type == typeof(SpawnChildEntityComponent))
                {
                    OdinFormatterEcsPool<SpawnChildEntityComponent>._Read(world.pSpawnChildEntityComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pSpawnChildEntityComponent.SparseArraySize());
                }
                else if (type == typeof(GrowComponent))
                {
                    OdinFormatterEcsPool<GrowComponent>._Read(world.pGrowComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pGrowComponent.SparseArraySize());
                }
                else if (type == typeof(FluffPathComponent))
                {
                    OdinFormatterEcsPool<FluffPathComponent>._Read(world.pFluffPathComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pFluffPathComponent.SparseArraySize());
                }
                else if (type == typeof(RuinSetEntityComponent))
                {
                    OdinFormatterEcsPool<RuinSetEntityComponent>._Read(world.pRuinSetEntityComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pRuinSetEntityComponent.SparseArraySize());
                }
                else if (type == typeof(ZoneBuffComponent))
                {
                    // This is the last known tag. Each component handled here needs a matching tag
                    // and _Write pair in Write and a resize line below. A pool that Write stores
                    // but that has no branch here goes through the skip path and shows up in the
                    // warning.
                    OdinFormatterEcsPool<ZoneBuffComponent>._Read(world.pZoneBuffComponent, reader);
                    maxPoolSize = Math.Max(maxPoolSize, world.pZoneBuffComponent.SparseArraySize());
                }
                else
                {
                    // A tag with no matching branch is collected rather than thrown on, so the
                    // load goes on. All unknown types are reported together in one warning after
                    // the loop. Its pool's data is skipped.
                    failures.Add(type);
                    OdinFormatterEcsPool._Skip(reader);
                }

                // The next tag read depends on the branch above having consumed all of its pool's
                // data, including in the skip path. If any bytes were left over, they would be
                // interpreted as a Type.
                type = serTypeSerializer.ReadValue(reader);
                // The counter drops once per handled section, whether the section was read or
                // skipped.
                --loops;
            }

            // All unknown tags are reported in a single warning after the loop. Example: two
            // unknown types A and B give a message ending in "restored:A,B". The load still
            // continues to the resize pass.
            if (failures.Count > 0)
                Framework.Logger.Warning(
                    $"\nDeserialzing EcsWorld[{world.GetType()}]: EcsPools for following types could not be restored:{string.Join(',', failures)}");

            // Every pool the formatter knows is grown to maxPoolSize. That includes pools Write
            // never stores, such as render, dirty or collider. After this, an entity id that is in
            // range in any loaded pool is also in range for all the others.
            if (world.pTransformComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pTransformComponent._sparseItems, maxPoolSize);
            // The render pool has no data in the stream. It is only resized here, and Write
            // removed its component bits from the stored entities.
            if (world.pRenderComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pRenderComponent._sparseItems, maxPoolSize);
            if (world.pDirtyComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pDirtyComponent._sparseItems, maxPoolSize);
            if (world.pDataWatchComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pDataWatchComponent._sparseItems, maxPoolSize);
            if (world.pTimerComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pTimerComponent._sparseItems, maxPoolSize);
            if (world.pVisualsComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pVisualsComponent._sparseItems, maxPoolSize);
            if (world.pEntityGroupComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pEntityGroupComponent._sparseItems, maxPoolSize);
            if (world.pTimerSetFlagAfterFinishComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pTimerSetFlagAfterFinishComponent._sparseItems, maxPoolSize);
            if (world.pDeBuffComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pDeBuffComponent._sparseItems, maxPoolSize);
            if (world.pTransformChangedComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pTransformChangedComponent._sparseItems, maxPoolSize);
            // Like the render pool, the collider pool is never read from the stream. Only its
            // sparse array size is brought in line with the loaded pools.
            if (world.pColliderComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pColliderComponent._sparseItems, maxPoolSize);
            if (world.pIterationsComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pIterationsComponent._sparseItems, maxPoolSize);
            if (world.pEntityDefinitionComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pEntityDefinitionComponent._sparseItems, maxPoolSize);
            if (world.pPathComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pPathComponent._sparseItems, maxPoolSize);
            if (world.pPathfinderComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pPathfinderComponent._sparseItems, maxPoolSize);
            if (world.pRequestPathComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pRequestPathComponent._sparseItems, maxPoolSize);
            if (world.pOnPathReadyComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pOnPathReadyComponent._sparseItems, maxPoolSize);
            if (world.pCoarseGridComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pCoarseGridComponent._sparseItems, maxPoolSize);
            if (world.pStopPathfinderComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pStopPathfinderComponent._sparseItems, maxPoolSize);
            if (world.pPatrolComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pPatrolComponent._sparseItems, maxPoolSize);
            if (world.pEntityInfoComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pEntityInfoComponent._sparseItems, maxPoolSize);
            if (world.pAudioAmbientComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pAudioAmbientComponent._sparseItems, maxPoolSize);
            if (world.pAudioOnClickComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pAudioOnClickComponent._sparseItems, maxPoolSize);
            if (world.pChildrenComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pChildrenComponent._sparseItems, maxPoolSize);
            if (world.pChangeGroundTypeComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pChangeGroundTypeComponent._sparseItems, maxPoolSize);
            if (world.pHighlightingComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pHighlightingComponent._sparseItems, maxPoolSize);
            if (world.pChangedComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pChangedComponent._sparseItems, maxPoolSize);
            if (world.pLockedEntityComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pLockedEntityComponent._sparseItems, maxPoolSize);
            if (world.pChangeAnimationComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pChangeAnimationComponent._sparseItems, maxPoolSize);
            if (world.pAnimationPathfinderComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pAnimationPathfinderComponent._sparseItems, maxPoolSize);
            if (world.pUnitRelevantComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pUnitRelevantComponent._sparseItems, maxPoolSize);
            if (world.pParentComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pParentComponent._sparseItems, maxPoolSize);
            if (world.pNavGraphCutComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pNavGraphCutComponent._sparseItems, maxPoolSize);
            if (world.pLightsComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pLightsComponent._sparseItems, maxPoolSize);
            if (world.pAudioVehicleComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pAudioVehicleComponent._sparseItems, maxPoolSize);
            if (world.pEffectComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pEffectComponent._sparseItems, maxPoolSize);
            if (world.pTimeoutComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pTimeoutComponent._sparseItems, maxPoolSize);
            if (world.pRuinSetGroundTypesComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pRuinSetGroundTypesComponent._sparseItems, maxPoolSize);
            if (world.pRuinSetComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pRuinSetComponent._sparseItems, maxPoolSize);
            if (world.pSpawnChildEntityComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pSpawnChildEntityComponent._sparseItems, maxPoolSize);
            if (world.pGrowComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pGrowComponent._sparseItems, maxPoolSize);
            if (world.pFluffPathComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pFluffPathComponent._sparseItems, maxPoolSize);
            if (world.pRuinSetEntityComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pRuinSetEntityComponent._sparseItems, maxPoolSize);
            // This is the last resize. Adding a pool to the world means adding a line in this
            // block, whether or not that pool is serialized.
            if (world.pZoneBuffComponent._sparseItems.Length < maxPoolSize)
                Array.Resize(ref world.pZoneBuffComponent._sparseItems, maxPoolSize);

            // The integer marker after the Separator tag confirms that the pool section ended
            // where expected. On a mismatch the method throws, by which point the header values
            // and the pools have already been written into world.
            var separator = serInt.ReadValue(reader);
            if (separator != SEPARATOR)
                throw new Exception("Format-Exception! Expected separator!!");
            // The whole entity array is replaced by the stored one. Its component bits are the
            // ones Write kept, so bits for the pools that were not serialized are absent.
            world.Entities = serEntityArray.ReadValue(reader);
        }


        /// <summary>
        /// Emits the header values, then a Type tag before each stored pool's data, then the
        /// Separator tag. Next it clears the bits of the unstored pools in an entity copy and
        /// writes the integer marker and that copy. The order of these writes is the contract Read
        /// depends on.
        /// </summary>
        protected override void Write(ref EZVegetationWorld world, IDataWriter writer)
        {
            // The array length goes first. Read consumes it and does not assign it.
            serInt.WriteValue(world.Entities.Length, writer);
            serInt.WriteValue(world._entitiesCount, writer);

            // The bit clearing below works on this copy, and the copy, not world.Entities, is what
            // gets written at the end.
            EcsWorld.EntityData[] tmpEntities = new EcsWorld.EntityData[world.Entities.Length];
            Array.Copy(world.Entities, tmpEntities, world.Entities.Length);

            // This is a scratch buffer for entity indices. Its size is _entitiesCount + 1, so with
            // _entitiesCount 10 it has 11 slots. Each __CollectEntities call fills the front of
            // the buffer and returns how many slots it used. The buffer can be reused from pool to
            // pool because each loop reads only that many entries.
            int[] tmpCollector = new int[world._entitiesCount + 1];

            // These two integers fill the header slots that Read consumes right after
            // _entitiesCount. Moving or removing them shifts every later read.
            serInt.WriteValue(world._poolsCount, writer);
            serInt.WriteValue(world._recycledEntitiesCount, writer);
            serQueue.WriteValue(world._recycledEntities, writer);
            serString.WriteValue(world.Name, writer);
            // The constant is written as the pool count. Read reads it in the matching slot, but
            // its loop ends on the Separator tag.
            serInt.WriteValue(AMOUNT_SERIALIZED_POOLS, writer);
            serInt.WriteValue(world._worldIdx, writer);
            serInt.WriteValue(world.worldBitmask, writer);
            // The field is written directly here. Read restores it through __SetWorldInfo.
            serWorldInfo.WriteValue(world.__worldinfo, writer);

            // Each tag must directly precede its pool's data. The order among tag/pool pairs is
            // free, because Read dispatches on the tag and not on position.
            serTypeSerializer.WriteValue(typeof(TransformComponent), writer);
            OdinFormatterEcsPool<TransformComponent>._Write(world.pTransformComponent, writer);

            serTypeSerializer.WriteValue(typeof(TimerComponent), writer);
            OdinFormatterEcsPool<TimerComponent>._Write(world.pTimerComponent, writer);

            serTypeSerializer.WriteValue(typeof(VisualsComponent), writer);
            OdinFormatterEcsPool<VisualsComponent>._Write(world.pVisualsComponent, writer);

            serTypeSerializer.WriteValue(typeof(EntityGroupComponent), writer);
            OdinFormatterEcsPool<EntityGroupComponent>._Write(world.pEntityGroupComponent, writer);

            serTypeSerializer.WriteValue(typeof(TimerSetFlagAfterFinishComponent), writer);
            // The call only wraps across lines. Like every _Write here, it must produce exactly
            // what the matching _Read consumes.
            OdinFormatterEcsPool<TimerSetFlagAfterFinishComponent>._Write(world.pTimerSetFlagAfterFinishComponent,
                writer);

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

            serTypeSerializer.WriteValue(typeof(RuinSetGroundTypesComponent), writer);
            OdinFormatterEcsPool<RuinSetGroundTypesComponent>._Write(world.pRuinSetGroundTypesComponent, writer);

            serTypeSerializer.WriteValue(typeof(RuinSetComponent), writer);
            OdinFormatterEcsPool<RuinSetComponent>._Write(world.pRuinSetComponent, writer);

            serTypeSerializer.WriteValue(typeof(SpawnChildEntityComponent), writer);
            OdinFormatterEcsPool<SpawnChildEntityComponent>._Write(world.pSpawnChildEntityComponent, writer);

            serTypeSerializer.WriteValue(typeof(GrowComponent), writer);
            OdinFormatterEcsPool<GrowComponent>._Write(world.pGrowComponent, writer);

            serTypeSerializer.WriteValue(typeof(FluffPathComponent), writer);
            OdinFormatterEcsPool<FluffPathComponent>._Write(world.pFluffPathComponent, writer);

            serTypeSerializer.WriteValue(typeof(RuinSetEntityComponent), writer);
            OdinFormatterEcsPool<RuinSetEntityComponent>._Write(world.pRuinSetEntityComponent, writer);

            serTypeSerializer.WriteValue(typeof(ZoneBuffComponent), writer);
            // This is the last stored pool. A new serialized component needs a pair here and a
            // branch in Read's loop.
            OdinFormatterEcsPool<ZoneBuffComponent>._Write(world.pZoneBuffComponent, writer);

            // The Separator tag ends Read's loop, so it has to come after the last pool. The bit
            // clearing that follows only touches the entity copy written at the end, which is why
            // it can run after this tag is written.
            serTypeSerializer.WriteValue(typeof(Separator), writer);
            // Clear the bits of components that are not serialized in the entity copy
            var numEntities = world.pRenderComponent.__CollectEntities(tmpCollector);
            // Each collected index addresses tmpEntities. UnsetComponentBit removes the render
            // component's bit using the pool's field id and mask, so the stored entities do not
            // claim a component whose data is not in the stream.
            for (int i = 0; i < numEntities; i++)
            {
                tmpEntities[tmpCollector[i]].UnsetComponentBit(world.pRenderComponent._bitmaskFieldId,
                    world.pRenderComponent._componentBitmask);
            }

            // The same clearing is applied to the dirty pool. Each loop re-collects into
            // tmpCollector and overwrites what the previous pool left there.
            numEntities = world.pDirtyComponent.__CollectEntities(tmpCollector);
            for (int i = 0; i < numEntities; i++)
            {
                tmpEntities[tmpCollector[i]].UnsetComponentBit(world.pDirtyComponent._bitmaskFieldId,
                    world.pDirtyComponent._componentBitmask);
            }

            // The data watch pool is not among the stored pools, so its bit is removed in the same
            // way.
            numEntities = world.pDataWatchComponent.__CollectEntities(tmpCollector);
            for (int i = 0; i < numEntities; i++)
            {
                tmpEntities[tmpCollector[i]].UnsetComponentBit(world.pDataWatchComponent._bitmaskFieldId,
                    world.pDataWatchComponent._componentBitmask);
            }

            // The collider pool is cleared in the same way. Read still resizes its sparse array
            // even though it has no stored entries.
            numEntities = world.pColliderComponent.__CollectEntities(tmpCollector);
            for (int i = 0; i < numEntities; i++)
            {
                tmpEntities[tmpCollector[i]].UnsetComponentBit(world.pColliderComponent._bitmaskFieldId,
                    world.pColliderComponent._componentBitmask);
            }

            // The ambient audio component bits are dropped from the entity copy, and its pool is
            // not part of the stream.
            numEntities = world.pAudioAmbientComponent.__CollectEntities(tmpCollector);
            for (int i = 0; i < numEntities; i++)
            {
                tmpEntities[tmpCollector[i]].UnsetComponentBit(world.pAudioAmbientComponent._bitmaskFieldId,
                    world.pAudioAmbientComponent._componentBitmask);
            }

            // The ground type change pool is cleared here too. Every pool without a tag/_Write
            // pair above has a loop in this sequence.
            numEntities = world.pChangeGroundTypeComponent.__CollectEntities(tmpCollector);
            for (int i = 0; i < numEntities; i++)
            {
                tmpEntities[tmpCollector[i]].UnsetComponentBit(world.pChangeGroundTypeComponent._bitmaskFieldId,
                    world.pChangeGroundTypeComponent._componentBitmask);
            }

            // The highlighting bits are cleared so the restored entities start without this
            // component.
            numEntities = world.pHighlightingComponent.__CollectEntities(tmpCollector);
            for (int i = 0; i < numEntities; i++)
            {
                tmpEntities[tmpCollector[i]].UnsetComponentBit(world.pHighlightingComponent._bitmaskFieldId,
                    world.pHighlightingComponent._componentBitmask);
            }

            // Among the pools this formatter touches, the ones cleared here are exactly those
            // without a tag/_Write pair above. Each such pool needs a loop here and a resize line
            // in Read.
            numEntities = world.pAnimationPathfinderComponent.__CollectEntities(tmpCollector);
            for (int i = 0; i < numEntities; i++)
            {
                tmpEntities[tmpCollector[i]].UnsetComponentBit(world.pAnimationPathfinderComponent._bitmaskFieldId,
                    world.pAnimationPathfinderComponent._componentBitmask);
            }

            // This is the last cleared pool. Once it is done, tmpEntities carries bits only for
            // components whose pools were written.
            numEntities = world.pAudioVehicleComponent.__CollectEntities(tmpCollector);
            for (int i = 0; i < numEntities; i++)
            {
                tmpEntities[tmpCollector[i]].UnsetComponentBit(world.pAudioVehicleComponent._bitmaskFieldId,
                    world.pAudioVehicleComponent._componentBitmask);
            }

            // Read checks this marker after its pool loop and throws if it does not match.
            serInt.WriteValue(SEPARATOR, writer);
            // The cleared copy is written, and Read assigns it straight to world.Entities.
            serEntityArray.WriteValue(tmpEntities, writer);
        }
    }
}

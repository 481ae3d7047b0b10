/*
 * Saves and restores an EZEcsWorld through OdinSerializer, and defines that world type with
 * helpers for its DummyComponent pool and explicit IGlobalEcsWorld forwarders. Write emits a run
 * of header values: counts, the recycled-entity queue, the name, the index, the bitmask and the
 * world info. It then writes a type-tagged pool section closed by the Separator type, an int
 * separator, and the entity array with the DummyComponent bit cleared. Read consumes the same
 * sequence in the same order, drops some header values, and restores only the DummyComponent pool,
 * skipping any other tagged pool. It then reads the entities and sets the bit again for each
 * entity the pool holds, so the order of values in Read and Write must stay matched.
 */
using System;
using System.Collections.Generic;
using Leopotam.EcsLite;
using OdinSerializer;

namespace GeneratorComponents {
    public partial class OdinFormatterEcsWorld:MinimalBaseFormatter<EZEcsWorld> {

        /// <summary>
        /// Serializers are fetched once here and reused by every Read and Write call.
        /// </summary>
        static OdinFormatterEcsWorld() {
            serInt = Serializer.Get<int>();
            serEntityArray = Serializer.Get<EcsWorld.EntityData[]>();
            serIntArray = Serializer.Get<int[]>();
            serString = Serializer.Get<string>();
            serWorldInfo = Serializer.Get<Data.WorldInfo>();
            serTypeSerializer = Serializer.Get<Type>();
            serQueue = Serializer.Get<Queue<int>>();
        }
        /// <summary>
        /// The parameterless constructor creates the DummyComponent pool, so Read can fill
        /// world.pDummyComponent directly.
        /// </summary>
        protected override EZEcsWorld GetUninitializedObject() {
            return new EZEcsWorld();
        }

        protected override void Read(ref EZEcsWorld world, IDataReader reader) {
            // The entity-array length that Write puts first is read and dropped; the array comes
            // later with its own length.
            serInt.ReadValue(reader);

            world._entitiesCount = serInt.ReadValue(reader);
           
            // These two values are the pool count and the recycled-entity count from Write; both
            // are read and dropped.
            serInt.ReadValue(reader);
            serInt.ReadValue(reader);
            world._recycledEntities = serQueue.ReadValue(reader);
            
            world.Name = serString.ReadValue(reader);
            // Drops the constant 1 that Write emits after the name.
            serInt.ReadValue(reader);
            world._worldIdx = serInt.ReadValue(
                reader);
            world.worldBitmask = serInt.ReadValue(reader);
            world.__SetWorldInfo(serWorldInfo.ReadValue(reader));

            
            //Setup Pool For DummyComponent and deserialize if found:
            int maxsparseItems = 0;
      
            //max iterations, because we should read enough entries to exit the while-loop with Separator
            Type type = serTypeSerializer.ReadValue(reader);
            List<Type>missingTypes = new List<Type>();
            // After 138 type entries without reaching Separator, Read returns early, and the rest
            // of the stream, including the entities, is not read.
            int iterationsCount = 138;
            while (type != typeof(Separator)) {
                if (iterationsCount<=0){
                    return;
                }
                
                if (type == typeof(DummyComponent)) {
                    // Only the DummyComponent store is restored; any other type is recorded as
                    // missing, and its data is skipped here.
                    OdinFormatterEcsPool<DummyComponent>._Read(world.pDummyComponent,reader);
                    // Keeps the largest sparse array size seen so _sparseItems can be grown once
                    // after the loop.
                    maxsparseItems = Math.Max(maxsparseItems, world.pDummyComponent.SparseArraySize());
                }else {
                    // Unknown types are collected rather than thrown so one warning can list them
                    // all after the loop. The store's data is skipped.
                    missingTypes.Add(type);
                    OdinFormatterEcsPool._Skip(reader);
                }
                type = serTypeSerializer.ReadValue(reader);
                iterationsCount--;
            }

            if (missingTypes.Count >0) {
                Framework.Logger.Warning($"\nDeserialzing EcsWorld[{world.GetType()}]: EcsPools for following types could not be restored:{string.Join(',',missingTypes)}");
            }
            
            // Array.Resize keeps existing entries and zero-fills the rest; a length of 64 with a
            // maximum of 128 becomes 128, and a longer array is left as it is.
            if (world.pDummyComponent._sparseItems.Length < maxsparseItems) {
                Array.Resize(ref world.pDummyComponent._sparseItems, maxsparseItems);
            }
        
            //Read Separator and entites:
            if (serInt.ReadValue(reader) != SEPARATOR) {
                // The int separator follows the type-tag loop; any other value means the stream is
                // out of step with Write, so reading stops with an exception.
                throw new Exception("Format-Exception! Expected separator!!");   
            }

            // Entities are assigned last, after the pool has been read. Write cleared the
            // DummyComponent bit in the saved copy, so it is set again for each entity in the pool.
            world.Entities = serEntityArray.ReadValue(reader);
            // Walks every slot of the restored array and restores the DummyComponent bit wherever
            // the pool reports Has for that index.
            for (int i = 0; i < world.Entities.Length; i++) {
                if (world.pDummyComponent.Has(i)) {
                    world.Entities[i].bitmask.SetComponentBit(world.pDummyComponent._bitmaskFieldId, world.pDummyComponent._componentBitmask);
                }
            }
        }

       

        protected override void Write(ref EZEcsWorld world, IDataWriter writer) {
            // Each value written here has a matching read, in the same position, in Read.
            serInt.WriteValue(world.Entities.Length,writer);
            serInt.WriteValue(world._entitiesCount,writer);
            // Bits for the saved form are cleared on this separate array rather than on
            // world.Entities.
            var entities = new EcsWorld.EntityData[world.Entities.Length];
            Array.Copy(world.Entities, entities, world.Entities.Length);
            
            // Receives the ids of entities that have a DummyComponent; __CollectEntities returns
            // how many slots it filled.
            int[] entitiesWithDummyComponent= new int[world._entitiesCount+1];

            serInt.WriteValue(world._poolsCount,writer);
            
           serInt.WriteValue(world._recycledEntitiesCount,writer);
           
           serQueue.WriteValue(world._recycledEntities,writer);

            serString.WriteValue(world.Name,writer);
            // Constant 1, which Read reads and discards.
            serInt.WriteValue(1,writer);
            serInt.WriteValue(world._worldIdx,writer);
            serInt.WriteValue(world.worldBitmask,writer);
            serWorldInfo.WriteValue(world.__worldinfo,writer);

            // Only one pool is written, tagged by its Type, and the Separator type ends the list;
            // Read accepts further tagged pools and skips them.
            Type dummyCmp = typeof(DummyComponent);
            serTypeSerializer.WriteValue(dummyCmp,writer);
            OdinFormatterEcsPool<DummyComponent>._Write(world.pDummyComponent,writer);
            serTypeSerializer.WriteValue(typeof(Separator),writer);

            // Clears the DummyComponent bit in the copy for each collected entity; Read sets it
            // again from the restored pool.
            int collectCount=world.pDummyComponent.__CollectEntities(entitiesWithDummyComponent);
                for (int i = 0; i < collectCount; i++) {
                    entities[entitiesWithDummyComponent[i]].UnsetComponentBit(world.pDummyComponent._bitmaskFieldId,world.pDummyComponent._componentBitmask);
                }
            
            //Write Separator and Entities:
            serInt.WriteValue(SEPARATOR,writer);
            // Entities go last, after the int separator that Read checks.
            serEntityArray.WriteValue(entities,writer);
        }
    }


    public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
       /// <summary>
       /// Read from world info, which Read replaces through __SetWorldInfo.
       /// </summary>
       public int ZoneID => worldInfo.ZoneId;
        public EZEcsWorld():this(0,0) {
        }
        
        /// <summary>
        /// Services are injected first, then world info is built from zoneId. The DummyComponent
        /// pool is then given bitmask field 0 and bit 1 &lt;&lt; 0, the same pair used by
        /// MarkDirtyDummyComponent and the bitmask getters.
        /// </summary>
        public EZEcsWorld(int zoneId, int id,string name=null, Config cfg = default) : base(id,ref cfg) {
            Framework.Core.GetInstance().InjectServicesFor(this);
            Name = name;
            worldInfo = new Data.WorldInfo(zoneId);
            pDummyComponent = GetPool<DummyComponent>();
            pDummyComponent.OverrideInternalBitmask(0,1 << 0);
        }

        public void __SetWorldInfo(Data.WorldInfo worldInfo) {
            this.worldInfo = worldInfo;
        }

        public Data.WorldInfo __worldinfo => worldInfo;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public ref DummyComponent GetDummyComponent(int entity) {
            return ref pDummyComponent.Get(entity);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public ref DummyComponent GetOrAddDummyComponent(int entity) {
            var pool = pDummyComponent;
            // The Has check chooses Get for an existing component and Add otherwise, so a second
            // call does not add again.
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        
        public bool HasDummyComponent(int packedEntity, out DummyComponent result) {
            // The world is resolved from the packed id, so the check uses that world's pool rather
            // than this instance's. The packed id itself is passed on as the entity to Has and
            // Get.
            var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (world.HasDummyComponent(packedEntity)) {
                result =world.GetDummyComponent(packedEntity);
                return true;
            }

            // With no component, the out value is the default DummyComponent and the result is
            // false.
            result = default;
            return false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public bool HasDummyComponent(int entity) {
            return pDummyComponent.Has(entity);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public ref DummyComponent AddDummyComponent(int entity) {
            return ref pDummyComponent.Add(entity);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void DelDummyComponent(int entity) {
            pDummyComponent.Del(entity);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void DelDummyComponentIfPresent(int entity) {
            // Guarding Del with Has makes this a no-op for an entity without the component.
            var pool = pDummyComponent;
            if (pool.Has(entity)) {
                pool.Del(entity);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyDummyComponent(int entity) {
            // Field 0 and bit 1 << 0 match the pool's bitmask set in the constructor.
            em._MarkComponentDirty(entity, 0, 1 << 0, this);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public (int, ulong) GetBitmaskInfoDummyComponent() {
            // Returns the same field and bit as BitmaskDummyComponent; here the bit is built as a
            // ulong, there as the int 1 << 0, and both give 1.
            return (0, 1ul<<0);
        }

        public (int, ulong) BitmaskDummyComponent {
            get => (0, 1 << 0);
        }

        /// <summary>
        /// The explicit IGlobalEcsWorld members pass their arguments unchanged to the inherited
        /// EcsWorld methods of the same name.
        /// </summary>
        void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1) {
            AddTag(packedEntity, tag1);
        }

        void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1, ulong tag2) {
            AddTag(packedEntity, tag1, tag2);
        }

        void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) {
            AddTag(packedEntity, tag1, tag2, tag3);
        }

        ulong IGlobalEcsWorld.GetTagMask(int packedEntity) {
            return GetTagMask(packedEntity);
        }

        void IGlobalEcsWorld.SetTagMask(int packedEntity, ulong setMask) {
            SetTagMask(packedEntity, setMask);
        }
        
        void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1) {
            RemoveTag(packedEntity, tag1);
        }

        void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1, ulong tag2) {
            RemoveTag(packedEntity, tag1, tag2);
        }

        void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) {
            RemoveTag(packedEntity, tag1, tag2, tag3);
        }

        bool IGlobalEcsWorld.HasTagAll(int packedEntity, ulong bitmask) {
            return HasTagAll(packedEntity, bitmask);
        }

        bool IGlobalEcsWorld.HasTagSome(int packedEntity, ulong bitmask) {
            return HasTagSome(packedEntity, bitmask);
        }

        /// <summary>
        /// Returns by ref, so callers change the entity's data in place.
        /// </summary>
        ref EcsWorld.EntityData IGlobalEcsWorld.GetEntityData(int packedEntity) {
            return ref GetEntityData(packedEntity);
        }

        bool IGlobalEcsWorld.IsEntityValid(int packedEntity) {
            return IsEntityValid(packedEntity);
        }
    }
}

// World glue of the generator's template world: its only component, the pool that holds it, the
// entity manager that marks it dirty, the WorldInfo it was built for, and the serializers and stream
// marker of its formatter.
using System;
using System.Collections.Generic;
using Framework.Services;
using Leopotam.EcsLite;
using OdinSerializer;
using Service.EntityManager;

namespace GeneratorComponents
{
    /// <summary>
    /// The one component of the generator world; it carries no data, only its pool membership.
    /// </summary>
    public struct DummyComponent
    {
    }

    public partial class EZEcsWorld
    {
        [InjectService] private IEntityManagerService em;

        private Data.WorldInfo worldInfo;

        public EcsPool<DummyComponent> pDummyComponent;
    }

    public partial class OdinFormatterEcsWorld
    {
        private static readonly Serializer<int> serInt;
        private static readonly Serializer<EcsWorld.EntityData[]> serEntityArray;
        private static readonly Serializer<int[]> serIntArray;
        private static readonly Serializer<string> serString;
        private static readonly Serializer<Data.WorldInfo> serWorldInfo;
        private static readonly Serializer<Type> serTypeSerializer;
        private static readonly Serializer<Queue<int>> serQueue;

        /// <summary>
        /// Marker int written after the Separator type tag, right before the entity array.
        /// </summary>
        private const int SEPARATOR = 0x53455041;
    }
}

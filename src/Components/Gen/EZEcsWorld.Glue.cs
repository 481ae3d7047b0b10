// World glue of EZEcsWorld used by systems and services: the world a system's entities belong to,
// a buff component that is set up on first use, and the definition an entity was made from.
using Framework.Services;
using Leopotam.EcsLite;
using Service.Asset;

namespace Components
{
    public partial class EZEcsWorld
    {
        [InjectService] private IAssetService assetService;

        /// <summary>
        /// The world that owns this world's entities: the world itself.
        /// </summary>
        public EcsWorld Owner => this;

        /// <summary>
        /// The entity's buff component, added and initialised when it has none yet.
        /// </summary>
        public ref DeBuffComponent GetOrAddDebuffWithInit(int entity)
        {
            ref DeBuffComponent debuff = ref GetOrAddDeBuffComponent(entity);
            debuff._Init(entity);
            return ref debuff;
        }

        /// <summary>
        /// The definition of an entity of the world with the given index in EcsWorld.worlds.
        /// </summary>
        public EntityDefinition GetDefinitionByEntity(int entity, int worldID)
        {
            var world = (IGlobalEcsWorld)EcsWorld.worlds[worldID];
            return assetService.GetEntityDefinition(world.GetEntityDefinitionComponent(entity).entityDefinitionID);
        }
    }
}

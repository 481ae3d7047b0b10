using Components;
using Leopotam.EcsLite;
using Unity.Collections.LowLevel.Unsafe;

namespace Service.EntityManager
{
	public partial class EntityManagerServiceImpl
	{
		/// <summary>
		/// The component counterpart of _MarkTagDirty: records the component bit (bitmaskIdx picks
		/// the bitmask word) for the data watches of the entity.
		/// </summary>
		public void _MarkComponentDirty(int entity, int bitmaskIdx, ulong bitmask, EcsWorld world = null)
		{
			if(world != null)
				_ = (IGlobalEcsWorld)world;

			IGlobalEcsWorld gworldUnsafe = (world == null) ? EcsUtils.GetGlobalEcsWorld(entity) : UnsafeUtility.As<EcsWorld,IGlobalEcsWorld>(ref world);
			// Only entities a data watcher is following record their changes.
			if(!dataService.IsEntityWatched(entity, gworldUnsafe))
				return;

			gworldUnsafe.GetOrAddDirtyComponent(entity).MarkComponent(bitmaskIdx, bitmask);
		}
	}
}

/*
 * Watches one ECS component of type T on one entity and calls the caller's callbacks with a fresh
 * read of that component from its pool. Equality and hashing use the owner, the entity and the
 * component bitmask identity. This lets the data service's lists and the watch component match a
 * subscription by value.
 */
using System;
using Components;
using Leopotam.EcsLite;

namespace Service.Data
{
public partial class ComponentSubscription<T> : DataSubscriptionBase, IComponentSubscription
	where T : struct
{
	#region constructor
	public ComponentSubscription(object owner, int entity, Action<int, T> changedCallback,
								 Action<int, T> creationCallback = null, Action<int> destructionCallback = null, int options = 0)
		: base(owner, entity, options)
	{
		SetData(owner, entity, changedCallback, creationCallback, destructionCallback, options);
	}
	#endregion
	/// <summary>
	/// Matches only when both the bitmask field index and the exact bitmask equal the stored ones.
	/// </summary>
	public bool IsWatchingComponent(int bitmaskIdx, ulong bitmask) { return this.componentBitmaskFieldId == bitmaskIdx && this.componentBitmask == bitmask; }

	public override void _TriggerUpdateCallback()
	{
		if(this.changedCallback != null) {
			// The component is read when the trigger fires, so the callback sees its current
			// value, not its value at subscription time.
			ref var component = ref pool.Get(this.watchedEntity);
			this.changedCallback(this.watchedEntity, component);
		}
	}

	public override void _TriggerCreationCallback()
	{		
		if(creationCallback != null) {
			ref var component = ref pool.Get(this.watchedEntity);
			creationCallback(this.watchedEntity, component);
		}
	}

	public override bool Equals(object obj)
	{
		// Callbacks are not compared, so two subscriptions from one owner on the same entity and
		// component are equal even when their callbacks differ. The owner is compared by
		// reference.
		var sub = obj as ComponentSubscription<T>;
		if(sub != null) {
			return (sub.Owner == this.Owner && sub.watchedEntity == this.watchedEntity
			   && sub.componentBitmask == this.componentBitmask && sub.componentBitmaskFieldId == this.componentBitmaskFieldId);
		}
		return base.Equals(obj);
	}

	public override int GetHashCode() { return (((((31 * 17 + this.Owner.GetHashCode()) * 17 + this.watchedEntity) * 17 + (int)this.componentBitmask) * 17 + this.componentBitmaskFieldId)); }

	public override string ToString()
	{
		return $"watched entity-component[{pool.GetComponentType()}]: {watchedEntity} bitmaskFieldId:{componentBitmaskFieldId} bitmask:{componentBitmask} Entity[{DebugHelper.instance.GetDebugInfoString(watchedEntity)}]";
	}

	private Action<int, T> creationCallback;
	private Action<int> destructionCallback;
	private Action<int, T> changedCallback;

	private int componentBitmaskFieldId;
	private ulong componentBitmask;
	 private EcsPool<T> pool;
	private IGlobalEcsWorld gworld;
}
}

using System;
using Components;
using Leopotam.EcsLite;

namespace Service.Data
{
public partial class ComponentSubscription<T>
{
	private void SetData(object owner, int entity, Action<int, T> changedCallback, Action<int, T> creationCallback, Action<int> destructionCallback, int options)
	{
		this.watchedEntity       = entity;
		this.changedCallback     = changedCallback;
		this.creationCallback    = creationCallback;
		this.destructionCallback = destructionCallback;
		this.options             = options;

		gworld = global::EcsUtils.GetGlobalEcsWorld(entity);
		pool   = EcsWorld.GetPackedWorld(entity).GetPool<T>();
		(componentBitmaskFieldId, componentBitmask) = pool.BitmaskInfo;

		// The component may be there before anyone subscribed; with this option the subscriber
		// hears of it at once.
		if ((options & (int)OptionsComponentSubscription.fireCreationIfAlreadyPresent) != 0 && pool.Has(entity))
		{
			_TriggerCreationCallback();
		}
	}

	public override void registerInterest(ref EcsWorld.EntityData.EntityDataBitmask interest)
	{
		interest.SetComponentBit(componentBitmaskFieldId, componentBitmask);
	}

	/// <summary>
	/// The component was removed, or the entity ends. With unsubscribeOnRemoval the
	/// subscription ends with it, else it waits for the component to come back.
	/// </summary>
	public override void _TriggerDestructionCallback()
	{
		if (destructionCallback != null) destructionCallback(watchedEntity);
		if ((options & (int)OptionsComponentSubscription.unsubscribeOnRemoval) != 0) this.Unsubscribe();
	}

	/// <summary>
	/// A created or removed component comes first; else a change of the component while it is
	/// there runs the changed callback.
	/// </summary>
	public override bool _CheckForChangesAndTrigger(ref DirtyComponent dirtyComponent)
	{
		if (base._CheckForChangesAndTrigger(ref dirtyComponent)) return true;

		if (dirtyComponent.IsComponentDirty(componentBitmaskFieldId, componentBitmask) && pool.Has(watchedEntity))
		{
			_TriggerUpdateCallback();
			return true;
		}
		return false;
	}
}
}

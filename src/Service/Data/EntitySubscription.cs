/*
 * Subscribes an owner to a whole entity. During change checks it fires the update callback when
 * the entity has the CHANGED tag. When the entity is destroyed it fires the destruction callback
 * and then unsubscribes itself.
 */
using System;
using Components;

namespace Service.Data
{
public class EntitySubscription : DataSubscriptionBase
{
	/// <summary>
	/// Reports any change on the entity that carries the CHANGED tag.
	/// </summary>
	public EntitySubscription(object owner, int entity, Action<int> updateCallback, Action<int> destructionCallback = null, int options = 0)
		: base(owner, entity, options) {
		// NB: I think mishandling unsubscription could cause strange behavior so be carefull with default values to ensure we are correctly unsubscribing!
		this.watchedEntity      = entity;
		this.updateCallback     = updateCallback;
		this.destructionCallback = destructionCallback;
		// The entity's world is resolved once here and reused by every change check.
		gworld                   = global::EcsUtils.GetGlobalEcsWorld(entity);
	}

	public override void _TriggerCreationCallback() { }
	public override void _TriggerUpdateCallback()
	{
		if(updateCallback != null) updateCallback(watchedEntity);
	}

	public         override void _TriggerDestructionCallback()
	{
		if(destructionCallback != null) destructionCallback(watchedEntity);
		// Unsubscribing after the callback removes this subscription from the owner registry and
		// from the entity's watch component.
		this.Unsubscribe();
	}

	public override bool Equals(object obj)
	{
		// Only the owner and the entity are compared, so two entity subscriptions of one owner on
		// one entity are equal and share a hash code.
		var sub = obj as EntitySubscription;
		if(sub != null) {
			return (sub.Owner == this.Owner && sub.watchedEntity == this.watchedEntity);
		}
		return base.Equals(obj);
	}

	public override int GetHashCode()
	{
		return (((31 + this.Owner.GetHashCode()) * 17 + this.watchedEntity) * 17);
	}

	public override string ToString() { return $"watched entity: {watchedEntity}"; }
	public override void registerInterest(ref Leopotam.EcsLite.EcsWorld.EntityData.EntityDataBitmask interest) { interest.tagBitMask |= EntityTagBits.CHANGED; }

	public override bool _CheckForChangesAndTrigger(ref DirtyComponent dirtyComponent)
	{
		// When the base check reports true, this returns false without reading the tags.
		if(base._CheckForChangesAndTrigger(ref dirtyComponent)) return false;

		var entityData = gworld.GetEntityData(watchedEntity);
		if(entityData.HasTagMask(EntityTagBits.CHANGED))
		{
			_TriggerUpdateCallback();
			return true;
		}
		return false;
	}

	System.Action<int> updateCallback;
	System.Action<int> destructionCallback;
	IGlobalEcsWorld gworld;
}
}

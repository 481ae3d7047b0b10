/*
 * Base class for data subscriptions. It stores the owner, the watched entity, the options and a
 * state value, and it performs unsubscription. Unsubscribe detaches the subscription from the
 * owner registry in the data service and from the entity's data watch component, deleting that
 * component when no subscriptions remain.
 */
using Components;
using Leopotam.EcsLite;

namespace Service.Data
{
public abstract partial class DataSubscriptionBase : IDataSubscription, IUnsubscribable
{
    private int state;
    public object Owner { get; }
    public int    State => state;
    protected int options;
    public int    Options => options;
    protected int watchedEntity;
    public int WatchedEntity { get { return watchedEntity; } }
    public DataSubscriptionBase(System.Object owner, int entity, int options)
    {
        Owner         = owner;
        watchedEntity = entity;
        this.options  = options;
        // New subscriptions start in state 1; _SetDestroyed overwrites the whole state with 4.
        state         = 1;
    }

    public virtual void Unsubscribe()
    {
        // Returns early for a subscription that is inactive, destroyed or already marked. A
        // destruction callback that has already unsubscribed therefore makes a later
        // UnsubscribeAll skip this entry.
        if(!IsActive || IsDestroyed || IsMarkedForDestruction) return;
        _SetStateBits(STATE_MARKEDFORDESTRUCTION);
        
        IObservableData.dataservice._RemoveSubscriptionFromOwner(Owner, this);

        var entity = this.watchedEntity;

        //REMARK:  not sure if this unsubscription is valid, because if the subscription bitmask is 0 the observer
        //         will also delete itself properly.
        // A world cleared by a load keeps the entity alive without its watch component.
        if (EcsWorld.IsEntityWorldAlive(entity) && EcsWorld.IsPackedEntityAlive(entity) && Components.MWAGlobal.HasDataWatchComponent(entity))
        {
            ref var dataWatchComponent = ref Components.MWAGlobal.GetDataWatchComponent(entity);
            dataWatchComponent.RemoveSubscription(this);
            if(dataWatchComponent.SubscriptionAmount == 0)
                Components.MWAGlobal.DelDataWatchComponent(entity);
        }
    }


    public void _SetDestroyed()
    {
        state = 4;
    }

    public abstract void _TriggerUpdateCallback();
    public abstract void _TriggerCreationCallback();
    public abstract void _TriggerDestructionCallback();
    public abstract void registerInterest(ref EcsWorld.EntityData.EntityDataBitmask interest);
}
}

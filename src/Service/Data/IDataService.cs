using Framework;
using Framework.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Utils;
using Components;

namespace Service.Data;

using global::Generator;
using Gamestate;
using Service.FileSystem;

/// <summary>
/// Subscriptions are grouped by owner object, and the stored callbacks keep that owner reachable
/// until UnsubscribeAll or per-subscription removal.
/// </summary>
[EZService]
public interface IDataService : IService
{
    /// <summary>
    /// The new() constraint lets a missing entry be created when createIfNotPresent is true; with
    /// the default false nothing is created.
    /// </summary>
    T Get<T>(bool createIfNotPresent = false) where T : new();
    /// <summary>
    /// The store is keyed by Type, so it holds at most one instance per data type.
    /// </summary>
    Dictionary<Type, object> __GetDataStore();




    /**
     * Used to store the instance data in the dataprovider file structure
     */
    bool SaveData(SaveSessionGS.Context ctx, bool createMetaFile = true);

    // streaming assets are compressed
    bool LoadData(string filename, bool useStream = false);



    /// <summary>
    /// EcsLite entity ids are per world, so the same int can name different entities; the world
    /// tells them apart.
    /// </summary>
    bool IsEntityWatched(int entity, IGlobalEcsWorld world);
    /// <summary>
    /// Subscribe to an observable entity with multiple tags.
    /// </summary>
    /// <param name="owner">Owner object for the subscription</param>
    /// <param name="entity">Entity to subscribe to</param>
    /// <param name="tagMask">Tag to subscribe to</param>
    /// <param name="updateCallback">The callback will be called when the entity is changed and it's still present.
    /// <br/>This will not fire when the subscribed entity is destroyed with tags set to change, only if it's just updated but still present.</param>
    /// <returns>A subscription object</returns>
    IDataSubscription SubscribeToTags(
        object owner,
        int entity,
        ulong tagMask,
        Action<int, Bitmask, Bitmask> updateCallback,
        Action<int> onEntityDestruction = null);

    /// <summary>
    /// Subscribe to an observable entity with multiple tags.
    /// </summary>
    /// <param name="owner">Owner object for the subscription</param>
    /// <param name="entity">Entity to subscribe to</param>
    /// <param name="options">Options for the subscription: example{ fireCreationIfAlreadyPresent = true, unsubscribeOnRemoval = true, powerData_noPooling = false } </param>
    /// <param name="tagMask">Tag to subscribe to</param>
    /// <param name="updateCallback">The callback will be called when the entity is changed and it's still present.
    /// <br/>This will not fire when the subscribed entity is destroyed with tags set to change, only if it's just updated but still present.</param>
    /// <returns>A subscription object</returns>
    IDataSubscription SubscribeToTags(
        object owner,
        int entity,
        OptionsTagSubscription options,
        ulong tagMask,
        Action<int, Bitmask, Bitmask> updateCallback,
        Action<int> onEntityDestruction = null);

    /// <summary>
    /// Subscribes an observer to a specific entity and returns a IUnsubscribable object for easy removal.
    /// </summary>
    /// <param name="owner">Owner object for the subscription</param>
    /// <param name="entity">Entity to subscribe to</param>
    /// <param name="updateCallback">The callback will be called when the entity is changed and it's still present.
    /// <br/>This will not fire when the subscribed entity is destroyed with tags set to change, only if it's just updated but still present.</param>
    /// <returns>A subscription object</returns>
    IDataSubscription SubscribeToEntity(object owner, int entity, Action<int> updateCallback, Action<int> destructionCallback = null);

    /// <summary>
    /// Subscribes an observer to a specific entity and returns a IUnsubscribable object for easy removal.
    /// </summary>
    /// <param name="owner">Owner object for the subscription</param>
    /// <param name="entity">Entity to subscribe to</param>
    /// <param name="options">Options for the subscription: example{ fireCreationIfAlreadyPresent = true, unsubscribeOnRemoval = true } </param>
    /// <param name="updateCallback">The callback will be called when the entity is changed and it's still present.
    /// <br/>This will not fire when the subscribed entity is destroyed with tags set to change, only if it's just updated but still present.</param>
    /// <returns>A subscription object</returns>
    IDataSubscription SubscribeToEntity(object owner, int entity, OptionsEntitySubscription options, Action<int> updateCallback, Action<int> destructionCallback = null);

    /// <summary>
    /// entities is params and must come last, so both callbacks have no defaults here, unlike the
    /// single-entity overload.
    /// </summary>
    List<IDataSubscription> SubscribeToEntities(object owner, OptionsEntitySubscription options, Action<int> updateCallback, Action<int> destructionCallback, params int[] entities);

    /// <summary>
    /// Subscribes an observer to a specific entity and component and returns a IUnsubscribable object for easy removal.
    /// </summary>
    /// <typeparam name="T">The component to subscribe to</typeparam>
    /// <param name="owner">Owner object for the subscription</param>
    /// <param name="entity">The entity to subscribe to</param>
    /// <param name="updatecallback">The method to be called</param>
    /// <returns>A subscription object</returns>
    IDataSubscription SubscribeToComponent<T>(object owner, int entity, Action<int, T> updatecallback, Action<int, T> constructionCallback = null, Action<int> destructionCallback = null)
        where T : struct;

    /// <summary>
    /// The params entities array forces constructionCallback and destructionCallback to be given
    /// explicitly, unlike the single-entity overloads.
    /// </summary>
    List<IDataSubscription> SubscribeToComponent<T>(object owner, OptionsComponentSubscription options, Action<int, T> updatecallback, Action<int, T> constructionCallback, Action<int> destructionCallback, params int[] entities)
    where T : struct;

    /// <summary>
    /// Subscribes an observer to a specific entity and component and returns a IUnsubscribable object for easy removal.
    /// </summary>
    /// <typeparam name="T">The component to subscribe to</typeparam>
    /// <param name="owner">Owner object for the subscription</param>
    /// <param name="entity">The entity to subscribe to</param>
    /// <param name="options">Options for the subscription: example{ fireCreationIfAlreadyPresent = true, unsubscribeOnRemoval = true } </param>
    /// <param name="updatecallback">The method to be called</param>
    /// <returns>A subscription object</returns>
    IDataSubscription SubscribeToComponent<T>(object owner, int entity, OptionsComponentSubscription options, Action<int, T> updatecallback, Action<int, T> constructionCallback = null, Action<int> destructionCallback = null)
        where T : struct;

    /// <summary>
    /// Adds a subscription/unsubscribable to the list of subscriptions for the owner and thus allows UnsubscribeAll(owner) to work.
    /// </summary>
    /// <param name="owner">The Observer object</param>
    /// <param name="subscription">The subscription to distribute when UnsubscribeAll() is called</param>
    void _AddSubscriptionToOwner(object owner, IUnsubscribable subscription);

    // queried by other services
    void _RemoveSubscriptionFromOwner(object owner, IUnsubscribable unsubscribable);

    /// <summary>
    /// Returns the subscriptions registered for this owner, including ones added through
    /// _AddSubscriptionToOwner.
    /// </summary>
    List<IUnsubscribable> _GetAllSubscriptionForOwner(object owner);

    int GetAllSubscriptionAmountForOwner(object owner);

    /// <summary>
    /// Unsubscribes and removes all subscriptions that are owned by this named owner object
    /// </summary>
    /// <param name="owner">The observer object that has asked to receive subscriptions in the past</param>
    void UnsubscribeAll(object owner);

    // Do not use this unless for debugging the engineservice. This is not an official API!!!
    void __UnsubscribeAllSubscriptions(bool outputLeakWarning = false);

    /// <summary>
    /// Unsubscribes all components of an entity
    /// </summary>
    /// <param name="owner">The Observer object</param>
    /// <param name="entity">Entity to unsubscribe from</param>
    void UnsubscribeFromEntity(object owner, int entity);

    /// <summary>
    /// entities is params; a call with no entities passes an empty array.
    /// </summary>
    void UnsubscribeFromEntities(object owner, params int[] entities);

    /// <summary>
    /// IObservableData exposes IsDirty and Trigger, so queued observables can be checked and fired
    /// later by ExecuteDirtyObservables.
    /// </summary>
    void QueueDirtyObservable(IObservableData triggerable);

    void ExecuteDirtyObservables();

    /// <summary>
    /// ExecuteEnqueuedTasks' default budget of 0.0166 s is about one frame at 60 fps (1/60 ≈ 0.0167
    /// s).
    /// </summary>
    void CallOnMain(Task func);

    // throttle the execution in case of expensive tasks.
    void ExecuteEnqueuedTasks(float timeThreshold = 0.0166f);

    /// <summary>
    /// The defaults give a 1280×720 image, 921,600 pixels at 16:9; the returned Task must finish
    /// before the file can be relied on.
    /// </summary>
    Task SaveScreenshot(
        FSDomain domain,
        string filename,
        int width = 1280,
        int height = 720,
        Camera camera = null,
        int quality = 90
    );

    /// <summary>
    /// Unsubscribes the observer and removes from memory
    /// <br/>Then sets its reference to null
    /// </summary>
    void UnsubscribeAndSetNull(ref IUnsubscribable subscription);

    /// <summary>
    /// Returned as long, so sizes beyond the int range fit.
    /// </summary>
    long GetMinDiskpaceForSavegame();
    bool CanSaveGame();
}

/*
 * Holds a value that marks itself dirty when it changes, queues itself once on the shared data
 * service, and on Trigger hands the current value to each subscription. A subscription removed
 * while a Trigger pass is running stays listed until the pass ends. The dictionary and list
 * variants mark dirty on each mutating call, because editing the collection in place never goes
 * through the Value setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OdinSerializer;

namespace Service.Data
{
    /// <summary>
    /// One owner's callback on an ObservableData; it is both the handle returned to callers and the
    /// entry that Trigger walks.
    /// </summary>
    public class ObservableDataSubscription<T> : ITriggerable, IUnsubscribable
    {
        private readonly object owner;
        private readonly Action<T> action;
        private ObservableData<T> observableData;

        private bool markedToBeRemoved = false;
        private bool unsubscribed = false;

        public object Owner { get { return owner; } }
        public Action<T> Action { get { return action; } }

        public bool MarkedToBeRemoved { get { return this.markedToBeRemoved; } }
        public bool Unsubscribed { get { return unsubscribed; } }

        public ObservableDataSubscription(ObservableData<T> data, object owner, Action<T> action)
        {
            this.observableData = data;
            this.owner = owner;
            this.action = action;
            // IObservableData.dataservice must be assigned before any subscription is created.
            IObservableData.dataservice._AddSubscriptionToOwner(owner, this);
        }

        public void SetMarkToBeRemoved() { this.markedToBeRemoved = true; }
        public void SetUnsubscribed() { this.unsubscribed = true; }

        /// <summary>
        /// Skips entries that are already unsubscribed but still listed for deferred removal; the
        /// value is read at call time.
        /// </summary>
        public void Trigger()
        {
            if (this.unsubscribed == true)
                return;
            if (this.action != null)
                this.action(observableData.Value);
        }

        public void Unsubscribe()
        {
            this.observableData.Unsubscribe(this);
        }
    }

    public class ObservableDictionary<K, V> : ObservableData<Dictionary<K, V>>
    {
        /// <summary>
        /// A missing key reads as default(V) instead of throwing; writing marks dirty and then
        /// stores the value.
        /// </summary>
        public V this[K key] {
            get {
                V value;
                Value.TryGetValue(key, out value);
                return value;
            }
            set {
                MarkDirty();
                Value[key] = value;
            }
        }
              
        public bool ContainsKey( K key )
        {
            return Value.ContainsKey(key);
        }
    }
    public class ObservableList<T> : ObservableData<List<T>>
    {
        /// <summary>
        /// These mark dirty even when the list did not change, e.g. Remove of an absent item.
        /// </summary>
        public void Add(T t) { Value.Add(t); MarkDirty(); }
        public void Remove(T t) { Value.Remove(t); MarkDirty(); }
        public void RemoveAt(int idx) { Value.RemoveAt(idx); MarkDirty(); }
        public bool Contains(T t) { return Value.Contains(t); }
    }

    [System.Runtime.Serialization.DataContract]
    public class ObservableData<T> : IObservableData, ITriggerable
    {
        #region VALUE
        [OdinSerialize]
        [System.Runtime.Serialization.DataMember]
        private T value;

        public T Value
        {
            get { return this.value; }
            set
            {
                // A null current value is handled; for reference
                // types this compares with Equals, not identity.
                if (EqualityComparer<T>.Default.Equals(this.value, value) == false)
                    MarkDirty();
                this.value = value;
            }
        }

        /// <summary>
        /// Writes through this reference skip MarkDirty, so callers must mark dirty themselves if
        /// subscribers are to be notified.
        /// </summary>
        public ref T ValueRef { get { return ref this.value; } }

        [System.Runtime.Serialization.OnDeserialized]
        private void AfterDeserialization(System.Runtime.Serialization.StreamingContext ctx)
        {
        }
        #endregion

        /// <summary>
        /// Created lazily, together with the deferred-removal list, on the first SubscribeTo; null
        /// is treated as no subscribers.
        /// </summary>
        [System.NonSerialized] public List<ObservableDataSubscription<T>> observers = null;
        private List<ObservableDataSubscription<T>> removeObserversAfterProcess;

        private bool inProgress = false;
        public bool InProgress { get { return inProgress; } }


        /// <summary>
        /// Keeps the data queued at most once until Trigger clears the flag; it is not serialized,
        /// so loaded data starts clean.
        /// </summary>
        [System.NonSerialized] bool isDirty = false;
        public bool IsDirty { get { return isDirty; } }

        public ObservableData(T initialvalue)
        {
            this.value = initialvalue;
            this.isDirty = false;
        }

        /// <summary>
        /// Activator.CreateInstance needs T to have a public parameterless constructor unless T is
        /// a value type.
        /// </summary>
        public ObservableData() : this((T)Activator.CreateInstance(typeof(T))) { }

        /// <summary>
        /// Rejects a second live subscription from the same owner or with an equal delegate;
        /// entries already marked for removal are ignored. With triggerOnSetup the callback runs at
        /// once, called directly rather than through the subscription.
        /// </summary>
        public IUnsubscribable SubscribeTo(object owner, Action<T> subscriptionCallback, bool triggerOnSetup = true)
        {
            if (this.observers == null)
            {
                this.observers = new List<ObservableDataSubscription<T>>();
                this.removeObserversAfterProcess = new List<ObservableDataSubscription<T>>();
            }

            for (int i = 0, iMax = this.observers.Count; i < iMax; ++i)
            {
                var observer = this.observers[i];
                if (observer.MarkedToBeRemoved == true)
                    continue;
                if (observer.Owner == owner)
                    throw new Exception(String.Format("ObserverableData[{0}] already attached to this this owner[{1}]", this, owner));
                if (observer.Action == subscriptionCallback)
                    throw new Exception(String.Format("ObserverableData[{0}] already has an owner[{1}] with the same callback.", this, owner));
            }

            var obsv = new ObservableDataSubscription<T>(this, owner, subscriptionCallback);
            this.observers.Add(obsv);

            if (triggerOnSetup == true)
            {
                subscriptionCallback(this.value);
            }
            return obsv;
        }

        public bool HasSubscription(object owner)
        {
            if (this.observers == null)
                return false;
            for (int i = 0, iMax = this.observers.Count; i < iMax; ++i)
                if (this.observers[i].Owner == owner)
                    return true;
            return false;
        }

        /// <summary>
        /// Neither marks dirty nor clears the dirty flag, so subscribers see the new value only on
        /// a later Trigger.
        /// </summary>
        public void SetValueWithoutNotify(T value)
        {
            this.value = value;
        }

        public void Unsubscribe(ObservableDataSubscription<T> subscription)
        {
            Unsubscribe(subscription, false);
        }

        /// <summary>
        /// Outside a Trigger pass the entry is removed from the list and from the data service's
        /// record for its owner at once. During a pass it is only marked and queued, so the loop
        /// over observers is not changed under it. force lets Trigger finish those marked entries,
        /// which the plain overload skips.
        /// </summary>
        public void Unsubscribe(ObservableDataSubscription<T> subscription, bool force)
        {
            if (subscription.MarkedToBeRemoved == true && force == false)
                return;
            if (inProgress == false)
            {
                this.observers.Remove(subscription);
                IObservableData.dataservice._RemoveSubscriptionFromOwner(subscription.Owner, subscription);
            }
            else
            {
                subscription.SetMarkToBeRemoved();
                this.removeObserversAfterProcess.Add(subscription);
            }
            subscription.SetUnsubscribed();

        }

        /// <summary>
        /// Removes the last matching entry at once, even during a Trigger pass or if it is already
        /// marked, and throws when the owner has none.
        /// </summary>
        public void Unsubscribe(object owner)
        {
            for (int i = observers.Count - 1; i >= 0; --i)
            {
                ObservableDataSubscription<T> observer = observers[i];
                if (observers[i].Owner == owner)
                {   //more than one subscription with the same owner is an error
                    IObservableData.dataservice._RemoveSubscriptionFromOwner(owner, observer);
                    observer.SetUnsubscribed();
                    observers.RemoveAt(i);
                    return;
                }
            }
            throw new Exception("Tried to unsubscribe owner that wasn't subscribed at all!");
        }

        /// <summary>
        /// Queues only on the clean-to-dirty transition; further changes before the next Trigger
        /// add nothing.
        /// </summary>
        public void MarkDirty()
        {
            if (this.isDirty == true)
                return;
            this.isDirty = true;
            IObservableData.dataservice.QueueDirtyObservable(this);
        }

        /// <summary>
        /// The flag is cleared before callbacks run, so a callback that changes the value queues
        /// the data again.
        /// </summary>
        public void Trigger()
        {
            this.isDirty = false;
            if (this.observers == null)
                return;

            // Restoring rather than clearing keeps an outer pass in deferred mode if a callback
            // re-enters Trigger.
            var _prevInProgress = inProgress;
            inProgress = true;
            // Runs from last to first, e.g. [A, B, C] is called as C, B, A.
            for (int i = observers.Count - 1; i >= 0; --i)
            {
                observers[i].Trigger();
            }
            inProgress = _prevInProgress;

            var _removeCount = this.removeObserversAfterProcess.Count;
            if (_removeCount > 0)
            {
                for (int i = 0, iMax = _removeCount; i < iMax; ++i)
                {
                    var obj = this.removeObserversAfterProcess[i];
                    // Forced, because these entries are already marked.
                    Unsubscribe(obj, true);
                }

                this.removeObserversAfterProcess.Clear();
            }

        }

        public override string ToString()
        {
            return string.Format("[{0}] value:{1}[{2}] isDirty:{3} observerCount:{4}", base.ToString(), value, value.GetType().Name, isDirty, this.observers == null ? 0 : this.observers.Count);
        }
    }
}

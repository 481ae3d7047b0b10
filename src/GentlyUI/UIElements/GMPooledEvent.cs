using System;
using System.Collections.Generic;
using GentlyUI.Core;
using UnityEngine.Events;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// The event of a pooled element. TakeBackListeners, run when the element goes back to its
    /// pool, removes the listeners added since, e.g. by an Initialize override that runs again when
    /// the element is handed out again; those of an OnInitialize or AfterInitialize, which run once
    /// in the element's life, stay, as do persistent ones.
    /// </summary>
    [Serializable]
    public class GMPooledEvent : UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> added = new List<UnityAction>();

        public new void AddListener(UnityAction call)
        {
            base.AddListener(call);
            if (UIBase.runningOnce == 0)
                added.Add(call);
        }

        public new void RemoveListener(UnityAction call)
        {
            base.RemoveListener(call);
            added.Remove(call);
        }

        public void TakeBackListeners()
        {
            foreach (UnityAction call in added)
                base.RemoveListener(call);
            added.Clear();
        }
    }

    /// <summary>
    /// GMPooledEvent with an argument.
    /// </summary>
    [Serializable]
    public class GMPooledEvent<T0> : UnityEvent<T0>
    {
        [NonSerialized] readonly List<UnityAction<T0>> added = new List<UnityAction<T0>>();

        public new void AddListener(UnityAction<T0> call)
        {
            base.AddListener(call);
            if (UIBase.runningOnce == 0)
                added.Add(call);
        }

        public new void RemoveListener(UnityAction<T0> call)
        {
            base.RemoveListener(call);
            added.Remove(call);
        }

        public void TakeBackListeners()
        {
            foreach (UnityAction<T0> call in added)
                base.RemoveListener(call);
            added.Clear();
        }
    }
}

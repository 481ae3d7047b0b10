/*
 * Base for a canvas root that finds all UIView children, indexes them by view type, and opens,
 * closes and escapes them according to four overridable tables. The open and close tables cascade:
 * opening or closing a view does the same to the views it lists. The toggle table makes an open
 * wait: a coroutine closes the listed views, polls every 0.1 seconds until none is open or
 * transitioning, then opens the target. Pending waits are kept per view type in delayRoutines, so
 * a newer open or escape replaces an older one. Nothing works until OnInitialize has found a
 * Canvas and set initialized.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GentlyUI.Core;
using Service.UI;
using UnityEngine.Pool;
using Framework.Services;

namespace UserInterface
{
    public abstract class UIRoot : UIBase
    {
        [InjectService]
        protected IUIService uiService;
        
        /// <summary>
        /// Empty defaults; subclasses override the properties below to supply their tables.
        /// </summary>
        private Dictionary<string, List<string>> openDefinition = new Dictionary<string, List<string>>();
        private Dictionary<string, List<string>> closeDefinition = new Dictionary<string, List<string>>();
        private Dictionary<string, List<string>> toggleDefinition = new Dictionary<string, List<string>>();
        private Dictionary<string, string> escapeDefinition = new Dictionary<string, string>();
        
        protected List<UIView> views;
        protected Dictionary<string, UIView> viewLUT;

        /// <summary>
        /// Holds one pending open coroutine per view type; StartDelayRoutine and StopDelayedRoutine
        /// keep at most one entry per key.
        /// </summary>
        private Dictionary<string, IEnumerator> delayRoutines;
        
        private bool initialized;
        private bool closingAllViews;
        private Canvas canvas;

        public abstract void RegisterCanvasRoot();

        [Tooltip("Returns true if the ui root is currently closing all views.")]
        public bool ClosingAllViews => closingAllViews;
        protected virtual Dictionary<string, List<string>> OpenDefinition => openDefinition;
        protected virtual Dictionary<string, List<string>> CloseDefinition => closeDefinition;
        protected virtual Dictionary<string, List<string>> ToggleDefinition => toggleDefinition;
        protected virtual Dictionary<string, string> EscapeDefinition => escapeDefinition;

        public Canvas Canvas => canvas;
        
        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            canvas = GetComponent<Canvas>();
            if (canvas == null)
            {
                Debug.LogError("A ui root requires a canvas!");
                return;
            }

            // Includes inactive children. Each ViewType must be unique, since Dictionary.Add
            // throws on a repeated key.
            UIView[] localViews = GetComponentsInChildren<UIView>(true);
            views = new List<UIView>();
            viewLUT = new Dictionary<string, UIView>();
            delayRoutines = new Dictionary<string, IEnumerator>();

            int count = localViews.Length;
            for (int i = 0; i < count; i++)
            {
                UIView localView = localViews[i];
                localView.InitializeView();
                views.Add(localView);
                viewLUT.Add(localView.ViewType, localView);
            }

            RegisterCanvasRoot();
            
            initialized = true;
        }

        protected void RegisterView(UIView view)
        {
            // Unlike OnInitialize, a view whose type is already known is ignored here rather than
            // rejected.
            if (!viewLUT.ContainsKey(view.ViewType))
            {
                views.Add(view);
                viewLUT.Add(view.ViewType, view);
            }
        }
        
        public void BroadcastDataToView(string viewType, object data)
        {
            if (viewLUT.ContainsKey(viewType))
            {
                viewLUT[viewType].BroadcastDataToView(data);
            }
        }

        public virtual bool OpenView(string viewType, object data = null)
        {
            // Returns false before initialization or for an unknown view type. True means the open
            // was done or scheduled, not that the view is open yet.
            if (!initialized) return false;
            
            if (viewLUT.ContainsKey(viewType))
            {
                if (ToggleDefinition.ContainsKey(viewType))
                {
                    StartDelayRoutine(viewType, OpenViewWithToggleDefinition(viewType, ToggleDefinition[viewType], data));
                }
                else
                {
                    OpenViewWithoutToggleDefinition(viewType, data);
                }

                return true;
            }

            return false;
        }

        private void OpenViewWithoutToggleDefinition(string viewType, object data = null)
        {
            UIView view = viewLUT[viewType];
            OnOpenView(view, data);
        }

        private void OnOpenView(UIView view, object data)
        {
            // Cancels any pending delayed open of this view and drops its delayRoutines entry
            // before opening.
            StopDelayedRoutine(view.ViewType);
            
            view.OpenView(data);
                
            if (OpenDefinition.ContainsKey(view.ViewType))
            {
                List<string> otherViews = OpenDefinition[view.ViewType];
                for (int i = 0, n = otherViews.Count; i < n; i++)
                {
                    var otherView = otherViews[i];
                    StopDelayedRoutine(otherView);
                    // Goes through the public OpenView, so a listed view with its own toggle entry
                    // opens only after its own wait; e.g. opening Main in the main menu root also
                    // opens News.
                    OpenView(otherViews[i]);
                }
            }
        }
        
        private IEnumerator OpenViewWithToggleDefinition(string viewToOpen, List<string> viewsToClose, object data = null)
        {
            // Only views that exist on this root are closed and waited on; unknown names in the
            // list are skipped.
            List<UIView> otherViews = new List<UIView>();

            for (int i = 0, n = viewsToClose.Count; i < n; i++)
            {
                string otherViewType = viewsToClose[i];

                UIView otherView = GetView(otherViewType);

                if (otherView != null)
                {
                    StopDelayedRoutine(otherViewType);
                    CloseView(otherViewType);
                    otherViews.Add(otherView);
                }
            }

            // Polls every 0.1 seconds until each closed view has finished closing, including its
            // transition.
            while (AnyViewOpenOrTransitioning(otherViews))
            {
                yield return new WaitForSeconds(0.1f);
            }

            OpenViewWithoutToggleDefinition(viewToOpen, data);
            // Clears this routine's own entry once the open is done.
            delayRoutines.Remove(viewToOpen);
        }

        public void CloseView(string viewType)
        {
            if (!initialized) return;
            
            if (viewLUT.ContainsKey(viewType))
            {
                UIView view = viewLUT[viewType];
                // Closing an already closed view does nothing. The listed views are closed before
                // the view itself, e.g. closing Main closes News first in the main menu root.
                if (!view.IsOpen) return;

                if (CloseDefinition.ContainsKey(viewType))
                {
                    CloseOtherViews(CloseDefinition[viewType]);
                }
                
                view.CloseView();
                return;
            }
        }
        
        private void StartDelayRoutine(string viewType, IEnumerator enumerator)
        {
            // Stops any earlier routine for the key first, so Add never meets a duplicate key.
            StopDelayedRoutine(viewType);
            delayRoutines.Add(viewType, enumerator);
            StartCoroutine(enumerator);
        }

        private void StopDelayedRoutine(string viewType)
        {
            if (delayRoutines.ContainsKey(viewType))
            {
                StopCoroutine(delayRoutines[viewType]);
                delayRoutines.Remove(viewType);
            }
        }

        private void CloseOtherViews(List<string> otherViews)
        {
            for (int i = 0, n = otherViews.Count; i < n; i++)
            {
                CloseView(otherViews[i]);
            }
        }

        public void CloseAllViews(System.Action callback = null, List<string> ignoreViews = null)
        {
            if (!initialized) return;
            
            // The flag is cleared in OnAllViewsClosed, which this method reaches only when a
            // callback is given.
            closingAllViews = true;

            for (int i = 0, n = views.Count; i < n; i++)
            {
                UIView view = views[i];

                if (ignoreViews == null || !ignoreViews.Contains(view.ViewType))
                {
                    CloseView(view.ViewType);
                }
            }

            if (callback != null)
            {
                // StartCoroutine needs an active object, so an inactive root runs the callback at
                // once without waiting for transitions.
                if (IsRootActiveAndEnabled())
                {
                    StartCoroutine(CloseAllViewsWithCallback(callback, ignoreViews));
                    OnCloseAllViewsStarted();
                }
                else
                {
                    OnCloseAllViewsStarted();
                    callback();
                    OnAllViewsClosed();
                }
            }
        }

        protected virtual void OnCloseAllViewsStarted()
        {
            
        }

        protected virtual void OnAllViewsClosed()
        {
            closingAllViews = false;
        }

        public void EscapeView(string viewType, bool waitForViewToClose = true)
        {
            // A mapped but empty escape target counts as none, and the view is just closed.
            if (TryGetEscapeViewForView(viewType, out string escapeView) && !string.IsNullOrEmpty(escapeView))
            {
                if (waitForViewToClose)
                {
                    // Keyed under the escape target, so it replaces any pending open of that view.
                    // The target opens after viewType has fully closed, without applying the
                    // target's own toggle entry.
                    StartDelayRoutine(escapeView, OpenViewWithToggleDefinition(escapeView, new List<string> {viewType}));
                }
                else
                {
                    CloseView(viewType);
                    var toOpen = GetView(escapeView);
                    // Opens the target immediately through the UI service instead of this root's
                    // toggle logic.
                    uiService.OpenView(toOpen, null, false);
                }
            }
            else
            {
                CloseView(viewType);
            }
        }

        private IEnumerator CloseAllViewsWithCallback(System.Action callback, List<string> ignoreViews = null)
        {
            // Pooled list, returned to the pool after the wait.
            var _views = CollectionPool<List<UIView>, UIView>.Get();
            _views.AddRange(views);

            if (ignoreViews != null)
            {
                int ignoreViewsCount = ignoreViews.Count;
                // Walks backwards so removals skip no entry, and stops once as many views have
                // been removed as there are ignore entries.
                for (int i = _views.Count - 1; i >= 0; i--)
                {
                    UIView view = _views[i];
                    if (ignoreViews.Contains(view.ViewType))
                    {
                        _views.Remove(view);
                        ignoreViewsCount--;

                        if (ignoreViewsCount == 0) break;
                    }
                }
            }
            
            while (AnyViewOpenOrTransitioning(_views))
            {
                yield return new WaitForSeconds(0.1f);
            }
            
            _views.Clear();
            CollectionPool<List<UIView>, UIView>.Release(_views);
            
            OnAllViewsClosed();
            // The flag is cleared before the callback runs, so the callback sees ClosingAllViews
            // as false.
            callback();
        }

        public bool AnyViewOpenOrTransitioning(List<UIView> _views = null)
        {
            // With no list given, checks every view of this root.
            _views ??= views;
            
            for (int i = 0, n = _views.Count; i < n; i++)
            {
                UIView view = _views[i];
                if (view.IsOpen || view.TransitionRunning)
                {
                    return true;
                }
            }

            return false;
        }

        public List<UIView> GetAllViews()
        {
            // Returns the live list, not a copy.
            return views;
        }

        public bool IsViewOpen(string viewType)
        {
            if (!initialized) return false;
            return viewLUT.ContainsKey(viewType) && viewLUT[viewType].IsOpen;
        }

        public UIView GetView(string viewType)
        {
            if (!initialized) return null;
            
            if (viewLUT.ContainsKey(viewType))
            {
                return viewLUT[viewType];
            }

            return null;
        }

        private void SetupView(UIView view, string viewType, System.Type uiDefinitionToSpawn = null)
        {
            view.Setup(this, viewType, uiDefinitionToSpawn);
            view.gameObject.name = view.ViewType;
            RegisterView(view);
        }
        
        public bool TryGetEscapeViewForView(string viewToClose, out string escapeView)
        {
            // escapeView is empty whenever the method returns false.
            escapeView = string.Empty;
            
            if (EscapeDefinition.ContainsKey(viewToClose))
            {
                escapeView = EscapeDefinition[viewToClose];
                return true;
            }

            return false;
        }

        public bool HasEscapeView(string viewToClose)
        {
            return EscapeDefinition.ContainsKey(viewToClose);
        }
        
        public List<string> GetViewsFromOpenDefinitionOfView(string viewType, bool includeOriginalView = true)
        {
            // E.g. for Main in the main menu root this yields Main and News; with
            // includeOriginalView false it yields just News.
            List<string> results = new List<string>();

            if (includeOriginalView)
            {
                results.Add(viewType);
            }
            
            if (OpenDefinition.ContainsKey(viewType))
            {
                results.AddRange(OpenDefinition[viewType]);
            }

            return results;
        }

        public bool IsRootActiveAndEnabled()
        {
            // Checks only the game object, not whether this component is enabled.
            return gameObject.activeInHierarchy;
        }
        
        public bool EscapeFirstView()
        {
            // Escapes only the first open view found in the table's enumeration order, and reports
            // whether one was found.
            foreach (var keyValue in EscapeDefinition)
            {
                var view = GetView(keyValue.Key);
                if (view.IsOpen)
                {
                    if (!string.IsNullOrEmpty(keyValue.Value))
                    {
                        EscapeView(view.ViewType);
                        return true;
                    }
                    else
                    {
                        CloseView(view.ViewType);
                        return true;
                    }
                }
            }

            return false;
        }

        public void ResetAllViews()
        {
            for (int i = 0, n = views.Count; i < n; i++)
            {
                UIView view = views[i];
                view.ResetView();
            }
            
            // Hook for subclasses, called after every view has been reset.
            OnResetAllViews();
        }

        public virtual void OnResetAllViews()
        {
            
        }
    }
}

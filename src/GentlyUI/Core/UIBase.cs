using UnityEngine;
using UnityEngine.EventSystems;

namespace GentlyUI.Core
{
    /// <summary>
    /// Base of every GentlyUI component. Initializes once (OnInitialize on Awake or on the first
    /// explicit Initialize call, AfterInitialize on Start) and registers itself with the UIManager
    /// while enabled when it is an IUITickable.
    /// </summary>
    public class UIBase : UIBehaviour
    {
        RectTransform rectTransform;
        bool initialized;
        bool afterInitialized;
        bool registeredTickable;

        /// <summary>
        /// Above 0 while an OnInitialize or AfterInitialize runs: they run once in an element's
        /// life, so the listeners they add to a pooled element stay when it goes back to its pool
        /// (GMPooledEvent).
        /// </summary>
        internal static int runningOnce;

        public RectTransform RectTransform
        {
            get
            {
                if (rectTransform == null)
                {
                    rectTransform = transform as RectTransform;
                }
                return rectTransform;
            }
        }

        public bool IsInitialized => initialized;

        protected override void Awake()
        {
            base.Awake();
            if (!initialized)
            {
                Initialize();
            }
        }

        protected override void Start()
        {
            base.Start();
            if (!initialized)
            {
                Initialize();
            }
            if (!afterInitialized)
            {
                afterInitialized = true;
                runningOnce++;
                try { AfterInitialize(); } finally { runningOnce--; }
            }
        }

        /// <summary>
        /// Runs OnInitialize the first time it is called, with the game's services injected first
        /// (an element whose Initialize override injects them after this base call reads them in
        /// OnInitialize).
        /// </summary>
        public virtual void Initialize()
        {
            if (initialized)
                return;

            initialized = true;
            Framework.Core.GetInstance()?.InjectServicesFor(this, true);
            runningOnce++;
            try { OnInitialize(); } finally { runningOnce--; }
        }

        protected virtual void OnInitialize() { }

        protected virtual void AfterInitialize() { }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this is IUITickable tickable && UIManager.Instance != null)
            {
                UIManager.Instance.RegisterUITickable(tickable);
                registeredTickable = true;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (registeredTickable)
            {
                registeredTickable = false;
                if (UIManager.Instance != null)
                {
                    UIManager.Instance.UnregisterUITickable((IUITickable)this);
                }
            }
        }

        public virtual void ToggleUI(bool show)
        {
            if (gameObject.activeSelf != show)
            {
                gameObject.SetActive(show);
            }
        }

        public void Enable()
        {
            ToggleUI(true);
        }

        public void Disable()
        {
            ToggleUI(false);
        }
    }
}

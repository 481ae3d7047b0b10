using System;
using System.Collections.Generic;
using GentlyUI.Animation;
using GentlyUI.Core;
using UnityEngine;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// Shows and hides its object with a transition (fade, slide and scale from the hidden state of
    /// its preset). OnShow runs when a show has finished, OnHide when a hide has finished, after
    /// which the object is deactivated.
    /// </summary>
    public class GMAnimatedContainer : UIBase, IPooledUIResetter
    {
        /// <summary>
        /// Every container whose transition is currently running.
        /// </summary>
        public static List<GMAnimatedContainer> runningTransitions = new List<GMAnimatedContainer>();

        [SerializeField] private ContainerAnimationPreset preset = new ContainerAnimationPreset();
        [SerializeField] private bool deactivateWhenHidden = true;

        public Action OnShow;
        public Uween.Callback OnHide;

        CanvasGroup canvasGroup;
        Vector2 shownPosition;
        Vector2 appliedPosition;
        Vector3 shownScale = Vector3.one;
        bool shown = true;
        bool transitionRunning;
        float progress = 1f;

        public bool TransitionRunning => transitionRunning;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            shownPosition = appliedPosition = RectTransform.anchoredPosition;
            shownScale = RectTransform.localScale;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // A transition cannot run on an inactive object, so it ends right away.
            if (transitionRunning)
            {
                EndTransition(false);
            }
        }

        /// <summary>
        /// Uses the preset from now on; applyImmediately puts the container into the current state
        /// of the new preset at once.
        /// </summary>
        public void ApplyStatePreset(ContainerAnimationPreset preset, bool applyImmediately)
        {
            Initialize();
            this.preset = preset ?? new ContainerAnimationPreset();
            if (applyImmediately)
            {
                Apply(progress);
            }
        }

        public void ShowContainer(bool instant = false)
        {
            Initialize();
            shown = true;
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            StartTransition(instant || !gameObject.activeInHierarchy || preset.showDuration <= 0f);
        }

        public void HideContainer(bool instant = false)
        {
            Initialize();
            shown = false;
            StartTransition(instant || !gameObject.activeInHierarchy || preset.hideDuration <= 0f);
        }

        /// <summary>
        /// Jumps to the end of the running transition.
        /// </summary>
        public void SkipTransition()
        {
            EndTransition(true);
        }

        void EndTransition(bool allowDeactivate)
        {
            progress = shown ? 1f : 0f;
            Apply(progress);
            FinishTransition(allowDeactivate);
        }

        public void CreatePooledUICache() { }

        /// <summary>
        /// A pooled container comes back shown.
        /// </summary>
        public void ResetPooledUI()
        {
            Initialize();
            shown = true;
            transitionRunning = false;
            runningTransitions.Remove(this);
            progress = 1f;
            Apply(progress);
            if (canvasGroup != null)
            {
                canvasGroup.blocksRaycasts = true;
            }
        }

        void StartTransition(bool instant)
        {
            if (canvasGroup != null)
            {
                canvasGroup.blocksRaycasts = shown;
            }

            if (instant)
            {
                SkipTransition();
                return;
            }

            if (!transitionRunning)
            {
                transitionRunning = true;
                runningTransitions.Add(this);
            }
        }

        void Update()
        {
            if (!transitionRunning)
                return;

            float duration = shown ? preset.showDuration : preset.hideDuration;
            float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
            progress = Mathf.MoveTowards(progress, shown ? 1f : 0f, step);
            Apply(progress);

            if (Mathf.Approximately(progress, shown ? 1f : 0f))
            {
                FinishTransition(true);
            }
        }

        void Apply(float t)
        {
            float eased = 1f - (1f - t) * (1f - t);
            // A place given from outside since the last step (a docked view placed at its target)
            // is where the container shows.
            if (RectTransform.anchoredPosition != appliedPosition)
            {
                shownPosition = RectTransform.anchoredPosition;
            }
            RectTransform.anchoredPosition = appliedPosition = shownPosition + preset.hiddenOffset * (1f - eased);
            RectTransform.localScale = shownScale * Mathf.Lerp(preset.hiddenScale, 1f, eased);
            if (canvasGroup != null)
            {
                canvasGroup.alpha = Mathf.Lerp(preset.hiddenAlpha, 1f, eased);
            }
        }

        void FinishTransition(bool allowDeactivate)
        {
            transitionRunning = false;
            runningTransitions.Remove(this);

            if (shown)
            {
                OnShow?.Invoke();
            }
            else
            {
                if (allowDeactivate && deactivateWhenHidden && gameObject.activeSelf)
                {
                    gameObject.SetActive(false);
                }
                OnHide?.Invoke();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using GentlyUI.Core;
using UnityEngine;
using UnityEngine.UI;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// One visual part of an element (background, icon, label, glow). For each visual state it
    /// holds a color tint, an alpha and a scale, and tweens its graphic towards the values of the
    /// state it is put into. The owner advances the tween with DoTweenUpdate while UpdateTweens is
    /// true.
    /// </summary>
    public class GMVisualElement : UIBase
    {
        public enum VisualState
        {
            None,
            Default,
            Normal,
            Highlighted,
            Pressed,
            Selected,
            Disabled,
            Hidden,
            Visible,
            UIOutOfFocus,
        }

        [Serializable]
        public class StateStyle
        {
            public VisualState state;
            public Color tint = Color.white;
            public float alpha = 1f;
            public Vector3 scale = Vector3.one;
        }

        [SerializeField] private Graphic targetGraphic;
        [SerializeField] private CanvasGroup targetCanvasGroup;
        [SerializeField] private float transitionDuration = 0.1f;
        [SerializeField] private List<StateStyle> stateStyles = new List<StateStyle>();

        GMSelectable owner;
        Color authoredColor = Color.white;
        Color? overrideColor;
        VisualState currentState = VisualState.None;

        bool tweening;
        float tweenTime;
        Color fromColor, toColor;
        float fromAlpha, toAlpha;
        Vector3 fromScale, toScale;


        /// <summary>
        /// True while a transition is still running; the owner then calls DoTweenUpdate.
        /// </summary>
        public bool UpdateTweens => tweening;

        public bool TransitionRunning => tweening;

        public void Initialize(GMSelectable owner)
        {
            this.owner = owner;
            Initialize();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (targetGraphic == null)
            {
                targetGraphic = GetComponent<Graphic>();
            }
            if (targetGraphic != null)
            {
                authoredColor = targetGraphic.color;
            }
        }

        /// <summary>
        /// Replaces the base color the state tints apply to.
        /// </summary>
        public void SetDefaultColor(Color color)
        {
            Initialize();
            overrideColor = color;
            ApplyState(currentState, true);
        }

        /// <summary>
        /// Goes back to the color the graphic was authored with.
        /// </summary>
        public void ResetOverrideColors()
        {
            Initialize();
            overrideColor = null;
            ApplyState(currentState, true);
        }

        public void EnableVisualElement(bool enable)
        {
            ToggleUI(enable);
        }

        public void SetState(VisualState state, bool setImmediately = false)
        {
            Initialize();
            currentState = state;
            ApplyState(state, setImmediately || transitionDuration <= 0f || !gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Advances the running transition by the unscaled frame time.
        /// </summary>
        public void DoTweenUpdate()
        {
            if (!tweening)
                return;

            tweenTime += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(tweenTime / transitionDuration);
            Apply(Color.Lerp(fromColor, toColor, t), Mathf.Lerp(fromAlpha, toAlpha, t), Vector3.Lerp(fromScale, toScale, t));

            if (t >= 1f)
            {
                tweening = false;
            }
        }

        void ApplyState(VisualState state, bool immediately)
        {
            StateStyle style = GetStyle(state);
            Color baseColor = overrideColor ?? authoredColor;
            Color targetColor = baseColor * style.tint;
            float targetAlpha = style.alpha;
            Vector3 targetScale = style.scale;

            // Without a canvas group the alpha goes into the color of the graphic.
            if (targetCanvasGroup == null)
            {
                targetColor.a *= targetAlpha;
                targetAlpha = 1f;
            }

            if (immediately)
            {
                tweening = false;
                Apply(targetColor, targetAlpha, targetScale);
                return;
            }

            fromColor = targetGraphic != null ? targetGraphic.color : targetColor;
            fromAlpha = targetCanvasGroup != null ? targetCanvasGroup.alpha : 1f;
            fromScale = transform.localScale;
            toColor = targetColor;
            toAlpha = targetAlpha;
            toScale = targetScale;
            tweenTime = 0f;
            tweening = true;
        }

        StateStyle GetStyle(VisualState state)
        {
            for (int i = 0; i < stateStyles.Count; i++)
            {
                if (stateStyles[i].state == state)
                    return stateStyles[i];
            }

            StateStyle fallback = new StateStyle { state = state };
            if (state == VisualState.Hidden)
            {
                fallback.alpha = 0f;
            }
            return fallback;
        }

        void Apply(Color color, float alpha, Vector3 scale)
        {
            if (targetCanvasGroup != null)
            {
                targetCanvasGroup.alpha = alpha;
                if (targetGraphic != null)
                {
                    targetGraphic.color = color;
                }
            }
            else if (targetGraphic != null)
            {
                targetGraphic.color = color;
            }
            transform.localScale = scale;
        }
    }
}

/*
 * Floating info marker placed over a world position that plays an entry animation: it rises, grows
 * and fades in over the same duration and curve.
 */
using Uween;
using UnityEngine;

namespace UserInterface
{
    public class UIInfoBlob : UIBaseEZ2
    {
        [Space]
        [SerializeField]
        private float         inDistance = 15;
        [SerializeField]
        private float         inDuration = 1;
        [SerializeField]
        private CanvasGroup   canvasGroup;
        [SerializeField] [Space]
        private float         initialScale = .75f;
        [SerializeField]
        private AnimationCurve inCurve;

        private Tween[] tweens = new Tween[3];

        private Vector3? targetPos;

        public void Setup(Vector3 worldPosition, RectTransform vanishingTarget = null)
        {
            // The world point is converted into the parent's local space, and the element starts
            // at initialScale and fully transparent. The three tweens then move it up by
            // inDistance, scale it to 1 and fade it to alpha 1 over inDuration.
            RectTransform.localPosition = transform.parent.InverseTransformPoint(worldPosition);
            RectTransform.localScale = Vector3.one * initialScale;
            canvasGroup.alpha = 0;
            
            tweens[0] = TweenXY.Add(gameObject, inDuration, RectTransform.localPosition + Vector3.up * inDistance).
                              EaseCustomCurve(inCurve);
            tweens[1] = TweenSXY.Add(gameObject, inDuration, 1).
                              EaseCustomCurve(inCurve, onUpdate:false);
            tweens[2] = TweenCanvasGroupA.Add(gameObject, inDuration, 1).
                              EaseCustomCurve(inCurve);
        }
    }
}

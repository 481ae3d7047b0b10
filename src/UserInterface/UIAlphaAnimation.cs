/*
 * Pulses the object's alpha from alphaRange.x to alphaRange.y with a Uween tween that reflects and
 * repeats without end, each half-cycle lasting duration / 2; disabling the object pauses its
 * tweens.
 */
using UnityEngine;
using Uween;

namespace UserInterface
{
    public class UIAlphaAnimation : MonoBehaviour
    {

        #region Inspector

        [SerializeField] float duration = 3f;
        [SerializeField] private Vector2 alphaRange;

        #endregion Inspector

        private void OnEnable()
        {
                TweenA.Add(gameObject, duration / 2f, alphaRange.y)
                    .From(alphaRange.x)
                    .Reflect()
                    .Repeat(-1);
        }

        private void OnDisable()
        {
            gameObject.PauseTweens();
        }
    }
}

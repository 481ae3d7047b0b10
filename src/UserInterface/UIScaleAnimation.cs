/*
 * While enabled, loops the object's X and Y scale back and forth between scaleRange.x and
 * scaleRange.y. Each direction takes duration / 2, so a full cycle takes duration. OnDisable
 * pauses the tweens.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Uween;

namespace UserInterface
{
    public class UIScaleAnimation : MonoBehaviour
    {
        public float duration = 3.0f;
        public Vector2 scaleRange = new(1.0f, 1.2f);

        private void OnEnable()
        {
             TweenSXY.Add(gameObject, duration / 2, scaleRange.y)
                .From(scaleRange.x).Reflect().Repeat();
        }

        private void OnDisable()
        {
            FluentSyntax.PauseTweens(gameObject);
        }
    }
}

/*
 * Spins the transform around its negative local Z axis at speed degrees per unscaled second, so
 * pausing with timeScale does not stop it; when rotateInSteps is positive it turns in jumps of 360
 * / rotateInSteps degrees.
 */
using UnityEngine;

namespace UserInterface
{
    public class RotatingUI : MonoBehaviour
    {
        public float speed = 50f;
        [Tooltip("Set to > 0 to rotate in steps")]
        public int rotateInSteps;

        private float step;
        private float currentStep;

        private void Awake()
        {
            // Computed once, so a later change to rotateInSteps in the inspector does not change
            // the step size.
            step = 360f / rotateInSteps;
        }

        public void SetSpeed(float speed) => this.speed = speed;

        private void Update()
        {
            if (rotateInSteps > 0)
            {
                // Example: speed 50 and rotateInSteps 8 give a 45-degree step, about one jump
                // every 0.9 seconds, and at most one jump per frame.
                currentStep += Time.unscaledDeltaTime * speed;
                if (currentStep >= step)
                {
                    transform.Rotate(Vector3.back * step, Space.Self);
                    currentStep -= step;
                }
            }
            else
            {
                transform.Rotate(Vector3.back * Time.unscaledDeltaTime * speed, Space.Self);
            }
        }

        public void ResetRotation()
        {
            transform.localRotation = Quaternion.identity;
        }
    }
}

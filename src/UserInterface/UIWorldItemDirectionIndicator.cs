/*
 * Places an arrow marker at the screen edge, pointing toward a world position that is off screen,
 * and hides it while that position is on screen. SetWorldPosition stores the target and refreshes
 * at once; UpdateIndicator can then be called again with a counter-scale. Points behind the camera
 * are first mirrored in front of it, so their projection lands on the side where the target lies.
 */
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface {
    public class UIWorldItemDirectionIndicator : GMSelectableStyled {
        [SerializeField] private Transform arrow;
        private Vector3 worldPosition;
        /// <summary>
        /// Margin in screen pixels kept between the marker and each screen edge.
        /// </summary>
        private float edgePadding = 100;
        private Canvas canvas;
        
        protected override void OnInitialize() {
            canvas = GetComponentInParent<Canvas>();
            base.OnInitialize();
        }

        public void SetWorldPosition(Vector3 worldPosition) {
            this.worldPosition = worldPosition;
            UpdateIndicator(1);
        }

        public void UpdateIndicator(float counterScale = 1) {
            Vector3 worldPositionFront = GetFrontVector(worldPosition, GentlyUI.UIManager.UICamera);
            Vector3 targetScreenspace = GentlyUI.UIManager.UICamera.WorldToScreenPoint(worldPositionFront);
            Vector2 trueTargetPos = new Vector2(targetScreenspace.x, targetScreenspace.y);
            // Example: on a 1920 by 1080 screen, a target at (2500, 500) clamps to (1820, 500),
            // and the arrow then points along (1, 0), to the right.
            Vector2 clampPosition = new Vector2(Mathf.Clamp(trueTargetPos.x, edgePadding, Screen.width - edgePadding), Mathf.Clamp(trueTargetPos.y, edgePadding, Screen.height - edgePadding));

            if (ShowIndicator(trueTargetPos)) {
                if (!gameObject.activeSelf) {
                    gameObject.SetActive(true);
                }

                float distanceFromScreen = Vector3.Distance(canvas.transform.position, GentlyUI.UIManager.UICamera.transform.position);
                Vector3 newPosition = GentlyUI.UIManager.UICamera.ScreenToWorldPoint(new Vector3(clampPosition.x, clampPosition.y, distanceFromScreen));
                transform.position = newPosition;
                transform.forward = (GentlyUI.UIManager.UICamera.transform.position - canvas.transform.position).normalized;
                transform.localScale = Vector3.one * counterScale;

                Vector2 diff = (trueTargetPos - clampPosition).normalized;
                arrow.rotation = Quaternion.LookRotation(transform.forward, Vector3.Cross(transform.forward, diff));
            }
            else if (gameObject.activeSelf) {
                gameObject.SetActive(false);
            }
        }

        private Vector3 GetFrontVector(Vector3 position, Camera camera) {
            Vector4 relative = camera.worldToCameraMatrix * new Vector4(position.x, position.y, position.z, 1);
            // Camera space looks along negative z, so a negative z is already in front and is
            // returned unchanged; otherwise flipping z mirrors the point to the front while
            // keeping its x and y.
            if (relative.z < 0) {
                return position;
            }
            
            Matrix4x4 flipMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1));
            return camera.cameraToWorldMatrix * flipMatrix * relative;
        }

        private bool ShowIndicator(Vector3 screenpos) {
            // True when the target is on or past any screen edge.
            return screenpos.x <= 0 || screenpos.y <= 0 || screenpos.x >= Screen.width || screenpos.y >= Screen.height;
        }
    }
}

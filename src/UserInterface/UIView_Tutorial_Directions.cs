/*
 * Points the player toward the first minimap ping when that spot lies outside the viewport, and
 * its button moves the camera dolly there. UpdatePings reads the pings whenever the view is opened
 * or receives data, and it closes the view when there are none. Tick then re-projects the target
 * each frame. If the target falls outside the viewport, the indicator is clamped to the viewport
 * edge, its arrow is rotated toward the target and the button is anchored on that edge. If the
 * target is inside the viewport, the indicator is hidden.
 */
namespace UserInterface
{
    using Framework.Services;
    using Service.GameplayCamera;
    using Service.IngameUI;
    using Service.Localization;
    using UnityEngine;
    using GentlyUI;

    public class UIView_Tutorial_Directions : UIView, IUITickable
    {
        public override string ViewType => "DIRECTIONS";

        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IGameplayCameraService gameplayCameraService;
        [InjectService] private ILocalizationService localizationService;

        [SerializeField] private RectTransform viewport;
        [SerializeField] private RectTransform directionsObject;
        [SerializeField] private RectTransform arrow;
        [SerializeField] private UIButton button;
        [SerializeField] private RectTransform buttonRectT;

        /// <summary>
        /// Null when no ping is known; FocusPosition and UpdateArrow then do nothing.
        /// </summary>
        private Vector3? targetPosition;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            button.SetClickCallback(this.FocusPosition);
        }

        private void FocusPosition()
        {
            if (this.targetPosition.HasValue)
            {
                this.gameplayCameraService.SetCameraDollyPosition(this.targetPosition.Value);
            }
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            UpdatePings();
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);
            UpdatePings();
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            this.targetPosition = null;
        }

        public void UpdatePings()
        {
            var pings = this.ingameUIService.GetCurrentMinimapPingPosition("Minimap");

            if (pings != null && pings.Count > 0)
            {
                // Only the first ping is used.
                this.targetPosition = pings[0];
                this.UpdateArrow();
            }
            else
            {
                this.targetPosition = null;
                this.uiService.CloseView(CanvasType.Tutorial, this.ViewType);
            }
        }

        public void Tick(float unscaledDeltaTime)
        {
            this.UpdateArrow();
        }

        private void UpdateArrow()
        {
            if(this.targetPosition.HasValue)
            {
                // Projected through GetFrontVector, so a target behind the camera still yields a
                // usable screen position.
                var screenPos = UIManager.UICamera.WorldToScreenPoint(GetFrontVector(this.targetPosition.Value));

                if (!RectTransformUtility.RectangleContainsScreenPoint(this.viewport, screenPos, UIManager.UICamera))
                {
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(this.viewport, screenPos, UIManager.UICamera, out var localPoint);

                    // Clamped into the viewport rect so the indicator sits on the edge, e.g. with
                    // xMin -960 and xMax 960 a point at x 1400 becomes 960.
                    localPoint.x = Mathf.Clamp(localPoint.x, this.viewport.rect.xMin, this.viewport.rect.xMax);
                    localPoint.y = Mathf.Clamp(localPoint.y, this.viewport.rect.yMin, this.viewport.rect.yMax);
                    this.directionsObject.anchoredPosition = localPoint;

                    // Direction from the indicator's screen position to the target's; Atan2 gives
                    // degrees counter-clockwise from +x, e.g. a diff of (0,1) gives 90.
                    var diff = (Vector2) (screenPos - UIManager.UICamera.WorldToScreenPoint(this.directionsObject.position)).normalized;
                    var rot = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
                    this.arrow.localRotation = Quaternion.Euler(0, 0, rot);

                    if (!this.directionsObject.gameObject.activeSelf)
                        this.directionsObject.gameObject.SetActive(true);

                    // Normalizes the clamped point to 0..1 across the viewport, e.g. x at xMax
                    // gives 1. Used as both anchor and pivot with a zero offset, the button sits
                    // inside the viewport on the edge nearest the target.
                    var buttonAnchor1 = Mathf.InverseLerp(viewport.rect.xMin, viewport.rect.xMax, localPoint.x);
                    var buttonAnchor2 = Mathf.InverseLerp(viewport.rect.yMin, viewport.rect.yMax, localPoint.y);

                    this.buttonRectT.anchorMin = this.buttonRectT.anchorMax = new Vector2(buttonAnchor1, buttonAnchor2);
                    this.buttonRectT.pivot = this.buttonRectT.anchorMin;
                    this.buttonRectT.anchoredPosition = Vector2.zero;
                }
                else
                {
                    if (this.directionsObject.gameObject.activeSelf)
                        this.directionsObject.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Transforms into camera space, where a camera looks down -z, so z &lt; 0 means in front
        /// and the position is returned unchanged. Otherwise z is flipped to mirror the point in
        /// front of the camera before converting back to world space.
        /// </summary>
        private Vector3 GetFrontVector(Vector3 position)
        {
            Camera camera = UIManager.UICamera;
            Vector4 cameraSpace = camera.worldToCameraMatrix * new Vector4(position.x, position.y, position.z, 1);

            if (cameraSpace.z < 0.0f)
                return position;
            
            Matrix4x4 scale = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1));

            return camera.cameraToWorldMatrix * scale * cameraSpace;
        }

        public void SetDirectionsLabel(int titleLocaHash)
        {
            this.button.SetLabel(this.localizationService.GetLocalization(titleLocaHash));
        }
    }
}

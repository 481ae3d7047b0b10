/*
 * Shows a floating text label that rises and fades out over three seconds. Data received at open
 * or by broadcast restarts the animation. The label is anchored either to the terrain point under
 * the pointer, which is re-projected each tick so the label follows the camera, or to the
 * pointer's fixed screen position. Tick advances the animation and deactivates the label when it
 * finishes; an inactive label is the idle state.
 */
#region

using Framework.Services;
using GentlyUI;
using Service.Input;
using Service.Terrain;
using UnityEngine;

#endregion

namespace UserInterface
{
    public class UIView_OverlayFlyUp : UIView, IUITickable
    {
        #region SERVICES

        [InjectService] private IInputService inputService;
        [InjectService] private ITerrainService terrainService;

        #endregion

        #region PARAMETERS SERIALIZED

        [SerializeField] private RectTransform flyUp;
        [SerializeField] private CanvasGroup flyUpCanvasGroup;

        [SerializeField] private UITextComponent textOutput;

        #endregion

        #region Constants and Statics

        private const float FLYUP_DURATION = 3f;
        private const float FLYUP_DISTANCE = 20f;

        #endregion

        #region PARAMETERS

        public override string ViewType => "OverlayFlyUp";

        #endregion

        #region FIELDS

        /// <summary>
        /// Animation progress from 0 to 1. It drives both the fade and the upward offset.
        /// </summary>
        private float currentAnimationValueNormalized;
        private bool usePointerWorldPosition;
        private Vector3 worldStartPos;

        #endregion

        protected override void OnInitializeView()
        {
            base.OnInitializeView();
            flyUp.gameObject.SetActive(false);
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            OnDataReceived(data);
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);

            OnDataReceived(data);
        }

        private void OnDataReceived(object data)
        {
            if (data is UIView_OverlayFlyUpData casted)
            {
                Setup(casted);
            }
        }

        private void Setup(UIView_OverlayFlyUpData data)
        {
            usePointerWorldPosition = data.usePointerWorldPosition;

            Vector2 anchoredPos;

            if (data.usePointerWorldPosition)
            {
                worldStartPos = terrainService.GetPositionAtPointer();
                // Viewport coordinates run from 0 to 1, so they serve directly as anchors and
                // place the label at that fraction of the parent rect. The conversion to Vector2
                // drops the depth component.
                anchoredPos = UIManager.UICamera.WorldToViewportPoint(worldStartPos);
            }
            else
            {
                anchoredPos = UIManager.UICamera.ScreenToViewportPoint(inputService.GetCurrentInputState().pointerPosition);
            }

            // With both anchors on the same point and a zero anchored position, the label's pivot
            // sits exactly on that point.
            flyUp.anchorMin = flyUp.anchorMax = anchoredPos;
            flyUp.anchoredPosition = Vector2.zero;

            textOutput.color = data.textColor;

            textOutput.SetTextByLocaHash(data.locaKey);

            flyUpCanvasGroup.alpha = 1f;
            // New data arriving mid-animation restarts the fade and rise from the beginning.
            currentAnimationValueNormalized = 0f;

            flyUp.gameObject.SetActive(true);
        }

        public void Tick(float unscaledDeltaTime)
        {
            // An inactive label means no animation is running, so Tick does nothing.
            if (!flyUp.gameObject.activeSelf)
            {
                return;
            }

            if (currentAnimationValueNormalized < 1f)
            {
                // For example, at 60 fps the delta is about 0.0167, giving a step of about
                // 0.00556. That takes about 180 ticks to reach 1 over three seconds, while alpha
                // goes from 1 to 0 and the offset from 0 to 20 units.
                currentAnimationValueNormalized += 1f / FLYUP_DURATION * unscaledDeltaTime;
                flyUpCanvasGroup.alpha = 1f - currentAnimationValueNormalized;

                if (usePointerWorldPosition)
                {
                    // Re-projected every tick so a world-anchored label stays over its terrain
                    // point while the camera moves.
                    var viewportPoint = (Vector2)UIManager.UICamera.WorldToViewportPoint(worldStartPos);
                    flyUp.anchorMin = flyUp.anchorMax = viewportPoint;
                }

                flyUp.anchoredPosition = Vector2.up * FLYUP_DISTANCE * currentAnimationValueNormalized;

                // The last step can overshoot 1 slightly; the label is deactivated on that same
                // tick.
                if (currentAnimationValueNormalized >= 1f)
                {
                    flyUp.gameObject.SetActive(false);
                }
            }
        }
    }
}

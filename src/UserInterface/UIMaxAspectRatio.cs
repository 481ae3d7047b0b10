/*
 * Limits this element's width so it never exceeds a chosen aspect ratio of the screen height. The
 * ratio comes from the UI clamping game option. It is reapplied whenever that option or the screen
 * size changes, through subscriptions made in OnEnable and dropped in OnDisable.
 */
using Framework;
using Framework.Services;
using Service.Data;
using Service.Options;
using Service.UI;
using UnityEngine;

namespace UserInterface
{
    public class UIMaxAspectRatio : UIBaseEZ2
    {
        /// <summary>
        /// The parent lookup includes inactive objects and runs only while no canvas is cached;
        /// with no parent canvas the scale is taken as 1.
        /// </summary>
        private float CanvasScale
        {
            get
            {
                // cache this field because of GetComponentInParent calls
                if (canvas == null)
                {
                    canvas = GetComponentInParent<Canvas>(true);
                }

                if (canvas != null)
                {
                    return canvas.scaleFactor;
                }

                return 1f;
            }
        }

        [InjectService] private IUIService uiService = default;
        [InjectService] private IOptionsService optionService = default;

        [SerializeField] private Vector2Int aspectRatio = new Vector2Int(22, 9);

        private IUnsubscribable screenSizeSubscription;
        private IUnsubscribable clampingSubscription;
        private Canvas canvas;

        /// <summary>
        /// Subscriptions are made only when none is held. OnDisable unsubscribes and nulls them, so
        /// each enable cycle subscribes afresh.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            if (screenSizeSubscription == null)
            {
                screenSizeSubscription = uiService.GetScreenSizeChangedObservable().SubscribeTo(this, OnScreenSizeChanged);
            }

            if (clampingSubscription == null)
            {
                clampingSubscription = optionService.GetGameOptions().UIClampingMode.SubscribeTo(this, OnClampingChanged, true);
            }
        }

        /// <summary>
        /// Index 0 sets 99:9, a ratio of 11, so the screen's own ratio wins in ApplyClamping for
        /// any screen narrower than that. Indices outside 0 to 2 leave the current ratio unchanged.
        /// </summary>
        private void OnClampingChanged(int newClampingIndex)
        {
            if (newClampingIndex == 0)
            {
                SetMaxAspectRatio(new Vector2Int(99, 9));
            }
            else if (newClampingIndex == 1)
            {
                SetMaxAspectRatio(new Vector2Int(21, 9));
            }
            else if (newClampingIndex == 2)
            {
                SetMaxAspectRatio(new Vector2Int(16, 9));
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (screenSizeSubscription != null)
            {
                screenSizeSubscription.Unsubscribe();
                screenSizeSubscription = null;
            }

            if (clampingSubscription != null)
            {
                clampingSubscription.Unsubscribe();
                clampingSubscription = null;
            }
        }

        private void OnScreenSizeChanged(Vector2 screenSize)
        {
            ApplyClamping();
        }

        /// <summary>
        /// Takes the smaller of the target ratio and the screen ratio, then turns pixels into
        /// canvas units by dividing by the canvas scale. Example: a 2560 x 1080 screen with 16:9
        /// gives min(1.78, 2.37) = 1.78. The width is then 1080 * 1.78 = 1920 pixels, or 960 units
        /// at canvas scale 2.
        /// </summary>
        private void ApplyClamping()
        {
            float maxRatio = Mathf.Min((float)aspectRatio.x / aspectRatio.y, (float)Screen.width / Screen.height);
            float width = (Screen.height * maxRatio) / CanvasScale;
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }


        public void SetMaxAspectRatio(Vector2Int aspectRatio)
        {
            this.aspectRatio = aspectRatio;

            ApplyClamping();
        }
    }
}

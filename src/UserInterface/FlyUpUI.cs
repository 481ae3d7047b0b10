using System;
using GentlyUI;
using Service.GameplayCamera;
using Framework.Services;
using UnityEngine;

namespace UserInterface
{
	/// <summary>
	/// Class for handling the Fly Up UI elements.
	/// </summary>
	public class FlyUpUI : UIBaseEZ2, IUITickable
	{
		//dependencies
		[InjectService] protected IGameplayCameraService gameplayCameraService;
		
		[SerializeField] private float displayTime = 3f;
		[SerializeField] private float flyDistance = 10f;
		[SerializeField] private float baseDistance = 10f;
		/// <summary>
		/// The scale is interpolated with the camera zoom value, from x to y.
		/// </summary>
		[Tooltip("x = Scale when fully zoomed out\r\ny = Scale when fully zoomed in")]
		[SerializeField] private Vector2 scalingRange = Vector2.one;
		[SerializeField] private CanvasGroup visuals;
		[SerializeField] private AnimationCurve animationCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
		
        private float displayTimer;
        private float animationValue;
        private Action returnCallback;
        private Vector3 initialPosition;
        private Vector3 worldPosition;
        
        /// <summary>
        /// Initializes all elements.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            visuals.blocksRaycasts = false;
            visuals.interactable = false;
        }

        /// <summary>
        /// Triggers the Fly Up UI.
        /// </summary>
        /// <param name="worldPosition">The world position to show the FlyUp.</param>
        /// <param name="returnCallback">The callback to return the UI element back to the pool.</param>
        public virtual void Setup(Vector3 worldPosition, Action returnCallback)
        {
	        this.returnCallback = returnCallback;
	        initialPosition = worldPosition;
	        displayTimer = 0f;
	        animationValue = 0;
	        
			// The label starts baseDistance above the given position; Tick adds the fly distance
			// on top of that.
			SetWorldPosition(worldPosition + Vector3.up * (baseDistance));
        }

        /// <summary>
        /// Updates the screen space positions.
        /// </summary>
        private void SetWorldPosition(Vector3 worldPosition)
        {
            this.worldPosition = worldPosition;
            UpdateWorldUI();
        }

        /// <summary>
        /// Called every tick if this FlyUp is in use. Animates the FlyUp.
        /// </summary>
        public void Tick(float unscaledDeltaTime)
        {
	        displayTimer += unscaledDeltaTime;
	        // The timer is divided by displayTime to get progress from 0 to 1, which is then
	        // shaped by the curve.
	        animationValue = animationCurve.Evaluate(displayTimer / displayTime);
	        Vector3 newPosition = initialPosition + Vector3.up * (baseDistance) + Vector3.up * animationValue * flyDistance;
			SetWorldPosition(newPosition);
			
	        if (displayTimer >= displayTime)
	        {
		        // The pool callback runs before OnFlyUpFinished, so subclasses run their code
		        // after the element was handed back.
		        returnCallback.Invoke();
		        OnFlyUpFinished();
	        }
        }
        
        /// <summary>
        /// Updates the visibility and screen space position.
        /// </summary>
        protected void UpdateWorldUI()
        {
	        Vector3 viewportPoint = UIManager.UICamera.WorldToViewportPoint(worldPosition);
	        
	        if (IsPositionInViewport((Vector2) viewportPoint))
	        {
		        // The label fades as it rises: at an animation value of 0.75 its alpha is 0.25.
		        visuals.alpha = Mathf.Clamp01(1 - animationValue);
		        RectTransform.position = worldPosition;
		        RectTransform.localRotation = Quaternion.identity;
		        RectTransform.localScale = Vector3.one * Mathf.Lerp(scalingRange.x, scalingRange.y, gameplayCameraService.GetCurrentZoom());
		        
		        /*
		         * The further the object, the more value we get from the WorldToScreenPoint.
		         * As such, using it as a fake Sibling ID means that higher values will be behind, and lower ones in front.
		         * It's cheaper than any UI calculations to know which item needs to be in front, and it's enough for our case.
		         */
		        Vector3 screenPoint =  UIManager.UICamera.WorldToScreenPoint(worldPosition);
		        // Higher screen y gives a more negative value that is clamped to 0, so lower
		        // points on screen get higher sibling indices and are drawn in front.
		        RectTransform.SetSiblingIndex(Mathf.Max(0,-Mathf.CeilToInt(screenPoint.y * 100)));
	        }
	        else if (visuals.blocksRaycasts)
	        {
				visuals.alpha = 0;
	        }
        }

        /// <summary>
        /// Callback that is called once we do a return callback.
        /// </summary>
        protected virtual void OnFlyUpFinished()
        {
            
        }

        /// <summary>
        /// Checks if view space coordinates are in the viewport.
        /// </summary>
        /// <param name="viewportPosition">The position in viewport space.</param>
        /// <returns>True if the position lies within the viewport.</returns>
        private bool IsPositionInViewport(Vector2 viewportPosition)
        {
	        // A margin of 0.1 beyond each viewport edge still counts as inside, so labels near the
	        // border do not pop out of view.
	        if (viewportPosition.x < -0.1f) return false;
	        if (viewportPosition.x > 1.1f) return false;
	        if (viewportPosition.y < -0.1f) return false;
	        if (viewportPosition.y > 1.1f) return false;

	        return true;
        }
    }
}

/*
 * Places a clickable icon at a world point or entity and shows or hides it. Setup stores the
 * entity and bounds, makes a click select the entity, applies the height offset and can follow the
 * entity's TransformComponent. SetWorldPosition and LateUpdate both call UpdateWorldUI to refresh
 * placement. Visibility depends on two flags, allowedToShow and isPositionInViewport. It runs
 * through an animated container when the visuals carry one, and through the CanvasGroup alpha
 * otherwise. ResetPooledUI drops callbacks, the subscription, the entity and the tooltip so a
 * pooled instance can be set up again.
 */
using System;
using Components;
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Service.GameplayCamera;
using Service.Data;
using Service.UI;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using Service.SelectEntity;

namespace UserInterface
{
	public partial class WorldUI : GMButton , ITooltip, UIServiceImpl.IIgnorePointerOverUI
	{
		[InjectService]
		protected IGameplayCameraService gameplayCameraService;
		[InjectService]
		protected IUIService uiService;
		[InjectService]
		protected ISelectEntityService selectEntityService;
		[InjectService]
		protected IDataService dataService;

		public enum WorldUIMode
		{
			Flat,
			Horizontal
		}

		[Tooltip("The mode of the world UI.\r\nFlat = Towards screen.\r\nHorizontal = Horizontally aligned with world.")]
		[SerializeField]
		private WorldUIMode mode;

		[SerializeField]
		private float boundScale = 1f;
		[SerializeField]
		private bool useBoundsForSize;
		[Tooltip("Increase world height if the worldUI should hover above the actual position.")]
		[SerializeField]
		private float addWorldHeight;

		[Tooltip("x = Scale when fully zoomed out\r\ny = Scale when fully zoomed in")]
		[SerializeField]
		private Vector2 scalingRange = Vector2.one;

		[Tooltip("Whether or not the worldUI should change hierarchy order to sort itself with other worldUIs.")]
		[SerializeField]
		private bool doSorting = true;

		[Tooltip("The visuals of this world UI.")]
		[SerializeField]
		private CanvasGroup visuals;

		[Tooltip("If set to true the UI will be positioned at the world position instead of converting the world position to a viewport position. ScalingRange will be ignored.")]
		[SerializeField]
		private bool useRealWorldPosition;

		private GMAnimatedContainer animContainer;
		private TooltipData tooltipData;
		private IUnsubscribable transformSubscription;

		private Bounds bounds;
		private bool allowedToShow = true;
		private bool isPositionInViewport;

		protected Vector3 worldPosition;

		protected int? currentEntity;
		
		private Canvas canvas;

		public override void Initialize()
		{
			base.Initialize();
			
			canvas = this.GetComponentInParent<Canvas>(true);
			Core.GetInstance().InjectServicesFor(this, true);
			if (visuals.TryGetComponent(out animContainer))
			{
				animContainer.Initialize();
			}

			// The element starts hidden, with no animation and raycasts off, until AllowToShow or
			// ShowAnimated is called.
			OnSetInvisible(false);
		}

		public virtual void Setup(int? entity, Vector3 worldPosition, Sprite icon = null, Bounds bounds = default, bool subscribeToTransform = false)
		{
			// A reused instance may still be following an earlier entity, so that subscription is
			// dropped before a new one is set.
			dataService.UnsubscribeAndSetNull(ref transformSubscription);
			this.bounds = bounds;
			currentEntity = entity;

			SetClickCallback(SelectEntity);

			if (useBoundsForSize && mode == WorldUIMode.Flat)
			{
				// In flat mode with useBoundsForSize, the offset becomes the bounds' half height.
				// It is set before SetWorldPosition so the first placement already uses it; with
				// an extents.y of 2, the icon sits 2 units above the given point.
				addWorldHeight = bounds.extents.y;
			}

			SetWorldPosition(worldPosition);
			SetIcon(icon);

			// This needs a non-null entity, because entity.Value throws on null.
			if (subscribeToTransform)
			{
				transformSubscription = dataService.SubscribeToComponent<TransformComponent>(this, entity.Value,
					OptionsComponentSubscription.fireCreationIfAlreadyPresent, (_entity, _transfrom) => {SetWorldPosition(_transfrom._position);},
					(_entity, _transfrom) => {SetWorldPosition(_transfrom._position);}, null);
			}
		}

		protected virtual void SelectEntity()
		{
			if (currentEntity.HasValue)
			{
				selectEntityService.SelectEntity(entity: currentEntity.Value, focusWithCamera: false, addToCurrentSelection: false, updateInspector: true);
			}
		}
		
		public void SetWorldPosition(Vector3 worldPosition)
		{
			// Example: (3, 0, 5) with an addWorldHeight of 1.5 is stored as (3, 1.5, 5).
			worldPosition += Vector3.up * addWorldHeight;
			this.worldPosition = worldPosition;
			UpdateWorldUI();
		}

		private void LateUpdate()
		{
			UpdateWorldUI();
		}

		private void OnSetVisible(bool animate)
		{
			// Showing needs both flags; if either is false, the call leaves the current state
			// untouched.
			if(!allowedToShow || !isPositionInViewport)
				return;
			
			if (animContainer != null)
			{
				animContainer.OnHide = null;
				// The container receives the inverse of animate, so animate true passes false.
				animContainer.ShowContainer(!animate);
			}
			else
			{
				visuals.alpha = 1;
			}
			
			visuals.blocksRaycasts = true;
		}

		private void OnSetInvisible(bool animate)
		{
			if (animContainer != null)
			{
				animContainer.HideContainer(!animate);
			}
			else
			{
				visuals.alpha = 0;
			}
			
			visuals.blocksRaycasts = false;
		}

		public void AllowToShow(bool allowToShow = true, bool animate = true)
		{
			// UpdateWorldUI runs before isPositionInViewport is read below.
			UpdateWorldUI();
			
			this.allowedToShow = allowToShow;
			
			if(allowToShow)
			{
				if(animContainer != null)
				{
					animContainer.OnHide = null;
				}
				if(isPositionInViewport)
				{
					OnSetVisible(animate);
				}
				else
				{
					OnSetInvisible(false);
				}
			}
			else
			{
				OnSetInvisible(animate);
			}
		}

		public void ShowAnimated()
		{
			allowedToShow = true;
			if (animContainer != null)
			{
				animContainer.OnHide = null;
				animContainer.ShowContainer(false);
			}
		}
		
		public void HideAnimated(bool setImmediately, Uween.Callback hideCallback = null)
		{
			allowedToShow = false;
			if (animContainer != null)
			{
				if (hideCallback != null)
				{
					// Callbacks are added with +=, so each call that passes one adds another.
					// Passing null, or calling ResetPooledUI, clears the list.
					animContainer.OnHide += hideCallback;
				}
				else
				{
					animContainer.OnHide = null;
				}
				OnSetInvisible(!setImmediately);
			}
		}

		public RectTransform GetRectTransform()
		{
			return RectTransform;
		}

		private bool IsPositionInViewport(Vector2 viewportPosition)
		{
			// This allows a 10 percent margin past each edge: an x of 1.05 counts as inside, while
			// 1.2 counts as outside.
			return !(viewportPosition.x < -0.1f) && !(viewportPosition.x > 1.1f) && !(viewportPosition.y < -0.1f) && !(viewportPosition.y > 1.1f);
		}
		
		public void SetTooltip(Type tooltipType, object tooltipData)
		{
			this.tooltipData = new TooltipData(RectTransform, tooltipType, tooltipData);
		}

		public void ClearTooltip()
		{
			tooltipData = null;
		}

		public TooltipData GetTooltipData()
		{
			return tooltipData;
		}

		public override void ResetPooledUI()
		{
			base.ResetPooledUI();
			
			if (animContainer != null)
			{
				animContainer.OnHide = null;
				animContainer.OnShow = null;
			}
			
			dataService.UnsubscribeAndSetNull(ref transformSubscription);
			currentEntity = null;
			tooltipData = null;
		}

		public virtual void OnReturn()
		{
		}
	}
}

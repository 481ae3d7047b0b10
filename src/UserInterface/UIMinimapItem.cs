/*
 * Places a marker on the minimap by mapping a world position onto normalized anchor coordinates.
 * The position is either set directly or followed through a subscription to an entity's transform.
 * When used for a point of interest, a subscription shows the marker while its state is positive
 * and hides it otherwise. Tick runs the highlight tweens and turns pointer enter and exit into
 * hover callbacks. ResetPooledUI cancels both subscriptions, the line connection and the callbacks
 * before the item returns to the pool.
 */
using GentlyUI;
using GentlyUI.UIElements;
using Service.IngameUI;
using Service.Input;
using UnityEngine;
using UnityEngine.EventSystems;
using Framework;
using Framework.Services;
using Service.Data;
using Components;
using Service.Terrain;

namespace UserInterface
{
	public class UIMinimapItem : UIBaseEZ2, IUITickable, IPooledUIResetter
	{
		public UILineConnection Connection => connection;
		// ------------------------------------------------------------ //
		// INJECTED SERVICES ------------------------------------------ //
		// ------------------------------------------------------------ //
		[InjectService] IDataService dataService;
		[InjectService] ITerrainService terrainService;
		[InjectService] IInputService inputService;
		// ------------------------------------------------------------ //
		// SERIALIZED FIELDS ------------------------------------------ //
		// ------------------------------------------------------------ //
		[SerializeField] UILineConnection connection;
		[SerializeField] GMVisualElement highlightVisuals;
		// ------------------------------------------------------------ //
		// PRIVATE FIELDS --------------------------------------------- //
		// ------------------------------------------------------------ //
		Vector3 worldPosition;
		/// <summary>
		/// Subscription handles kept so that the item can unsubscribe on a new Setup and on pool
		/// reset.
		/// </summary>
		IUnsubscribable positionSubscription;
		IUnsubscribable poiSubscription;
		int entity;
		public override void Initialize()
		{
			base.Initialize();
			Core.GetInstance().InjectServicesFor(this);
			if (highlightVisuals != null)
			{
				highlightVisuals.Initialize();
			}
			if (TryGetComponent<UIButton>(out UIButton button))
			{
				button.Initialize();
			}
		}
		protected override void OnInitialize()
		{
			base.OnInitialize();
			if (highlightVisuals != null)
			{
				// The item starts with its highlight hidden, and OnEnable later fades it in.
				highlightVisuals.SetState(GMVisualElement.VisualState.Disabled, true);
			}
		}
		protected override void OnEnable()
		{
			base.OnEnable();
			if (highlightVisuals != null)
			{
				highlightVisuals.SetState(GMVisualElement.VisualState.Normal, false);
			}
		}
		protected override void OnDisable()
		{
			base.OnDisable();
			if (highlightVisuals != null)
			{
				highlightVisuals.SetState(GMVisualElement.VisualState.Disabled, true);
			}
		}
		public void Setup(Vector3 worldPosition, bool forcePing = false)
		{
			SetWorldPosition(worldPosition);
			// Snapping to Disabled first and then tweening back to Normal replays the highlight
			// animation, even when the highlight is already visible.
			if (forcePing && highlightVisuals != null)
			{
				highlightVisuals.SetState(GMVisualElement.VisualState.Disabled, true);
				highlightVisuals.SetState(GMVisualElement.VisualState.Normal, false);
			}
		}
		public void Setup(int entity)
		{
			this.entity = entity;
			if (positionSubscription != null)
			{
				// Drops an earlier transform subscription so that a reused item does not follow
				// two entities.
				dataService.UnsubscribeAndSetNull(ref positionSubscription);
			}
			// Because of the fireCreationIfAlreadyPresent option and the same handler for both
			// events, the marker is placed at once and then moved with every transform update.
			positionSubscription = dataService.SubscribeToComponent<TransformComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnTransformUpdate, OnTransformUpdate);
		}
		public void SetupForPOI(int entity, Vector3 worldPosition)
		{
			this.entity = entity;
			SetWorldPosition(worldPosition);
			poiSubscription = dataService.SubscribeToComponent<POIComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnPOIUpdated, OnPOIUpdated);
		}
		System.Action onHover;
		System.Action onUnhover;
		bool isHovered;
		public void SetHoverCallbacks(System.Action onHover, System.Action onUnhover)
		{
			this.onHover = onHover;
			this.onUnhover = onUnhover;
		}

		// ------------------------------------------------------------ //
		// PRIVATE METHODS -------------------------------------------- //
		// ------------------------------------------------------------ //
		void OnPOIUpdated(int entity, POIComponent poiComponent)
		{
			// Any positive POI state shows the marker, while zero or below hides it.
			if (poiComponent.poiState > 0)
			{
				ToggleUI(true);
			}
			else
			{
				ToggleUI(false);
			}
		}
		void OnTransformUpdate(int entity, TransformComponent transformComponent)
		{
			SetWorldPosition(transformComponent._position);
		}

		void SetWorldPosition(Vector3 worldPosition)
		{
			this.worldPosition = worldPosition;
			UpdateUIPosition();
		}

		void UpdateUIPosition()
		{
			// The terrain's x and y sizes scale world x and z into the range -0.5 to 0.5, and
			// adding 0.5 shifts them into anchor space. For example, a 1000 by 1000 terrain with x
			// = 250 and z = -500 gives the anchor (0.75, 0).
			Vector3 multiplier = new Vector3(1f / terrainService.GetTerrainSize().x, 0, 1f / terrainService.GetTerrainSize().y);
			Vector3 offsetPosition = Vector3.Scale(new Vector3(worldPosition.x, 0, worldPosition.z), multiplier);
			RectTransform.anchorMin = RectTransform.anchorMax = new Vector2(offsetPosition.x, offsetPosition.z) + Vector2.one * 0.5f;
			// Both anchors are set to one point and the offset is zeroed, so the item's pivot sits
			// exactly on that point regardless of the parent's size.
			RectTransform.anchoredPosition = Vector2.zero;
		}

		public void Tick(float unscaledDeltaTime)
		{
			if(highlightVisuals != null && highlightVisuals.UpdateTweens)
			{
				highlightVisuals.DoTweenUpdate();
			}
			// Hover tracking only runs once callbacks are set, and each callback fires only on the
			// transition into or out of the rect.
			if (onHover != null)
			{
				// The pointer position is tested against this item's rect in screen space, using
				// the UI camera.
				if (RectTransformUtility.RectangleContainsScreenPoint(RectTransform, inputService.GetCurrentInputState().pointerPosition, UIManager.UICamera))
				{
					if (!isHovered)
					{
						onHover();
						isHovered = true;
					}
				}
				else
				{
					if (isHovered)
					{
						onUnhover();
						isHovered = false;
					}
				}
			}
		}

		public void CreatePooledUICache()
		{
		}

		public void ResetPooledUI()
		{
			dataService.UnsubscribeAndSetNull(ref positionSubscription);
			dataService.UnsubscribeAndSetNull(ref poiSubscription);
			if (connection != null)
			{
				// Cuts the line connection so that a pooled item does not keep pointing at its
				// former target.
				connection.SetConnection(null);
			}
			SetHoverCallbacks(null, null);
		}
	}
}

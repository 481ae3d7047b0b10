using GentlyUI;
using GentlyUI.ModularUI;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
	/// <summary>
	/// This view has even 2 levels. The base level is the view which can contain multiple levels of child views different UIRoots.
	/// The second level would be the main container of this view, which can e.g. contain a title and a body.
	/// This class display the main container at a certain pivot to a target.
	/// </summary>
	public partial class UIViewDocked : UIView, IUITickable
	{
		[SerializeField]
		RectTransform mainContainer;

		[SerializeField]
		string offsetToTarget = "hud_floating";

		[SerializeField]
		string minOffsetToScreenEdge = "hud_floating";

		[SerializeField]
		bool updateAnimatedContainerDynamically;

		[SerializeField]
		bool checkOverlapWithTarget;

		protected UIViewDockedData currentData;

		float targetScale = 1f;

		LayoutGroup mainContainerLayout;

		protected RectTransform MainContainer
		{
			get
			{
				return mainContainer;
			}
		}

		float ScaleFactor
		{
			get
			{
				return uiRoot.Canvas.scaleFactor;
			}
		}

		//e.g. use a vertical layout group
		LayoutGroup MainContainerLayout
		{
			get
			{
				if (mainContainerLayout == null)
				{
					mainContainerLayout = mainContainer.GetComponent<LayoutGroup>();
				}
				return mainContainerLayout;
			}
		}

		//If the view is above the target, the padding bottom offset is applied, Else the padding top in the layout group.
		protected int OffsetToTarget
		{
			get
			{
				return Mathf.RoundToInt(UIManager.UISettings.GetPadding(offsetToTarget) * targetScale * ScaleFactor);
			}
		}

		//This padding is being applied to the left, right and top offset to maintain a minium offset to the edge.
		//Should be applied to the layout group as a padding as well.
		protected int MinOffsetToScreenEdge
		{
			get
			{
				return Mathf.RoundToInt(UIManager.UISettings.GetPadding(minOffsetToScreenEdge) * ScaleFactor);
			}
		}

		#region Data
		//Don't move this function. Child View's OnDataReceived should be called before the parent views OnDataReceived.
		protected override void OnOpenViewStarted(object data = null)
		{
			base.OnOpenViewStarted(data);

			OnDataReceived(data);
		}

		public override void BroadcastDataToView(object data)
		{
			OnDataReceived(data);
		}

		protected virtual void OnDataReceived(object data)
		{
			var uiDockData = data as UIViewDockedData;
			if (uiDockData != null)
			{
				//Ensure all ui elements is positioned correctly (otherwise it can happen that due to layout groups the
				//target's rect isn't set)
				LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransform);
				LayoutRebuilder.ForceRebuildLayoutImmediate(uiDockData.Target);

				currentData = uiDockData;

				// Only the x scale is tracked; Tick compares against it to spot changes.
				targetScale = currentData.Target.localScale.x;

				UpdatePivot();
				UpdatePosition();
				// Pivot is set first, since position and overlap depend on it.
				CheckOverlapWithTarget();

				UpdateAnimatedContainer();
			}
		}
		#endregion

		#region Pivot
		void UpdatePivot()
		{
			var pivot = Vector2.one * 0.5f;

			//When we don't want to center the view on the target but to display it beneeth, we need to adjust the pivot accordingly:

			if (!currentData.CenterOnTarget)
			{
				Vector2 targetScreenPivot = UIManager.UICamera.WorldToScreenPoint(currentData.Target.position);
				// Half of the pivot-scaled width from xMin. With a pivot of 0.5 and a width of
				// 100, that is xMin + 25.
				float xOffset = currentData.Target.rect.xMin + (currentData.Target.rect.width * currentData.Target.pivot.x) * 0.5f; //make the half right (when pivot is at 0.5 the offset should be 0.5)
				float yOffset = currentData.Target.rect.yMin + (currentData.Target.rect.height * currentData.Target.pivot.y) * 0.5f;
				Vector2 targetScreenPivotWithOffset = new Vector2(targetScreenPivot.x + xOffset, targetScreenPivot.y + yOffset); //we want the new view to be exactly centered at the left bottom corner of the config button, hence we need to offset it!
				Vector2 viewPortPosition = UIManager.UICamera.ScreenToViewportPoint(targetScreenPivotWithOffset);

				// Targets in the top third of the viewport get the view below them, so it opens
				// towards the screen centre.
				if (PlaceViewBelowTarget(viewPortPosition))
				{
					pivot = new Vector2(0.5f, 1f);
					MainContainerLayout.padding.top = OffsetToTarget;
					MainContainerLayout.padding.bottom = 0;
				}
				else
				{
					pivot = new Vector2(0.5f, 0f);
					MainContainerLayout.padding.top = 0;
					MainContainerLayout.padding.bottom = OffsetToTarget;
				}
			}

			RectTransform.pivot = pivot;
		}
		#endregion

		void UpdateAnimatedContainer()
		{
			if (!updateAnimatedContainerDynamically || animatedContainer == null)
				return;

			// The container is hidden instantly so the new anchor preset takes effect before the
			// show animation starts.
			animatedContainer.HideContainer(true);

			Vector2 targetScreenPosition = UIManager.UICamera.WorldToScreenPoint(currentData.Target.position);
			if (currentData.CenterOnTarget)
			{
				animatedContainer.ApplyStatePreset(UIManager.UISettings.GetContainerAnimationPresetForAnchor(UIContainerSpawner.Anchor.Middle), true);
			}
			else if (targetScreenPosition.y > Screen.height * 0.5f)
			{
				animatedContainer.ApplyStatePreset(UIManager.UISettings.GetContainerAnimationPresetForAnchor(UIContainerSpawner.Anchor.Bottom), true);
			}
			else
			{
				animatedContainer.ApplyStatePreset(UIManager.UISettings.GetContainerAnimationPresetForAnchor(UIContainerSpawner.Anchor.Top), true);
			}

			animatedContainer.ShowContainer(false);
		}

		/// <summary>
		/// Returns true if the view should be placed below the targeted object.
		/// </summary>
		bool PlaceViewBelowTarget(Vector2 viewportPosition)
		{
			// Viewport y of 2/3 or more means the top third of the screen.
			const float MaxHalf = 2f / 3f;

			return viewportPosition.y >= MaxHalf;
		}

		/// <summary>
		/// Is being triggered every frame from the HUD.
		/// </summary>
		public virtual void Tick(float unscaledDeltaTime)
		{
			if (currentData == null)
				return;

			//Make an update if the target scale changes
			if (!Mathf.Approximately(currentData.Target.localScale.x, targetScale))
			{
				targetScale = currentData.Target.localScale.x;
				UpdatePivot();
				UpdatePosition();
			}
		}
	}

	public class UIViewDockedData
	{
		protected RectTransform target;
		protected bool centerOnTarget;
		protected float maxSize;
		RectTransform anchor;

		/// <summary>
		/// When an anchor is set it replaces the target for all positioning.
		/// </summary>
		public RectTransform Target
		{
			get
			{
				if (IsAnchored)
				{
					return anchor;
				}
				return target;
			}
		}

		public bool CenterOnTarget { get { return centerOnTarget; } }
		public float MaxSize { get { return maxSize; } }

		public bool IsAnchored { get { return anchor != null; } }
		public void SetAnchor(RectTransform anchor)
		{
			this.anchor = anchor;
		}
		public void ClearAnchor()
		{
			anchor = null;
		}

		/// <summary>
		/// A docked view needs positional data when being shown (namely the target and if it should be placed above or beneeth).
		/// </summary>
		public UIViewDockedData(RectTransform target, bool centerOnTarget = false, float maxSize = -1f)
		{
			this.target = target;
			this.centerOnTarget = centerOnTarget;
			this.maxSize = maxSize;
		}
	}
}

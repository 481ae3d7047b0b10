using GentlyUI;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
	public partial class UIViewDocked
	{
		readonly Vector3[] cornerBuffer = new Vector3[4];

		/// <summary>
		/// The width the view takes: the main container's preferred width, kept to the data's
		/// maximum size when one is set.
		/// </summary>
		protected virtual float GetWidth()
		{
			float width = LayoutUtility.GetPreferredSize(mainContainer, 0);
			if (currentData != null && currentData.MaxSize > 0f)
			{
				width = Mathf.Min(width, currentData.MaxSize);
			}
			return width;
		}

		/// <summary>
		/// The height the view takes: the main container's preferred height.
		/// </summary>
		protected virtual float GetHeight()
		{
			return LayoutUtility.GetPreferredSize(mainContainer, 1);
		}

		/// <summary>
		/// Gives the view and its main container the size of GetWidth and GetHeight; a size of zero
		/// or less leaves that axis to the layout.
		/// </summary>
		protected void UpdateSize()
		{
			float width = GetWidth();
			if (width > 0f)
			{
				mainContainer.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
				RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			}

			float height = GetHeight();
			if (height > 0f)
			{
				mainContainer.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
				RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			}
		}

		/// <summary>
		/// Puts the view's pivot on the target: on its centre when centred, else on the middle of
		/// the target edge the view opens from (the bottom edge when the view hangs below, the top
		/// edge otherwise). The view is then kept inside the screen.
		/// </summary>
		protected void UpdatePosition()
		{
			if (currentData == null || currentData.Target == null)
				return;

			GetScreenRect(currentData.Target, out Vector2 targetMin, out Vector2 targetMax);

			Vector2 screenPoint;
			if (currentData.CenterOnTarget)
			{
				screenPoint = (targetMin + targetMax) * 0.5f;
			}
			else if (RectTransform.pivot.y >= 1f)
			{
				screenPoint = new Vector2((targetMin.x + targetMax.x) * 0.5f, targetMin.y);
			}
			else
			{
				screenPoint = new Vector2((targetMin.x + targetMax.x) * 0.5f, targetMax.y);
			}

			MovePivotToScreenPoint(screenPoint);
			KeepInsideScreen();
		}

		/// <summary>
		/// When overlap checking is on and the placed view covers its target, the view is moved
		/// beside the target: to the right when there is room, otherwise to the left.
		/// </summary>
		protected void CheckOverlapWithTarget()
		{
			if (!checkOverlapWithTarget || currentData == null || currentData.Target == null)
				return;

			GetScreenRect(currentData.Target, out Vector2 targetMin, out Vector2 targetMax);
			GetScreenRect(RectTransform, out Vector2 viewMin, out Vector2 viewMax);

			bool overlaps = viewMin.x < targetMax.x && viewMax.x > targetMin.x &&
			                viewMin.y < targetMax.y && viewMax.y > targetMin.y;
			if (!overlaps)
				return;

			float margin = MinOffsetToScreenEdge;
			float width = viewMax.x - viewMin.x;
			Vector2 pivotScreen = RectTransformUtility.WorldToScreenPoint(UIManager.UICamera, RectTransform.position);
			float pivotToLeftEdge = pivotScreen.x - viewMin.x;

			float newLeft = targetMax.x + OffsetToTarget;
			if (newLeft + width > Screen.width - margin)
			{
				newLeft = targetMin.x - OffsetToTarget - width;
			}

			MovePivotToScreenPoint(new Vector2(newLeft + pivotToLeftEdge, pivotScreen.y));
		}

		/// <summary>
		/// Shifts the view so that it keeps the minimum offset to every screen edge.
		/// </summary>
		void KeepInsideScreen()
		{
			GetScreenRect(RectTransform, out Vector2 viewMin, out Vector2 viewMax);

			float margin = MinOffsetToScreenEdge;
			Vector2 shift = Vector2.zero;

			if (viewMin.x < margin)
				shift.x = margin - viewMin.x;
			else if (viewMax.x > Screen.width - margin)
				shift.x = Screen.width - margin - viewMax.x;

			if (viewMin.y < margin)
				shift.y = margin - viewMin.y;
			else if (viewMax.y > Screen.height - margin)
				shift.y = Screen.height - margin - viewMax.y;

			if (shift != Vector2.zero)
			{
				Vector2 pivotScreen = RectTransformUtility.WorldToScreenPoint(UIManager.UICamera, RectTransform.position);
				MovePivotToScreenPoint(pivotScreen + shift);
			}
		}

		void MovePivotToScreenPoint(Vector2 screenPoint)
		{
			RectTransform parent = RectTransform.parent as RectTransform;
			if (parent == null)
				return;

			if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPoint, UIManager.UICamera, out Vector2 localPoint))
			{
				RectTransform.localPosition = new Vector3(localPoint.x, localPoint.y, RectTransform.localPosition.z);
			}
		}

		void GetScreenRect(RectTransform rect, out Vector2 min, out Vector2 max)
		{
			rect.GetWorldCorners(cornerBuffer);
			min = RectTransformUtility.WorldToScreenPoint(UIManager.UICamera, cornerBuffer[0]);
			max = RectTransformUtility.WorldToScreenPoint(UIManager.UICamera, cornerBuffer[2]);
		}
	}
}

/*
 * Shows fly-up popups at world positions one at a time. Each request is queued, and TryShowNext
 * spawns the next pooled fly-up only when the timer has run out, then sets the timer to DELAY
 * seconds. Tick counts the timer down in unscaled time and shows the next request when it reaches
 * zero. Each fly-up removes itself from flyUps and returns to its pool through its completion
 * callback.
 */
using GentlyUI;
using GentlyUI.ModularUI;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static UserInterface.UIData;
using Unity.Mathematics;
using UnityEngine;
using Utils;

namespace UserInterface
{
	public class UIView_WorldView_FlyUps : UIView, IUITickable
	{
		private string resourceFlyUpPath = Path.Join("UI", "Elements", "resourceFlyUp");
		private string valueFlyUpPath = Path.Join("UI", "Elements", "valueFlyUp");
		private string resourceFlyUpExpeditionPath = Path.Join("UI", "Elements", "resourceFlyUp_expedition");
		private string valueFlyUpExpeditionPath = Path.Join("UI", "Elements", "valueFlyUp_expedition");
		/// <summary>
		/// Expedition fly-ups use their own prefabs.
		/// </summary>
		private string GetValueFlyUpPath(bool isExpedition)
		{
			if (isExpedition)
				return valueFlyUpExpeditionPath;

			return valueFlyUpPath;
		}

		private string GetResourceFlyUpPath(bool isExpedition)
		{
			if (isExpedition)
				return resourceFlyUpExpeditionPath;

			return resourceFlyUpPath;
		}

		private const float DELAY = 1;
		private Queue<UIFlyUpData> queue = new();
		private float timer;

		public override string ViewType
		{
			get
			{
				return "FlyUps";
			}
		}

		private List<FlyUpUI> flyUps = new();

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

		private Vector3 lastWorldPosition;

		private void OnDataReceived(object data)
		{
			if (data is UIFlyUpData uiFlyUpData)
			{
				if (uiFlyUpData.worldPosition != lastWorldPosition)
				{
					// Clear if position changed, to avoid clicked twice
					queue.Clear();
					// Zeroing the timer lets the request for the new position show at once.
					timer = 0;
					lastWorldPosition = uiFlyUpData.worldPosition;
				}

				queue.Enqueue(uiFlyUpData);
				TryShowNext();
			}
		}

		private void TryShowNext()
		{
			if (timer <= 0 && queue.Count > 0)
			{
				UIFlyUpData next = queue.Dequeue();
				
				if (next is UIFlyUpData_ResourceAmounts resourceAmounts)
				{
					WorldUI_ResourceFlyUp flyUp = UISpawner<WorldUI_ResourceFlyUp>.SpawnUI(GetResourceFlyUpPath(resourceAmounts.isExpeditionFlyUp), definitionContainer);
					flyUp.Setup(resourceAmounts.worldPosition, () =>
					{
						UISpawner<WorldUI_ResourceFlyUp>.ReturnUI(flyUp);
						flyUps.Remove(flyUp);
					});
					flyUp.SetResources(resourceAmounts.resourceAmounts);
					flyUps.Add(flyUp);
				} else if (next is UIFlyUpData_Values valuesUps)
				{
					WorldUI_ValueOutputFlyUp flyUp = UISpawner<WorldUI_ValueOutputFlyUp>.SpawnUI(GetValueFlyUpPath(valuesUps.isExpeditionFlyUp), definitionContainer);
					flyUp.Setup(valuesUps.worldPosition, () =>
					{
						UISpawner<WorldUI_ValueOutputFlyUp>.ReturnUI(flyUp);
						flyUps.Remove(flyUp);
					});
					flyUp.SetValueOutputs(valuesUps.values);
					flyUps.Add(flyUp);
				}

				// The delay starts even if the request matched neither subtype.
				timer = DELAY;
			}
		}

		protected override void OnCloseViewStarted()
		{
			base.OnCloseViewStarted();
			// Pending requests are dropped; fly-ups already on screen stay until the close
			// finishes.
			queue.Clear();
		}

		protected override void OnCloseViewFinished()
		{
			base.OnCloseViewFinished();
			// Resource fly-ups are returned to their pool here, then the list is cleared.
			for (int i = 0, count = flyUps.Count; i < count; i++)
			{
				if (flyUps[i] is WorldUI_ResourceFlyUp resourceFlyUp)
				{
					UISpawner<WorldUI_ResourceFlyUp>.ReturnUI(resourceFlyUp);
				}
			}
			flyUps.Clear();
		}

		public void Tick(float unscaledDeltaTime)
		{
			// Example: with the timer at 1 and frames of 0.4, 0.4 and 0.3 seconds, the third tick
			// brings it to -0.1 and shows the next request. With an empty queue the timer stays at
			// or below zero, so the next request shows as soon as it arrives.
			if (timer > 0)
			{
				timer -= unscaledDeltaTime;
				if (timer <= 0)
				{
					TryShowNext();
				}
			}
		}

	}

	public class UIFlyUpData_ResourceAmounts : UIFlyUpData
	{

		public List<Data.ResourceAmount> resourceAmounts;

	}

	public class UIFlyUpData_Values : UIFlyUpData
	{

		/// <summary>
		/// Sprite-to-value pairs passed to SetValueOutputs.
		/// </summary>
		public Dictionary<Sprite, float> values;

	}

	public class UIFlyUpData
	{
		[Tooltip("The position at which the fly up is spawned.")]
		public Vector3 worldPosition;
		// This is set for fly ups from an expedition, rewards over time
		public bool isExpeditionFlyUp;
	}
}

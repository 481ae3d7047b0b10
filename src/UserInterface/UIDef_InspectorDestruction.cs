/*
 * Shows a building's destruction controls: a worker slider that sets the target worker count on
 * the building's construction entity, and a toggleable progress bar that turns destruction on or
 * off. Timer, worker, profession-limit and tag subscriptions on the construction entity keep both
 * controls current. invertTimer, set once in CreateUI, decides whether timer progress is shown as
 * is or flipped.
 */
using Components;
using GentlyUI.ModularUI;
using Service.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UserInterface;

namespace UserInterface
{
	public partial class UIDef_InspectorDestruction : UIDef_InspectorBuilding
	{
		public UIDef_InspectorDestruction(UIDefinitionContainer container, object data = null)
			: base(container, data)
		{

		}

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);

			//calculates inverted values for timers that count backwards
			this.invertTimer = !this.world.HasTagAll(this.entity, 4398046511105UL);

			BuildingConstructionComponent buildingConstructionComponent = this.world.GetBuildingConstructionComponent(this.entity);

			this.constructionEntity = buildingConstructionComponent.constructionTimerEntity;
			// Workers live on the construction timer entity, not on the building, so the slider
			// reads and writes that entity.
			this.workersComponent = this.workersComponent = this.world.GetWorkersComponent(this.constructionEntity);

			//create destroy worker slider
			this.workforceSlider = this.AddWorkforceSlider(this.workersComponent.allowedProfession, this.workersComponent.targetAmount, 0, this.workersComponent.maxWorkerAmount, true, this.entity, delegate (float newValue)
			{
				// The slider's float is truncated to an int before it is passed on, so 2.9 becomes
				// 2 workers.
				this.workerService.SetWorkerTarget(this.constructionEntity, (int)newValue, this.world, true, true);
			}, this.assetService.GetSprite(this.workersComponent.allowedProfession));
			this.workforceSlider.ToggleBuffInfoInTooltip(false);

			TimerComponent buildingConstructionTimerComponent = world.GetBuildingConstructionTimerComponent(this.entity);

			this.constructionEntity = world.GetBuildingConstructionEntity(this.entity);

			// Example: with TimeLeft 30 and InitialTime 120, startProgress is 0.75. When
			// invertTimer is false, it becomes 0.25.
			float startProgress = 1 - buildingConstructionTimerComponent.TimeLeft / buildingConstructionTimerComponent.InitialTime;
			if (!this.invertTimer)
			{
				startProgress = 1f - startProgress;
			}

			// The toggle starts from the building's ACTIVE tag, and flipping it calls
			// ToggleDestruction on the building itself.
			this.progressOutput = this.AddToggableProgress(1259669844, this.ToggleDestruction, this.world.HasTagAll(this.entity, EntityTagBits.ACTIVE), startProgress);

			this.dataService.SubscribeToComponent<TimerComponent>(this, this.constructionEntity, OptionsComponentSubscription.fireCreationIfAlreadyPresent,
					OnTimerUpdate, OnTimerUpdate);

			this.dataService.SubscribeToComponent<WorkersComponent>(this, this.constructionEntity, delegate (int _entity, WorkersComponent _workersComponent)
			{
				this.workersComponent = _workersComponent;

				workforceSlider.SetInitialValue(this.workersComponent.targetAmount);

				StartUpdateUI();
			}, null, null);

			this.zoneProfessionService.GetProfessionLimits(this.world.ZoneID).SubscribeTo(this, delegate (Dictionary<int, int> limits)
			{
				StartUpdateUI();
			}, true);

			// Changes to the tags in this mask on the construction entity re-run OnTagsChanged.
			this.dataService.SubscribeToTags(this, this.constructionEntity, 4503599627370529UL, delegate (int _entity, Bitmask _a, Bitmask _b)
			{
				OnTagsChanged();
			}, null);

			// Called once directly so the toggle and slider match the current tags before any
			// change event arrives.
			OnTagsChanged();
		}

		private void OnTagsChanged()
		{
			bool active = this.world.HasTagAll(this.constructionEntity, EntityTagBits.ACTIVE);

			progressOutput.SetActivateProductionToggleValue(active);
			// The slider can be used only while the construction entity is active.
			workforceSlider.Interactable = active;
		}

		private void OnTimerUpdate(int entity, TimerComponent timerComp)
		{
			//update progress bar
			if (invertTimer)
			{
				this.progressOutput.SetProgress(1f - timerComp.Progress);
			}
			else
			{
				this.progressOutput.SetProgress(timerComp.Progress);
			}
		}

		private void ToggleDestruction(bool activate)
		{
			buildingService.SetBuildingActive(this.entity, activate, true, true);
		}

		protected override void UpdateUI()
		{
			base.UpdateUI();
			// The slider shows assigned workers from the WorkersComponent cached by the
			// subscription, so it follows the latest update.
			workforceSlider.SetAssignedWorkers(this.workersComponent.currentWorkerAmount);

		}

		public override void OnDispose()
		{
			base.OnDispose();
			this.workforceSlider = null;
			this.progressOutput = null;
		}
	}
}

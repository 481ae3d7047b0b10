/*
 * Extends the building inspector for blueprint entities. It adds a blueprint info element, turns
 * the footer's right button into a demolish button that removes the blueprint, and watches the
 * entity's tags. Once the entity no longer carries all the tags in BluePrintTagMask, uiService
 * opens the entity's UI again. OnDispose resets and returns the info element.
 */
using Data;
using Components;
using GentlyUI;
using GentlyUI.UIElements;

using UnityEngine;
using GentlyUI.ModularUI;
using static UserInterface.UIData;

namespace UserInterface
{
	/// <summary>
	/// Ui Inspector Definition for Blueprint Inspector
	/// </summary>
	public class UIDef_InspectorBlueprint : UIDef_InspectorBuilding
	{
		/// <summary>
		/// Tag mask the entity must match in full to count as a blueprint. It is used for both the
		/// tag subscription and the HasTagAll check.
		/// </summary>
		private const ulong BluePrintTagMask = 2251799813685249ul;

		private string blueprintInfoPath = System.IO.Path.Join("UI", "Elements", "blueprintInfo");

		private UIBlueprintInfo blueprintInfo;

		protected override string HeaderType => "header_inspector";

		public UIDef_InspectorBlueprint(UIDefinitionContainer container, object data = null) : base(container, data) { }

		// setup extensions for blueprint
		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);
			
			// Blueprint Info ui
			blueprintInfo = UISpawner<UIBlueprintInfo>.SpawnUI(blueprintInfoPath, currentContainer);
			blueprintInfo.Setup(entity);

			dataService.SubscribeToTags(this, entity, BluePrintTagMask, OnTagsUpdated);
		}

		private void OnTagsUpdated(int entity, Bitmask setTags, Bitmask unsetTags)
		{
			if (world.HasTagAll(entity, BluePrintTagMask) == false)
				uiService.OpenUIForEntity(entity, false, true);
		}

		protected override void SetupFooterContent()
		{
			base.SetupFooterContent();

			((GMSelectable)footerContent.RightButton).SetInteractable(true, true);

			// setup bulldoze button
			footerContent.RightButton.SetClickCallback(() =>
			{
				buildingService.RemoveBluePrintBuilding(entity, world);
			});
			
			((GMSelectableStyled) footerContent.RightButton).SetIcon(UIIcons.GetIconSprite("demolishBuilding"));
			SetCustomTooltip(footerContent.RightButton, 390427386, 156161428);
		}

		public override void OnDispose()
		{
			base.OnDispose();

			if (blueprintInfo != null)
			{
				blueprintInfo.ResetUI();
				UISpawner<UIBlueprintInfo>.ReturnUI(blueprintInfo);
				blueprintInfo = null;
			}
		}
	}
}

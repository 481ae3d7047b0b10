/*
 * Fills the resource HUD bar on open with three resource outputs and removes them on close.
 * Resources are sorted by their HUD behaviour into two lists kept in their sorting order, which
 * feed the key indicator and settler panels. The third panel shows the current HUD zone's
 * customized resource bar.
 */
namespace UserInterface
{
    using GentlyUI.ModularUI;
    using Service.Asset;
    using Service.CustomizableUI;
    using UnityEngine;
    using Framework.Services;
    using System.Collections.Generic;
    using Data;
    using Service.IngameUI;

    public class UIView_ResourceBarHUD : UIView
    {
        [SerializeField] private RectTransform resourceKeyIndicators;
		[SerializeField] private RectTransform settlerAmounts;
		[SerializeField] private RectTransform resourceOutputs;

		[InjectService] IIngameUIService ingameUIservice;
		[InjectService] ICustomizableUIService customizableUIService;
		[InjectService] IAssetService assetService;

		public override string ViewType => "HUD_ResourceBar";


		protected override void OnOpenViewStarted(object data = null)
		{
			base.OnOpenViewStarted(data);

			List<int> settlerResourceIDs = new();
			List<int> indicatorResourceIDs = new();

			List<IngameResource> resources = assetService.GetAllResources();

			for (int i = 0, iCount = resources.Count; i < iCount; i++)
			{
				IngameResource resource = resources[i];

				if (resource.ui.hudBehaviour == IngameResource.HUDBehaviour.KeyIndicator)
				{
					// Inserting at min(count, sorting) orders by sorting as far as the list is
					// filled: sortings 2, 0, 1 in that order give indices 0, 0, 1, so the result
					// is sorting 0, 1, 2.
					settlerResourceIDs.Insert(Mathf.Min(settlerResourceIDs.Count, resource.ui.sorting), resource.resourceID);
				}
				else if (resource.ui.hudBehaviour == IngameResource.HUDBehaviour.General)
				{
					indicatorResourceIDs.Insert(Mathf.Min(indicatorResourceIDs.Count, resource.ui.sorting), resource.resourceID);
				}
			}

			// The key indicator panel is only spawned and shown when it has resources; the settler
			// panel below is spawned even when its list is empty.
			if (indicatorResourceIDs.Count > 0)
			{
				UIDefinitionSpawner.SpawnDefinition<UIDef_ResourceOutput>(resourceKeyIndicators, new UIDefData_ResourceOutput_Resources(){
					resources = indicatorResourceIDs, 
					showAmounts = false, 
					showCapacities = true,
					resourceOutputWidth = 35
				});

				resourceKeyIndicators.gameObject.SetActive(true);
			}
			else
			{
				resourceKeyIndicators.gameObject.SetActive(false);
			}

			UIDefinitionSpawner.SpawnDefinition<UIDef_ResourceOutput>(settlerAmounts, new UIDefData_ResourceOutput_Resources(){
				resources = settlerResourceIDs, 
				showAmounts = true, 
				showCapacities = false,
				resourceOutputWidth = 75,
				highlightOnDecrease = true
			});

			// The customizable bar is built from the zone the HUD currently shows.
			int currentZone = ingameUIservice.GetCurrentZoneForHUD().Value;
			var customUIData = customizableUIService.GetCustomizedUIDataForZone(currentZone);

			UIDefinitionSpawner.SpawnDefinition<UIDef_ResourceOutput>(resourceOutputs, new UIDefData_ResourceOutput_Resources(){
				resources = customUIData.resourceBar,
				showAmounts = true,
				showCapacities = true,
				customizable = true,
				numberOfSlots = 15
			});
		}

		protected override void OnCloseViewFinished()
		{
			base.OnCloseViewFinished();

			// All three containers are despawned, matching the spawns made on open.
			UIDefinitionSpawner.DespawnDefinition(resourceKeyIndicators);
			UIDefinitionSpawner.DespawnDefinition(settlerAmounts);
			UIDefinitionSpawner.DespawnDefinition(resourceOutputs);
		}
    }
}

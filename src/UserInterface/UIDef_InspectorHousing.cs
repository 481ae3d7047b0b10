/*
 * Builds the housing inspector. When the building has storage, inhabitants and zone buff
 * components, it spawns a pooled inhabitants panel. Subscriptions then refresh that panel with
 * inhabitant counts, health and happiness. A zone-buff sub-definition is added whenever a zone
 * buff component is present, and the panel is returned to its pool on dispose.
 */
using Components;
using GentlyUI.ModularUI;
using Service.Data;
using System.IO;
using UserInterface;

namespace UserInterface
{
	public partial class UIDef_InspectorHousing : UIDef_InspectorBuilding
	{
		public UIDef_InspectorHousing(UIDefinitionContainer container, object data = null)
			: base(container, data)
		{
			// Path.Join uses the platform's directory separator to build the pooled prefab path.
			inhabitantOutputPath = Path.Join("UI", "Elements", "inhabitantsOutput");
		}

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);

			// The out parameter stores the StorageComponent once here, and OnInhabitantsUpdated
			// keeps passing this copy rather than reading it again.
			if (world.HasStorageComponent(entity, out storageComponent) && world.HasBuildingInhabitantsComponent(entity) && world.HasZoneBuffComponent(entity))
			{
				inhabitantsOutput = UISpawner<UIInhabitantsOutput>.SpawnUI(inhabitantOutputPath, currentContainer);
				this.dataService.SubscribeToComponent<BuildingInhabitantsComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent,
					OnInhabitantsUpdated, OnInhabitantsUpdated);
				this.dataService.SubscribeToComponent<ZoneBuffComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent,
					OnZoneBuffComponentChanged, OnZoneBuffComponentChanged);
			}

			// Needs only the zone buff component, so it can appear even when the inhabitants panel
			// was not spawned.
			if (world.HasZoneBuffComponent(entity))
				SpawnSubDefinition<UIDef_ZoneBuffs>(currentContainer, new UIDef_ZoneBuffsData() { entity = entity, zoneWorld = world });
		}

		private void OnInhabitantsUpdated(int entity, BuildingInhabitantsComponent buildingInhabitantsComponent)
		{
			inhabitantsOutput.UpdateInhabitants(buildingInhabitantsComponent, storageComponent);
		}

		private void OnZoneBuffComponentChanged(int entity, ZoneBuffComponent zoneBuffComponent)
		{
			inhabitantsOutput.UpdateHealth(zoneBuffComponent);
			inhabitantsOutput.UpdateHappiness(zoneBuffComponent);
		}
		public override void OnDispose()
		{
			base.OnDispose();
			UISpawner<UIInhabitantsOutput>.ReturnUI(inhabitantsOutput);
			inhabitantsOutput = null;
		}
	}
}

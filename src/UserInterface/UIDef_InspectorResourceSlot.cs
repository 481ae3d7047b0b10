/*
 * Inspects a resource slot, whose single action button either starts building the slot's quarry or
 * selects the entity already occupying the slot. CreateUI reads the slot component and builds the
 * text and button, PostCreateUI subscribes to occupation changes and technology unlocks, and the
 * handlers swap the button's label and interactable state between these two modes.
 */
using System.Collections.Generic;
using Components;
using Data;
using GentlyUI.UIElements;
using UnityEngine.Events;

namespace UserInterface
{
    public partial class UIDef_InspectorResourceSlot : UIDef_Inspector<Components.EZEcsWorld>
    {
        public UIDef_InspectorResourceSlot(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            // Read before base.CreateUI, so the field is already set should the base call the
            // overridden SetupHeader, which reads the resource from it.
            resourceSlotComponent = world.GetResourceSlotComponent(entity);

            base.CreateUI(data);
            AddLocalizedText(-1660609476, global::TMPro.TextAlignmentOptions.Midline);

            actionButton = base.AddButton(OnActionButtonPressed,
                                          localizationService.GetLocalization(-1233980640), null);

            // Starts in build mode, where the button is usable only once the quarry building is
            // unlocked.
            actionButton.SetInteractable(technologyService.IsBuildingUnlocked(resourceSlotComponent.quarryEntityDefinition), true);
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
            // Firing on an existing occupation switches the button to select mode right away,
            // replacing the build-mode state set in CreateUI.
            dataService.SubscribeToComponent<EntityOccupiedByComponent>(this, entity, Service.Data.OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnOccupationChanged, OnOccupationChanged, OnOccupationRemoved);
            technologyService.GetRecentlyUnlockedTechnologiesObservable().SubscribeTo(this, OnTechnologiesChanged);
        }

        private void OnTechnologiesChanged(List<int> newTechs)
        {
            // An occupied slot keeps its button enabled for selecting the occupant, so unlocks are
            // applied only while the slot is free.
            if (!world.HasEntityOccupiedByComponent(entity))
            {
                actionButton.SetInteractable(technologyService.IsBuildingUnlocked(resourceSlotComponent.quarryEntityDefinition), false);
            }
        }

        private void OnOccupationRemoved(int entity)
        {
            actionButton.SetLabel(localizationService.GetLocalization(-1233980640));
            actionButton.SetInteractable(technologyService.IsBuildingUnlocked(resourceSlotComponent.quarryEntityDefinition), false);
        }

        private void OnOccupationChanged(int entity, EntityOccupiedByComponent component)
        {
            actionButton.SetLabel(localizationService.GetLocalization(999823638));
            // Selecting the occupant needs no unlock, so the button is always enabled in this
            // mode.
            actionButton.SetInteractable(true, false);
        }

        private void OnActionButtonPressed()
        {
            // Occupation is checked live at press time rather than inferred from the label: a
            // press selects the occupant if one exists and otherwise enters building mode for the
            // quarry definition.
            if (world.HasEntityOccupiedByComponent(entity))
            {
                EntityOccupiedByComponent occupiedComponent = world.GetEntityOccupiedByComponent(entity);
                selectEntityService.SelectEntity(occupiedComponent.occupiedBy);
                return;
            }

            buildingService.StartBuildingMode(resourceSlotComponent.quarryEntityDefinition);
        }

        protected override UIHeaderInspectorZone SetupHeader()
        {
            base.SetupHeader();

            SetupHeaderInfo();
            return headerContent;
        }

        private void SetupHeaderInfo()
        {
            // The slot stores its resource by random ID; the header title is that resource's
            // localized name.
            IngameResource resource = assetService.GetResourceByRandomID(resourceSlotComponent.resource);
            var resourceIcon = assetService.GetSprite(resource.resourceID);
            headerContent.SetupUI(world.ZoneID, this.entity, localizationService.GetLocalization(resource.ui.nameLocaHash),
                                          localizationService.GetLocalization(891629676), null);
        }

    }
}

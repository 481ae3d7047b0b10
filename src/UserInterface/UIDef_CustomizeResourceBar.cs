/*
 * Builds the panel for picking which resource goes into a resource-bar slot. It shows a localized
 * header and then a content area holding a UIDef_DetailedResourceList sub-definition for the HUD's
 * current zone world. The data's slot ID is passed through, so a click on a list row applies that
 * resource to the slot. Settlers and items are excluded.
 */
using Service.IngameUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using UnityEngine;
using Service.EntityManager;
using System.Collections.Generic;
using Components;
using Service.UIData;
using Data;

namespace UserInterface
{
    public class UIDef_CustomizeResourceBar : UIDefinitionEZ2
    {
        [Framework.Services.InjectService]
        private IIngameUIService ingameUIservice;
        [Framework.Services.InjectService]
        private IEntityManagerService entityManagerService;


        public UIDef_CustomizeResourceBar(UIDefinitionContainer container, object data = null) : base(container, data)
        { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UICustomizeResourceData customizeResourceData)
            {
                // The world is resolved once, from the value of the current zone observable at
                // creation time.
                var world = entityManagerService.GetZoneWorld(ingameUIservice.GetCurrentZoneForHUD().Value);

                AddLocalizedHeader(_LocaID.designResourceBarResourcesHeadline);

                AddContent("content_footer");

                // The list's ignoreCategories keeps the settler and item categories out of the
                // default sorted resource list.
                SpawnSubDefinition<UIDef_DetailedResourceList>(currentContainer, new UIDetailedResourceListData
                {
                    world = world,
                    slotID = customizeResourceData.SlotID,
                    ignoreCategories = new List<int> { _ResCategoryID.resourceSettler, _ResCategoryID.resourceItem }
                });

                EndContent();
            }
        }
    }
}

/*
 * Adds a tooltip section listing which ground types matter for an entity, taken from either a
 * ground requirement component or a cell production component. For requirement points it collects
 * each distinct ground type once and skips None; for production it lists the allowed types exactly
 * as given. Each type becomes an instruction row with the ground-type icon, the localized name and
 * the type's colour, placed under a headline. Nothing is added when there are no types.
 */
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Service.UIData;
using static Modsettings.UISettings;
using UnityEngine;
using Data;
using System.Collections.Generic;

namespace UserInterface
{
    /*
     * Shows what types of ground this building spawns on.
     */

    // Publicly used for entities
    // - Entity Tooltip
    // - Entity Placement

    public class UIDef_GroundRequirements : UIDefinitionEZ2
    {
        [InjectService] private IUIDataService uiDataService;

        public UIDef_GroundRequirements(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Instructions
            if (data is GroundRequirmentComponent reqComp)
            {
                // Distinct types are kept in the order first seen; for example, points BEACH,
                // None, BEACH, LAKE give BEACH, LAKE.
                List<GroundType> allowedGroundTypes = new List<GroundType>();
                
                // Let's see what points we need and fetch their environment data
                // so we can get the right icons
                for (int i = 0, length = reqComp.points.Length; i < length; i++)
                {
                    GroundRequirmentComponent.LocalGroundPoint point = reqComp.points[i];

                    // Doesn't matter if required or forbidden
                    if (point.type != GroundType.None && !allowedGroundTypes.Contains(point.type))
                    {
                        allowedGroundTypes.Add(point.type);
                    }
                }

                // With no types, the layout and headline are skipped entirely, so the tooltip gets
                // no empty section.
                if(allowedGroundTypes.Count > 0)
                {
                    // Add instructions
                    AddContent("verticalLayout");
                    // This headline text differs from the one in the production branch.
                    AddHeadline("tooltipHeadline", -881057328);

                    for (int i = 0, length = allowedGroundTypes.Count; i < length; i++)
                    {
                        GroundTypeUIDataPack requirementIconPack = uiDataService.GetGroundTypeUIDataPack(allowedGroundTypes[i]);
                        AddInstructions(UIData.UIIcons.GetIconSprite("groundType"), localizationService.GetLocalization(requirementIconPack.nameLocaHash), requirementIconPack.color);
                    }

                    EndContent();
                }

                allowedGroundTypes.Clear();
                allowedGroundTypes = null;
            }
            else if (data is CellProductionComponent prodComp)
            {
                // Unlike the requirement branch, this list is neither deduplicated nor filtered
                // for None, so repeated entries show up as repeated rows.
                if (prodComp.allowedGroundTypes.Length != 0)
                {
                    // Add instructions
                    AddContent("verticalLayout");
                    AddHeadline("tooltipHeadline", -746244801);

                    for (int i = 0, length = prodComp.allowedGroundTypes.Length; i < length; i++)
                    {
                        GroundTypeUIDataPack requirementIconPack = uiDataService.GetGroundTypeUIDataPack(prodComp.allowedGroundTypes[i]);
                        AddInstructions(UIData.UIIcons.GetIconSprite("groundType"), localizationService.GetLocalization(requirementIconPack.nameLocaHash), requirementIconPack.color);
                    }

                    EndContent();
                }
            }
        }
    }
}

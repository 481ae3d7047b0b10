/*
 * Builds a toolbar with two floating icon toggles that switch the building service's cell
 * production placement mode. The add toggle starts on and passes false to the service. The remove
 * toggle starts off and passes true. Each handler acts only when its toggle turns on, so turning a
 * toggle off never calls the service. Each toggle carries a short tooltip chosen by a localization
 * hash.
 */
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Service.Building;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.Events;

namespace UserInterface
{
    public class UIDef_Toolbar_CellProductionMode : UIDefinitionEZ2
    {
        [InjectService] private IBuildingService buildingService;

        public UIDef_Toolbar_CellProductionMode(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Switching off is ignored. Only the toggle being switched on sets the mode.
            void AddCellChanged(bool _isOn)
            {
                if (_isOn)
                {
                    buildingService.ToggleCellProductionPlacementMode(false);
                }
            }

            UIToggle addToggle = AddToggle("toggle_icon_floating", true, AddCellChanged, icon: UIIcons.GetIconSprite("addCell")) as UIToggle;
            addToggle.SetTooltipData(new TooltipData(addToggle.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
            {
                locaHash = 1441978276,
            }));

            void RemoveCellChanged(bool _isOn)
            {
                if (_isOn)
                {
                    // The remove toggle is the one that passes true.
                    buildingService.ToggleCellProductionPlacementMode(true);
                }
            }

            UIToggle removeToggle = AddToggle("toggle_icon_floating", false, RemoveCellChanged, icon: UIIcons.GetIconSprite("removeCell")) as UIToggle;
            removeToggle.SetTooltipData(new TooltipData(removeToggle.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
            {
                locaHash = 743199963,
            }));
        }
    }
}

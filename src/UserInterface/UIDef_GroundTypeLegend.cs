using GentlyUI;
using GentlyUI.ModularUI;
using Data;
using Framework.Services;
using Service.UIData;
using static Modsettings.UISettings;
using UnityEngine;

namespace UserInterface
{
    /*
     * This UI element is only responsible to show the legend of the different required ground colors.
     */
    public class UIDef_GroundTypeLegend : UIDefinitionEZ2
    {
        [InjectService] private IUIDataService uiDataService;

        /*
         * These are special terrain types and require new icons.
         */

        private GroundType[] groundTypes = new GroundType[] { GroundType.BEACH, GroundType.BEACH_MOUNTAIN, GroundType.TILLABLE, GroundType.MOUNTAIN, GroundType.LAKE};


        public UIDef_GroundTypeLegend(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            Sprite diamondIcon = UIData.UIIcons.GetIconSprite("diamond");

            for(int i = 0, length = groundTypes.Length; i < length; i++)
            {
                GroundTypeUIDataPack groundData = uiDataService.GetGroundTypeUIDataPack(groundTypes[i]);
                AddInstructions(diamondIcon, localizationService.GetLocalization(groundData.nameLocaHash), groundData.color);
            }
        }
    }
}

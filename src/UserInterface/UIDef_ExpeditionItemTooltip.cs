/*
 * Shows a tooltip for one item of the active expedition, chosen by the string id in
 * UIDef_ExpeditionItemTooltipData. UnpackItemTooltipData looks up the item and its state, and
 * derives the icon, name hash, state line hash, description hash and whether the state line is
 * hidden. The header and the two texts are built from that once, then rewritten in place by
 * OnUpdateTooltip.
 */
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Graph.POIGraph;
using Graph.POIGraph.Data;
using Service.Asset;
using Service.Expedition;
using Service.Localization;
using TMPro;
using static UserInterface.UIData;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The itemID is the key into both the active expedition's items and its item states.
    /// </summary>
    public class UIDef_ExpeditionItemTooltipData : UITooltipDataBase
    {
        [Tooltip("The id of the item")]
        public string itemID;
    }
    
    public class UIDef_ExpeditionItemTooltip : UIDef_TooltipBase
    {
        [InjectService]
        private IAssetService assetService;
        
        [InjectService]
        private IExpeditionService expeditionService;

        private UIHeader header;
        private UITextComponent stateOutput;
        private UITextComponent descriptionOutput;
        
        private UIDef_ExpeditionItemTooltipData itemTooltipData;
        /// <summary>
        /// Derived view of the item; for items still in the initial state the name, icon and
        /// description are replaced by fixed ones.
        /// </summary>
        private (Sprite itemIcon, int itemName, int stateOutputName, int itemDescription, bool disableStateOutputText) unpackedData;

        public UIDef_ExpeditionItemTooltip(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_ExpeditionItemTooltipData expeditionData)
            {
                itemTooltipData = expeditionData;
                
                unpackedData = UnpackItemTooltipData(expeditionData);
                
                return true;
            }

            return false;
        }

        protected override void CreateTooltipHeader(object data = null)
        {
            header = AddLocalizedHeader("header_tooltip", unpackedData.itemName);
            header.SetIcon(unpackedData.itemIcon);
        }

        protected override void CreateTooltipContent(object data = null)
        {
            stateOutput = AddLocalizedText(unpackedData.stateOutputName, TextAlignmentOptions.Center);
            // The state line is created even when disabled and is only hidden, so OnUpdateTooltip
            // can show it again for a later item.
            stateOutput.gameObject.SetActive(!unpackedData.disableStateOutputText);

            UpdateStateOutputColor();

            descriptionOutput = AddLocalizedText(unpackedData.itemDescription, TextAlignmentOptions.Center);
        }

        /// <summary>
        /// A hidden state line is reset through ResetPooledUI instead of being colored; a visible
        /// one gets the primary color from the UI settings.
        /// </summary>
        void UpdateStateOutputColor()
        {
            if (unpackedData.disableStateOutputText)
            {
                stateOutput.ResetPooledUI();
                return;
            }
            
            stateOutput.color = UIManager.UISettings.GetColor("primary-color");
        }
        
        public override void OnUpdateTooltip(object data)
        {
            if (ParseData(data))
            {
                header.SetLocalizedTitle(unpackedData.itemName);
                header.SetIcon(unpackedData.itemIcon);

                stateOutput.SetTextByLocaHash(unpackedData.stateOutputName);
                stateOutput.gameObject.SetActive(!unpackedData.disableStateOutputText);
                
                UpdateStateOutputColor();
                
                descriptionOutput.SetTextByLocaHash(unpackedData.itemDescription);
            }
        }

        private (Sprite itemIcon, int itemName, int stateOutputName, int itemDescription, bool disableStateOutputText) UnpackItemTooltipData(UIDef_ExpeditionItemTooltipData data)
        {
            var expedition = expeditionService.GetActiveExpedition();
            
            Graph.POIGraph.Item item = expedition.items[data.itemID];

            ItemState state = expedition.expeditionMetaData.itemStates[data.itemID];

            Sprite itemSprite = assetService.GetSprite(item.icon);
            int nameHash = item.name;
            int descriptionOutputHash = 0;
            int descriptionHash = item.description;
            bool disableStateOutputText = false;
            
            // Completed, not-submittable and any other state only choose the state line text. The
            // initial state instead swaps the name, icon and description for fixed ones and hides
            // the state line, leaving its hash at 0.
            switch (state)
            {
                case ItemState.Completed:
                    descriptionOutputHash = -1226618160;
                    break;
                
                case ItemState.NotSubmittable:
                    descriptionOutputHash = 1113112928;
                    break;
                
                case ItemState.Initial:
                    nameHash = -2033064284;
                    itemSprite = UIIcons.GetIconSprite("missingRequirements");
                    descriptionHash = -1620921186;
                    disableStateOutputText = true;
                    break;
                
                default:
                    descriptionOutputHash = -2069882801;
                    break;
            }
            
            return (itemSprite, nameHash, descriptionOutputHash, descriptionHash, disableStateOutputText);
        }
    }
}

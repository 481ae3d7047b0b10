/*
 * Shows a tooltip section listing a building's street buff and warehouse-radius buff, both read
 * from a DeBuffComponent. Update can run many times on one instance. The headline, grid and two
 * tooltip entries are created the first time they are needed. Later calls only set them up again,
 * show them or hide them. A buff counts as present when its value is nonzero.
 */
using Components;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.IngameUI;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_BuildingEfficiency : UIDefinitionEZ2
    {
        [Framework.Services.InjectService]
        private IIngameUIService ingameUIService;
        private UITooltipEntry streetBuffOutput;
        private UITooltipEntry warehouseBuffOutput;

        private UIHeadline headline;
        private RectTransform contentGrid;
        
        public UIDef_BuildingEfficiency(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if(data is DeBuffComponent deBuffComponent)
            {
                Update(deBuffComponent);
            }
        }

        public void Update(DeBuffComponent deBuffComponent)
        {
            // Any nonzero value, negative or positive, counts as a buff to show; only exactly zero
            // hides it.
            bool hasStreetBuff = deBuffComponent.GetBuffValueStreet() != 0;
            bool hasWarehouseRadiBuff = deBuffComponent.GetBuffValueInWarehouseRadius() != 0;
            
            if (hasWarehouseRadiBuff  || hasStreetBuff)
            {
                // On later calls the existing grid becomes the current container again, so entries
                // created further down land inside it.
                if (headline != null)
                {
                    headline.gameObject.SetActive(true);
                    contentGrid.gameObject.SetActive(true);
                    SetCurrentContainer(contentGrid);
                }
                else
                {
                    // The headline and grid are always created together, so a non-null headline
                    // also means contentGrid exists.
                    headline = AddHeadline("tooltipHeadline", 761431329);
                    contentGrid = (RectTransform)AddContent_GridFixedColumns(3, 40, Vector2.one*5).transform;
                }
            }
            else
            {
                // With no buffs at all, the headline and grid are deactivated, not removed, so
                // they can be shown again on a later update.
                if (headline != null)
                {
                    headline.gameObject.SetActive(false);
                    contentGrid.gameObject.SetActive(false);
                }
            }
            
            if (hasStreetBuff)
            {
	            Sprite icon = UIData.UIIcons.GetIconSprite(UIHelper.UIIconNames.road);
                string text = ingameUIService.FormatNormalizedBuffValueToPercentage(deBuffComponent.GetBuffValueStreet());

                // The entry is passed by ref so the element created on the first call is stored in
                // the field and reused afterwards.
                OutputBuff(ref streetBuffOutput, icon, text);
            }
            else
            {
                // HideBuff tolerates an entry that was never created, for a buff that has not
                // appeared yet.
                HideBuff(streetBuffOutput);
            }
            
            if (hasWarehouseRadiBuff)
            {
	            Sprite icon = UIData.UIIcons.GetIconSprite(UIHelper.UIIconNames.warehouse);
                string text = ingameUIService.FormatNormalizedBuffValueToPercentage(deBuffComponent.GetBuffValueInWarehouseRadius());

                OutputBuff(ref warehouseBuffOutput, icon, text);
            }
            else
            {
                HideBuff(warehouseBuffOutput);
            }

            EndContent();
        }
        
        /// <summary>
        /// An existing entry gets new text and a new icon through Setup and is reactivated. A
        /// missing entry is added to the current container and written back through the ref
        /// parameter.
        /// </summary>
        private void OutputBuff(ref UITooltipEntry tooltipEntry, Sprite icon, string text)
        {
            if (tooltipEntry != null)
            {
                tooltipEntry.Setup(text, icon, false, TMPro.TextAlignmentOptions.MidlineLeft);
                tooltipEntry.gameObject.SetActive(true);
            }
            else
            {
                tooltipEntry = AddTooltipEntry(text,icon,false,TMPro.TextAlignmentOptions.MidlineLeft);
            }
        }

        private void HideBuff(UITooltipEntry tooltipEntry)
        {
            if (tooltipEntry != null)
            {
                tooltipEntry.gameObject.SetActive(false);
            }
        }
    }
}

/*
 * Button that shows an entity definition's sprite and exposes the stored ID through
 * EntityDefinitionID. Setup attaches an entity tooltip, carrying the definition ID and an optional
 * entity, only when the definition resolves.
 */
using Framework.Services;

namespace UserInterface
{
    public class UIEntityOutput : UIButton, ITooltip
    {
        [InjectService] private Service.Asset.IAssetService assetService;

        private int entityDefinitionID;
        public int EntityDefinitionID => entityDefinitionID;

        public virtual void Setup(int entityDefinitionID, int entity = 0)
        {
            this.entityDefinitionID = entityDefinitionID;

            UnityEngine.Sprite icon = assetService.GetSprite(entityDefinitionID);
            SetIcon(icon);
            var definition = assetService.GetEntityDefinition(entityDefinitionID);
            if (definition != null)
            {
                SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_EntityTooltip), new UIDef_EntityTooltipData() { id = entityDefinitionID, entity = entity }));
            }  
            else
            {
                // Clearing the tooltip keeps a reused button from showing the previous entity's
                // tooltip.
                SetTooltipData(null);
            }
        }
    }
}

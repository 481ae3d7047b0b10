/*
 * Button for an entity definition that can be locked behind a technology. Setup sets the icon and
 * click callback, forces the button off and shows the locked mask when a required technology is
 * still locked, and otherwise applies the caller's interactable flag. The tooltip includes the
 * technology ID and shows costs.
 */
using Framework;
using Framework.Services;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;

namespace UserInterface
{
    public class UIEntityTechButton : UIButton
    {
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.Technology.ITechnologyService technologyService;

        [UnityEngine.SerializeField] private UnityEngine.GameObject lockedMask;

        public override void Initialize()
        {
            base.Initialize();
            // Services are injected here because Setup depends on assetService and
            // technologyService.
            Core.GetInstance().InjectServicesFor(this);
        }

        public void Setup(int entityDefinitionID, int techID, bool interactable, UnityEngine.Events.UnityAction clickCallback)
        {
            SetIcon(assetService.GetSprite(entityDefinitionID));
            if (clickCallback != null)
            {
                SetClickCallback(clickCallback);
            }
            else
            {
                RemoveCurrentClickCallback();
            }

            // A techID of 0 means no technology requirement, so the caller's interactable flag
            // decides; any other ID locks the button until that technology is unlocked.
            if (techID != 0 && !technologyService.IsTechnologyUnlocked(techID))
            {
                SetInteractable(false, false);
                lockedMask.gameObject.SetActive(true);
            }
            else
            {
                SetInteractable(interactable, false);
                lockedMask.gameObject.SetActive(false);
            }

            SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_EntityTooltip), new UIDef_EntityTooltipData()
            {
                id = entityDefinitionID,
                techID = techID,
                showCosts = true
            }));
        }
    }
}

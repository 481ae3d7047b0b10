/*
 * Inspector header that adds a condition fill bar, a zone-specialization badge and a warnings
 * container to the zone header. SetupUI runs the base setup first, because the base sets the ECS
 * world that this class then reads. The badge is shown only for a live entity with a
 * specialization component in an EZEcsWorld. The warnings container starts hidden and is hidden
 * again when the element is reset for pooling.
 */
using Components;
using Data;
using GentlyUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface {
    public class UIHeaderInspector : UIHeaderInspectorZone {
        [Framework.Services.InjectService]
        protected Service.UIData.IUIDataService uiDataService;
        [Framework.Services.InjectService]
        protected Service.IngameUI.IIngameUIService ingameUIService;

        [SerializeField]
        private GMSlicedFilledImage   conditionOutput;
        [SerializeField]
        [Header("Zone specialization")]
        [Space]
        private UIValueOutput         specializationOutput;
        [SerializeField]
        private GMImageComponent      specializationBackroundOutput;

        [SerializeField]
        [Space]
        private RectTransform warningsContainer;

        public RectTransform WarningsContainer => warningsContainer;

        public override void Initialize() {
            base.Initialize();
            specializationOutput.Initialize();
            WarningsContainer.gameObject.SetActive(false);
        }

        public void SetupUI(int zoneID, int entity, string title, string subTitle, float condition, System.Action onClose = null) {
            base.SetupUI(zoneID, entity, title, subTitle, onClose);

            SetCondition(condition);


            if(world is EZEcsWorld ezecsWorld && ezecsWorld.IsEntityAliveInternal(entity) && ezecsWorld.HasZoneSpecializationComponent(entity, out var comp)) {
                // Only the first change amount is shown.
                var data = comp.changeAmounts[0];

                var specialization = uiDataService.UnpackSpecializationData((int)data.specialization);

                specializationOutput.SetIcon(UIData.UIIcons.GetIconSprite(specialization.icon));
                specializationOutput.IconVisualElement.SetDefaultColor(specialization.color);

                // The alpha is lowered to 0.25 after the icon has received the full color, so the
                // background and the quoted tooltip name use the faded color.
                specialization.color.a = .25f;

                specializationBackroundOutput.color = specialization.color;

                var specializationString = ingameUIService.PutStringIntoQuotes($"{UIData.UIIcons.GetIcon(specialization.icon)} {specialization.name}", specialization.color);
                
                // The tooltip text is the colored, quoted icon and name, followed by ": +" and the
                // amount.
                specializationOutput.SetTooltipData(new TooltipData(specializationOutput.transform as RectTransform, 
                                                                    typeof(UIDef_ShortTooltip), 
                                                                    new UIDef_ShortTooltipData_String() {text = $"{specializationString}: +{data.amount.ToString()}"}));
                specializationOutput.ToggleUI(true);

            }
            else {
                specializationOutput.ToggleUI(false);
            }
        }

        /// <summary>
        /// Writes the condition straight to the fill amount with no scaling, so callers must pass
        /// it already as the fill fraction.
        /// </summary>
        public void SetCondition(float condition) {
            conditionOutput.fillAmount = condition;
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            WarningsContainer.gameObject.SetActive(false);
        }
    }
}

/*
 * Shows a world marker for a proximity buff, where a tag check on the entity decides its
 * interactable state and tooltip. Setup applies or clears an icon tint. It then either subscribes
 * to tag changes and evaluates at once, or evaluates once with the buff check switched off. Public
 * helpers switch the indicator between positive and negative, and between the direction arrow and
 * the default indicator. Pool reset clears tint overrides and the subscription, and restores the
 * positive indicator.
 */
using Framework;
using GentlyUI.UIElements;
using Service.Data;
using Unity.Mathematics;
using UnityEngine;
using Components;
using UnityEngine.UI;
using Leopotam.EcsLite;
using Leopotam;
using Service.Building;
using Service.EntityManager;
using Service.Expedition;
using Service.UIData;
using Data;
using UnityEngine.Events;


using GentlyUI;

namespace UserInterface
{
    public class WorldUI_ProximityBuff : WorldUI
    {
        [SerializeField]
        RectTransform arrowContainer;

        [SerializeField]
        GMVisualElement buffIndicatorVS;

        [SerializeField]
        GMImageComponent buffIndicator;

        [SerializeField]
        GameObject defaultIndicator;

        IUnsubscribable subscription;

        public virtual void Setup(
            int? entity,
            Vector3 worldPosition,
            Sprite icon,
            Bounds bounds,
            bool ignoreBuffInactive,
            EZEcsWorld world,
            Color? iconColor = null,
            bool addListener = true
        ) {
            // Drops the previous tag subscription, so a pooled instance stops reacting to its old
            // entity.
            dataService.UnsubscribeAndSetNull(ref subscription);

            Setup(entity, worldPosition, icon, bounds);

            // Without a colour, the overrides are reset so that a tint from an earlier use does
            // not carry over.
            if (iconColor.HasValue)
            {
                IconVisualElement.SetDefaultColor(iconColor.Value);
            }
            else
            {
                IconVisualElement.ResetOverrideColors();
            }

            if(addListener){
                // Any set or unset of a tag in this mask reruns UpdateBuffOutput with
                // initialUpdate false. The mask is the same one tested in UpdateBuffOutput.
                subscription = dataService.SubscribeToTags(
                    this,
                    entity.Value,
                    53876069761025ul,
                    (_entity, _setTags, _unsetTags) => UpdateBuffOutput(entity.Value, world, false, ignoreBuffInactive)
                );

                // Evaluates once straight away, marked as the initial update, so the marker is
                // correct before any tag changes.
                UpdateBuffOutput(entity.Value, world, true, ignoreBuffInactive);
            }
            else
            {
                // With no listener, ignoreBuffInactive is forced to true. As a result, active is
                // false and the marker is always set interactable.
                UpdateBuffOutput(entity.Value, world, true, true);
            }
        }

        void UpdateBuffOutput(int entity, EZEcsWorld world, bool initialUpdate, bool ignoreBuffInactive = false){
            // The result is inverted before it is passed on. If the masked tag is present and not
            // ignored, active is true and SetBuffOutputState receives false, which makes the
            // marker non-interactable and picks the second tooltip hash.
            bool active = !ignoreBuffInactive && world.HasTagSome(entity, 53876069761025ul);
            SetBuffOutputState(!active, initialUpdate);
        }

        void SetBuffOutputState(bool isActive, bool initialUpdate)
        {
            SetInteractable(isActive, initialUpdate);
            // The tooltip hash follows the same flag as interactability, so the text and the
            // clickable state always agree.
            SetTooltip(typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData{locaHash = isActive ? -241381514 : 1590976517});
        }

        public void SetIndicatorPositive(){
            buffIndicatorVS.SetDefaultColor(GentlyUI.UIManager.UISettings.GetColor("positive"));
            buffIndicator.sprite = UIData.UIIcons.GetIconSprite("increase");
        }

        public void SetIndicatorNegative(){
            buffIndicatorVS.SetDefaultColor(GentlyUI.UIManager.UISettings.GetColor("negative"));
            buffIndicator.sprite = UIData.UIIcons.GetIconSprite("decrease");
        }

        /// <summary>
        /// The arrow and the default indicator are mutually exclusive; exactly one of them is
        /// active.
        /// </summary>
        public void ToggleDirectionArrow(bool show){
            arrowContainer.gameObject.SetActive(show);
            defaultIndicator.SetActive(!show);
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            IconVisualElement.ResetOverrideColors();
            dataService.UnsubscribeAndSetNull(ref subscription);
            // Returns the indicator to the positive look, so a pooled instance starts from the
            // same appearance every time.
            SetIndicatorPositive();
        }
    }
}

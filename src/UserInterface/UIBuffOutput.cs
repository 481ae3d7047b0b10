/*
 * Displays one buff with a direction indicator and a custom tooltip, in either of two modes chosen
 * by the SetupBuff overload. A plain buff rebuilds its whole tooltip on each update, as a value
 * line plus an active/inactive status line. A zone buff builds its tooltip once, from a
 * description, the non-zero effect lines and a status line, and updates replace only that last
 * status entry. Every state change goes through UpdateIndicatorVisuals and UpdateTooltip, which
 * read the shared isActive, isPositive, isZoneBuff and customTooltipData fields.
 */
using GentlyUI.UIElements;
using System.Collections.Generic;

using Service.Localization;
using Service.IngameUI;

using Framework.Services;
using UnityEngine;

using Components;


using TMPro;

namespace UserInterface
{
    public class UIBuffOutput : UIValueOutput
    {
        #region Fields
        [InjectService] private ILocalizationService localizationService = null;
        [InjectService] private IIngameUIService ingameUIService = null;

        [SerializeField] private GMImageComponent buffIndicator = null;
        [SerializeField] private bool notInteractableIfInactive = false;
        #endregion Fields


        #region Variables
        private bool isActive = true;
        private bool isPositive = true;
        private bool isZoneBuff = false;
        private float buffValueNormalized = 0f;
        private UIDef_CustomTooltipData customTooltipData = null;
        private System.Collections.Generic.Dictionary<string, string> replacements = null;
        #endregion Variables


        #region Methods
        /// <summary>
        /// Plain buff mode. isActive defaults to false here. The entries list is left empty for
        /// UpdateTooltip to create.
        /// </summary>
        public void SetupBuff(Sprite icon, int titleLocaHash, float buffValueNormalized, bool isPositive, bool isActive = false)
        {
            isZoneBuff = false;

            this.isActive = isActive;
            this.isPositive = isPositive;
            this.buffValueNormalized = buffValueNormalized;
            SetIcon(icon);
            customTooltipData = new UIDef_CustomTooltipData()
            {
                titleIcon = icon,
                titleLocaHash = titleLocaHash
            };

            UpdateIndicatorVisuals(true);
            UpdateTooltip();
        }

        /// <summary>
        /// Zone buff mode. The entries list is built here and must keep the status line last,
        /// because UpdateTooltip overwrites whatever entry is last.
        /// </summary>
        public void SetupBuff(Sprite icon, int titleLocaHash, int descriptionLocaHash, float buffValueNormalized, bool isPositive, bool isActive, ZoneBuffComponent.TriggerableBuff buffTrigger)
        {
            isZoneBuff = true;

            this.isActive = isActive;
            this.isPositive = isPositive;
            this.buffValueNormalized = buffValueNormalized;
            SetIcon(icon);
            customTooltipData = new UIDef_CustomTooltipData()
            {
                titleIcon = icon,
                titleLocaHash = titleLocaHash,
                entries = new List<UITooltipEntryData>()
            };

            customTooltipData.entries.Add(new UITooltipEntryDataLocalized()
            {
                text = descriptionLocaHash,
                textAlignment = TextAlignmentOptions.Left,
                addBorderBelow = true
            });

            // An effect line is added only when its value is non-zero. For example, a buff with
            // only health set yields description, health line, status line.
            if (buffTrigger.buff.happiness != 0f)
            {
                customTooltipData.entries.Add(new UITooltipEntryDataString()
                {
                    icon = UIData.UIIcons.GetIconSprite("happiness"),
                    text = localizationService.GetLocalization(-338845318) + 
                        ": " + ingameUIService.FormatNormalizedBuffValueToPercentage(buffTrigger.buff.happiness),
                    textAlignment = TextAlignmentOptions.Left
                });
            }
            if (buffTrigger.buff.health != 0f)
            {
                customTooltipData.entries.Add(new UITooltipEntryDataString()
                {
                    icon = UIData.UIIcons.GetIconSprite("health"),
                    text = localizationService.GetLocalization(1080984643) + 
                        ": " + ingameUIService.FormatNormalizedBuffValueToPercentage(buffTrigger.buff.health),
                    textAlignment = TextAlignmentOptions.Left
                });
            }
            if (buffTrigger.buff.radiation != 0f)
            {
                customTooltipData.entries.Add(new UITooltipEntryDataString()
                {
                    icon = UIData.UIIcons.GetIconSprite("radiation"),
                    text = localizationService.GetLocalization(342006729) + 
                        ": " + ingameUIService.FormatNormalizedBuffValueToPercentage(buffTrigger.buff.radiation),
                    textAlignment = TextAlignmentOptions.Left
                });
            }

            // A status entry that the SetBuffIndicatorActive or SetBuffIndicatorDisabled call
            // below replaces again through UpdateTooltip.
            customTooltipData.entries.Add(new UITooltipEntryDataString()
            {
                text = isActive ? ingameUIService.PutStringIntoQuotes(localizationService.GetLocalization(-241381514)) :
                ingameUIService.PutStringIntoQuotes(localizationService.GetLocalization(1590976517),
                GentlyUI.UIManager.UISettings.GetColor("text-default")),
                textAlignment = TextAlignmentOptions.Center
            });

            // This call also refreshes the visuals and the tooltip, which this overload does not
            // do directly.
            if (isActive)
            {
                SetBuffIndicatorActive(true);
            }
            else
            {
                SetBuffIndicatorDisabled(true);
            }
        }

        /// <summary>
        /// For zone buffs the new value is stored but never shown, since their tooltip update
        /// rewrites only the status line.
        /// </summary>
        public void UpdateBuffValue(float buffValueNormalized)
        {
            this.buffValueNormalized = buffValueNormalized;
            UpdateTooltip();
        }

        public void SetBuffIndicatorDisabled(bool instant = false)
        {
            isActive = false;
            UpdateIndicatorVisuals(instant);
            UpdateTooltip();
        }

        public void SetBuffIndicatorActive(bool instant = false)
        {
            isActive = true;
            UpdateIndicatorVisuals(instant);
            UpdateTooltip();
        }

        /// <summary>
        /// The zone branch assumes a non-empty entries list, which only the zone SetupBuff overload
        /// guarantees.
        /// </summary>
        private void UpdateTooltip()
        {
            if (isZoneBuff)
            {
                customTooltipData.entries[customTooltipData.entries.Count - 1] = new UITooltipEntryDataString()
                {
                    text = isActive ? ingameUIService.PutStringIntoQuotes(localizationService.GetLocalization(-241381514)) :
                        ingameUIService.PutStringIntoQuotes(localizationService.GetLocalization(1590976517),
                        GentlyUI.UIManager.UISettings.GetColor("text-default")),
                    textAlignment = TextAlignmentOptions.Center
                };
            }
            else
            {
                string buffValueString;
                // Positive buffs are formatted as a percentage and negative ones as a malus
                // multiplier. Each uses its own localized text with a "value" placeholder.
                if (isPositive)
                {
                    replacements = new Dictionary<string, string>() { { "value", ingameUIService.FormatNormalizedBuffValueToPercentage(buffValueNormalized) } };
                    buffValueString = localizationService.GetLocalization(-2106572659, replacements);
                }
                else
                {
                    replacements = new Dictionary<string, string>() { { "value", ingameUIService.FormatMalusValueToMultiplier(buffValueNormalized) } };
                    buffValueString = localizationService.GetLocalization(-273048495, replacements);
                }

                // Replaces the whole list, so a plain buff's tooltip always holds exactly a value
                // line and a status line.
                customTooltipData.entries = new List<UITooltipEntryData>()
                {
                    new UITooltipEntryDataString()
                    {
                        text = buffValueString
                    },
                    new UITooltipEntryDataString()
                    {
                        text = isActive ? ingameUIService.PutStringIntoQuotes(localizationService.GetLocalization(-241381514)) :
                        ingameUIService.PutStringIntoQuotes(localizationService.GetLocalization(1590976517),
                        GentlyUI.UIManager.UISettings.GetColor("text-default")),
                        textAlignment = TextAlignmentOptions.Center
                    }
                };
            }

            // Re-sent on every update so the tooltip picks up the rebuilt entries.
            SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_CustomTooltip), customTooltipData));
        }

        /// <summary>
        /// Positive buffs always stay visible, using the increase sprite and the disabled colour
        /// while inactive. A negative plain buff that is inactive hides the whole element. A
        /// negative zone buff stays visible with the decrease sprite and the warning shown.
        /// </summary>
        private void UpdateIndicatorVisuals(bool instant)
        {
            if (isPositive)
            {
                buffIndicator.sprite = UIData.UIIcons.GetIconSprite("increase");
                buffIndicator.color = isActive ? GentlyUI.UIManager.UISettings.GetColor("positive") : GentlyUI.UIManager.UISettings.GetColor("icon-disabled");
                ToggleWarning(false, true);
                ToggleUI(true);

                // Interactability follows isActive only when notInteractableIfInactive is set;
                // otherwise it is left unchanged.
                if (notInteractableIfInactive) SetInteractable(isActive, instant);
            }
            else if (isActive == false && isZoneBuff == false)
            {
                // This branch leaves interactability and the indicator sprite unchanged, because
                // the element is hidden.
                ToggleUI(false);
            }
            else
            {
                buffIndicator.sprite = UIData.UIIcons.GetIconSprite("decrease");
                buffIndicator.color = isActive ? GentlyUI.UIManager.UISettings.GetColor("negative") : GentlyUI.UIManager.UISettings.GetColor("icon-disabled");
                ToggleWarning(true, true);
                ToggleUI(true);

                if (notInteractableIfInactive) SetInteractable(isActive, instant);
            }
        }
        #endregion Methods
    }
}

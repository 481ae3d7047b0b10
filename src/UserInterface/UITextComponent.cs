/*
 * A text element that localizes itself through the injected localization service and remembers the
 * last hash, so the text can be localized again. It also snapshots its color and font size, so a
 * pooled instance can be restored on reuse.
 */
using System.Collections.Generic;
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Localization;
using UnityEngine;

namespace UserInterface
{
    public class UITextComponent : GMTextComponent, IPooledUIResetter
    {
        [InjectService] private ILocalizationService localizationService;

        private int lastLocaHash = 0;

        private Color defaultColor;
        private float defaultFontSize;
        
    
        public UITextComponent()
        {
            Core core = Core.GetInstance();
            if (core != null)
            {
                core.InjectServicesFor(this);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        private void OnLanguageChanged()
        {
            // Reset localized text
            SetTextByLocaHash(lastLocaHash);
        }

        public void SetText(string text)
        {
            // Skips the base call when the text is unchanged, so repeated identical updates do no
            // work.
            if (this.text != text)
            {
                base.SetText(text);
            }
        }

        public void SetColor(Color hex)
        {
        }

        public new void SetTextByLocaHash(int locaHash, Dictionary<string, string> replacements = null)
        {
            localizationService.Localize(locaHash, this, replacements);
            lastLocaHash = locaHash;
        }

        /// <summary>
        /// Must be called before ResetPooledUI; until then the stored defaults are the types'
        /// default values, and a reset would apply them.
        /// </summary>
        public void CreatePooledUICache()
        {
            defaultColor = color;
            defaultFontSize = fontSize;
        }

        public void ResetPooledUI()
        {
            color = defaultColor;
            fontSize = defaultFontSize;
        }
    }
}

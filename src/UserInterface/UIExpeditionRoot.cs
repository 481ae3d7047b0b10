/*
 * Names the expedition views and sets up the expedition UI root. Opening the HUD also opens the
 * info, interaction point, inventory, item and floating UI views as a group. The end-expedition
 * and dialog views have escape entries, and every view is closed once initialization finishes.
 */
using System.Collections.Generic;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.UIElements;

namespace UserInterface
{
    public class VIEWS_EXPEDITION
    {
        public const string HUD = "HUD";
        public const string EXPEDITIONINFO = "EXPEDITIONINFO";
        public const string INTERACTIONPOINTS = "INTERACTIONPOINTS";
        public const string DIALOG = "DIALOG";
        public const string SUBTITLES = "SUBTITLES";
        public const string INVENTORY = "INVENTORY";
        public const string ITEMS = "ITEMS";
        public const string ENDEXPEDITION = "ENDEXPEDITION";
        public const string EXPEDITIONUNLOCK = "EXPEDITIONUNLOCK";
        public const string FLOATINGUIS = "FLOATINGUIS";
    }

    public class UIExpeditionRoot : UIRootEZ2
    {
        protected override Dictionary<string, List<string>> OpenDefinition {
            get {
                // A new dictionary is built on every read of the property, so changes to the
                // returned object do not persist between reads.
                var dict = new Dictionary<string, List<string>>();
                dict.Add(VIEWS_EXPEDITION.HUD, new List<string>
                {
                    VIEWS_EXPEDITION.EXPEDITIONINFO, VIEWS_EXPEDITION.INTERACTIONPOINTS,
                    VIEWS_EXPEDITION.INVENTORY, VIEWS_EXPEDITION.ITEMS, VIEWS_EXPEDITION.FLOATINGUIS
                });
                return dict;
            }
        }

        protected override Dictionary<string, string> EscapeDefinition
        {
            get
            {
                // Each escape entry maps to an empty string, and the table is rebuilt on every
                // read in the same way as OpenDefinition.
                var dict = new Dictionary<string, string>
                {
                    {VIEWS_EXPEDITION.ENDEXPEDITION, string.Empty},
                    { VIEWS_EXPEDITION.DIALOG, string.Empty }
                };
                
                return dict;
            }
        }
        
        protected override void AfterInitialize()
        {
            base.AfterInitialize();
            // Closes everything after base initialization, so no expedition view is open until one
            // is explicitly requested.
            CloseAllViews();
        }
    }
}

/*
 * Defines the debug menu's view-type key and a view that slides in from the right and spawns a new
 * UIDef_DebugMenu each time it opens. The content index carries over from one opening to the next:
 * closing reads the definition's current index, and the next open passes it back unless the open
 * data is an int, which replaces it.
 */
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface.DebugUI
{
    public class VIEWS_DEBUG
    {
        public const string DEBUGMENU = "DEBUGMENU";
    }


    public class UIView_DebugMenu : UIView
    {
        /// <summary>
        /// Starts at 0, and each close overwrites it, so the menu reopens on the content last
        /// shown.
        /// </summary>
        private int lastContentIndex;
        private UIDef_DebugMenu debugMenuDefinition;

        public override string ViewType => VIEWS_DEBUG.DEBUGMENU;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.animatedContainer = base.RectTransform.AddAnimationPresetForAnchor(UIContainerSpawner.Anchor.Right).GetComponent<GMAnimatedContainer>();
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            Debug.Log("!!!! DEBUG MENU HAS BEEN OPENED !!!!");

            if (data is int)
                this.lastContentIndex = (int)data;

            this.debugMenuDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_DebugMenu>(base.RectTransform, this.lastContentIndex);
        }

        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();
            Debug.Log("!!!! DEBUG MENU HAS BEEN CLOSED !!!!");
            // Reads from the definition spawned by the last open, so it depends on an open having
            // come before this close.
            this.lastContentIndex = this.debugMenuDefinition.GetCurrentContentIndex();
        }
    }
}

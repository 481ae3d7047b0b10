/*
 * Configures the in-world UI root, which closes every view after initialization and ties HUD to
 * five in-world views in both its open and close tables; VIEWS_INGAMEWORLD holds the view-name
 * constants.
 */
using System.Collections;
using System.Collections.Generic;
using Service.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIIngameWorldRoot : UIRootEZ2
    {
        /// <summary>
        /// The open and close tables carry identical HUD lists, so adding or removing a view under
        /// HUD means editing both lists to keep them matched.
        /// </summary>
        private Dictionary<string, List<string>> openDefinition = new Dictionary<string, List<string>>
        {
            [VIEWS_INGAMEWORLD.HUD] = new List<string> { VIEWS_INGAMEWORLD.Infos, VIEWS_INGAMEWORLD.Events, VIEWS_INGAMEWORLD.SelectedUnits, VIEWS_INGAMEWORLD.InterWorldWarnings, VIEWS_INGAMEWORLD.Blueprints },
        };

        private Dictionary<string, List<string>> closeDefinition = new Dictionary<string, List<string>>
        {
            [VIEWS_INGAMEWORLD.HUD] = new List<string> { VIEWS_INGAMEWORLD.Infos, VIEWS_INGAMEWORLD.Events, VIEWS_INGAMEWORLD.SelectedUnits, VIEWS_INGAMEWORLD.InterWorldWarnings, VIEWS_INGAMEWORLD.Blueprints },
        };

        protected override Dictionary<string, List<string>> OpenDefinition => openDefinition;
        protected override Dictionary<string, List<string>> CloseDefinition => closeDefinition;
        protected override void AfterInitialize()
        {
            base.AfterInitialize();

            CloseAllViews();
        }

        /// <summary>
        /// Must be started with StartCoroutine; it waits until the end of the current frame, then
        /// opens HUD with a null second argument.
        /// </summary>
        IEnumerator EndOfFrameShowHUD()
        {
            yield return new WaitForEndOfFrame();

            OpenView(VIEWS_INGAMEWORLD.HUD, null);
        }
    }

    public class VIEWS_INGAMEWORLD
    {
        public const string HUD = "HUD";
        public const string Dialog = "Dialog";
        public const string Warnings = "Warnings";
        public const string Blueprints = "Blueprints";
        public const string InterWorldWarnings = "InterWorldWarnings";
        public const string Infos = "Infos";
        public const string Events = "Events";
        public const string BuildMode = "BuildMode";
        public const string FlyUps = "FlyUps";
        public const string SelectedUnits = "SelectedUnits";
        public const string AnalyticsView = "AnalyticsView";
    }
}

/*
 * Builds the control-rebinding page as a pooled scroll view with one row per rebindable action
 * identifier from the control mapping service. A button under the list resets all bindings to
 * their defaults. Rows are filled on demand by indexing into the cached identifier list.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using Service.ControlMapping;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_MainMenu_Options_Controls : UIDef_MainMenu_LayoutedBase
    {
        [InjectService]
        private IControlMappingService controlMappingService;

        private UIControlMappingItem itemPrefab;
        /// <summary>
        /// Loads the row prefab on first use and keeps its UIControlMappingItem component for later
        /// calls.
        /// </summary>
        private UIControlMappingItem ItemPrefab
        {
            get
            {
                if (itemPrefab == null)
                {
                    GameObject go = UIPrefabLoader.LoadUIElement("MainMenu/mm_controlMappingItem");
                    itemPrefab = go.GetComponent<UIControlMappingItem>();
                }
                return itemPrefab;
            }
        }

        protected override int HeadlineLocaHash => -1523796469;

        public UIDef_MainMenu_Options_Controls(UIDefinitionContainer container, object data = null) : base(container, data) { }

        private System.Collections.Generic.List<string> rebindableActions;

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Must be set before the scroll view is added, because the row count comes from its
            // length and OnUpdateItem indexes into it.
            rebindableActions = controlMappingService.GetIdentifiersForAllRebindables();

            // Add pooled ScrollView
            AddPooledScrollView<UIControlMappingItem>(ItemPrefab, rebindableActions.Count, OnUpdateItem, 1, 50);

            AddLocalizedButton("MainMenu/mm_button_label", controlMappingService.ResetBindingsToDefault, 1257782599);
        }

        private void OnUpdateItem(MonoBehaviour item, int dataIndex)
        {
            UIControlMappingItem itemCast = item as UIControlMappingItem;
            // The pooled row's data index picks the identifier, so rows map one-to-one onto the
            // identifiers in the order the service returned them.
            itemCast.Setup(rebindableActions[dataIndex]);
        }
    }
}

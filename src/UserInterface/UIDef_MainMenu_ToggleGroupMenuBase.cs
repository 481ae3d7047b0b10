/*
 * Base class for main-menu screens made of a header, a row of page toggles and a content area that
 * holds the selected page. Subclasses supply the toggle list (label hash and definition type), the
 * headline and the default page. Switching a toggle on spawns that page's definition into the
 * content area with the Data value. A static onChangePage event lets any code switch the page of
 * the menu that subscribed during CreateUI.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Localization;
using System;
using UnityEngine.Events;

namespace UserInterface
{
    public abstract class UIDef_MainMenu_ToggleGroupMenuBase : UIDefinitionEZ2
    {
        public struct ToggleInfo
        {
            public int locaHash;
            public Type type;
        }

        public delegate void ChangePage(int index);

        /// <summary>
        /// Static, so TriggerChangePage reaches every subscribed menu instance rather than one in
        /// particular.
        /// </summary>
        public static event ChangePage onChangePage;

        private GMContent content;
        private GMToggleGroup toggleGroup;
        private UIAdvancedHeader advancedHeader;
        protected ToggleInfo[] toggles;
        private GMToggle[] uiToggles;

        protected virtual bool AddPusher => true;

        protected virtual int SubHeadlineLocaHash => -1;

        protected virtual string HeadlineIcon => null;

        protected virtual object Data => null;

        protected abstract int DefaultActiveElementIndex { get; }
        protected abstract int HeadlineLocaHash { get; }

        /// <summary>
        /// Returned by reference and created empty on first read, so subclasses can assign the
        /// array and the loop below never sees null.
        /// </summary>
        protected virtual ref ToggleInfo[] Toggles
        {
            get
            {
                if (toggles == null)
                {
                    toggles = new ToggleInfo[0];
                }

                return ref toggles;
            }
        }

        public static void TriggerChangePage(int index)
        {
            onChangePage?.Invoke(index);
        }

        private void OnChangePage(int index)
        {
            // Out-of-range indices wrap around: with 3 toggles, -1 selects toggle 2 and 3 selects
            // toggle 0.
            if (index < 0)
            {
                index = uiToggles.Length - 1;
            }
            else if (index >= uiToggles.Length)
            {
                index = 0;
            }
            // Setting IsOn fires the toggle's callback, which spawns that page's definition.
            uiToggles[index].IsOn = true;
        }

        public UIDef_MainMenu_ToggleGroupMenuBase(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        /// <summary>
        /// Has effect only when the advanced header was built, which needs both an icon and a
        /// sub-headline hash.
        /// </summary>
        public void ChangeHeader(int subheadlineHash)
        {
            if (advancedHeader != null)
            {
                advancedHeader.SetLocalizedSubtitle(subheadlineHash);
            }
        }

        public override void CreateUI(object data = null)
        {
            // Removing before adding keeps a single subscription even if CreateUI runs again.
            onChangePage -= OnChangePage;
            onChangePage += OnChangePage;
            var index = DefaultActiveElementIndex;
            // An int passed as data chooses the starting page instead of
            // DefaultActiveElementIndex.
            if (data != null && data is int)
            {
                index = (int)data;
            }

            if (HeadlineIcon == null || SubHeadlineLocaHash == -1)
            {
                AddLocalizedHeader("MainMenu/mm_header", HeadlineLocaHash);
            }
            else
            {
                advancedHeader = AddLocalizedAdvancedHeader("MainMenu/mm_header_advanced", HeadlineIcon, HeadlineLocaHash, SubHeadlineLocaHash);
            }

            AddContent("MainMenu/mm_content");

            toggleGroup = AddToggleGroup("MainMenu/mm_toggleGroup", false);

            uiToggles = new GMToggle[Toggles.Length];

            for (int i = 0; i < Toggles.Length; i++)
            {
                var toggleInfo = Toggles[i];
                // The callback reads the content field when it fires; content is assigned further
                // down.
                uiToggles[i] = AddToggle("MainMenu/mm_toggle_label", (i == index) ? true : false, (bool show) =>
                {
                    if (show)
                    {
                        SpawnSubDefinition(content.container, toggleInfo.type, Data);
                    }
                }, localizationService.GetLocalization(toggleInfo.locaHash), null);
            }

            EndToggleGroup();

            content = AddContent("MainMenu/mm_verticalLayout_padding");
            // Spawns the starting page directly as well, into the padded content area created just
            // above.
            SpawnSubDefinition(content.container, Toggles[index].type, Data);
            EndContent(); // content

            // Hook for subclasses to add to the main content before it is closed; the default adds
            // a vertical pusher.
            CreateUIInMainContainer();

            // Closes the mm_content block opened above.
            EndContent(); // main
        }

        protected virtual void CreateUIInMainContainer()
        {
            if (AddPusher)
            {
                AddContent("MainMenu/mm_verticalPusher");
                EndContent();
            }
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
            // Sets one grid column per toggle so all page toggles sit in one row.
            toggleGroup.GetComponent<GentlyUI.UIElements.FlexibleGridLayout>().columns = Toggles.Length;
        }

        public override void OnDispose()
        {
            base.OnDispose();
            content = null;
            toggleGroup.GetComponent<GentlyUI.UIElements.FlexibleGridLayout>().columns = Toggles.Length - 1;
            toggleGroup = null;

            // Removes every handler on the static event, including those added by other instances.
            foreach (var d in onChangePage.GetInvocationList())
            {
                onChangePage -= (ChangePage)d;
            }
        }
    }
}

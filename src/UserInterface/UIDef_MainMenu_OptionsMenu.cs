/*
 * Shows the options screen as a toggle group of four sub-pages: game, graphic, audio and controls.
 * It draws nothing in its own main container. When disposed, it saves options through the options
 * service.
 */
using GentlyUI.ModularUI;

namespace UserInterface
{
    public class UIDef_MainMenu_OptionsMenu : UIDef_MainMenu_ToggleGroupMenuBase
    {
        [Framework.Services.InjectService]
        protected Service.Options.IOptionsService optionsService;

        public UIDef_MainMenu_OptionsMenu(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        protected override ref ToggleInfo[] Toggles
        {
            get
            {
                // Returning by ref needs a storage location, so the array is written to the
                // toggles field first, and every read of the property builds a fresh array. Game
                // sits at index 0 and Audio at index 2, the same numbers the sub-pages pass when
                // they reopen the Options view.
                toggles = new ToggleInfo[]
                {
                    new ToggleInfo() { locaHash = 1075718549, type = typeof(UIDef_MainMenu_Options_Game) },
                    new ToggleInfo() { locaHash = 112285550, type = typeof(UIDef_MainMenu_Options_Graphic) },
                    new ToggleInfo() { locaHash = -1315987011, type = typeof(UIDef_MainMenu_Options_Audio) },
                    new ToggleInfo() { locaHash = -1523796469, type = typeof(UIDef_MainMenu_Options_Controls) }
                };
                return ref toggles;
            }
        }

        protected override int DefaultActiveElementIndex => 0;

        protected override int HeadlineLocaHash => -666251953;

        protected override void CreateUIInMainContainer()
        {
            // As everything is put in different config menus, we don't need to do anything on our own here
        }

        public override void OnDispose()
        {
            base.OnDispose();

            // Saving runs after the base teardown, once per disposal of this menu; none of the
            // sub-pages shown here save on their own.
            optionsService.SaveOptions();
        }
    }
}

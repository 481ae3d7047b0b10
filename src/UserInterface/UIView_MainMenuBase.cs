/*
 * Base for main menu views. On opening it sets the menu background first, then runs the base open
 * logic and passes the open data to OnDataReceived, which also receives any data broadcast to the
 * view later. On close it despawns whatever definition sits in definitionContainer. Subclasses
 * choose the background by overriding ShouldBlurBackground and SetCameraPosition.
 */
using Service.MainMenu;

namespace UserInterface
{
    public abstract class UIView_MainMenuBase : UIView
    {
        [Framework.Services.InjectService]
        protected IMainMenuService mainMenu;

        protected virtual bool ShouldBlurBackground => false;
        protected virtual int SetCameraPosition => -1;

        /// <summary>
        /// Blur takes priority over the camera: with blur on, the camera is left where it is. With
        /// blur off and the default of -1, neither the blur nor the camera is touched, so the
        /// previous view's background stays.
        /// </summary>
        private void HandleBackgroundVisuals()
        {
            if (ShouldBlurBackground)
            {
                mainMenu.FadeBlurredBackgound(true);
            }
            else
            {
                if (SetCameraPosition >= 0)
                {
                    mainMenu.FadeBlurredBackgound(false);
                    mainMenu.SetCameraPosition(SetCameraPosition);
                }
            }
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            HandleBackgroundVisuals();
            base.OnOpenViewStarted(data);
            OnDataReceived(data);
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);
            OnDataReceived(data);
        }

        protected virtual void OnDataReceived(object data) { }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            if (definitionContainer != null)
            {
                GentlyUI.ModularUI.UIDefinitionSpawner.DespawnDefinition(definitionContainer);
            }
        }
    }
}

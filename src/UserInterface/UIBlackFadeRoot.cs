/*
 * Opens the "Fader" view as soon as this UI root finishes initializing.
 */
using GentlyUI;
using GentlyUI.UIElements;

namespace UserInterface
{
    public class UIBlackFadeRoot : UIRootEZ2
    {
        protected override void AfterInitialize() {
            base.AfterInitialize();

            OpenView("Fader");
        }
    }
}

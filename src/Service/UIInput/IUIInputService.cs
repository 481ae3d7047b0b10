using Framework.Services;
using Generator;

namespace Service.UIInput
{
    /// <summary>
    /// Turns the player's input into UI actions: in a session or expedition, and in the menus.
    /// </summary>
    [EZService]
    public interface IUIInputService : IService
    {
        void Tick();
        void TickFromMainMenu();
    }
}

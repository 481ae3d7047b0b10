using System.Collections.Generic;
using Framework.Services;
using Framework.Services.GamestateService;
using Generator;
using UserInterface;

namespace Service.UIState
{
    /// <summary>
    /// Which canvases each gamestate shows, and whether changing gamestates fades to black.
    /// </summary>
    [EZService]
    public interface IUIStateService : IService
    {
        /// <summary>
        /// Switches the canvases to those of the gamestate.
        /// </summary>
        void SetUIState(IGamestate state);
        List<CanvasType> GetCanvassesForState(IGamestate state);
        bool ShouldBlackFade(IGamestate state);
        bool ShouldBlackFade(IGamestate currentState, IGamestate nextState);
    }
}

using Framework.Services;
using Generator;
using UserInterface;

namespace Service.UITutorial
{
    /// <summary>
    /// Queues one-time tutorial hints and shows them one after another.
    /// </summary>
    [EZService]
    public interface IUITutorialService : IService
    {
        void Tick();

        /// <summary>
        /// Queues the hint unless tutorials are skipped or it was queued or shown before.
        /// </summary>
        void TryTriggerTutorialInfo(UIVIEW_Tutorial_InfoData infoData);
        /// <summary>
        /// Shows the next queued hint; false when none is left.
        /// </summary>
        bool TryShowNextTutorialInfo();
        void ToggleSkipTutorials(bool skipTutorials);

        /// <summary>
        /// Queues the hints of the expedition tutorial.
        /// </summary>
        void TryTriggerExpeditionTutorial();
        /// <summary>
        /// Takes the expedition hints that are still waiting out of the queue again.
        /// </summary>
        void UntriggerExpeditionTutorials();
    }
}

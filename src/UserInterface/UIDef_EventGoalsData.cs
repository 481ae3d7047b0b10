using Service.EventService.Events;

namespace UserInterface
{
    /// <summary>
    /// Data of the goal list of an event (UIDef_EventGoals).
    /// </summary>
    public class UIDef_EventGoalsData
    {
        public GeneralEvent generalEvent;

        /// <summary>
        /// The prefab name of a goal output under UI/Elements; empty picks the default one.
        /// </summary>
        public string uiElementType;
    }
}

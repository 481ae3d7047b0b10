/*
 * Non-generic base through which goal implementations are called without knowing their goal type.
 * It exposes three fulfillment checks, per zone, per sector and global, plus empty default hooks
 * for event acceptance, completion and loss of completion, and a label builder; subclasses
 * override what they need.
 */
namespace Service.GraphLogic.EventGraph.Goals
{
    using Framework;
    using Framework.Services;
    using Graph.Comparer;
    using Graph.EventGraph.Goals;
    using Service.EventService.Events;
    using Service.Localization;
    using UserInterface;

    public abstract class GoalImpl
    {
        [InjectService]
        protected ILocalizationService localizationService;

        public abstract void InitializeCachedDataForSession();

        public abstract bool Fulfilled(Goal data, GeneralEvent generalEvent, int zoneId);

        public abstract bool FulfilledInSector(Goal data, GeneralEvent generalEvent, int sectorId);

        public abstract bool Fulfilled(Goal data, GeneralEvent generalEvent);

        public virtual void OnEventAccepted(Goal data, GeneralEvent generalEvent)
        {

        }

        public virtual void OnGoalCompleted(Goal data, GeneralEvent generalEvent)
        {

        }

        public virtual void OnGoalUncompleted(Goal data, GeneralEvent generalEvent)
        {

        }

        public abstract string CreateUILabel(Goal data);

        public GoalImpl()
        {
            // Requests service injection for this instance as it is built, before any other member
            // can be called.
            Framework.Core.GetInstance().InjectServicesFor(this, true);
        }

        /// <summary>
        /// True by default; GlobalVariableGoalImpl turns the checkmark off.
        /// </summary>
        public virtual bool ShowUICheckmark => true;

        public virtual UITextLink.LinkType TextLinkType => UITextLink.LinkType.None;

        /// <summary>
        /// Maps the comparison to one of three localized words: Greater and GreaterEqual share one,
        /// Less and LessEqual another, and any other value gets the third.
        /// </summary>
        protected string GetComparisonType(ComparisonType comparisonType)
        {
            if (comparisonType == ComparisonType.Greater || comparisonType == ComparisonType.GreaterEqual)
            {
                return localizationService.GetLocalization(-394548907);
            }
            else if (comparisonType == ComparisonType.Less || comparisonType == ComparisonType.LessEqual)
            {
                return localizationService.GetLocalization(-630849973);
            }
            else
            {
                return localizationService.GetLocalization(-311657767);
            }
        }
    }
}

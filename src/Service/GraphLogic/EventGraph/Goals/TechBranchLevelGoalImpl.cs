/*
 * Compares the current level of one technology branch with a target level, and labels progress
 * with the branch's icon, name and color. The level is global, so zone and sector checks run the
 * same check as the call without a zone. That check reads the branch observable, stores the level
 * as the goal's current value and compares it with the target. The zone comparison hook is not
 * called by these checks and reports 0 and false.
 */
using Data.Technology;
using Framework.Services;
using Graph.EventGraph.Goals;
using Service.EventService;
using Service.IngameUI;
using Service.Technology;
using Service.UI;
using Service.UIData;
using System.Collections.Generic;
using static UserInterface.UIData;

namespace Service.GraphLogic.EventGraph.Goals
{
    public class TechBranchLevelGoalImpl : AmountGoalImpl<TechBranchLevelGoal, int>
    {
        [InjectService]
        private ITechnologyService techService;
        [InjectService]
        private IEventService eventService;
        [InjectService]
        private IIngameUIService ingameUIService;
        [InjectService]
        private IUIDataService uiDataService;

        public override void InitializeCachedDataForSession()
        {
        }

        protected override bool ExecuteFulfillmentLogic(int zoneId)
        {
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteSectorFulfillmentLogic(int sectorId)
        {
            return ExecuteFulfillmentLogic();
        }

        protected override bool ExecuteFulfillmentLogic()
        {
            // Reads the observable's value once for each check; no subscription is kept.
            int branchLevel = techService.TechBranchObservable(data.techBranch).Value;
            eventService.SetGoalCurrentValue(data, branchLevel);

            return data.Compare(branchLevel, data.targetLevel);
        }

        protected override bool CompareWithAmountOnZone(int zoneId, out int currentAmount)
        {
            currentAmount = 0;
            return false;
        }

        protected override string CreateUILabel()
        {
            // The branch enum is cast to int for the lookup; as used below, Item1 is the displayed
            // name, Item2 the color and Item3 the icon key.
            var specializationData = uiDataService.UnpackSpecializationData((int)data.techBranch);

            var currentAmount = eventService.GetGoalCurrentValue(data);

            Dictionary<string, string> parameters = new()
            {
                { "target", $"{ingameUIService.FormatNumberToString(currentAmount)}/{data.targetLevel}" },
                { "branch", ingameUIService.PutStringIntoQuotes(UIIcons.GetIcon(specializationData.Item3) + " " + specializationData.Item1, specializationData.Item2) },
            };

            return localizationService.GetLocalization(475290492, parameters);
        }
    }
}

/*
 * Draws one goal of an event as a text label with a checkmark or an open marker and a color that
 * depends on whether the goal is fulfilled. Setup stores the goal and a snapshot of its current
 * value, then asks the graph logic service for the goal's implementation, which builds the label,
 * chooses the link type and decides whether markers are shown. UpdateCurrentValue reads a fresh
 * value, compares it with the snapshot and reruns Setup only when they differ; rerunning Setup
 * also refreshes the snapshot.
 */
using Framework;
using Framework.Services;
using GentlyUI;
using GentlyUI.UIElements;
using Graph.EventGraph.Goals;

namespace UserInterface
{
    public class UIEventGoalOutput : GMSelectableStyled
    {
        [InjectService] private Service.EventService.IEventService eventService;
        [InjectService] private Service.GraphLogic.IGraphLogicService graphLogicService;

        [UnityEngine.SerializeField] private UITextLink textLink;
        [UnityEngine.SerializeField] private UnityEngine.GameObject checkmark, openGoalMarker;

        private Goal goal;
        /// <summary>
        /// Boxed snapshot whose type depends on the goal kind: float, int, int array, a fulfilled
        /// bool for technology goals, or null for any other goal.
        /// </summary>
        private object uiCurrentValue;

        public override void Initialize()
        {
            base.Initialize();
            Core.GetInstance().InjectServicesFor(this);
        }

        public void Setup<G>(G goal) where G : Goal
        {
            this.goal = goal;
            // The snapshot is taken as the goal is drawn, so later comparisons detect changes
            // since this draw.
            uiCurrentValue = GetGoalCurrentValue();

            bool isFulfilled = eventService.IsGoalFulfilled(goal);

            Service.GraphLogic.EventGraph.Goals.GoalImpl goalImpl = graphLogicService.GetGoalImpl(goal);
            string goalText = goalImpl.CreateUILabel(goal);

            // When the implementation hides checkmarks, both markers stay off whatever the
            // fulfilled state.
            if (!goalImpl.ShowUICheckmark)
            {
                checkmark.SetActive(false);
                openGoalMarker.SetActive(false);
            }
            else
            {
                checkmark.SetActive(isFulfilled);
                openGoalMarker.SetActive(!isFulfilled);
            }

            if(textLink != null)
            {
                textLink.SetLinkType(goalImpl.TextLinkType);
            }
            SetLabel(goalText);
            // Fulfilled goals use the "icon-disabled" color and open goals use "icon-default".
            LabelOutput.color = isFulfilled? UIManager.UISettings.GetColor("icon-disabled") : UIManager.UISettings.GetColor("icon-default");
        }

        public void UpdateCurrentValue()
        {
            // Goals with ShowInUI off are never redrawn by this method.
            if (!goal.ShowInUI) return;

            bool needsUpdate = false;

            if(goal is AmountGoalBase)
            {
                if(goal is AmountGoal<int[]> _amountSubjectsGoal)
                {
                    int[] currentSubjects = eventService.GetGoalCurrentValue(_amountSubjectsGoal);
                    int[] uiSubjects = (int[])uiCurrentValue;
                    // Arrays are compared element by element because Equals on arrays compares
                    // references; if either array is null, no redraw happens. For example [3,5]
                    // against [3,6] differs at index 1.
                    if (currentSubjects != null && uiSubjects != null)
                    {
                        needsUpdate = currentSubjects.Length != uiSubjects.Length;
                        // The loop stops at the first difference, and a length mismatch skips it
                        // entirely.
                        for (int i = 0, imax = currentSubjects.Length; i < imax && !needsUpdate; i++)
                        {
                            needsUpdate |= currentSubjects[i] != uiSubjects[i];
                        }
                    }
                }
                else
                {
                    // Other amount goals compare boxed values with Equals, so a boxed 4 equals a
                    // freshly boxed 4.
                    needsUpdate = !uiCurrentValue.Equals(GetGoalCurrentValue());
                }
            }
            else if (goal is TechnologyGoal)
            {
                // For technology goals the snapshot is the fulfilled bool, so a change from false
                // to true triggers the redraw.
                needsUpdate= !uiCurrentValue.Equals(GetGoalCurrentValue());
            }

            if (needsUpdate)
            {
                Setup(goal);
            }
        }

        private object GetGoalCurrentValue()
        {
            if(goal is FloatGoal _floatGoal)
            {
                return eventService.GetGoalCurrentValue(_floatGoal);
            }

            if (goal is IntGoal _intGoal)
            {
                return eventService.GetGoalCurrentValue(_intGoal);
            }

            if (goal is AmountGoal<int[]> _amountSubjectsSubject)
            {
                return eventService.GetGoalCurrentValue(_amountSubjectsSubject);
            }

            if (goal is TechnologyGoal _technologyGoal)
            {
                return eventService.IsGoalFulfilled(_technologyGoal);
            }

            // Goal kinds not listed here have no tracked value and yield null.
            return null;
        }
    }
}

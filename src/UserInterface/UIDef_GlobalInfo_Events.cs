/*
 * Keeps a column of event rows inside a vertical scroll view in step with the event service's UI
 * event queue. PreCreateUI takes a pooled list and CreateUI adds the header and scroll view, then
 * subscribes to the queue. On each change the rows are rebuilt in place: existing rows are reused
 * by index, extra rows are spawned, and surplus rows are returned. Only events that pass
 * IsEventAllowed get a row. OnDispose returns every row and releases the pooled list, so it relies
 * on PreCreateUI having run first.
 */
using System.Collections.Generic;
using System.Linq;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Graph.EventGraph.Goals;
using Service.EventService;
using Service.EventService.Events;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_GlobalInfo_Events : UIDefinitionEZ2
    {
        [InjectService]
        private IEventService eventService;

        private List<UIEventOutput> eventOutputs;
        private ScrollRect scrollView;

        private string eventOutputPath = System.IO.Path.Join("UI", "Elements", "eventOutput");

        public UIDef_GlobalInfo_Events(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void PreCreateUI(object data = null)
        {
            base.PreCreateUI(data);
            // The list comes from Unity's collection pool and is released in OnDispose. It has to
            // exist before CreateUI subscribes, because the change handler writes into it.
            eventOutputs = UnityEngine.Pool.CollectionPool<List<UIEventOutput>, UIEventOutput>.Get();
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            AddLocalizedHeader(-617890032);

            scrollView = AddLegacyScrollViewVertical();

            eventService.GetUIEventQueueObservable().SubscribeTo(this, OnUIEventsChanged, true);
        }

        private void OnUIEventsChanged(List<GeneralEvent> uiEvents)
        {
            // Counts the rows filled so far and is also the index of the next reusable row.
            // Example: with 5 rows and 3 allowed events, rows 0 to 2 are set up again and rows 3
            // and 4 are returned below.
            int eventOutputsToUse = 0;
            for (int i = 0, countUIEvents = uiEvents.Count; i < countUIEvents; i++)
            {
                GeneralEvent uiEvent = uiEvents[i];
                if (IsEventAllowed(uiEvent))
                {
                    UIEventOutput eventOutputUI;

                    // Rows are reused in list order, so an event's row can change position between
                    // updates.
                    if (eventOutputsToUse < eventOutputs.Count)
                    {
                        eventOutputUI = eventOutputs[eventOutputsToUse];
                    }
                    else
                    {
                        eventOutputUI = UISpawner<UIEventOutput>.SpawnUI(eventOutputPath, scrollView.content);
                        eventOutputs.Add(eventOutputUI);
                    }

                    eventOutputUI.Setup(uiEvent);
                    eventOutputsToUse++;
                }
            }

            //Disable remaining outputs
            for (int i = eventOutputs.Count - 1; i >= eventOutputsToUse; i--)
            {
                // The loop walks backward so that RemoveAt never shifts an index it has yet to
                // visit.
                UISpawner<UIEventOutput>.ReturnUI(eventOutputs[i]);
                eventOutputs.RemoveAt(i);
            }
        }

        private bool IsEventAllowed(GeneralEvent generalEvent)
        {
            // An event passes only if it has at least one goal, its state comes after Active in
            // the enum's order, and at least one of its goals has ShowInUI set.
            if (generalEvent.currentEvent.goals.Count > 0 && generalEvent.eventState > Graph.EventGraph.GraphEvent.EventState.Active)
            {
                var goals = generalEvent.currentEvent.goals;

                if (goals.Count > 0)
                {
                    int goalsToShow = 0;
                    for (int i = 0, count = goals.Count; i < count; i++)
                    {
                        goalsToShow += goals[i].ShowInUI ? 1 : 0;
                    }

                    if (goalsToShow == 0)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        private void ReturnAllItems()
        {
            // Hands every row in the list back to the spawner through the ref parameter.
            UISpawner<UIEventOutput>.ReturnCollection(ref eventOutputs, false);
        }

        public override void OnDispose()
        {
            base.OnDispose();

            // Rows are returned to the spawner before the pooled list is released.
            scrollView = null;
            ReturnAllItems();
            UnityEngine.Pool.CollectionPool<List<UIEventOutput>, UIEventOutput>.Release(eventOutputs);
            eventOutputs = null;
        }
    }
}

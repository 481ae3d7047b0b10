/*
 * Spawns one goal output element for each event goal marked to show in the UI, refreshes their
 * current values on every tick, and returns them to the spawner pool on dispose. CreateUI chooses
 * the element path from the data, collects the spawned outputs into an array, and hides the
 * container when no goal qualifies. Tick and ResetGoals both treat a null array as nothing
 * spawned, so Tick does nothing before a successful CreateUI and after disposal.
 */
using Data;
using GentlyUI;
using GentlyUI.ModularUI;
using Graph.EventGraph.Goals;
using Service.IngameUI;
using Service.UIData;
using System.Collections.Generic;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_EventGoals : UIDefinitionEZ2, IUITickable
    {
        private UIEventGoalOutput[] goalOutputs;
		private string goalOutputPath;

		public UIDef_EventGoals(UIDefinitionContainer container, object data = null) : base(container, data)
        { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_EventGoalsData eventGoalsData)
            {
				// A null or empty uiElementType falls back to the default goal output element;
				// otherwise the given element name is joined under UI/Elements.
				if (string.IsNullOrEmpty(eventGoalsData.uiElementType)) 
				{
					goalOutputPath = System.IO.Path.Join("UI", "Elements", UIHelper.UIElementNames.eventGoalOutput);
				}
				else
				{
					goalOutputPath = System.IO.Path.Join("UI", "Elements", eventGoalsData.uiElementType);
				}

                var goals = eventGoalsData.generalEvent.currentEvent.goals;
                // goals.Count is only an upper bound on capacity, because goals hidden from the UI
                // are skipped and the final array can be shorter.
                var spawnedOutputs = new System.Collections.Generic.List<UIEventGoalOutput>(goals.Count);

                for (int i = 0, c = goals.Count; i < c; i++)
                {
                    if (goals[i].ShowInUI)
                    {
                        var output = UISpawner<UIEventGoalOutput>.SpawnUI(goalOutputPath, currentContainer);
                        output.Setup(goals[i]);
                        spawnedOutputs.Add(output);
                    }
                }

                goalOutputs = spawnedOutputs.ToArray();
                // For example, three goals with none marked ShowInUI give an empty array, and the
                // whole container is deactivated.
                currentContainer.gameObject.SetActive(goalOutputs.Length != 0);
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();
            ResetGoals();
        }

        private void ResetGoals()
        {
            if(goalOutputs != null)
            {
                for (int i = 0, c = goalOutputs.Length; i < c; i++)
                {
                    UISpawner<UIEventGoalOutput>.ReturnUI(goalOutputs[i]);
                }
                
                // Clearing the array makes a second dispose skip the return loop and makes Tick
                // stop early, since the outputs now belong to the pool.
                goalOutputs = null;
            }
        }

        public void Tick(float unscaledDeltaTime)
        {
            if (goalOutputs == null)
            {
                return;
            }

            for (int i = 0, c = goalOutputs.Length; i < c; i++)
            {
                // Each output re-reads its goal's value here, so the display follows the goal
                // every frame without any subscription.
                goalOutputs[i].UpdateCurrentValue();
            }
        }
    }
}

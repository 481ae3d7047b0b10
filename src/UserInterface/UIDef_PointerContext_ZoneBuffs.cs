/*
 * Previews how a zone-buff building would change radiation, health and happiness based on the buff
 * triggers inside its work area. CreateUI spawns one arrow widget and two value widgets in a
 * single row and subscribes to the buff-trigger work-area query. On each change the handler starts
 * from the component's base health and happiness. For every result entity, every buff trigger on
 * it and every triggerable buff with the same ID, it adds that buff's values and counts the
 * direction of its radiation. The totals are then clamped and pushed to the widgets. OnDispose
 * removes the listener.
 */
using Components;
using Framework.Services;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.Building;
using Service.UIBuildingAreaQuery;
using System.IO;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.UI;
using static Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService.BuildingAreaQueryServiceData;
using static Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData;

namespace UserInterface
{
    public class UIDef_PointerContextData_ZoneBuffs : UIDef_PointerContextData_Base
    {
        public ZoneBuffComponent zoneBuffComponent;
    }
    /// <summary>
    /// Pos 1: Radiation
    /// Pos 2: Health
    /// Pos 3: Happiness
    /// </summary>
    public class UIDef_PointerContext_ZoneBuffs : UIDef_PointerContext_Base
    {
        [InjectService] private IUIBuildingAreaQueryService buildingAreaQueryService;

        /// <summary>
        /// Prefab path for the radiation arrow widget. The second path is shared by the health and
        /// happiness widgets.
        /// </summary>
        string zoneKeyIndicatorPath = Path.Join("UI", "Elements", "buffChange");
        string buffValueOutputPath = Path.Join("UI", "Elements", "buffValueOutput");

        private UIBuffChange radiationOutput;
        private UIBuffValueOutput healthOutput;
        /// <summary>
        /// Shows the happiness values.
        /// </summary>
        private UIBuffValueOutput confidenceOutput;

        private ZoneBuffComponent zoneBuffComponent;

        public UIDef_PointerContext_ZoneBuffs(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_PointerContextData_ZoneBuffs pointerContextData)
            {
                zoneBuffComponent = pointerContextData.zoneBuffComponent;

                // One fixed row that holds the three widgets spawned before EndContent.
                AddContent_GridFixedRows(1, 65, 40, Vector2.one * 5);

                radiationOutput = UISpawner<UIBuffChange>.SpawnUI(zoneKeyIndicatorPath, currentContainer);
                Sprite radiationIcon = UIIcons.GetIconSprite("radiation");
                // Starts with no arrows until the first query change arrives.
                radiationOutput.Setup(radiationIcon, 0, UIBuffChange.ChangeType.NoChange);

                healthOutput = UISpawner<UIBuffValueOutput>.SpawnUI(buffValueOutputPath, currentContainer);
                Sprite healthIcon = UIIcons.GetIconSprite("health");
                healthOutput.Setup(healthIcon, 0, 0, 0);

                confidenceOutput = UISpawner<UIBuffValueOutput>.SpawnUI(buffValueOutputPath, currentContainer);
                Sprite confidenceIcon = UIIcons.GetIconSprite("happiness");
                confidenceOutput.Setup(confidenceIcon, 0, 0, 0);

                EndContent();

                buildingAreaQueryService.GetCurrentQueryData().buffTriggerWorkAreaQuery.AddListener(OnBuffTriggerQueryChanged);
            }
        }

        private void OnBuffTriggerQueryChanged()
        {
            BuildingAreaQueryData buildingAreaQueryData = buildingAreaQueryService.GetCurrentQueryData().buffTriggerWorkAreaQuery;

            if (buildingAreaQueryData != null)
            {
                // Totals restart from the base values on each refresh, so results from earlier
                // positions never add up.
                float confidenceValue = zoneBuffComponent.baseValues.happiness;
                float healthValue = zoneBuffComponent.baseValues.health;

                int radiationChangeValue = 0;

                if (buildingAreaQueryData.QueryResults.Count > 0)
                {
                    // The world of the first result is used to look up every result entity.
                    EZEcsWorld world = EcsWorld.GetPackedWorld<EZEcsWorld>(buildingAreaQueryData.QueryResults[0].entity);

                    for (int i = 0, n = buildingAreaQueryData.QueryResults.Count; i < n; i++)
                    {
                        int queryEntity = buildingAreaQueryData.QueryResults[i].entity;

                        if (world.HasBuffTriggerComponent(queryEntity))
                        {
                            BuffTriggerComponent buffTriggerComponent = world.GetBuffTriggerComponent(queryEntity);

                            for (int j = 0, m = buffTriggerComponent.buffTriggers.Count; j < m; j++)
                            {
                                int triggerID = buffTriggerComponent.buffTriggers[j];

                                // Each matching pair adds once. If two entities in the area carry
                                // the same trigger, its buff is added twice.
                                for (int p = 0, o = zoneBuffComponent.triggerableBuffs.Length; p < o; p++)
                                {
                                    ZoneBuffComponent.TriggerableBuff triggerableBuff = zoneBuffComponent.triggerableBuffs[p];

                                    if (triggerableBuff.buffTriggerID == triggerID)
                                    {
                                        confidenceValue += triggerableBuff.buff.happiness;
                                        healthValue += triggerableBuff.buff.health;

                                        // Radiation counts only the sign of each buff, not its
                                        // size. A −0.5 buff and a −5 buff both lower the count by
                                        // one.
                                        IncrementChange(triggerableBuff.buff.radiation, ref radiationChangeValue);
                                    }
                                }
                            }
                        }
                    }
                }

                UpdateArrows(radiationOutput, radiationChangeValue);
                // Clamped to 0..1, e.g. base 0.6 plus two buffs of 0.3 gives 1.2, shown as 1.
                healthOutput.UpdateBuffValue(Mathf.Clamp01(healthValue));
                confidenceOutput.UpdateBuffValue(Mathf.Clamp01(confidenceValue));
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();

            // The query outlives this definition, so its listener goes with it.
            buildingAreaQueryService.GetCurrentQueryData().buffTriggerWorkAreaQuery?.RemoveListener(OnBuffTriggerQueryChanged);
        }

        /// <summary>
        /// Moves the counter one step toward the sign of the value. A value of zero leaves it
        /// unchanged.
        /// </summary>
        void IncrementChange(float changeValue, ref int changeOutput)
        {
            if (changeValue < 0) changeOutput -= 1;
            else if (changeValue > 0) changeOutput += 1;
        }

        void UpdateArrows(UIBuffChange buffChangeOutput, int changeValue)
        {
            // Limits the display to three arrows, e.g. five negative radiation buffs give −5,
            // which is clamped to −3 and shown as three NoBad arrows. A count of zero hides the
            // widget.
            changeValue = Mathf.Clamp(changeValue, -3, 3);

            if (changeValue != 0)
            {
                buffChangeOutput.UpdateArrows(Mathf.Abs(changeValue), changeValue < 0 ? UIBuffChange.ChangeType.NoBad : UIBuffChange.ChangeType.NoGood);
                buffChangeOutput.gameObject.SetActive(true);
            }
            else
            {
                buffChangeOutput.UpdateArrows(0, UIBuffChange.ChangeType.NoChange);
                buffChangeOutput.gameObject.SetActive(false);
            }
        }
    }
}

/*
 * Shows the happiness buffs a zone can trigger as a grid of outputs, with positive buffs moved to
 * the front. Each output's indicator is active while its trigger has a count above zero in
 * activeTriggerableBuffs. A subscription to the entity's ZoneBuffComponent updates only those
 * indicators afterwards; outputs are created once and are not added or removed later.
 */
using System.Collections.Generic;
using Components;
using Data;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Framework.Services;
using Service.Asset;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIDef_ZoneBuffs : UIDefinitionEZ2
    {
        [InjectService] IAssetService assetService;
        
        /// <summary>
        /// Maps buffTriggerID to its output, so updates can find it. Two triggerable buffs with the
        /// same trigger ID make Add throw.
        /// </summary>
        private Dictionary<int, UIBuffOutput> buffOutputs = new Dictionary<int, UIBuffOutput>();
        
        public UIDef_ZoneBuffs(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_ZoneBuffsData d)
            {
                AddHeadline(70102338); // Zone Buffs
                FlexibleGridLayout content = AddContent_GridFixedColumns(5, 70, UnityEngine.Vector2.one * 15);
                
                ZoneBuffComponent zoneBuffComponent = d.zoneWorld.GetZoneBuffComponent(d.entity);

                for (int i = 0, length = zoneBuffComponent.triggerableBuffs.Length; i < length; i++)
                {
                    ZoneBuffComponent.TriggerableBuff triggerableBuff = zoneBuffComponent.triggerableBuffs[i];

                    // Buffs with no effect on happiness get no output.
                    if (triggerableBuff.buff.happiness != 0)
                    {
                        BuffTriggerData buffTriggerData = assetService.GetBuffTriggerData(triggerableBuff.buffTriggerID);
                        var active = zoneBuffComponent.activeTriggerableBuffs.TryGetValue(triggerableBuff.buffTriggerID, out int value) && value > 0;
                        // Zero was filtered out above, so this effectively means the happiness
                        // value is above zero.
                        var isPositive = triggerableBuff.buff.happiness >= 0;
                        UIBuffOutput buffOutput = AddBuffOutput(
                            assetService.GetSprite(triggerableBuff.buffTriggerID), buffTriggerData.uiData.nameLocaHash, buffTriggerData.uiData.descriptionLocaHash, 
                            triggerableBuff.buff.happiness, isPositive, active, triggerableBuff);
                        if (isPositive)
                        {
                            // Each positive output moves to the front in turn, so positives end up
                            // in reverse array order ahead of the negatives. For example, [A+, B-,
                            // C+] shows as C, A, B.
                            buffOutput.transform.SetAsFirstSibling();
                        }
                        buffOutputs.Add(triggerableBuff.buffTriggerID, buffOutput);
                    }
                }
                
                EndContent();
                content.childAlignment = UnityEngine.TextAnchor.UpperCenter;

                // The subscription is made after the outputs exist, since the handler walks
                // buffOutputs.
                dataService.SubscribeToComponent<ZoneBuffComponent>(this, d.entity, OnZoneBuffComponentUpdate);
            }
        }

        private void OnZoneBuffComponentUpdate(int entity, ZoneBuffComponent zoneBuffComp)
        {
            foreach (var buffOutput in buffOutputs)
            {
                // Uses the same rule as at creation: active only when the trigger is present with
                // a value above zero.
                if (zoneBuffComp.activeTriggerableBuffs.TryGetValue(buffOutput.Key, out var multiplier) && multiplier > 0)
                {
                    buffOutput.Value.SetBuffIndicatorActive();
                }
                else
                {
                    buffOutput.Value.SetBuffIndicatorDisabled();
                }
            }
        }
    }
}

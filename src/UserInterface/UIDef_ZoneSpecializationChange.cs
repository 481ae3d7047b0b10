/*
 * Builds a tooltip that lists specialization gains from a ZoneSpecializationComponent. Each change
 * amount gets one text line: "+amount" followed by a quoted icon and name. Update reuses text
 * components by index, adds new ones when there are more changes than before, and hides any left
 * over. The text list is created only when data is that component type, and Update and OnDispose
 * both use it.
 */
using System.Collections.Generic;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.UIData;
using TMPro;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_ZoneSpecializationChange : UIDefinitionEZ2
    {
        [InjectService]
        private IUIDataService uiDataService;
        [InjectService]
        private Service.IngameUI.IIngameUIService ingameUIService;

        List<GMTextComponent> textOutputs;
        public UIDef_ZoneSpecializationChange(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            // Any other data leaves textOutputs null, and both Update and OnDispose would then
            // dereference null.
            if (data is Components.ZoneSpecializationComponent realData)
            {
                textOutputs = new List<GMTextComponent>();

                AddHeadline("tooltipHeadline", 727019441, null, false);

                Update(realData);
            }
        }

        public void Update(Components.ZoneSpecializationComponent specializationComponent)
        {
            // Example: a first call with 3 changes creates 3 texts. A later call with 1 change
            // reuses text 0, and the loop below hides texts 1 and 2.
            for (int i = 0, count = specializationComponent.changeAmounts.Length; i < count; i++)
            {
                GMTextComponent outputText = null;
                if (i < textOutputs.Count)
                {
                    outputText = textOutputs[i];
                    // Reactivated because a previous Update with fewer changes may have hidden it.
                    outputText.gameObject.SetActive(true);
                }
                else
                {
                    outputText = AddText("", TextAlignmentOptions.Left);
                    textOutputs.Add(outputText);
                }

                Components.ZoneSpecializationComponent.ChangeSpecializationAmount changeAmount = specializationComponent.changeAmounts[i];
                // Item1 of the unpacked tuple gives the displayed name, Item2 is passed to
                // PutStringIntoQuotes, and Item3 is the icon key.
                var specializationData = uiDataService.UnpackSpecializationData((int)changeAmount.specialization);

                outputText.SetText($"+{changeAmount.amount} {ingameUIService.PutStringIntoQuotes(UIData.UIIcons.GetIcon(specializationData.Item3) + " " + specializationData.Item1,
                    specializationData.Item2)}");
            }

            // Runs from the first unused index up to the last index, hence the <=. When every text
            // is in use, the start exceeds the end and the loop does nothing.
            for (int i = specializationComponent.changeAmounts.Length, count = textOutputs.Count - 1; i <= count; i++)
            {
                textOutputs[i].gameObject.SetActive(false);
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();
            // Only the references are dropped here; the text components are not destroyed.
            textOutputs.Clear();
            textOutputs = null;
        }
    }
}

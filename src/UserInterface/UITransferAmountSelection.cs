/*
 * Builds one pooled toggle per transfer amount from the in-game UI service, labels each with the
 * formatted amount and puts them in one toggle group. Turning a toggle on stores its index as the
 * current transfer amount index. OnEnable re-syncs the toggles to the stored index, and OnDestroy
 * returns them to the spawner. OnEnable relies on the toggles list built by Initialize.
 */
using System.Collections.Generic;
using System.IO;
using Framework;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.IngameUI;
using Service.Input;
using UnityEngine;

namespace UserInterface
{
    public class UITransferAmountSelection : UIBaseEZ2
    {
        [SerializeField] private GMToggleGroup toggleGroup;

        [InjectService] private IIngameUIService ingameUIService;
        private List<UIToggle> toggles;
        private string togglePath = Path.Join("UI", "Elements", "toggle_label_border");
        
        public override void Initialize()
        {
            base.Initialize();

            toggles = new List<UIToggle>();
            var amounts = ingameUIService.GetTransferAmounts();

            for (int i = 0, iMax = amounts.Length; i < iMax; i++)
            {
                // Copies i so each listener captures its own index; the for-loop variable is
                // shared by all iterations and would be read at its final value.
                int toggleIndex = i;
                var toggle = UISpawner<UIToggle>.SpawnUI(togglePath, RectTransform);
                int amount = amounts[i];
                toggle.SetLabel(ingameUIService.FormatNumberToString(amount));
                toggle.OnValueChanged.AddListener(_isOn=>{ OnValueChanged(_isOn, toggleIndex); });
                toggles.Add(toggle);
                toggle.Group = toggleGroup;

                // Sets the initial state without notification, so building the toggles does not
                // call SetTransferAmountIndex.
                toggle.SetIsOnWithoutNotify(ingameUIService.GetCurrentTransferAmountIndex() == toggleIndex);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            var transferAmountIndex = ingameUIService.GetCurrentTransferAmountIndex();
            for (int i = 0, iMax = toggles.Count; i < iMax; i++)
            {
                toggles[i].SetIsOnWithoutNotify(transferAmountIndex == i);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UISpawner<UIToggle>.ReturnCollection(ref toggles);
        }

        private void OnValueChanged(bool isOn, int toggleIndex)
        {
            // Only the toggle turning on writes the index; a toggle turning off is ignored.
            if (isOn)
            {
                ingameUIService.SetTransferAmountIndex(toggleIndex);
            }
        }

    }
}

/*
 * Shows four toggles, one per game speed, and keeps them in step with the game time service in
 * both directions. Turning a toggle on sets the matching speed. A subscription to the speed
 * observable calls StartUpdateUI on every speed change, and UpdateUI then switches on the toggle
 * for the new speed, so changes made elsewhere also show here. CreateUI needs a GMToggleGroup as
 * data; without one it logs an error and returns before building toggles or subscribing.
 */
using GentlyUI.ModularUI;
using Framework.Services;
using Service.GameTime;
using GentlyUI.UIElements;
using UnityEngine.Events;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_TimeControls : UIDefinitionEZ2
    {
        [InjectService] private IGameTimeService gameTimeService;

        /// <summary>
        /// Set from CreateUI data and cleared in OnDispose; nothing else in this class reads it.
        /// </summary>
        private GMToggleGroup toggleGroup;
        private UIToggle pauseToggle;
        private UIToggle defaultToggle;
        private UIToggle fastToggle;
        private UIToggle veryFastToggle;
        
        public UIDef_TimeControls(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            
            // The current speed decides which toggle starts switched on.
            GameSpeedEnum gameSpeed = gameTimeService.GetGameSpeed();

            if (data is GMToggleGroup toggleGroup)
            {
                this.toggleGroup = toggleGroup;
                // Each callback captures its own speed constant, so all four toggles share
                // ChangeGameTime.
                pauseToggle = AddToggle("toggle_icon_floating", gameSpeed == GameSpeedEnum.Paused, (bool isOn) => ChangeGameTime(isOn, GameSpeedEnum.Paused),
                    iconSprite: UIData.UIIcons.GetIconSprite("speed0")) as UIToggle;
                pauseToggle.SetTooltipData(new TooltipData(pauseToggle.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData(){locaHash = -1762902409 }));

                defaultToggle = AddToggle("toggle_icon_floating", gameSpeed == GameSpeedEnum.Default, (bool isOn) => ChangeGameTime(isOn, GameSpeedEnum.Default),
                    iconSprite: UIData.UIIcons.GetIconSprite("speed1")) as UIToggle;
                defaultToggle.SetTooltipData(new TooltipData(defaultToggle.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData(){locaHash = 1456147154 }));

                fastToggle = AddToggle("toggle_icon_floating", gameSpeed == GameSpeedEnum.Fast, (bool isOn) => ChangeGameTime(isOn, GameSpeedEnum.Fast),
                    iconSprite: UIData.UIIcons.GetIconSprite("speed2")) as UIToggle;
                fastToggle.SetTooltipData(new TooltipData(fastToggle.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData(){locaHash = 1393333625 }));

                veryFastToggle = AddToggle("toggle_icon_floating", gameSpeed == GameSpeedEnum.VeryFast, (bool isOn) => ChangeGameTime(isOn, GameSpeedEnum.VeryFast),
                    iconSprite: UIData.UIIcons.GetIconSprite("speed3")) as UIToggle;
                veryFastToggle.SetTooltipData(new TooltipData(veryFastToggle.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData(){locaHash = 1074588127}));
            }
            else
            {
                Debug.LogError($"UIDef_TimeControls requires a toggle group as data.");
                return;
            }
            
            // Subscribing happens only after every toggle exists, because the handler leads to
            // UpdateUI, which writes to them.
            gameTimeService.GetGameSpeedObservable().SubscribeTo(this, (GameSpeedEnum gameSpeed) => StartUpdateUI());
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();
            
            GameSpeedEnum gameSpeed = gameTimeService.GetGameSpeed();

            // Only the toggle for the current speed is switched on; the others are not touched
            // here. A speed outside these four changes nothing. The null checks cover a CreateUI
            // that returned early without creating the toggles.
            if (gameSpeed == GameSpeedEnum.Paused)
            {
                if (pauseToggle != null)
                {
                    pauseToggle.IsOn = true;
                }
            }
            else if (gameSpeed == GameSpeedEnum.Default)
            {
                if (defaultToggle != null)
                {
                    defaultToggle.IsOn = true;
                }
            }
            else if (gameSpeed == GameSpeedEnum.Fast)
            {
                if (fastToggle != null)
                {
                    fastToggle.IsOn = true;
                }
            }
            else if (gameSpeed == GameSpeedEnum.VeryFast)
            {
                if (veryFastToggle != null)
                {
                    veryFastToggle.IsOn = true;
                }
            }
        }
        
        private void ChangeGameTime(bool isOn, GameSpeedEnum speed)
        {
            // Off events are ignored, so only a toggle being turned on changes the speed.
            if (isOn)
            {
                // The second argument is true for every speed except Paused.
                gameTimeService.SetGameSpeed(speed, speed != GameSpeedEnum.Paused);
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();
            
            toggleGroup = null;
        }
    }
}

/*
 * Shows the legal agreement dialog while holding the game still. On open it turns off the global
 * input map. In a session or expedition game state it also records the game speed and whether the
 * in-game and camera input maps were active, then pauses time, stops in-game UI modes and turns
 * those maps off. Then it spawns the dialog definition with the passed data. Closing turns global
 * input back on and, in those same states, restores the saved speed and reactivates only the maps
 * that were on. Finally it deactivates the Dialog canvas.
 */
using GentlyUI;
using GentlyUI.ModularUI;
using Service;
using Service.GameTime;
using Service.Input;
using Service.IngameUI;
using UnityEngine;
using Gamestate;
using Framework.Services;
using Framework.Services.GamestateService;


namespace UserInterface
{
    public class UIView_LegalAgreementDialog : UIView
    {
        [InjectService] private IInputService inputService;
        [InjectService] private IIngameUIService ingameUiService;
        [InjectService] private IGamestateService gamestateService;
        [InjectService] private IGameTimeService gameTimeService;

        public override string ViewType => "LegalAgreementDialog";

        /// <summary>
        /// These three values are written only when the dialog opens in a session or expedition
        /// state, and read only when it closes in one.
        /// </summary>
        private GameSpeedEnum lastGameSpeed;
        private bool wasIngameInputActive;
        private bool wasCameraInputActive;
        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            inputService.DeactivateGlobalInputMap();

            if (gamestateService.Current is SessionGS || gamestateService.Current is ExpeditionGS)
            {
                lastGameSpeed = gameTimeService.GetGameSpeed();
                wasIngameInputActive = inputService.IsIngameInputMapActive();
                wasCameraInputActive = inputService.IsCameraInputMapActive();

                gameTimeService.SetGameSpeed(GameSpeedEnum.Paused, false, false);
                ingameUiService.TryStopAllModes(false, true);
                inputService.DeactivateIngameInputMap();
                inputService.DeactivateCameraInputMap();
            }

            // The dialog content is built after input and time have been frozen, inside the view's
            // definition container.
            UIDefinitionSpawner.SpawnDefinition(definitionContainer, typeof(UIDef_DialogLegalAgreement), data);
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            inputService.ActivateGlobalInputMap();

            // Restoration checks the game state again at close. If the state changed while the
            // dialog was open, the saved speed and map states are not applied.
            if (gamestateService.Current is SessionGS || gamestateService.Current is ExpeditionGS)
            {
                gameTimeService.SetGameSpeed(lastGameSpeed, false, false);

                // A map that was already off before the dialog stays off, so closing never enables
                // input the player did not have.
                if (wasIngameInputActive)
                {
                    inputService.ActivateIngameInputMap();
                }

                if (wasCameraInputActive)
                {
                    inputService.ActivateCameraInputMap();
                }
            }

            UIManager.Instance.DeactivateCanvas("Dialog");

        }
       
    }
}

/*
 * Adds an audio page to the debug menu. CreateUI first runs the base setup and then adds buttons
 * that each call the injected audio service directly. The buttons stop voice-over, play a looping
 * 3D sound at the camera, switch the music mode, play one sound ID through three playback paths,
 * and skip to the next in-game track. The music-mode buttons also write the static
 * autoset_music_mode flag on AudioServiceImpl. Because that flag is static, the choice lives on
 * that class rather than in this menu.
 */
using Framework;
using Framework.Services.GamestateService;
using Service.Asset;
using Service.Audio;
using Service.GameplayCamera;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GentlyUI.ModularUI;
using TMPro;

namespace UserInterface.DebugUI
{
    public class UIDef_DebugMenu_Audio : UIDebugMenu
    {
        [Framework.Services.InjectService]
        private IAudioService audioService;
        [Framework.Services.InjectService]
        private IGameplayCameraService gameplayCamera;

        public UIDef_DebugMenu_Audio(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            AddButton(() =>
            {
                audioService.StopVoice();
            }, "VoiceOver: Stop playing");

            AddButton(() =>
            {
                // The position is read from the camera when the button is pressed, not when the
                // menu is built, so each press uses wherever the camera is at that moment.
                this.audioService.PlaySound3D(
                    position: this.gameplayCamera.GetPosition(),
                    soundID: Assets.StringToID.ToID("building_raw_Scrapyard_ambientSound"),
                    maxDistance: 32,
                    options: IAudioService.SO_LOOP, //loop
                    effect: Data.AudioEffect.Off
                );
            }, "Play looped 3D-Sound at camera-position(effect)");

            //other mode for testing
            AddButton(() =>
            {
                // The flag is cleared before EnterMusicMode runs, so it is already false when the
                // mode changes. Only the Ingame button below sets it back to true.
                AudioServiceImpl.autoset_music_mode = false;
                audioService.EnterMusicMode(IAudioService.MusicMode.IngameExpedition);
            }, "Expedition Music Mode(deactives autoselect)");
            AddButton(() =>
            {
                AudioServiceImpl.autoset_music_mode = false;
                audioService.EnterMusicMode(IAudioService.MusicMode.IngameDrought);
            }, "Drought Music Mode(deactives autoselect)");
            AddButton(() =>
            {
                AudioServiceImpl.autoset_music_mode = true;
                audioService.EnterMusicMode(IAudioService.MusicMode.Ingame);
            }, "Ingame Music Mode(REactives autoselect)");

            //other sound for testing
            AddButton(() => //Button 1
            {
                // The same sound ID goes through three paths: the UI path without clip, the UI
                // path with clip, and the 2D path with the effect off.
                this.audioService.PlaySoundUI(1543868804, clip: false);
            }, "Play Sound UI (No Clip)");

            AddButton(() => //Button 2
            {
                this.audioService.PlaySoundUI(1543868804, clip: true);
            }, "Play Sound UI (Clip)");

            AddButton(() => //Button 3
            {
                this.audioService.PlaySound2D(
                    1543868804,
                    Data.AudioEffect.Off
                );
            }, "Play Sound 2D");

            AddButton(() =>
            {
                this.audioService.__ForceNextIngameMusic();
            }, "Next Track(ingame)");
        }
    }
}

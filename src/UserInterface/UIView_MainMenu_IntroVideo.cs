/*
 * Plays a localized intro video in the main menu and closes itself when playback ends, fails or is
 * skipped. Opening records which music to restore, silences audio, creates a fresh cancellation
 * source and starts PreparePlayerAndPlay, which waits, prepares the file and polls playback in
 * waitTime steps, calling VideoEnded at every exit. Tick counts key presses: the first shows a
 * reminder that hides again after a delay, and a second one closes the view. Closing cancels the
 * token, stops the player if it was prepared, clears the texture and restores the music; a close
 * while the show-intro option is set also clears and saves that option.
 */
using GentlyUI;
using GentlyUI.UIElements;
using Service.Audio;
using Service.Backend;
using Service.Input;
using Service.Localization;
using Service.Options;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace UserInterface
{
    public class UIView_MainMenu_IntroVideo : UIView_MainMenuBase, IUITickable
    {
        [Framework.Services.InjectService]
        private ILocalizationService loca;
        [Framework.Services.InjectService]
        private IOptionsService options;
        [Framework.Services.InjectService]
        private IInputService inputService;

        [Tooltip("The player object used for playback")]
        [SerializeField] private VideoPlayer player;
        [Tooltip("The raw image we want to project the video player texture into")]
        [SerializeField] private RawImage rawImage;

        [Tooltip("Folder in Streaming Assets where we look for videos")]
        [SerializeField] private string videoFolder = "Videos";
        [Tooltip("Name of the video to play (without languageCode)")]
        [SerializeField] private string videoFileName = "intro";
        [Tooltip("File extension of the video that we want to play")]
        [SerializeField] private string videoFileExtension = ".mp4";
        /// <summary>
        /// Also used as the polling interval while preparing and playing, so the end of the video
        /// is noticed up to one interval late.
        /// </summary>
        [Tooltip("Wait time until starting playback and between preparation steps, in milliseconds")]
        [SerializeField] private int waitTime = 1000;

        [SerializeField]
        [Tooltip("The raw image we want to project the video player texture into")]
        private GMAnimatedContainer anyKeyReminder;
        [Tooltip("How long should press any key again to cancel stay in seconds?")]
        [SerializeField] private int anyKeyReminderStayTime = 6000;

        /// <summary>
        /// Ability to cancel the video
        /// </summary>
        CancellationTokenSource token;
        /// <summary>
        /// GateKeeper for unloading a video that we haven't even started playing yet
        /// </summary>
        bool isPlayerPrepared;
        /// <summary>
        /// Music mode entered again when the view closes.
        /// </summary>
        private IAudioService.MusicMode musicModeToRestore;

        /// <summary>
        /// Show-intro option. While it is true, closing sets it to false and saves the options.
        /// </summary>
        private Service.Data.ObservableData<bool> showIntroFlag;
        /// <summary>
        /// Key presses since the reminder was last hidden; a second press closes the view.
        /// </summary>
        private int anyKeyPressCount;
        /// <summary>
        /// Keeps HideAnyKeyReminder from running two waits at the same time.
        /// </summary>
        private bool anyKeyHidinginProgress;

        protected override bool ShouldBlurBackground => false;

        public override string ViewType => "Intro";

        /// <summary>
        /// Runs in stages, each ended by an await on token: the initial delay, preparation and
        /// playback. Cancellation, a missing file or an exception all lead to VideoEnded, which
        /// closes the view only if it is still open.
        /// </summary>
        public async Task PreparePlayerAndPlay()
        {
            try
            {
                // First delay to make sure that all initialization has finished properly and frames are rendered
                await Task.Delay(waitTime, token.Token);
            }
            catch (System.OperationCanceledException)
            {
                // Cancelled while inside the first delay
                VideoEnded();
                return;
            }

            string filePath = null;
            // Tries the current language's file first, then en-US. With the defaults, language
            // de-DE looks for intro_de-DE.mp4 in the Videos folder under StreamingAssets.
            if (CreateLocalizedFilePathWithFallback(out filePath)) // success
            {
                try
                {
                    // The player receives a file URL built from the absolute path.
                    player.url = "file://" + filePath;
                    player.Prepare();

                    // Polls isPrepared once per waitTime instead of waiting on an event.
                    while (!player.isPrepared)
                    {
                        try // second delay
                        {
                            await Task.Delay(waitTime, token.Token);
                        }
                        catch (System.OperationCanceledException)
                        {
                            VideoEnded();
                            return;
                        }
                    }

                    // Only after this flag is set may closing call Stop on the player.
                    isPlayerPrepared = true;

                    // Set the rquired image texture to the prepared videoplayer
                    rawImage.texture = player.texture;
                    player.Play();
                    // White makes the video texture visible; it has been black since opening.
                    SetRawImageActive(true);

                    // Polls until the player no longer reports that it is playing, then closes.
                    while (player.isPlaying)
                    {
                        try // third delay
                        {
                            await Task.Delay(waitTime, token.Token);
                        }
                        catch (System.OperationCanceledException)
                        {
                            VideoEnded();
                            return;
                        }
                    }

                    VideoEnded();
                }
                catch (System.Exception e) // something failed during preparation or playback
                {
                    Debug.LogWarning(e);
                    VideoEnded();
                }
            }
            else // failed
            {
                VideoEnded();
            }
        }


        private void OnError(VideoPlayer source, string message)
        {
            // Errors from other players are ignored. For this player the pending waits are
            // cancelled and the view closes.
            if (source == player)
            {
                Debug.LogWarning(message);
                token.Cancel(); // cancel all the tasks inside the PreparePlayer
                VideoEnded();
            }
        }

        private bool CreateLocalizedFilePath(string languageCode, out string filePath)
        {
            // Builds
            // <streamingAssets>/<videoFolder>/<videoFileName>_<languageCode><videoFileExtension>
            // and reports whether that file exists.
            filePath = Path.Combine(Application.streamingAssetsPath, videoFolder, videoFileName + "_" + languageCode + videoFileExtension);
            return File.Exists(filePath);
        }

        private bool CreateLocalizedFilePathWithFallback(out string filePath)
        {
            bool worked = CreateLocalizedFilePath(loca.GetCurrentLanguage(), out filePath);
            if (!worked)
            {
                // When neither file exists, the out value is the en-US path and the result is
                // false.
                worked = CreateLocalizedFilePath("en-US", out filePath);
            }
            return worked;
        }


        /// <summary>
        /// Close the intro view
        /// </summary>
        private void VideoEnded()
        {
            // This guard stops a second close when several exit paths reach here.
            if (IsOpen)
            {
                Close();
            }
        }

        protected override void AfterInitialize()
        {
            base.AfterInitialize();
            anyKeyReminder.HideContainer(true);
        }

        private void SetRawImageActive(bool active)
        {
            // when inactive, we also set to black
            rawImage.color = active ? Color.white : Color.black;
        }

        protected override async void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // Read before choosing the music: when the intro option is set, the menu music is
            // restored afterwards; otherwise the mode that was active is restored.
            showIntroFlag = options.GetGameOptions().ShowIntro;
            isPlayerPrepared = false;
            // A new source for each opening, because closing cancels the previous one.
            token = new CancellationTokenSource();
            // Removing before adding keeps exactly one OnError subscription across reopenings.
            player.errorReceived -= OnError;
            player.errorReceived += OnError;
            SetRawImageActive(false); // starts hidden
            if (showIntroFlag.Value)
            {
                musicModeToRestore = IAudioService.MusicMode.Menu;
            }
            else
            {
                musicModeToRestore = audioService.GetMusicMode();
            }
            // Silences the music and 3D sounds for the duration of the video.
            audioService.EnterMusicMode(IAudioService.MusicMode.None);
            audioService.StopAllSound3D();
            await PreparePlayerAndPlay();
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            audioService.EnterMusicMode(musicModeToRestore);
            player.errorReceived -= OnError;
            // Cancelling ends any pending wait in PreparePlayerAndPlay and HideAnyKeyReminder.
            token.Cancel(); // cancel preparation or playback
            // Stop is called only on a player that finished preparing.
            if (isPlayerPrepared)
            {
                player.Stop();
            }
            if (rawImage.texture != null)
            {
                rawImage.texture = null;
            }
            SetRawImageActive(false); // hide to black!
        }


        public void Close()
        {
            // Hides the reminder and resets the press count, so a reopened view starts fresh.
            anyKeyReminder.HideContainer(false);
            anyKeyPressCount = 0;
            if (showIntroFlag.Value)
            {
                showIntroFlag.Value = false;
                options.SaveOptions();
            }
            uiService.CloseView(CanvasType.MainMenu, "Intro");
        }

        private async Task HideAnyKeyReminder()
        {
            // While one wait is running, further calls return at once, so the reminder hides only
            // once per first press.
            if (!anyKeyHidinginProgress)
            {
                anyKeyHidinginProgress = true;
                try
                {
                    await Task.Delay(anyKeyReminderStayTime, token.Token); // wait for 6 seconds
                }
                catch (System.OperationCanceledException)
                {
                    // Cancelled by closing: the flag is reset and nothing is hidden here.
                    anyKeyHidinginProgress = false;
                    return;
                }
                // After the wait the count is reset, so the next press counts as a first press
                // again.
                if (IsOpen)
                {
                    anyKeyPressCount = 0;
                    anyKeyReminder.HideContainer(false);
                }
                anyKeyHidinginProgress = false;
            }
        }

        public void Tick(float unscaledDeltaTime)
        {
            // Each tick with any key pressed counts once. The first press shows the reminder and
            // starts its timed hide; any later press before the hide closes the view.
            if (inputService.GetCurrentInputState().anyKeyPressed) 
            {
                anyKeyPressCount++;
                if (anyKeyPressCount == 1)
                {
                    anyKeyReminder.ShowContainer(false);

                    // await this fire and forget.
                    _ = HideAnyKeyReminder(); 
                    
                }
                else if (anyKeyPressCount > 1)
                {
                    Close();
                }
            }
        }
    }
}

/*
 * Moves the game window between displays and changes its resolution, refresh rate and screen mode
 * through Unity's Screen API, then polls the screen once per yield until the change shows. Each
 * public change first returns early when nothing would change, then goes through Adjust, which
 * calls the start listener, runs the change with the token of the current abort source and calls
 * the end listener with the outcome. Resolutions travel as packed integer IDs, and refresh rates
 * as indices into the sorted, de-duplicated mode list that GetRefreshRates and SetResolution both
 * build with GetModes, so an index from one selects the same mode in the other.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace DisplayHelper
{
    /// <summary>
    /// Changes the display, resolution, refresh rate and screen mode of the game window. Unity
    /// applies such changes over the next frames, so each change is awaited until the screen
    /// reports it (or a frame limit passes) and can be aborted. Changes made with notify report
    /// their start and end to the listeners given to the constructor.
    /// </summary>
    public class AsyncHelper
    {
        /// <summary>
        /// Frames to wait for a change to show before it counts as failed.
        /// </summary>
        private const int MAX_WAIT_FRAMES = 120;

        /// <summary>
        /// Reported to the listeners; the two SetResolutionByIDAsync overloads report Resolution
        /// and RefreshRate respectively.
        /// </summary>
        public enum AdjustmentType
        {
            Display,
            Resolution,
            RefreshRate,
            ScreenMode,
            HDR,
        }

        public enum Status
        {
            Succeeded,
            Failed,
            Aborted,
        }

        private readonly Action<AdjustmentType, Status> adjustmentEnded;
        private readonly Action<AdjustmentType> adjustmentStarted;
        /// <summary>
        /// Replaced rather than reset after an abort, because a cancelled source stays cancelled:
        /// adjustments already running hold the old token and end as Aborted, while later ones get
        /// the new one.
        /// </summary>
        private CancellationTokenSource abortSource = new CancellationTokenSource();

        public AsyncHelper(Action<AdjustmentType, Status> adjustmentEnded, Action<AdjustmentType> adjustmentStarted)
        {
            this.adjustmentEnded = adjustmentEnded;
            this.adjustmentStarted = adjustmentStarted;
        }

        public bool IsExclusiveFullScreen => Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen;

        public FullScreenMode ScreenMode => Screen.fullScreenMode;

        /// <summary>
        /// Ends every running adjustment with Status.Aborted.
        /// </summary>
        public void AbortAdjustment()
        {
            abortSource.Cancel();
            abortSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Applies all of the given settings without notifying.
        /// </summary>
        public async Task AdjustAll(DisplaySettingsStorage.DisplaySettings settings)
        {
            // The steps run one after another in this order and the listeners are not called. The
            // resolution step uses the overload without an early return, so the saved refresh rate
            // is applied even when the size already matches.
            await ChangeDisplayAsync(settings.displayIndex, false);
            await SetScreenModeAsync(settings.screenMode, false);
            await SetResolutionByIDAsync(settings.resolutionID, settings.refreshRateIndex, false);
        }

        public List<DisplayInfo> GetDisplays(out int currentDisplayIndex)
        {
            List<DisplayInfo> displays = new List<DisplayInfo>();
            Screen.GetDisplayLayout(displays);

            DisplayInfo current = Screen.mainWindowDisplayInfo;
            // Stays 0 when the main window's display is not found in the layout.
            currentDisplayIndex = 0;
            for (int i = 0; i < displays.Count; i++)
            {
                if (displays[i].Equals(current))
                {
                    currentDisplayIndex = i;
                    break;
                }
            }

            return displays;
        }

        /// <summary>
        /// The distinct resolutions the display offers, smallest first.
        /// </summary>
        public List<ResolutionInfo> GetResolutions(out int currentResolutionID)
        {
            List<ResolutionInfo> resolutions = new List<ResolutionInfo>();
            foreach (Resolution resolution in Screen.resolutions)
            {
                int id = EncodeResolution(resolution.width, resolution.height);
                // Screen.resolutions has one entry per refresh rate, so 1920x1080 at 60 and at 144
                // Hz collapse into one entry here.
                if (!resolutions.Exists(r => r.resolutionID == id))
                {
                    resolutions.Add(new ResolutionInfo(resolution.width, resolution.height, id));
                }
            }

            // Width first, then height: 1280x1024, 1920x1080, 1920x1200.
            resolutions.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));
            // Taken from the window size, which in windowed mode can be a size that has no entry
            // in the list.
            currentResolutionID = EncodeResolution(Screen.width, Screen.height);
            return resolutions;
        }

        /// <summary>
        /// The refresh rates the display offers at the resolution, lowest first; the index is the
        /// entry closest to the current rate.
        /// </summary>
        public List<IComparableValue<double>> GetRefreshRates(int resolutionID, out int refreshRateIndex)
        {
            List<Resolution> modes = GetModes(resolutionID);
            List<IComparableValue<double>> rates = new List<IComparableValue<double>>(modes.Count);
            foreach (Resolution mode in modes)
            {
                rates.Add(new RefreshRateValue(mode.refreshRateRatio.value));
            }

            double current = Screen.currentResolution.refreshRateRatio.value;
            refreshRateIndex = 0;
            // Starts at 0 and moves only on a strictly smaller distance, so ties keep the lower
            // rate: rates 59.94, 60 and 144 with 60 current give index 1; an empty list still
            // yields 0.
            for (int i = 1; i < rates.Count; i++)
            {
                if (Math.Abs(rates[i].Value - current) < Math.Abs(rates[refreshRateIndex].Value - current))
                {
                    refreshRateIndex = i;
                }
            }

            return rates;
        }

        /// <summary>
        /// Resolution IDs hold the width in the upper and the height in the lower 16 bits.
        /// </summary>
        public (int width, int height) DecodeResolution(int resolutionID)
        {
            // Example: EncodeResolution(1920, 1080) is 1920 << 16 | 1080 = 125830200, which
            // decodes back to (1920, 1080). Widths from 32768 up make the ID negative and decode
            // to a negative width.
            return (resolutionID >> 16, resolutionID & 0xFFFF);
        }

        public async Task ChangeDisplayAsync(int index, bool notify)
        {
            List<DisplayInfo> displays = GetDisplays(out int currentIndex);
            // Returns without calling the listeners when the window is already on that display or
            // the index is out of range.
            if (index == currentIndex || index < 0 || index >= displays.Count)
            {
                return;
            }

            await Adjust(AdjustmentType.Display, notify, async token =>
            {
                DisplayInfo display = displays[index];
                AsyncOperation operation = Screen.MoveMainWindowTo(display, Vector2Int.zero);
                // The same wait as WaitFor, but polling the operation's isDone instead of the
                // screen state.
                for (int frame = 0; !operation.isDone; frame++)
                {
                    if (token.IsCancellationRequested)
                    {
                        return Status.Aborted;
                    }

                    if (frame >= MAX_WAIT_FRAMES)
                    {
                        return Status.Failed;
                    }

                    await Task.Yield();
                }

                return Status.Succeeded;
            });
        }

        public Task SetResolutionByIDAsync(int resolutionID, bool notify)
        {
            (int width, int height) = DecodeResolution(resolutionID);
            // Compared with the window size; a match returns at once, without calling the
            // listeners.
            if (width == Screen.width && height == Screen.height)
            {
                return Task.CompletedTask;
            }

            return SetResolution(AdjustmentType.Resolution, resolutionID, -1, notify);
        }

        public Task SetResolutionByIDAsync(int resolutionID, int refreshRateIndex, bool notify)
        {
            // Always goes on to SetResolution, even when the size is unchanged, so a
            // refresh-rate-only change is reported as RefreshRate.
            return SetResolution(AdjustmentType.RefreshRate, resolutionID, refreshRateIndex, notify);
        }

        public async Task SetScreenModeAsync(FullScreenMode screenMode, bool notify)
        {
            if (Screen.fullScreenMode == screenMode)
            {
                return;
            }

            await Adjust(AdjustmentType.ScreenMode, notify, token =>
            {
                // The assignment only requests the mode; Unity applies it later, which WaitFor
                // observes.
                Screen.fullScreenMode = screenMode;
                return WaitFor(() => Screen.fullScreenMode == screenMode, token);
            });
        }

        /// <summary>
        /// Sets the resolution, with the refresh rate at refreshRateIndex of the resolution's rates
        /// (-1: the current rate where the resolution offers it).
        /// </summary>
        private async Task SetResolution(AdjustmentType type, int resolutionID, int refreshRateIndex, bool notify)
        {
            (int width, int height) = DecodeResolution(resolutionID);
            List<Resolution> modes = GetModes(resolutionID);
            // An ID that matches no mode of the display returns quietly, without calling the
            // listeners.
            if (modes.Count == 0)
            {
                return;
            }

            Resolution target = modes[0];
            if (refreshRateIndex >= 0 && refreshRateIndex < modes.Count)
            {
                target = modes[refreshRateIndex];
            }
            else
            {
                // Index -1 or out of range picks the rate nearest the current one, ties keeping
                // the lower: with modes 60, 120 and 144 Hz and 119.88 current, target goes from 60
                // to 120 and stays there.
                double current = Screen.currentResolution.refreshRateRatio.value;
                foreach (Resolution mode in modes)
                {
                    if (Math.Abs(mode.refreshRateRatio.value - current) < Math.Abs(target.refreshRateRatio.value - current))
                    {
                        target = mode;
                    }
                }
            }

            await Adjust(type, notify, token =>
            {
                Screen.SetResolution(width, height, Screen.fullScreenMode, target.refreshRateRatio);
                // Only the size is awaited: when it already matches, as in a refresh-rate-only
                // change, WaitFor returns Succeeded on its first check.
                return WaitFor(() => Screen.width == width && Screen.height == height, token);
            });
        }

        /// <summary>
        /// The display modes of the resolution, one per refresh rate, lowest rate first.
        /// </summary>
        private List<Resolution> GetModes(int resolutionID)
        {
            (int width, int height) = DecodeResolution(resolutionID);
            List<Resolution> modes = new List<Resolution>();
            foreach (Resolution resolution in Screen.resolutions)
            {
                if (resolution.width == width && resolution.height == height &&
                    !modes.Exists(m => m.refreshRateRatio.value == resolution.refreshRateRatio.value))
                {
                    modes.Add(resolution);
                }
            }

            modes.Sort((a, b) => a.refreshRateRatio.value.CompareTo(b.refreshRateRatio.value));
            return modes;
        }

        private async Task Adjust(AdjustmentType type, bool notify, Func<CancellationToken, Task<Status>> adjustment)
        {
            if (notify)
            {
                adjustmentStarted?.Invoke(type);
            }

            // The token is read when the adjustment starts; an exception thrown by the adjustment
            // skips the end listener.
            Status status = await adjustment(abortSource.Token);

            if (notify)
            {
                adjustmentEnded?.Invoke(type, status);
            }
        }

        /// <summary>
        /// Waits frame by frame until the condition holds.
        /// </summary>
        private static async Task<Status> WaitFor(Func<bool> applied, CancellationToken token)
        {
            // The condition is checked before the token, so a change that is already visible
            // counts as Succeeded even after an abort; otherwise Failed comes when frame reaches
            // 120, after 120 yields.
            for (int frame = 0; !applied(); frame++)
            {
                if (token.IsCancellationRequested)
                {
                    return Status.Aborted;
                }

                if (frame >= MAX_WAIT_FRAMES)
                {
                    return Status.Failed;
                }

                await Task.Yield();
            }

            return Status.Succeeded;
        }

        private static int EncodeResolution(int width, int height)
        {
            // Height is masked to 16 bits, so a height above 65535 loses its upper bits, and the
            // width must stay below 32768 for the ID to stay positive.
            return (width << 16) | (height & 0xFFFF);
        }

        /// <summary>
        /// A refresh rate in Hz.
        /// </summary>
        private readonly struct RefreshRateValue : IComparableValue<double>
        {
            public RefreshRateValue(double value)
            {
                Value = value;
            }

            public double Value { get; }

            /// <summary>
            /// Orders by the Hz value alone, so sorting a list of these puts lower rates first.
            /// </summary>
            public int CompareTo(IComparableValue<double> other)
            {
                return Value.CompareTo(other.Value);
            }
        }
    }
}

/*
 * Changes display, resolution, refresh rate and screen mode through an AsyncHelper while keeping
 * three snapshots: Default, Last (accepted) and Temp (being tried). Each Change method records its
 * choice in Temp and applies it; KeepSettings accepts Temp into Last, RevertSettings reapplies
 * Last, and ResetSettings reapplies Default. InitializeAsync creates the storage and Setup creates
 * the helper, so both must run before the other methods. The helper's start and end notifications
 * are forwarded to listeners added through AddAdjustmentListeners.
 */
using DisplayHelper;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Service.DisplaySettings
{
    public class DisplaySettingsServiceImpl : IDisplaySettingsService, Framework.Services.IService
    {
        private AsyncHelper displayHelper;
        private DisplaySettingsStorage settings;

        /// <summary>
        /// The resolution last reported by GetAvailableResolutions or chosen by ChangeResolution;
        /// the refresh-rate calls use this ID.
        /// </summary>
        private int currentResolutionID;

        private bool isInitialSetupDone = false;

        public async System.Threading.Tasks.Task InitializeAsync()
		{
			settings = new DisplaySettingsStorage();
			await System.Threading.Tasks.Task.Yield();
		}

		/// <summary>
		/// Creates the helper once, wiring its end and start callbacks to the forwarding methods
		/// below; later calls do nothing.
		/// </summary>
		public void Setup()
		{
			if (isInitialSetupDone == false)
			{
				displayHelper = new AsyncHelper(AdjustmentEnded, AdjustmentStarted);
				isInitialSetupDone = true;
			}
		}

		/// <summary>
		/// Aborts any adjustment in progress and applies Default; only after that finishes are Temp
		/// and Last overwritten. Because the method is async void, callers cannot await it.
		/// </summary>
		public async void ResetSettings()
        {
            displayHelper.AbortAdjustment();
            await displayHelper.AdjustAll(settings.Default);
            settings.Temp.CopyFrom(settings.Default);
            settings.Last.CopyFrom(settings.Default);
        }

        /// <summary>
        /// Works like ResetSettings but returns to Last, which itself stays unchanged.
        /// </summary>
        public async void RevertSettings()
        {
            displayHelper.AbortAdjustment();
            await displayHelper.AdjustAll(settings.Last);
            settings.Temp.CopyFrom(settings.Last);
        }

        /// <summary>
        /// Applies nothing, since the Change methods already applied Temp.
        /// </summary>
        public void KeepSettings()
        {
            settings.Last.CopyFrom(settings.Temp);
        }

        private event AdjustmentStarted adjustmentStartedEvent;
        private event AdjustmentDone adjustmentDoneEvent;

        /// <summary>
        /// Callbacks given to AsyncHelper in Setup; with no listeners the ?. makes them no-ops.
        /// </summary>
        private void AdjustmentStarted(AsyncHelper.AdjustmentType adjustmentType)
        {
            adjustmentStartedEvent?.Invoke(adjustmentType);
        }

        private void AdjustmentEnded(AsyncHelper.AdjustmentType adjustmentType, AsyncHelper.Status status)
        {
            adjustmentDoneEvent?.Invoke(adjustmentType, status);
        }

        public void AddAdjustmentListeners(AdjustmentStarted adjustmentStartedListener, AdjustmentDone adjustmentDoneListener)
        {
            adjustmentStartedEvent += adjustmentStartedListener;
            adjustmentDoneEvent += adjustmentDoneListener;
        }

        public void RemoveAdjustmentListeners(AdjustmentStarted adjustmentStartedListener, AdjustmentDone adjustmentDoneListener)
        {
            adjustmentStartedEvent -= adjustmentStartedListener;
            adjustmentDoneEvent -= adjustmentDoneListener;
        }

        /// <summary>
        /// With updateSettings true, the helper's current value overwrites all three snapshots,
        /// making the current state the default; the other Get methods do the same for their own
        /// field.
        /// </summary>
        public List<DisplayInfo> GetAvailableDisplays(out int currentDisplayIndex, bool updateSettings = false)
        {
            var availableDisplayList = displayHelper.GetDisplays(out currentDisplayIndex);

            if (updateSettings == true)
            {
                settings.Default.displayIndex = settings.Last.displayIndex = settings.Temp.displayIndex = currentDisplayIndex;
            }

            return availableDisplayList;
        }

        public List<ResolutionInfo> GetAvailableResolutions(out int currentResolutionID, bool updateSettings = false)
        {
            var availableResolutions = displayHelper.GetResolutions(out currentResolutionID);
            this.currentResolutionID = currentResolutionID;

            if (updateSettings == true)
            {
                settings.Default.resolutionID = settings.Last.resolutionID = settings.Temp.resolutionID = currentResolutionID;
            }

            return availableResolutions;
        }

        /// <summary>
        /// Rates exist only in exclusive full screen; otherwise this returns null with index 0, and
        /// updateSettings still stores that 0. The lookup uses currentResolutionID, which is 0
        /// until GetAvailableResolutions or ChangeResolution sets it.
        /// </summary>
        public List<IComparableValue<double>> GetAvailableRefreshRates(out int refreshRateIndex, bool updateSettings = false)
        {
            refreshRateIndex = 0;
            List<IComparableValue<double>> refreshRates = null;

            if (displayHelper.IsExclusiveFullScreen)
            {
                refreshRates = displayHelper.GetRefreshRates(currentResolutionID, out refreshRateIndex);
            }

            if (updateSettings == true)
            {
                settings.Default.refreshRateIndex = settings.Last.refreshRateIndex = settings.Temp.refreshRateIndex = refreshRateIndex;
            }

            return refreshRates;
        }

        /// <summary>
        /// Built on the first request and reused, so every call returns the same list instance.
        /// </summary>
        private List<(int titleUtf8, FullScreenMode screenMode)> supportedScreenModes;

        public List<(int key, FullScreenMode value)> GetAvailableScreenModes(out FullScreenMode screenMode, bool updateSettings = false)
        {
            if (updateSettings == true)
            {
                settings.Default.screenMode = settings.Last.screenMode = settings.Temp.screenMode = displayHelper.ScreenMode;
            }

            screenMode = displayHelper.ScreenMode;

            var deviceType = SystemInfo.graphicsDeviceType;

            if (supportedScreenModes == null)
            {
                supportedScreenModes = new List<(int titleUtf8, FullScreenMode screenMode)>();

                // Exclusive full screen is left out under Vulkan; the list keeps whatever the
                // device type was on that first call.
                if (deviceType != GraphicsDeviceType.Vulkan)
                {
                    supportedScreenModes.Add((1328838398, FullScreenMode.ExclusiveFullScreen));
                }

                supportedScreenModes.Add((78275723, FullScreenMode.FullScreenWindow));
                supportedScreenModes.Add((1429995543, FullScreenMode.Windowed));
            }

            return supportedScreenModes;
        }

        public async System.Threading.Tasks.Task ChangeDisplay(int index)
        {
            settings.Temp.displayIndex = index;
            await displayHelper.ChangeDisplayAsync(index, true);
        }

        public async System.Threading.Tasks.Task ChangeResolution(int resolutionID)
        {
            // Updating currentResolutionID makes later refresh-rate queries and changes target
            // this resolution.
            currentResolutionID = resolutionID;
            settings.Temp.resolutionID = currentResolutionID;
            await displayHelper.SetResolutionByIDAsync(currentResolutionID, true);
        }

        public async System.Threading.Tasks.Task ChangeRefreshRate(int refreshIndex)
        {
            settings.Temp.refreshRateIndex = refreshIndex;
            // Reapplies the current resolution ID with the chosen refresh index.
            await displayHelper.SetResolutionByIDAsync(currentResolutionID, refreshIndex, true);
        }

        public async System.Threading.Tasks.Task ChangeScreenMode(FullScreenMode screenMode)
        {
            settings.Temp.screenMode = screenMode;
            await displayHelper.SetScreenModeAsync(screenMode, true);
        }

        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {
        }

        public void OnQuit()
        {
        }

        public async System.Threading.Tasks.Task OnSaveGameLoaded()
        {
            await System.Threading.Tasks.Task.Yield();
        }

        /// <summary>
        /// Turns a resolution ID back into width and height through the helper.
        /// </summary>
        public (int width, int height) GetResolutionByID(int id)
        {
            return displayHelper.DecodeResolution(id);
        }
    }
}

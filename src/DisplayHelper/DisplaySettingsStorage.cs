/*
 * Keeps three snapshots of the screen's display settings. Each is read from the screen when the
 * storage is created, so all three start out equal. CopyFrom overwrites one snapshot with all four
 * values of another.
 */
using UnityEngine;

namespace DisplayHelper
{
    /// <summary>
    /// Three sets of display settings: Default (as the game started), Last (the last kept ones)
    /// and Temp (the ones being tried).
    /// </summary>
    public class DisplaySettingsStorage
    {
        public DisplaySettings Default { get; } = DisplaySettings.FromScreen();
        public DisplaySettings Last { get; } = DisplaySettings.FromScreen();
        public DisplaySettings Temp { get; } = DisplaySettings.FromScreen();

        public class DisplaySettings
        {
            public int displayIndex;
            public int resolutionID;
            public int refreshRateIndex;
            public FullScreenMode screenMode;

            /// <summary>
            /// The settings the screen currently has.
            /// </summary>
            public static DisplaySettings FromScreen()
            {
                // A helper built with two null arguments is used here only to read the screen's
                // current state into the new snapshot.
                AsyncHelper helper = new AsyncHelper(null, null);
                DisplaySettings settings = new DisplaySettings { screenMode = helper.ScreenMode };
                helper.GetDisplays(out settings.displayIndex);
                helper.GetResolutions(out settings.resolutionID);
                // The refresh rate index is read only in exclusive full screen; otherwise it keeps
                // the int default of 0.
                if (helper.IsExclusiveFullScreen)
                {
                    helper.GetRefreshRates(settings.resolutionID, out settings.refreshRateIndex);
                }

                return settings;
            }

            public void CopyFrom(DisplaySettings other)
            {
                displayIndex = other.displayIndex;
                resolutionID = other.resolutionID;
                refreshRateIndex = other.refreshRateIndex;
                screenMode = other.screenMode;
            }
        }
    }
}

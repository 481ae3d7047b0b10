using System.Collections.Generic;
using System.Threading.Tasks;
using DisplayHelper;
using Framework.Services;
using Generator;
using UnityEngine;

namespace Service.DisplaySettings;

/// <summary>
/// Removing a listener works with a new delegate for the same method and target, since delegates
/// compare by method and target.
/// </summary>
public delegate void AdjustmentStarted(AsyncHelper.AdjustmentType adjustmentType);

/// <summary>
/// Carries the same AdjustmentType as AdjustmentStarted plus a Status, so one listener pair can
/// track each kind of adjustment.
/// </summary>
public delegate void AdjustmentDone(AsyncHelper.AdjustmentType adjustmentType, AsyncHelper.Status status);

/// <summary>
/// Each Change method takes what its Get method reports: ChangeDisplay an index from
/// GetAvailableDisplays, ChangeResolution an id from GetAvailableResolutions (GetResolutionByID
/// turns it into width and height), ChangeRefreshRate an index from GetAvailableRefreshRates, and
/// ChangeScreenMode a FullScreenMode value. Each returns a Task, so a caller that needs the new
/// state must await it. updateSettings defaults to false on every Get method.
/// </summary>
[EZService]
public interface IDisplaySettingsService : IService
{
    /// <summary>
    /// Resets all changes made to the display settings to the original configuration.
    /// </summary>
    void ResetSettings();

    /// <summary>
    /// Reverts all changes made to the display settings.
    /// </summary>
    void RevertSettings();

    /// <summary>
    /// Keep the display settings.
    /// </summary>
    void KeepSettings();

    /// <summary>
    /// Setup the display settings service.
    /// </summary>
    void Setup();

    /// <summary>
    /// Add listeners for adjustment events.
    /// </summary>
    /// <param name="adjustmentStartedListener">The event listener for when an adjustment has started.</param>
    /// <param name="adjustmentDoneListener">The event listener for when an adjustment is done.</param>
    void AddAdjustmentListeners(AdjustmentStarted adjustmentStartedListener, AdjustmentDone adjustmentDoneListener);

    /// <summary>
    /// Remove adjustment event listeners.
    /// </summary>
    /// <param name="adjustmentStartedListener">The event listener for when an adjustment has started.</param>
    /// <param name="adjustmentDoneListener">The event listener for when an adjustment is done.</param>
    void RemoveAdjustmentListeners(AdjustmentStarted adjustmentStartedListener, AdjustmentDone adjustmentDoneListener);

    /// <summary>
    /// Gets a list of available displays.
    /// </summary>
    /// <param name="currentDisplayIndex">The index of the currently selected display.</param>
    /// <param name="updateSettings">Whether to update display settings or not.</param>
    /// <returns>A list of available displays.</returns>
    List<DisplayInfo> GetAvailableDisplays(out int currentDisplayIndex, bool updateSettings = false);

    /// <summary>
    /// Gets a list of available resolutions.
    /// </summary>
    /// <param name="currentResolutionID">The id of the currently selected resolution.</param>
    /// <param name="updateSettings">Whether to update display settings or not.</param>
    /// <returns>A list of available resolutions.</returns>
    List<ResolutionInfo> GetAvailableResolutions(out int currentResolutionID, bool updateSettings = false);

    /// <summary>
    /// Gets a list of available refresh rates.
    /// </summary>
    /// <param name="refreshRateIndex">The index of the currently selected refresh rate.</param>
    /// <param name="updateSettings">Whether to update display settings or not.</param>
    /// <returns>A list of available refresh rates.</returns>
    List<IComparableValue<double>> GetAvailableRefreshRates(out int refreshRateIndex, bool updateSettings = false);

    /// <summary>
    /// Gets a list of available screen modes.
    /// </summary>
    /// <param name="screenMode">The currently selected screen mode.</param>
    /// <param name="updateSettings">Whether to update display settings or not.</param>
    /// <returns>A list of available screen modes.</returns>
    List<(int key, FullScreenMode value)> GetAvailableScreenModes(out FullScreenMode screenMode, bool updateSettings = false);

    /// <summary>
    /// Change the display.
    /// If <paramref name="index"/> is the same as the currently active display, nothing will happen.
    /// </summary>
    /// <param name="index">The index of the display to change to.</param>
    /// <returns>Async task.</returns>
    Task ChangeDisplay(int index);

    /// <summary>
    /// Change the resolution.
    /// If <paramref name="resolutionID"/> is the same as the currently active resolution, nothing will happen.
    /// </summary>
    /// <param name="resolutionID">The index of the resolution to change to.</param>
    /// <returns>Async task.</returns>
    Task ChangeResolution(int resolutionID);

    /// <summary>
    /// Change the refresh rate.
    /// If <paramref name="refreshIndex"/> is the same as the currently active refresh rate, nothing will happen.
    /// </summary>
    /// <param name="refreshIndex">The index of the refresh rate to change to.</param>
    /// <returns>Async task.</returns>
    Task ChangeRefreshRate(int refreshIndex);

    /// <summary>
    /// Change the screen mode.
    /// If <paramref name="screenMode"/> is the same as the currently active screen mode, nothing will happen.
    /// </summary>
    /// <param name="screenMode">The screen mode to change to.</param>
    /// <returns>Async task.</returns>
    Task ChangeScreenMode(FullScreenMode screenMode);

    /// <summary>
    /// Gets width and height from the specified resolutionID.
    /// </summary>
    /// <param name="id">The resolutionID.</param>
    /// <returns>Resolution width and height.</returns>
    (int width, int height) GetResolutionByID(int id);
}

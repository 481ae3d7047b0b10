using Framework.Services;
using UnityEngine;
using Utils;
using Generator;
using Service.Data;

namespace Service.CameraView;

/// <summary>
/// The current view is ObservableData&lt;CameraView&gt;, so listeners can react to changes instead
/// of polling GetCurrentView each frame.
/// </summary>
[EZService]
public interface ICameraViewService : IService
{
    /// <summary>
    /// Sets the current CameraEnum
    /// </summary>
    /// <param name="cameraView">The camera view to set</param>
    void SetCameraView(CameraView cameraView);

    /// <summary>
    /// Getter method for the current active CameraView.
    /// </summary>
    /// <returns>Returns an ObservableData object of type CameraEnum</returns>
    ObservableData<CameraView> GetCurrentView();

    /// <summary>
    /// Gets the amount of camera views available
    /// </summary>
    /// <returns>Returns the count of views</returns>
    int GetCameraViewCount();
}

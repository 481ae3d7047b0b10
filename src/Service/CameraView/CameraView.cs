/*
 * Enumerates camera views, starting with DefaultView at zero.
 */
using Generator;

namespace Service.CameraView;

public enum CameraView
{
    DefaultView = 0,
    ZoneView,
    ThirdPerson,
}

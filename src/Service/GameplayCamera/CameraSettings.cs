/*
 * Holds tuning values for the gameplay camera as a Unity ScriptableObject asset: smoothing, input
 * inverts, clip planes, field of view, default pose, tilt and zoom ranges, speeds, shake falloff,
 * audio listener distances and expedition-mode overrides. It has only public fields and one
 * constant, with no methods, so how these values combine is up to the code that reads the asset.
 */
using UnityEngine;

namespace Service.GameplayCamera
{
    /// <summary>
    /// Adds an editor Create menu entry that makes a new asset named CameraSettings.
    /// </summary>
    [CreateAssetMenu(fileName="CameraSettings", menuName="Settings/CameraSettings")]
    public class CameraSettings : ScriptableObject
    {
        /// <summary>
        /// Holds the same text as the menuName above.
        /// </summary>
        public const string EXPECTED_PATH = "Settings/CameraSettings";

        //--- Inspector ---

        [Header("Smoothness")]
        [Range(0, 1)]
        public float cameraSmoothness;

        [Header("Inverts")]
        public bool invertCameraMovement;
        public bool invertCameraRotation;
        public bool invertCameraTilt;
        public bool invertCameraZoom;

        [Tooltip("The camera shake data used for placing buildings and roads.")]
        public CameraShakeData placementShake;

        [Header("Expedition Mode Enter Settings")]
        public float expEnterRotationOffset = 0f;

        [Header("Expedition Mode Exit Settings")]
        public float expExitRotationOffset = 0f;
        /// <summary>
        /// These exit zoom levels default to 0, while the enter levels further down default to 0.5.
        /// </summary>
        public float expExitZoomLevelStart = 0;
        public float expExitZoomLevelEnd = 0;

        [Header("Camera Setup")]
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 3000f;
        /// <summary>
        /// Both keys of the default curve are 45, so it gives 45 at every input until a designer
        /// edits it.
        /// </summary>
        public AnimationCurve fieldOfViewCurve = AnimationCurve.Linear(0, 45f, 1, 45f);

        [Header("Default Values")]
        public Vector3 defaultPosition = Vector3.zero;
        public float defaultRotation = 0;
        public float defaultTilt = 60f;
        public float defaultZoomNormalized = 0.5f;
        [Header("Misc Tweaks")]
        public float dollyHeightAboveGround = 10f;
        [Tooltip("How high above the ground is the dolly allowed to be at a maximum.")]
        public float dollyMaxY = 125f;
        /// <summary>
        /// This field has no initializer, so a newly created asset starts at (0, 0) here.
        /// </summary>
        [Tooltip(
            "Defines a range in which the height adjustment of the camera dolly to the terrain will be reduced/faded.\r\n" +
            "0 - x = No adjustment\r\n" +
            "y - 1 = Full adjustment")]
        public Vector2 heightAdjustmentZoomRange;

        [Header("Absolute Ranges")]
        [Tooltip("The tilt range in degrees. x = minTilt (towards ground), y = maxTilt (towards horizon).")]
        public Vector2 tiltRange = new Vector2(0f, 90f);
        [Tooltip("The zoom range in units. x = farthest zoom, y = closest zoom.")]
        public Vector2 zoomRange = new Vector2(100f, 10f);
        [Header("Speeds")]
        public float moveSpeedZoomedOut = 20f;
        public float moveSpeedZoomedIn = 10f;
        public float zoomSpeed = 1f;
        public float rotateAndTiltSpeed = 1f;
        public float panSpeedFactor = 20f;
        [Header("Curves")]
        public AnimationCurve zoomCurve = AnimationCurve.Linear(0, 0, 1, 1);

        [Header("Camera Shake")]
        [Tooltip("If a camera shake has a origin in the world the shake will have full intensity if the camera distance to the origin is below the min distance.")]
        public float minDistanceToOrigin = 25f;
        [Tooltip("If a camera shake has a origin in the world the intensity of the shake will be 0 if maxDistanceToOrigin is surpassed.")]
        public float maxDistanceToOrigin = 100f;

        [Header("Camera Animations")]
        public AnimationCurve cameraAnimationEase = AnimationCurve.Linear(0, 0, 1, 1);

        [Header("Audio Listener")]
        public float audioListenerZoomedOutDistanceToDolly = 50f;
        public float audioListenerZoomedInDistanceToDolly = 15f;

        [Header("Expedition Settings")]
        public float expMovedSpeedZoomedOut = 10f;
        public float expMovedSpeedZoomedIn = 5f;
        public float expPanSpeedFactor = 1000f;
        /// <summary>
        /// The default of (50, 10) keeps the same closest zoom as zoomRange but halves the farthest
        /// one.
        /// </summary>
        public Vector2 expZoomRange = new Vector2(50f, 10f);
        /// <summary>
        /// Is used as Field of view value during expedition.
        /// </summary>
        public float expeditionFieldOfView = 50f;
        public float expEnterZoomLevelStart = 0.5f;
        public float expEnterZoomLevelEnd = 0.5f;

        [Header("Expedition Audio Listener")]
        public float expAudioListenerZoomedOutDistanceToDolly = 35f;
    }
}

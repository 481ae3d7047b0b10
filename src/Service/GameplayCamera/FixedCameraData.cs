/*
 * Holds a fixed camera position and rotation, and a releasing flag.
 */
using UnityEngine;

namespace Service.GameplayCamera
{
	public class FixedCameraData
	{
		public Vector3 cameraPosition;
		public Quaternion cameraRotation;
		public bool isReleasing;
	}
}

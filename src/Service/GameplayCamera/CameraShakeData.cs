/*
 * Serializable set of camera shake parameters: duration, magnitude, fade-in and fade-out times,
 * roughness and an optional origin. It can be copied from another instance, built from values, or
 * zeroed with ResetData.
 */
using System;
using UnityEngine;

namespace Service.GameplayCamera
{
	[Serializable]
	public class CameraShakeData
	{
		public float shakeDuration;
		public float shakeMagnitude;
		public float shakeFadeInTime;
		public float shakeFadeOutTime;
		public float shakeRoughness;
		/// <summary>
		/// Nullable, so a shake can be created with no origin; the value constructor defaults it to
		/// null.
		/// </summary>
		public Vector3? shakeOrigin;
		/// <summary>
		/// Copies every field into a new instance, so later edits to either object do not affect
		/// the other.
		/// </summary>
		public CameraShakeData(CameraShakeData data)
		{
			shakeDuration = data.shakeDuration;
			shakeMagnitude = data.shakeMagnitude;
			shakeFadeInTime = data.shakeFadeInTime;
			shakeFadeOutTime = data.shakeFadeOutTime;
			shakeRoughness = data.shakeRoughness;
			shakeOrigin = data.shakeOrigin;
		}
		public CameraShakeData(float shakeDuration, float shakeMagnitude, float shakeFadeInTime, float shakeFadeOutTime, float shakeRoughness, Vector3? shakeOrigin = null)
		{
			this.shakeDuration = shakeDuration;
			this.shakeMagnitude = shakeMagnitude;
			this.shakeFadeInTime = shakeFadeInTime;
			this.shakeFadeOutTime = shakeFadeOutTime;
			this.shakeRoughness = shakeRoughness;
			this.shakeOrigin = shakeOrigin;
		}
		/// <summary>
		/// Zeroes every parameter and clears the origin.
		/// </summary>
		public void ResetData()
		{
			shakeDuration = 0.0f;
			shakeMagnitude = 0.0f;
			shakeFadeInTime = 0.0f;
			shakeFadeOutTime = 0.0f;
			shakeRoughness = 0.0f;
			shakeOrigin = null;
		}
	}
}

using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.Rendering;

namespace Service.Lighting
{
	[CreateAssetMenu(
	        fileName = "LightSettings",
	        menuName = "Settings/LightSettings",
	        order = 1)]

	public class LightSettings : ScriptableObject
	{
		/// <summary>
		/// Loaded with Resources.Load, so the asset must lie at Resources/Settings/LightSettings.
		/// </summary>
		public const string EXPECTED_PATH = "Settings/LightSettings";

		[Tooltip("The start daytime for a new session.")]
		public float startDaytimeNormalized = .4f;
		
		/// <summary>
		/// The sun color over a whole day.
		/// </summary>
		public Gradient SunColor { get => sunColor; }
		[SerializeField, Tooltip("The sun color over a whole day."), Header("Common Sun Settings")]
		private Gradient sunColor = default;

		[Tooltip("The duration one day/night cycle should have if auto play is active (in seconds).")]
		public float dayDuration = 600;
		
		/// <summary>
		/// The light intensity over a whole day.
		/// </summary>
		public AnimationCurve SunLightIntensity { get => sunLightIntensity; }
		[SerializeField]
		private AnimationCurve sunLightIntensity = default;

		/// <summary>
		/// The shadow strength over a whole day.
		/// </summary>
		public AnimationCurve SunShadowStrength { get => sunShadowStrength;}
		[SerializeField]
		private AnimationCurve sunShadowStrength = default;

		/// <summary>
		/// The start rotation in the east
		/// </summary>
		public int StartRotation { get => startRotation; }
		[Range(0, 360)]
		[SerializeField]
		private int startRotation = default;

		/// <summary>
		/// The additional rotation to the start rotation over a whole day 
		/// </summary>
		public AnimationCurve SunRotation { get => sunRotation;}
		[SerializeField]
		private AnimationCurve sunRotation = default;

		public float RotateStep { get => rotateStep; }
		[SerializeField]
		private float rotateStep = 0.1f;

	    /// <summary>
	    /// The fog strength over a whole day
	    /// </summary>
	    [Tooltip("The fog strength over a whole day")]
	    public AnimationCurve FogStrength { get => fogStrength; }
	    [SerializeField, Tooltip("The fog strength over a whole day"), Header("Atmosphere")]
	    private AnimationCurve fogStrength = default;

	    /// <summary>
	    /// The fog distance over a whole day
	    /// </summary>
	    [Tooltip("The fog distance over a whole day")]
	    public AnimationCurve FogDistance { get => fogDistance; }
	    [SerializeField, Tooltip("The fog distance over a whole day")]
	    private AnimationCurve fogDistance = default;

	    #region none dynamic Settings
	    [SerializeField, Header("Shadows")]
		private UnityEngine.LightShadows shadowType = UnityEngine.LightShadows.Soft;
		[SerializeField]
		private UnityEngine.Rendering.LightShadowResolution shadowResolution = UnityEngine.Rendering.LightShadowResolution.FromQualitySettings;


		#endregion

		/// <summary>
		/// The sun tilt over a whole day.
		/// </summary>
		public AnimationCurve SunTilt { get => sunTilt; }
		[SerializeField, Header("DON'T TWEAK THE FOLLOWING WITHOUT ASKING")]
		private AnimationCurve sunTilt = default;

		/// <summary>
		/// Applied once at startup; changes here do not reach the light later.
		/// </summary>
		public void ApplyNoneDynamicSettingsToSunLight(ref Light sunLight)
		{
			sunLight.shadows = shadowType;
			sunLight.shadowResolution = shadowResolution;
		}

	}
}

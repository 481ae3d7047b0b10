/*
 * Drives the scene's one directional sun light and a global fog shader vector from a normalized
 * time of day between 0 and 1. InitializeAsync finds or creates the sun, and each Tick then either
 * pulls the time from the game time service while auto play is on, or keeps the last value passed
 * to SetNormalizedTimeOfDay. Sun rotation, tilt, color, intensity and shadow strength, and fog
 * strength and distance, are sampled from the curves and gradient of one LightSettings asset held
 * in a static field.
 */
using System.Threading.Tasks;
using Service.Data;
using Service.GameTime;
using UnityEngine;
using Framework.Services;

namespace Service.Lighting
{
	public class LightingServiceImpl : ILightingService
	{
		[InjectService]
		private IDataService dataService;
		
		[InjectService]
		private IGameTimeService gameTimeService;

		private static readonly int fogSettingsID = Shader.PropertyToID("_FogSettings");

		private ILightingService.LightingServiceData serviceData;
		private float currentNormalizedDaytime;

		private Light sun;
		private static LightSettings _lightSettings;
		private Vector4 shaderFogSettings;

		private const string sunName = "Sun";

		/// <summary>
		/// The first directional light found becomes the sun and is renamed. Any further
		/// directional light is disabled with an error. If there is none, a new one is created, so
		/// UpdateLight always has a sun to write to.
		/// </summary>
		public async Task InitializeAsync()
		{
			InitServiceData();
			_lightSettings = Resources.Load<LightSettings>(LightSettings.EXPECTED_PATH);
			Light[] lights = Object.FindObjectsOfType<Light>();
			for (int i = 0, len = lights.Length; i < len; i++)
			{
				Light light = lights[i];
				if (light.type == LightType.Directional)
				{
					if (sun == null)
					{
						sun = light;
						sun.name = sunName;
					}
					else
					{
						light.enabled = false;
						Debug.LogError("Multiple directional lights in scene detected. Disabling all but sun light!");
					}
				}
			}
			if (sun == null)
			{
				var sunGO = new GameObject(sunName, typeof(Light));
				
				sun = sunGO.GetComponent<Light>();
				sun.type = LightType.Directional;
			}
			
			_lightSettings.ApplyNoneDynamicSettingsToSunLight(ref sun);
			UpdateLight();
			
			await Task.Yield();
		}

		private void InitServiceData()
		{
			// The stored flag is set to true here, so auto play is on after every initialization,
			// whatever value was stored.
			serviceData = dataService.Get<ILightingService.LightingServiceData>(true);
			serviceData.playDayNightCycle = true;
		}

		public void Tick()
		{
			if (IsAutoPlayDayNightCycleActive())
			{
				SetNormalizedTimeOfDay(gameTimeService.GetNormalizedDaytime());
			}

			// The fog vector holds strength in x, distance in y and the reciprocal of the distance
			// in z. A distance of 50 gives z = 0.02.
			shaderFogSettings.x = _lightSettings.FogStrength.Evaluate(currentNormalizedDaytime);
			shaderFogSettings.y = _lightSettings.FogDistance.Evaluate(currentNormalizedDaytime);
			shaderFogSettings.z = 1.0f / shaderFogSettings.y;
			Shader.SetGlobalVector(fogSettingsID, shaderFogSettings);
		}

		public void SetNormalizedTimeOfDay(float normalizedDaytime)
		{
			currentNormalizedDaytime = normalizedDaytime;
			UpdateLight();
		}

		public void ToggleAutoPlayDayNightCycle(bool activateAutoPlay)
		{
			serviceData.playDayNightCycle = activateAutoPlay;
		}

		public bool IsAutoPlayDayNightCycleActive()
		{
			return serviceData.playDayNightCycle;
		}

		private void UpdateLight()
		{
			// Yaw is the fixed start rotation plus the curve offset, and the tilt curve gives the
			// pitch. A start of 90 and a curve value of 45 give a yaw of 135 degrees.
			var rotationValue = _lightSettings.StartRotation + _lightSettings.SunRotation.Evaluate(currentNormalizedDaytime);
			var tiltValue = _lightSettings.SunTilt.Evaluate(currentNormalizedDaytime);

			sun.transform.rotation = Quaternion.Euler(new Vector3(tiltValue, rotationValue));
			sun.color = _lightSettings.SunColor.Evaluate(currentNormalizedDaytime);
			sun.intensity = _lightSettings.SunLightIntensity.Evaluate(currentNormalizedDaytime);
			sun.shadowStrength = _lightSettings.SunShadowStrength.Evaluate(currentNormalizedDaytime);
		}

		//
		// Service Interface
		//

		public void OnExitSession()
		{
		}

		public void OnNewSession()
		{
			// Only the stored time changes here. Fog follows it at the next Tick, and the sun
			// follows it at the next UpdateLight call.
			currentNormalizedDaytime = _lightSettings.startDaytimeNormalized;
		}

		public void OnQuit()
		{
		}

		public async Task OnSaveGameLoaded()
		{
			await Task.Yield();
		}
	}
}

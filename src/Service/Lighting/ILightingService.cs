using Framework.Services;
using Generator;

namespace Service.Lighting
{
	/// <summary>
	/// service to handle the lighting of the scene. 
	/// </summary>
	[EZService]
	public interface ILightingService : IService
	{
		public class LightingServiceData
		{
			public bool playDayNightCycle;
		}

		/// <summary>
		/// set the time of day
		/// </summary>
		/// <param name="normalizedDaytime">value between 0 and 1 representing the whole day</param>
		void SetNormalizedTimeOfDay(float normalizedDaytime);
		
		/// <summary>
		/// activates or deactivates the day night cycle.
		/// </summary>
		void ToggleAutoPlayDayNightCycle(bool activateAutoPlay);

		/// <summary>
		/// checks if the day night cycle is active
		/// </summary>
		/// <returns>true if the day night cycle is active, false if not. </returns>
		bool IsAutoPlayDayNightCycleActive();
		
		/// <summary>
		/// gets called like the Unity.Update() to update e.g. the day night cycle
		/// </summary>
		void Tick();
	}
}

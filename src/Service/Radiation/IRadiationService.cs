/*
 * Declares per-zone radiation tracking, sized by InitZones and ticked with delta time. Each zone
 * has a radiation value that can be set or changed by a delta, a trend observable, a strength
 * level, and a storm effect given per second. Settler values and per-resource-category values are
 * read alongside it, and some are also observable.
 */
using Data;
using Framework.Services;
using Generator;
using Service.Data;


namespace Service.Radiation
{
    [EZService]
	public interface IRadiationService : IService
    {
		/// <summary>
		/// A public constant on the interface, read by callers as
		/// IRadiationService.NUM_RADIATION_LEVELS.
		/// </summary>
		public const int NUM_RADIATION_LEVELS = 4;
		
		void InitZones(int zoneCount);
		void Tick(float deltaTime);
		/// <summary>
		/// SetRadiation takes an absolute value, while ChangeRadiation takes a delta.
		/// </summary>
		void SetRadiation(int zoneID, float value);
		void ChangeRadiation(int zoneID, float delta);
		float GetRadiation(int zoneID);
		ObservableData<float> GetRadiationTrendObservable(int zoneID);
		RadiationStrength GetRadiationStrength(int zoneID);
		void SetRadiationStormEffect(int zoneId, float deltaPerSecond);
		float GetRadiationStormEffect(int zoneId);

		float GetSettlerRadiation(int zoneID);
		ObservableData<float> GetSettlerRadiationTrendObservable(int zoneID);
		RadiationStrength GetSettlerRadiationStrength(int zoneID);
		float GetSettlerProtection(int zoneID);
		/// <summary>
		/// Resource category values are addressed by zone ID and category index together.
		/// </summary>
		void SetResourceCategoryRadiation(int zoneID, int resourceCategory, float value);
		float GetResourceCategoryRadiation(int zoneID, int resourceCategory);
		RadiationStrength GetResourceCategoryRadiationStrength(int zoneID, int resourceCategory);
		ObservableData<float> GetResourceCategoryRadiationObservable(int zoneID, int resourceCategory);
		ObservableData<RadiationStrength> GetResourceCategoryRadiationStrengthObservable(int zoneID, int resourceCategory);

		void ResetSettlerRadiation(int zoneID);
		
		/// <summary>
		/// Underscore-prefixed accessor that returns a zone's raw ServiceData.ZoneRadiationData.
		/// </summary>
		ServiceData.ZoneRadiationData _GetZoneRadiationData(int zoneID);
		
		void _SetCurrentResourceCategoryRadiationExposure(int zoneID, int resourceCategory, float radiation);

    }
}

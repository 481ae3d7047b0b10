/*
 * Simulates radiation for each zone: the zone's own level, contamination per resource category,
 * and radiation absorbed by settlers. All state lives in a ServiceData object fetched from the
 * data service in OnNewSession or OnSaveGameLoaded, together with the radiation settings;
 * InitZones fills its per-zone array, which Tick and every accessor index by zone ID. Each Tick
 * first applies queued ChangeRadiation deltas and storm effects to the zone level. It then feeds
 * that level, quantized, into category contamination scaled by exposures set through
 * _SetCurrentResourceCategoryRadiationExposure. Finally it combines the zone level with water and
 * food contamination, minus resource protection, into settler radiation.
 */
using System;
using System.Collections.Generic;
using Data;
using Framework.Services;
using Modsettings;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using Service.GameDirector;
using Service.GameTime;
using Service.Zone;
using Service.ZoneConsumption;
using Service.ZoneInventory;
using Service.ZoneState;
using UnityEngine;

namespace Service.Radiation
{
	public class RadiationServiceImpl : IRadiationService, IService
	{
		[InjectService] IDataService dataService;

		[InjectService] IAssetService assetService;

		[InjectService] IGameTimeService gameTimeService;

		[InjectService] IZoneInventoryService zoneInventoryService;

		[InjectService] IZoneService zoneService;

		[InjectService] IEntityManagerService entityManager;

		[InjectService] IZoneStateService zoneStateService;

		[InjectService] IGameDirectorService gameDirectorService;

		[InjectService] IZoneConsumptionService zoneConsumptionService;

		/// <summary>
		/// Null until OnNewSession or OnSaveGameLoaded runs; every method below dereferences it, so
		/// none may be called before one of those.
		/// </summary>
		ServiceData serviceData;

		Modsettings.Radiation radiationSettings;

		public async System.Threading.Tasks.Task InitializeAsync()
		{
			await System.Threading.Tasks.Task.Yield();
		}

		public void OnExitSession()
		{

		}

		public void OnNewSession()
		{
			serviceData = dataService.Get<ServiceData>(true);
			radiationSettings = assetService.GetSettings().radiation;
		}

		public void OnQuit()
		{

		}

		public async System.Threading.Tasks.Task OnSaveGameLoaded()
		{
			// Re-fetched here as in OnNewSession, so that after a load Tick works on the data
			// service's current object rather than the one held from the previous session.
			serviceData = dataService.Get<ServiceData>(true);
			radiationSettings = assetService.GetSettings().radiation;
			await System.Threading.Tasks.Task.Yield();
		}

		/// <summary>
		/// Replaces the whole array, discarding any earlier per-zone values. Each zone gets one
		/// dictionary entry per category from GetResourceCategories, starting at 0 and None. Tick
		/// indexes these dictionaries with every category and with the water and food category IDs,
		/// so a category missing here makes Tick throw KeyNotFoundException.
		/// </summary>
		public void InitZones(int zoneCount)
		{
			List<int> resourceCategories = assetService.GetResourceCategories();
			
			serviceData.zoneRadiationData = new ServiceData.ZoneRadiationData[zoneCount];
			for (int i = 0; i < serviceData.zoneRadiationData.Length; i++)
			{
				ServiceData.ZoneRadiationData zoneRadiationData = new ServiceData.ZoneRadiationData();
				zoneRadiationData.resourceCategoryRadiation = new Dictionary<int, ObservableData<float>>();
				zoneRadiationData.resourceCategoryRadiationStrength = new Dictionary<int, ObservableData<RadiationStrength>>();
				zoneRadiationData._currentResourceCategoryRadiationExposure = new Dictionary<int, float>();
				foreach (int resourceCategory in resourceCategories)
				{
					zoneRadiationData.resourceCategoryRadiation.Add(resourceCategory, new ObservableData<float>(0));
					zoneRadiationData.resourceCategoryRadiationStrength.Add(resourceCategory, new ObservableData<RadiationStrength>(RadiationStrength.None));
					zoneRadiationData._currentResourceCategoryRadiationExposure.Add(resourceCategory, 0f);
				}

				serviceData.zoneRadiationData[i] = zoneRadiationData;
			}
		}

		/// <summary>
		/// Order matters within each zone: category contamination uses the zone level updated
		/// earlier in the same tick, and settler radiation uses the category values just updated.
		/// </summary>
		public void Tick(float deltaTime)
		{
			float deltaYears = gameTimeService.ToDeltaYear(deltaTime);
			float deltaMinutes = gameTimeService.ToDeltaMinute(deltaTime);
			
			// Category IDs of the water and food resources, looked up once per tick; both must be
			// keys in every zone's category dictionaries.
			int waterResourceCategoryID = assetService.GetResourceByRandomID(assetService.GetSettings().resources.resourceID.water.resourceID).categoryID;
			int foodResourceCategoryID = assetService.GetResourceByRandomID(assetService.GetSettings().resources.resourceID.food.resourceID).categoryID;
			int resourceCategories = assetService.GetResourceCategories().Count;
			for (int zoneID = 0; zoneID < serviceData.zoneRadiationData.Length; zoneID++)
			{
				ServiceData.ZoneRadiationData zoneRadiationData = serviceData.zoneRadiationData[zoneID];

				// Only the settler part below is skipped for dead zones; zone and category
				// radiation keep changing.
				bool isZoneAlive = zoneService.GetZoneMetaData(zoneID).IsAlive();


				float radiationValue = zoneRadiationData.radiation.Value;
				float stormBonus = 0;
				// The storm adds its rate per real second only while a storm is active, e.g. 0.01
				// per second over a 0.5 s tick adds 0.005. A town center zone buff then subtracts
				// its radiation value scaled by elapsed game minutes, which can make the bonus
				// negative.
				if (zoneRadiationData.radiationStormEffectDeltaPerSectond != 0 && zoneStateService.GetZoneStateData(zoneID).IsRadiationStormActive())
				{
					stormBonus = zoneRadiationData.radiationStormEffectDeltaPerSectond * deltaTime;

					int towncenter = 0;
					if (zoneService.GetTowncenter(zoneID, ref towncenter) && 
					    entityManager.GetZoneWorld(zoneID).HasZoneBuffComponent(towncenter, out Components.ZoneBuffComponent zoneBuff))
					{
						stormBonus -= zoneBuff.baseValues.radiation * deltaMinutes;
					}
				}
				
				// Clamped to [0,1], so an overshoot is cut off, e.g. 0.9 + 0.2 queued gives 1, not
				// 1.1.
				zoneRadiationData.radiation.Value = Mathf.Clamp01(radiationValue + zoneRadiationData.radiationChange + stormBonus);
				// Queued changes from ChangeRadiation are cleared once they are added.
				zoneRadiationData.radiationChange = 0;

				// Truncates to steps of 0.02: 0.379 * 50 = 18.95 becomes 18, giving 0.36. All
				// later thresholds and growth use this stepped value.
				float roundedRadiation = (int)(zoneRadiationData.radiation.Value * 50) / 50f;
				
				// Thresholds are checked from high down, so a value meeting several of them gets
				// the highest strength.
				if (roundedRadiation >= radiationSettings.radiationFactors.high)
				{
					zoneRadiationData.radiationStrength.Value = RadiationStrength.High;
				}
				else if (roundedRadiation >= radiationSettings.radiationFactors.medium)
				{
					zoneRadiationData.radiationStrength.Value = RadiationStrength.Medium;
				}
				else if (roundedRadiation >= radiationSettings.radiationFactors.low)
				{
					zoneRadiationData.radiationStrength.Value = RadiationStrength.Low;
				}
				else
				{
					zoneRadiationData.radiationStrength.Value = RadiationStrength.None;
				}

				foreach (int resourceCategory in assetService.GetResourceCategories())
				{
					// Contamination grows by exposure × stepped zone radiation × elapsed years,
					// clamped to [0,1]; e.g. exposure 0.5, radiation 0.4 and 0.01 years add 0.002.
					// With zero exposure or a stepped radiation of 0 the value stays as it is.
					float categoryRadiation = Math.Clamp(
						zoneRadiationData.resourceCategoryRadiation[resourceCategory].Value + 
						zoneRadiationData._currentResourceCategoryRadiationExposure[resourceCategory] * roundedRadiation * deltaYears,
						0f, 
						1f);
					zoneRadiationData.resourceCategoryRadiation[resourceCategory].Value = categoryRadiation;

					if (categoryRadiation >= radiationSettings.radiationFactors.high)
					{
						zoneRadiationData.resourceCategoryRadiationStrength[resourceCategory].Value = RadiationStrength.High;
					}
					else if (categoryRadiation >= radiationSettings.radiationFactors.medium)
					{
						zoneRadiationData.resourceCategoryRadiationStrength[resourceCategory].Value = RadiationStrength.Medium;
					}
					else if (categoryRadiation >= radiationSettings.radiationFactors.low)
					{ 
						zoneRadiationData.resourceCategoryRadiationStrength[resourceCategory].Value = RadiationStrength.Low;
					}
					else
					{
						zoneRadiationData.resourceCategoryRadiationStrength[resourceCategory].Value = RadiationStrength.None;
					}
				}

				float waterCategoryRadiation = zoneRadiationData.resourceCategoryRadiation[waterResourceCategoryID].Value;
				float foodCategoryRadiation = zoneRadiationData.resourceCategoryRadiation[foodResourceCategoryID].Value;

				// calculate settler radiation

				if (isZoneAlive)
				{
					// calculate protection first
					float protection = 0;
					// Each buff whose resource is in stock and allowed for consumption adds its
					// reduction; the sum is not clamped.
					foreach (var resourceBuffData in radiationSettings.resourceBuffs)
					{
						if (zoneInventoryService.GetResourceAmount(zoneID, resourceBuffData.resourceID) > 0 &&
						    zoneConsumptionService.IsResourceConsumptionAllowed(zoneID, resourceBuffData.resourceID))
						{
							protection += resourceBuffData.radiationEffectReduction;
						}
					}

					zoneRadiationData.settlerProtection.Value = protection;

					// Net settler input, e.g. 0.3 zone - 0.2 protection + 0.1 food + 0.05 water =
					// 0.25.
					float settlerValue = roundedRadiation - protection + foodCategoryRadiation + waterCategoryRadiation;
					// When the net input is zero or negative, it is replaced by a fixed negative
					// rate, so settler radiation falls at a constant speed rather than in
					// proportion to the surplus protection.
					if (settlerValue <= 0)
					{
						settlerValue = -radiationSettings.settlerRadiationReductionPerMinute;
					}
				
					// The input is scaled by the contamination factor and elapsed years, then
					// added to the accumulated value and clamped to [0,1].
					float newSettlerValue = Math.Clamp(
						(zoneRadiationData.settlerRadiation.Value + radiationSettings.settlerContaminationRateFactor * settlerValue * deltaYears),
						0f, 
						1f);
				
					// The trend holds only this tick's change, so its size depends on tick length.
					zoneRadiationData.settlerRadiationTrend.Value = newSettlerValue - zoneRadiationData.settlerRadiation.Value;
					zoneRadiationData.settlerRadiation.Value = newSettlerValue;
				
					// Strength is graded from the per-tick input settlerValue, not from the
					// accumulated settlerRadiation.
					if (settlerValue >= radiationSettings.radiationFactors.high)
					{
						zoneRadiationData.settlerRadiationStrength.Value = RadiationStrength.High;
					}
					else if (settlerValue >= radiationSettings.radiationFactors.medium)
					{
						zoneRadiationData.settlerRadiationStrength.Value = RadiationStrength.Medium;
					}
					else if (settlerValue >= radiationSettings.radiationFactors.low)
					{ 
						zoneRadiationData.settlerRadiationStrength.Value = RadiationStrength.Low;
					}
					else
					{
						zoneRadiationData.settlerRadiationStrength.Value = RadiationStrength.None;
					}
				}
			}
		}

		/// <summary>
		/// Clearing the queued change keeps the next Tick from shifting the value just set. The
		/// strength value is only recomputed by the next Tick.
		/// </summary>
		public void SetRadiation(int zoneID, float value)
		{
			value = Math.Clamp(value, 0, 1);
			serviceData.zoneRadiationData[zoneID].radiation.Value = value;
			serviceData.zoneRadiationData[zoneID].radiationChange = 0;
		}

		/// <summary>
		/// Accumulates into radiationChange, which Tick applies and then zeroes.
		/// </summary>
		public void ChangeRadiation(int zoneID, float delta)
		{
			// The sum is not clamped here; only Tick clamps the result.
			serviceData.zoneRadiationData[zoneID].radiationChange += delta;
		}

		public float GetRadiation(int zoneID)
		{
			return serviceData.zoneRadiationData[zoneID].radiation.Value;
		}

		public ObservableData<float> GetRadiationTrendObservable(int zoneID)
		{
			return serviceData.zoneRadiationData[zoneID].radiationTrend;
		}

		public RadiationStrength GetRadiationStrength(int zoneID)
		{
			return serviceData.zoneRadiationData[zoneID].radiationStrength.Value;
		}

		/// <summary>
		/// A rate per real second that Tick applies only while the zone's radiation storm is
		/// active; setting 0 disables it.
		/// </summary>
		public void SetRadiationStormEffect(int zoneId, float deltaPerSecond)
		{
			serviceData.zoneRadiationData[zoneId].radiationStormEffectDeltaPerSectond = deltaPerSecond;
		}

		public float GetRadiationStormEffect(int zoneId)
		{
			return serviceData.zoneRadiationData[zoneId].radiationStormEffectDeltaPerSectond;
		}
		
		public float GetSettlerRadiation(int zoneID)
		{
			return serviceData.zoneRadiationData[zoneID].settlerRadiation.Value;
		}

		public ObservableData<float> GetSettlerRadiationTrendObservable(int zoneID)
		{
			return serviceData.zoneRadiationData[zoneID].settlerRadiationTrend;
		}

		public float GetSettlerProtection(int zoneID)
		{
			return serviceData.zoneRadiationData[zoneID].settlerProtection.Value;
		}


		public RadiationStrength GetSettlerRadiationStrength(int zoneID)
		{
			return serviceData.zoneRadiationData[zoneID].settlerRadiationStrength.Value;
		}

		/// <summary>
		/// Not clamped and its strength is left as is; the next Tick adds to this value, clamps it
		/// and regrades it.
		/// </summary>
		public void SetResourceCategoryRadiation(int zoneID, int resourceCategory, float value)
		{
			serviceData.zoneRadiationData[zoneID].resourceCategoryRadiation[resourceCategory].Value = value;
		}

		public float GetResourceCategoryRadiation(int zoneID, int resourceCategory)
		{
			return serviceData.zoneRadiationData[zoneID].resourceCategoryRadiation[resourceCategory].Value;
		}

		public RadiationStrength GetResourceCategoryRadiationStrength(int zoneID, int resourceCategory)
		{
			return serviceData.zoneRadiationData[zoneID].resourceCategoryRadiationStrength[resourceCategory].Value;
		}

		public ObservableData<float> GetResourceCategoryRadiationObservable(int zoneID, int resourceCategory)
		{
			return serviceData.zoneRadiationData[zoneID].resourceCategoryRadiation[resourceCategory];
		}

		public ObservableData<RadiationStrength> GetResourceCategoryRadiationStrengthObservable(int zoneID, int resourceCategory)
		{
			return serviceData.zoneRadiationData[zoneID].resourceCategoryRadiationStrength[resourceCategory];
		}

		/// <summary>
		/// Protection is left untouched, and for a live zone the next Tick starts accumulating
		/// again from 0.
		/// </summary>
		public void ResetSettlerRadiation(int zoneID)
		{
			ServiceData.ZoneRadiationData zoneRadiationData = serviceData.zoneRadiationData[zoneID];
			zoneRadiationData.settlerRadiation.Value = 0;
			zoneRadiationData.settlerRadiationStrength.Value = RadiationStrength.None;
			zoneRadiationData.settlerRadiationTrend.Value = 0;
		}

		/// <summary>
		/// Returns the stored object itself, so changes made to it alter the simulation state
		/// directly.
		/// </summary>
		public ServiceData.ZoneRadiationData _GetZoneRadiationData(int zoneID)
		{
			return serviceData.zoneRadiationData[zoneID];
		}

		/// <summary>
		/// Rate that Tick multiplies with zone radiation and elapsed years; the dictionary indexer
		/// adds a key that is absent, but Tick only visits categories from GetResourceCategories.
		/// </summary>
		public void _SetCurrentResourceCategoryRadiationExposure(int zoneID, int resourceCategory, float radiation)
		{
			serviceData.zoneRadiationData[zoneID]._currentResourceCategoryRadiationExposure[resourceCategory] = radiation;
		}
	}
}

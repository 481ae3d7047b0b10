/*
 * Holds each zone's radiation state in an array indexed by zone ID, which RadiationServiceImpl
 * reads and writes. Values are kept in ObservableData wrappers that the service hands out for
 * reading.
 */
using System.Collections.Generic;
using Data;
using Service.Data;
using Service.GameTime;
using Service.ZoneInventory;
using Service.ZoneState;
using UnityEngine;

namespace Service.Radiation
{
	[System.Serializable]
	public class ServiceData
	{
		public ZoneRadiationData[] zoneRadiationData;

		public class ZoneRadiationData
		{
			/// <summary>
			/// Sum of ChangeRadiation deltas since the last Tick, which adds it to radiation and
			/// then resets it to 0.
			/// </summary>
			public float radiationChange;
			public float radiationStormEffectDeltaPerSectond;
			public ObservableData<float> radiation = new ObservableData<float>();
			public ObservableData<float> radiationTrend = new ObservableData<float>();
			public ObservableData<RadiationStrength> radiationStrength = new ObservableData<RadiationStrength>();
			public ObservableData<float> settlerRadiation = new ObservableData<float>();
			public ObservableData<float> settlerRadiationTrend = new ObservableData<float>();
			public ObservableData<RadiationStrength> settlerRadiationStrength = new ObservableData<RadiationStrength>();
			public ObservableData<float> settlerProtection = new ObservableData<float>();

			/// <summary>
			/// Keyed by resource category ID; InitZones replaces these empty defaults with one
			/// entry per category.
			/// </summary>
			public Dictionary<int, ObservableData<float>> resourceCategoryRadiation = new Dictionary<int, ObservableData<float>>();
			public Dictionary<int, ObservableData<RadiationStrength>> resourceCategoryRadiationStrength = new Dictionary<int, ObservableData<RadiationStrength>>();
			
			public Dictionary<int, float> _currentResourceCategoryRadiationExposure = new Dictionary<int, float>();
		}
	}
}

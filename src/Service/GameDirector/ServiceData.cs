/*
 * Saved state of the game director: year, event timers and per-area weather records. The triggers
 * read drought by sector ID and sandstorm and sanded by zone ID, changing the class entries in
 * place. catastropheTimers has one slot for each CatastropheTimers value before the count entry.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;
namespace Service.GameDirector
{
	[Serializable]
	public class ServiceData
	{
		public class DroughtData
		{
			public float endTime;
		}

		public class SandstormData
		{
			public float startTime;
			public float endTime;
			public float duration;
		}

		public class SandedData
		{
			public float startTime;
			public float endTime;
			public float duration;
		}

		public struct RadiationTimerPause
		{
			[SerializeField] private bool paused;
			[SerializeField] private float totalPauseTime;

			public void Pause(bool pause = true)
			{
				paused = pause;
			}

			public bool IsPaused()
			{
				return paused;
			}

			public float GetTotalPauseTime()
			{
				return totalPauseTime;
			}

			/// <summary>
			/// Adds time only while paused, so the total sums paused time over all Update calls.
			/// </summary>
			public void Update(float deltaTime)
			{
				if (paused) totalPauseTime += deltaTime;
			}
		}

		public enum CatastropheTimers
		{
			Weather,
			NonWeather,
			CATASTROPHE_TIMER_COUNT
		}

		public float currentYear;

		public float positiveEventTimer;

		public float safetyNetTimer;

		public float[] catastropheTimers = new float[2];

		public byte lastCatastropheZone = 255;

		public byte lastCatastropheSector = 255;

		public ServiceData.DroughtData[] drought;

		public ServiceData.SandstormData[] sandstorm;

		public ServiceData.SandedData[] sanded;

		public float globalRadiationFactor = 1f;

		public ServiceData.RadiationTimerPause[] sectorRadiationTimerPause;

		/// <summary>
		/// Runs before stored values are read, so these defaults remain only for fields the saved
		/// data does not set.
		/// </summary>
		[OnDeserializing]
		private void OnDeserializing()
		{
			lastCatastropheZone = 255;
			lastCatastropheSector = 255;
			globalRadiationFactor = 1f;
		}
	}
}

/*
 * Acts as a director that decides when world events fire and picks one of them at a time. Every
 * Tick counts down four timers: positive events, safety net, weather catastrophes and non-weather
 * catastrophes. Each timer that expires asks the matching handlers to add candidate
 * EventTriggerParameters for the player's sectors or zones, after cooldown, filter and
 * repeat-location checks. One candidate is then drawn at random, its event duration is written
 * into the chain, and the chain is triggered. A successful trigger pushes back its catastrophe
 * timer and records where it struck. All lasting state lives in serviceData, so OnNewSession or
 * OnSaveGameLoaded must load it, along with the settings, before Tick runs.
 */
using System.Collections.Generic;
using Framework.Services;
using Framework;
using UnityEngine;
using Service.ZoneState;
using Service.Asset;
using Service.Data;
using Service.Sector;
using Service.Zone;
using Service.ZoneInventory;
using Service.Radiation;
using Service.GameTime;
using Service.EventService;
using System.Linq;
using Service.GameDirector.Triggers;
using System.Reflection;
using Service.EventService.Events;
using Graph.EventGraph;
using Modsettings;
using System.CodeDom;
using System.Security.Policy;
using System.Threading.Tasks;
using Graph.EventGraph.Consequences;
using Graph.EventGraph.Data;
using Service.ZoneHealth;
using Service.SessionOptions;

namespace Service.GameDirector
{
	public class GameDirectorServiceImpl : IGameDirectorService
	{
		/**
	 * Inject services straight from ServiceFactory to class attributes
	 */
		[InjectService]
		private IDataService dataService;
		[InjectService]
		private IZoneStateService zoneStateService;
		[InjectService]
		private IZoneService zoneService;
		[InjectService]
		private IZoneInventoryService zoneInventoryService;
		[InjectService]
		private IAssetService assetService;
		[InjectService]
		private ISectorService sectorService;
		[InjectService]
		private IEventService eventService;
		[InjectService]
		private IRadiationService radiationService;
		[InjectService]
		private IGameTimeService gameTimeService;
		[InjectService]
		private IZoneHealthService zoneHealthService;
		[InjectService]
		private ISessionOptionsService sessionOptionsService;


		/// <summary>
		/// Persisted director state from the data service: countdown timers, per-sector and
		/// per-zone arrays, the last catastrophe location and the global radiation factor.
		/// </summary>
		private ServiceData serviceData;

		/// <summary>
		/// Holds one instance of each debug trigger; InitializeAsync reads its public fields by
		/// reflection.
		/// </summary>
		private ServiceTriggers trigger;

		/// <summary>
		/// Every public field here is registered in DEBUG_triggers, so each must hold an
		/// IDirectorTrigger of a distinct type; a non-trigger field yields null and fails on
		/// GetType, and a repeated type makes Dictionary.Add throw.
		/// </summary>
		private class ServiceTriggers
		{
			public DroughtTrigger drought = new DroughtTrigger();
			public SandstormTrigger sandstorm = new SandstormTrigger();
			public SandedTrigger sanded = new SandedTrigger();
			public RainTrigger rain = new RainTrigger();
		}

		/// <summary>
		/// Maps a trigger's concrete type to its instance so _DEBUG_Trigger&lt;T&gt; can find it by
		/// type argument.
		/// </summary>
		private Dictionary<System.Type, IDirectorTrigger> DEBUG_triggers;

		/// <summary>
		/// Scratch totals built while HandleDroughtEvents walks a chain's fail path;
		/// anouncementDuration is filled in there, droughtDuration by Add.
		/// </summary>
		private struct DroughtConsequenceData
		{
			public float droughtDuration;
			public float sandstormDuration;
			public float sandedDuration;
			public float anouncementDuration;

			/// <summary>
			/// Uses |= rather than ||, so every consequence in the list is still passed to Add
			/// after a match; two DroughtConsequences on one event with baseDuration 30 add 60 to
			/// droughtDuration.
			/// </summary>
			public bool Add(Graph.EventGraph.Event evnt, List<Consequence> consequences)
			{
				bool found = false;
				for (int i = 0, cnt = consequences.Count; i < cnt; i++)
				{
					found |= Add(evnt, consequences[i]);
				}
				return found;
			}

			/// <summary>
			/// Returns true only for a DroughtConsequence and then adds the whole event's
			/// baseDuration, not a per-consequence length.
			/// </summary>
			public bool Add(Graph.EventGraph.Event evnt, Consequence consequence)
			{
				if (consequence is DroughtConsequence)
				{
					droughtDuration += evnt.baseDuration;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Values read from mod settings at session start so the handlers need not query the asset
		/// service every tick.
		/// </summary>
		public struct DisposableData
		{
			public ResourceIDs resourceIDs;

			public struct ResourceIDs
			{
				public int food;
				public int water;
				public int adult;
				public int child;
				public int corpse;
			}
		}

		private DisposableData disposableData;

		private ModDirectorSettings directorSettings;
		private ZoneStateData zoneStateData;

		/// <summary>
		/// Caches resource IDs and settings, then primes the timers with a zero delta: a timer at
		/// or below zero (a fresh one) gets a random interval, while a loaded timer still counting
		/// down keeps its remaining time.
		/// </summary>
		private void SetupDisposableData()
		{
			global::Data.ModSettings settings = assetService.GetSettings();
			disposableData.resourceIDs.food = settings.resources.resourceID.food.resourceID;
			disposableData.resourceIDs.water = settings.resources.resourceID.water.resourceID;
			disposableData.resourceIDs.adult = settings.resources.resourceID.adult.resourceID;
			disposableData.resourceIDs.child = settings.resources.resourceID.child.resourceID;
			disposableData.resourceIDs.corpse = settings.resources.resourceID.corpse.resourceID;

			directorSettings = settings.directorSettings;
			zoneStateData = settings.zoneStates;

			CheckEventTimer(0, ref serviceData.positiveEventTimer, ref directorSettings.positiveEventCheckInterval);
			CheckEventTimer(0, ref serviceData.safetyNetTimer, ref directorSettings.safetyNetEventCheckInterval);

			global::Data.SessionOptions sessionOptions = sessionOptionsService.GetSessionOptions();
			// With no session options the catastrophe intervals are used unscaled, a factor of 1.
			float frequencyFactor = sessionOptions == null ? 1 : directorSettings.GetFrequencyFactor(sessionOptions.catastropheFrequency);

			CheckCatastropheTimer(0, ServiceData.CatastropheTimers.Weather, ref directorSettings.catastropheWeatherCheckInterval, frequencyFactor);
			CheckCatastropheTimer(0, ServiceData.CatastropheTimers.NonWeather, ref directorSettings.catastropheNonWeatherCheckInterval, frequencyFactor);
		}

		/// <summary>
		/// Registers each trigger and injects its services, then yields once so the rest runs as an
		/// asynchronous continuation.
		/// </summary>
		public async Task InitializeAsync()
		{
			trigger = new ServiceTriggers();
			DEBUG_triggers = new Dictionary<System.Type, IDirectorTrigger>();
			foreach (FieldInfo field in trigger.GetType().GetFields())
			{
				IDirectorTrigger triggerField = field.GetValue(trigger) as IDirectorTrigger;
				Core.GetInstance().InjectServicesFor(triggerField, true);
				DEBUG_triggers.Add(triggerField.GetType(), triggerField);
			}

			await Task.Yield();
		}

		public void OnExitSession()
		{
		}

		/// <summary>
		/// Gets the data with true and, unlike OnSaveGameLoaded, does not call InitServiceData, so
		/// the timers read in SetupDisposableData come from that fetched object.
		/// </summary>
		public void OnNewSession()
		{
			serviceData = dataService.Get<ServiceData>(true);
			SetupDisposableData();
		}

		/// <summary>
		/// Reads tutorialActive directly from the current session options on every call.
		/// </summary>
		public bool IsTutorialActive()
		{
			return sessionOptionsService.GetSessionOptions().tutorialActive;
		}

		public void OnQuit()
		{
		}

		/// <summary>
		/// InitServiceData must come before SetupDisposableData, because the latter indexes
		/// catastropheTimers.
		/// </summary>
		public async Task OnSaveGameLoaded()
		{
			serviceData = dataService.Get<ServiceData>(false);
			InitServiceData(sectorService.SectorCount(), zoneService.GetZoneCount());

			SetupDisposableData();
			await Task.Yield();
		}

		/// <summary>
		/// Allocates only the arrays that are still null, so arrays restored from a save keep their
		/// contents; drought is sized per sector, while sandstorm and sanded are sized per zone.
		/// </summary>
		public void InitServiceData(int sectorCount, int zoneCount)
		{
			if (serviceData.drought == null)
			{
				serviceData.drought = new ServiceData.DroughtData[sectorCount];
				for (int i = 0; i < sectorCount; i++)
				{
					serviceData.drought[i] = new ServiceData.DroughtData();
				}
			}
			if (serviceData.sandstorm == null)
			{
				serviceData.sandstorm = new ServiceData.SandstormData[zoneCount];
				for (int i = 0; i < zoneCount; i++)
				{
					serviceData.sandstorm[i] = new ServiceData.SandstormData();
				}
			}
			if (serviceData.sanded == null)
			{
				serviceData.sanded = new ServiceData.SandedData[zoneCount];
				for (int i = 0; i < zoneCount; i++)
				{
					serviceData.sanded[i] = new ServiceData.SandedData();
				}
			}

			if (serviceData.sectorRadiationTimerPause == null)
			{
				serviceData.sectorRadiationTimerPause = new ServiceData.RadiationTimerPause[sectorService.SectorCount()];
			}

			if (serviceData.catastropheTimers == null)
			{
				// Two slots, indexed by casting ServiceData.CatastropheTimers (Weather and
				// NonWeather) to int.
				serviceData.catastropheTimers = new float[2];
			}
		}

		/// <summary>
		/// Each getter asks the event service for chains with one event flag, narrowed by a
		/// flag-data predicate, and only those with random trigger time.
		/// </summary>
		private List<EventChain> GetRainEventChain()
		{
			return eventService.GetEventChainsFiltered<PositiveEventFlagData>(EventFlag.PositiveEvent, flagData => eventService.PositiveEventChainFilter(flagData, PositiveEventFlag.Rain), TriggerTime.Random);
		}

		/// <summary>
		/// The flag picks the set: true gives happiness-state catastrophes, false gives
		/// happiness-buff positive events.
		/// </summary>
		private List<EventChain> GetHappinessEventChains(bool catastrophe)
		{
			if (catastrophe)
			{
				return eventService.GetEventChainsFiltered<CatastropheFlagData>(EventFlag.Catastrophe, flagData => eventService.CatastropheEventChainFilter(flagData, CatastropheFlag.HappinessState), TriggerTime.Random);
			}
			else
			{
				return eventService.GetEventChainsFiltered<PositiveEventFlagData>(EventFlag.PositiveEvent, flagData => eventService.PositiveEventChainFilter(flagData, PositiveEventFlag.HappinessBuff), TriggerTime.Random);
			}
		}

		private List<EventChain> GetSafetyNetEventChains()
		{
			// Every help-flagged chain passes the predicate, so only the trigger time narrows the
			// list.
			return eventService.GetEventChainsFiltered<HelpFlagData>(EventFlag.Help, helpFlagData => true, TriggerTime.Random);
		}

		private List<EventChain> GetSicknessEventChains()
		{
			return eventService.GetEventChainsFiltered<CatastropheFlagData>(EventFlag.Catastrophe, flagData => eventService.CatastropheEventChainFilter(flagData, CatastropheFlag.HealthState), TriggerTime.Random);
		}

		private List<EventChain> GetDroughtEventChains()
		{
			return eventService.GetEventChainsFiltered<CatastropheFlagData>(EventFlag.Catastrophe, flagData => eventService.CatastropheEventChainFilter(flagData, CatastropheFlag.Drought), TriggerTime.Random);
		}

		private List<EventChain> GetRadiationStormEventChains()
		{
			return eventService.GetEventChainsFiltered<CatastropheFlagData>(EventFlag.Catastrophe, flagData => eventService.CatastropheEventChainFilter(flagData, CatastropheFlag.RadiationStorm), TriggerTime.Random);
		}

		/// <summary>
		/// One candidate event that a handler offers for this tick; Tick picks one and uses these
		/// values to size and trigger it.
		/// </summary>
		private struct EventTriggerParameters
		{
			public EventChain eventChain;
			/// <summary>
			/// When null, the chain's durations are left as authored; otherwise this event gets
			/// eventDurationBetweenFades + totalFadeDuration.
			/// </summary>
			public Graph.EventGraph.Event eventToSetDurationFor;

			public float eventDurationBetweenFades;
			public float totalFadeDuration;
			public float announcementDuration;

			public int zoneId;
			public int sectorId;

			/// <summary>
			/// Left unset by the rain, happiness and safety-net handlers, so it holds the enum's
			/// zero value and a successful rain event adds its time to slot 0.
			/// </summary>
			public ServiceData.CatastropheTimers timerIndex;
		}

		/// <summary>
		/// Several timers can expire in one tick; their candidates share one list, and at most one
		/// event fires.
		/// </summary>
		public void Tick(float deltaTime)
		{
			List<int> playerZones = zoneService.GetAllPlayerZones().Value;
			List<int> playerSectors = sectorService.GetSectorsOccupiedByPlayer(true, true);

			//Pause radiation events when they would get triggered
			for (int i = 0, cnt = playerSectors.Count; i < cnt; i++)
			{
				// Advances the radiation pause clock only for occupied sectors;
				// HandleRadiationStormEvents reads the total pause time to shift its forecast.
				serviceData.sectorRadiationTimerPause[playerSectors[i]].Update(deltaTime);
			}

			global::Data.SessionOptions sessionOptions = sessionOptionsService.GetSessionOptions();
			List<EventTriggerParameters> potentialEvents = new List<EventTriggerParameters>();

			if (CheckEventTimer(deltaTime, ref serviceData.positiveEventTimer, ref directorSettings.positiveEventCheckInterval))
			{
				if (playerSectors.Count > 0)
				{
					HandleRain(playerSectors, potentialEvents, sessionOptions.difficultyRain);
				}

				if (playerZones.Count > 0)
				{
					HandleHappinessEvents(playerZones, potentialEvents, false);
				}
			}


			if (CheckEventTimer(deltaTime, ref serviceData.safetyNetTimer, ref directorSettings.safetyNetEventCheckInterval))
			{
				HandleSafetyNetEvents(playerZones, potentialEvents);
			}

			// The frequency factor scales both catastrophe interval ranges, which are set by the
			// catastropheFrequency session option.
			float frequencyFactor = directorSettings.GetFrequencyFactor(sessionOptions.catastropheFrequency);
			if (CheckCatastropheTimer(deltaTime, ServiceData.CatastropheTimers.Weather, ref directorSettings.catastropheWeatherCheckInterval, frequencyFactor))
			{
				if (playerSectors.Count > 0)
				{
					HandleDroughtEvents(playerSectors, potentialEvents, sessionOptions.difficultyDrought);
					HandleRadiationStormEvents(playerSectors, potentialEvents, sessionOptions.difficultyRadiation);
				}
			}

			if (CheckCatastropheTimer(deltaTime, ServiceData.CatastropheTimers.NonWeather, ref directorSettings.catastropheNonWeatherCheckInterval, frequencyFactor))
			{
				if (playerZones.Count > 0)
				{
					HandleSicknessEvents(playerZones, potentialEvents, sessionOptions.difficultySickness);

					// Low-confidence consequences reuse the happiness handler in catastrophe mode,
					// so they share the non-weather timer.
					if (sessionOptions.enableLowConfidenceConsequences)
					{
						HandleHappinessEvents(playerZones, potentialEvents, true);
					}
				}
            }

			if (potentialEvents.Count > 0)
			{
				// The integer overload excludes the upper bound, so each index from 0 to Count-1
				// is equally likely.
				int eventIdx = UnityEngine.Random.Range(0, potentialEvents.Count);
				EventTriggerParameters potentialEvent = potentialEvents[eventIdx];
				EventChain eventChain = potentialEvent.eventChain;

				if (potentialEvent.eventToSetDurationFor != null)
				{
					float duration = potentialEvent.eventDurationBetweenFades + potentialEvent.totalFadeDuration;
					eventService.SetEventDuration(eventChain, potentialEvent.eventToSetDurationFor, duration);
				}
				if (eventService.TryTriggerEventChain(eventChain, potentialEvent.sectorId, potentialEvent.zoneId))
				{
					// Delays the next check by the event's full span; an announcement of 30, fades
					// of 20 and a middle of 100 add 150 seconds to the timer.
					float time = potentialEvent.announcementDuration + potentialEvent.totalFadeDuration + potentialEvent.eventDurationBetweenFades;
					serviceData.catastropheTimers[(int)potentialEvent.timerIndex] += time;
					// Compares the enum by value, so regions ordered at or after Sectors update
					// the last catastrophe location that later handlers avoid.
					if(eventChain.eventChainData.firstEvent.triggerRegion >= TriggerRegion.Sectors)
                    {
						serviceData.lastCatastropheZone = (byte)potentialEvent.zoneId;
						serviceData.lastCatastropheSector = (byte)potentialEvent.sectorId;
                    }
				}
			}
		}

		/// <summary>
		/// Offers one rain candidate per rain chain and per occupied sector that passes cooldown
		/// and filters, with a random, difficulty-scaled length.
		/// </summary>
		private void HandleRain(List<int> playerSectors, List<EventTriggerParameters> potentialEvents, global::Data.DifficultyOrOff difficulty)
		{
			if (difficulty == global::Data.DifficultyOrOff.Off)
			{
				return;
			}
			List<EventChain> rainEventChains = GetRainEventChain();
			float totalFadeDuration = (zoneStateData.raining.fadeInTime + zoneStateData.raining.fadeOutTime);
			// Half the fade time is added to the rolled length, and the full fade time is
			// subtracted again for the middle section.
			float fadeDeltaLength = 0.5f * totalFadeDuration;

			for (int i = 0, cnt = rainEventChains.Count; i < cnt; i++)
			{
				EventChain rainEventChain = rainEventChains[i];
				for (int j = 0, cnt2 = playerSectors.Count; j < cnt2; j++)
				{
					int playerSector = playerSectors[j];
					if(SkipEventOnSector(rainEventChain, playerSectors, playerSector))
                    {
						continue;
                    }

					float difficultyFactor = directorSettings.rainEventSettings.GetDifficultyFactor(difficulty);
					// Example: a roll of 150 with fades of 20+20 gives (150+20)*factor; with
					// factor 1.5 that is 255 in total and 215 between fades.
					float actualEventDuration = (UnityEngine.Random.Range(directorSettings.rainEventSettings.minTriggerEventDurationInSeconds, directorSettings.rainEventSettings.maxEventLengthInSeconds) + fadeDeltaLength) * difficultyFactor;

					potentialEvents.Add(new EventTriggerParameters()
					{
						eventDurationBetweenFades = actualEventDuration - totalFadeDuration,
						totalFadeDuration = totalFadeDuration,
						announcementDuration = 0,
						eventChain = rainEventChain,
						eventToSetDurationFor = rainEventChain.eventChainData.firstEvent,
						sectorId = playerSector
					});
				}
			}
		}

		/// <summary>
		/// Chains that target zones give one candidate per living player zone; chains that target
		/// none of zones, sectors or world give one global candidate with ids -1; chains flagged
		/// only for sectors or world are not offered.
		/// </summary>
		private void HandleSafetyNetEvents(List<int> playerZones, List<EventTriggerParameters> potentialEvents)
		{
			List<EventChain> safetyNetEventChains = GetSafetyNetEventChains();
			for (int i = 0, cnt = safetyNetEventChains.Count; i < cnt; i++)
			{
				EventChain safetyNetEventChain = safetyNetEventChains[i];

				if (safetyNetEventChain.eventChainData.firstEvent.triggerRegion.HasFlag(TriggerRegion.Zones))
				{
					for (int j = 0, cnt2 = playerZones.Count; j < cnt2; j++)
					{
						int playerZone = playerZones[j];
						// Passing false as the catastrophe flag and null sectors means only dead
						// zones, cooldown and filters are checked.
						if (SkipEventOnZone(safetyNetEventChain, null, playerZone, false, true))
						{
							continue;
						}

						potentialEvents.Add(new EventTriggerParameters()
						{
							eventDurationBetweenFades = 0,
							totalFadeDuration = 0,
							announcementDuration = 0,
							eventChain = safetyNetEventChain,
							eventToSetDurationFor = null,
							sectorId = -1,
							zoneId = playerZone,
						});
					}
				}
				else if(!safetyNetEventChain.eventChainData.firstEvent.triggerRegion.HasFlag(TriggerRegion.Sectors)
					&& !safetyNetEventChain.eventChainData.firstEvent.triggerRegion.HasFlag(TriggerRegion.World))
				{
					if(SkipEventForCooldownAndFilters(safetyNetEventChain, -1))
                    {
						continue;
                    }
					potentialEvents.Add(new EventTriggerParameters()
					{
						eventDurationBetweenFades = 0,
						totalFadeDuration = 0,
						announcementDuration = 0,
						eventChain = safetyNetEventChain,
						eventToSetDurationFor = null,
						sectorId = -1,
						zoneId = -1,
					});
				}
			}
		}


		/// <summary>
		/// Sizes a drought from how long water and food storage would last, so a drought that would
		/// run out almost at once is dropped.
		/// </summary>
		private void HandleDroughtEvents(List<int> playerSectors, List<EventTriggerParameters> potentialEvents, global::Data.DifficultyOrOff difficulty)
		{
			if (difficulty == global::Data.DifficultyOrOff.Off)
			{
				return;
			}
			int[] resourceIDs = new int[2] { disposableData.resourceIDs.water, disposableData.resourceIDs.food };
			float totalFadeDuration = (zoneStateData.drought.fadeInTime + zoneStateData.drought.fadeOutTime);
			float fadeLength = 0.5f * totalFadeDuration;
			float minOfMinDuration = UnityEngine.Mathf.Max(totalFadeDuration, directorSettings.droughtEventSettings.minTriggerEventDurationInSeconds);

			List<EventChain> events = GetDroughtEventChains();
			for (int i = 0, cnt = events.Count; i < cnt; i++)
			{
				EventChain eventChain = events[i];
				DroughtConsequenceData droughtConsequenceData = new DroughtConsequenceData();
				bool earlyExit = false;
				// Walks the fail path from the first event, summing base durations as announcement
				// time until the first event that carries a DroughtConsequence; that event's own
				// duration is not counted, and with no such event the whole path counts.
				for (Graph.EventGraph.Event evnt = eventChain.eventChainData.firstEvent; evnt != null; evnt = evnt.nextFailEvent)
				{
					earlyExit |= droughtConsequenceData.Add(evnt, evnt.initialConsequences);
					if (earlyExit)
					{
						break;
					}
					droughtConsequenceData.anouncementDuration += evnt.baseDuration;
				}

				for (int j = 0, cnt2 = playerSectors.Count; j < cnt2; j++)
				{
					int playerSector = playerSectors[j];
					if (SkipCatastropheOnSector(eventChain, playerSectors, playerSector))
					{
						continue;
					}
					// The lowest time until any stock runs out, across all occupied zones of the
					// sector, sets the length for the whole sector.
					List<int> playerZones = sectorService.GetOccupiedPlayerZonesForSector(playerSector, true, false);
					float minTime = float.MaxValue;

					for (int k = 0, cnt3 = playerZones.Count; k < cnt3; k++) //Consumption-Production
					{
						int playerZone = playerZones[k];
						for (int l = 0, cnt4 = resourceIDs.Length; l < cnt4; l++)
						{
							int resourceID = resourceIDs[l];

							int resourceAmount = zoneInventoryService.GetResourceAmount(playerZone, resourceID);
							float production = zoneInventoryService.GetProduction(playerZone, resourceID);
							float consumption = zoneInventoryService.GetConsumption(playerZone, resourceID);
							float productionInFocus = zoneInventoryService.GetProduction(playerZone, resourceID, ProductionType.Focused);
							float consumptionInFocus = zoneInventoryService.GetConsumption(playerZone, resourceID, ProductionType.Focused);

							// Projects the stock to the end of the announcement at current rates:
							// 100 units, production 10, consumption 16 and an announcement of 120
							// give 100 - 6*120/60 = 88.
							float amountAfterAnouncement = resourceAmount + (production - consumption) * droughtConsequenceData.anouncementDuration * (60f / 3600f);
							// From the end of the announcement, only focused production and
							// consumption are counted.
							float principleRateAfterAnouncement = productionInFocus - consumptionInFocus;

							// A net rate of -4 with 88 units left gives 22; a rate at or above
							// zero means the stock never runs out here.
							float timeUntilStorageRunsOut = principleRateAfterAnouncement >= 0 ? float.MaxValue : (amountAfterAnouncement / -principleRateAfterAnouncement);

							minTime = UnityEngine.Mathf.Min(minTime, timeUntilStorageRunsOut);
						}
					}

					float eventDifficultyFactor = directorSettings.droughtEventSettings.GetDifficultyFactor(difficulty);
					// With 22, a fade length of 15 and factor 1: 22*60+15 = 1335 seconds. Where no
					// stock runs out, the value becomes infinite and is then capped at the maximum
					// length.
					float eventTotalDuration = (minTime * 60 + fadeLength) * eventDifficultyFactor;
					// Skips sectors where the drought would be shorter than the fades or the
					// configured minimum.
					if (eventTotalDuration < minOfMinDuration)
					{
						continue;
					}
					eventTotalDuration = UnityEngine.Mathf.Min(eventTotalDuration, directorSettings.droughtEventSettings.maxEventLengthInSeconds);

					for (int k = 0, cnt3 = playerZones.Count; k < cnt3; k++)
					{
						int playerZone = playerZones[k];
						// Avoids the zone hit by the last catastrophe unless it is the only
						// occupied zone in the sector.
						if(playerZone == serviceData.lastCatastropheZone && cnt3 > 1)
                        {
							continue;
                        }

						// The length is applied to the second event on the fail path, which
						// follows the announcement event.
						potentialEvents.Add(new EventTriggerParameters()
						{
							eventDurationBetweenFades = eventTotalDuration - totalFadeDuration,
							totalFadeDuration = totalFadeDuration,
							announcementDuration = droughtConsequenceData.anouncementDuration,
							eventChain = eventChain,
							eventToSetDurationFor = eventChain.eventChainData.firstEvent.nextFailEvent,
							sectorId = playerSector,
							zoneId = playerZone,
							timerIndex = ServiceData.CatastropheTimers.Weather
						});
					}
				}
			}
		}

		/// <summary>
		/// Only zone-targeted chains are offered, one candidate per living player zone; chains with
		/// any other region just log a warning.
		/// </summary>
		private void HandleHappinessEvents(List<int> playerZones, List<EventTriggerParameters> potentialEvents, bool catastrophe)
		{
			List<EventChain> events = GetHappinessEventChains(catastrophe);
			for (int i = 0, cnt = events.Count; i < cnt; i++)
			{
				EventChain eventChain = events[i];
				if (eventChain.eventChainData.firstEvent.triggerRegion.HasFlag(TriggerRegion.Zones))
				{
					for (int j = 0, cnt2 = playerZones.Count; j < cnt2; j++)
					{
						int playerZone = playerZones[j];
						// The player sector list is null here, so the last-catastrophe-sector
						// check inside SkipEventOnZone never applies, even in catastrophe mode.
						if (SkipEventOnZone(eventChain, null, playerZone, catastrophe, true))
						{
							continue;
						}

						potentialEvents.Add(new EventTriggerParameters()
						{
							eventDurationBetweenFades = 0,
							totalFadeDuration = 0,
							announcementDuration = 0,
							eventChain = eventChain,
							eventToSetDurationFor = null,
							sectorId = -1,
							zoneId = playerZone,
						});
					}
				}
				else
				{
					Debug.LogWarning("Trying to trigger positive happiness event in non-zone region (" + eventChain.eventChainData.firstEvent.triggerRegion + ")");
				}
			}
		}

		/// <summary>
		/// Skips the last catastrophe's sector whenever the player holds another sector, then
		/// applies the normal cooldown and filter checks.
		/// </summary>
		private bool SkipCatastropheOnSector(EventChain eventChain, List<int> playerSectors, int sectorId)
        {
			if(serviceData.lastCatastropheSector == sectorId && playerSectors.Count > 1)
            {
				return true;
            }

			return SkipEventOnSector(eventChain, playerSectors, sectorId);
        }

		private bool SkipEventOnSector(EventChain eventChain, List<int> playerSectors, int sectorId)
        {
			// A sector-level query passes -1 as the zone id.
			if (eventService.GetCooldownLeft(eventChain, sectorId, -1) > 0)
			{
				return true;
			}
			if (!eventService.AreEventChainFiltersFulfilled(eventChain, sectorId, -1))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Dead zones are rejected first when requested; the repeat-sector rule needs catastrophe
		/// mode and a non-null list of more than one sector.
		/// </summary>
		private bool SkipEventOnZone(EventChain eventChain, List<int> playerSectors, int zoneId, bool isCatastrophe, bool skipDeadZones)
        {
			Service.Zone.IZoneService.ZoneMetaData metaData = zoneService.GetZoneMetaData(zoneId);

			if (skipDeadZones && metaData.IsDead())
			{
				return true;
			}
			else
			{
				int playerSector = metaData.SectorId;
				if (isCatastrophe && serviceData.lastCatastropheSector == playerSector && playerSectors != null && playerSectors.Count > 1)
				{
					return true;
				}
			}

			if(SkipEventForCooldownAndFilters(eventChain, zoneId))
            {
				return true;
            }

			return false;
		}

		/// <summary>
		/// A zone-level query passes -1 as the sector id; a zone id of -1 is used for global
		/// chains.
		/// </summary>
		private bool SkipEventForCooldownAndFilters(EventChain eventChain, int zoneId)
        {
			if (eventService.GetCooldownLeft(eventChain, -1, zoneId) > 0)
			{
				return true;
			}
			if (!eventService.AreEventChainFiltersFulfilled(eventChain, -1, zoneId))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Sizes a radiation storm so that radiation rises from the sector's current peak to a
		/// target that the settings set for the forecast year and difficulty.
		/// </summary>
		private void HandleRadiationStormEvents(List<int> playerSectors, List<EventTriggerParameters> potentialCatastrophes, global::Data.DifficultyOrOff difficulty)
		{
			if (difficulty == global::Data.DifficultyOrOff.Off)
			{
				return;
			}

			// Every occupied sector is unpaused first; a sector whose settlers already show a high
			// radiation trend is paused again further down.
			for (int i = 0, cnt = playerSectors.Count; i < cnt; i++)
			{
				serviceData.sectorRadiationTimerPause[playerSectors[i]].Pause(false);
			}

			float totalFadeDuration = (zoneStateData.radiation.fadeInTime + zoneStateData.radiation.fadeOutTime);
			float minOfMinDuration = UnityEngine.Mathf.Max(totalFadeDuration, directorSettings.radiationEventSettings.minTriggerEventDurationInSeconds);

			List<EventChain> events = GetRadiationStormEventChains();

			float[] maximumRadiationPerSector = new float[playerSectors.Count];
			int[] maximumRadiationZonePerSector = new int[playerSectors.Count];
			// Records each sector's highest zone radiation and that zone, which becomes the
			// storm's target zone; if no zone is above 0, the zone stays 0.
			for (int j = 0, cnt = playerSectors.Count; j < cnt; j++)
			{
				maximumRadiationPerSector[j] = 0;
				List<int> playerZones = sectorService.GetOccupiedPlayerZonesForSector(playerSectors[j], true, false);

				for (int k = 0, cnt2 = playerZones.Count; k < cnt2; k++)
				{
					int playerZone = playerZones[k];
					float radiation = radiationService.GetRadiation(playerZone);
					if (radiation > maximumRadiationPerSector[j])
					{
						maximumRadiationZonePerSector[j] = playerZone;
						maximumRadiationPerSector[j] = radiation;
					}
				}
			}

			for (int i = 0, cnt = events.Count; i < cnt; i++)
			{
				EventChain eventChain = events[i];
				float anouncementDuration = eventChain.eventChainData.firstEvent.baseDuration;
				Graph.EventGraph.Event evnt = eventChain.eventChainData.firstEvent;

				//Skip if already too high for example by absolute radiation consequence
				float minSkipThreshold = 1f;
				// Finds the lowest settler-trend skip threshold among radiation consequences on
				// the fail path, starting from 1.
				for (; evnt != null; evnt = evnt.nextFailEvent)
				{
					List<Consequence> consequences = evnt.initialConsequences;
					for (int k = 0, cnt2 = consequences.Count; k < cnt2; k++)
					{
						if (consequences[k] is RadiationConsequence radiationConsequence && radiationConsequence.settlerRadiationTrendSkipThreshold < minSkipThreshold)
						{
							minSkipThreshold = radiationConsequence.settlerRadiationTrendSkipThreshold;
						}
					}
				}

				for (int j = 0, cnt2 = playerSectors.Count; j < cnt2; j++)
				{
					int playerSector = playerSectors[j];
					if (SkipCatastropheOnSector(eventChain, playerSectors, playerSector))
					{
						continue;
					}

					List<int> playerZones = sectorService.GetOccupiedPlayerZonesForSector(playerSector, true, false);
					bool skip = false;
					for (int l = 0, cnt3 = playerZones.Count; l < cnt3; l++)
					{
						int playerZone = playerZones[l];

						// One zone at or over the threshold pauses the sector's radiation timer
						// and drops the sector for this chain.
						if (radiationService.GetSettlerRadiationTrendObservable(playerZone).Value >= minSkipThreshold)
						{
							skip = true;
							serviceData.sectorRadiationTimerPause[playerSector].Pause(true);
							break;
						}
					}
					if (skip)
					{
						continue;
					}

					// Forecasts the year at which the storm begins: the current year plus the
					// announcement time, minus time the sector has spent paused.
					float occurenceTime = gameTimeService.GetCurrentYearF() + gameTimeService.ToDeltaYear(anouncementDuration - serviceData.sectorRadiationTimerPause[playerSector].GetTotalPauseTime());

					// The global radiation factor scales this target, so
					// ApplyGlobalRadiationFactor changes later storm lengths.
					float consumerRadiationTarget = directorSettings.GetTargetRadiationForTimeAndDifficulty(occurenceTime, difficulty, serviceData.globalRadiationFactor);
					float duration = consumerRadiationTarget - maximumRadiationPerSector[j];

					float incrementPerSecond = directorSettings.radiationEventSettings.radiationStormIncrementRate / 60f;
					// Example: a target of 50, a current peak of 20 and a rate of 6 per minute
					// give 0.1 per second, so 300 seconds.
					float eventTotalDuration = duration / incrementPerSecond;
					if (eventTotalDuration < directorSettings.radiationEventSettings.minTriggerEventDurationInSeconds)
					{
						continue;
					}
					eventTotalDuration = UnityEngine.Mathf.Min(eventTotalDuration, directorSettings.radiationEventSettings.maxEventLengthInSeconds);

					potentialCatastrophes.Add(new EventTriggerParameters()
					{
						eventDurationBetweenFades = eventTotalDuration - totalFadeDuration,
						totalFadeDuration = totalFadeDuration,
						announcementDuration = anouncementDuration,
						eventChain = eventChain,
						eventToSetDurationFor = eventChain.eventChainData.firstEvent.nextFailEvent,
						sectorId = playerSector,
						zoneId = maximumRadiationZonePerSector[j],
						timerIndex = ServiceData.CatastropheTimers.Weather
					});
				}
			}
		}

		/// <summary>
		/// Sizes sickness in each zone from the health projected at the end of the announcement and
		/// from the ratio of corpses to the living.
		/// </summary>
		private void HandleSicknessEvents(List<int> playerZones, List<EventTriggerParameters> potentialCatastrophes, global::Data.DifficultyOrOff difficulty)
		{
			if(difficulty == global::Data.DifficultyOrOff.Off)
            {
				return;
            }
			float totalFadeDuration = (zoneStateData.sickness.fadeInTime + zoneStateData.sickness.fadeOutTime);
			float minOfMinDuration = UnityEngine.Mathf.Max(totalFadeDuration, directorSettings.sicknessEventSettings.minTriggerEventDurationInSeconds);
			List<EventChain> events = GetSicknessEventChains();

			for (int i = 0, cnt = events.Count; i < cnt; i++)
			{
				EventChain eventChain = events[i];
				List<Graph.EventGraph.Event> path;
				// path runs from the chain's first event to the event that holds the sickness
				// consequence; chains without one are skipped.
				SicknessConsequence healthConsequence = eventService.FindConsequenceBreadthFirstSearch<SicknessConsequence>(eventChain, out path);
				if (healthConsequence == null)
                {
					continue;
                }

				float anouncementDuration = 0;
				// All events before the last one on the path count as announcement time; the last
				// one is the event whose duration is set.
				for (int j = 0, cnt2 = path.Count - 1; j < cnt2; j++)
				{
					anouncementDuration += path[j].baseDuration;
				}
				Graph.EventGraph.Event eventActivated = path[path.Count - 1];

				// Fetched again for each chain so SkipEventOnZone can apply the repeat-sector rule
				// for catastrophes.
				List<int> playerSectors = sectorService.GetSectorsOccupiedByPlayer(true, true);

				for (int j = 0, cnt3 = playerZones.Count; j < cnt3; j++)
				{
					int playerZone = playerZones[j];
					if (SkipEventOnZone(eventChain, playerSectors, playerZone, true, true))
					{
						continue;
					}

					float healthBasedOnMedkit = zoneHealthService.GetCurrentHealth(playerZone);

					float healthBasedOnDuration = gameTimeService.ToDeltaMinute(anouncementDuration);

					float currentDegradationSign = zoneHealthService.GetCurrentHealthObservable(playerZone).Value;

					// Projects health forward by the current trend value times the announcement
					// converted to game minutes.
					float health = healthBasedOnMedkit + currentDegradationSign * healthBasedOnDuration;

					float healthCatastropheFactor = directorSettings.GetSicknessDurationMultiplicatorForSettlerHealthAndDifficulty(health, difficulty);

					int corpseCountTotal = zoneInventoryService.GetResourceAmount(playerZone, disposableData.resourceIDs.corpse);
					int livingPopulation = zoneInventoryService.GetResourceAmount(playerZone, disposableData.resourceIDs.adult) + zoneInventoryService.GetResourceAmount(playerZone, disposableData.resourceIDs.child);
					// Example: 3 corpses and 10 living give 0.3; with a threshold of 0.25 and a
					// multiplier of 1.5, a base of 600 and a health factor of 1.2 become 1080.
					float corpseRatio = corpseCountTotal / (float)livingPopulation;

					float tooManyCorpsesModifier = 1f;
					if (corpseRatio >= directorSettings.sicknessEventSettings.tooManyCorpsesThreshold)
					{
						tooManyCorpsesModifier = directorSettings.sicknessEventSettings.tooManyCorpsesMultiplier;
					}

					float actualEventDuration = eventActivated.baseDuration * healthCatastropheFactor * tooManyCorpsesModifier;
					// Too-short outbreaks are dropped instead of being stretched, and long ones
					// are capped at the configured maximum.
					if (actualEventDuration < minOfMinDuration)
					{
						continue;
					}

					actualEventDuration = UnityEngine.Mathf.Min(actualEventDuration, directorSettings.sicknessEventSettings.maxEventLengthInSeconds);

					potentialCatastrophes.Add(new EventTriggerParameters()
					{
						eventDurationBetweenFades = actualEventDuration - totalFadeDuration,
						totalFadeDuration = totalFadeDuration,
						announcementDuration = anouncementDuration,
						eventChain = eventChain,
						eventToSetDurationFor = eventActivated,
						sectorId = zoneService.GetZoneMetaData(playerZone).SectorId,
						zoneId = playerZone,
						timerIndex = ServiceData.CatastropheTimers.NonWeather
					});
				}
			}
		}

		/// <summary>
		/// Scales a copy of the interval range and rounds it, so the configured range is left
		/// unchanged: (300,600) with factor 0.5 becomes (150,300). The ref local makes the
		/// countdown change persist in the array.
		/// </summary>
		private bool CheckCatastropheTimer(float deltaTime, ServiceData.CatastropheTimers timer, ref Vector2Int timerRange, float frequencyFactor)
		{
			ref float timerVal = ref serviceData.catastropheTimers[(int)timer];
			Vector2Int frequencyAdjustedTimerRange = timerRange;
			frequencyAdjustedTimerRange.x = Mathf.RoundToInt(frequencyAdjustedTimerRange.x * frequencyFactor);
			frequencyAdjustedTimerRange.y = Mathf.RoundToInt(frequencyAdjustedTimerRange.y * frequencyFactor);
			return CheckEventTimer(deltaTime, ref timerVal, ref frequencyAdjustedTimerRange);
		}

		/// <summary>
		/// Returns true once each time the value reaches zero, and adds a random whole-number
		/// interval from x up to but not including y. Overshoot carries over: -0.3 plus 200 leaves
		/// 199.7. Only one interval is added per call, so a step longer than the interval fires
		/// again on the next call.
		/// </summary>
		private bool CheckEventTimer(float deltaTime, ref float timerValue, ref Vector2Int timerRange)
		{
			timerValue -= deltaTime;

			if (timerValue <= 0)
			{
				timerValue += UnityEngine.Random.Range(timerRange.x, timerRange.y);
				return true;
			}
			return false;
		}

		/// <summary>
		/// zoneOrSectorID: depending on if the target is a zone or a sector
		/// </summary>
		public void _DEBUG_Trigger<T>(int zoneOrSectorID)
		{
			// Throws if T is not one of the registered trigger types.
			DEBUG_triggers[typeof(T)].Trigger(serviceData, zoneOrSectorID);
		}

		#region Interface methods

		/// <summary>
		/// Stored as a byte in the service data and widened to int here.
		/// </summary>
		public int GetLastCatastropheZone()
		{
			return serviceData.lastCatastropheZone;
		}

		public int GetLastCatastropheSector()
		{
			return serviceData.lastCatastropheSector;
		}
		/// <summary>
		/// The factor is multiplied into the stored one, so calls stack: 0.5 then 2 gives back 1.
		/// </summary>
		public void ApplyGlobalRadiationFactor(float factor)
		{
			serviceData.globalRadiationFactor *= factor;
		}
		public float GetCurrentGlobalRadiationFactor()
		{
			return serviceData.globalRadiationFactor;
		}

		#endregion
	}
}

/*
 * Keeps per-zone bookkeeping of how many adults hold each profession, how many of them are free,
 * the per-profession limits, the amounts requested by buildings and the unmet priority demand, and
 * moves workers out of the unassigned pool (profession none) into professions. All state sits in
 * one shared data object whose arrays are indexed by zone; InitZoneProfessionData allocates the
 * arrays, and InitZoneProfessions must fill a zone's slot before any other call uses that zone.
 * Changes to limits, requests or the pool call DistributeWorker, which hands out workers through
 * _IncreaseProfessionCount. The sanity check rebuilds the real figures from WorkersComponent
 * entities and can overwrite the stored ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Components;
using Data;
using Framework.Services;
using Leopotam.EcsLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OdinSerializer;
using Service.Asset;
using Service.Data;
using Service.ECSFilter;
using Service.EntityManager;
using Service.Pathfinding;
using Service.Serializer;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Service.ZoneProfession{
	public partial class ZoneProfessionServiceImpl : IZoneProfessionService{
		[InjectService] private IDataService dataService;
		[InjectService] private IAssetService assetService;
		[InjectService] private Zone.IZoneService zoneService;
		[InjectService] private ZoneQuery.IZoneQueryService zoneQueryService;
		[InjectService] private ZoneInventory.IZoneInventoryService zoneInventoryService;
		[InjectService] private EntityManager.IEntityManagerService entityManagerService;
		[InjectService] private Building.IBuildingService buildingService;
		[InjectService] private ECSFilter.IECSFilterService ecsFilterService;
		/// <summary>
		/// Holds every per-zone array. It is replaced on a new session and on save load, and each
		/// other method reads it as data.x[zone], so that zone's slot must already be filled.
		/// </summary>
		private IZoneProfessionService.ZoneProfessionData data;
        
		/// <summary>
		/// Nothing to prepare before a session; the method only yields once.
		/// </summary>
		public async Task InitializeAsync(){
			await Task.Yield();
		}

		public void OnNewSession(){
			data = dataService.Get<IZoneProfessionService.ZoneProfessionData>(true);
		}

		/// <summary>
		/// FixFormat runs right after the load, so arrays that older save formats lack exist before
		/// any other method reads them.
		/// </summary>
		public async Task OnSaveGameLoaded(){
			data = dataService.Get<IZoneProfessionService.ZoneProfessionData>(false);

			FixFormat();
			
			await Task.Yield();
		}

		public void OnQuit(){
			
		}
		
		/// <summary>
		/// Replaces every per-zone dictionary and list with a fresh instance (counts, in use,
		/// settlers list, limits, available, requested, missing priority). It keeps an existing
		/// priority list and only creates one when the slot is null.
		/// </summary>
		public void InitZoneProfessions(int zone, int initWorkerCount){
			var zoneProfsToCount = new ObservableDictionary<int, int>();
			int professionsAmount;

			// Arrays grow only once, by doubling, so the zone index must stay below twice the
			// current length. All eight arrays must keep the same length, because each is indexed
			// by zone.
			if (zone >= data.zoneProfessionCount.Length){
				int newSize = data.zoneProfessionCount.Length * 2;
				
				Array.Resize(ref data.zonePriorityOrderedProfessionList, newSize);
				
				Array.Resize(ref data.zoneProfessionInUse, newSize); // professions in use currently  professionId ->amount
				Array.Resize(ref data.zoneProfessionCount, newSize); // current counts of professions in this zone   professionId -> amount
				Array.Resize(ref data.zoneProfessionCountsWithSettlers, newSize); // professions that have active settler in it. this is a list which professions currently have at least 1 active setter in it
				Array.Resize(ref data.zoneProfessionLimit, newSize); // storing the allowed max profession amount
				Array.Resize(ref data.zoneAvailableProfessionals, newSize); // stores all professions that are available for distributing to walking it requests
				Array.Resize(ref data.zoneRequestedProfessionAmount, newSize); // Over all requstes workerprofessions requested from walkings
				Array.Resize(ref data.zoneMissingRequestedPriorityAmount, newSize);
			}

			if (data.zonePriorityOrderedProfessionList[zone] == null){
				data.zonePriorityOrderedProfessionList[zone] = new LinkedList<int>();
			}
			data.zoneProfessionCount[zone] = zoneProfsToCount;
			data.zoneProfessionCountsWithSettlers[zone] = new ObservableList<int>();
			data.zoneProfessionInUse[zone] = new ObservableDictionary<int, int>();

			var zoneProfsType = new ObservableDictionary<int, int>();
			// Limits are seeded with a 0 entry for each profession id from 0 to the asset count
			// minus one. _IncreaseProfessionCount and DecreaseProfessionLimit read limits with the
			// indexer, which throws on a missing key.
			professionsAmount = assetService.GetProfessionsAmount();
			for (var i = 0; i < professionsAmount; i++){
				zoneProfsType.Value[i] = 0;
			}

			data.zoneProfessionLimit[zone] = zoneProfsType;

			var zoneAvailableProfs = new ObservableDictionary<int, int>();
			data.zoneAvailableProfessionals[zone] = zoneAvailableProfs;

			var zoneReqWorkerProfs = new ObservableDictionary<int, int>();
			data.zoneRequestedProfessionAmount[zone] = zoneReqWorkerProfs;
			data.zoneMissingRequestedPriorityAmount[zone] = new ObservableDictionary<int, int>();
			
			// Puts the starting adults into the none pool. That path also calls DistributeWorker.
			// For example, InitZoneProfessions(3, 10) gives a none count and none available of 10
			// before distribution runs.
			_IncreaseProfessionCount(zone, _ProfessionID.none, initWorkerCount, true);
		}

		/// <summary>
		/// A profession with no entry is left alone. A result of zero or less deletes the key
		/// instead of storing it. For example, 3 in use minus 5 removes the entry.
		/// </summary>
		public void _DecreaseProfessionInUse(int zone, int profession, int decreaseAmount){
			var profsInUse = data.zoneProfessionInUse[zone].Value;

			if (!profsInUse.TryGetValue(profession, out var currentValue)) return;
			
			var newValue = currentValue - decreaseAmount;
			if (newValue > 0){
				data.zoneProfessionInUse[zone][profession] = newValue;
			} else{
				profsInUse.Remove(profession);
			}
		}
		
		/// <summary>
		/// Adds to the in-use figure through the observable indexer. Unlike the decrease, it never
		/// removes an entry.
		/// </summary>
		public void _IncreaseProfessionInUse(int zone, int profession, int increaseAmount){
			var foundInUse = data.zoneProfessionInUse[zone];
				
			foundInUse[profession] += increaseAmount;
		}

		/// <summary>
		/// Reads in use with TryGetValue, so a profession with no in-use entry logs 0 rather than
		/// failing.
		/// </summary>
		public void _OutputZoneProfInfo(int zone, int profession){
			var prof = GetProfessionCount(zone, profession);
			GetProfessionsInUse(zone).Value.TryGetValue(profession, out var profInUse);
			var profLimit = GetProfessionLimit(zone, profession);
			var profRequested = GetRequestedProfessionAmount(zone, profession);
			var profAvailable = GetAvailableProfessionals(zone, profession);
			Debug.Log($"zone:{zone} prof:{Debugging.DEBUGONLY_Professions.GetStringFromId(profession)}[{profession}] profCount:{prof} proInUse:{profInUse} profReq:{profRequested} proAvail:{profAvailable} profLimit:{profLimit}");
		}
		/// <summary>
		/// A null array logs nothing.
		/// </summary>
		public void _OutputZoneProfInfos(int zone, params int[] professions){
			if (professions == null) return;
			foreach (var profession in professions){
				_OutputZoneProfInfo(zone, profession);
			}
		}
		/// <summary>
		/// Sums currentWorkerAmount and targetAmount per allowedProfession over every
		/// WorkersComponent in the zone world. It also totals all placed workers and collects the
		/// professions that have at least one worker.
		/// </summary>
		private void _SanityCheckZoneProfession(int zoneId, bool fix = true){//@think
			EZEcsWorld ezEcsWorld = entityManagerService.GetZoneWorld(zoneId);
			ModSettings modSettings = assetService.GetSettings();
			int sim_workerAmount = zoneInventoryService.GetResourceAmount(zoneId, modSettings.resources.resourceID.adult.resourceID);
			int sim_workerCountReal =  0;
			Dictionary<int, SanityCheckData> realProfCounts = new Dictionary<int, SanityCheckData>();
			HashSet<int> profInUseSetReal = new HashSet<int>();
			foreach (var (entity, _) in ezEcsWorld.Filter<WorkersComponent>().End()){
				var currentWorkersComponent = ezEcsWorld.GetWorkersComponent(entity);
				if (!realProfCounts.TryGetValue(currentWorkersComponent.allowedProfession, out var realSanityCheckData)){
					// SanityCheckData is a class, so the += below updates the instance stored in
					// the dictionary without writing it back.
					realSanityCheckData = new SanityCheckData();
					realProfCounts[currentWorkersComponent.allowedProfession] = realSanityCheckData;
				}

				realSanityCheckData.professionCount += currentWorkersComponent.currentWorkerAmount;
				realSanityCheckData.professionTargets += currentWorkersComponent.targetAmount;
				sim_workerCountReal += currentWorkersComponent.currentWorkerAmount;

				if (currentWorkersComponent.currentWorkerAmount > 0){
					profInUseSetReal.Add(currentWorkersComponent.allowedProfession);
				}
			}

			ObservableDictionary<int, int> profsInUse = GetProfessionsInUse(zoneId);
			ObservableList<int> profsWithSettlers = GetProfessionCountsWithSettlers(zoneId);
			
			// Unassigned settlers are the adult resource minus the workers placed in buildings.
			// For example, 20 adults with 12 placed should give 8 in both the none count and none
			// available.
			int settlerAmount_real = sim_workerAmount - sim_workerCountReal/*this are the settlers in this zone*/;
			int settlerCount_system = GetProfessionCount(zoneId, _ProfessionID.none);
			int settlerAvailable_system = GetAvailableProfessionals(zoneId, _ProfessionID.none);
			// Both the none count and none available must equal the real figure. With fix on, both
			// are overwritten with it.
			if (settlerAmount_real != settlerCount_system || settlerAmount_real != settlerAvailable_system){
				Debug.LogWarning($"Worker Amount-Mismatch[zone:{zoneId} system:{settlerCount_system}]: Real: {settlerAmount_real} ");
				if (fix){
					GetProfessionCounts(zoneId).Value[_ProfessionID.none] = settlerAmount_real;
					GetAllAvailableProfessionals(zoneId).Value[_ProfessionID.none] = settlerAmount_real;
				}
			}
			
			//           Profession   Amount   Targets
			foreach (var (workerProfID, sanityCheckData) in realProfCounts){//@note Both thing happens in this loop: professionCount && Targets
				int professionAmount_system = GetProfessionCount(zoneId, workerProfID);
				
				// check if we have the correct amount of professions in the system
				if (sanityCheckData.professionCount != professionAmount_system){
					Debug.LogWarning($"ProfessionCount-Mismatch[zone:{zoneId} profession:{Debugging.DEBUGONLY_Professions.GetStringFromId(workerProfID)}]: System: {professionAmount_system} Real: {sanityCheckData.professionCount} ");
					if (fix){
						GetProfessionCounts(zoneId).Value[workerProfID] = sanityCheckData.professionCount;
					}
				}
				
				// check targets
				int professionTarget_system = GetRequestedProfessionAmount(zoneId, workerProfID);
				// A target mismatch is only logged, never corrected.
				if (sanityCheckData.professionTargets != professionTarget_system){
					Debug.LogWarning($"ProfessionTarget-Mismatch[zone:{zoneId} profession:{Debugging.DEBUGONLY_Professions.GetStringFromId(workerProfID)}]: System: {professionTarget_system} Real: {sanityCheckData.professionTargets}");
				}

				// In use is checked twice: once as "has workers or not" against the real set, and
				// once as an exact count against the summed currentWorkerAmount. Only the count
				// check writes a correction.
				int profInUse_system = profsInUse[workerProfID];
				bool profInSetInUse_system = profInUse_system > 0;
				if (profInUseSetReal.Contains(workerProfID) != profInSetInUse_system){
					Debug.LogWarning($"ProfessionInUse-Mismatch[zone:{zoneId} profession:{Debugging.DEBUGONLY_Professions.GetStringFromId(workerProfID)}]: System: {profInSetInUse_system} Real: {!profInSetInUse_system}");
				}
				if (profInUse_system != sanityCheckData.professionCount){
					Debug.LogWarning($"ProfessionInUse-Mismatch[zone:{zoneId} profession:{Debugging.DEBUGONLY_Professions.GetStringFromId(workerProfID)}]: System: {profInUse_system} Real: {sanityCheckData.professionCount}");
					if (fix){
						profsInUse[workerProfID] = sanityCheckData.professionCount;
					}
				}

				// The settlers list should contain exactly the professions that have a worker.
				// With fix on, the profession is added when the real count is positive and removed
				// when it is zero.
				bool isADProfAvailable = profsWithSettlers.Value.Contains(workerProfID);
				if (profInUseSetReal.Contains(workerProfID) != isADProfAvailable){
					Debug.LogWarning($"ProfessionInUse-Mismatch[zone:{zoneId} profession:{Debugging.DEBUGONLY_Professions.GetStringFromId(workerProfID)}]: System: {isADProfAvailable} Real: {!isADProfAvailable}");
					if (fix){
						if (sanityCheckData.professionCount > 0 && isADProfAvailable == false){
							profsWithSettlers.Value.Add(workerProfID);
						} else if (sanityCheckData.professionCount == 0 && isADProfAvailable){
							profsWithSettlers.Value.Remove(workerProfID);
						}
					}
				}
				
				// With fix on, this runs once per checked profession. It marks the counts dirty
				// and then hands the none pool out again with makeAvailable true.
				if (fix){
					RequestWorkerDistributionUpdate(zoneId, 0);
					DistributeWorker(zoneId, true);
				}
			}
		}
		/// <summary>
		/// zoneId -1 checks every slot up to the length of the available array. Here fix defaults
		/// to false, so a plain call only logs.
		/// </summary>
		public void _SanityCheck(int zoneId = -1, bool fix = false){
			int zoneCount = data.zoneAvailableProfessionals.Length;
			if (zoneId == -1){
				for (zoneId = 0; zoneId < zoneCount; zoneId++){
					_SanityCheckZoneProfession(zoneId, fix);
				}
			} else{
				_SanityCheckZoneProfession(zoneId, fix);
			}
		}

		
		/// <summary>
		/// Sums target minus current workers over this profession's buildings that have
		/// distribution priority, and stores the sum in the missing-priority map. For example,
		/// targets 4 and 2 with 1 and 2 workers give 3. Only a zero total removes the key; any
		/// other total is stored, including a negative one.
		/// </summary>
		public int _UpdateRequestedPriorityProfs(int zone, int profession){
			var missingAmount = 0;
			List<int> reqBuildings = zoneQueryService.GetBuildingsForProfession(zone, profession).Value;
			EZEcsWorld world = entityManagerService.GetZoneWorld(zone);
			ObservableDictionary<int, int> missingReqs = data.zoneMissingRequestedPriorityAmount[zone];
			
			for (int j = 0, reqBuildingCount = reqBuildings.Count; j < reqBuildingCount; j++){
				var entity = reqBuildings[j];
				if (buildingService.HasBuildingWorkerDistributionPriority(entity, world)){
					WorkersComponent wc = world.GetWorkersComponent(entity);
					missingAmount += wc.targetAmount - wc.currentWorkerAmount;
				}
			}
			if (missingAmount == 0){
				missingReqs.Value.Remove(profession);
			} else{
				missingReqs[profession] = missingAmount;
			}
			
			return missingAmount;
		}
		
		/// <summary>
		/// Ensures count and available entries exist before any arithmetic. Calling with none feeds
		/// the pool and then redistributes. Calling with a real profession moves adults from the
		/// pool into it without going past the limit. The DistributeWorker call in the none branch
		/// leads only to calls with real professions, so it does not recurse further.
		/// </summary>
		public bool _IncreaseProfessionCount(int zone, int profession, int amount, bool makeAvailable = true){
			ObservableData<Dictionary<int, int>> zoneProfsData = data.zoneProfessionCount[zone];
			Dictionary<int, int> zoneProfs = zoneProfsData.Value;
			var zoneAvailableProfsData = data.zoneAvailableProfessionals[zone];

			if (zoneProfs.ContainsKey(profession) == false){
				zoneProfs[profession] = 0;
			}

			if (zoneAvailableProfsData.Value.ContainsKey(profession) == false){
				zoneAvailableProfsData.Value[profession] = 0;
			}

			if (profession == _ProfessionID.none){
				zoneProfs[_ProfessionID.none] += amount;
				zoneAvailableProfsData.Value[profession] += amount;
				zoneProfsData.MarkDirty(); 
				zoneAvailableProfsData.MarkDirty();
				DistributeWorker(zone, makeAvailable);
				return true;
			}
            
            
			Dictionary<int, int> zoneLimits = data.zoneProfessionLimit[zone].Value;
            
			var currentProfessionAmount = zoneProfs[profession];
			var maxLimitForProfession = zoneLimits[profession];
            
			// The pool check uses the full requested amount, so the call returns false when fewer
			// unassigned adults exist than asked for, even if the limit would allow fewer.
			if (!zoneProfs.TryGetValue(_ProfessionID.none, out var none_ProfAmount) || none_ProfAmount < amount){
				// is ads available
				return false;
			} else if (currentProfessionAmount >= maxLimitForProfession){
				// is limit reached
				return false;
			} else{
				// Clamps to the room left under the limit. For example, current 3, limit 5 and
				// amount 4 give 2, and the pool drops by 2. The method still returns true after
				// clamping.
				int amountPossible = currentProfessionAmount + amount >= maxLimitForProfession ? maxLimitForProfession - currentProfessionAmount : amount;
                
				// The profession joins the settlers list only on its first move from zero to a
				// positive count.
				if (currentProfessionAmount == 0 && 
				    amountPossible > 0 && 
				    data.zoneProfessionCountsWithSettlers[zone].Value.Contains(profession) == false){
					data.zoneProfessionCountsWithSettlers[zone].Value.Add(profession);
				}
				zoneProfs[profession] += amountPossible;
				zoneProfs[_ProfessionID.none] -= amountPossible;
                
				// With makeAvailable false, the profession count grows but its available figure
				// does not, while none available still drops.
				if (makeAvailable) zoneAvailableProfsData.Value[profession] += amountPossible;
				zoneAvailableProfsData.Value[_ProfessionID.none] -= amountPossible;
				zoneProfsData.MarkDirty();
				zoneAvailableProfsData.MarkDirty();
                
				return true;
			}
		}

		/// <summary>
		/// If the profession has no count entry, it logs the in-use value and a stack trace and
		/// returns false without changing anything. Otherwise the count is clamped at 0.
		/// </summary>
		public bool _DecreaseProfessionCount(int zone, int profession, int amount, bool increaseWorkerAmount = false, bool decreaseAvailable = true){
			ObservableData<Dictionary<int, int>> zoneProfsData = data.zoneProfessionCount[zone];
			Dictionary<int, int> zoneProfs = zoneProfsData.Value;
			var zoneAvailableProfsData = data.zoneAvailableProfessionals[zone];

			if (zoneProfs.TryGetValue(profession, out var currentAmount)){
				int newAmount = Mathf.Max(0, currentAmount - amount);
				zoneProfs[profession] = newAmount;
			} else{
				ObservableDictionary<int, int> zoneProfsInUse = GetProfessionsInUse(zone);
				int profInUseVal = zoneProfsInUse[profession];
				var trace = new StackTrace(true);
				Debug.LogWarning($"Tried to decrease profession[{Debugging.DEBUGONLY_Professions.GetStringFromId(profession)}] by amount! But there were no professions for this in the system at all! [profsInUse for this profession:{profInUseVal}]\nStackTrace:\n{trace}");
				return false;
			}

			// With decreaseAvailable false, available is kept at least as high as the new count.
			// For example, count 7 minus 2 leaves 5; available 2 becomes max(0, 5) = 5.
			if (zoneAvailableProfsData.Value.ContainsKey(profession)){
				if (decreaseAvailable){
					zoneAvailableProfsData.Value[profession] = Mathf.Max(zoneAvailableProfsData.Value[profession] - amount, 0);
				} else{
					zoneAvailableProfsData.Value[profession] = Mathf.Max(zoneAvailableProfsData.Value[profession] - amount, zoneProfs[profession]);
				}
			} else{
				zoneAvailableProfsData.Value[profession] = 0;
			}
            
			// when we replace a profession to the none, then the amount of the worker should not change as they are just allocated as a different profession
			if (profession != _ProfessionID.none){
				// With increaseWorkerAmount set, the workers go back to the none pool and the
				// whole zone is redistributed. Without it, the none pool refills this same
				// profession up to its request.
				if (increaseWorkerAmount){
					if (!zoneProfs.ContainsKey(_ProfessionID.none)) zoneProfs[_ProfessionID.none] = 0;
					zoneProfs[_ProfessionID.none] += amount;
					zoneAvailableProfsData.Value[_ProfessionID.none] += amount;

					DistributeWorker(zone, true);
				} else{ // Desired result, when decreasing a profession you want to try to make those workers again available to that profession somewhere else
					DistributeWorker(zone, profession);
				}

				// This check runs after the redistribution above, so a profession refilled from
				// the pool is not removed. Only a count still at zero drops the profession from
				// counts, available and the settlers list.
				if (zoneProfs[profession] == 0){ // remove value if 0 //@note _DecreaseProfessionCount can leads to profession being 0
					zoneProfs.Remove(profession);
					zoneAvailableProfsData.Value.Remove(profession);
					data.zoneProfessionCountsWithSettlers[zone].Value.Remove(profession);
				}
			} else if (zoneProfs[profession] == 0){
				zoneProfs.Remove(profession);
			}

			zoneProfsData.MarkDirty(); 
			zoneAvailableProfsData.MarkDirty();
			
			return true;
		}

		public int GetProfessionCount(int zone, int profession){
			// Returns 0 for a missing profession, so callers need no existence check.
			return data.zoneProfessionCount[zone].Value.TryGetValue(profession, out var amount) ? amount : 0;
		}
		
		public ObservableList<int> GetProfessionCountsWithSettlers(int zone){
			return data.zoneProfessionCountsWithSettlers[zone];
		}

		/// <summary>
		/// Returns the stored object. Edits through its Value change the shared counts directly and
		/// bypass the limit and pool checks.
		/// </summary>
		public ObservableData<Dictionary<int, int>> GetProfessionCounts(int zone){
			return data.zoneProfessionCount[zone];
		}



		/// <summary>
		/// Creates the limit entry when it is missing. Raising a limit does not assign anyone by
		/// itself; DistributeWorker(zone, profession) fills only up to the requested amount, and
		/// only for real professions.
		/// </summary>
		public void IncreaseProfessionLimit(int zone, int profession, int amount){
			ObservableDictionary<int, int> zonePofLimitsData = data.zoneProfessionLimit[zone];
			Dictionary<int, int> zonePofLimits = zonePofLimitsData.Value;
			if (zonePofLimits.ContainsKey(profession)){
				zonePofLimits[profession] += amount;
			} else{
				zonePofLimits[profession] = amount;
			}
			zonePofLimitsData.MarkDirty();
		
			// it could be that there are professionals available of this type, then it needs to begin the search for it
			if (profession != _ProfessionID.none) DistributeWorker(zone, profession);
		}

		/// <summary>
		/// Reads the limit with the indexer, so the profession needs a limit entry. A new limit
		/// below the current count returns the surplus to the none pool. For example, limit 6
		/// lowered by 2 with 6 workers moves 2 back. A second, zone-wide distribution with
		/// makeAvailable false follows.
		/// </summary>
		public void DecreaseProfessionLimit(int zone, int profession, int amount){
			ObservableDictionary<int, int> zonePofLimitsData = data.zoneProfessionLimit[zone];
			Dictionary<int, int> zonePofLimits = zonePofLimitsData.Value;
			var newAmount = Mathf.Max(zonePofLimits[profession] - amount, 0);
			zonePofLimits[profession] = newAmount;
			zonePofLimitsData.MarkDirty();
		
			var currentProfessionAmount = GetProfessionCount(zone, profession);
			if (currentProfessionAmount > newAmount){
				var profDiff = currentProfessionAmount - newAmount;
				_DecreaseProfessionCount(zone, profession, profDiff, true);
				DistributeWorker(zone);
			}
		}
	
		public int GetProfessionLimit(int zone, int profession){
			// A missing entry leaves amount at its default of 0.
			data.zoneProfessionLimit[zone].Value.TryGetValue(profession, out var amount);
			return amount;
		}
		
		public ObservableData<Dictionary<int, int>> GetProfessionLimits(int zone){
			return data.zoneProfessionLimit[zone];
		}

		/// <summary>
		/// Reads a missing entry as 0 and stores the difference as is. The method returns true in
		/// every case.
		/// </summary>
		public bool AssignProfessionals(int zone, int profession, int amount){
			ObservableDictionary<int, int> zoneAvailableProfsData = data.zoneAvailableProfessionals[zone];
			zoneAvailableProfsData.Value.TryGetValue(profession, out var currentAmount);
			zoneAvailableProfsData.Value[profession] = currentAmount - amount;
			zoneAvailableProfsData.MarkDirty();
		
			return true;
		}

		public bool UnassignProfessionals(int zone, int profession, int amount){
			ObservableDictionary<int, int> zoneAvailableProfsData = data.zoneAvailableProfessionals[zone];
			// Reads the count with the indexer, so a profession with no count entry throws before
			// available is touched.
			_ = data.zoneProfessionCount[zone].Value[profession];
			zoneAvailableProfsData.Value.TryGetValue(profession, out var currentAmount);
			zoneAvailableProfsData.Value[profession] = currentAmount + amount;
			zoneAvailableProfsData.MarkDirty();
		
			return true;
		}

		public ObservableData<Dictionary<int, int>> GetAllAvailableProfessionals(int zone){
			return data.zoneAvailableProfessionals[zone];
		}

		public int GetAvailableProfessionals(int zone, int profession){
			var zoneAvailableProfsData = data.zoneAvailableProfessionals[zone];
			// Tolerates a null zone slot and a missing profession, and returns 0 for either.
			return zoneAvailableProfsData != null && zoneAvailableProfsData.Value.ContainsKey(profession) ? zoneAvailableProfsData.Value[profession] : 0;
		}
		#region Profession Requesting

		/// <summary>
		/// Requests for none are ignored. After the increase, the pool fills this profession. For
		/// example, request 3 with count 1 and pool 5 moves min(2, 5) = 2.
		/// </summary>
		public void IncreaseRequestedProfessionAmount(int zone, int profession, int amount){//@think used by builidngs removes by _DecreaseRequested
			if (profession == _ProfessionID.none) return;

			Dictionary<int, int> zoneRequestProfessions = data.zoneRequestedProfessionAmount[zone].Value;
			if (zoneRequestProfessions.ContainsKey(profession) == false) zoneRequestProfessions[profession] = 0;
			zoneRequestProfessions[profession] += amount;
			data.zoneRequestedProfessionAmount[zone].MarkDirty();
			
			DistributeWorker(zone, profession); // @RaceConditon
		}
		
		/// <summary>
		/// Sums targetAmount over all of this profession's buildings, with no priority filter,
		/// unlike _UpdateRequestedPriorityProfs.
		/// </summary>
		private int CalcRequestedProfessionAmount(int zone, int profession){
			var amount = 0;
			var reqBuildings = zoneQueryService.GetBuildingsForProfession(zone, profession).Value;
			for (int j = 0, reqBuildingCount = reqBuildings.Count; j < reqBuildingCount; j++){
				var entity = reqBuildings[j];
				var wc = entityManagerService.GetZoneWorld(zone).GetWorkersComponent(entity);
				amount += wc.targetAmount;
			}
			return amount;
		}
	
		public void _DecreaseRequestedProfessionAmount(int zone, int profession, int amount){
			ObservableDictionary<int, int> zoneRequestProfessions = data.zoneRequestedProfessionAmount[zone];

			// A decrease larger than the stored request does nothing; there is no partial
			// decrease. Requests for none are ignored too.
			if (profession == _ProfessionID.none || zoneRequestProfessions[profession] < amount) return;
			zoneRequestProfessions[profession] -= amount;
			data.zoneRequestedProfessionAmount[zone].MarkDirty();
			
			// if there is still a workforce of those professions in the wrong zone try to redistribute it
			if (GetProfessionCount(zone, profession) > zoneRequestProfessions[profession]){
				DistributeWorker(zone); // @RaceConditon
			}
		}

		/// <summary>
		/// Turns an absolute value into a delta. For example, current 5 and target 2 decrease by 3;
		/// target 8 increases by 3.
		/// </summary>
		public void SetRequestedProfessionAmount(int zone, int profession, int amount){
			var currentAmount = GetRequestedProfessionAmount(zone, profession);
			if (currentAmount == amount) return; // no change in amount return
			if (amount < currentAmount){
				_DecreaseRequestedProfessionAmount(zone, profession, currentAmount - amount);
			} else{
				IncreaseRequestedProfessionAmount(zone, profession, amount - currentAmount);
			}
		}
	
		public int GetRequestedProfessionAmount(int zone, int profession){
			// Returns 0 when the profession has no request entry.
			return !data.zoneRequestedProfessionAmount[zone].ContainsKey(profession) ? 0 : data.zoneRequestedProfessionAmount[zone][profession];
		}
	
		public ObservableData<Dictionary<int, int>> GetRequestedProfessionAmounts(int zone){
			return data.zoneRequestedProfessionAmount[zone];
		}

		#endregion

		/// <summary>
		/// Only marks the counts dirty; no distribution runs here.
		/// </summary>
		public void RequestWorkerDistributionUpdate(int zone, int professionChanged){
			GetProfessionCounts(zone).MarkDirty();
		}
	
		public ObservableDictionary<int, int> GetProfessionsInUse(int zone){
			return data.zoneProfessionInUse[zone];
		}

		/// <summary>
		/// Each array is allocated at the zone count only when it is null, so arrays already in
		/// loaded data are kept. Counts and the settlers list share one null check. The per-zone
		/// slots stay null until InitZoneProfessions fills them, except the priority lists, which
		/// are created here.
		/// </summary>
		public void InitZoneProfessionData(){
			int zoneCount = zoneService.GetZoneCount();
            
			if (data.zoneProfessionCount == null){
				data.zoneProfessionCount = new ObservableDictionary<int, int>[zoneCount];
				data.zoneProfessionCountsWithSettlers = new ObservableList<int>[zoneCount];
			}

			if (data.zoneProfessionInUse == null){
				data.zoneProfessionInUse = new ObservableDictionary<int, int>[zoneCount];
			}
			if (data.zoneProfessionLimit == null){
				data.zoneProfessionLimit = new ObservableDictionary<int, int>[zoneCount];
			}
			if (data.zoneAvailableProfessionals == null){
				data.zoneAvailableProfessionals = new ObservableDictionary<int, int>[zoneCount];
			}
			if (data.zoneRequestedProfessionAmount == null){
				data.zoneRequestedProfessionAmount = new ObservableDictionary<int, int>[zoneCount];
			}
			if (data.zoneMissingRequestedPriorityAmount == null){
				data.zoneMissingRequestedPriorityAmount = new ObservableDictionary<int, int>[zoneCount];
			}
			if (data.zonePriorityOrderedProfessionList == null){
				data.zonePriorityOrderedProfessionList = new LinkedList<int>[zoneCount];
				for (int i = 0; i < zoneCount; i++){
					data.zonePriorityOrderedProfessionList[i] = new LinkedList<int>();
				}
			}
		}

		public void _AddProfToFrontOfPriorityProfessionList(int zone, int profession){
			// There is no duplicate check, so a profession added twice gets two nodes and two
			// visits per round in DistributeWorker.
			data.zonePriorityOrderedProfessionList[zone].AddFirst(profession);
		}

		public LinkedList<int> GetPriorityProfessionList(int zone){
			return data.zonePriorityOrderedProfessionList[zone];
		}

		/// <summary>
		/// Scratch lists reused by DistributeWorker calls instead of allocating new ones. Each is
		/// cleared before it is filled.
		/// </summary>
		private List<WorkforceAmount> professionsMissingWorkforce = new List<WorkforceAmount>();
		private List<WorkforceAmount> workforceTargets = new List<WorkforceAmount>();
		
		/// <summary>
		/// Hands out the none pool in three stages. First, a round-robin over the priority list,
		/// one worker per visit to a profession with missing priority demand. Second, one worker to
		/// each building returned as having no workers. Third, the rest goes to professions below
		/// their request, least-staffed first. The local counter tracks the pool between stages.
		/// </summary>
		private void DistributeWorker(int zone, bool makeAvailable = false){
			int totalAvailableAdultAmount = GetProfessionCount(zone, _ProfessionID.none);
			if (totalAvailableAdultAmount <= 0){
				return;
			}
			ObservableDictionary<int, int> reqProfs = data.zoneRequestedProfessionAmount[zone];
			LinkedList<int> priorityOrderedProfessionList = data.zonePriorityOrderedProfessionList[zone];
			ObservableDictionary<int, int> missingReqs = data.zoneMissingRequestedPriorityAmount[zone];
			
			professionsMissingWorkforce.Clear();

			var node = priorityOrderedProfessionList.First;
			// The loop stops when the pool is empty, when no priority request is missing workers,
			// when the list is empty, or when a full round of the list hands out no worker.
			int nodesWithoutWorker = 0;
			while (totalAvailableAdultAmount > 0 && missingReqs.Value.Count > 0){
				if (node == null || nodesWithoutWorker >= priorityOrderedProfessionList.Count) break;
				int prof =  node.Value;
				// Each visit moves the node to the end, so the list stays reordered after the
				// call. For example, with [A, B], missing A=2, B=1 and pool 5, the visits are A,
				// B, A; then the map is empty and 2 adults remain.
				int missingCount = missingReqs[prof];
				nodesWithoutWorker++;
				if (missingCount > 0){
					nodesWithoutWorker = 0;
					int updatedMissingCount = missingCount - 1;
					missingReqs[prof] = updatedMissingCount;
					if (updatedMissingCount == 0){
						missingReqs.Value.Remove(prof);
					}
					_IncreaseProfessionCount(zone, prof, 1, makeAvailable);
					totalAvailableAdultAmount -= 1;
				}
				priorityOrderedProfessionList.Remove(node);
				priorityOrderedProfessionList.AddLast(node);
				node = priorityOrderedProfessionList.First;
			}
			
			if (totalAvailableAdultAmount > 0){
				// One worker is added per building returned here.
				foreach (var (_, workerComponent) in ecsFilterService.GetBuildingsWithoutWorkers(zone)){
					var wc = workerComponent.GetWorkersComponent();
					_IncreaseProfessionCount(zone, wc.allowedProfession, 1, makeAvailable);
					totalAvailableAdultAmount--;	
				}
			}
			
			//@performance This part of overallocating worker is a real perf killer...
			if (totalAvailableAdultAmount > 0){
				// Collects each requested profession still below its request, along with the
				// shortfall and its current count.
				foreach (var (prof, amount) in reqProfs.Value){
					int currentProfAmount = GetProfessionCount(zone, prof);
					if (currentProfAmount >= amount) continue;
					var ez_world = entityManagerService.GetZoneWorld(zone);
					int profAmountDiff = amount - currentProfAmount;
					professionsMissingWorkforce.Add(new WorkforceAmount(prof, profAmountDiff, currentProfAmount));
				}
			}
			
			// Distribute work
			// filter out entries with 0 diff/mismatch
			//@performance
			workforceTargets.Clear();
			if (totalAvailableAdultAmount > 0){
				// Ascending order by current count puts the least-staffed professions first.
				professionsMissingWorkforce.Sort(WorkforceAmountComparer); //@performance We can optimize the sort as most entries are sorted already
				for (int i = 0, missingWorkforceCount = professionsMissingWorkforce.Count; i < missingWorkforceCount && totalAvailableAdultAmount > 0; i++){
					WorkforceAmount data = professionsMissingWorkforce[i];
					int amountNeeded;

					//@note This divides the available max amount to all professions that we currently have, to equalize
					//		as otherwise the first profession would get all the workforce
					int maxPossibleTakenAmount = (int) Mathf.Ceil((float) totalAvailableAdultAmount / (float) (professionsMissingWorkforce.Count - i));
					amountNeeded =  Mathf.Min(data.amountNeeded, maxPossibleTakenAmount);
					workforceTargets.Add(new WorkforceAmount(data.profession, amountNeeded, 0));
					totalAvailableAdultAmount -= amountNeeded;
				}
			}

			// Targets are applied only after all shares are computed, because the caps use the
			// local counter rather than the live none count.
			for (int i = 0, workforceTargetsCount = workforceTargets.Count; i < workforceTargetsCount;i++){
				WorkforceAmount workforceAmount = workforceTargets[i];
				_IncreaseProfessionCount(zone, workforceAmount.profession, workforceAmount.amountNeeded, makeAvailable);
			}
		}
		/// <summary>
		/// Fills one profession up to its request, using the default makeAvailable true. For
		/// example, request 4, current 1 and pool 2 give 2. The limit is still enforced inside
		/// _IncreaseProfessionCount.
		/// </summary>
		private void DistributeWorker(int zone, int profession){
			int totalAvailableAdultAmount = GetProfessionCount(zone, _ProfessionID.none);
			if (totalAvailableAdultAmount <= 0){
				return;
			}
			data.zoneRequestedProfessionAmount[zone].Value.TryGetValue(profession, out var profRequestAmount);
			int currentProfAmount = GetProfessionCount(zone, profession);
			if (currentProfAmount >= profRequestAmount){
				return;
			}
			
			int amount = Mathf.Min(profRequestAmount - currentProfAmount, totalAvailableAdultAmount);
			_IncreaseProfessionCount(zone, profession, amount);
		}

		private int WorkforceAmountComparer(WorkforceAmount x, WorkforceAmount y){
			// Ascending by current count, so a negative result puts x first.
			return x.currentAmount - y.currentAmount;
		}

		public void OnExitSession(){
		}

		/// <summary>
		/// Saves below format 31 get one empty missing-priority map per zone. Saves below 32 get a
		/// fresh, empty priority list per zone. Both are sized by the counts array so that every
		/// array matches in length.
		/// </summary>
		private void FixFormat(){
			if (FileFormat.LOADED_FILEFORMAT < 31){
				int zoneCount = data.zoneProfessionCount.Length;
				Array.Resize(ref data.zoneMissingRequestedPriorityAmount, zoneCount);
				for (int i = 0; i < zoneCount; i++){
					data.zoneMissingRequestedPriorityAmount[i] = new ObservableDictionary<int, int>();
				}
			}
			
			if (FileFormat.LOADED_FILEFORMAT < 32){
				int zoneCount = data.zoneProfessionCount.Length;
				data.zonePriorityOrderedProfessionList = new LinkedList<int>[zoneCount];
				for (int i = 0; i < zoneCount; i++){
					data.zonePriorityOrderedProfessionList[i] = new LinkedList<int>();
				}
			}
		}
		
		/// <summary>
		/// Per-profession totals built while scanning WorkersComponent entities in the sanity
		/// check.
		/// </summary>
		public class SanityCheckData{
			public int professionCount;
			public int professionTargets;
		}
	}
}

using Data;
using Framework.Services;
using Generator;
using Service.Data;
using Service.Zone;
using System;
using System.Collections.Generic;

namespace Service.ZoneProfession
{
	/// <summary>
	/// Pairs a profession with the number of workers it needs and the number it has now.
	/// </summary>
	public struct WorkforceAmount
	{
		public int profession;
		public int amountNeeded;
		public int currentAmount;

		/// <summary>
		/// The amount argument is stored as amountNeeded.
		/// </summary>
		public WorkforceAmount(int profession, int amount, int currentAmount)
		{
			this.profession = profession;
			this.amountNeeded = amount;
			this.currentAmount = currentAmount;
		}
	}


	[EZService]
	public interface IZoneProfessionService : IService
	{
		/// <summary>
		/// Every field holds one entry per zone, indexed by zone id; the dictionaries map
		/// profession id to a count.
		/// </summary>
		[EZServiceData]
		public class ZoneProfessionData {
			/// <summary>
			/// Professions that are simulated in the zone.
			/// </summary>
			public ObservableDictionary<int, int>[] zoneProfessionCount;
			/// <summary>
			/// A list, not a dictionary, so its elements are addressed by position rather than by
			/// profession id.
			/// </summary>
			public ObservableList<int>[] zoneProfessionCountsWithSettlers;

			/// <summary>
			/// Amount of professions, that are assigned to this zone, that are being used at the moment.
			/// (e.g. All workers might be available, a lot of tools etc.. nothing to produce = no professionals in use)
			/// </summary>
			public ObservableDictionary<int, int>[] zoneProfessionInUse;

			/// <summary>
			/// How many professionals of this profession are allowed in the zone.
			/// </summary>
			public ObservableDictionary<int, int>[] zoneProfessionLimit;

			/// <summary>
			/// Professionals that can be assigned to buildings (profession in use -> no need for more workers.)
			/// </summary>
			public ObservableDictionary<int, int>[] zoneAvailableProfessionals;

			/// <summary>
			/// List of all requests for professionals to be assigned to buildings.
			/// This is only used for the colonists service to update production buildings.
			/// A priority change is not represented in this set.
			/// </summary>
			public ObservableDictionary<int, int>[] zoneRequestedProfessionAmount;

			/// <summary>
			/// List of all missing professionals for the priority stuff
			/// </summary>
			public ObservableDictionary<int, int>[] zoneMissingRequestedPriorityAmount;

			/// <summary>
			/// In priority order
			/// </summary>
			public LinkedList<int>[] zonePriorityOrderedProfessionList;
		}

		/// <summary>
		/// Sets up the per-zone arrays and must run before any per-zone call below.
		/// </summary>
		void InitZoneProfessionData();

		/// <summary>
		/// initWorkerCount is the number of workers the zone starts with.
		/// </summary>
		void InitZoneProfessions(int zone, int initWorkerCount);

        /// <summary>
        /// Updates the requested priority professions, returns the amount of professions additionally filled (could be up to
        /// colonist count if priority filled)
        /// </summary>
        int _UpdateRequestedPriorityProfs(int zone, int profession);

		/// <summary>
		/// Increases the overall amount of colonists assigned to a profession.
		/// This can be done directly by events sent from the economy generation (DataService) or by the Family Service.
		/// If the resulting profession amount is above the maximum amount, it is capped to the limit.
		/// Returns `true` if it exceeded the limit.
		///
		/// Amount: [0..+n]
		/// </summary>
		bool _IncreaseProfessionCount(int zone, int profession, int amount, bool makeAvailable = true);



		/// <summary>
		/// Decreases the overall amount of colonists assigned to a profession.
		/// This can be done directly by events sent from the economy generation or by the Family Service.
		///
		/// Amount: [0..Amount<sub>Max</sub>]
		/// </summary>
		bool _DecreaseProfessionCount(int zone, int profession, int amount, bool increaseWorkerAmount = false, bool decreaseAvailable = true);

		/// <summary>
		/// Returns the total amount of colonists dedicated to the specified profession.
		/// </summary>
		/// <param name="zone"></param>
		/// <param name="profession"></param>
		/// <returns></returns>
		int GetProfessionCount(int zone, int profession);

		/// <summary>
		/// Returns a list of all profession counts in this zone
		/// </summary>
		ObservableData<System.Collections.Generic.Dictionary<int, int>> GetProfessionCounts(int zone);





		/// <summary>
		/// Raising or lowering the limit is separate from the current count; an existing count
		/// above the new limit is not covered by the cap described for _IncreaseProfessionCount.
		/// </summary>
		void IncreaseProfessionLimit(int zone, int profession, int amount);

		void DecreaseProfessionLimit(int zone, int profession, int amount);

		/// <summary>
		/// Returns the limit of colonists that can be assigned to the given profession.
		///
		/// The maximum limit if handled by the level system as a theoretical maximum.
		/// The actual amount of colonists assigned will be lower since not all levels can be unlocked without effort.
		/// </summary>
		int GetProfessionLimit(int zone, int profession);

		/// <summary>
		/// Returns the limit of colonists that can be assigned to the given profession.
		///
		/// The maximum limit if handled by the level system as a theoretical maximum.
		/// The actual amount of colonists assigned will be lower since not all levels can be unlocked without effort.
		/// </summary>
		ObservableData<Dictionary<int, int>> GetProfessionLimits(int zone);





		/// <summary>
		/// Assigns colonists to a building.
		/// Returns true, if the amount of colonists exceeds the amount of colonists avaialble, but they are still assigned.
		/// </summary>
		bool AssignProfessionals(int zone, int profession, int amount);

		/// <summary>
		/// Unassigns colonists from a building.
		/// </summary>
		/// <returns>true, if the colonists are removed</returns>
		bool UnassignProfessionals(int zone, int profession, int amount);

		/// <summary>
		/// One dictionary per zone mapping profession id to available professionals; entries may be
		/// negative.
		/// </summary>
		ObservableData<Dictionary<int, int>> GetAllAvailableProfessionals(int zone);

		/// <summary>
		/// Returns the amount all available colonists with this profession <br />
		/// May be negative
		/// </summary>
		int GetAvailableProfessionals(int zone, int profession);






		/// <summary>
		/// Set the amount of professions that the buildings are looking for
		/// </summary>
		void SetRequestedProfessionAmount(int zone, int profession, int amount);

		/// <summary>
		/// Adds to the requested amount; SetRequestedProfessionAmount overwrites it instead.
		/// </summary>
		void IncreaseRequestedProfessionAmount(int zone, int profession, int amount);

		void _DecreaseRequestedProfessionAmount(int zone, int profession, int amount);

		/// <summary>
		/// Returns how many colonists the buildings request of this profession right now.<br />
		/// This value doesn't take the total amount of available or used colonists into account.
		///
		/// Amount: [0..x]
		/// </summary>
		int GetRequestedProfessionAmount(int zone, int profession);

		/// <summary>
		/// Returns an Array with counts for all professions
		/// </summary>
		ObservableData<Dictionary<int, int>> GetRequestedProfessionAmounts(int zone);

		/// <summary>
		/// Takes the profession whose change triggered the update, so a worker redistribution can
		/// start from that profession.
		/// </summary>
		void RequestWorkerDistributionUpdate(int zone, int professionChanged);





		ObservableDictionary<int, int> GetProfessionsInUse(int zone);
		ObservableList<int> GetProfessionCountsWithSettlers(int zone);

		void _IncreaseProfessionInUse(int zone, int profession, int increaseAmount);
		void _DecreaseProfessionInUse(int zone, int profession, int decreaseAmount);







		/// <summary>
		/// Front of the linked list is the highest priority, so adding here makes the profession
		/// the next one filled.
		/// </summary>
		void _AddProfToFrontOfPriorityProfessionList(int zone, int profession);

		void _RemoveProfToFrontOfPriorityProfessionList(int zone, int profession);

		/// <summary>
		/// The live linked list per zone, in priority order from front to back.
		/// </summary>
		LinkedList<int> GetPriorityProfessionList(int zone);




		void _OutputZoneProfInfos(int zone, params int[] professions);

		void _OutputZoneProfInfo(int zone, int profession);

		/// <summary>
		/// A zone id of -1 checks every zone; fix set to true also corrects the inconsistencies it
		/// finds.
		/// </summary>
		void _SanityCheck(int zoneId = -1, bool fix = false);
	}
}

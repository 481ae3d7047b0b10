/*
 * Holds the data for trade routes. Waypoints name a zone or an entity, with per-slot resource
 * amounts to load and unload. Route records hold their waypoints, assigned vehicles and a warning
 * bitmask. A service-level container keeps the routes in a preallocated array, alongside fields
 * for handing out route IDs and observable values for the route list and the error count.
 */
#pragma warning disable 0169

using System.Collections.Generic;
using Data;
using UnityEngine;
using UnityEngine.Serialization;

namespace Service.TradeRoute
{
	/// <summary>
	/// Data for a <see cref="TradeRouteData"/>.
	/// </summary>
	public struct TradeRouteWaypoint
	{
		[Tooltip("The id of the zone to move to.")]
		public int zoneID;

		[Tooltip("Resources to transfer from the zone to a vehicle.\r\nIndex in array is the slot index of the vehicle.\r\nArray should be initialized with the maximum amount of slots a vehicle can have.")]
		public ResourceAmount[] inputResources;

		[Tooltip("Resources to transfer from a vehicle to the zone.\r\nIndex in array is the slot index of the vehicle.\r\nArray should be initialized with the maximum amount of slots a vehicle can have.")]
		public ResourceAmount[] outputResources;

		public bool useEntity;
		public int entity;

		public int GetMaxSlotsToDisplay()
		{
			// The display count covers whichever direction uses more slots, so input and output
			// rows line up.
			return Mathf.Max(GetMaxSlotCount(inputResources), GetMaxSlotCount(outputResources));
		}

		private int GetMaxSlotCount(ResourceAmount[] collection)
		{
			// Result is one past the highest index with a positive Amount, so gaps count. Amounts
			// {0, 5, 0, 3, 0} give 4, and all zero gives 0.
			int totalSlots = 0;

			for (int i = 0, j = collection.Length; i < j; i++)
			{
				if (collection[i].Amount > 0)
				{
					totalSlots = i + 1;
				}
			}

			return totalSlots;
		}

		/// <summary>
		/// A zone waypoint never equals an entity waypoint. Two entity waypoints compare only
		/// entity, and two zone waypoints compare only zoneID, so the unused field is ignored.
		/// </summary>
		public bool Equals(TradeRouteWaypoint other)
		{
			// more logic for manual traderoutes, only compare id for POIs etc
			if (other.useEntity && useEntity)
			{
				if (other.entity == entity)
				{
					return true;
				}
			}
			else if(!other.useEntity && !useEntity)
			{
				if (other.zoneID == zoneID)
				{
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Trade route data for a single trade route.
	/// </summary>
	public partial class TradeRouteData
	{
		[HideInInspector]
		public int _id;

		[Tooltip("The custom name defined by the player.")]
		public string name;

		[Tooltip("All waypoints on this route")]
		public List<TradeRouteWaypoint> waypoints;

		[Tooltip("All vehicles assigned to this trade route.")]
		public List<int> vehicles;

		[FormerlySerializedAs("destroyExcessResources")] public bool destroyBlockingResources;

		/// <summary>
		/// Values are single bits combined in warningMask. For example, no waypoints plus no units
		/// gives 1 | 4 = 5.
		/// </summary>
		public const int TRADEROUTE_WARNING_NOWAYPOINTS = 1;
		public const int TRADEROUTE_WARNING_NORESOURCES = 2;
		public const int TRADEROUTE_WARNING_NOUNITS = 4;
		public const int TRADEROUTE_WARNING_BLOCKEDSLOTS = 32;
		public const int TRADEROUTE_WARNING_UNITSWITHTOOFEWSLOTS = 64;
		public const int TRADEROUTE_WARNING_UNITSWITHBADRESOURCES = 128;
		public const int TRADEROUTE_WARNING_SAMEWAYPOINTS = 256;
		public int warningMask;

		// =================================================================================

		public bool HasWarnings()
		{
			// Every flag is a positive bit below the sign bit, so any set flag makes the mask
			// positive and zero means no warnings.
			return warningMask > 0;
		}
	}

	/// <summary>
	/// Data for the trade route service.<br/>
	/// Simply setting (or adding/inserting) the data into the instance does not inform that data holders via the observable interface.
	/// </summary>
	public class TradeRouteServiceData
	{
		/// <summary>
		/// Array slots are preallocated at 32, and tradeRouteCount tells how many are in use.
		/// </summary>
		public TradeRouteData[] tradeRoutesData = new TradeRouteData[32];
		public int tradeRouteCount;

		public Data.ObservableData<List<int>> tradeRoutes = new(new(32));

		public Queue<int> recycledIDs = new(32);
		public int nextTradeRouteID = 1;

		public Data.ObservableDictionary<int, int>[] zoneLimits;

		public Data.ObservableData<int> tradeRoutesWithErrorCount = new();
	}
}

using System.Collections.Generic;
using Framework.Services;
using Generator;
using Leopotam.EcsLite;
using Service.Pathfinding;
using Service.TradeRoute;
using Systems;
using UnityEngine;

namespace Service.Unit
{
	/// <summary>
	/// Orders for the player's units: moving, patrols, trade routes and dismantling.
	/// </summary>
	[EZService]
	public interface IUnitService : IService
	{
		/// <summary>
		/// Adds every vehicle unit to the list.
		/// </summary>
		void GetAllUnits(List<int> units);

		void MoveUnit(int unit, Vector3 destination, GraphsToConsider graphToConsider = GraphsToConsider.InterArea);
		/// <summary>
		/// Moves the units of the filter to the target, spread around it.
		/// </summary>
		void MoveAndDistributeUnits(Vector3 targetPosition, EcsFilter<FilterTransformComponent> filter);
		void MoveExpeditionUnit(int unit, Vector3 destination, bool destinationIsBoundingBox = false);
		void StopPatrol(int unit);
		void TryUnstuckSelectedVehicle();
		void DismantleUnit(int unit, int zoneID);

		void StartTradeRoute(int unit, int tradeRouteID);
		void StopTradeRoute(int unit);
		void PauseTradeRoute(int entity);
		void ResumeTradeRoute(int entity);
		void UpdateUnitWaypoint(int unit, TradeRouteData tradeRoute, bool includeCurrentWaypoint = false);
	}
}

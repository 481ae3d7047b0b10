/*
 * Drives vehicle units in the inter world, where every movement ends in a pathfinding request from
 * the unit's current position. Patrols and trade routes are stored as components on the unit, and
 * each one resolves to a MoveUnit call toward its next target. MoveUnitByUserInput handles player
 * orders: it pauses any trade route, then either moves the unit directly or, with shift held,
 * appends the click to a patrol. A paused tag on the unit is cleared by UpdateUnitWaypoint when a
 * move succeeds and set by PauseTradeRoute otherwise.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Building;
using Service.ECSFilter;
using Service.EntityManager;
using Service.Expedition;
using Service.Input;
using Service.Pathfinding;
using Service.Render;
using Service.Sector;
using Service.TradeRoute;
using Service.ZoneInventory;
using Service.POI;
using Systems;
using UnityEngine;

namespace Service.Unit
{
	public class UnitServiceImpl : IUnitService
	{
		[InjectService]
		IEntityManagerService entityManagerService;
		[InjectService]
		ITradeRouteService tradeRouteService; 
		[InjectService]
		IPathfindingService pathfindingService;
		[InjectService]
		IBuildingService buildingService;
		[InjectService]
		IAssetService assetService;
		[InjectService]
		IRenderService renderService;
		[InjectService]
		IZoneInventoryService zoneInventoryService;
		[InjectService]
		IInputService inputService;
		[InjectService]
		ISectorService sectorService;
		[InjectService]
		IECSFilterService ecsFilterService;
		[InjectService]
		IExpeditionService expeditionService;
		[InjectService]
		IPOIService poiService;
		
		/// <summary>
		/// Landing stage entity definition taken from the settings, refreshed on every new session
		/// and every save load.
		/// </summary>
		int landingStageDefinitionID;

		/// <summary>
		/// Ring layout for MoveAndDistributeUnits: the first ring has radius 15 and each later ring
		/// adds 15, giving radii of 15, 30, 45 and so on.
		/// </summary>
		const float INITIAL_RADIUS = 15f;
		const float RADIUS_INCREMENT = 15f;
		/// <summary>
		/// The angle step starts at 45 degrees and shrinks by 10 per ring (45, 35, 25, 15, 5). The
		/// next value, -5, ends the loop, so at most five rings are tried and any units left over
		/// are not moved.
		/// </summary>
		const float ANGLE_STEP = 45f;
		const float ANGLE_INCREMENT = -10f;
		
		public async Task InitializeAsync()
		{
			await Task.Yield();
		}
		public void OnExitSession()
		{
		}
		public void OnNewSession()
		{
			landingStageDefinitionID = assetService.GetSettings().buildings.landingStageEntityDefinition;
		}

		public void OnQuit()
		{
		}

		public async Task OnSaveGameLoaded()
		{
			landingStageDefinitionID = assetService.GetSettings().buildings.landingStageEntityDefinition;

			await Task.Yield();
		}
		
		/// <summary>
		/// Adds all vehicle units to the list
		/// </summary>
		/// <param name="units"></param>
		public void GetAllUnits(List<int> units)
		{
			// Appends without clearing, so a reused list keeps its earlier entries; only entities
			// that have UnitComponent and the vehicle tag are added.
			var unitComponents = entityManagerService.GetInterWorld().Filter<UnitComponent>().TagsSet(UnitTags.VehicleTag).End(512);
			foreach ( var tuple in unitComponents )
			{
				var unit = tuple.entity;
				units.Add(unit);
			}
		}
		
		public void MoveUnit(int unit, Vector3 destination, GraphsToConsider graphToConsider = GraphsToConsider.InterArea)
		{
			ref var transformComponent = ref entityManagerService.GetInterWorld().GetTransformComponent(unit);
			pathfindingService.RequestPath(transformComponent._position, destination, new IPathfindingService.PathRequestData(unit, IPathfindingService.PathRequestData.SeekerType.Unit, null, null), graphToConsider, true);
		}

		public void MoveUnitByUserInput(int unit, EZInterWorld interWorld, Vector3 destination, GraphsToConsider graphsToConsider = GraphsToConsider.InterArea)
		{
			// Any player order pauses the unit's trade route first; this does nothing for units
			// without one.
			PauseTradeRoute(unit);
			// Shift queues the click instead of replacing the order. If the unit has neither a
			// patrol nor a non-empty path, nothing is queued and it keeps its current order.
			if (inputService.GetCurrentInputState().shift.held)
			{
				if( interWorld.HasPatrolComponent(unit, out var patrolComponent))
				{
					// Grows the waypoint array by one and puts the click at the end. StartPatrol
					// then copies the array and keeps the current index: waypoints A, B at index 1
					// become A, B, C, still at index 1.
					System.Array.Resize(ref patrolComponent.waypoints, patrolComponent.waypoints.Length + 1);
					patrolComponent.waypoints[^1] = destination;
					StartPatrol(unit, patrolComponent.waypoints, false, true);
					return;
				}

				if (interWorld.HasPathComponent(unit, out var pathComponent) && pathComponent.nodes.Count > 0)
				{
					// A unit that is only following a path becomes a non-looping two-point patrol,
					// from the path's last node to the click.
					StartPatrol(unit, new []{pathComponent.nodes[^1], destination}, false, true);
				}
				return;
			}
			// A plain click cancels any patrol before the direct move, so the patrol cannot
			// redirect the unit afterwards.
			StopPatrol(unit);
			MoveUnit(unit, destination);
		}
		
		public void MoveExpeditionUnit(int unit, Vector3 destination, bool destinationIsBoundingBox)
		{
			ref var transformComponent = ref entityManagerService.GetInterWorld().GetTransformComponent(unit);
			// Works like MoveUnit but uses the expedition path request; destinationIsBoundingBox
			// is passed through unchanged.
			pathfindingService.RequestExpeditionPath(transformComponent._position, destination, new IPathfindingService.PathRequestData(unit, IPathfindingService.PathRequestData.SeekerType.Expedition, null, null), destinationIsBoundingBox);
		}

		/// <summary>
		/// Start a patrol starting at an units current position
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="waypoints"></param>
		/// <param name="loopPatrol">if the patrol should return to the first waypoint after visiting all waypoints</param>
		/// <param name="keepCurrentWaypoint"></param>
		public void StartPatrol(int unit, Vector3[] waypoints, bool loopPatrol, bool keepCurrentWaypoint = false)
		{
			var globalEcsWorld = EcsUtils.GetGlobalEcsWorld(unit);
			ref var patrolComponent = ref globalEcsWorld.GetOrAddPatrolComponent(unit);
			// Without keepCurrentWaypoint the patrol restarts at the first waypoint. With it, the
			// old index is kept and must still be below the new waypoint count.
			if ( !keepCurrentWaypoint )
			{
				patrolComponent.currentWaypointIndex = 0;
			}
			patrolComponent.loopPatrol = loopPatrol;
			// Copies into a new array, so later changes to the caller's array do not touch the
			// patrol; waypoints must be non-empty because the move below indexes into it.
			patrolComponent.waypoints = new Vector3[waypoints.Length];
			for ( int i = 0;i < waypoints.Length;i++ )
			{
				patrolComponent.waypoints[i] = waypoints[i];
			}

			globalEcsWorld.MarkDirtyPatrolComponent(unit);
			MoveUnit(unit, patrolComponent.waypoints[patrolComponent.currentWaypointIndex]);
		}
		
		public void StopPatrol(int unit)
		{
			// Only removes the patrol component; no new move is requested.
			var globalEcsWorld = EcsUtils.GetGlobalEcsWorld(unit);
			if ( globalEcsWorld.HasPatrolComponent(unit) )
			{
				globalEcsWorld.DelPatrolComponent(unit);
			}
		}

		public void StartTradeRoute(int unit, int tradeRouteID)
		{
			var interWorld = entityManagerService.GetInterWorld();
			// If the unit already runs a different route, it is taken out of that route's vehicle
			// list and that route's warnings are recomputed; restarting the same route skips this
			// step.
			if ( interWorld.HasTradeRouteComponent(unit, out TradeRouteComponent existingTradeRouteComponent) )
			{
				if ( existingTradeRouteComponent.tradeRouteID != tradeRouteID )
				{
					var existingTradeRouteData = tradeRouteService.GetTradeRouteData(existingTradeRouteComponent.tradeRouteID);
					if ( existingTradeRouteData.vehicles.Contains(unit))
					{
						existingTradeRouteData.vehicles.Remove(unit);
						tradeRouteService.UpdateWarningsForTradeRoute(existingTradeRouteData);
					}
				}
			}
			
			ref var tradeRouteComponent = ref interWorld.GetOrAddTradeRouteComponent(unit);
			// Resets progress to waypoint 0, and passing true lets waypoint 0 itself be chosen
			// when it is usable.
			tradeRouteComponent.currentWaypoint = 0;
			tradeRouteComponent.tradeRouteID = tradeRouteID;
			var tradeRoute = tradeRouteService.GetTradeRouteData(tradeRouteID);
			UpdateUnitWaypoint(unit, tradeRoute, true);
		}
		
		public void UpdateUnitWaypoint(int unit, TradeRouteData tradeRoute, bool includeCurrentWaypoint)
		{
			var interWorld = entityManagerService.GetInterWorld();
			ref var tradeRouteComponent = ref interWorld.GetOrAddTradeRouteComponent(unit);
			// On success the found index is stored, the paused tag is cleared and a move is
			// requested; otherwise the route is paused and the unit is not moved.
			var nextWaypoint = GetNextValidTradeRouteDestination(tradeRouteComponent.currentWaypoint, tradeRoute, interWorld.GetTransformComponent(unit), includeCurrentWaypoint, out var destination, out var nextWaypointIndex);
			if (nextWaypoint)
			{
				tradeRouteComponent.currentWaypoint = nextWaypointIndex;
				if (interWorld.HasTagAll(unit, UnitTags.TradeRoutePausedTag))
				{
					interWorld.RemoveTag(unit, UnitTags.TradeRoutePausedTag);
				}
				MoveUnit(unit, destination);
			}
			else
			{
				PauseTradeRoute(unit);
			}
		}

		bool GetNextValidTradeRouteDestination(int currentWaypoint, TradeRouteData tradeRoute, TransformComponent transformComponent, bool includeCurrentWaypoint, out Vector3 destination, out int nextWaypointIndex)
		{
			// Scans the route cyclically, starting at currentWaypoint when it is included and one
			// after it otherwise. Example: with four waypoints and currentWaypoint 2, the order is
			// 2, 3, 0, 1, or 3, 0, 1 without the current one.
			var start = includeCurrentWaypoint ? 0 : 1;
			var end = tradeRoute.waypoints.Count;
			for ( var i = start;i < end;i++)
			{
				nextWaypointIndex = (currentWaypoint + i) % end;
				var waypoint = tradeRoute.waypoints[nextWaypointIndex];
				// Entity waypoints are always accepted; the target is the entity's position
				// snapped to the nearest inter-area graph point, as seen from the unit.
				if (waypoint.useEntity)
				{
					destination = entityManagerService.GetInterWorld().GetTransformComponent(waypoint.entity)._position;
					var nearestPoint = pathfindingService.GetNearestPointInArea(destination, transformComponent._position, GraphsToConsider.InterArea, true);
					if ( nearestPoint != destination )
					{
						destination = nearestPoint;
					}
					return true;
				}
				// Zone waypoints need a finished landing stage in that zone's world. The one
				// nearest the unit is snapped to the graph and used; a zone without one is
				// skipped.
				var zoneEcsWorld = entityManagerService.GetZoneWorld(waypoint.zoneID);
				
				if ( buildingService.GetNearestBuildingInWorld(zoneEcsWorld, global::Data.ModIndexAccess.building_landingStage, transformComponent._position, out var nearestBuilding, BuildingTags.FinishedTag) )
				{
					destination = zoneEcsWorld.GetTransformComponent(nearestBuilding)._position;
					var nearestPoint = pathfindingService.GetNearestPointInArea(destination, transformComponent._position, GraphsToConsider.InterArea, true);
					if ( nearestPoint != destination )
					{
						destination = nearestPoint;
					}
					return true;	
				}
			}

			// Reached when no waypoint is usable, including an empty route: the index stays
			// unchanged and the destination is the unit's own position.
			nextWaypointIndex = currentWaypoint;
			destination = transformComponent._position;
			return false;
		}
		
		public void PauseTradeRoute(int entity)
		{
			var ecsWorld = entityManagerService.GetInterWorld();
			// Does nothing for units without a trade route, and adds the tag at most once.
			if (!ecsWorld.HasTradeRouteComponent(entity))
			{
				return;
			}
			if (!ecsWorld.HasTagAll(entity, UnitTags.TradeRoutePausedTag))
			{
				ecsWorld.AddTag(entity, UnitTags.TradeRoutePausedTag);
			}
		}
		
		public void ResumeTradeRoute(int entity)
		{
			var ecsWorld = entityManagerService.GetInterWorld();
			if (!ecsWorld.HasTradeRouteComponent(entity))
			{
				return;
			}
			
			// Re-evaluates the route from the stored waypoint, including that waypoint, so a
			// paused unit retries the target it stopped at.
			ref var tradeRouteComponent = ref ecsWorld.GetTradeRouteComponent(entity);
			var tradeRoute = tradeRouteService.GetTradeRouteData(tradeRouteComponent.tradeRouteID);
			UpdateUnitWaypoint(entity, tradeRoute, true);
		}
		

		public void StopTradeRoute(int unit)
		{
			// Clears the patrol, the route component and the paused tag; the route's vehicle list
			// is not changed here.
			StopPatrol(unit);
			var interWorld = entityManagerService.GetInterWorld();
			interWorld.DelTradeRouteComponentIfPresent(unit);
			if (interWorld.HasTagAll(unit, UnitTags.TradeRoutePausedTag))
			{
				interWorld.RemoveTag(unit, UnitTags.TradeRoutePausedTag);
			}
		}
		public void DismantleUnit(int unit, int zoneID)
		{
			// A negative zoneID skips the refund. Otherwise the definition's building costs,
			// scaled by its destroy factor, are added to that zone's inventory.
			if (zoneID >= 0)
			{
				var interWorld = entityManagerService.GetInterWorld();
				ref var entityDefinitionComponent = ref interWorld.GetEntityDefinitionComponent(unit);
				var assetData = assetService.GetEntityDefinition(entityDefinitionComponent.entityDefinitionID);
				if ( assetData.GetComponent(out BuildingCostsComponent buildingCosts) )
				{
					zoneInventoryService.AddResourceAmountWithFactor(zoneID, buildingCosts.buildingCosts, buildingCosts.destroyFactor, false);
				}
			}
			StopTradeRoute(unit);
			DestroyUnit(unit);
		}
		public void DestroyUnit(int unit)
		{
			entityManagerService.MarkEntityForDestruction(entityManagerService.GetInterWorld(), unit);
		}
		public void AssembleVehicle(int entity, VehiclePhysicsComponent vehiclePhysicsComponent)
		{
			ref var transform = ref entityManagerService.GetInterWorld().GetTransformComponent(entity);
			// LookRotation of the forward direction keeps the heading, with world up as up, so the
			// wheel layout ignores any roll of the body.
			var rotation = Quaternion.LookRotation(Vector3.Normalize(transform._rotation * Vector3.forward));
			var transformationMatrix =
				Matrix4x4.TRS(transform._position, rotation, transform._uniformScale * Vector3.one);
			// runtimeWheels is read with the same indices as wheels, so it must be at least as
			// long.
			for ( int i = 0, count = vehiclePhysicsComponent.wheels.Length; i < count; i++ )
			{
				ref var wheel = ref vehiclePhysicsComponent.wheels[i];
				ref var runtimeWheel = ref vehiclePhysicsComponent.runtimeWheels[i];
				if ( runtimeWheel.meshInstance != 0 )
				{
					// The slot position is taken from vehicle space into the world, then raised by
					// half the wheel scale along world up; a wheel of scale 0.8 is lifted 0.4.
					var position = transformationMatrix.MultiplyPoint3x4(wheel.slotPosition) +
					               Vector3.up * wheel.scale * 0.5f;
					// Each wheel gets the body rotation plus its own initial yaw about Y.
					var wheelRotation = rotation * Quaternion.Euler(0, wheel.initialRotation, 0);
					renderService.UpdateMeshInstanceTRS(runtimeWheel.meshInstance, position, wheelRotation,
						wheel.scale);
				}
			}
		}

		public void MoveAndDistributeUnits(Vector3 targetPosition, EcsFilter<FilterTransformComponent> filter)
		{
			int numberOfUnits = filter.GetEntitiesCount();
			if ( numberOfUnits == 0 )
				return;
			
			EZInterWorld interWorld = entityManagerService.GetInterWorld();
			// Only the first numberOfUnits entries of the raw array are read.
			int[] units = filter.GetRawEntities();

			// Move the first unit directly to the target position
			int firstUnit = units[0];
			TransformComponent firstUnitTransform = interWorld.GetTransformComponent(firstUnit);
			Vector3 nearestPointPos = pathfindingService.GetNearestPointInArea(targetPosition, firstUnitTransform._position, GraphsToConsider.InterArea, false);
			MoveUnitByUserInput(firstUnit, interWorld, nearestPointPos);
		
			// Distribute other units around the target position
			float radius = INITIAL_RADIUS; // Radius offset for positioning units
			float angleStep = ANGLE_STEP; // Angle step between units
			// Rings start at the heading from the lead unit toward the target, measured from world
			// forward around world up, in the range -180 to 180 degrees.
			float offsetAngle = Vector3.SignedAngle(Vector3.forward, (targetPosition - firstUnitTransform._position).normalized, Vector3.up);
			int assignedUnits = 1; // Start after the first unit
		
			while(assignedUnits < numberOfUnits && angleStep > 0f )
			{
				float angle = offsetAngle;
				// Each ring is swept from offsetAngle up to just under 360. With offsetAngle 0 and
				// a 45 degree step, the slots are 0, 45, ..., 315, which is eight slots.
				while ( angle < 360f )
				{
					if ( assignedUnits >= numberOfUnits )
					{
						break;
					}
					int i = assignedUnits;
					int unit = units[i];
					
					TransformComponent unitTransform = interWorld.GetTransformComponent(unit);
					Vector3 offsetPosition = CalculateOffsetPosition(targetPosition, radius, angle);
					nearestPointPos = pathfindingService.GetNearestPointInArea(offsetPosition, unitTransform._position, GraphsToConsider.InterArea, false);
					
					// A rejected slot leaves assignedUnits unchanged, so the same unit tries the
					// next angle; units still unassigned when a ring ends go on to the next,
					// larger ring.
					if (IsPositionReachable(nearestPointPos, interWorld, units, assignedUnits))
					{
						MoveUnitByUserInput(unit, interWorld, nearestPointPos);
						assignedUnits++; // Move to the next unit only if the position is valid
					}
					angle += angleStep;
				}
				radius += RADIUS_INCREMENT;
				angleStep += ANGLE_INCREMENT; // Move to the next circle
			}
		}

		public void TryUnstuckSelectedVehicle()
		{
			// Does nothing while an expedition is active.
			if ( expeditionService.IsExpeditionActive().Value )
			{
				return;
			}
			EZInterWorld interWorld = entityManagerService.GetInterWorld();
			
			var zonePOIs = new List<Vector3>();
			// Collects the positions of unit-relevant grid entities whose parent is a POI; these
			// are the only teleport targets.
			foreach (var tuple in interWorld.Filter<Components.TransformComponent>()
				         .Inc<Components.UnitRelevantComponent>()
				         .Inc<Components.ParentComponent>()
				         .Inc<Components.CoarseGridComponent>().End(512) )
			{
				var entity = tuple.entity;
				var parent = interWorld.GetParentComponent(entity);
				if ( poiService.TryGetPOI(parent.parentEntity, out _) )
				{
					zonePOIs.Add(interWorld.GetTransformComponent(entity)._position);
				}
			}
			
			foreach (var tuple in ecsFilterService.GetInterzoneSelectedUnitsFilter())
			{
				var entity = tuple.entity;
				ref TransformComponent transformComponent = ref interWorld.GetTransformComponent(entity);
				Vector3 position = transformComponent._position;
				var sector = sectorService.GetSectorAtPosition(position);

				// The unit is left in place when no POI in its sector was collected.
				Vector3 nearestPOI = position;
				var shortestDistance = float.MaxValue;
				bool foundPOI = false;
				for(int i = 0;i < zonePOIs.Count;i++)
				{
					Vector3 poi = zonePOIs[i];
					var distance = Vector3.Distance(position, poi);
					
					// Only candidates in the unit's own sector are considered.
					if (distance < shortestDistance && sector == sectorService.GetSectorAtPosition(poi))
					{
						nearestPOI = poi;
						shortestDistance = distance;
						foundPOI = true;
					}
				}
				if (!foundPOI)
				{
					continue;
				}
				// Teleports the unit to the chosen position instead of requesting a path there.
				transformComponent.SetPosition(entity, nearestPOI, interWorld);
			}
		}
		
		/// <summary>
		/// Angle 0 points along +x and 90 along +z, and the centre's height is kept. Example:
		/// centre (10, 2, 10), radius 15 and angle 90 give about (10, 2, 25).
		/// </summary>
		Vector3 CalculateOffsetPosition(Vector3 center, float radius, float angle)
		{
			// Calculate offset position in a circle around the target
			float angleRad = angle * Mathf.Deg2Rad;
			float xOffset = Mathf.Cos(angleRad) * radius;
			float zOffset = Mathf.Sin(angleRad) * radius;
			
			return new Vector3(center.x + xOffset, center.y, center.z + zOffset);
		}
		
		/// <summary>
		/// Rejects a point closer than the threshold to the current position of any unit before
		/// unitIndex in the array, including the lead unit; units after it are not checked.
		/// </summary>
		bool IsPositionReachable(Vector3 position, EZInterWorld world, int[] units, int unitIndex)
		{
			float coarseGridSize = 5f; // this is set to 5 at the time of writing the code. if this isnt the case anymore, this needs to be updated
		
			// Check distance to other already-assigned units
			for (int i = 0; i < unitIndex; i++)
			{
				int currentUnit = units[i];
				TransformComponent currentTransform = world.GetTransformComponent(currentUnit);
				
				if (Vector3.Distance(position, currentTransform._position) < coarseGridSize)
					return false;
			}
			
			return true; // Position is valid and not too close to others
		}
	}
}

/*
 * Animates vehicle bodies and wheels from pathfinder movement. Each Run initialises wheels for
 * tagged active vehicles and for vehicles whose transform changed, updates active vehicles with a
 * pathfinder, and removes wheel meshes of vehicles marked for destruction. InitVehicle allocates
 * runtime wheel data and mesh instances, then calls UpdateVehicle once. UpdateVehicle eases
 * pathfinder speed, places each wheel at terrain or path height, rolls, steers and tilts the wheel
 * meshes, derives the body orientation from the wheel positions, and writes height and rotation
 * back to the transform. positionLastFrame, rotationLastFrame and each wheel's last position carry
 * state into the next frame.
 */
using Components;
using Data;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.Pathfinding;
using Service.Asset;
using UnityEngine;

namespace Systems
{
	public partial class VehiclePhysicsSystem : DefaultSystem<EZInterWorld>
	{
		public VehiclePhysicsSystem(EZInterWorld world) : base(world)
		{
		}

		public override void Destroy(EcsSystems systems)
		{
		}

		public override void Init(EcsSystems systems)
		{
		}

		public override void PreInit(EcsSystems systems)
		{
			filter_init = world.Filter<VehiclePhysicsComponent>()
				.TagsSet(EntityTagBits.ACTIVE)
				.TagsSomeSet(132096ul)
				.End(512);
			filter_produced = world.Filter<VehiclePhysicsComponent>().Inc<ChangedComponent>().End(512);
			filter_activeUnits = world.Filter<VehiclePhysicsComponent>()
				.TagsSet(EntityTagBits.ACTIVE)
				.Inc<PathfinderComponent>()
				.End(512);
			filter_destroy = world.Filter<VehiclePhysicsComponent>().TagsSet(EntityTagBits.MARKED_FOR_DESTRUCTION).End(512);
		}

		public override void Run(EcsSystems systems, float deltaTime = 0)
		{
			// Initialisation runs before the update loop so runtimeWheels exists by the time
			// UpdateVehicle indexes it.
			foreach (var item in filter_init)
			{
				int entity = item.Item1;
				InitVehicle(entity, deltaTime);
			}

			foreach (var item in filter_produced)
			{
				int entity = item.Item1;
				ChangedComponent changedComponent = world.GetChangedComponent(entity);
				if (changedComponent.IsChanged(ChangedComponent.ChangedFlags.Transform))
				{
					InitVehicle(entity, deltaTime);
				}
			}

			foreach (var item in filter_activeUnits)
			{
				int entity = item.Item1;
				UpdateVehicle(entity, deltaTime);
			}

			foreach (var item in filter_destroy)
			{
				int entity = item.Item1;
				ref VehiclePhysicsComponent physicsComponent = ref world.GetVehiclePhysicsComponent(entity);
				// Relies on runtimeWheels having been allocated by InitVehicle; only the wheel
				// mesh instances are released here.
				for (int i = 0; i < physicsComponent.runtimeWheels.Length; i++)
				{
					renderService.RemoveMeshInstance(physicsComponent.runtimeWheels[i].meshInstance);
				}
			}
		}

		private void InitVehicle(int entity, float deltaTime)
		{
			ref VehiclePhysicsComponent physicsComponent = ref world.GetVehiclePhysicsComponent(entity);
			ref TransformComponent transformComponent = ref world.GetTransformComponent(entity);
			world.GetPathfinderComponent(entity);
			// An existing array means mesh instances from an earlier init may still be registered;
			// otherwise the array is sized to the wheel slots.
			bool hadRuntimeWheels = physicsComponent.runtimeWheels != null && physicsComponent.runtimeWheels.Length > 0;
			if (!hadRuntimeWheels)
			{
				physicsComponent.runtimeWheels =
					new VehiclePhysicsComponent.RuntimeWheelData[physicsComponent.wheels.Length];
			}

			// maxSpeed comes from the definition's pathfinder speed, falls back to 5, and is left
			// unchanged when the entity has no definition component.
			if (world.HasEntityDefinitionComponent(entity, out var entityDefinitionComponent))
			{
				int entityDefinitionID = entityDefinitionComponent.entityDefinitionID;
				EntityDefinition entityDefinition = assetService.GetEntityDefinition(entityDefinitionID);
				if (entityDefinition.GetComponent(out PathfinderComponent component))
				{
					physicsComponent.maxSpeed = component.speed;
				}
				else
				{
					Debug.LogWarning("No pathfinder comp on entity def of vehicle");
					physicsComponent.maxSpeed = 5;
				}
			}

			for (int i = 0; i < physicsComponent.wheels.Length; i++)
			{
				ref VehiclePhysicsComponent.WheelData wheelData = ref physicsComponent.wheels[i];
				ref VehiclePhysicsComponent.RuntimeWheelData runtimeWheelData = ref physicsComponent.runtimeWheels[i];
				// The wheel axis is forward yawed by initialRotation: 0 gives (0,0,1) and 180
				// gives about (0,0,-1), and its z sign later flips roll and tilt direction.
				Quaternion rotation = Quaternion.Euler(0, wheelData.initialRotation, 0);
				runtimeWheelData.wheelAxis = Vector3.Normalize(rotation * Vector3.forward);
				// A rough start position that ignores the body rotation; the update at the end of
				// InitVehicle places wheels with the full transform.
				Vector3 wheelPos = transformComponent._position + wheelData.slotPosition;
				// A vehicle loaded from a save (NEEDS_INITIALIZING, set on load) holds the mesh instances
				// of the session that saved it; only this session's own are removed.
				if (hadRuntimeWheels && !world.HasTagAll(entity, EntityTagBits.NEEDS_INITIALIZING))
				{
					renderService.RemoveMeshInstance(runtimeWheelData.meshInstance);
				}

				runtimeWheelData.meshInstance = renderService.AddMeshInstance(wheelData.mesh,
					wheelPos,
					rotation,
					wheelData.scale);
				// Seeds the last position so the first tilt and lerp calculations have a value to
				// start from.
				runtimeWheelData.wheelPositionLastFrame = wheelPos;
			}

			// Places wheels and body in the same Run in which they were created.
			UpdateVehicle(entity, deltaTime, true);
		}

		private void UpdateVehicle(int entity, float deltaTime, bool initialUpdate = false)
		{
			ref VehiclePhysicsComponent physicsComponent = ref world.GetVehiclePhysicsComponent(entity);
			ref TransformComponent transformComponent = ref world.GetTransformComponent(entity);
			ref PathfinderComponent pathfinderComponent = ref world.GetPathfinderComponent(entity);
			PathComponent pathComponent = world.GetPathComponent(entity);
			int pathNodesCount = pathComponent.nodes.Count;
			if (pathNodesCount > 0)
			{
				float distanceToTarget = Vector3.Distance(transformComponent._position,
					pathComponent.nodes[pathNodesCount - 1]);
				// The braking distance is speed squared over 20. At speed 10 it is 5: farther than
				// that the speed eases toward maxSpeed, and closer it eases toward 0 at
				// DECELERATION.
				float breakDistance = Mathf.Pow(pathfinderComponent.speed, 2) / 20;
				if (distanceToTarget > breakDistance)
				{
					pathfinderComponent.speed = Mathf.Lerp(pathfinderComponent.speed,
						physicsComponent.maxSpeed,
						deltaTime * 1);
					physicsComponent.accelerating = true;
				}
				else
				{
					pathfinderComponent.speed = Mathf.Lerp(pathfinderComponent.speed, 0, deltaTime * DECELERATION);
					// accelerating is still true only on the first braking frame. The target node
					// is checked for a stopped vehicle there, and if none is found, the four
					// diagonal points at (±2,0,±2) are checked. accelerating is then cleared so
					// this runs once per approach.
					if (physicsComponent.accelerating)
					{
						Vector3 targetNode = pathComponent.nodes[^1];
						if (!IsOtherVehicleInWay(targetNode,
							    entity,
							    pathfinderComponent.currentDirection))
						{
							for (int i = -1; i < 2; i += 2)
							{
								for (int j = -1; j < 2; j += 2)
								{
									Vector3 searchTargetPos = targetNode + new Vector3(i, 0, j) * 2;
									if (IsOtherVehicleInWay(searchTargetPos,
										    entity,
										    pathfinderComponent.currentDirection))
									{
										break;
									}
								}
							}
						}
					}

					physicsComponent.accelerating = false;
				}
			}

			// Rebuilds the rotation from the transform's forward with world up, which drops any
			// roll.
			Quaternion targetRotation =
				Quaternion.LookRotation(Vector3.Normalize(transformComponent._rotation * Vector3.forward));
			Vector3 bodyForward = Vector3.Normalize(targetRotation * Vector3.forward);
			Matrix4x4 localToWorld = Matrix4x4.TRS(transformComponent._position,
				targetRotation,
				transformComponent._uniformScale * Vector3.one);
			// Horizontal distance only, so height corrections do not spin the wheels.
			float distanceTraveled = Vector2DDistance(physicsComponent.positionLastFrame,
				transformComponent._position);
			float newYPos = 0;
			// All wheels are positioned before any are rotated, because tilt reads the counter
			// wheel's wheelPositionLastFrame, which must already hold this frame's value.
			for (int i = 0; i < physicsComponent.wheels.Length; i++)
			{
				ref var wheelData = ref physicsComponent.wheels[i];
				ref var runtimeWheel = ref physicsComponent.runtimeWheels[i];
				runtimeWheel.currentWheelRotation = targetRotation *
				                                    Quaternion.Euler(0, wheelData.initialRotation, 0);
				newYPos += UpdateWheelPosition(ref wheelData,
					ref runtimeWheel,
					localToWorld,
					deltaTime,
					physicsComponent.wheelDamping,
					pathfinderComponent);
			}

			for (int i = 0; i < physicsComponent.wheels.Length; i++)
			{
				ref var wheelData = ref physicsComponent.wheels[i];
				ref var runtimeWheel = ref physicsComponent.runtimeWheels[i];
				UpdateWheelRotation(ref wheelData,
					ref runtimeWheel,
					ref physicsComponent.runtimeWheels[wheelData.counterWheelIndex],
					distanceTraveled,
					bodyForward,
					pathfinderComponent);
			}

			int wheelCount = physicsComponent.wheels.Length;
			// Averages wheel heights; the body sits bodyHeightAboveGround above this average.
			newYPos /= wheelCount;
			// Body orientation is recomputed from the wheels only while moving; a stationary
			// vehicle keeps its last rotation.
			if (distanceTraveled > 0)
			{
				CalculateBodyForwardAndUp(physicsComponent.runtimeWheels,
					wheelCount,
					out Vector3 bodyForward2,
					out Vector3 bodyUp);
				physicsComponent.rotationLastFrame = Quaternion.LookRotation(bodyForward2, bodyUp);
			}

			transformComponent.SetRotation(entity, physicsComponent.rotationLastFrame, world);
			float finalYPos = newYPos + physicsComponent.bodyHeightAboveGround;
			Vector3 pos = new Vector3(transformComponent._position.x, finalYPos, transformComponent._position.z);
			transformComponent.SetPosition(entity, pos, world);
			// Stored after the transform is written, so next frame's distanceTraveled measures
			// only the movement made in between.
			physicsComponent.positionLastFrame = transformComponent._position;
			physicsComponent.rotationLastFrame = transformComponent._rotation;
		}

		/// <summary>
		/// Casts straight down from 100 units above checkPos. For the first hit that belongs to
		/// another valid vehicle in an EZInterWorld that is not accelerating, it orders that
		/// vehicle to a nearby InterArea point and returns true; otherwise it returns false. The
		/// local world may differ from the system's field.
		/// </summary>
		private bool IsOtherVehicleInWay(Vector3 checkPos, int entity, Vector3 currentDirection)
		{
			RaycastHit[] hits = Physics.RaycastAll(checkPos + Vector3.up * 100, Vector3.down);
			for (int j = 0, lim = hits.Length; j < lim; j++)
			{
				UnityEntity unityEntity = hits[j].collider.GetComponent<UnityEntity>();
				if (unityEntity == null)
				{
					continue;
				}

				int e = unityEntity.GetEntity();
				if (e == entity)
				{
					continue;
				}

				EcsWorld packedWorld = EcsWorld.GetPackedWorld(e);
				if (!packedWorld.IsEntityValid(e))
				{
					continue;
				}

				EZInterWorld world = packedWorld as EZInterWorld;
				if (world != null &&
				    world.HasVehiclePhysicsComponent(e, out VehiclePhysicsComponent otherVehicleComp) &&
				    !otherVehicleComp.accelerating)
				{
					// A random yaw within ±90° keeps the push roughly along the current direction
					// and never backwards; the pushed vehicle goes to the nav point nearest 15
					// units ahead.
					Vector3 direction = Quaternion.AngleAxis(Random.Range(-90f, 90f), Vector3.up) * currentDirection;
					Vector3 nextNode =
						pathfindingService.GetNearestPointInArea(checkPos + direction * 15,
							checkPos,
							GraphsToConsider.InterArea,
							false);
					unitService.MoveUnit(e, nextNode, GraphsToConsider.InterArea);
					return true;
				}
			}

			return false;
		}

		private void UpdateWheelRotation(ref VehiclePhysicsComponent.WheelData wheel,
			ref VehiclePhysicsComponent.RuntimeWheelData runtimeWheel,
			ref VehiclePhysicsComponent.RuntimeWheelData counterWheel,
			float distanceTraveled,
			Vector3 currentVehicleDirection, PathfinderComponent pathfinderComponent)
		{
			// The int cast truncates the axis z, so only wheels whose axis z is exactly ±1 roll; a
			// 90° wheel (axis (1,0,0)) gets direction 0.
			float wheelRotation = GetNewWheelRotation(runtimeWheel.wheelSpeedRotationLastFrame,
				distanceTraveled,
				wheel.scale * 0.5f,
				(int)runtimeWheel.wheelAxis.z);
			runtimeWheel.wheelSpeedRotationLastFrame = wheelRotation;
			float wheelSteering = GetSteeringAngle(pathfinderComponent.currentDirection,
				currentVehicleDirection,
				wheel.maxSteerAngle);
			// Tilt is the angle between the wheel-to-counter-wheel vector and its flattened copy,
			// measured about the vehicle direction. It is zero on level ground and follows height
			// differences across the axle.
			Vector3 vectorFromWheelToConnectedWheel =
				runtimeWheel.wheelPositionLastFrame - counterWheel.wheelPositionLastFrame;
			Vector3 flatVectorFromWheelToConnectedWheel = new Vector3(vectorFromWheelToConnectedWheel.x,
				0,
				vectorFromWheelToConnectedWheel.z);
			float wheelTiltAngle =
				Vector3.SignedAngle(vectorFromWheelToConnectedWheel,
					flatVectorFromWheelToConnectedWheel,
					currentVehicleDirection) * runtimeWheel.wheelAxis.z;
			// currentWheelRotation was reset in UpdateVehicle this frame, so tilt, steer and roll
			// are applied once and do not build up across frames.
			runtimeWheel.currentWheelRotation *= Quaternion.Euler(wheelTiltAngle, wheelSteering, wheelRotation);
			renderService.UpdateMeshInstanceTRS(runtimeWheel.meshInstance,
				runtimeWheel.wheelPositionLastFrame,
				runtimeWheel.currentWheelRotation,
				wheel.scale);
		}

		private float UpdateWheelPosition(ref VehiclePhysicsComponent.WheelData wheelData,
			ref VehiclePhysicsComponent.RuntimeWheelData runtimeWheel,
			Matrix4x4 localToWorld,
			float deltaTime,
			float wheelDamping,
			PathfinderComponent pathfinderComponent)
		{
			// Maps the slot offset through the full body transform.
			Vector3 wheelPosition = localToWorld.MultiplyPoint3x4(wheelData.slotPosition);
			Vector3 yPosCheckPos = wheelPosition;
			float wheelRadius = wheelData.scale * 0.5f;
			float currentYPos;
			// With snapping, the target height is terrain height plus radius, eased from last
			// frame's height by deltaTime*wheelDamping. Without it, the height is the current path
			// node's y plus radius, and the comparison height stays at the body-derived y.
			if (pathfinderComponent.snapToTerrain)
			{
				Vector2 normalizedPos = GetNormalizedTerrainPosition(wheelPosition);
				yPosCheckPos.y = Terrain.activeTerrain.terrainData.GetInterpolatedHeight(
					normalizedPos.x,
					normalizedPos.y) + wheelRadius;
				currentYPos =
					Mathf.Lerp(runtimeWheel.wheelPositionLastFrame.y, yPosCheckPos.y, deltaTime * wheelDamping);
			}
			else
			{
				currentYPos = pathfinderComponent.currentNode.y + wheelRadius;
			}

			// The height gap is clamped to 2 and mapped to 0..1, which shifts the wheel up to 1
			// unit along local left, signed by axis z. A gap of 1 gives a 0.5 shift.
			float yDiff = Mathf.Min(Mathf.Abs(currentYPos - yPosCheckPos.y), 2);
			float lerpFac = Mathf.InverseLerp(0, 2, yDiff);
			wheelPosition = localToWorld.MultiplyPoint3x4(wheelData.slotPosition +
			                                              Vector3.left * runtimeWheel.wheelAxis.z * lerpFac * 1);
			Vector3 wheelPositionWithYOffset = new Vector3(wheelPosition.x, currentYPos, wheelPosition.z);
			runtimeWheel.wheelPositionLastFrame = wheelPositionWithYOffset;
			return wheelPositionWithYOffset.y;
		}

		private void CalculateBodyForwardAndUp(VehiclePhysicsComponent.RuntimeWheelData[] runtimeWheels,
			int wheelCount,
			out Vector3 forward,
			out Vector3 up)
		{
			// The four corner wheels are taken by index 0, n/2, n/2-1 and n-1, which for 4 wheels
			// is 0, 2, 1 and 3; at least two wheels are needed.
			Vector3 topLeft = runtimeWheels[0].wheelPositionLastFrame;
			Vector3 topRight = runtimeWheels[wheelCount / 2].wheelPositionLastFrame;
			Vector3 bottomLeft = runtimeWheels[wheelCount / 2 - 1].wheelPositionLastFrame;
			Vector3 bottomRight = runtimeWheels[wheelCount - 1].wheelPositionLastFrame;
			// Forward runs from the midpoint of the last two corners to the midpoint of the first
			// two, and up is the cross product of two edges that meet at bottomRight.
			forward =
				Vector3.Normalize(Vector3.Lerp(topLeft, topRight, 0.5f) -
				                  Vector3.Lerp(bottomLeft, bottomRight, 0.5f));
			Vector3 v = topLeft - bottomRight;
			Vector3 v2 = bottomLeft - bottomRight;
			up = Vector3.Normalize(Vector3.Cross(v2, v));
		}

		private float GetSteeringAngle(Vector3 targetDirection, Vector3 currentForwardDirection, float maxSteer)
		{
			targetDirection.y = 0;
			currentForwardDirection.y = 0;
			// Signed yaw on the horizontal plane from the body forward to the path direction,
			// clamped to ±maxSteer.
			return Mathf.Clamp(Vector3.SignedAngle(currentForwardDirection, targetDirection, Vector3.up),
				-maxSteer,
				maxSteer);
		}

		private float GetNewWheelRotation(float currentRotation, float distanceTraveled, float wheelRadius, int direction)
		{
			// Arc length over radius gives the angle in radians, converted here to degrees. Radius
			// 0.5 over 0.1 units gives about 11.46°, and % 360 keeps the sum within (-360, 360).
			float radPerMeter = distanceTraveled / wheelRadius * Mathf.Rad2Deg;
			return (currentRotation + radPerMeter * direction) % 360;
		}

		private Vector2 GetNormalizedTerrainPosition(Vector3 inputPosition)
		{
			Vector3 terrainPosition = Terrain.activeTerrain.GetPosition();
			Vector3 terrainSize = Terrain.activeTerrain.terrainData.size;
			// Maps world x/z onto the terrain's 0..1 range. With a terrain at x 0 and 1000 wide, x
			// 250 gives 0.25; points outside the terrain fall outside 0..1.
			float normalizedPositionX = (inputPosition.x - terrainPosition.x) / terrainSize.x;
			float normalizedPositionY = (inputPosition.z - terrainPosition.z) / terrainSize.z;
			return new Vector2(normalizedPositionX, normalizedPositionY);
		}

		private float Vector2DDistance(Vector3 v1, Vector3 v2)
		{
			float num = v1.x - v2.x;
			float num2 = v1.z - v2.z;
			return Mathf.Sqrt(num * num + num2 * num2);
		}
	}
}

/*
 * Turns an order input into movement for the selected units. When at least one unit is selected,
 * the order action fired and the pointer is not over UI, it picks a target point, spreads the
 * units around it and plays a bark on the first unit. The filter is set in PreInit, which must run
 * before Run.
 */
using Components;
using Data;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
	public partial class UnitOrderSystem : DefaultSystem<EZInterWorld>
	{
		public UnitOrderSystem(EZInterWorld world) : base(world)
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
			filter = ecsFilterService.GetInterzoneSelectedUnitsFilter();
		}

		public override void Run(EcsSystems systems, float deltaTime = 0)
		{
			int selectedUnitsCount = filter.GetEntitiesCount();
			if (selectedUnitsCount == 0)
			{
				return;
			}

			if (!inputService.GetCurrentInputState().unitOrder.performed || uiService.IsPointerOverUI(true))
			{
				return;
			}

			Vector3 posAtPointer = terrainService.GetPositionAtPointer();
			// The terrain point is replaced by the physics hit only when the pointer is over a
			// ruin visual in this world whose parent POI has metadata and keeps its main nav graph
			// in session.
			if (selectEntityService.EntityBelowPointer(out var entity) &&
			    entity.GetGlobalEcsWorld() == world &&
			    world.HasRuinVisualComponent(entity, out var ruin) &&
			    world.HasPOIComponent(ruin.parent, out var poi) &&
			    poi.hasMetadata &&
			    poiService.GetPOI(ruin.parent).keepMainNavGraphInSession &&
			    Physics.Raycast(gameplayCameraService.CreateRayAtPointer(), out var hitInfo))
			{
				posAtPointer = hitInfo.point;
			}

			unitService.MoveAndDistributeUnits(posAtPointer, filter);
			int unit0 = filter.GetRawEntities()[0];
			// Several selected units get one bark id and a single unit gets the other; the return
			// stops both from playing.
			if (selectedUnitsCount > 1)
			{
				audioService.PlayBarkByEntity(698481034, unit0);
				return;
			}

			if (selectedUnitsCount > 0)
			{
				audioService.PlayBarkByEntity(227435890, unit0);
			}
		}
	}
}

/*
 * Turns the zone's state into a production factor and warning flags for each building. Init
 * subscribes to zone-state dirtiness, finished buildings and radiation changes, and each
 * subscription only sets trigger. Run recalculates every matching building when trigger is set or
 * the zone data is still dirty. Within one pass, results are computed once per entity definition
 * id and cached in tempBuildingTypeInfluenceMap. They are then written into DeBuffComponent and
 * BuildingWarningComponent, and dirty marks are raised only where a value changed.
 */
using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;
using Service;
using Service.ZoneState;
using UnityEngine;
using static Components.BuildingWarningComponent;

namespace Systems
{
	public partial class BuffSystem_ZoneStateInfluenceSystem : EntityManager.DefaultSystem<EZEcsWorld>
	{
		private partial struct InfluenceData
		{
			public InfluenceData( float productionInfluence, int warningFlags )
			{
				this.productionInfluence = productionInfluence;
				this.warningFlags = warningFlags;
			}
		}

		public BuffSystem_ZoneStateInfluenceSystem( EZEcsWorld world )
			: base( world )
		{
			// Cache keyed by entity definition id, rebuilt from empty on each recalculation.
			tempBuildingTypeInfluenceMap = new Dictionary<int, InfluenceData>();
		}

		public override void PreInit( EcsSystems systems )
		{
			filterProductionBuildings = world.Filter<ZoneStateInfluenceComponent>()
											 .Inc<EntityDefinitionComponent>()
											 .Inc<DeBuffComponent>()
											 .Inc<TransformComponent>()
											 .TagsSet( 536870913ul )
											 .TagsNotSet( EntityTagBits.MARKED_FOR_DESTRUCTION )
											 .End<FilterDataZoneStateInfluence>( 512 );
		}

		public override void Init( EcsSystems systems )
		{
			// Fetched in Init, which therefore has to run before Run.
			zoneStateData = zoneStateService.GetZoneStateData( world.ZoneID );

			// Starts true so the first Run computes every building once, even before any event has
			// fired.
			trigger = true;
			zoneStateData.dirtyObservable.SubscribeTo( this, _ => trigger = true );

			buildingService.GetNewBuildingFinishedObservable().SubscribeTo( this, _ => trigger = true );

			// The radiation value itself is ignored; any emission just requests a recalculation.
			radiationService._GetZoneRadiationData( world.ZoneID ).radiation.SubscribeTo( this, radiationValue =>
				{
					trigger = true;
				} );
		}

		public override void Run( EcsSystems systems, float dt = 0.0f )
		{
			if( zoneStateData.dirtyObservable.IsDirty == true || trigger == true )
			{
				HandleProductionBuildings();
				trigger = false;
			}
		}

		

		private void HandleProductionBuildings()
		{
			// Cleared so that cached results never outlive the zone state they were computed from.
			tempBuildingTypeInfluenceMap.Clear();

			foreach( (int entity, FilterDataZoneStateInfluence component) in filterProductionBuildings )
			{
				ref ZoneStateInfluenceComponent zonestateInfluenceComponent = ref component.GetZoneStateInfluenceComponent();
				ref DeBuffComponent deBuffComponent = ref component.GetDeBuffComponent();
				EntityDefinitionComponent entityDefinitionComponent = component.GetEntityDefinitionComponent();

				// The first building of each definition computes the entry. With ten buildings of
				// one type, CalculateZoneStateProductionInfluence and CreateZoneStateWarningFlag
				// run once and the other nine reuse the result. This relies on all buildings of
				// one definition having the same ZoneStateInfluenceComponent values.
				if( tempBuildingTypeInfluenceMap.TryGetValue( entityDefinitionComponent.entityDefinitionID, out InfluenceData influenceEntry ) == false )
				{
					influenceEntry = new InfluenceData();
					influenceEntry.productionInfluence = zoneStateData.CalculateZoneStateProductionInfluence( zonestateInfluenceComponent );
					influenceEntry.warningFlags = CreateZoneStateWarningFlag( zonestateInfluenceComponent );

					tempBuildingTypeInfluenceMap[entityDefinitionComponent.entityDefinitionID] = influenceEntry;
				}

				bool debuffDirty = false;

				if( deBuffComponent.CurrentZoneStateInfluenceFactor != influenceEntry.productionInfluence )
				{
					deBuffComponent.CurrentZoneStateInfluenceFactor = influenceEntry.productionInfluence;
					debuffDirty = true;
				}

				if( influenceEntry.warningFlags > 0 )
				{
					// The warning component is only created when there are flags to set. A true
					// return from SetZoneStateWarningFlags counts as a change.
					if( world.GetOrAddBuildingWarningComponent( entity ).SetZoneStateWarningFlags( influenceEntry.warningFlags ) == true )
					{
						world.MarkDirtyBuildingWarningComponent( entity );
						debuffDirty = true;
					}
				}
				else if( world.HasBuildingWarningComponent( entity ) == true )
				{
					// There are no zone-state flags now. An existing component has its zone-state
					// flags cleared, and it is deleted once it holds no warnings of any kind.
					ref BuildingWarningComponent buildingWarningComponent = ref world.GetBuildingWarningComponent( entity );
					if( buildingWarningComponent.SetZoneStateWarningFlags( 0 ) == true )
					{
						world.MarkDirtyBuildingWarningComponent( entity );
						debuffDirty = true;
					}

					if( buildingWarningComponent.HasWarnings() == false )
					{
						world.DelBuildingWarningComponent( entity );
					}
				}

				if( debuffDirty == true )
				{
					// A change to either the factor or the warnings marks the DeBuffComponent
					// dirty through MWAGlobal.
					MWAGlobal.MarkDirtyDeBuffComponent( entity );
				}
			}
		}

		/// <summary>
		/// Builds the flag set by OR-ing one bit per condition. For example, a drought influence of
		/// 0.8 with a drought value of 0.5 sets Drought_ProductionInfluence, while an influence of
		/// 1.0 never does.
		/// </summary>
		private int CreateZoneStateWarningFlag( ZoneStateInfluenceComponent zoneInfluence )
		{
			int zoneStateWarningFlag = (int)StaticWarningFlags.None;

			if( zoneInfluence.productionDroughtInfluence < 1.0f && zoneStateData.GetValue( ZoneState.Drought ) > 0.0f )
			{
				zoneStateWarningFlag |= (int)StaticWarningFlags.Drought_ProductionInfluence;
			}

			if( zoneStateData.GetValue( ZoneState.Epidemic ) > 0.0f )
			{
				zoneStateWarningFlag |= (int)StaticWarningFlags.Epidemic;
			}

			if( zoneStateData.GetValue( ZoneState.Locusts ) > 0.0f )
			{
				zoneStateWarningFlag |= (int)StaticWarningFlags.Locusts;
			}

			// Rain works the other way round: a building with zero rain influence is flagged while
			// the Raining value is below 1.
			if( zoneInfluence.productionRainInfluence == 0.0f && zoneStateData.GetValue( ZoneState.Raining ) < 1.0f )
			{
				zoneStateWarningFlag |= (int)StaticWarningFlags.Rain;
			}

			if( zoneInfluence.productionSandstormInfluence == 0.0f && zoneStateData.GetValue( ZoneState.Sandstorm ) > 0.0f )
			{
				zoneStateWarningFlag |= (int)StaticWarningFlags.Sandstorm;
			}

			if( zoneInfluence.productionSicknessInfluence == 0.0f && zoneStateData.GetValue( ZoneState.Locusts ) > 0.0f )
			{
				zoneStateWarningFlag |= (int)StaticWarningFlags.Locusts;
			}

			return zoneStateWarningFlag;
		}

		public override void Destroy( EcsSystems systems )
		{
		}
	}
}

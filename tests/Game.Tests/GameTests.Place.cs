using System.Collections.Generic;
using System.Linq;
using Components;
using Data;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Building;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // Building in zone 0, occupied in job 77: placing from the build menu, roads, construction and workers. The town
   // centre stands at (-422, 270); the houses go beside it, to the east.
   public partial class GameTests {
      const int Housing = 10545070;
      static readonly Vector3 HouseSpot = new Vector3( -402f, 0f, 270f );

      // the first building of a build menu category, in building mode; its definition. The category toggles follow
      // the four speed toggles in the settings' order (the fifth floating toggle is the first category).
      int ChooseBuilding( int category ){
         OpenBuildCategory( category );
         game.Click( "toggle_buildMenu(Clone)#1" );
         BuildingModeData mode = default;
         game.Until( () => game.Buildings.GetBuildingModeData( ref mode ), "the building mode", 10 );
         return mode.buildingDefinitionID;
      }

      void OpenBuildCategory( int category ){
         if( !game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Buildings" ) ) game.Click( "BuildMenu" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Buildings" ), "the build menu", 10 );
         game.Frames( 20 );
         // the menu opens on the category chosen last
         if( ( (UIView_ActionMenu_Buildings)game.UI.GetView( CanvasType.Ingame, "ActionMenu_Buildings" ) ).lastActiveBuildingCategory != category ){
            game.Click( "toggle_icon_floating#" + ( 5 + System.Array.IndexOf( game.Assets.GetSettings().uiSettings.buildingCategorySorting, category ) ) );
            game.Frames( 2 );
         }
      }

      int ChooseHouse() => ChooseBuilding( Housing );

      static List<int> Constructions( EZEcsWorld zone ){
         List<int> sites = new List<int>();
         foreach( (int e, _) in zone.Filter<BuildingConstructionComponent>().End<NoFilterData>( 64 ) ) sites.Add( e );
         return sites;
      }

      int Amount( int definition ) => game.ZoneQueries.GetBuildingsPerTypes( 0 ).Value.TryGetValue( definition, out List<int> list ) ? list.Count : 0;

      [Fact, Job( 79 )]
      public void BuildMenuPlacesAHouseWhosePreviewFollowsThePointer() => game.Run( () => {
         ReturnToSession();
         int house = ChooseHouse();
         BuildingModeData mode = default;
         game.Buildings.GetBuildingModeData( ref mode );
         EcsWorld misc = game.Entities.GetMiscWorld();
         foreach( float dx in new[]{ 10f, 30f } ){
            Vector3 at = new Vector3( -422f + dx, 0f, 270f );
            at.y = game.Terrain.GetHeight( XZ( at ) );
            Vector3 screen = Camera.main.WorldToScreenPoint( at );
            Assert.True( Player.InputPointer.PointAt( (int)screen.x + "," + (int)screen.y, out string problem ), problem );
            game.Frames( 3 );
            // snapped to the grid's cells
            Assert.InRange( Vector2.Distance( XZ( misc.GetTransformComponent( mode.entity )._position ), XZ( at ) ), 0f, 6f );
         }
         int before = Amount( house );
         ClickAtWorld( HouseSpot, false );
         game.Until( () => Amount( house ) == before + 1, "the house placed", 10 );
         Assert.False( game.Buildings.GetBuildingModeData( ref mode ) );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 80 )]
      public void PlacementIsRefusedOnABuildingAndOutsideTheZone() => game.Run( () => {
         ReturnToSession();
         int house = ChooseHouse();
         int before = Amount( house );
         // on the town centre: the game's fly-up says why
         game.UI.CloseView( CanvasType.Ingame, "OverlayFlyUp" );
         ClickAtWorld( new Vector3( -422f, 0f, 270f ), false );
         game.Frames( 5 );
         Assert.True( game.UI.IsViewOpen( CanvasType.Ingame, "OverlayFlyUp" ) );
         // outside the zone, on the lake west of it: the click places nothing, and the building mode goes on
         ClickAtWorld( new Vector3( -586f, 0f, 434f ), false );
         game.Frames( 5 );
         Assert.Equal( before, Amount( house ) );
         BuildingModeData mode = default;
         Assert.True( game.Buildings.GetBuildingModeData( ref mode ) );
         // Escape closes the fly-up first, then ends the building mode
         for( int i = 0; i < 3 && game.Buildings.GetBuildingModeData( ref mode ); i++ ) game.Key( UnityEngine.InputSystem.Key.Escape );
         Assert.False( game.Buildings.GetBuildingModeData( ref mode ) );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 81 )]
      public void RoadMenuDrawsARoadThatIsBuilt() => game.Run( () => {
         ReturnToSession();
         game.Click( "RoadMenu" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Roads" ), "the road menu", 10 );
         int cells = game.Roads.GetNumberOfRoadCells( 0 );
         // the second road type, which costs one of a resource for every four cells
         game.Click( "toggle_roadMenu(Clone)#2" );
         game.Frames( 5 );
         int paid = game.Inventory._GetZoneInventory( 0 ).Value[733919085];
         ClickAtWorld( new Vector3( -418f, 0f, 262f ), false );
         game.Frames( 5 );
         ClickAtWorld( new Vector3( -380f, 0f, 262f ), false );
         game.Until( () => game.Roads.GetNumberOfRoadCells( 0 ) > cells, "the road built", 10 );
         Assert.True( game.Inventory._GetZoneInventory( 0 ).Value[733919085] < paid );
         // the road runs from the town centre's edge along the house: the house is connected (255: not on building ground)
         int house = Constructions( game.Entities.GetZoneWorld( 0 ) ).Single();
         Assert.InRange( game.Roads.GetRoadConnectionToTownCenter( house, 0, false ), 1, 15 );
         game.Key( UnityEngine.InputSystem.Key.Escape );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 81 )]
      public void BuildMenuOpenedAfterTheRoadMenuStartsTheBuildingMode() => game.Run( () => {
         ReturnToSession();
         // the two menus take their pooled lists from one pool: a building's toggle must not reach the road build mode
         BuildingModeData mode = default;
         for( int i = 0; i < 3; i++ ){
            game.Click( "RoadMenu" );
            game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Roads" ), "the road menu", 10 );
            game.Frames( 20 );
            ChooseHouse();
            // a right click in the world ends the building mode
            ClickAtWorld( HouseSpot, true );
            game.Until( () => !game.Buildings.GetBuildingModeData( ref mode ), "the building mode's end", 10 );
         }
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 82 )]
      public void BuildersFinishTheHouseWithTheCostsTakenFromTheZone() => game.Run( () => {
         ReturnToSession();
         EZEcsWorld zone = game.Entities.GetZoneWorld( 0 );
         int house = Constructions( zone ).Single();
         int timer = zone.GetBuildingConstructionComponent( house ).constructionTimerEntity;
         game.Until( () => zone.GetWorkersComponent( timer ).currentWorkerAmount == 2, "the builders", 30 );
         game.Until( () => !zone.HasBuildingConstructionComponent( house ), "the house built", 60 );
         Assert.True( zone.HasTagAll( house, EntityTagBits.CONSTRUCTED ) );
         // counted as a constructed building of its type (the events' building goals, the zone queries)
         Assert.Equal( 1, game.ZoneQueries.GetConstructedBuildingAmount( 0, zone.GetEntityDefinitionComponent( house ).entityDefinitionID ) );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 83 )]
      public void CancelledConstructionGivesTheCostsBack() => game.Run( () => {
         ReturnToSession();
         Dictionary<int, int> before = new Dictionary<int, int>( game.Inventory._GetZoneInventory( 0 ).Value );
         int house = ChooseHouse();
         BuildingCostsComponent costs = (BuildingCostsComponent)game.Assets.GetEntityDefinition( house ).Components.First( c => c is BuildingCostsComponent );
         int amount = Amount( house );
         Vector3 spot = new Vector3( -402f, 0f, 290f );
         ClickAtWorld( spot, false );
         game.Until( () => Amount( house ) == amount + 1, "the second house placed", 10 );
         // the costs leave the zone's inventory when the construction starts
         game.Until( () => costs.buildingCosts.All( c => game.Inventory._GetZoneInventory( 0 ).Value[c.ResourceID] == before[c.ResourceID] - c.Amount ), "the costs taken", 10 );
         // the inspector's right button cancels: the construction runs back, then the house goes and the costs come back
         ClickAtWorld( spot, false );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the house's inspector", 10 );
         game.Click( "RightButton" );
         game.Until( () => Amount( house ) == amount, "the house gone", 60 );
         Assert.All( costs.buildingCosts, c => Assert.Equal( before[c.ResourceID], game.Inventory._GetZoneInventory( 0 ).Value[c.ResourceID] ) );
         NoErrors( errorsBefore );
      } );

      const int Woodcutting = 725911149;
      // inside a grid cell beside job 81's road: a spot on a cell's edge there may snap the footprint onto the road
      static readonly Vector3 CutterSpot = new Vector3( -390f, 0f, 258f );

      [Fact, Job( 84 )]
      public void ProfessionsMenuGivesAFinishedWorkplaceItsWorkers() => game.Run( () => {
         ReturnToSession();
         EZEcsWorld zone = game.Entities.GetZoneWorld( 0 );
         int cutter = ChooseBuilding( Woodcutting );
         int amount = Amount( cutter );
         ClickAtWorld( CutterSpot, false );
         game.Until( () => Amount( cutter ) == amount + 1, "the wood cutter placed", 10 );
         int site = Constructions( zone ).Single();
         game.Until( () => !zone.HasBuildingConstructionComponent( site ), "the wood cutter built", 120 );
         // it stands at the road of job 81: the road connection system gives it the road bonus
         game.Until( () => zone.GetDeBuffComponent( site ).IsBuffActiveStreet(), "the road bonus", 10 );
         Assert.Equal( 0, zone.GetWorkersComponent( site ).currentWorkerAmount );
         Assert.True( zone.GetBuildingWarningComponent( site ).HasNoWorkers() );
         game.Click( "ProfessionsMenu" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Professions" ), "the professions menu", 10 );
         game.Frames( 10 );
         // the wood cutters' slider, the only profession with open jobs
         game.Click( "Max" );
         game.Until( () => zone.GetWorkersComponent( site ).currentWorkerAmount > 0, "the workers", 60 );
         // with its workers it shows no warning of missing workers
         game.Frames( 2 );
         Assert.False( zone.HasBuildingWarningComponent( site, out BuildingWarningComponent warning ) && warning.HasNoWorkers() );
         // with each workplace of the profession paused, raising its target finds none to raise and gives up
         int profession = zone.GetWorkersComponent( site ).allowedProfession;
         List<int> workplaces = game.ZoneQueries.GetBuildingsForProfession( 0, profession ).Value;
         foreach( int w in workplaces ) zone.AddTag( w, EntityTagBits.PRODUCTION_PAUSED );
         try {
            Assert.True( System.Threading.Tasks.Task.Run( () => game.Workers.IncreaseWorkerTargetForProfession( 0, profession, 1 ) ).Wait( 5000 ), "raising the target never ends" );
         } finally {
            foreach( int w in workplaces ) zone.RemoveTag( w, EntityTagBits.PRODUCTION_PAUSED );
         }
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 80 )]
      public void EscapeEndsTheBuildingMode() => game.Run( () => {
         ReturnToSession();
         int house = ChooseHouse();
         int before = Amount( house );
         // one Escape ends the mode, as a right click does; the next world click places nothing
         game.Key( UnityEngine.InputSystem.Key.Escape );
         BuildingModeData mode = default;
         game.Until( () => !game.Buildings.GetBuildingModeData( ref mode ), "the building mode's end", 1 );
         ClickAtWorld( new Vector3( -402f, 0f, 290f ), false );
         game.Frames( 10 );
         Assert.Equal( before, Amount( house ) );
         NoErrors( errorsBefore );
      } );
   }
}

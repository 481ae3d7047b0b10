using System.Collections.Generic;
using System.Linq;
using Components;
using Leopotam.EcsLite;
using Service.Building;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The clay pit on zone 0's clay slot and the brick kiln that takes its clay.
   public partial class GameTests {
      const int ClayPit = 639656587, BrickKiln = -694560992, Clay = -693934943, Tools = 952357052, Brick = 1605943085;
      const int Mining = 1288729804, Production = 1478446552, ClayDigger = -650139905, BrickMaker = 2100745698;

      // the Max or Clear of the profession's row in the professions menu, clicked where it shows
      void ClickProfession( int profession, string button ){
         UIWorkerAmountSliderGlobal row = Object.FindObjectsOfType<UIWorkerAmountSliderGlobal>().First( s =>
            (int)typeof( UIWorkerAmountSliderGlobal ).GetField( "professionID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance ).GetValue( s ) == profession );
         ClickAtScreen( ShownAt( row.GetComponentsInChildren<Transform>().First( t => t.name == button ) ), false );
      }

      // a click at the world point once the pointer has rested there while the clay pit's building mode refreshes its slot
      // query (every 0.2 s)
      void ClickAfterTheSlotQuery( Vector3 where ){
         where.y = game.Terrain.GetHeight( XZ( where ) );
         Vector3 seen = Camera.main.WorldToScreenPoint( where );
         Assert.True( Player.InputPointer.PointAt( (int)seen.x + "," + (int)seen.y, out string problem ), problem );
         game.Frames( 20 );
         ClickAtWorld( where, false );
      }

      // with the clay pit and the brick kiln researched and tools for the pit in stock, a brick kiln is placed by the town
      // centre, and the zone panel's clay slot button brings the camera to one of zone 0's clay slots, where the clay pit
      // chosen in the build menu is placed; once the builders have finished both, the professions menu's Max staffs the
      // pit, whose clay goes into the zone, and the kiln, which makes bricks of it. The jobs after this one find the camera
      // where it was, the workers free again (the menu's Clear) and the build menu open
      [Fact, Job( 87 )]
      public void ClayPitPlacedOnTheClaySlotDeliversClayThatABrickKilnMakesBricksOf() => game.Run( () => {
         ReturnToFedSession();
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Minimap" ), "the HUD", 10 );
         Vector3 camera = game.GameplayCamera.GetCurrentCameraDollyPosition();
         foreach( int technology in new[]{ -521442659, 400118038 } ) game.Technologies.UnlockTechnologyImmediately( technology );
         game.Inventory.AddResourceAmount( 0, Tools, 2 );
         game.Inventory.AddResourceAmount( 0, Wood, System.Math.Max( 0, 25 - Stock( Wood ) ) );
         game.Inventory.AddResourceAmount( 0, Scrap, System.Math.Max( 0, 10 - Stock( Scrap ) ) );
         // the kiln, the production category's second building, north of the town centre
         OpenBuildCategory( Production );
         game.Click( "toggle_buildMenu(Clone)#2" );
         BuildingModeData mode = default;
         game.Until( () => game.Buildings.GetBuildingModeData( ref mode ) && mode.buildingDefinitionID == BrickKiln, "the brick kiln's building mode", 10 );
         ClickAtWorld( new Vector3( -420f, 0f, 304f ), false );
         game.Until( () => Amount( BrickKiln ) == 1, "the brick kiln placed", 10 );
         int kiln = game.ZoneQueries.GetBuildingsPerTypes( 0 ).Value[BrickKiln].Single();
         // the zone panel's first resource slot button: zone 0's clay slots
         List<Vector3> slots = new List<Vector3>();
         foreach( (int e, _) in Zone0.Filter<ResourceSlotComponent>().End<NoFilterData>( 8 ) ) slots.Add( Zone0.GetTransformComponent( e )._position );
         game.Click( "button_valueOutput#1" );
         bool Focused( Vector3 s ) => Vector2.Distance( Camera.main.WorldToScreenPoint( s ), new Vector2( 960f, 480f ) ) < 40f;
         game.Until( () => slots.Any( Focused ), "the camera on a clay slot", 10 );
         Vector3 slot = slots.First( Focused );
         Assert.Equal( ClayPit, ChooseBuilding( Mining ) );
         ClickAfterTheSlotQuery( slot );
         game.Until( () => Amount( ClayPit ) == 1, "the clay pit placed", 10 );
         int pit = game.ZoneQueries.GetBuildingsPerTypes( 0 ).Value[ClayPit].Single();
         Assert.InRange( Vector2.Distance( XZ( Zone0.GetTransformComponent( pit )._position ), XZ( slot ) ), 0f, 10f );
         game.GameplayCamera.SetCameraDollyPosition( camera );
         game.Until( () => !Zone0.HasBuildingConstructionComponent( pit ) && !Zone0.HasBuildingConstructionComponent( kiln ), "the clay pit and the kiln built", 240 );
         // Max gives the pit its workers, then its clay, then the kiln its workers, who take the clay (and a wood) for bricks
         game.Click( "ProfessionsMenu" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Professions" ), "the professions menu", 10 );
         game.Frames( 10 );
         ClickProfession( ClayDigger, "Max" );
         game.Until( () => Zone0.GetWorkersComponent( pit ).currentWorkerAmount > 0, "the clay pit's workers", 60 );
         int clay = Stock( Clay );
         game.Until( () => Stock( Clay ) >= clay + 2, "the clay in the zone", 120 );
         ClickProfession( BrickMaker, "Max" );
         int bricks = Stock( Brick );
         game.Until( () => Stock( Brick ) >= bricks + 2, "the bricks", 120 );
         ClickProfession( BrickMaker, "Clear" );
         ClickProfession( ClayDigger, "Clear" );
         game.Until( () => Zone0.GetWorkersComponent( pit ).currentWorkerAmount == 0 && Zone0.GetWorkersComponent( kiln ).currentWorkerAmount == 0, "the workers free again", 60 );
         CloseProfessionsMenu();
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      // job 87's clay pit takes its clay slot: the zone panel's clay slot button (each click goes on to the next slot)
      // selects the pit, whose inspector opens, and a second pit beside it, with the slot in reach, is refused with a
      // fly-up; once the pit is demolished from its inspector the slot is free again and a pit is placed beside the old
      // one, whose construction, cancelled from its inspector, frees the slot for the later jobs
      [Fact, Job( 88 )]
      public void ClayPitTakesItsSlotUntilItIsDemolished() => game.Run( () => {
         ReturnToFedSession();
         Vector3 camera = game.GameplayCamera.GetCurrentCameraDollyPosition();
         game.Inventory.AddResourceAmount( 0, Tools, 2 );
         game.Inventory.AddResourceAmount( 0, Wood, System.Math.Max( 0, 20 - Stock( Wood ) ) );
         int pit = game.ZoneQueries.GetBuildingsPerTypes( 0 ).Value[ClayPit].Single();
         // in the grid cell two cells east of the pit's corner: clear of its ground, with the slot in reach
         Vector3 beside = Zone0.GetTransformComponent( pit )._position + new Vector3( 10f, 0f, 2f );
         void PlaceBeside(){
            ReopenBuildMenu();
            Assert.Equal( ClayPit, ChooseBuilding( Mining ) );
            ClickAfterTheSlotQuery( beside );
            game.Frames( 5 );
         }
         for( int i = 0; i < 2 && !game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ); i++ ){
            game.Click( "button_valueOutput#1" );
            game.Frames( 30 );
         }
         Assert.True( Zone0.HasTagAll( pit, MWAGlobal.TAG_SEL ) );
         game.UI.CloseView( CanvasType.Ingame, "OverlayFlyUp" );
         PlaceBeside();
         Assert.True( game.UI.IsViewOpen( CanvasType.Ingame, "OverlayFlyUp" ) );
         Assert.Equal( 1, Amount( ClayPit ) );
         // Escape ends the building mode (job 80)
         game.Key( UnityEngine.InputSystem.Key.Escape );
         BuildingModeData mode = default;
         game.Until( () => !game.Buildings.GetBuildingModeData( ref mode ), "the building mode's end", 1 );
         RemoveWithTheInspector( Zone0.GetTransformComponent( pit )._position );
         game.Until( () => Amount( ClayPit ) == 0, "the clay pit demolished", 240 );
         CloseInspector();
         PlaceBeside();
         game.Until( () => Amount( ClayPit ) == 1, "the clay pit placed again", 10 );
         RemoveWithTheInspector( beside );
         game.Until( () => Amount( ClayPit ) == 0, "the construction cancelled", 60 );
         Assert.Equal( 0, Zone0.Filter<EntityOccupiedByComponent>().End<NoFilterData>( 8 ).GetEntitiesCount() );
         CloseInspector();
         game.GameplayCamera.SetCameraDollyPosition( camera );
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );
   }
}

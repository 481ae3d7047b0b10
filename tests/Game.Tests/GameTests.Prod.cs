using System.Collections.Generic;
using System.Linq;
using Components;
using Gamestate;
using Service.Building;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // Production, upgrade, demolition and game over in the occupied zone 0.
   public partial class GameTests {
      const int WoodCutter = 548066242, EconomyHouse = 366616147, SocietyHouse = 492910941, Wood = -28786863, Scrap = 733919085;

      EZEcsWorld Zone0 => game.Entities.GetZoneWorld( 0 );

      Vector3 Ground( float x, float z ) => new Vector3( x, game.Terrain.GetHeight( new Vector2( x, z ) ), z );

      int Stock( int resource ) => game.Inventory.GetResourceAmount( 0, resource );

      // a finished building, as the game creates an upgraded one (until builders finish what the build menu places)
      int Finished( int definition, float x, float z ) => game.Buildings.CreateBuilding( Zone0, definition, Ground( x, z ), Quaternion.identity, 1f, true );

      // room for count more of the resource in the zone's storage
      void MakeRoom( int resource, int count ){
         while( !game.Inventory.CanAdd( 0, new[]{ new Data.ResourceAmount( resource, count ) } ) ){
            Assert.True( game.Inventory.TryToRemove( 0, new[]{ new Data.ResourceAmount( resource, 1 ) }, Service.Statistics.IStatisticsService.StatisticsRemoveType.Removed ) );
         }
      }

      // the session goes on as the jobs before left it, at the fastest speed, with at least 120 food and water in the zone:
      // these jobs, and the trade route and trade jobs between them, spend game time, and its settlers are to outlive them
      // (job 96 starves them)
      void ReturnToFedSession(){
         ReturnToSession();
         game.GameTime.SetGameSpeed( Service.GameTime.GameSpeedEnum.VeryFast, true );
         foreach( int need in new[]{ Data.ModIndexAccess.res_food, Data.ModIndexAccess.res_water } ) game.Inventory.AddResourceAmount( 0, need, System.Math.Max( 0, 120 - Stock( need ) ) );
      }

      // the jobs between these (trade routes) spend their frames at the speed the session had
      void LeaveAtDefaultSpeed() => game.GameTime.SetGameSpeed( Service.GameTime.GameSpeedEnum.Default, true );

      // the building at the world point, selected with a click: its inspector opens
      void Inspect( Vector3 where ){
         ClickAtWorld( where, false );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the building's inspector", 10 );
         game.Frames( 5 );
      }

      // with its Close button, as the player closes it
      void CloseInspector(){
         if( game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ) ) game.Click( "Close" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the inspector to close", 10 );
      }

      // the harvest of a finished wood cutter (until builders finish one placed from the build menu) lands in the zone's
      // inventory cycle after cycle
      [Fact, Job( 88 )]
      public void WoodCutterDeliversWoodAgainAndAgain() => game.Run( () => {
         ReturnToFedSession();
         int cutter = Finished( WoodCutter, -400f, 300f );
         MakeRoom( Wood, 10 );
         int wood = Stock( Wood );
         game.Until( () => Stock( Wood ) == wood + 2, "the first harvest", 60 );
         game.Until( () => Stock( Wood ) == wood + 4, "the second harvest", 60 );
         Assert.True( Zone0.IsEntityValid( cutter ) );
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      // a harvest that does not fit waits, timer stopped, until there is room; then the cycle goes on
      [Fact, Job( 89 )]
      public void HarvestWaitsForRoomInTheInventoryAndTheCycleGoesOn() => game.Run( () => {
         ReturnToFedSession();
         int cutter = game.ZoneQueries.GetBuildingsPerTypes( 0 ).Value[WoodCutter].Last();
         while( game.Inventory.CanAdd( 0, new[]{ new Data.ResourceAmount( Wood, 1 ) } ) ) game.Inventory.AddResourceAmount( 0, Wood, 1 );
         int full = Stock( Wood );
         game.Until( () => Zone0.HasTagAll( cutter, EntityStateTags.readyToBeConverted ), "a finished harvest", 60 );
         float left = Zone0.GetTimerComponent( cutter ).TimeLeft;
         game.Frames( 120 );
         Assert.Equal( full, Stock( Wood ) );
         Assert.True( Zone0.HasTagAll( cutter, EntityStateTags.readyToBeConverted ) );
         Assert.Equal( left, Zone0.GetTimerComponent( cutter ).TimeLeft );
         MakeRoom( Wood, 4 );
         int room = Stock( Wood );
         // the waiting harvest lands (job 84's wood cutter, waiting too, may deliver in the same frame)
         game.Until( () => !Zone0.HasTagAll( cutter, EntityStateTags.readyToBeConverted ) && Stock( Wood ) >= room + 2, "the waiting harvest", 10 );
         MakeRoom( Wood, 4 );
         room = Stock( Wood );
         game.Until( () => Stock( Wood ) >= room + 2, "the next harvest", 60 );
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      // the inspector's upgrade button: the costs are paid, and the economy house becomes a society house
      [Fact, Job( 90 )]
      public void EconomyHouseIsUpgradedFromItsInspector() => game.Run( () => {
         ReturnToFedSession();
         int house = Finished( EconomyHouse, -440f, 250f );
         game.Inventory.AddResourceAmount( 0, Scrap, 4 );
         int scrap = Stock( Scrap ), society = Amount( SocietyHouse );
         Inspect( Ground( -440f, 250f ) );
         game.Click( "LeftButton" );
         Assert.Equal( scrap - 4, Stock( Scrap ) );
         // opened again while the builders work, the inspector shows the upgrade's tab bar
         CloseInspector();
         Inspect( Ground( -440f, 250f ) );
         Assert.NotNull( Object.FindObjectOfType<UIInspectorTabbar>() );
         game.Until( () => Amount( SocietyHouse ) == society + 1, "the upgrade", 60 );
         game.Frames( 5 );
         Assert.False( Zone0.IsEntityValid( house ) && Zone0.GetEntityDefinitionComponent( house ).entityDefinitionID == EconomyHouse );
         Assert.Equal( scrap - 4, Stock( Scrap ) );
         // the inspector, which the game turned to the new house, shows it finished (not its construction)
         UIView_Inspector inspector = Object.FindObjectOfType<UIView_Inspector>();
         Assert.IsType<UIDef_InspectorHousing>( typeof( UIView ).GetField( "currentDefinition", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance ).GetValue( inspector ) );
         // the trade jobs after this one click the Close of their own windows
         CloseInspector();
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      // of two upgrades the cancelled one is rolled back and refunded, the other finishes
      [Fact, Job( 91 )]
      public void CancelledUpgradeIsRolledBackAndRefundedWhileTheOtherFinishes() => game.Run( () => {
         ReturnToFedSession();
         IBuildingService buildings = game.Buildings;
         int kept = Finished( EconomyHouse, -440f, 300f ), cancelled = Finished( EconomyHouse, -460f, 300f );
         game.Inventory.AddResourceAmount( 0, Scrap, 8 );
         int scrap = Stock( Scrap ), society = Amount( SocietyHouse );
         game.Frames( 2 );
         buildings.UpgradeBuilding( kept );
         buildings.UpgradeBuilding( cancelled );
         game.Until( () => Zone0.HasBuildingConstructionComponent( cancelled ), "the upgrade's construction", 10 );
         buildings.ToggleBuildingConstructionCancellation( cancelled );
         game.Until( () => Amount( SocietyHouse ) == society + 1 && !Zone0.HasBuildingConstructionComponent( cancelled ), "both upgrades to end", 60 );
         Assert.Equal( scrap - 4, Stock( Scrap ) );
         Assert.Equal( EconomyHouse, Zone0.GetEntityDefinitionComponent( cancelled ).entityDefinitionID );
         Assert.False( Zone0.HasTagSome( cancelled, EntityStateTags.destroying | EZ2EnumPool.TagEnum.BuildingUpgradeStart | EntityTagBits.DECONSTRUCTING ) );
         game.Frames( 60 );
         Assert.Equal( society + 1, Amount( SocietyHouse ) );
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      // the inspector's demolish button: the building goes, and its costs come back times the destroy factor. The inspector,
      // left open, closes as the building goes; open at the deletion, its destruction callback's close unsubscribed the
      // subscriptions the entity manager's destruction loop still walked, which logged DataWatch-Problem
      [Fact, Job( 92 )]
      public void EconomyHouseIsDemolishedFromItsInspectorWithHalfItsCostsBack() => game.Run( () => {
         ReturnToFedSession();
         int house = Finished( EconomyHouse, -420f, 320f );
         int houses = Amount( EconomyHouse );
         MakeRoom( Wood, 15 );
         int wood = Stock( Wood );
         Inspect( Ground( -420f, 320f ) );
         game.Click( "RightButton" );
         // the inspector is left open while the house comes down
         game.Until( () => Amount( EconomyHouse ) == houses - 1, "the demolition", 60 );
         game.Frames( 2 );
         Assert.False( game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ) );
         Assert.False( Zone0.IsEntityValid( house ) && Zone0.GetEntityDefinitionComponent( house ).entityDefinitionID == EconomyHouse );
         // 10 wood, destroy factor 0.5; the wood cutter of job 88 adds 2 a harvest meanwhile
         int back = Stock( Wood ) - wood;
         Assert.True( back >= 5 && ( back - 5 ) % 2 == 0, back + " wood back" );
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      // a wood cutter beside a wood cuts a tree down: the tree falls once its iterations are used up, and the cutter
      // goes on to the next tree (not to the fallen one again)
      [Fact, Job( 92 )]
      public void TreeUsedUpByTheWoodCutterFallsAndTheCutterGoesOn() => game.Run( () => {
         ReturnToFedSession();
         int cutter = Finished( WoodCutter, -262f, 8f ), tree = -1;
         EZVegetationWorld vegetation = game.Entities.GetVegetationWorld( 0 );
         bool Cuts( System.Func<int, bool> which ){
            MakeRoom( Wood, 4 );
            return Zone0.HasTargetComponent( cutter, out TargetComponent target ) && which( target.targetEntity );
         }
         game.Until( () => Cuts( t => ( tree = t ) >= 0 ), "the first tree", 60 );
         game.Until( () => Cuts( t => t != tree ), "the next tree", 120 );
         Assert.False( vegetation.IsEntityValid( tree ) );
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      // the society house that job 91 upgraded, demolished from its inspector: a house is placed from the build menu where it
      // stood, and again where that one's construction was cancelled. The ground plane system backs up the ground once, when
      // a building is placed, and the demolition or the cancellation writes it back (the backup taken anew each frame held
      // the building's own ground, so the placement there was refused as wrong ground)
      [Fact, Job( 92 )]
      public void HouseIsPlacedAgainWhereADemolishedHouseAndACancelledConstructionStood() => game.Run( () => {
         ReturnToFedSession();
         int society = Amount( SocietyHouse );
         RemoveWithTheInspector( Ground( -440f, 300f ) );
         CloseInspector();
         game.Until( () => Amount( SocietyHouse ) == society - 1, "the demolition", 60 );
         int house = ChooseHouse();
         foreach( Data.ResourceAmount c in ( (BuildingCostsComponent)game.Assets.GetEntityDefinition( house ).Components.First( c => c is BuildingCostsComponent ) ).buildingCosts ){
            game.Inventory.AddResourceAmount( 0, c.ResourceID, System.Math.Max( 0, c.Amount - Stock( c.ResourceID ) ) );
         }
         int houses = Amount( house );
         foreach( string where in new[]{ "where the society house stood", "where the construction stood" } ){
            if( where != "where the society house stood" ) ChooseHouse();
            ClickAtWorld( Ground( -440f, 300f ), false );
            game.Until( () => Amount( house ) == houses + 1, "the house placed " + where, 10 );
            RemoveWithTheInspector( Zone0.GetTransformComponent( Constructions( Zone0 ).Single() )._position );
            CloseInspector();
            game.Until( () => Amount( house ) == houses, "the construction cancelled", 60 );
         }
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      // nobody grows food in zone 0: its settlers starve and GameOverGS opens its dialog; the dialog's Continue
      // leaves the game over screen, whose pause menu button opens the pause menu without its save button, and its
      // load button loads the newest save back into a running session
      [Fact, Job( 96 )]
      public void GameOverOpensItsDialogWhenTheLastSettlerDiedAndLeadsToALoad() => game.Run( () => {
         if( !( game.Gamestates.Current is GameOverGS ) ) ReturnToSession();
         game.GameTime.SetGameSpeed( Service.GameTime.GameSpeedEnum.VeryFast, true );
         game.UntilGamestate<GameOverGS>( 600 );
         Assert.Equal( 0, Stock( Data.ModIndexAccess.res_adult ) + Stock( Data.ModIndexAccess.res_child ) );
         // the adults who starved count in the zone's statistics as consumed (today's and the days' before)
         int ConsumedAdults( Service.Statistics.IStatisticsService.DailyStatisticsData day ) =>
            day.resourceStats.TryGetValue( Data.ModIndexAccess.res_adult, out var adults ) ? adults.consumed : 0;
         Assert.True( game.Statistics.GetDailyStatisticsHistoryForZone( 0 ).Append( game.Statistics.GetCurrentDailyStatisticsForZone( 0 ) ).Sum( ConsumedAdults ) > 0 );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Dialog, "GameOverDialog" ), "the game over dialog", 10 );
         game.Click( "Continue" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Dialog, "GameOverDialog" ), "the dialog to close", 10 );
         Assert.IsType<GameOverGS>( game.Gamestates.Current );
         game.Click( "PauseMenuButton" );
         game.UntilGamestate<PauseMenuGS>( 10 );
         // continue, new game, load, options, intro, roadmap, quit
         Assert.Equal( 7, Object.FindObjectsOfType<UIButton>().Count( b => b.name == "mm_floatingButton_main" && b.isActiveAndEnabled ) );
         LoadNewestSave( "mm_floatingButton_main#3" );
         game.Frames( 90 );
         Assert.IsType<SessionGS>( game.Gamestates.Current );
         NoErrors( errorsBefore );
      } );
   }
}

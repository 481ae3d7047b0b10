using System.Linq;
using Assets;
using Components;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // Building jobs found wanting by use: the open inspector switched between buildings, a house's inhabitants,
   // the inspectors of the gathering hut and the depots.
   public partial class GameTests {
      // the open inspector, clicked over from job 84's wood cutter to job 82's house and back, shows the wood cutter's
      // production rows again: the production output handed out again from the pool keeps what its Initialize set up
      [Fact, Job( 87 )]
      public void OpenInspectorClickedOverAndBackShowsTheProductionRowsAgain() => game.Run( () => {
         ReturnToSession();
         foreach( (Vector3 at, int rows) in new[]{ ( CutterSpot, 1 ), ( HouseSpot, 0 ), ( CutterSpot, 1 ) } ){
            Inspect( at );
            UIProductionProgressOutput[] production = Object.FindObjectsOfType<UIProductionProgressOutput>();
            Assert.Equal( rows, production.Length );
            Assert.All( production, p => Assert.Equal( Wood, p.OutputResourceID ) );
            Assert.Equal( rows, Object.FindObjectsOfType<UIResourceOutput>().Count( r => r.name == "Output" ) );
            Assert.Equal( rows, Object.FindObjectsOfType<UIResourceOutput>().Count( r => r.name == "Capacity" ) );
         }
         CloseInspector();
         NoErrors( errorsBefore );
      } );

      // job 82's house, finished without inhabitants of its own, takes the zone's settlers up to its room: its inspector
      // shows them
      [Fact, Job( 87 )]
      public void FinishedHouseTakesItsInhabitantsFromTheZoneUpToItsRoom() => game.Run( () => {
         ReturnToSession();
         int house = game.ZoneQueries.GetBuildingsPerTypes( 0 ).Value[EconomyHouse].First();
         Inspect( HouseSpot );
         string shown = Shown( Object.FindObjectOfType<UIInhabitantsOutput>(), "Amount/Label" );
         Components.BuildingInhabitantsComponent inhabitants = Zone0.GetBuildingInhabitantsComponent( house );
         int housed = inhabitants.adultSettlerCount + inhabitants.childSettlerCount;
         Assert.Equal( housed + "/6", shown );
         Assert.InRange( housed, 1, 6 );
         // the settler service counts them among the zone's settlers given a home
         Service.Settler.SettlerZoneData settlers = game.Settlers.GetSettlerZoneData( 0 );
         Assert.InRange( inhabitants.adultSettlerCount, 0, settlers.distributedAdults );
         Assert.InRange( inhabitants.childSettlerCount, 0, settlers.distributedChildren );
         Assert.InRange( settlers.distributedAdults, 0, Stock( Data.ModIndexAccess.res_adult ) );
         CloseInspector();
         NoErrors( errorsBefore );
      } );

      // a child of job 82's house dies while no child is homeless, and a second house, one with adults and children among
      // its settlers, is demolished: job 82's house, with one place left, takes only one of those who lost their home
      [Fact, Job( 87 )]
      public void DemolishedHousesSettlersMoveIntoTheOtherHouseUpToItsRoom() => game.Run( () => {
         ReturnToFedSession();
         int house = game.ZoneQueries.GetBuildingsPerTypes( 0 ).Value[EconomyHouse].First();
         int Housed(){
            Components.BuildingInhabitantsComponent inhabitants = Zone0.GetBuildingInhabitantsComponent( house );
            return inhabitants.adultSettlerCount + inhabitants.childSettlerCount;
         }
         int second = Finished( EconomyHouse, -420f, 320f );
         game.Frames( 2 );
         Assert.True( game.Inventory.TryToRemove( 0, new[]{ new Data.ResourceAmount( Data.ModIndexAccess.res_child, 1 ) }, Service.Statistics.IStatisticsService.StatisticsRemoveType.Removed ) );
         Assert.Equal( 5, Housed() );
         int houses = Amount( EconomyHouse );
         game.Buildings.DestructBuilding( second );
         game.Until( () => Amount( EconomyHouse ) == houses - 1, "the demolition", 60 );
         game.Frames( 2 );
         Assert.Equal( 6, Housed() );
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      const int Gathering = 1113809751;
      // east of job 84's wood cutter, clear of the other jobs' buildings
      static readonly Vector3 HutSpot = new Vector3( -360f, 0f, 280f );

      // the gathering hut, placed from the build menu and built, and the landing stage (a depot): their inspectors show
      // the rows with the icons of their own query types (the bushes the hut needs, the workplaces whose goods the stage
      // stores), and nothing throws (the UI data listed the value of QueryType's alias Tree twice, so that from
      // Vegetation_Aggressive on each type found the entry before its own, whose icon the base mod lacked)
      [Fact, Job( 92 )]
      public void GatheringHutsAndLandingStagesInspectorsShowTheirRows() => game.Run( () => {
         ReturnToFedSession();
         Vector3 before = game.GameplayCamera.GetCurrentCameraDollyPosition();
         // the Home key brings the town centre into view, the hut's spot and the landing stage beside it
         Home();
         int hut = ChooseBuilding( Gathering );
         int amount = Amount( hut );
         ClickAtWorld( HutSpot, false );
         game.Until( () => Amount( hut ) == amount + 1, "the gathering hut placed", 10 );
         int built = game.ZoneQueries.GetBuildingsPerTypes( 0 ).Value[hut].Last();
         game.Until( () => !Zone0.HasBuildingConstructionComponent( built ), "the gathering hut built", 120 );
         Sprite Icon( QueryType type ) => game.Assets.GetSprite( EZ2EnumPool.EZ2EnumPoolUIData.GenerateBaseStringIdentifierForEnum( typeof( QueryType ), type ).ToID() );
         Inspect( HutSpot );
         Assert.Contains( Object.FindObjectsOfType<UIResourceOutput>(), r => r.name == "resourceOutput_required" && r.IconOutput.sprite == Icon( QueryType.Bush ) );
         CloseInspector();
         Inspect( Ground( -492f, 328f ) );
         Assert.Contains( Object.FindObjectsOfType<UIValueOutput>(), v => v.IconOutput.sprite == Icon( QueryType.QTSlow ) );
         CloseInspector();
         game.GameplayCamera.SetCameraDollyPosition( before );
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );
   }
}

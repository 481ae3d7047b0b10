using System.Linq;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // Building jobs found wanting by use (issue 39): the open inspector switched between harvest buildings, a house's
   // inhabitants.
   public partial class GameTests {
      // the open inspector, clicked over to a second wood cutter and back to job 84's, shows each one's production rows
      // (the pooled production output is handed out again initialized)
      [Fact, Job( 87 )]
      public void OpenInspectorSwitchesBetweenHarvestBuildingsWithTheirProductionRows() => game.Run( () => {
         ReturnToFedSession();
         int cutters = Amount( WoodCutter );
         Vector3 spot = new Vector3( -372f, 0f, 288f );
         int first = game.ZoneQueries.GetBuildingsPerTypes( 0 ).Value[WoodCutter].First(), second = Finished( WoodCutter, spot.x, spot.z );
         game.Frames( 2 );
         foreach( (Vector3 at, int cutter) in new[]{ ( CutterSpot, first ), ( spot, second ), ( CutterSpot, first ) } ){
            Inspect( at );
            UIProductionProgressOutput production = Object.FindObjectsOfType<UIProductionProgressOutput>().Single();
            Assert.Equal( cutter, typeof( UIProductionProgressOutputBase ).GetField( "entity", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance ).GetValue( production ) );
            Assert.Equal( Wood, production.OutputResourceID );
            Assert.Single( Object.FindObjectsOfType<UIResourceOutput>(), r => r.name == "Output" );
            Assert.Single( Object.FindObjectsOfType<UIResourceOutput>(), r => r.name == "Capacity" );
         }
         CloseInspector();
         // the jobs after this one count the harvests of the wood cutters of jobs 84 and 88
         game.Buildings.DestructBuilding( second );
         game.Until( () => Amount( WoodCutter ) == cutters, "the second wood cutter gone", 60 );
         LeaveAtDefaultSpeed();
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
   }
}

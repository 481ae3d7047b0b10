using System.Linq;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // Building jobs found wanting by use (issue 39): the open inspector switched between buildings, a house's inhabitants.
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
   }
}

using System.Linq;
using Components;
using Leopotam.EcsLite;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The building inspector as the player opens it.
   public partial class GameTests {
      // the inspector of job 88's wood cutter, opened with a click, shows its production: output, state and progress; it
      // marks the tree in the cutter's area, which loses the mark when the inspector closes
      [Fact, Job( 89 )]
      public void WoodCutterInspectorShowsItsProduction() => game.Run( () => {
         ReturnToFedSession();
         game.Entities.CreateRandomTree( 0, Ground( -410f, 300f ) );
         game.Frames( 2 );
         Inspect( Ground( -400f, 300f ) );
         UIProductionProgressOutput production = Object.FindObjectOfType<UIProductionProgressOutput>();
         Assert.NotNull( production );
         Assert.Equal( Wood, production.OutputResourceID );
         Assert.NotEqual( 0, AreaHighlights() );
         CloseInspector();
         game.Frames( 2 );
         Assert.Equal( 0, AreaHighlights() );
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      // two production inspectors opened one after the other, two water points' (converters, finished and taken back
      // here): each shows its recipe's output, four water, although the production output that the first inspector
      // returned to the pool is handed out again
      [Fact, Job( 89 )]
      public void ProductionInspectorsOpenedOneAfterTheOtherEachShowTheirOutput() => game.Run( () => {
         ReturnToFedSession();
         int amount = Amount( WaterPoint );
         Vector3[] spots = { Ground( -380f, 295f ), Ground( -380f, 320f ) };
         foreach( Vector3 spot in spots ) Finished( WaterPoint, spot.x, spot.z );
         foreach( Vector3 spot in spots ){
            Inspect( spot );
            Assert.Equal( "4", Shown( Object.FindObjectsOfType<UIResourceOutput>().Single( r => r.name == "Output" ), "Label" ) );
            CloseInspector();
         }
         foreach( Vector3 spot in spots ) RemoveWithTheInspector( spot );
         game.Until( () => Amount( WaterPoint ) == amount, "the water points demolished", 60 );
         CloseInspector();
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      // the entities of zone 0 and its vegetation highlighted in another colour than the selection's: a building area's
      int AreaHighlights(){
         int count = 0;
         foreach( EcsWorld world in new EcsWorld[]{ Zone0, game.Entities.GetVegetationWorld( 0 ) } ){
            foreach( (int e, _) in world.Filter<HighlightingComponent>().End<NoFilterData>( 64 ) ){
               if( ((IGlobalEcsWorld)world).GetHighlightingComponent( e ).color != HighlightingComponent.HighlightingColor.Selected ) count++;
            }
         }
         return count;
      }
   }
}

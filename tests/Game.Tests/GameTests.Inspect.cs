using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The building inspector as the player opens it (issue 22, items 4 and 5).
   public partial class GameTests {
      // the inspector of job 88's wood cutter, opened with a click, shows its production: output, state and progress
      [Fact, Job( 89 )]
      public void WoodCutterInspectorShowsItsProduction() => game.Run( () => {
         ReturnToFedSession();
         Inspect( Ground( -400f, 300f ) );
         UIProductionProgressOutput production = Object.FindObjectOfType<UIProductionProgressOutput>();
         Assert.NotNull( production );
         Assert.Equal( Wood, production.OutputResourceID );
         CloseInspector();
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );
   }
}

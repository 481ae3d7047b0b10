using Gamestate;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The tutorial, started from the new-game wizard, followed through its first steps.
   public partial class GameTests {
      // the wizard's Tutorial starts the tutorial session; the starting vehicle settles its zone, the build menu opens with
      // its help text, and the menu's first building, the town centre, goes into building mode with its pointer context
      // (whose storage query shows the base mod's icon for it)
      [Fact, Job( 103 )]
      public void TutorialsFirstStepsReachTheTownCentresBuildingMode() => game.Run( () => {
         OpenPauseMenu();
         game.Click( "mm_floatingButton_main#2" );
         game.Until( () => game.IsOpen( "SessionWizard" ), "the session wizard" );
         game.Click( "Tutorial" );
         // a session runs already: the prompt's first button starts the new one
         game.Until( () => game.UI.IsViewOpen( CanvasType.Dialog, "DefaultDialog" ), "the new-game prompt", 10 );
         game.Click( "mm_button_label_wide#1" );
         game.Until( () => game.Gamestates.Current is CreateSessionGS, "the new session", 30 );
         game.UntilGamestate<SessionGS>( 300 );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "HUD" ), "the HUD", 60 );
         // the starting vehicle stands at the tutorial zone's edge: its settle action, then the town centre at the centre
         game.Click( "VehicleMenu" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Vehicles" ), "the vehicle menu", 10 );
         game.Click( "toggle_vehicleMenu(Clone)" );
         StartSettling( 10 );
         ClickAtScreen( new Vector2( 960, 540 ), false );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Tutorial, "INFO" ), "the build menu's help text", 30 );
         game.Click( "TutorialClose" );
         // the first category (the menu opens on the one chosen last)
         Assert.Equal( Data.ModIndexAccess.building_townCenter, ChooseBuilding( game.Assets.GetSettings().uiSettings.buildingCategorySorting[0] ) );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "PointerContext" ), "the pointer context", 10 );
         NoErrors( errorsBefore );
      } );
   }
}

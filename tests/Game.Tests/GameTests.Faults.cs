using System.Linq;
using Gamestate;
using GentlyUI.UIElements;
using Service.GameTime;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // Faults of a running session found by use: the HUD's speed toggles, the HUD after a load.
   public partial class GameTests {
      [Fact, Job( 73 )]
      public void GameSpeedTogglesAreExclusiveAndSetTheSpeed() => game.Run( () => {
         ReturnToSession();
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Timeline" ), "the HUD's timeline", 10 );
         game.Click( "toggle_icon_floating#1" );
         Assert.Equal( GameSpeedEnum.Paused, game.GameTime.GetGameSpeed() );
         game.Click( "toggle_icon_floating#4" );
         // the speed that is on stays on when clicked again
         game.Click( "toggle_icon_floating#4" );
         Assert.Equal( GameSpeedEnum.VeryFast, game.GameTime.GetGameSpeed() );
         Assert.Equal( new[]{ false, false, false, true },
            game.UI.GetView( CanvasType.Ingame, "Timeline" ).GetComponentsInChildren<GMToggle>().Select( t => t.IsOn ) );
         game.Click( "toggle_icon_floating#2" );
         Assert.Equal( GameSpeedEnum.Default, game.GameTime.GetGameSpeed() );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 97 )]
      public void LoadFromTheMainMenuKeepsTheHUDOpen() => game.Run( () => {
         OpenPauseMenu();
         // the main menu's load list, newest first
         game.Click( "mm_floatingButton_main#4" );
         game.Frames( 10 );
         game.Click( "mm_button_labelIcon#1" );
         game.Until( () => game.Gamestates.Current is LoadSessionGS, "the load", 30 );
         game.UntilGamestate<SessionGS>( 300 );
         game.Frames( 30 );
         Assert.True( game.UI.IsViewOpen( CanvasType.Ingame, "HUD" ), "the HUD was closed again" );
         NoErrors( errorsBefore );
      } );
   }
}

using System.Linq;
using Gamestate;
using GentlyUI.UIElements;
using Player;
using Service.GameTime;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // Faults of a running session found by use: the HUD's speed toggles, the path preview of a selected vehicle, the HUD
   // after a load.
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

      [Fact, Job( 74 )]
      public void PathPreviewOfTheSelectedVehicleFollowsThePointer() => game.Run( () => {
         ReturnToSession();
         game.Click( "VehicleMenu" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Vehicles" ), "the vehicle menu", 10 );
         game.Click( "toggle_vehicleMenu(Clone)" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the vehicle's inspector", 10 );
         // on seed 879947 the vehicle stands on the ground between zone 0's western edge and the river: the pointer
         // over two places of that ground, as the Player's point X,Y puts it there
         foreach( Vector3 place in new[]{ new Vector3( -516f, 0f, 332f ), new Vector3( -520f, 0f, 320f ) } ){
            Vector3 screen = Camera.main.WorldToScreenPoint( new Vector3( place.x, game.Terrain.GetHeight( XZ( place ) ), place.z ) );
            Assert.True( InputPointer.PointAt( (int)screen.x + "," + (int)screen.y, out string problem ), problem );
            game.Until( () => Vector2.Distance( XZ( game.Entities.GetInterWorld().GetPathPreviewComponent( Bus() ).previewPosition ), XZ( place ) ) < 1f, "the preview at the pointer", 5 );
         }
         game.Click( "VehicleMenu" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Vehicles" ), "the vehicle menu to close", 10 );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 97 )]
      public void LoadFromTheMainMenuKeepsTheHUDOpen() => game.Run( () => {
         OpenPauseMenu();
         // the main menu's load list, newest first
         LoadNewestSave( "mm_floatingButton_main#4" );
         game.Frames( 30 );
         Assert.True( game.UI.IsViewOpen( CanvasType.Ingame, "HUD" ), "the HUD was closed again" );
         NoErrors( errorsBefore );
      } );
   }
}

using System.Linq;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The HUD's minimap.
   public partial class GameTests {
      // a right click on the HUD minimap sends the selected vehicle towards the world point under it (300 m north of zone
      // 0's landing stage: the bus comes 10 m nearer); with the camera on the
      // bus (the inspector's Focus), a right click in the world brings it back
      [Fact, Job( 85 )]
      public void MinimapRightClickSendsTheSelectedVehicle() => game.Run( () => {
         ReturnToSession();
         OpenVehicleInspector();
         int bus = Bus();
         Vector3 stage = game.Entities.GetInterWorld().GetTransformComponent( bus )._position;
         // the map shows the world's centre at its centre
         RectTransform map = Object.FindObjectsOfType<UIMinimap>().Single( m => m.transform.parent.name == "Minimap" ).MinimapViewport;
         Vector2 target = XZ( stage ) + new Vector2( 0f, 300f );
         Vector2 local = Vector2.Scale( target, new Vector2( map.rect.width / game.Terrain.GetTerrainSize().x, map.rect.height / game.Terrain.GetTerrainSize().y ) );
         ClickAtScreen( RectTransformUtility.WorldToScreenPoint( null, map.TransformPoint( local ) ), true );
         game.Until( () => Vector2.Distance( XZ( game.Entities.GetInterWorld().GetTransformComponent( bus )._position ), target ) < 290f, "the vehicle on its way to the minimap's point", 60 );
         game.Click( "Focus" );
         game.Frames( 30 );
         ClickAtWorld( stage, true );
         game.Until( () => Vector2.Distance( XZ( game.Entities.GetInterWorld().GetTransformComponent( bus )._position ), XZ( stage ) ) < 4f, "the vehicle back at the stage", 60 );
      } );
   }
}

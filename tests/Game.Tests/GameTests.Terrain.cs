using System.Threading.Tasks;
using Data;
using Framework.Services;
using Gamestate;
using Player;
using Service.Asset;
using Service.Terrain;
using UnityEngine;
using UnityEngine.InputSystem;
using UserInterface;
using Utils.DCEL;
using Xunit;

namespace Game.Tests {
   // The terrain: the TerrainBuilder kernels through GPUBuilder, and a zone occupied on the built map.
   public partial class GameTests {
      // a large zone's asset laid on a map of one 512 pixel tile (a pixel a metre), turned a quarter
      [Fact, Job( 40 )]
      public void AZonePlacedOnTheMapGivesZoneGroundInsideItsOutlineAndNoneOutside() => game.Run( () => {
         const float size = 400f, rotation = 90f, plateau = 60f;
         Task<ZoneDefinition> load = game.Assets.GetZoneDefinitionByID( 84315610 );
         game.Until( () => load.IsCompleted, "the zone definition" );
         ZoneDefinition definition = load.Result;
         GPUBuilder.ZoneData.SoilData[] soil = { new GPUBuilder.ZoneData.SoilData( EZ2EnumPool.SoilType.Standard ), new GPUBuilder.ZoneData.SoilData( EZ2EnumPool.SoilType.Pollution ) };
         GPUBuilder.ZoneData zone = new GPUBuilder.ZoneData( definition.ID, Vector2.zero, size, rotation, soil, true, true, true, plateau, 1f );
         Task<GPUBuilder.Result> build = new GPUBuilder().Build( 512, 512, new Vector2( 512, 512 ), 350f, new[]{ zone }, new Vector2[0], 10f, 75f );
         game.Until( () => build.IsCompleted, "the terrain build" );
         GPUBuilder.Result maps = build.Result;
         GroundType[] groundOf = game.Assets.GetSettings().environmentFluff.smallDetail.MeshIDToGroundType;
         Polygon outline = new DoublyConnectedEdgeList().CreatePolygon( definition.metaData.zoneOutline );
         Polygon lake = new DoublyConnectedEdgeList().CreatePolygon( definition.metaData.waterOutlines[0] );
         int inside = 0, outside = 0;
         for( float u = 0.01f; u < 1f; u += 0.02f ){
            for( float v = 0.01f; v < 1f; v += 0.02f ){
               Vector2 uv = new Vector2( u, v );
               // the zone's UV in the world as Zone.ZoneUVToWorldSpace turns it, then the map's pixel
               Vector3 world = Quaternion.Euler( 0f, rotation, 0f ) * new Vector3( ( u - 0.5f ) * size, 0f, ( v - 0.5f ) * size );
               int x = (int)( world.x + 256f ), y = (int)( world.z + 256f );
               GroundType ground = groundOf[(int)( maps.normalMap.GetPixel( x, y ).a * 255f + 0.5f )];
               float edge = outline.DistanceToNearestEdge( uv );
               // zone ground (below Bio, or forest) inside the outline, past the plateau's edge, at the plateau's height
               if( outline.ContainsPoint( ref uv ) && edge > 0.06f && lake.DistanceToNearestEdge( uv ) > 0.02f ){
                  if( lake.ContainsPoint( ref uv ) ){
                     Assert.Equal( GroundType.LAKE, ground );
                     continue;
                  }
                  Assert.True( ground == GroundType.Forest || ground > GroundType.None && ground < GroundType.Bio, ground + " inside the outline at " + uv );
                  Assert.InRange( maps.heightMap.GetPixel( x, y ).r * 350f, plateau * 0.94f, plateau + 0.1f );
                  inside++;
               } else if( !outline.ContainsPoint( ref uv ) && edge > 0.02f ){
                  Assert.False( ground < GroundType.Bio, ground + " outside the outline at " + uv );
                  outside++;
               }
            }
         }
         Assert.True( inside > 1000 && outside > 100 );
         // the map beyond the zone's square is the intermediate area's valley
         Assert.Equal( GroundType.interArea, groundOf[(int)( maps.normalMap.GetPixel( 5, 5 ).a * 255f + 0.5f )] );
         Assert.Equal( 10f, maps.heightMap.GetPixel( 5, 5 ).r * 350f, 1 );
         definition.Dispose();
         NoErrors( errorsBefore );
      } );

      // the selected vehicle's settle action, once the game offers it (waited for up to the given seconds), opens the
      // occupation, whose landing stage stands 90 frames later
      void StartSettling( float seconds ){
         game.Until( () => game.IngameUI.CanZoneOccupationBeStarted( out _ ), "the settle action", seconds );
         game.Frames( 2 );
         game.Click( "button" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "OccupyZone" ), "the occupation", 10 );
         game.Frames( 90 );
      }

      [Fact, Job( 77 )]
      public void ZoneIsOccupiedFromTheStartingVehicle() => game.Run( () => {
         ReturnToSession();
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "HUD" ), "the HUD", 30 );
         game.Click( "VehicleMenu" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Vehicles" ), "the vehicle menu", 10 );
         game.Click( "toggle_vehicleMenu(Clone)" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the vehicle's inspector", 10 );
         // on seed 879947 the starting vehicle stands on the road along zone 0's western edge; it drives on up that road
         Vector3 edge = new Vector3( -516f, 0f, 332f );
         ClickAtWorld( edge, true );
         int vehicle = Bus();
         game.Until( () => Vector2.Distance( XZ( game.Entities.GetInterWorld().GetTransformComponent( vehicle )._position ), XZ( edge ) ) < 4f, "the vehicle at the zone's edge", 30 );
         // the inspector's settle action: the landing stage is built where the preview stood, then the town centre is placed
         StartSettling( 10 );
         Assert.Equal( 1, game.ZoneQueries.GetConstructedBuildingAmount( 0, ModIndexAccess.building_landingStage ) );
         ClickAtWorld( new Vector3( -420f, 0f, 272f ), false );
         game.Until( () => game.Zones.GetZoneMetaData( 0 ).IsAlive(), "the zone to come alive", 30 );
         Assert.True( game.Zones.GetZoneMetaData( 0 ).IsZoneOccupiedByPlayer() );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "HUD" ), "the HUD", 10 );
         // the game opens the build menu, and the build and road menus' buttons take clicks now
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Buildings" ), "the build menu", 10 );
         // the build menu's help text pauses the game; its skip toggle and close end the help texts of this session
         game.Until( () => game.UI.IsViewOpen( CanvasType.Tutorial, "INFO" ), "the build menu's help text", 10 );
         Assert.Equal( Service.GameTime.GameSpeedEnum.Paused, game.GameTime.GetGameSpeed() );
         game.Click( "SkipTutorials" );
         game.Click( "TutorialClose" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Tutorial, "INFO" ), "the help text to close", 10 );
         Assert.NotEqual( Service.GameTime.GameSpeedEnum.Paused, game.GameTime.GetGameSpeed() );
         // the game runs again before the camera keys
         game.Frames( 120 );
         foreach( string menu in new[]{ "BuildMenu", "RoadMenu" } ){
            Assert.Contains( Object.FindObjectsOfType<GentlyUI.UIElements.GMToggle>(), t => t.name == menu && t.isActiveAndEnabled && t.Interactable );
         }
         // the camera keys centre the view on the landing stage at the zone's desert edge: the ground sound's lookup knows that ground
         Vector3 view = Camera.main.transform.position;
         Key[] there = { Key.A, Key.A, Key.A, Key.A, Key.A, Key.A, Key.A, Key.A, Key.A, Key.W, Key.W, Key.W, Key.W, Key.W };
         foreach( Key key in there ) game.Key( key );
         game.Frames( 30 );
         Assert.True( Physics.Raycast( Camera.main.ScreenPointToRay( new Vector3( Screen.width / 2f, Screen.height / 2f, 0f ) ), out RaycastHit centre ) );
         Assert.Equal( (int)GroundType.Desert, game.Terrain.GetGroundTypeBlockAtPoint( centre.point ) );
         foreach( Key key in there ) game.Key( key == Key.A ? Key.D : Key.S );
         game.Until( () => Vector3.Distance( Camera.main.transform.position, view ) < 0.5f, "the camera back at its view", 10 );
         NoErrors( errorsBefore );
      } );

      static Vector2 XZ( Vector3 v ) => new Vector2( v.x, v.z );

      // a click of the Player's click @X,Y (right: the right button) at the screen point where the world point is seen
      void ClickAtWorld( Vector3 world, bool right ){
         world.y = game.Terrain.GetHeight( XZ( world ) );
         ClickAtScreen( Camera.main.WorldToScreenPoint( world ), right );
      }

      // a click at the screen point, after the pointer rests there a moment, as a player's does (two frames were too
      // short for the building mode now and then: in full runs job 84's lodge was not placed, the mode left on)
      // where a UI element shows on the screen: its rectangle's centre, as the UI camera draws it
      static Vector2 ShownAt( Transform element ){
         RectTransform rect = (RectTransform)element;
         return RectTransformUtility.WorldToScreenPoint( GentlyUI.UIManager.UICamera, rect.TransformPoint( rect.rect.center ) );
      }

      void ClickAtScreen( Vector2 screen, bool right ){
         string point = (int)screen.x + "," + (int)screen.y;
         Assert.True( InputPointer.PointAt( point, out string problem ), problem );
         game.Frames( 10 );
         Assert.True( InputPointer.ClickAt( point + ( right ? " right" : "" ), out problem ), problem );
         game.Frames( 1 );
         while( InputPointer.StepClickAt() ) game.Frames( 1 );
      }
   }
}

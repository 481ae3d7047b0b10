using System.Linq;
using Service.TradeRoute;
using UnityEngine;
using UnityEngine.InputSystem;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // A trade route between two stops that the editor's map offers carries goods from the one to the other.
   public partial class GameTests {
      // zone 6 (up the road north of zone 0) is occupied from the starting vehicle with the claim costs taken from zone 0's
      // inventory at its landing stage; the route made in the editor loads water at zone 0 and unloads it at zone 6
      [Fact, Job( 95 )]
      public void TradeRouteCarriesGoodsBetweenTwoOccupiedZones() => game.Run( () => {
         ReturnToFedSession();
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Minimap" ), "the HUD", 10 );
         var world = game.Entities.GetInterWorld();
         int bus = Bus();
         Data.ResourceAmount Slot() => world.GetSlotBasedInventoryComponent( bus ).GetSlotData( 0 );
         // setup: what earlier jobs left in the vehicle goes back to zone 0, and zone 0 holds the claim costs (earlier jobs
         // build with its goods)
         for( int i = 0; i < world.GetSlotBasedInventoryComponent( bus ).slotCount; i++ ){
            int left = world.GetSlotBasedInventoryComponent( bus ).GetSlotData( i ).Amount;
            if( left > 0 ) game.Transfer.SlotToZone( bus, i, 0, left, true );
         }
         foreach( Data.ResourceAmount cost in game.Assets.GetSettings().resources.claimZoneCosts ){
            game.Inventory.AddResourceAmount( 0, cost.ResourceID, System.Math.Max( 0, cost.Amount - Stock( cost.ResourceID ) ) );
         }
         Vector3 At() => world.GetTransformComponent( bus )._position;
         // the camera keys move the view over the map (whichever way an earlier expedition's end left the camera looking),
         // held until the target's spot will be seen near the middle of the view once the camera has caught up with its keys
         var held = new System.Collections.Generic.List<Key>();
         void Hold( params Key[] keys ){
            foreach( Key key in held.Except( keys ) ) InputSystem.QueueDeltaStateEvent( Keyboard.current[key], 0f );
            foreach( Key key in keys.Except( held ) ) InputSystem.QueueDeltaStateEvent( Keyboard.current[key], 1f );
            held = keys.ToList();
         }
         // where the target will be seen, and how far it lies to the right of the view
         Vector3 Seen( Vector3 target, out float across ){
            Service.GameplayCamera.CameraRuntimeData camera = game.GameplayCamera.GetCameraRuntimeDataSnapshot();
            Vector3 from = Camera.main.transform.position + camera.targetPosition - camera.smoothedPosition;
            across = Vector3.Dot( target - from, Camera.main.transform.right );
            return Camera.main.WorldToScreenPoint( target - camera.targetPosition + camera.smoothedPosition );
         }
         void LookAt( Vector3 target, string what ){
            // a key still held when the wait fails is let go, so that the jobs after this one keep their view
            try {
               game.Until( () => {
                  Vector3 s = Seen( target, out float across );
                  Key[] keys = new[]{ across > 40f ? Key.D : across < -40f ? Key.A : Key.None, s.z <= 0f || s.y < 350f ? Key.S : s.y > 650f ? Key.W : Key.None };
                  Hold( keys.Where( k => k != Key.None ).ToArray() );
                  return held.Count == 0;
               }, what, 180 );
            } finally {
               Hold();
            }
            UntilStill( () => Camera.main.transform.position, "the camera to stop", 30 );
         }
         // zone 0's name in the zone overview brings the camera to its town centre, beside its landing stage (earlier jobs
         // leave the vehicle far away, at the camp); a camera move still running (an expedition's end flies the camera back
         // to its vehicle) ends where it was headed, and the player looks again. The camera keys bring the stage near the
         // middle of the view, and the vehicle chosen in the vehicle menu is then sent to it with a right click
         Vector3 stage = Ground( -492f, 328f );
         // the ground at the world point is on the screen
         bool OnScreen( Vector3 point ){
            Vector3 seen = Camera.main.WorldToScreenPoint( Ground( point.x, point.z ) );
            return seen.z > 0f && seen.x > 0f && seen.x < 1920f && seen.y > 0f && seen.y < 1080f;
         }
         game.Until( () => {
            if( OnScreen( stage ) ) return true;
            if( !InHub( "ZoneOverview" ) ) game.Click( "ZoneOverviewButton" );
            else game.Click( game.Zones.GetZoneMetaData( 0 ).ZoneName );
            game.Frames( 30 );
            return false;
         }, "zone 0's landing stage on the screen", 60 );
         LookAt( stage, "zone 0's landing stage in view" );
         OpenVehicleInspector();
         ClickAtWorld( stage, true );
         game.Until( () => Vector2.Distance( XZ( world.GetTransformComponent( bus )._position ), XZ( stage ) ) < 30f, "the vehicle at zone 0's landing stage", 300 );
         UntilStill( At, "the vehicle to stop at the stage", 120 );
         // at the stage the inspector's left button opens the zone's inventory: the claim costs are taken
         game.Click( "Focus" );
         game.Until( () => TryClick( "LeftButton" ), "the landing stage in reach", 10 );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TransferResources" ), "the transfer window", 10 );
         game.Click( "toggle_icon_floating#2" );
         foreach( int n in new[]{ 1, 2, 3, 6, 7 } ){
            game.Click( "resourceOutput_detailed(Clone)#" + n );
            game.Frames( 2 );
         }
         game.Key( Key.Escape );
         // on to zone 6: the camera keys bring its town centre's spot into view; a right click there sends the vehicle,
         // again from where it stops until it is in zone 6, where the settle action comes
         Vector3 spot = Ground( 324f, 1060f );
         for( int hop = 0; hop < 4 && game.Zones.GetZoneAtPosition( At() ) != 6; hop++ ){
            LookAt( spot, "zone 6's town centre in view" );
            ClickAtWorld( spot, true );
            game.Frames( 30 );
            UntilStill( At, "the vehicle to stop", 600 );
         }
         StartSettling( 600 );
         ClickAtWorld( new Vector3( 324f, 0f, 1060f ), false );
         game.Until( () => game.Zones.GetZoneMetaData( 6 ).IsAlive(), "zone 6 to come alive", 30 );
         ReturnToHUD();
         // the route in the editor: zone 0 then zone 6 from its map, the vehicle, zone 0 loading the first resource it
         // offers (water), zone 6's unload slot taking the editor's suggestion (what zone 0 loads)
         NewRouteInEditor( 0, 6 );
         game.Click( "Output#3" );
         game.Frames( 10 );
         game.Click( "Accept" );
         game.Until( () => InHub( "TradeRouteOverview" ), "the trade route overview", 10 );
         TradeRouteData route = game.TradeRoutes.GetTradeRouteData( game.TradeRoutes.GetTradeRoutes().Value.Last() );
         Assert.Equal( new[]{ 0, 6 }, route.waypoints.Select( w => w.zoneID ) );
         Assert.True( game.TradeRoutes.IsTradeRouteValid( route ) );
         Data.ResourceAmount load = route.waypoints[0].inputResources[0];
         Assert.Equal( load, route.waypoints[1].outputResources[0] );
         LeaveHub();
         // the vehicle drives to zone 0 and loads there, then to zone 6 and unloads what zone 6 has room for; the stops'
         // stock is read on the frame before (their settlers use water meanwhile)
         int before = 0;
         game.Until( () => { if( Slot().Amount > 0 ) return true; before = Stock( load.ResourceID ); return false; }, "the vehicle to load at zone 0", 900 );
         Data.ResourceAmount carried = Slot();
         Assert.Equal( load.ResourceID, carried.ResourceID );
         Assert.InRange( Stock( load.ResourceID ), before - carried.Amount - 2, before - carried.Amount );
         game.Until( () => { if( Slot().Amount < carried.Amount ) return true; before = game.Inventory.GetResourceAmount( 6, load.ResourceID ); return false; }, "the vehicle to unload at zone 6", 900 );
         int unloaded = carried.Amount - Slot().Amount;
         Assert.InRange( game.Inventory.GetResourceAmount( 6, load.ResourceID ), before + unloaded - 2, before + unloaded );
         game.Units.StopTradeRoute( bus );
         LeaveAtDefaultSpeed();
      } );

      // the button of a zone on the trade route editor's map, by its place on the map, in the order the Player finds them
      // (an earlier opening of the editor may have left a map's buttons behind it)
      string ZoneOnEditorMap( int zone ){
         System.Reflection.MethodInfo find = typeof( Player.InputScreen ).GetMethod( "FindClickTarget", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static, null, new[]{ typeof( string ), typeof( string ).MakeByRefType() }, null );
         Vector3 center = game.Zones.GetZoneCenterPosition( zone );
         Vector4 size = game.Terrain.GetTerrainSize();
         Vector2 anchor = new Vector2( center.x / size.x, center.z / size.y ) + 0.5f * Vector2.one;
         for( int n = 1; n <= 8; n++ ){
            GameObject button = (GameObject)find.Invoke( null, new object[]{ "minimap_buttonLarge#" + n, null } );
            if( button != null && Vector2.Distance( ( (RectTransform)button.transform ).anchorMin, anchor ) < 0.001f ) return "minimap_buttonLarge#" + n;
         }
         throw new Xunit.Sdk.XunitException( "zone " + zone + " is not on the editor's map" );
      }
   }
}

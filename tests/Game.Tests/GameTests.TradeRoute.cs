using System.Collections.Generic;
using System.Linq;
using Service.TradeRoute;
using UnityEngine;
using UnityEngine.InputSystem;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The trade route jobs in the occupied zone: routes made in the editor from the stops its map offers, with the
   // starting vehicle, and what the game makes of them.
   public partial class GameTests {
      [Fact, Job( 90 )]
      public void TradeRouteWithOneZoneTwiceIsRefusedWithItsError() => game.Run( () => {
         ReturnToHUD();
         int bus = Bus();
         int withErrors = game.TradeRoutes.GetTradeRouteWithErrorsCountObservable().Value;
         Data.ResourceAmount carried = game.Entities.GetInterWorld().GetSlotBasedInventoryComponent( bus ).GetSlotData( 0 );
         NewRouteInEditor( "minimap_buttonLarge", "minimap_buttonLarge" );
         game.Click( "Accept" );
         game.Until( () => InHub( "TradeRouteOverview" ), "the trade route overview", 10 );
         TradeRouteData route = game.TradeRoutes.GetTradeRouteData( game.TradeRoutes.GetTradeRoutes().Value.Last() );
         Assert.Equal( new[]{ 0, 0 }, route.waypoints.Select( w => w.zoneID ) );
         Assert.True( route.HasWarningSameWaypoints() );
         Assert.False( game.TradeRoutes.IsTradeRouteValid( route ) );
         Assert.Equal( withErrors + 1, game.TradeRoutes.GetTradeRouteWithErrorsCountObservable().Value );
         // the route stands in the overview, selected, and cannot be activated; its vehicle waits
         UITradeRouteOutput row = Open<UIView_TradeRouteOverview>().GetComponentsInChildren<UITradeRouteOutput>().Single( r => r.TradeRouteData == route );
         Assert.False( row.transform.Find( "Activate" ).GetComponent<GentlyUI.UIElements.GMButton>().Interactable );
         Assert.True( game.Entities.GetInterWorld().HasTagAll( bus, Components.UnitTags.TradeRoutePausedTag ) );
         LeaveHub();
         // the HUD's notifications tell of the route with errors
         Assert.True( Open<UIView_ZoneNotifications>().GetComponentsInChildren<Transform>().Any( t => t.name == "TradeRouteError" ) );
         // it drives to the stop and loads nothing there
         game.Frames( 600 );
         Assert.Equal( carried.Amount, game.Entities.GetInterWorld().GetSlotBasedInventoryComponent( bus ).GetSlotData( 0 ).Amount );
         NoErrors( errorsBefore );
      } );

      // a vehicle on a valid route loads at its stop, on arrival, from the zone's inventory; with no next stop that it can
      // reach (zone 1 has no landing stage) it waits
      [Fact, Job( 90 )]
      public void TradeRouteVehicleLoadsAtItsStopFromTheZonesInventory() => game.Run( () => {
         ReturnToHUD();
         var world = game.Entities.GetInterWorld();
         int bus = Bus();
         int water = Data.ModIndexAccess.res_water;
         TradeRouteWaypoint Stop( int zone, int load ){
            var stop = new TradeRouteWaypoint{ zoneID = zone, inputResources = new Data.ResourceAmount[8], outputResources = new Data.ResourceAmount[8] };
            stop.inputResources[0] = new Data.ResourceAmount( water, load );
            return stop;
         }
         TradeRouteData route = game.TradeRoutes.SaveTradeRoute( new TradeRouteData{ name = "water", waypoints = new List<TradeRouteWaypoint>{ Stop( 0, 20 ), Stop( 1, 0 ) }, vehicles = new List<int>{ bus } } );
         Assert.True( game.TradeRoutes.IsTradeRouteValid( route ) );
         int inZone = game.Inventory.GetResourceAmount( 0, water );
         game.Units.StartTradeRoute( bus, route._id );
         game.Frames( 2 );
         // nothing is loaded before the vehicle is there
         Assert.Equal( 0, world.GetSlotBasedInventoryComponent( bus ).GetSlotData( 0 ).Amount );
         game.Until( () => world.GetSlotBasedInventoryComponent( bus ).GetSlotData( 0 ).Amount == 20, "the vehicle to load", 30 );
         Assert.Equal( water, world.GetSlotBasedInventoryComponent( bus ).GetSlotData( 0 ).ResourceID );
         Assert.InRange( game.Inventory.GetResourceAmount( 0, water ), inZone - 25, inZone - 20 );
         game.Until( () => world.HasTagAll( bus, Components.UnitTags.TradeRoutePausedTag ), "the vehicle to wait", 10 );
         game.Frames( 300 );
         Assert.Equal( 20, world.GetSlotBasedInventoryComponent( bus ).GetSlotData( 0 ).Amount );
         // the vehicle leaves the route, and its load goes back to the zone, as it was before
         game.Units.StopTradeRoute( bus );
         RouteServices s = new RouteServices();
         Framework.Core.GetInstance().InjectServicesFor( s );
         Assert.Equal( 20, s.Transfer.SlotToZone( bus, 0, 0, 20, true ) );
         NoErrors( errorsBefore );
      } );

      // a route between two stops that the editor's map offers: zone 6's landing stage and zone 0's, zone 6 occupied from
      // the starting vehicle with the claim costs it took from zone 0's inventory at zone 0's landing stage; the vehicle
      // assigned in the editor carries goods from the one to the other
      [Fact, Job( 94 )]
      public void TradeRouteCarriesGoodsBetweenTwoOccupiedZones() => game.Run( () => {
         ReturnToHUD();
         var world = game.Entities.GetInterWorld();
         int bus = Bus();
         for( int i = 0; i < 3 && !TryClick( "toggle_vehicleMenu(Clone)" ); i++ ){
            game.Click( "VehicleMenu" );
            game.Frames( 20 );
         }
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the vehicle's inspector", 10 );
         game.Click( "Focus" );
         game.Key( Key.Digit3 );
         // what earlier jobs left in the vehicle goes back to zone 0, so that its slots take the claim costs
         RouteServices s = new RouteServices();
         Framework.Core.GetInstance().InjectServicesFor( s );
         for( int i = 0; i < world.GetSlotBasedInventoryComponent( bus ).slotCount; i++ ){
            int left = world.GetSlotBasedInventoryComponent( bus ).GetSlotData( i ).Amount;
            if( left > 0 ) s.Transfer.SlotToZone( bus, i, 0, left, true );
         }
         // right clicks order the vehicle; it has arrived when it stands still
         void Arrive(){
            Vector3 last = world.GetTransformComponent( bus )._position;
            for( int still = 0; still < 10; ){
               game.Frames( 1 );
               Vector3 at = world.GetTransformComponent( bus )._position;
               still = Vector3.Distance( at, last ) < 0.01f ? still + 1 : 0;
               last = at;
            }
         }
         // to the landing stage: the inspector's transfer button opens zone 0's inventory, where the claim costs are taken
         ClickAtWorld( new Vector3( -492f, 0f, 328f ), true );
         Arrive();
         game.Until( () => TryClick( "LeftButton" ), "the landing stage in reach", 10 );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TransferResources" ), "the transfer window", 10 );
         game.Click( "toggle_icon_floating#2" );
         Assert.Equal( 10, game.IngameUI.GetCurrentTransferAmount() );
         foreach( int n in new[]{ 1, 2, 3, 6, 7 } ){
            game.Click( "resourceOutput_detailed(Clone)#" + n );
            game.Frames( 2 );
         }
         game.Key( Key.Escape );
         foreach( Data.ResourceAmount cost in game.Assets.GetSettings().resources.claimZoneCosts ){
            Components.SlotBasedInventoryComponent inventory = world.GetSlotBasedInventoryComponent( bus );
            Assert.True( Enumerable.Range( 0, inventory.slotCount ).Where( i => inventory.GetSlotData( i ).ResourceID == cost.ResourceID ).Sum( i => inventory.GetSlotData( i ).Amount ) >= cost.Amount,
               "the vehicle holds " + string.Join( " ", Enumerable.Range( 0, inventory.slotCount ).Select( i => inventory.GetSlotData( i ).ResourceID + "x" + inventory.GetSlotData( i ).Amount ) ) + ", zone 0 " + game.Inventory.GetResourceAmount( 0, cost.ResourceID ) + " of " + cost.ResourceID );
         }
         // up the road to zone 6's southern edge, a right click at the top right of the view at a time (the camera
         // follows the vehicle), and settle there
         for( int hop = 0; hop < 14 && game.Zones.GetZoneAtPosition( world.GetTransformComponent( bus )._position ) != 6; hop++ ){
            Assert.True( Player.InputPointer.ClickAt( "1900,1060 right", out string problem ), problem );
            game.Frames( 1 );
            while( Player.InputPointer.StepClickAt() ) game.Frames( 1 );
            Arrive();
         }
         game.Until( () => game.IngameUI.CanZoneOccupationBeStarted( out _ ), "the settle action", 10 );
         game.Frames( 2 );
         game.Click( "button" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "OccupyZone" ), "the occupation", 10 );
         game.Frames( 90 );
         ClickAtWorld( new Vector3( 324f, 0f, 1060f ), false );
         game.Until( () => game.Zones.GetZoneMetaData( 6 ).IsAlive(), "zone 6 to come alive", 30 );
         ReturnToHUD();
         // the route in the editor, from the vehicle's place: zone 6 loads the first resource it offers, zone 0 unloads it
         game.Click( "TradeRoutesButton" );
         game.Until( () => InHub( "TradeRouteOverview" ), "the trade route overview", 10 );
         game.Click( "New" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TradeRouteEditor" ), "the trade route editor", 10 );
         game.Click( ZoneOnEditorMap( 6 ) );
         game.Click( ZoneOnEditorMap( 0 ) );
         game.Click( "SelectVehicles" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the vehicle selection", 10 );
         game.Click( "dropdown_icon" );
         game.Click( "Option(Clone)#3" );
         game.Click( "vehicleOutput_selectable(Clone)" );
         game.Click( "button" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the selection to close", 10 );
         game.Click( "Input#1" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the resource selection", 10 );
         game.Click( "resourceOutput_selectable(Clone)#1" );
         game.Click( "button" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the resource selection to close", 10 );
         // the second stop's unload slot takes the editor's suggestion: what the first stop loads
         game.Click( "Output#3" );
         game.Frames( 10 );
         game.Click( "Accept" );
         game.Until( () => InHub( "TradeRouteOverview" ), "the trade route overview", 10 );
         TradeRouteData route = game.TradeRoutes.GetTradeRouteData( game.TradeRoutes.GetTradeRoutes().Value.Last() );
         Assert.Equal( new[]{ 6, 0 }, route.waypoints.Select( w => w.zoneID ) );
         Assert.True( game.TradeRoutes.IsTradeRouteValid( route ) );
         Assert.Equal( new[]{ bus }, route.vehicles );
         LeaveHub();
         // the vehicle loads at zone 6 (what the zone has, up to the load), drives to zone 0 and unloads there
         Data.ResourceAmount load = route.waypoints[0].inputResources[0];
         Assert.Equal( load, route.waypoints[1].outputResources[0] );
         game.Until( () => world.GetSlotBasedInventoryComponent( bus ).GetSlotData( 0 ).Amount > 0, "the vehicle to load at zone 6", 60 );
         Data.ResourceAmount carried = world.GetSlotBasedInventoryComponent( bus ).GetSlotData( 0 );
         Assert.Equal( load.ResourceID, carried.ResourceID );
         int inZone0 = game.Inventory.GetResourceAmount( 0, load.ResourceID );
         game.Until( () => world.GetSlotBasedInventoryComponent( bus ).GetSlotData( 0 ).Amount == 0, "the vehicle to unload at zone 0", 240 );
         // the settlers of zone 0 use it on the way
         Assert.InRange( game.Inventory.GetResourceAmount( 0, load.ResourceID ), inZone0 + carried.Amount - 10, inZone0 + carried.Amount );
      } );

      bool TryClick( string name ){
         bool clicked = Player.InputPointer.Click( name, out _ );
         game.Frames( 1 );
         return clicked;
      }

      // the button of a zone on the trade route editor's map, by its place on the map, in the order the Player lists them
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

      class RouteServices {
         [Framework.Services.InjectService] public Service.InventoryTransfer.IInventoryTransferService Transfer;
      }

      // a new route in the editor: the stops clicked on its map, the starting vehicle chosen in the selection window,
      // and the first stop loading a full slot of the first resource the zone offers
      void NewRouteInEditor( params string[] stops ){
         game.Click( "TradeRoutesButton" );
         game.Until( () => InHub( "TradeRouteOverview" ), "the trade route overview", 10 );
         game.Click( "New" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TradeRouteEditor" ), "the trade route editor", 10 );
         // the stop's button on the editor's map (an earlier opening of the editor may have left a map's buttons behind it)
         var waypoints = UIView_TradeRouteEditor.instance.TempTradeRouteData.waypoints;
         for( int i = 0; i < stops.Length; i++ ){
            for( int n = 1; waypoints.Count == i && n <= 3; n++ ){
               game.Click( stops[i] + "#" + n );
               game.Frames( 10 );
            }
            Assert.Equal( i + 1, waypoints.Count );
         }
         game.Click( "SelectVehicles" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the vehicle selection", 10 );
         game.Click( "dropdown_icon" );
         game.Click( "Option(Clone)#3" );
         game.Click( "vehicleOutput_selectable(Clone)" );
         game.Click( "button" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the selection to close", 10 );
         game.Click( "Input#1" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the resource selection", 10 );
         game.Click( "resourceOutput_selectable(Clone)#1" );
         game.Click( "button" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the resource selection to close", 10 );
      }
   }
}

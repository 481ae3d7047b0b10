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
         NewRouteInEditor( 0, 0 );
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
         Assert.Equal( 20, game.Transfer.SlotToZone( bus, 0, 0, 20, true ) );
         NoErrors( errorsBefore );
      } );


      // a vehicle chosen for a new route in the editor and taken off it again in the selection window before Accept keeps
      // the route it drives
      [Fact, Job( 90 )]
      public void VehicleTakenOffANewRouteInTheEditorKeepsItsOwnRoute() => game.Run( () => {
         ReturnToHUD();
         var world = game.Entities.GetInterWorld();
         int bus = Bus();
         TradeRouteWaypoint Stop( int zone ) => new TradeRouteWaypoint{ zoneID = zone, inputResources = new Data.ResourceAmount[8], outputResources = new Data.ResourceAmount[8] };
         TradeRouteData own = game.TradeRoutes.SaveTradeRoute( new TradeRouteData{ name = "own", waypoints = new List<TradeRouteWaypoint>{ Stop( 0 ), Stop( 1 ) }, vehicles = new List<int>{ bus } } );
         game.Units.StartTradeRoute( bus, own._id );
         NewRouteInEditor( 0, 0 );
         game.Click( "SelectVehicles" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the vehicle selection", 10 );
         game.Click( "dropdown_icon" );
         game.Click( "Option(Clone)#3" );
         game.Click( "vehicleOutput_selectable(Clone)" );
         game.Click( "button" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the selection to close", 10 );
         game.Click( "Accept" );
         game.Until( () => InHub( "TradeRouteOverview" ), "the trade route overview", 10 );
         Assert.Empty( game.TradeRoutes.GetTradeRouteData( game.TradeRoutes.GetTradeRoutes().Value.Last() ).vehicles );
         Assert.True( world.HasTradeRouteComponent( bus, out var onRoute ) && onRoute.tradeRouteID == own._id, "the vehicle left its own route" );
         LeaveHub();
         game.Units.StopTradeRoute( bus );
         NoErrors( errorsBefore );
      } );

      // a new route in the editor: the stops' zones clicked on its map, the starting vehicle chosen in the selection window,
      // and the first stop loading a full slot of the first resource the zone offers
      void NewRouteInEditor( params int[] zones ){
         game.Click( "TradeRoutesButton" );
         game.Until( () => InHub( "TradeRouteOverview" ), "the trade route overview", 10 );
         game.Click( "New" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TradeRouteEditor" ), "the trade route editor", 10 );
         foreach( int zone in zones ) game.Click( ZoneOnEditorMap( zone ) );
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

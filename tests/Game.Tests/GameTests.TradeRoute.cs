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
         // it loads nothing
         game.Frames( 600 );
         Assert.Equal( 0, game.Entities.GetInterWorld().GetSlotBasedInventoryComponent( bus ).GetSlotData( 0 ).Amount );
         NoErrors( errorsBefore );
      } );

      // a new route in the editor: the stops clicked on its map, the starting vehicle chosen in the selection window,
      // and the first stop loading a full slot of the first resource the zone offers
      void NewRouteInEditor( params string[] stops ){
         game.Click( "TradeRoutesButton" );
         game.Until( () => InHub( "TradeRouteOverview" ), "the trade route overview", 10 );
         game.Click( "New" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TradeRouteEditor" ), "the trade route editor", 10 );
         foreach( string stop in stops ){
            game.Click( stop );
            game.Frames( 5 );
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

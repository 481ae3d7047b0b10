using System.Linq;
using Service.POI;
using UnityEngine;
using UserInterface;
using Gamestate;
using Player;
using Xunit;

namespace Game.Tests {
   // Trading at the trading post that the base mod's trading post POI adds (its story's AddTradingPostEvent).
   public partial class GameTests {
      const int TradingPostPOISet = -1357763111, SusanMelfi = -1920177998;
      // the goods the POI's story rewards (food, 1.5 a unit), and two of the trader's offers: 1.5 and 4 a unit
      const int Food = -1019629464, TraderGoods = -693934943, DearGoods = 952357052;

      // the trading post POI next to the starting vehicle's camp, its story run through the expedition service's
      // auto-solve (as the POI service autocompletes a POI); the reward goes into the vehicle in the transfer window
      int TradingPost(){
         Components.EZInterWorld world = game.Entities.GetInterWorld();
         Vector3 bus = world.GetTransformComponent( Bus() )._position;
         ExpeditionMetaData poi = game.POIs.GetAllPOIs().Where( p => p.poiSetId == TradingPostPOISet )
            .OrderBy( p => ( world.GetTransformComponent( p.entity )._position - bus ).sqrMagnitude ).First();
         if( !world.HasTradingPostComponent( poi.entity ) ){
            game.Expeditions.InitExpedition( Bus(), poi, true, true );
            game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TransferResources" ), "the POI's loot", 10 );
            game.Click( "resourceOutput_drag(Clone)" );
            game.Frames( 5 );
            game.Click( "Close" );
            game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "TransferResources" ), "the transfer window to close", 10 );
         }
         return poi.entity;
      }

      Service.Trade.TradeSession OpenTradeWindow( int post ){
         // what the vehicle inspector's and the world marker's StartTrade call for the trading post in proximity
         Service.Trade.TradeSession session = game.Trade.StartTrading( Bus(), game.Entities.GetInterWorld().GetTradingPostComponent( post ).traderID );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TradeWindow" ), "the trade window", 10 );
         game.Frames( 5 );
         return session;
      }

      // the trader's offer of the resource, in the order of the trader's goods
      string Offer( int resource ) =>
         "resourceOutput_drag#" + ( 1 + System.Array.FindIndex( game.Trade.GetTraderById( SusanMelfi ).tradeResources, r => r.resourceId == resource ) );

      bool TryClick( string name ){
         bool clicked = Player.InputPointer.Click( name, out _ );
         game.Frames( 1 );
         return clicked;
      }

      [Fact, Job( 91 )]
      public void VehicleTradesWithTheTraderOfTheTradingPostPOI() => game.Run( () => {
         ReturnToSession();
         int post = TradingPost();
         Assert.Equal( SusanMelfi, game.Entities.GetInterWorld().GetTradingPostComponent( post ).traderID );
         Components.SlotBasedInventoryComponent vehicle = game.Entities.GetInterWorld().GetSlotBasedInventoryComponent( Bus() );
         Assert.Equal( 10, vehicle.GetTotalResourceAmountInInventory( Food ) );
         float trust = game.Trade.GetTraderById( SusanMelfi ).Trust;
         Components.EZMiscWorld misc = game.Entities.GetMiscWorld();
         int miscEntities = misc._EntitiesCount - misc._RecycledEntitiesCount;
         Service.Trade.TradeSession session = OpenTradeWindow( post );
         // the trader's three offers show; one click takes 10 of an offer, one on the vehicle's food offers 10
         UIView_TradeWindow window = Object.FindObjectOfType<UIView_TradeWindow>();
         Assert.Equal( 3, window.GetComponentsInChildren<UIResourceOutput>().Count( o => o.name.StartsWith( "resourceOutput_drag" ) ) );
         game.Click( Offer( TraderGoods ) );
         // the dear offer dropped on the incoming slot that holds the goods leaves them there
         UIResourceDrag dear = window.GetComponentsInChildren<UIResourceDrag>().First( d => d.GetData() is UIResourceDrag.ResourceDragData_FromTrader && d.GetData().resourceAmount.ResourceID == DearGoods );
         window.GetComponentsInChildren<UIResourceDropZone>().First( z => z.inventoryType == UIResourceDropZone.UITargetInventoryType.Trade_ToVehicle && z.SlotID == 0 ).ProcessDragData( dear.GetData() );
         game.Frames( 5 );
         Assert.Equal( 10, session._incomingResourceAmount.Value[TraderGoods] );
         Assert.False( session._incomingResourceAmount.Value.ContainsKey( DearGoods ) );
         // the vehicle's only goods: the first output in the window
         game.Click( "Output#1" );
         game.Click( "Trade" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "TradeWindow" ), "the trade window to close", 10 );
         vehicle = game.Entities.GetInterWorld().GetSlotBasedInventoryComponent( Bus() );
         Assert.Equal( 0, vehicle.GetTotalResourceAmountInInventory( Food ) );
         Assert.Equal( 10, vehicle.GetTotalResourceAmountInInventory( TraderGoods ) );
         // a normal trade raises the trader's trust by what the vehicle paid: 10 food at 1.5
         Assert.Equal( trust + 15, game.Trade.GetTraderById( SusanMelfi ).Trust );
         // the window's copy of the vehicle's inventory and its two trade inventories go with it
         game.Until( () => misc._EntitiesCount - misc._RecycledEntitiesCount == miscEntities, "the window's copies to go", 10 );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 91 )]
      public void TradeOfferingLessThanTheGoodsAreWorthIsRefused() => game.Run( () => {
         ReturnToSession();
         int post = TradingPost();
         float trust = game.Trade.GetTraderById( SusanMelfi ).Trust;
         Service.Trade.TradeSession session = OpenTradeWindow( post );
         // 10 of the dear goods (4 a unit) for 10 food (1.5 a unit)
         game.Click( Offer( DearGoods ) );
         game.Click( "Output#1" );
         Assert.Equal( 40, session.IncomingResourceWorth );
         Assert.Equal( 15, session.OutgoingResourceWorth );
         Assert.False( InputPointer.Click( "Trade", out _ ), "the trader takes too little" );
         game.Key( UnityEngine.InputSystem.Key.Escape );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "TradeWindow" ), "the trade window to close", 10 );
         Components.SlotBasedInventoryComponent vehicle = game.Entities.GetInterWorld().GetSlotBasedInventoryComponent( Bus() );
         Assert.Equal( 10, vehicle.GetTotalResourceAmountInInventory( Food ) );
         Assert.Equal( 0, vehicle.GetTotalResourceAmountInInventory( DearGoods ) );
         Assert.Equal( trust, game.Trade.GetTraderById( SusanMelfi ).Trust );
         NoErrors( errorsBefore );
      } );

      // the vehicle menu's bus opens its inspector
      void OpenVehicleInspector(){
         for( int i = 0; i < 3 && !TryClick( "toggle_vehicleMenu(Clone)" ); i++ ){
            game.Click( "VehicleMenu" );
            game.Frames( 20 );
         }
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the vehicle's inspector", 10 );
         game.Frames( 20 );
      }

      // the bus, left at the camp by job 93, is driven with a right click to the trading post POI beside it; its story,
      // played from the vehicle's world marker, puts the post there (job 91's post stands elsewhere), and the vehicle
      // inspector's action opens the trade window with the trader's offers
      [Fact, Job( 94 )]
      public void VehicleDrivenToTheTradingPostOpensTheTradeWindowFromItsInspector() => game.Run( () => {
         ReturnToSession();
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Minimap" ), "the HUD", 10 );
         Components.EZInterWorld world = game.Entities.GetInterWorld();
         Vector3 bus = world.GetTransformComponent( Bus() )._position;
         ExpeditionMetaData post = game.POIs.GetAllPOIs().Where( p => p.poiSetId == TradingPostPOISet )
            .OrderBy( p => ( world.GetTransformComponent( p.entity )._position - bus ).sqrMagnitude ).First();
         Vector3 at = world.GetTransformComponent( post.entity )._position;
         Assert.False( world.HasTradingPostComponent( post.entity ) );
         OpenVehicleInspector();
         // a right click just before the post, on the side the bus comes from; the bus has arrived when it stands still
         // (10 frames at one place), the post then among what is in its proximity
         Vector3 target = at + 8f * ( bus - at ).normalized;
         ClickAtWorld( target, true );
         game.Frames( 5 );
         game.GameTime.SetGameSpeed( Service.GameTime.GameSpeedEnum.VeryFast, true );
         UntilStill( () => world.GetTransformComponent( Bus() )._position, "the vehicle to stop", 120 );
         game.Until( () => world.HasUnitProximityComponent( Bus(), out Components.UnitProximityComponent near ) && near.entitiesInProximity.Contains( post.entity ), "the vehicle at the trading post", 30 );
         LeaveAtDefaultSpeed();
         game.Until( () => Object.FindObjectsOfType<WorldUI_Unit>().Any( m => m.GetComponent<CanvasGroup>().alpha == 1f ), "the vehicle's world marker at the post", 10 );
         PlayTheStoryFromTheWorldMarker( post );
         Assert.Equal( SusanMelfi, world.GetTradingPostComponent( post.entity ).traderID );
         game.Click( "EndExpedition" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Expedition, "ENDEXPEDITION" ), "the end of the expedition", 10 );
         game.Frames( 5 );
         game.Click( "EndExpedition#2" );
         game.UntilGamestate<SessionGS>( 30 );
         // back in the session beside the post: the vehicle inspector's action trades, shown once the vehicle's
         // proximity holds the post again
         OpenVehicleInspector();
         game.Until( () => TryClick( "button" ), "the inspector's trade action", 30 );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TradeWindow" ), "the trade window", 10 );
         game.Frames( 5 );
         // the trader's three offers
         Assert.Equal( game.Trade.GetTraderById( SusanMelfi ).tradeResources.Select( r => r.resourceId ),
            Object.FindObjectOfType<UIView_TradeWindow>().GetComponentsInChildren<UIResourceOutput>().Where( o => o.name.StartsWith( "resourceOutput_drag" ) ).Select( o => o.ResourceID ) );
         // Escape closes what is open above the trade window first
         for( int i = 0; i < 3 && game.UI.IsViewOpen( CanvasType.Ingame, "TradeWindow" ); i++ ){
            game.Key( UnityEngine.InputSystem.Key.Escape );
            game.Frames( 10 );
         }
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "TradeWindow" ), "the trade window to close", 10 );
         NoErrors( errorsBefore );
      } );
   }
}

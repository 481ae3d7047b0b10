using System.Linq;
using Gamestate;
using Service.POI;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // Points of interest met by the player: a vehicle driven to the camp POI starts the expedition from its world marker.
   public partial class GameTests {
      [Fact, Job( 93 )]
      public void VehicleDrivenToTheCampStartsTheExpeditionFromItsWorldMarker() => game.Run( () => {
         ReturnToSession();
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Minimap" ), "the HUD", 10 );
         game.Frames( 10 );
         // the drive takes minutes of game time: the zone's settlers get food and water to outlive it
         foreach( int need in new[]{ Data.ModIndexAccess.res_food, Data.ModIndexAccess.res_water } ) game.Inventory.AddResourceAmount( 0, need, 100 );
         Components.EZInterWorld world = game.Entities.GetInterWorld();
         // on seed 879947 the road from zone 0 leads across the valley to the camp in the north-east
         ExpeditionMetaData camp = game.POIs.GetAllPOIs().Where( p => p.ingamePOISet.assetName == "poiset_camp01" )
            .OrderBy( p => ( world.GetTransformComponent( p.entity )._position - new Vector3( 1050f, 0f, 1280f ) ).sqrMagnitude ).First();
         Vector3 at = world.GetTransformComponent( camp.entity )._position;
         // the POI overview's map and list show the discovered sites only: the camp, not discovered yet, is on neither
         game.Click( "POIOverviewButton" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "POIOverview" ), "the POI overview", 10 );
         game.Frames( 20 );
         Assert.Equal( SharedData.Data.POIs.POIState.UNDISCOVERED, world.GetPOIComponent( camp.entity ).poiState );
         Vector2 size = game.Terrain.GetTerrainSize();
         Vector2 anchor = new Vector2( at.x / size.x, at.z / size.y ) + 0.5f * Vector2.one;
         Assert.DoesNotContain( Open<UIView_LargeMap>().GetComponentsInChildren<UIMinimapItem>(), item => Vector2.Distance( ( (RectTransform)item.transform ).anchorMin, anchor ) < 0.001f );
         Assert.DoesNotContain( Open<UIView_POIOverview>().GetComponentsInChildren<UIPOIOverviewOutput>(), output => ( (UIDef_POITooltipData)output.GetTooltipData().Data ).expeditionMeta == camp );
         // a click at the camp's place on the map brings the camera there (within two map pixels: the click is at a whole
         // screen pixel)
         Vector3[] corners = new Vector3[4];
         Open<UIView_LargeMap>().GetComponentInChildren<UIMinimap>().MinimapViewport.GetWorldCorners( corners );
         for( int i = 0; i < 4; i++ ) corners[i] = RectTransformUtility.WorldToScreenPoint( GentlyUI.UIManager.UICamera, corners[i] );
         ClickAtScreen( corners[0] + Vector3.Scale( corners[2] - corners[0], new Vector3( anchor.x, anchor.y, 0f ) ), false );
         float pixel = size.x / ( corners[2].x - corners[0].x );
         game.Until( () => Vector2.Distance( XZ( game.GameplayCamera.GetCurrentCameraDollyPosition() ), XZ( at ) ) < 2f * pixel, "the camera on the camp", 10 );
         LeaveHub();
         game.Frames( 30 );
         game.Click( "VehicleMenu" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Vehicles" ), "the vehicle menu", 10 );
         game.Frames( 20 );
         game.Click( "toggle_vehicleMenu(Clone)" );
         game.Frames( 20 );
         // a right click just before the camp (the vehicle's inspector covers the camp itself)
         ClickAtWorld( at - new Vector3( 0f, 0f, 5f ), true );
         game.GameTime.SetGameSpeed( Service.GameTime.GameSpeedEnum.VeryFast, true );
         WorldUI_Unit marker = null;
         game.Until( () => ( marker = Object.FindObjectsOfType<WorldUI_Unit>().FirstOrDefault( m => m.GetComponent<CanvasGroup>().alpha == 1f ) ) != null, "the vehicle's world marker at the camp", 120 );
         game.GameTime.SetGameSpeed( Service.GameTime.GameSpeedEnum.Default, true );
         Assert.Contains( camp.entity, world.GetUnitProximityComponent( Bus() ).entitiesInProximity );
         UntilStill( () => world.GetTransformComponent( Bus() )._position, "the vehicle to stop", 60 );
         PlayTheStoryFromTheWorldMarker( camp );
         // the end of the expedition: one click takes 10 of the reward from the POI into the vehicle
         int before = world.GetSlotBasedInventoryComponent( Bus() ).GetTotalResourceAmountInInventory( Reward );
         game.Click( "EndExpedition" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Expedition, "ENDEXPEDITION" ), "the end of the expedition", 10 );
         game.Frames( 5 );
         game.Click( "resourceOutput_drag(Clone)#2" );
         game.Frames( 5 );
         game.Click( "EndExpedition#2" );
         game.UntilGamestate<SessionGS>( 30 );
         Assert.Equal( before + 10, world.GetSlotBasedInventoryComponent( Bus() ).GetTotalResourceAmountInInventory( Reward ) );
         NoErrors( errorsBefore );
      } );

      // waits until what is watched stands still (10 frames at one place)
      void UntilStill( System.Func<Vector3> position, string what, double seconds ){
         Vector3 last = position();
         int still = 0;
         game.Until( () => {
            Vector3 now = position();
            still = now == last ? still + 1 : 0;
            last = now;
            return still >= 10;
         }, what, seconds );
      }
   }
}

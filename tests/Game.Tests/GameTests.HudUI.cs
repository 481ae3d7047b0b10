using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The HUD in the occupied zone as the player meets it: the trade routes view closed, a left click at the centre, a
   // left click on the minimap, a building's tooltip in the build menu.
   public partial class GameTests {
      [Fact, Job( 85 )]
      public void TradeRoutesViewClosesWithTheHubsCloseButtonAndWithEscape() => game.Run( () => {
         ReturnToHUD();
         // the vehicle's inspector, open before, does not stay over the view
         game.Click( "VehicleMenu" );
         game.Until( () => InputPointer.Click( "toggle_vehicleMenu(Clone)", out _ ), "the vehicle menu's vehicle", 10 );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the vehicle's inspector", 10 );
         foreach( bool escape in new[]{ false, true } ){
            game.Click( "TradeRoutesButton" );
            game.Until( () => InHub( "TradeRouteOverview" ) && !game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the trade route overview alone", 10 );
            if( escape ) LeaveHub();
            else game.Click( "HubCloseButton" );
            game.Until( () => !Object.FindObjectsOfType<UIView_TradeRouteOverview>().Any( v => v.gameObject.activeInHierarchy ) && !game.UI.IsViewOpen( CanvasType.Ingame, "LargeMap" ), "the trade routes view to close", 10 );
            ReturnToHUD();
            // the world overlay's warnings view, given its zone's filters again, marks no building as paused
            game.Frames( 5 );
            Assert.DoesNotContain( Object.FindObjectsOfType<WorldUI>(), w => w.name == "worldInfo" && w.gameObject.activeInHierarchy );
         }
         NoErrors( errorsBefore );
      } );

      // the Home key brings the camera to the town centre (or to the selected vehicle)
      void Home(){
         game.Key( Key.Home );
         game.Frames( 30 );
      }

      // Home, then a left click at the screen's centre
      void HomeAndClick(){
         Home();
         ClickAtScreen( new Vector2( 960f, 540f ), false );
      }

      // the Home key brings the town centre under the screen's centre, where a left click selects it (a storage building:
      // its inspector opens)
      [Fact, Job( 85 )]
      public void CentreClickSelectsTheTownCentreThere() => game.Run( () => {
         ReturnToHUD();
         Vector3 before = game.GameplayCamera.GetCurrentCameraDollyPosition();
         // (while the vehicle is selected, Home brings it, not the town centre, and the click drops its selection)
         HomeAndClick();
         HomeAndClick();
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the town centre's inspector", 10 );
         CloseInspector();
         game.GameplayCamera.SetCameraDollyPosition( before );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 85 )]
      public void MinimapLeftClickMovesTheCameraThere() => game.Run( () => {
         ReturnToHUD();
         RectTransform map = Open<UIView_Minimap>().GetComponentInChildren<UIMinimap>().MinimapViewport;
         Vector3[] corners = new Vector3[4];
         map.GetWorldCorners( corners );
         for( int i = 0; i < 4; i++ ) corners[i] = RectTransformUtility.WorldToScreenPoint( GentlyUI.UIManager.UICamera, corners[i] );
         Vector2 size = game.Terrain.GetTerrainSize();
         // a click on the minimap at a world point (the world's centre at the map's centre); the camera then stands there,
         // to a map pixel
         float pixel = size.x / ( corners[2].x - corners[0].x ) + 1f;
         void ClickMapAt( Vector3 world ){
            ClickAtScreen( corners[0] + Vector3.Scale( corners[2] - corners[0], new Vector3( world.x / size.x + 0.5f, world.z / size.y + 0.5f, 0f ) ), false );
            Vector3 camera = game.GameplayCamera.GetCurrentCameraDollyPosition();
            Assert.InRange( camera.x, world.x - pixel, world.x + pixel );
            Assert.InRange( camera.z, world.z - pixel, world.z + pixel );
         }
         Vector3 before = game.GameplayCamera.GetCurrentCameraDollyPosition();
         int zone = game.Zones.GetCurrentZoneUnderDollyObservable().Value;
         ClickMapAt( new Vector3( -size.x / 4, 0f, -size.y / 4 ) );
         // the later jobs find the camera over zone 0 again
         game.GameplayCamera.SetCameraDollyPosition( before );
         game.Until( () => game.Zones.GetCurrentZoneUnderDollyObservable().Value == zone, "the camera back over the zone", 10 );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 85 )]
      public void BuildingsTooltipStaysOpenUnderThePointer() => game.Run( () => {
         ReturnToHUD();
         game.Until( () => {
            // (the professions menu may have taken the action menu's place: the build menu's toggle is then switched off and on)
            if( !game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu" ) ) game.Click( "BuildMenu" );
            return Object.FindObjectsOfType<RectTransform>().Any( t => t.name == "toggle_buildMenu(Clone)" && t.gameObject.activeInHierarchy );
         }, "the build menu's buildings", 10 );
         game.Frames( 20 );
         RectTransform building = Object.FindObjectsOfType<RectTransform>().First( t => t.name == "toggle_buildMenu(Clone)" && t.gameObject.activeInHierarchy );
         Vector2 point = ShownAt( building );
         Assert.True( InputPointer.PointAt( (int)point.x + "," + (int)point.y, out string problem ), problem );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Tooltip, "tooltip" ), "the building's tooltip", 10 );
         game.Frames( 120 );
         Assert.True( game.UI.IsViewOpen( CanvasType.Tooltip, "tooltip" ) );
         // it stands on the screen (its place is worked out through the UI camera)
         RectTransform tooltip = (RectTransform)Object.FindObjectsOfType<UIView_Tooltip>().First( t => t.gameObject.activeInHierarchy ).transform;
         Vector3[] corners = new Vector3[4];
         tooltip.GetWorldCorners( corners );
         Vector2 min = RectTransformUtility.WorldToScreenPoint( GentlyUI.UIManager.UICamera, corners[0] ), max = RectTransformUtility.WorldToScreenPoint( GentlyUI.UIManager.UICamera, corners[2] );
         Assert.True( min.x >= 0f && min.y >= 0f && max.x <= Screen.width && max.y <= Screen.height, "the tooltip at " + min + "-" + max );
         // the pointer leaves it for the game view: the tooltip closes
         Assert.True( InputPointer.PointAt( "960,540", out problem ), problem );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Tooltip, "tooltip" ), "the tooltip to close", 10 );
         NoErrors( errorsBefore );
      } );

      // the build menu's categories clicked where they show (they lay under the buildings' toggles), then the town
      // centre's building mode: the pointer's context shows the storage query with its icon, and nothing throws
      [Fact, Job( 85 )]
      public void BuildMenuCategoriesTakeClicksAndTheTownCentresBuildingModeOpens() => game.Run( () => {
         ReturnToHUD();
         UIToggle[] categories = null;
         game.Until( () => {
            if( !game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu" ) ) game.Click( "BuildMenu" );
            UIView_ActionMenu_Buildings menu = Object.FindObjectsOfType<UIView_ActionMenu_Buildings>().FirstOrDefault( v => v.gameObject.activeInHierarchy );
            categories = menu == null ? null : menu.tabbarContent.GetComponentsInChildren<UIToggle>();
            return categories != null && categories.Length > 1;
         }, "the build menu's categories", 10 );
         foreach( UIToggle category in new[]{ categories[1], categories[0] } ){
            ClickAtScreen( ShownAt( category.transform ), false );
            Assert.True( category.IsOn );
         }
         game.Click( "toggle_buildMenu(Clone)#1" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "PointerContext" ), "the building mode's pointer context", 10 );
         Service.Building.BuildingModeData data = default;
         Assert.True( game.Buildings.GetBuildingModeData( ref data ) );
         ClickAtScreen( new Vector2( 960f, 700f ), true );
         game.Until( () => !game.Buildings.GetBuildingModeData( ref data ), "the building mode to end", 10 );
         NoErrors( errorsBefore );
      } );

      // the HUD's pause menu button, clicked where it shows (it lay under the events and notifications tabs)
      [Fact, Job( 85 )]
      public void PauseMenuButtonTakesAClickWhereItShows() => game.Run( () => {
         ReturnToHUD();
         Transform button = Object.FindObjectsOfType<UIView_GlobalInfo>().Single( v => v.gameObject.activeInHierarchy ).transform.Find( "PauseMenuButton" );
         ClickAtScreen( ShownAt( button ), false );
         game.UntilGamestate<Gamestate.PauseMenuGS>( 10 );
         ReturnToSession();
         NoErrors( errorsBefore );
      } );

      // the inspector header's Close, clicked where it shows (it lay under the header's other buttons and the inspector's body)
      [Fact, Job( 85 )]
      public void InspectorsCloseTakesAClickWhereItShows() => game.Run( () => {
         ReturnToHUD();
         Vector3 before = game.GameplayCamera.GetCurrentCameraDollyPosition();
         game.Until( () => {
            HomeAndClick();
            return game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" );
         }, "the town centre's inspector", 10 );
         game.Frames( 30 );
         Transform close = Object.FindObjectsOfType<UIHeaderInspectorZone>().Single( h => h.gameObject.activeInHierarchy ).transform.Find( "Close" );
         ClickAtScreen( ShownAt( close ), false );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the inspector to close", 10 );
         game.GameplayCamera.SetCameraDollyPosition( before );
         NoErrors( errorsBefore );
      } );

      // the statistics view's producers tab and the hub's close button, clicked where they show (they lay with the view's
      // other parts on one rectangle at the screen's centre, under its lists)
      [Fact, Job( 85 )]
      public void StatisticsTabAndHubCloseTakeClicksWhereTheyShow() => game.Run( () => {
         ReturnToHUD();
         UIView_Statistics statistics = OpenFromHUD<UIView_Statistics>( "StatisticsButton", "Statistics" );
         game.Frames( 30 );
         ClickAtScreen( ShownAt( statistics.transform.Find( "Main/Tabs/ProducersTab" ) ), false );
         game.Until( () => statistics.transform.Find( "Main/Buildings" ).gameObject.activeSelf, "the producers' list", 10 );
         ClickAtScreen( ShownAt( Open<UIView_Hub>().transform.Find( "HubCloseButton" ) ), false );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "Hub" ) && !game.UI.IsViewOpen( CanvasType.Ingame, "Statistics" ), "the hub to close", 10 );
         ReturnToHUD();
         NoErrors( errorsBefore );
      } );

      // the selected bus's marker (worldUnitMarker) goes when a click beside the bus drops the selection: its hide ends
      // and gives it back to its pool
      [Fact, Job( 85 )]
      public void SelectionMarkerGoesWhenTheBusIsDeselected() => game.Run( () => {
         ReturnToHUD();
         Vector3 before = game.GameplayCamera.GetCurrentCameraDollyPosition();
         bool Marked() => Object.FindObjectsOfType<WorldUI>().Any( w => w.name == "worldUnitMarker" && w.gameObject.activeInHierarchy );
         OpenVehicleInspector();
         game.Until( Marked, "the bus's selection marker", 10 );
         // Home brings the selected bus under the screen's centre; a click on the ground beside it drops the selection
         Home();
         ClickAtWorld( game.Entities.GetInterWorld().GetTransformComponent( Bus() )._position + new Vector3( -15f, 0f, 0f ), false );
         game.Until( () => !Marked(), "the selection marker to go", 10 );
         game.GameplayCamera.SetCameraDollyPosition( before );
         NoErrors( errorsBefore );
      } );

      // the corpses' notification (shown from 10 corpses, gone at 5) that comes back while its removal still plays stays
      [Fact, Job( 85 )]
      public void ZoneNotificationBackWhileItLeavesStays() => game.Run( () => {
         ReturnToHUD();
         int Shown() => Open<UIView_ZoneNotifications>().GetComponentsInChildren<UIZoneNotificationOutput>().Length;
         int before = Shown();
         game.Inventory.AddResourceAmount( 0, Data.ModIndexAccess.res_corpse, 10 );
         game.Until( () => Shown() == before + 1, "the corpses' notification", 10 );
         game.Inventory.RemoveResourceAmount( 0, Data.ModIndexAccess.res_corpse, 10 );
         game.Frames( 5 );
         game.Inventory.AddResourceAmount( 0, Data.ModIndexAccess.res_corpse, 10 );
         game.Frames( 60 );
         Assert.Equal( before + 1, Shown() );
         game.Inventory.RemoveResourceAmount( 0, Data.ModIndexAccess.res_corpse, 10 );
         NoErrors( errorsBefore );
      } );
   }
}

using System.Collections.Generic;
using System.Linq;
using Data;
using Framework.Services;
using GentlyUI.UIElements;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The jobs of the views: the news in detail, the seed field, the options opened again, the in-game overviews and
   // the vehicle selection window.
   public partial class GameTests {
      // the text shown by the object at the path below the view
      static string Shown( Component view, string path ) => view.transform.Find( path ).GetComponent<TMP_Text>().GetParsedText();

      // back in the session with its HUD, whose buttons open the overviews
      void ReturnToHUD(){
         ReturnToSession();
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Minimap" ), "the HUD", 10 );
      }

      // the overview open in the hub, which took the HUD's place
      bool InHub( string view ) => game.UI.IsViewOpen( CanvasType.Ingame, view ) && game.UI.IsViewOpen( CanvasType.Ingame, "Hub" );

      // Escape leaves the hub for the HUD, once it has stopped what else it stops first (a selection, a mode)
      void LeaveHub(){
         for( int i = 0; i < 3 && game.UI.IsViewOpen( CanvasType.Ingame, "Hub" ); i++ ) game.Key( Key.Escape );
         ReturnToHUD();
      }

      // the overview that the HUD's button opens, in the hub
      T OpenFromHUD<T>( string button, string view ) where T : Component {
         game.Click( button );
         game.Until( () => InHub( view ), view, 10 );
         return Open<T>();
      }

      // the one active object of the type (an open view)
      static T Open<T>() where T : Component => Object.FindObjectsOfType<T>().Single( v => v.gameObject.activeInHierarchy );

      [Fact, Job( 8 )]
      public void NewsPanelOpensTheNewsItemInDetail() => game.Run( () => {
         BackToMain();
         game.Click( "Panel" );
         game.Until( () => game.IsOpen( "NewsExtended" ), "the news in detail" );
         Service.News.Models.GenericNews news = UIView_MainMenu_News.GetCurrentNews();
         UIView_MainMenu_NewsExtended view = Open<UIView_MainMenu_NewsExtended>();
         Assert.Equal( news.headline, Shown( view, "Label" ) );
         Assert.Equal( news.content, Shown( view, "Text" ) );
         game.Click( "Close" );
         BackToMain();
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 9 )]
      public void SeedFieldTakesDigitsOnly() => game.Run( () => {
         BackToMain();
         game.Click( "mm_floatingButton_main#1" );
         game.Until( () => game.IsOpen( "SessionWizard" ), "the session wizard" );
         game.Click( "SurvivalMode" );
         game.Until( () => game.IsOpen( "SessionMenu" ), "the session menu" );
         game.Click( "mm_button_labelIcon2#1" );
         game.Frames( 30 );
         game.Click( "Field#1" );
         game.Type( "abc" );
         game.Key( Key.Enter, '\n' );
         TMP_InputField field = Open<UISessionInput>().GetComponentInChildren<TMP_InputField>();
         Assert.Matches( "^[0-9]+$", field.text );
         game.Click( "Field#1" );
         game.Type( "12ab34" );
         game.Key( Key.Enter, '\n' );
         Assert.Equal( "1234", field.text );
         game.Until( () => !UIMapPreview.IsPreviewGenerating, "the map preview" );
         game.Click( "Close" );
         game.Until( () => !game.IsOpen( "SessionMenu" ), "the session menu to close" );
         if( game.IsOpen( "SessionWizard" ) ) game.Click( "Close" );
         BackToMain();
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 10 )]
      public void OptionsOpenedAgainShowTheKeysAndTheCloseLabel() => game.Run( () => {
         BackToMain();
         game.Click( "mm_floatingButton_main#3" );
         game.Until( () => game.IsOpen( "Options" ), "the options" );
         game.Click( "Close" );
         BackToMain();
         game.Click( "mm_floatingButton_main#3" );
         game.Until( () => game.IsOpen( "Options" ), "the options" );
         // the controls tab
         game.Click( "mm_toggle_label#4" );
         game.Frames( 2 );
         UIControlMappingItem[] items = Object.FindObjectsOfType<UIControlMappingItem>().Where( i => i.gameObject.activeInHierarchy ).ToArray();
         Assert.NotEmpty( items );
         Assert.All( items, i => Assert.NotEmpty( i.mainBindingButton.LabelOutput.GetParsedText() ) );
         UIButton close = Object.FindObjectsOfType<UIButton>().Single( b => b.name == "Close" && b.gameObject.activeInHierarchy );
         Assert.NotEmpty( close.LabelOutput.GetParsedText() );
         // the graphics tab's reset gives a subscriber of the texture quality the default (High, with the memory
         // detected), as it does for the other options
         Service.Options.IOptionsService.GraphicsOptions.TextureQuality seen = default;
         Service.Data.IUnsubscribable texture = game.Options.GetGraphicsOptions().Texture.SubscribeTo( this, q => seen = q, false );
         game.Click( "mm_toggle_label#2" );
         game.Frames( 2 );
         game.Click( "Dropdown#6" );
         game.Frames( 2 );
         game.Click( "Option(Clone)#2" );
         game.Frames( 2 );
         Assert.Equal( Service.Options.IOptionsService.GraphicsOptions.TextureQuality.Medium, seen );
         game.Click( "mm_button_label" );
         game.Frames( 5 );
         Assert.Equal( Service.Options.IOptionsService.GraphicsOptions.TextureQuality.High, seen );
         texture.Unsubscribe();
         game.Click( "Close" );
         BackToMain();
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 70 )]
      public void StatisticsAndZoneOverviewSayThatNoZoneIsThePlayers() => game.Run( () => {
         ReturnToHUD();
         UIView_Statistics statistics = OpenFromHUD<UIView_Statistics>( "StatisticsButton", "Statistics" );
         Assert.True( statistics.transform.Find( "NoStatistics" ).gameObject.activeSelf );
         Assert.False( statistics.transform.Find( "Main" ).gameObject.activeSelf );
         LeaveHub();
         UIView_ZoneOverview zones = OpenFromHUD<UIView_ZoneOverview>( "ZoneOverviewButton", "ZoneOverview" );
         Assert.True( zones.transform.Find( "NoZones" ).gameObject.activeSelf );
         Assert.True( game.UI.IsViewOpen( CanvasType.Ingame, "LargeMap" ) );
         LeaveHub();
         NoErrors( errorsBefore );
      } );

      // after the occupation (job 77): the zone's tab, its name and the resources of today's statistics; its row in the
      // zone overview
      [Fact, Job( 78 )]
      public void StatisticsAndZoneOverviewShowTheOccupiedZone() => game.Run( () => {
         LeaveHub();
         int zone = Assert.Single( game.Zones.GetAllPlayerZones().Value );
         // the settlers' first use of a resource enters today's statistics
         int Resources() => game.Statistics.GetCurrentDailyStatisticsForZone( zone ).resourceStats.Keys.Count( r => !r.IsSettler() && !r.IsCorpse() );
         game.Until( () => Resources() > 0, "the zone's resource statistics", 60 );
         UIView_Statistics statistics = OpenFromHUD<UIView_Statistics>( "StatisticsButton", "Statistics" );
         Assert.True( statistics.transform.Find( "Main" ).gameObject.activeSelf );
         Assert.Single( statistics.GetComponentsInChildren<UIZoneTab>() );
         Assert.Equal( game.Zones.GetZoneMetaData( zone ).ZoneName, Shown( statistics, "Main/Zone/Name" ) );
         Assert.Equal( Resources(), statistics.GetComponentsInChildren<UIStatisticsItem>().Length );
         LeaveHub();
         UIView_ZoneOverview zones = OpenFromHUD<UIView_ZoneOverview>( "ZoneOverviewButton", "ZoneOverview" );
         Assert.False( zones.transform.Find( "NoZones" ).gameObject.activeSelf );
         Assert.Single( zones.GetComponentsInChildren<UIZoneOverviewOutput>() );
         LeaveHub();
         NoErrors( errorsBefore );
      } );

      // the HUD's resource bar, opened with the occupied zone, shows the zone's resources in the zone's order with the
      // stock that its inventory holds, and follows the stock as the settlers use it
      [Fact, Job( 78 )]
      public void ResourceBarShowsTheZoneInventory() => game.Run( () => {
         ReturnToHUD();
         int zone = Assert.Single( game.Zones.GetAllPlayerZones().Value );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "HUD_ResourceBar" ), "the resource bar", 10 );
         List<int> order = game.CustomUI.GetCustomizedUIDataForZone( zone ).resourceBar;
         UIResourceOutput[] bar = Open<UIView_ResourceBarHUD>().transform.Find( "ResourceOutputs" ).GetComponentsInChildren<UIResourceOutput>();
         Assert.Equal( order.Take( 15 ), bar.Select( o => o.ResourceID ) );
         int[] BarStock() => bar.Select( o => game.Inventory.GetResourceAmount( zone, o.ResourceID ) ).ToArray();
         void ShowsStock() => Assert.Equal( BarStock().Select( a => game.IngameUI.FormatNumberToString( a, false, true ) ), bar.Select( o => Shown( o, "Label" ) ) );
         ShowsStock();
         int[] before = BarStock();
         game.Until( () => !BarStock().SequenceEqual( before ), "the settlers to use a resource", 60 );
         game.Frames( 1 );
         ShowsStock();
         NoErrors( errorsBefore );
      } );

      // the base mod's opening chain, solved once zone 0 is occupied, goes on in that zone, where its next goal counts the
      // zone's houses (none yet); in the intermediate area that goal was met at once and its reward was lost
      [Fact, Job( 78 )]
      public void OpeningEventChainGoesOnInTheOccupiedZone() => game.Run( () => {
         int zone = Assert.Single( game.Zones.GetAllPlayerZones().Value );
         int opening = game.Assets.GetSettings().eventContainerSettings.sessionStartEvents[0];
         bool Opening( Service.EventService.Events.GeneralEvent e ) => e.parentChain.eventChainData.id == opening;
         game.Until( () => game.Events.GetActiveZoneEvents( zone ).Value.Any( Opening ), "the opening chain in the zone", 60 );
         Assert.DoesNotContain( game.Events.GetActiveIntermediateEvents().Value, Opening );
         Service.EventService.Events.ZoneEvent next = game.Events.GetActiveZoneEvents( zone ).Value.First( Opening );
         game.Frames( 300 );
         Assert.Contains( next, game.Events.GetActiveZoneEvents( zone ).Value );
         Assert.False( game.Events.IsGoalFulfilled( Assert.Single( next.currentEvent.goals ) ) );
      } );

      [Fact, Job( 71 )]
      public void POIOverviewShowsTheSectorsProgressWithTheLargeMap() => game.Run( () => {
         ReturnToHUD();
         UIView_POIOverview pois = OpenFromHUD<UIView_POIOverview>( "POIOverviewButton", "POIOverview" );
         Assert.True( game.UI.IsViewOpen( CanvasType.Ingame, "LargeMap" ) );
         int listed = pois.GetComponentsInChildren<UIPOIOverviewOutput>().Length;
         Assert.Equal( listed == 0, pois.transform.Find( "NoPOIs" ).gameObject.activeSelf );
         // each sector's solved and total POIs
         Assert.Equal( 3, pois.transform.Find( "Sectors" ).GetComponentsInChildren<UITextComponent>().Count( t => t.name == "Amount" && t.GetParsedText().Contains( '/' ) ) );
         LeaveHub();
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 72 )]
      public void VehiclesChosenInTheSelectionWindowJoinTheTradeRoute() => game.Run( () => {
         ReturnToHUD();
         game.Click( "TradeRoutesButton" );
         // the overview's buttons show once its window has opened
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TradeRouteOverview" ) && Player.InputPointer.Click( "New", out _ ), "the trade route overview", 10 );
         game.Frames( 1 );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TradeRouteEditor" ), "the trade route editor", 10 );
         game.Click( "SelectVehicles" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the vehicle selection", 10 );
         // all vehicles, those on a route too
         game.Click( "dropdown_icon" );
         game.Click( "Option(Clone)#3" );
         UISelectableVehicle vehicle = Object.FindObjectsOfType<UISelectableVehicle>().First( v => v.gameObject.activeInHierarchy );
         game.Click( vehicle.name );
         Assert.True( vehicle.IsOn );
         game.Click( "button" );
         game.Until( () => Object.FindObjectsOfType<UIView_DynamicWindow>().Length == 0, "the selection to close", 10 );
         Assert.Single( UIView_TradeRouteEditor.instance.GetComponentsInChildren<UIVehicleOutput>() );
         // Escape asks first about the unsaved route; the dialog's first button leaves it for the overview
         game.Key( Key.Escape );
         game.Until( () => Player.InputPointer.Click( "button#1", out _ ), "the unsaved changes dialog", 10 );
         game.Until( () => InHub( "TradeRouteOverview" ), "the trade route overview", 10 );
         LeaveHub();
         NoErrors( errorsBefore );
      } );
   }
}

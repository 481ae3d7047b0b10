using System.Collections.Generic;
using System.Linq;
using Gamestate;
using UnityEngine.InputSystem;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The jobs of a running session, in one survival game started through the new-game wizard.
   public partial class GameTests {
      [Fact, Job( 60 )]
      public void NewGameStartsASurvivalSessionWhoseTimeRuns() => game.Run( () => {
         BackToMain();
         SurvivalWizardUpToTheGameSettings( "mm_floatingButton_main#1" );
         game.Click( "mm_button_labelIcon2#2" );
         game.UntilGamestate<SessionGS>( 300 );
         float start = game.GameTime.GetTotalSeconds();
         game.Frames( 120 );
         Assert.True( game.GameTime.GetTotalSeconds() > start, "game time stands still" );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 61 )]
      public void SaveFromThePauseMenuWritesTheGameAndListsIt() => game.Run( () => {
         game.UntilGamestate<SessionGS>( 1 );
         int before = game.Sessions.GetSortedMetaDataList().Sum( l => l.Count );
         OpenPauseMenu();
         game.Click( "mm_floatingButton_main#3" );
         game.Frames( 10 );
         game.Click( "Submit#1" );
         game.UntilGamestate<PauseMenuGS>( 60 );
         Assert.Equal( before + 1, game.Sessions.GetSortedMetaDataList().Sum( l => l.Count ) );
         NoErrors( errorsBefore );
      } );
   
      [Fact, Job( 62 )]
      public void TradeRouteMadeInTheEditorIsKeptWithItsWaypointsAndVehicle() => game.Run( () => {
         ReturnToSession();
         game.Frames( 30 );
         game.Click( "TradeRoutesButton" );
         // the overview's buttons show once its window has opened
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TradeRouteOverview" ) && Player.InputPointer.Click( "New", out _ ), "the trade route overview", 10 );
         game.Frames( 1 );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TradeRouteEditor" ), "the trade route editor", 10 );
         UIView_TradeRouteEditor editor = UIView_TradeRouteEditor.instance;
         editor.AddZoneWaypoint( 0 );
         editor.AddZoneWaypoint( 1 );
         // what the vehicle selection dialog hands back
         typeof( UIView_TradeRouteEditor ).GetMethod( "OnVehiclesSelected", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance )
            .Invoke( editor, new object[]{ new List<int>{ Bus() } } );
         game.Frames( 10 );
         game.Click( "Accept" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "TradeRouteEditor" ), "the editor to close", 10 );
         Service.TradeRoute.TradeRouteData route = game.TradeRoutes.GetTradeRouteData( game.TradeRoutes.GetTradeRoutes().Value.Single() );
         Assert.Equal( 2, route.waypoints.Count );
         Assert.Equal( new[]{ Bus() }, route.vehicles );
         Assert.True( game.Entities.GetInterWorld().HasTradeRouteComponent( Bus() ) );
         // the overview opens again, in the hub over the HUD; Escape leaves it for the HUD
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "TradeRouteOverview" ), "the trade route overview", 10 );
         game.Key( Key.Escape );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Minimap" ), "the HUD", 10 );
         NoErrors( errorsBefore );
      } );

      int Bus(){
         List<int> units = new List<int>();
         game.Units.GetAllUnits( units );
         return units[0];
      }

      [Fact, Job( 63 )]
      public void ResearchUnlocksATechnologyWithTechPoints() => game.Run( () => {
         ReturnToSession();
         game.Click( "ResearchButton" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Research" ), "the research view", 10 );
         int points = game.Technologies.GetTechpoints();
         game.Click( "UnlockButton#1" );
         Assert.Equal( points - 1, game.Technologies.GetTechpoints() );
         game.Click( "researchItem#1" );
         game.Click( "StartResearchButton" );
         Assert.Single( game.Technologies.GetCurrentResearchObservable().Value );
         int technology = game.Technologies.GetCurrentResearchObservable().Value[0].technology;
         // Escape closes the research view (or, were it closed, opens the pause menu, left again)
         game.Key( Key.Escape );
         ReturnToSession();
         game.GameTime.SetGameSpeed( Service.GameTime.GameSpeedEnum.VeryFast, true );
         game.Until( () => game.Technologies.IsTechnologyUnlocked( technology ), "the research to finish", 90 );
         Assert.Empty( game.Technologies.GetCurrentResearchObservable().Value );
         NoErrors( errorsBefore );
      } );

      // the load of a format 11 save, from before the recently unlocked list was stored, unlocks the technologies that
      // start unlocked (format 12's baseline)
      [Fact, Job( 64 )]
      public void LoadOfAFormat11SaveUnlocksTheBaselineTechnologies() => game.Run( () => {
         ReturnToSession();
         Service.Technology.ServiceData data = game.Data.Get<Service.Technology.ServiceData>();
         int format = Service.Serializer.FileFormat.LOADED_FILEFORMAT;
         (var branches, var research, var recent) = (data.techBranchData, data.currentResearch, data.recentlyUnlockedTechnologies);
         int baseline = game.Assets.GetAllTechnologies().Values.SelectMany( t => t ).First( t => t.startUnlocked ).technologyID;
         try {
            Service.Serializer.FileFormat.LOADED_FILEFORMAT = 11;
            data.recentlyUnlockedTechnologies = null;
            data.unlockedTechnologies.Remove( baseline );
            System.Threading.Tasks.Task load = game.Technologies.OnSaveGameLoaded();
            game.Until( () => load.IsCompleted, "the technologies' load" );
            load.GetAwaiter().GetResult();
            Assert.True( game.Technologies.IsTechnologyUnlocked( baseline ) );
         } finally {
            Service.Serializer.FileFormat.LOADED_FILEFORMAT = format;
            (data.techBranchData, data.currentResearch, data.recentlyUnlockedTechnologies) = (branches, research, recent);
            data.unlockedTechnologies.Add( baseline );
         }
      } );

      [Fact, Job( 65 )]
      public void VehicleChosenInTheVehicleMenuIsSelectedAndInspected() => game.Run( () => {
         ReturnToSession();
         game.Click( "VehicleMenu" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Vehicles" ), "the vehicle menu", 10 );
         game.Click( "toggle_vehicleMenu(Clone)" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the vehicle's inspector", 10 );
         game.Click( "VehicleMenu" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu_Vehicles" ), "the vehicle menu to close", 10 );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 68 )]
      public void AutosaveWritesASaveAndReturnsToTheSession() => game.Run( () => {
         ReturnToSession();
         int before = game.Sessions.GetSortedMetaDataList().Sum( l => l.Count );
         bool saving = false;
         game.AutoSave._SetCurrentAutoSaveTimer( 1f );
         game.Until( () => saving |= game.Gamestates.Current is AutoSaveSessionGS, "the autosave", 60 );
         game.UntilGamestate<SessionGS>( 60 );
         Assert.Equal( before + 1, game.Sessions.GetSortedMetaDataList().Sum( l => l.Count ) );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 69 )]
      public void LoadFromThePauseMenuRestoresTheSavedGame() => game.Run( () => {
         OpenPauseMenu();
         game.Click( "mm_floatingButton_main#3" );
         game.Frames( 10 );
         game.Click( "Submit#1" );
         game.UntilGamestate<PauseMenuGS>( 60 );
         float saved = game.GameTime.GetTotalSeconds();
         // the load list, newest first: the game just saved
         LoadNewestSave( "mm_floatingButton_main#4" );
         Assert.Equal( saved, game.GameTime.GetTotalSeconds(), 3 );
         // the loaded entities, which have the ids of those before the load, are outlined as the highlighting service
         // outlines every renderable entity of the HUD's zone
         game.Frames( 2 );
         Components.EZEcsWorld zone = game.Entities.GetZoneWorld( game.IngameUI.GetCurrentZoneForHUD().Value );
         foreach( (int e, _) in zone.Filter<Components.TransformComponent>().TagsSet( Components.EcsComponentTags.Renderable ).TagsNotSet( Components.EcsComponentTags.Removed ).End<Leopotam.EcsLite.NoFilterData>( 64 ) ){
            Assert.True( zone.HasHighlightingComponent( e ), "entity " + e + " without its outline" );
         }
         NoErrors( errorsBefore );
      } );

      // the new-game wizard (opened by the given button of the menu) for a survival game, up to its game settings page
      void SurvivalWizardUpToTheGameSettings( string newGameButton ){
         game.Click( newGameButton );
         game.Until( () => game.IsOpen( "SessionWizard" ), "the session wizard" );
         game.Click( "SurvivalMode" );
         game.Until( () => game.IsOpen( "SessionMenu" ), "the session menu" );
         // the easy preset, which starts with tech points to research with
         game.Click( "mm_toggle_45#1" );
         game.Click( "mm_button_labelIcon2#1" );
         game.Frames( 30 );
         // a seed whose map the generator lays out quickly
         game.Click( "Field#1" );
         game.Type( "879947" );
         game.Key( Key.Enter, '\n' );
         game.Frames( 30 );
         game.Click( "mm_button_labelIcon2#2" );
         game.Frames( 30 );
         // the new game button waits for the seed's map preview, whose generation takes its slices of real time
         game.Until( () => !UIMapPreview.IsPreviewGenerating, "the map preview" );
         game.Frames( 1 );
      }

      // the load list (opened by the given button of the menu) is newest first: its first save is loaded
      void LoadNewestSave( string loadButton ){
         game.Click( loadButton );
         game.Frames( 10 );
         game.Click( "mm_button_labelIcon#1" );
         game.Until( () => game.Gamestates.Current is LoadSessionGS, "the load", 30 );
         game.UntilGamestate<SessionGS>( 300 );
      }

      // Escape closes the views open first, then opens the pause menu
      void OpenPauseMenu(){
         for( int i = 0; i < 5 && !( game.Gamestates.Current is PauseMenuGS ); i++ ){
            game.Key( Key.Escape );
            game.Frames( 30 );
         }
         game.UntilGamestate<PauseMenuGS>( 10 );
      }

      // back from the pause menu into the running session, at its default speed (a test that failed midway may have left
      // the fastest, at which the jobs after it would spend the settlers' food)
      void ReturnToSession(){
         // the pause menu's Continue
         if( game.Gamestates.Current is PauseMenuGS ) game.Click( "mm_floatingButton_main#1" );
         game.UntilGamestate<SessionGS>( 10 );
         game.GameTime.SetGameSpeed( Service.GameTime.GameSpeedEnum.Default, true );
      }
   }
}

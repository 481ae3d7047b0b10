using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Service.Options;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UserInterface;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Game.Tests {
   // The jobs of the main menu, driven through the UI as the Player drives it, in one booted game.
   // Session jobs (start, build, save, load) go between Roadmap and Quit; Quit, from the session's pause menu, ends
   // the game and stays last.
   [Collection( "Game" ), TestCaseOrderer( "Game.Tests.JobOrderer", "Game.Tests" )]
   public partial class GameTests {
      readonly GameFixture game;
      readonly int errorsBefore;

      public GameTests( GameFixture game ){
         this.game = game;
         errorsBefore = game.Errors.Count;
      }

      // no error or exception was logged during the job (the game's code logs what it throws in a frame)
      void NoErrors( int since ) => Assert.Empty( game.Errors.Skip( since ) );

      // the options as a fresh options service loads them from the config file at the next start
      IOptionsService.OptionsServiceData SavedOptions(){
         OptionsServiceImpl reloaded = new OptionsServiceImpl();
         Framework.Core.GetInstance().InjectServicesFor( reloaded );
         Task load = reloaded.InitializeAsync();
         game.Until( () => load.IsCompleted, "the options to load" );
         load.GetAwaiter().GetResult();
         return reloaded.GetRootOptions();
      }

      void BackToMain(){
         game.Until( () => game.IsOpen( "Main" ) && Object.FindObjectsOfType<UIDocument>().All( d => !d.gameObject.activeInHierarchy ), "the main view", 10 );
      }

      [Fact, Job( 1 )]
      public void BootShowsMainMenuAndRemembersTheLegalAgreement() => game.Run( () => {
         // first launch: the intro plays (it closes without a video), then the pre-screen waits for a key
         game.Until( () => !game.IsOpen( "Intro" ) && !game.MainMenu.IsFakeMenuActive(), "the pre-screen" );
         game.Key( Key.Enter, '\n' );
         game.Until( () => game.IsOpen( "Main" ) && game.UI.IsViewOpen( CanvasType.Dialog, "LegalAgreementDialog" ), "the legal agreement dialog" );
         game.Click( "mm_button_labelIcon#1" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Dialog, "LegalAgreementDialog" ), "the dialog to close" );
         IOptionsService.GameOptions saved = SavedOptions().game;
         Assert.True( saved.AgreeLegalAgreementBacktrace.Value );
         Assert.False( saved.ShowLegalAgreementBacktrace.Value );
         Assert.False( saved.ShowIntro.Value );
         NoErrors( 0 );
      } );

      [Fact, Job( 2 )]
      public void OptionsTypedAutosaveIntervalIsSavedToTheConfigFile() => game.Run( () => {
         BackToMain();
         game.Click( "mm_floatingButton_main#3" );
         game.Until( () => game.IsOpen( "Options" ), "the options view" );
         game.Click( "Field#1" );
         game.Type( "30" );
         game.Key( Key.Enter, '\n' );
         Assert.Equal( 30, game.Options.GetGameOptions().AutoSaveInMinutes.Value );
         game.Click( "Close" );
         BackToMain();
         Assert.Equal( 30, SavedOptions().game.AutoSaveInMinutes.Value );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 3 )]
      public void LoadGameListOpensEmpty() => game.Run( () => {
         BackToMain();
         game.Click( "mm_floatingButton_main#2" );
         game.Until( () => game.IsOpen( "LoadGameMenu" ), "the load game list" );
         Assert.Empty( game.Sessions.GetSortedMetaDataList() );
         game.Click( "Close" );
         BackToMain();
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 4 )]
      public void NewGameWizardGeneratesAMapPreview() => game.Run( () => {
         BackToMain();
         game.Click( "mm_floatingButton_main#1" );
         game.Until( () => game.IsOpen( "SessionWizard" ), "the session wizard" );
         game.Click( "SurvivalMode" );
         game.Until( () => game.IsOpen( "SessionMenu" ), "the session menu" );
         // the preset page's next button leads to the map page
         game.Click( "mm_button_labelIcon2" );
         UIMapPreview preview = null;
         game.Until( () => ( preview = Object.FindObjectOfType<UIMapPreview>() ) != null && !UIMapPreview.IsPreviewGenerating, "the map preview" );
         Assert.Contains( preview.ZoneRenderers, r => r.enabled && r.Points.Length > 0 );
         game.Click( "Close" );
         game.Until( () => !game.IsOpen( "SessionMenu" ), "the session menu to close" );
         if( game.IsOpen( "SessionWizard" ) ) game.Click( "Close" );
         BackToMain();
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 5 )]
      public void CreditsOpenAndClose() => game.Run( () => {
         BackToMain();
         game.Click( "CreditsButton" );
         game.Until( () => game.IsOpen( "Credits" ), "the credits" );
         game.Click( "Close" );
         BackToMain();
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 6 )]
      public void IntroOpensAndIsSkippedByTwoKeyPresses() => game.Run( () => {
         BackToMain();
         game.Click( "mm_floatingButton_main#4" );
         game.Until( () => game.IsOpen( "Intro" ), "the intro" );
         // without a video it closes itself after a second; the second key press closes it at once
         game.Key( Key.Space );
         game.Key( Key.Space );
         game.Until( () => !game.IsOpen( "Intro" ), "the intro to close", 0.5 );
         BackToMain();
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 7 )]
      public void RoadmapOpensAndCloses() => game.Run( () => {
         BackToMain();
         game.Click( "mm_floatingButton_main#5" );
         game.Until( () => Object.FindObjectsOfType<UIDocument>().Any( d => d.gameObject.activeInHierarchy ), "the roadmap" );
         game.Click( "Close" );
         BackToMain();
         NoErrors( errorsBefore );
      } );

      // the menu's frame ticks the renderer once: an animation playing there (12 samples a second) moves on by one frame's step
      [Fact, Job( 8 )]
      public void MainMenuFrameAdvancesAnimationsByOneFrame() => game.Run( () => {
         BackToMain();
         System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
         object rendering = game.Render.GetType().GetField( "indirectRendering", hidden ).GetValue( game.Render );
         object animation = rendering.GetType().GetField( "animation", hidden ).GetValue( rendering );
         System.Type type = animation.GetType();
         System.Array states = (System.Array)type.GetField( "animationStateBufferData", hidden ).GetValue( animation );
         // an instance past the last one the renderer has
         uint instance = (uint)states.Length;
         type.GetMethod( "AddInstance" ).Invoke( animation, new object[]{ instance } );
         type.GetMethod( "PlayAnimation" ).Invoke( animation, new object[]{ instance, new Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.AnimationMeta{ sampleCount = 10 }, true, null } );
         try {
            game.Frames( 1 );
            object state = ( (System.Array)type.GetField( "animationStateBufferData", hidden ).GetValue( animation ) ).GetValue( instance );
            Assert.Equal( 12f * Player.Program.FrameStep, (float)state.GetType().GetField( "lerpAB" ).GetValue( state ), 4 );
         } finally {
            type.GetMethod( "StopAnimation" ).Invoke( animation, new object[]{ instance } );
         }
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 104 )]
      public void QuitFromThePauseMenuAsksTheApplicationToQuit() => game.Run( () => {
         OpenPauseMenu();
         game.Click( "mm_floatingButton_main#8" );
         // long after the last save the game asks first; the prompt's first button confirms
         if( !FrameLoop.hasQuit && game.UI.IsViewOpen( CanvasType.Dialog, "DefaultDialog" ) ) game.Click( "mm_button_label_wide#1" );
         Assert.True( FrameLoop.hasQuit );
         NoErrors( errorsBefore );
      } );
   }
}

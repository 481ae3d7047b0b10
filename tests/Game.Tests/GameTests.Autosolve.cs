using System.Collections.Generic;
using System.Linq;
using Gamestate;
using Service.POI;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The expedition's auto-solve, which a new game with "bridges are repaired" runs on every bridge POI.
   public partial class GameTests {
      [Fact, Job( 98 )]
      public void NewGameWithBridgesRepairedAutoSolvesTheBridgePOIs() => game.Run( () => {
         // the pause menu's New game, the wizard as in job 60, the game settings' sixth toggle (bridges are repaired)
         OpenPauseMenu();
         SurvivalWizardUpToTheGameSettings( "mm_floatingButton_main#2" );
         game.Click( "Toggle#6" );
         game.Click( "mm_button_labelIcon2#2" );
         // a session runs already: the prompt's first button starts the new one
         game.Until( () => game.UI.IsViewOpen( CanvasType.Dialog, "DefaultDialog" ), "the new-game prompt", 10 );
         game.Click( "mm_button_label_wide#1" );
         game.Until( () => game.Gamestates.Current is CreateSessionGS, "the new session", 30 );
         game.UntilGamestate<SessionGS>( 300 );
         game.Frames( 30 );
         // each bridge's story played its progress interaction: the reward cut to the mod's auto-solve share in the POI's
         // inventory, the progress at the story's total, the POI integrated
         Components.EZInterWorld world = game.Entities.GetInterWorld();
         List<ExpeditionMetaData> bridges = game.POIs.GetAllPOIs().Where( p => game.Assets.GetRuinSet( p.ruinSetId ).IsBridge ).ToList();
         Assert.NotEmpty( bridges );
         float share = game.Assets.GetSettings().expeditionSettings.autoSolveResourcePercentage;
         foreach( ExpeditionMetaData bridge in bridges ){
            Assert.Equal( SharedData.Data.POIs.POIState.INTEGRATED, world.GetPOIComponent( bridge.entity ).poiState );
            Assert.True( world.GetPOIComponent( bridge.entity ).wasAutoSolved );
            Assert.Equal( bridge.eventContainer.totalProgressInteractions, bridge.currentProgress.Value );
            Assert.Equal( Mathf.FloorToInt( 10 * share ), world.GetPOIInventoryComponent( bridge.entity ).GetResourceAmount( Reward ) );
         }
         Assert.Null( game.Expeditions.GetActiveExpedition() );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "HUD" ), "the HUD", 60 );
         NoErrors( errorsBefore );
      } );
   }
}

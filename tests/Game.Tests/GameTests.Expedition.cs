using System.Collections.Generic;
using System.Linq;
using Gamestate;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The expeditions: the camp POI of the base mod, its story at the shelter and its reward, in a session and in the
   // expedition sandbox of the main menu.
   public partial class GameTests {
      [Fact, Job( 11 )]
      public void ExpeditionSandboxOpensFromTheMainMenuWithTheShippedRuinSet() => game.Run( () => {
         BackToMain();
         game.Options.GetGameOptions().EnableExpeditionTesting.Value = true;
         game.Options.SaveOptions();
         // the main menu is laid out anew when the options close
         game.Click( "mm_floatingButton_main#3" );
         game.Until( () => game.IsOpen( "Options" ), "the options" );
         game.Click( "Close" );
         BackToMain();
         game.Click( "Enter Expedition Sandbox" );
         game.UntilGamestate<ExpeditionGS>();
         Service.Expedition.ActiveExpedition expedition = game.Expeditions.GetActiveExpedition();
         Assert.True( game.Expeditions.IsInSandboxMode() );
         Assert.Equal( "poiset_camp01", expedition.expeditionMetaData.ingamePOISet.assetName );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Expedition, "EXPEDITIONINFO" ), "the expedition's info", 30 );
         // the camera enters facing the way the first explorer faces
         Components.EZInterWorld world = game.Entities.GetInterWorld();
         game.Until( () => Quaternion.Angle( Quaternion.Euler( 0f, game.GameplayCamera.GetCurrentCameraDollyRotation(), 0f ), Quaternion.Euler( 0f, world.GetTransformComponent( expedition.explorerEntities[0] )._rotation.eulerAngles.y, 0f ) ) < 1f, "the camera turned as the explorer", 5 );
         // with the explorer chosen, the pointer resting on the story's interactable keeps the interactable cursor
         game.Click( "characterOutput" );
         UntilStill( () => Camera.main.transform.position, "the camera on the explorer", 10 );
         Vector3 story = StoryOnScreen( world );
         Assert.True( Player.InputPointer.PointAt( (int)story.x + "," + (int)story.y, out string problem ), problem );
         game.Frames( 10 );
         System.Reflection.FieldInfo cursor = game.Cursor.GetType().GetField( "currentCursor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance );
         for( int i = 0; i < 10; i++, game.Frames( 1 ) ) Assert.Equal( EZ2EnumPool.CursorEnum.INTERACTABLE_Generic, (EZ2EnumPool.CursorEnum)cursor.GetValue( game.Cursor ) );
         SendExplorerToTheStory( expedition );
         Assert.Equal( 15, game.Entities.GetInterWorld().GetPOIInventoryComponent( expedition.expeditionMetaData.entity ).GetResourceAmount( Reward ) );
         game.Click( "EndExpedition" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Expedition, "ENDEXPEDITION" ), "the end of the expedition", 10 );
         game.Frames( 5 );
         game.Click( "EndExpedition#2" );
         game.UntilGamestate<MainMenuGS>();
         BackToMain();
         game.Options.GetGameOptions().EnableExpeditionTesting.Value = false;
         game.Options.SaveOptions();
         NoErrors( errorsBefore );
      } );

      // the resource that the camp's story gives at the shelter
      const int Reward = -28786863;

      // the vehicle's world marker at the POI starts its expedition, and the explorer plays its story
      void PlayTheStoryFromTheWorldMarker( Service.POI.ExpeditionMetaData poi ){
         game.Click( "worldInfo_unit" );
         game.UntilGamestate<ExpeditionGS>( 30 );
         Service.Expedition.ActiveExpedition expedition = game.Expeditions.GetActiveExpedition();
         Assert.Equal( poi.entity, expedition.expeditionMetaData.entity );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Expedition, "EXPEDITIONINFO" ), "the expedition's info", 60 );
         SendExplorerToTheStory( expedition );
      }

      // the explorer chosen in the expedition's info (the camera then rests on the explorer) is sent with a right click to
      // the story's interactable (the camp's shelter, the trading post), where the story plays
      void SendExplorerToTheStory( Service.Expedition.ActiveExpedition expedition ){
         var world = game.Entities.GetInterWorld();
         game.Click( "characterOutput" );
         game.Frames( 10 );
         UntilStill( () => Camera.main.transform.position, "the camera on the explorer", 10 );
         ClickAtScreen( StoryOnScreen( world ), true );
         game.Until( () => expedition.expeditionMetaData.currentProgress.Value == 1, "the story", 30 );
      }

      // the middle of the story interactable's blank box, where the ray meets its near side
      static Vector3 StoryOnScreen( Components.EZInterWorld world ){
         MeshCollider box = Object.FindObjectsOfType<Components.UnityEntity>()
            .First( u => Leopotam.EcsLite.EcsWorld.GetPackedWorld( u.GetEntity(), false ) == world && world.HasPOIInteractableComponent( u.GetEntity(), out var i ) && i.isClickable ).GetComponent<MeshCollider>();
         return Camera.main.WorldToScreenPoint( box.transform.TransformPoint( box.sharedMesh.bounds.center ) );
      }
   }
}

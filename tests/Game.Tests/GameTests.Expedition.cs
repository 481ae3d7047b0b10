using System.Collections.Generic;
using System.Linq;
using Gamestate;
using Player;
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
         Vector3 explorer() => world.GetTransformComponent( expedition.explorerEntities[0] )._position;
         game.Click( "characterOutput" );
         game.Frames( 10 );
         UntilStill( () => Camera.main.transform.position, "the camera on the explorer", 10 );
         // the interactable's blank box takes clicks on the inside of its walls: the click aims into the box, high and
         // towards its far side, on the side away from the explorer, so that the ray meets the far wall above the ground
         MeshCollider box = Object.FindObjectsOfType<Components.UnityEntity>()
            .First( u => Leopotam.EcsLite.EcsWorld.GetPackedWorld( u.GetEntity(), false ) == world && world.HasPOIInteractableComponent( u.GetEntity(), out var i ) && i.isClickable ).GetComponent<MeshCollider>();
         Bounds bounds = box.sharedMesh.bounds;
         Transform view = Camera.main.transform;
         Vector3 centre = box.transform.TransformPoint( bounds.center ), far = new Vector3( view.forward.x, 0f, view.forward.z ).normalized;
         float side = Vector3.Dot( centre - explorer(), view.right ) < 0f ? -0.25f : 0.25f;
         Vector3 seen = Camera.main.WorldToScreenPoint( centre + bounds.size.x * ( 0.35f * far + side * view.right ) + 0.3f * bounds.size.y * Vector3.up );
         string point = (int)seen.x + "," + (int)seen.y;
         Assert.True( InputPointer.PointAt( point, out string problem ), problem );
         game.Frames( 2 );
         Assert.True( InputPointer.ClickAt( point + " right", out problem ), problem );
         game.Frames( 1 );
         while( InputPointer.StepClickAt() ) game.Frames( 1 );
         game.Until( () => expedition.expeditionMetaData.currentProgress.Value == 1, "the story", 30 );
      }
   }
}

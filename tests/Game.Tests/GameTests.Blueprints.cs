using System.Collections.Generic;
using System.Linq;
using Components;
using Service.Building;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // Blueprints, the analytics toolbar, the recipe choice and the zone's customization in zone 0. Each job
   // takes back what it placed or switched on, so that the jobs after it find zone 0 as job 84 left it.
   public partial class GameTests {
      const int WaterCategory = -1020429938, WaterPoint = 391109244, Water = -980425654;

      static int Active<T>() where T : Component => Object.FindObjectsOfType<T>().Count( c => c.gameObject.activeInHierarchy );

      Dictionary<int, int> Stocks() => new Dictionary<int, int>( game.Inventory._GetZoneInventory( 0 ).Value );

      // the building at the world point, selected with a click; the inspector's right button (cancel, remove or demolish)
      void RemoveWithTheInspector( Vector3 where ){
         Inspect( where );
         game.Click( "RightButton" );
      }

      // the professions menu, which job 84 (or the recipe's job) leaves open, closed the action menu under it and left the
      // build menu's toggle on: the player closes it with its toggle, then opens the build menu with its toggle (off and on)
      void CloseProfessionsMenu(){
         if( !game.UI.IsViewOpen( CanvasType.Ingame, "Professions" ) ) return;
         game.Click( "ProfessionsMenu" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "Professions" ), "the professions menu closed", 10 );
         ReopenBuildMenu();
      }

      // the build menu, closed under another view with its toggle left on, opened with its toggle (off and on)
      void ReopenBuildMenu(){
         if( !game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu" ) ){
            if( Object.FindObjectsOfType<UIToggle>().First( t => t.name == "BuildMenu" ).IsOn ){
               game.Click( "BuildMenu" );
               game.Frames( 40 );
            }
            game.Click( "BuildMenu" );
            game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "ActionMenu" ), "the build menu", 10 );
         }
         game.Frames( 20 );
      }

      [Fact, Job( 86 )]
      public void BlueprintIsBuiltFromItsMarkerAndASecondIsDeleted() => game.Run( () => {
         ReturnToSession();
         CloseProfessionsMenu();
         EZEcsWorld zone = Zone0;
         Vector3[] spots = { new Vector3( -380f, 0f, 285f ), new Vector3( -380f, 0f, 305f ) };
         int house = ChooseHouse();
         BuildingCostsComponent costs = (BuildingCostsComponent)game.Assets.GetEntityDefinition( house ).Components.First( c => c is BuildingCostsComponent );
         int amount = Amount( house );
         // enough for the costs (the jobs before may have spent the wood) and room for as much again: a harvest held back
         // while the inventory was full (job 84's wood cutter, after the recipe's job ran at the fastest speed) lands in the
         // next frame, not when the costs make room. Then paused with the first speed toggle, as the player does: the
         // zone's stocks then change only by the costs
         foreach( Data.ResourceAmount c in costs.buildingCosts ){
            game.Inventory.AddResourceAmount( 0, c.ResourceID, System.Math.Max( 0, c.Amount - Stock( c.ResourceID ) ) );
            MakeRoom( c.ResourceID, c.Amount );
         }
         game.Click( "toggle_icon_floating#1" );
         game.Frames( 2 );
         Dictionary<int, int> before = Stocks();
         // the building mode's instructions show the blueprint toggle
         game.Click( "BlueprintMode" );
         Assert.True( game.Buildings.IsBlueprintModeEnabled() );
         for( int i = 0; i < 2; i++ ){
            if( i > 0 ) ChooseHouse();
            ClickAtWorld( spots[i], false );
            game.Until( () => Amount( house ) == amount + 1 + i, "blueprint " + ( i + 1 ), 10 );
         }
         // each placement ended its building mode; the blueprint mode is switched off for the jobs after this one
         BuildingModeData mode = default;
         game.Until( () => !game.Buildings.GetBuildingModeData( ref mode ), "the building mode's end", 10 );
         game.Buildings.EnableBlueprintMode( false );
         // a blueprint costs nothing; each has its marker
         Assert.All( costs.buildingCosts, c => Assert.Equal( before[c.ResourceID], Stocks()[c.ResourceID] ) );
         game.Until( () => Active<WorldUI_Blueprint>() == 2, "the blueprints' markers", 10 );
         // the first marker's build button starts the construction: the costs are taken then
         game.Click( "BuildButton#1" );
         game.Until( () => costs.buildingCosts.All( c => Stocks()[c.ResourceID] == before[c.ResourceID] - c.Amount ), "the costs taken", 10 );
         // the other's marker opens its inspector, whose right button deletes it
         game.Until( () => Active<WorldUI_Blueprint>() == 1, "the built one's marker gone", 10 );
         game.Click( "SelectButton" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Inspector" ), "the blueprint's inspector", 10 );
         game.Click( "RightButton" );
         game.Until( () => Amount( house ) == amount + 1, "the second blueprint deleted", 10 );
         // the construction is cancelled: its costs come back (the wood cutter of job 84 may add to them)
         LeaveAtDefaultSpeed();
         game.Until( () => Constructions( zone ).Count == 1, "the deleted blueprint gone", 30 );
         int built = Constructions( zone ).Single();
         RemoveWithTheInspector( zone.GetTransformComponent( built )._position );
         game.Until( () => Amount( house ) == amount, "the construction cancelled", 60 );
         Assert.All( costs.buildingCosts, c => Assert.True( Stocks()[c.ResourceID] >= before[c.ResourceID] ) );
         Assert.Equal( 0, Active<WorldUI_Blueprint>() );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 86 )]
      public void AnalyticsToolbarShowsTheGroundTypesAndTheProductionView() => game.Run( () => {
         ReturnToSession();
         game.Click( "GroundTypes" );
         Assert.True( game.IngameUI.GetGroundTypeActiveObservable().Value );
         // job 84's wood cutter gets its production marker
         game.Click( "Production" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.IngameWorld, "AnalyticsView" ), "the production view", 10 );
         game.Until( () => Active<WorldUI_Analytics_Production>() > 0, "the production markers", 10 );
         game.Click( "None" );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.IngameWorld, "AnalyticsView" ), "the view closed", 10 );
         game.Click( "GroundTypes" );
         Assert.False( game.IngameUI.GetGroundTypeActiveObservable().Value );
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 86 )]
      public void SecondRecipeChosenInTheToolbarIsProduced() => game.Run( () => {
         ReturnToFedSession();
         CloseProfessionsMenu();
         EZEcsWorld zone = Zone0;
         Vector3 spot = new Vector3( -380f, 0f, 295f );
         int amount = Amount( ChooseBuilding( WaterCategory ) );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Toolbar" ), "the recipe toolbar", 10 );
         game.Frames( 20 );
         // its two toggles follow the four speed toggles
         game.Click( "toggle_icon_floating#6" );
         BuildingModeData mode = default;
         game.Buildings.GetBuildingModeData( ref mode );
         Assert.Equal( 1, mode.currentRecipeIndex );
         ClickAtWorld( spot, false );
         game.Until( () => Amount( WaterPoint ) == amount + 1, "the water point placed", 10 );
         int point = game.ZoneQueries.GetBuildingsPerTypes( 0 ).Value[WaterPoint].Last();
         game.Until( () => !zone.HasBuildingConstructionComponent( point ), "the water point built", 120 );
         game.Click( "ProfessionsMenu" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "Professions" ), "the professions menu", 10 );
         game.Frames( 10 );
         game.Click( "Max" );
         game.Until( () => zone.GetWorkersComponent( point ).currentWorkerAmount > 0, "the workers", 60 );
         CloseProfessionsMenu();
         // the second recipe: one wood for eight water (the first gives four)
         Assert.Equal( 8, zone.GetConvertResourcesComponent( point ).currentRecipe.outputResources[0].Amount );
         MakeRoom( Water, 8 );
         int last = Stock( Water );
         game.Until( () => { int now = Stock( Water ), step = now - last; last = now; return step == 8; }, "eight water at once", 120 );
         // demolished, as the jobs after this one know no water point
         RemoveWithTheInspector( zone.GetTransformComponent( point )._position );
         game.Until( () => Amount( WaterPoint ) == amount, "the water point demolished", 60 );
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 86 )]
      public void ZoneIsRenamedAndRecolouredFromTheZonePanel() => game.Run( () => {
         ReturnToSession();
         Service.Zone.IZoneService.ZoneMetaData zone = game.Zones.GetZoneMetaData( 0 );
         string name = zone.ZoneName;
         Modsettings.ModZoneCustomization.ZoneColorPair[] colours = game.Assets.GetSettings().zoneCustomization.zoneColorPairs;
         int icons = game.Assets.GetAllZoneIcons().Count;
         // renamed and recoloured, then named and coloured as before
         foreach( (string newName, Color colour) in new[]{ ( "Riverside", colours[1].primaryColor ), ( name, zone.Color ) } ){
            game.Click( "Zone" );
            game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the zone's window", 10 );
            game.Frames( 5 );
            // the field's text is selected as it takes the focus: what is typed replaces it
            game.Click( "Field" );
            game.Type( newName );
            game.Key( UnityEngine.InputSystem.Key.Enter, '\n' );
            // the colour list follows the icon list
            game.Click( "toggle_icon_floating(Clone)#" + ( icons + 1 + System.Array.FindIndex( colours, c => c.primaryColor == colour ) ) );
            game.Click( "button#1" );
            game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the window closed", 10 );
            Assert.Equal( newName, game.Zones.GetZoneMetaData( 0 ).ZoneName );
            Assert.Equal( colour, game.Zones.GetZoneMetaData( 0 ).Color );
         }
         NoErrors( errorsBefore );
      } );

      // the water point's chain button opens its production chain, docked over its toggle: the water point, the wood of
      // its second recipe (the zone's stock) and the wood cutter; the wood cutter's toggle starts its building mode and
      // closes the window
      [Fact, Job( 86 )]
      public void ProductionChainOfTheWaterPointShowsTheWoodAndTheWoodCutter() => game.Run( () => {
         ReturnToSession();
         CloseProfessionsMenu();
         OpenBuildCategory( WaterCategory );
         // paused, so that the zone's stocks stay as the window shows them
         game.Click( "toggle_icon_floating#1" );
         game.Click( "ProductionChain" );
         game.Until( () => game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the production chain", 10 );
         game.Frames( 5 );
         Transform window = ( (UIView_DynamicWindow)game.UI.GetView( CanvasType.Ingame, "DynamicWindow" ) ).transform;
         // docked over the button's building toggle, as UIViewDocked places it, not at the screen's centre
         Vector2 at = RectTransformUtility.WorldToScreenPoint( GentlyUI.UIManager.UICamera, window.position );
         Vector2 button = RectTransformUtility.WorldToScreenPoint( GentlyUI.UIManager.UICamera, Object.FindObjectsOfType<UIButton>().First( b => b.name == "ProductionChain" ).GetComponentInParent<UIBuildingModeToggle>().transform.position );
         Assert.InRange( at.x - button.x, -1f, 1f );
         Assert.InRange( at.y - button.y, 1f, 100f );
         UIBuildingModeToggle[] toggles = window.GetComponentsInChildren<UIBuildingModeToggle>();
         Assert.Equal( new[]{ ( "toggle_buildMenu_highlight", WaterPoint ), ( "toggle_buildMenu", WoodCutter ) }, toggles.Select( t => ( t.name, t.EntityID ) ) );
         UIResourceOutput wood = Assert.Single( window.GetComponentsInChildren<UIResourceOutput>() );
         Assert.Equal( ( Wood, Stock( Wood ).ToString() ), ( wood.ResourceID, wood.LabelOutput.text ) );
         game.Click( "toggle_buildMenu" );
         BuildingModeData mode = default;
         game.Until( () => game.Buildings.GetBuildingModeData( ref mode ) && mode.buildingDefinitionID == WoodCutter, "the wood cutter's building mode", 10 );
         game.Until( () => !game.UI.IsViewOpen( CanvasType.Ingame, "DynamicWindow" ), "the window closed", 10 );
         for( int i = 0; i < 3 && game.Buildings.GetBuildingModeData( ref mode ); i++ ) game.Key( UnityEngine.InputSystem.Key.Escape );
         Assert.False( game.Buildings.GetBuildingModeData( ref mode ) );
         LeaveAtDefaultSpeed();
         NoErrors( errorsBefore );
      } );
   }
}
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Components;
using Data;
using Leopotam.EcsLite;
using UnityEngine;
using Xunit;

namespace Game.Tests {
   // rules of the timers and the production, spawn and settler cycles that run on them: the real systems on a
   // zone world that the entity manager makes, ticked by hand in steps of a quarter second
   public partial class GameTests {
      // a zone world at a slot the session's worlds leave free; a tick runs the timers, then deletes what is
      // marked for destruction, as a frame of the game does
      void OnZoneWorld( Action<EZEcsWorld, Action> test ){
         EZEcsWorld world = game.Entities.CreateWorld<EZEcsWorld>( 0, 40, true );
         try {
            Systems.TimerSystem timers = new Systems.TimerSystem( world );
            Systems.DestroyEntitySystem destroy = new Systems.DestroyEntitySystem( world );
            timers.PreInit( null );
            destroy.PreInit( null );
            test( world, () => { timers.Run( null, 0.25f ); destroy.Run( null, 0.25f ); } );
         } finally {
            world.Destroy();
         }
      }

      static void Ticks( Action tick, int n ){
         for( int i = 0; i < n; i++ ) tick();
      }

      // whether the entity is in the named filter of a real system, as its PreInit made it
      static bool InFilter( object system, string filter, int entity ){
         EcsFilter f = (EcsFilter)system.GetType().GetField( filter, BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( system );
         return f.GetRawEntities().Take( f.GetEntitiesCount() ).Contains( entity );
      }

      [Fact, Job( 55 )]
      public void RunOutTimersRepeatOrStandUntilTheirMarkIsRemoved() => game.Run( () => OnZoneWorld( ( world, tick ) => {
         // a repeatable timer of a building is restarted, not destroyed with its entity
         int repeating = world.NewEntity( EcsEntityType.STATIC );
         game.Timers.CreateTimer( 0, repeating, 1f, true );
         Ticks( tick, 5 );
         Assert.True( world.IsEntityValid( repeating ) );
         Assert.False( world.HasTagAll( repeating, EcsTags.Invalidated ) );
         Assert.Equal( 0.75f, world.GetTimerComponent( repeating ).TimeLeft );

         // a timer that pauses on finish gets PRODUCTION_FINISHED and stands; without it the next cycle runs
         int pausing = world.NewEntity( EcsEntityType.STATIC );
         game.Timers.CreateTimer( 0, pausing, 1f, false ).SetPauseOnFinish( true );
         Ticks( tick, 5 );
         Assert.True( world.HasTagAll( pausing, EntityTagBits.PRODUCTION_FINISHED ) );
         Assert.Equal( 0f, world.GetTimerComponent( pausing ).TimeLeft );
         world.RemoveTag( pausing, EntityTagBits.PRODUCTION_FINISHED );
         tick();
         Assert.False( world.HasTagAll( pausing, EntityTagBits.PRODUCTION_FINISHED ) );
         Assert.Equal( 0.75f, world.GetTimerComponent( pausing ).TimeLeft );
      } ) );

      [Fact, Job( 56 )]
      public void SettlerZoneTimerLivesOnAndFiresEveryPeriod() => game.Run( () => OnZoneWorld( ( world, tick ) => {
         int birth = game.Settlers.__CreateSettlerZoneTimer( world, 0, 1f, 1f, SettlerTimerEntityTags.Birth );
         Systems.SettlerLifecycleSystem lifecycle = new Systems.SettlerLifecycleSystem( world );
         lifecycle.PreInit( null );
         int births = 0;
         for( int i = 0; i < 10; i++ ){
            tick();
            // as the lifecycle system counts a birth
            if( InFilter( lifecycle, "filterBirth", birth ) ){
               births++;
               world.RemoveTag( birth, Tags.BABY_BORN );
            }
         }
         Assert.Equal( 2, births );
         Assert.True( world.IsEntityValid( birth ) );
      } ) );

      [Fact, Job( 57 )]
      public void ConvertBuildingRunsOneCyclePerTimerPeriod() => game.Run( () => OnZoneWorld( ( world, tick ) => {
         // a constructed, active convert building with the timer that ConvertResourcesSystem_Init gives it
         int building = world.NewEntity( EcsEntityType.STATIC );
         world.AddTag( building, EntityTagBits.CONSTRUCTED | EntityTagBits.ACTIVE );
         world.AddConvertResourcesComponent( building );
         ref TimerComponent timer = ref world.GetOrAddTimerComponent( building );
         timer.Init( 1f );
         timer.SetPauseOnFinish( true );
         world.AddTag( building, 512ul );
         Systems.ConvertResourcesSystem_Finish finish = new Systems.ConvertResourcesSystem_Finish( world );
         finish.PreInit( null );
         int cycles = 0;
         for( int i = 0; i < 14; i++ ){
            tick();
            finish.Run( null, 0.25f );
            if( world.HasTagAll( building, 17179869185ul ) ){
               cycles++;
               // ConvertResourcesSystem_PrepareProduction once it has taken the inputs
               world.RemoveTag( building, 17179869185ul, 137438953473ul );
            }
         }
         Assert.Equal( 3, cycles );
      } ) );

      [Fact, Job( 58 )]
      public void SpawnerIsFinishedWhenItsTimerRunsOutAndStartsAgain() => game.Run( () => OnZoneWorld( ( world, tick ) => {
         // the entity it spawned is gone already
         int spawned = world.NewEntity( EcsEntityType.UNIT );
         world.DelEntity( spawned );
         int spawner = world.NewEntity( EcsEntityType.STATIC );
         world.AddTag( spawner, TagID.s_Constructed | TagID.s_HasProduction );
         world.AddFieldOfInfluenceComponent( spawner );
         ref SpawnEntityComponent spawn = ref world.AddSpawnEntityComponent( spawner );
         spawn.defaultWorkTime = 1f;
         spawn.allowedSpawnGroundTypes = new GroundType[0];
         spawn.spawnEntity = spawned;
         Systems.SpawnEntitySystem_Init init = new Systems.SpawnEntitySystem_Init( world );
         Systems.SpawnEntitySystem_Start start = new Systems.SpawnEntitySystem_Start( world );
         Systems.SpawnEntitySystem_Finish finish = new Systems.SpawnEntitySystem_Finish( world );
         init.PreInit( null );
         start.PreInit( null );
         finish.PreInit( null );
         init.Run( null );
         Assert.True( InFilter( start, "filterSpawnEntityComponents", spawner ) );
         // what the start stage does to the tags (the entity it spawns needs a session's worlds)
         world.AddTag( spawner, TagID.s_SpawnStage1Running );
         world.RemoveTag( spawner, TagID.s_SpawnStageInit );
         Ticks( tick, 3 );
         Assert.False( InFilter( finish, "filterSpawnEntityComponents", spawner ) );
         tick();
         Assert.True( InFilter( finish, "filterSpawnEntityComponents", spawner ) );
         finish.Run( null );
         Assert.True( world.HasTagAll( spawner, TagID.s_SpawnStage2Finished ) );
         Assert.True( InFilter( start, "filterSpawnEntityComponents", spawner ) );
      } ) );

      // two explorers go into a POI trigger area that fires for the first one in and the last one out; the first leaves
      // while the second stays: the area still counts the second inside, until it leaves too
      [Fact, Job( 64 )]
      public void TriggerAreaCountsEachExplorerInsideUntilItLeaves() => game.Run( () => {
         EZInterWorld world = game.Entities.CreateWorld<EZInterWorld>( -1, 40, true );
         try {
            Systems.Expeditions.POITriggerAreaSystem system = new Systems.Expeditions.POITriggerAreaSystem( world );
            system.PreInit( null );
            system.Init( null );
            ref POITriggerAreaComponent area = ref world.AddPOITriggerAreaComponent( world.NewEntity( EcsEntityType.STATIC ) );
            area.triggerArea = new Graph.POIGraph.Trigger.TriggerArea();
            area.bounds = new Bounds( Vector3.zero, new Vector3( 10f, 10f, 10f ) );
            area.poiRotation = Quaternion.identity;
            area.entitiesWithin = new System.Collections.Generic.List<int>();
            int[] explorers = new int[2];
            for( int i = 0; i < 2; i++ ){
               explorers[i] = world.NewEntity( EcsEntityType.UNIT );
               world.AddTag( explorers[i], ComponentTags.Explorer | ComponentTags.FirstPersonHuman );
               world.AddTransformComponent( explorers[i] );
            }
            system.Run( null );
            Assert.Equal( explorers, area.entitiesWithin );
            world.GetTransformComponent( explorers[0] )._position = new Vector3( 20f, 0f, 0f );
            system.Run( null );
            Assert.Equal( new[]{ explorers[1] }, area.entitiesWithin );
            world.GetTransformComponent( explorers[1] )._position = new Vector3( 20f, 0f, 0f );
            system.Run( null );
            Assert.Empty( area.entitiesWithin );
         } finally {
            world.Destroy();
         }
      } );

      // a building's cell production mode, the pointer resting on the building's one cell, the building without room for
      // more: placing lists no cell, and the mode switched to removing lists that cell
      [Fact, Job( 76 )]
      public void CellProductionModeSwitchedToRemovingListsTheCellUnderThePointer() => game.Run( () => {
         ReturnToSession();
         Assert.True( Player.InputPointer.PointAt( "960,540", out string problem ), problem );
         game.Frames( 5 );
         OnZoneWorld( ( zone, tick ) => {
            EZMiscWorld misc = game.Entities.CreateWorld<EZMiscWorld>( -1, 41, true );
            Service.Building.BuildingServiceData.CellProductionMode mode = game.Data.Get<Service.Building.BuildingServiceData>().cellProductionMode;
            Systems.CellProductionModeSystem system = new Systems.CellProductionModeSystem( misc );
            try {
               system.PreInit( null );
               system.Init( null );
               Service.Grid.CellPosition cell = game.Grid.WorldToCell( game.IngameUI.GetPointerPositionAtPlateauHeightOfCurrentZoneInHUD() );
               int building = zone.NewEntity( EcsEntityType.STATIC );
               ref CellProductionComponent cells = ref zone.AddCellProductionComponent( building );
               cells.cellPositions = new[]{ new CellProductionComponent.CellPos{ x = (short)cell.x, y = (short)cell.y } };
               cells.cellCount = cells.maxCells = 1;
               int placement = misc.NewEntity( EcsEntityType.STATIC );
               misc.AddCellProductionModeComponent( placement ).buildingEntity = building;
               misc.AddTransformComponent( placement );
               misc.AddGridSizeComponent( placement ).cellSize = Vector2Int.one;
               mode.buildingEntity = building;
               mode.isActive.Value = true;
               system.Run( null );
               Assert.Empty( mode.validCells );
               game.Buildings.ToggleCellProductionPlacementMode( true );
               system.Run( null );
               Assert.Single( mode.validCells );
            } finally {
               mode.isActive.Value = false;
               mode.removeCells = false;
               // the mode's end takes its previews away
               system.Run( null );
               misc.Destroy();
            }
         } );
         NoErrors( errorsBefore );
      } );

      // a grown plant in a vegetation world of its own, its child's definition one of zone 0's vegetation: the child is
      // made in zone 0's vegetation world, and gets its parent and its child tag there
      [Fact, Job( 76 )]
      public void ChildOfAGrownPlantGetsItsParentInTheWorldItIsMadeIn() => game.Run( () => {
         ReturnToSession();
         EZVegetationWorld world = game.Entities.CreateWorld<EZVegetationWorld>( 0, 40, true );
         EZVegetationWorld vegetation = game.Entities.GetVegetationWorld( 0 );
         int child = -1;
         try {
            Systems.ResourceGrowSystem_SpawnChildren system = new Systems.ResourceGrowSystem_SpawnChildren( world );
            system.PreInit( null );
            int plant = world.NewEntity( EcsEntityType.VEGETATION );
            world.AddTransformComponent( plant );
            ref SpawnChildEntityComponent spawn = ref world.AddSpawnChildEntityComponent( plant );
            spawn.entityDefinitions = new[]{ game.Assets.GetAllEntityDefinitions().Values.First( d => ( d.ecsEntityType & EntityTagBits.TYPE_MASK ) == EcsEntityType.VEGETATION ).ID };
            spawn.childCount = 1;
            world.AddTag( plant, Tags.HAS_CHILD_REQUEST | Tags.SPAWN_CHILD_ENTITY );
            system.Run( null );
            child = world.GetChildrenComponent( plant ).childEntities.Single();
            Assert.Equal( plant, vegetation.GetParentComponent( child ).parentEntity );
            Assert.True( vegetation.HasTagAll( child, Tags.CHILD ) );
         } finally {
            // the child goes while its parent's world is there
            if( child != -1 ) game.Entities.MarkEntityForDestruction( vegetation, child );
            game.Frames( 2 );
            world.Destroy();
         }
         NoErrors( errorsBefore );
      } );

      // a sound's clip is loaded on its first use, and the sound is kept for DESTROY_SOUNDS_AFTER_USED_FOR_SECONDS
      [Fact, Job( 59 )]
      public void PlayedSoundIsLoadedAndKeptForItsUnloadTime() => game.Run( () => {
         IngameSound sound = new IngameSound();
         sound.variants.Add( new IngameSound.SoundVariant{
            filename = Path.Combine( Application.streamingAssetsPath, "Mods/Base/Audio/Music/Menu/mainTheme_l.ogg" ), audioType = AudioType.OGGVORBIS
         } );
         GameObject holder = new GameObject( "sound" );
         try {
            Task play = game.Audio.__PlaySound( holder.AddComponent<AudioSource>(), sound, false );
            game.Until( () => play.IsCompleted, "the sound to load", 5 );
            play.GetAwaiter().GetResult();
            Assert.NotNull( sound.variants[0].audioClip );
            Assert.InRange( sound.killAfterTime - Time.time, 590f, 601f );
         } finally {
            UnityEngine.Object.Destroy( holder );
         }
      } );

      // sounds of the assets at the ids 570001 on, each with one clip from the menu music's folder ("missing.ogg" fails
      // to load); the test removes them again
      System.Collections.Generic.Dictionary<int, IngameSound> AddSounds( params string[] files ){
         var sounds = (System.Collections.Generic.Dictionary<int, IngameSound>)typeof( Service.Asset.AssetServiceImpl ).GetField( "sfxDataLUT", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( game.Assets );
         for( int i = 0; i < files.Length; i++ ){
            sounds[570001 + i] = new IngameSound{ soundID = 570001 + i };
            sounds[570001 + i].variants.Add( new IngameSound.SoundVariant{ filename = Path.Combine( Application.streamingAssetsPath, "Mods/Base/Audio/Music/Menu", files[i] ), audioType = AudioType.OGGVORBIS } );
         }
         return sounds;
      }

      // an environment sound whose clip failed to load leaves its source silent: the environment sounds after it still
      // fade in and change, one after the other, the last one on the first source again
      [Fact, Job( 59 )]
      public void EnvironmentSoundsAfterASilentOneStillChange() => game.Run( () => {
         Service.Audio.AudioServiceImpl audio = (Service.Audio.AudioServiceImpl)game.Audio;
         FieldInfo fading = typeof( Service.Audio.AudioServiceImpl ).GetField( "environmentFadeOngoing", BindingFlags.NonPublic | BindingFlags.Instance );
         var sounds = AddSounds( "missing.ogg", "mainTheme_l.ogg", "mainTheme_o.ogg" );
         try {
            for( int id = 570001; id <= 570003; id++ ){
               audio.PlaySoundEnvironment( id, 0 );
               game.Until( () => (bool)fading.GetValue( audio ), "the environment sound's fade to start", 5 );
               game.Until( () => !(bool)fading.GetValue( audio ), "the environment sound's fade", 5 );
            }
            Assert.Contains( new[]{ audio.audioSourceEnvironment, audio.audioSourceEnvironment2 }, s => s.clip?.name == "mainTheme_o" );
         } finally {
            for( int id = 570001; id <= 570003; id++ ) sounds.Remove( id );
            audio.audioSourceEnvironment.Stop();
            audio.audioSourceEnvironment2.Stop();
         }
         NoErrors( errorsBefore );
      } );

      // an entity's sound whose clip failed to load ends at once, and its source goes back to the pool; the entity then
      // leaving the listener's range does not put that source into the pool a second time
      [Fact, Job( 64 )]
      public void EntityLeavingRangeAfterItsSoundEndedReturnsItsSourceOnce() => game.Run( () => {
         ReturnToSession();
         Service.Audio.AudioServiceImpl audio = (Service.Audio.AudioServiceImpl)game.Audio;
         var pool = (System.Collections.Generic.Queue<Service.Audio.AudioServiceImpl.SoundSource3D>)typeof( Service.Audio.AudioServiceImpl ).GetField( "available3DSources", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( audio );
         var sounds = AddSounds( "missing.ogg" );
         try {
            OnZoneWorld( ( zone, tick ) => {
               int entity = zone.NewEntity( EcsEntityType.STATIC );
               audio.PlaySound3D( Vector3.zero, 570001, 102, entity );
               game.Until( () => audio.GetAudioSourceForEntity( entity ) != null, "the entity's sound", 5 );
               audio.UpdateAmbientSounds( null );
               game.Until( () => audio.GetAudioSourceForEntity( entity ) == null, "the entity's sound to stop", 5 );
               Assert.Equal( pool.Count, pool.Distinct().Count() );
            } );
         } finally {
            sounds.Remove( 570001 );
         }
         NoErrors( errorsBefore );
      } );
   }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Graph.EventGraph.Goals;
using Leopotam.EcsLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OdinSerializer;
using Service.Data;
using Service.FileSystem;
using Service.MapGeneration;
using Service.Options;
using Service.Session;
using UnityEngine;
using Xunit;

// the generator's template world has no formatter registered in the game
[assembly: RegisterFormatter( typeof( GeneratorComponents.OdinFormatterEcsWorld ) )]

namespace Game.Tests {
   // rules of the services that events and save games rest on, in the booted game (its service data is live)
   public partial class GameTests {
      // a goal type the graph logic has no implementation for
      class UnmappedGoal : Goal {}

      [Fact, Job( 50 )]
      public void EventGoalsAreCheckedByTypeNegatedAndStored() => game.Run( () => {
         ImpossibleGoal impossible = new ImpossibleGoal();
         NegateGoal negated = new NegateGoal{ goal = impossible };
         Assert.False( game.GraphLogic.IsIntermediateGoalFulfilled( impossible, null ) );
         Assert.True( game.GraphLogic.IsIntermediateGoalFulfilled( negated, null ) );
         Assert.False( game.GraphLogic.IsIntermediateGoalFulfilled( new NegateGoal{ goal = negated }, null ) );
         // the last result of each goal is kept for the event's goal list
         Assert.True( game.Events.IsGoalFulfilled( negated ) );
         Assert.False( game.Events.IsGoalFulfilled( impossible ) );
         // error path: a goal of no known type is logged and never fulfilled
         Assert.False( game.GraphLogic.IsIntermediateGoalFulfilled( new UnmappedGoal(), null ) );
         Assert.Contains( "not implemented", game.Errors.Last() );
      } );

      // in the zone occupied in job 77, a hidden goal is checked as the goal it wraps, for that zone (not for a sector)
      [Fact, Job( 78 )]
      public void HiddenGoalIsCheckedForTheZone() => game.Run( () => {
         int zone = Assert.Single( game.Zones.GetAllPlayerZones().Value );
         HiddenGoal hidden = new HiddenGoal{ goal = new IsPlayerZoneGoal{ checkCurrentZone = true, targetZoneId = -1 } };
         Assert.True( game.GraphLogic.IsZoneGoalFulfilled( hidden, null, game.Zones.GetZoneMetaData( zone ).SectorId, zone ) );
      } );

      // a change of a zone's radiation reaches it with the next frame's tick
      [Fact, Job( 78 )]
      public void RadiationChangeIsAddedToTheZone() => game.Run( () => {
         int zone = Assert.Single( game.Zones.GetAllPlayerZones().Value );
         float before = game.Radiation.GetRadiation( zone );
         try {
            game.Radiation.SetRadiation( zone, 0.5f );
            game.Radiation.ChangeRadiation( zone, 0.1f );
            game.Frames( 1 );
            Assert.Equal( 0.6f, game.Radiation.GetRadiation( zone ), 2 );
         } finally {
            game.Radiation.SetRadiation( zone, before );
         }
      } );

      // the session's service data written and read back as DataService.SaveData and LoadData do (gzip stream),
      // and through the file system's compression (LoadData without a stream)
      [Fact, Job( 51 )]
      public void ServiceDataSurvivesTheSaveGameRoundTrip() => game.Run( () => {
         game.Data.Get<ISessionService.SessionServiceData>( true ).sessionId = 7;
         DataServiceImpl.DataServiceData saved = new DataServiceImpl.DataServiceData{ dataStore = game.Data.__GetDataStore() };
         // as the save gamestate does, the session's folder first
         game.Files.CreateDirectoryInDomain( FSDomain.SaveGames, "tests" );
         foreach( bool useStream in new[]{ true, false } ){
            Assert.True( game.Serializer.SerializeToDisk( saved, "tests/tests.sav", true, DataFormat.Binary, useStream ) );
            DataServiceImpl.DataServiceData loaded = game.Serializer.DeserializeFromDisk<DataServiceImpl.DataServiceData>( "tests/tests.sav", true, DataFormat.Binary, useStream );
            Assert.Equal( saved.dataStore.Keys.Select( t => t.FullName ).OrderBy( n => n ), loaded.dataStore.Keys.Select( t => t.FullName ).OrderBy( n => n ) );
            Assert.Equal( 7, ( (ISessionService.SessionServiceData)loaded.dataStore[typeof( ISessionService.SessionServiceData )] ).sessionId );
         }
      } );

      // a saved world whose pool is tagged with a component type gone since (renamed or removed): that pool is left
      // out, what follows it loads
      [Fact, Job( 51 )]
      public void SavedWorldLoadsPastAPoolOfAGoneComponentType() => game.Run( () => {
         EcsWorld first = EcsWorld.worlds[0];
         try {
            Assert.True( LoadsPastAGonePool<Components.EZEcsWorld, Components.TimerComponent>() );
            Assert.True( LoadsPastAGonePool<Components.EZVegetationWorld, Components.TimerComponent>() );
            Assert.True( LoadsPastAGonePool<GeneratorComponents.EZEcsWorld, GeneratorComponents.DummyComponent>() );
         } finally {
            // a world read from a save takes slot 0 until the entity manager places it
            EcsWorld.worlds[0] = first;
         }
      } );

      // the generator's template world read back as its formatter saved it: its filters find its entities' DummyComponent
      [Fact, Job( 51 )]
      public void SavedGeneratorWorldKeepsItsComponentsInItsFilters() => game.Run( () => {
         EcsWorld first = EcsWorld.worlds[0];
         GeneratorComponents.EZEcsWorld world = new GeneratorComponents.EZEcsWorld( 0, 40 );
         try {
            world.AddDummyComponent( world.NewEntity() );
            GeneratorComponents.EZEcsWorld loaded = SerializationUtility.DeserializeValue<GeneratorComponents.EZEcsWorld>( SerializationUtility.SerializeValue( world, DataFormat.Binary ), DataFormat.Binary );
            Assert.Equal( 1, loaded.Filter<GeneratorComponents.DummyComponent>().End().GetEntitiesCount() );
         } finally {
            world.Destroy();
            EcsWorld.worlds[0] = first;
         }
      } );

      // a world with 150 entities of component C, saved with C's pool tag renamed: whether its last entity is read back, without C
      static bool LoadsPastAGonePool<T, C>() where T : EcsWorld where C : struct {
         T world = (T)Activator.CreateInstance( typeof( T ), 0, 40, null, default( EcsWorld.Config ) );
         try {
            int last = 0;
            for( int i = 0; i < 150; i++ ) world.GetPool<C>().Add( last = world.NewEntity() );
            string saved = Encoding.UTF8.GetString( SerializationUtility.SerializeValue( world, DataFormat.JSON ) ).Replace( "\"" + typeof( C ).FullName + ",", "\"Components.GoneComponent," );
            T loaded = SerializationUtility.DeserializeValue<T>( Encoding.UTF8.GetBytes( saved ), DataFormat.JSON );
            return loaded.IsEntityValid( last ) && !loaded.GetPool<C>().Has( last );
         } finally {
            world.Destroy();
         }
      }

      // the sector corners of a map layout generated as the new-game preview does it (global Random seeded by the map seed)
      List<Vector2> Layout( int seed ){
         UnityEngine.Random.InitState( seed );
         Task<IMapGenerationService.MapGeneratorData> generation = game.MapGeneration.GenerateMapLayout( game.Assets, new Vector2( 4096, 4096 ), new Data.SessionOptions( seed ), IMapGenerationService.GenerationSteps.Rivers );
         game.Until( () => generation.IsCompleted, "the map layout" );
         IMapGenerationService.MapGeneratorData data = generation.Result;
         List<Vector2> corners = data.serializationData.sectorData.sectorDCEL.vertices.Select( v => v.position ).ToList();
         data.roadDetectionColliders.Dispose();
         data.Dispose();
         return corners;
      }

      [Fact, Job( 52 )]
      public void MapLayoutIsTheSameForTheSameSeedOnly() => game.Run( () => {
         List<Vector2> layout = Layout( 11 );
         Assert.NotEmpty( layout );
         Assert.Equal( layout, Layout( 11 ) );
         Assert.NotEqual( layout, Layout( 12 ) );
      } );

      // the base mod's sectors keep contaminated and standard soil out of one zone; on seed 2 the soil type most in
      // need fits in no zone of a sector, and the other types still fill the rest of the sector's soil areas
      [Fact, Job( 52 )]
      public void NoZoneGetsSoilTypesThatExcludeEachOther() => game.Run( () => {
         UnityEngine.Random.InitState( 2 );
         Task<IMapGenerationService.MapGeneratorData> generation = game.MapGeneration.GenerateMapLayout( game.Assets, new Vector2( 4096, 4096 ), new Data.SessionOptions( 2 ), IMapGenerationService.GenerationSteps.Resources );
         game.Until( () => generation.IsCompleted, "the map layout" );
         IMapGenerationService.MapGeneratorData data = generation.Result;
         foreach( Service.Terrain.Zone zone in data.zones ){
            List<EZ2EnumPool.SoilType> types = zone.soilAreas.Select( a => a.type ).ToList();
            Assert.False( types.Contains( EZ2EnumPool.SoilType.Contamination ) && types.Contains( EZ2EnumPool.SoilType.Standard ), "zone " + zone.id + ": " + string.Join( ", ", types ) );
         }
         data.roadDetectionColliders.Dispose();
         data.Dispose();
      } );

      // the trees and scrap that a new map's zones get (TerrainBuilder's spawn points) for the session's densities, low,
      // medium and high: a higher density gives more
      [Fact, Job( 53 )]
      public void HigherDensitiesGiveTheZonesMoreTreesAndScrap() => game.Run( () => {
         int[] trees = new int[3], scrap = new int[3];
         foreach( Data.Amount amount in new[]{ Data.Amount.Low, Data.Amount.Medium, Data.Amount.High } ){
            UnityEngine.Random.InitState( 2 );
            Data.SessionOptions options = new Data.SessionOptions( 2 ){ treesDensityOnZones = amount, scrapDensityOnZones = amount };
            Task<IMapGenerationService.MapGeneratorData> generation = game.MapGeneration.GenerateMapLayout( game.Assets, new Vector2( 4096, 4096 ), options, IMapGenerationService.GenerationSteps.Resources );
            game.Until( () => generation.IsCompleted, "the map layout" );
            IMapGenerationService.MapGeneratorData data = generation.Result;
            Task spawn = (Task)typeof( Service.Terrain.TerrainBuilder ).GetMethod( "GenerateTreeAndScrapLocations", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static )
               .Invoke( null, new object[]{ data, game.MapGeneration.GetSettings(), options } );
            game.Until( () => spawn.IsCompleted, "the spawn points" );
            spawn.GetAwaiter().GetResult();
            foreach( Service.Terrain.Zone zone in data.zones ){
               trees[(int)amount] += ( (List<Vector2>)typeof( Service.Terrain.Zone ).GetField( "treeLocations", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance ).GetValue( zone ) )?.Count ?? 0;
               scrap[(int)amount] += ( (List<Vector2>)typeof( Service.Terrain.Zone ).GetField( "scrapLocations", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance ).GetValue( zone ) )?.Count ?? 0;
            }
            data.roadDetectionColliders.Dispose();
            data.Dispose();
         }
         Assert.True( trees[0] < trees[1] && trees[1] < trees[2], "trees " + string.Join( ", ", trees ) );
         Assert.True( scrap[0] < scrap[1] && scrap[1] < scrap[2], "scrap " + string.Join( ", ", scrap ) );
      } );

      // error path of the options file: one that cannot be read gives the defaults (and is logged), the file is kept
      [Fact, Job( 53 )]
      public void BrokenOptionsFileLoadsAsDefaults() => game.Run( () => {
         string file = Path.Combine( game.PersistentPath, "Config", IOptionsService.FILENAME_OPTIONS );
         string kept = File.ReadAllText( file );
         try {
            File.WriteAllText( file, "{ \"game\": { \"AutoSaveInMinutes\": " );
            int errors = game.Errors.Count;
            IOptionsService.OptionsServiceData loaded = SavedOptions();
            Assert.Equal( 15, loaded.game.AutoSaveInMinutes.Value );
            Assert.NotNull( loaded.graphics.Texture );
            Assert.Contains( game.Errors.Skip( errors ), e => e.StartsWith( "Problems loading config-file" ) );
         } finally {
            File.WriteAllText( file, kept );
         }
      } );

      // an options file of an older version, without the texture quality, or holding only null, loads with a texture
      // quality, the older one keeping its values
      [Fact, Job( 53 )]
      public void OlderOrNullOptionsFileLoadsWithATextureQuality() => game.Run( () => {
         string file = Path.Combine( game.PersistentPath, "Config", IOptionsService.FILENAME_OPTIONS );
         string kept = File.ReadAllText( file );
         try {
            JObject older = JObject.Parse( kept );
            ( (JObject)older["graphics"] ).Remove( "Texture" );
            older["game"]["AutoSaveInMinutes"]["value"] = 20;
            File.WriteAllText( file, older.ToString() );
            IOptionsService.OptionsServiceData loaded = SavedOptions();
            Assert.Equal( 20, loaded.game.AutoSaveInMinutes.Value );
            Assert.NotNull( loaded.graphics.Texture );
            File.WriteAllText( file, "null" );
            Assert.NotNull( SavedOptions().graphics.Texture );
         } finally {
            File.WriteAllText( file, kept );
         }
      } );

      // the meta file that DataService.SaveData writes beside each save
      void WriteSaveMeta( int session, int day, bool autosave ){
         string name = $"session-{session}/{day}.sav";
         game.Files.CreateDirectoryInDomain( FSDomain.SaveGames, $"session-{session}" );
         SavegameMetaData meta = new SavegameMetaData{ sessionId = session, date = new DateTime( 2026, 1, day ), fileFormat = 46, filename = name, isAutosave = autosave };
         game.Files.WriteStringToFileAtDomain( FSDomain.SaveGames, name + ".meta", JsonConvert.SerializeObject( meta ), false );
      }

      [Fact, Job( 54 )]
      public void SaveListIsNewestFirstAndOnlyTheNewestAutosavesAreKept() => game.Run( () => {
         try {
            for( int day = 1; day <= 5; day++ ) WriteSaveMeta( 7, day, true );
            WriteSaveMeta( 8, 3, false );
            game.Sessions.ReloadSavegameMetaData();
            // sessions by their newest save, saves newest first
            Assert.Equal( new[]{ "7:5,4,3,2,1", "8:3" }, game.Sessions.GetSortedMetaDataList().Select( l => l[0].sessionId + ":" + string.Join( ",", l.Select( m => m.date.Day ) ) ) );

            // the current session keeps its newest autosaves (3 by default), on disk too
            game.Data.Get<ISessionService.SessionServiceData>( true ).sessionId = 7;
            game.Sessions.RemoveOldestAutosaves();
            game.Sessions.ReloadSavegameMetaData();
            Assert.Equal( new[]{ 5, 4, 3 }, game.Sessions.GetSortedMetaDataList()[0].Select( m => m.date.Day ) );
         } finally {
            game.Sessions.DeleteSession( 7 );
            game.Sessions.DeleteSession( 8 );
            game.Sessions.ReloadSavegameMetaData();
         }
      } );

      // a meta file cut short (the game stopped while writing it) is skipped: the other saves are still listed
      [Fact, Job( 54 )]
      public void SaveListSkipsAMetaFileCutShort() => game.Run( () => {
         try {
            WriteSaveMeta( 7, 1, false );
            game.Files.CreateDirectoryInDomain( FSDomain.SaveGames, "session-8" );
            game.Files.WriteStringToFileAtDomain( FSDomain.SaveGames, "session-8/1.sav.meta", "{\"sessionId\":8,\"date\":", false );
            game.Sessions.ReloadSavegameMetaData();
            Assert.Equal( new[]{ "7:1" }, game.Sessions.GetSortedMetaDataList().Select( l => l[0].sessionId + ":" + string.Join( ",", l.Select( m => m.date.Day ) ) ) );
         } finally {
            game.Sessions.DeleteSession( 7 );
            game.Sessions.DeleteSession( 8 );
            game.Sessions.ReloadSavegameMetaData();
         }
      } );
   }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using Framework.Services;
using Framework.Services.GamestateService;
using Player;
using Service.MainMenu;
using Service.Options;
using Service.Session;
using Service.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Game.Tests {
   // every test that boots the game: the engine is static, so they share one boot and run in job order
   [CollectionDefinition( "Game" )]
   public class GameCollection : ICollectionFixture<GameFixture> {}

   // The game as the Player starts it (its [RuntimeInitializeOnLoadMethod]s, Endzone2Core.Startup first), with a fresh
   // persistent data folder, run on one engine thread until the main menu gamestate is entered. As under a command
   // script, each frame advances the game's clocks by the Player's fixed step, however long it takes, so that a run
   // on a slow or busy machine reaches the same states as one on a fast machine.
   public sealed class GameFixture : IDisposable {
      readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
      public readonly string PersistentPath = Path.Combine( Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString( "N" ) );
      // errors and exceptions the game logs, as Unity's console shows them
      public readonly List<string> Errors = new List<string>();

      // the game's services, injected as the game injects its own objects
      [InjectService] public IGamestateService Gamestates;
      [InjectService] public IUIService UI;
      [InjectService] public IOptionsService Options;
      [InjectService] public IMainMenuService MainMenu;
      [InjectService] public ISessionService Sessions;
      [InjectService] public Service.GraphLogic.IGraphLogicService GraphLogic;
      [InjectService] public Service.EventService.IEventService Events;
      [InjectService] public Service.Serializer.ISerializerService Serializer;
      [InjectService] public Service.Data.IDataService Data;
      [InjectService] public Service.FileSystem.IFileSystemService Files;
      [InjectService] public Service.MapGeneration.IMapGenerationService MapGeneration;
      [InjectService] public Service.Asset.IAssetService Assets;
      [InjectService] public Service.GameTime.IGameTimeService GameTime;
      [InjectService] public Service.AutoSave.IAutoSaveService AutoSave;
      [InjectService] public Service.TradeRoute.ITradeRouteService TradeRoutes;
      [InjectService] public Service.Unit.IUnitService Units;
      [InjectService] public Service.Technology.ITechnologyService Technologies;
      [InjectService] public Service.EntityManager.IEntityManagerService Entities;
      [InjectService] public Service.Timer.ITimerService Timers;
      [InjectService] public Service.Settler.ISettlerService Settlers;
      [InjectService] public Service.Audio.IAudioService Audio;
      [InjectService] public Service.Terrain.ITerrainService Terrain;
      [InjectService] public Service.GameplayCamera.IGameplayCameraService GameplayCamera;
      [InjectService] public Service.Cursor.ICursorService Cursor;
      [InjectService] public Service.Zone.IZoneService Zones;
      [InjectService] public Service.ZoneQuery.IZoneQueryService ZoneQueries;
      [InjectService] public Service.IngameUI.IIngameUIService IngameUI;
      [InjectService] public Service.Statistics.IStatisticsService Statistics;
      [InjectService] public Service.ZoneInventory.IZoneInventoryService Inventory;
      [InjectService] public Service.POI.IPOIService POIs;
      [InjectService] public Service.Expedition.IExpeditionService Expeditions;
      [InjectService] public Service.Trade.ITradeService Trade;
      [InjectService] public Service.Building.IBuildingService Buildings;
      [InjectService] public Service.Roads.IRoadsService Roads;
      [InjectService] public Service.InventoryTransfer.IInventoryTransferService Transfer;
      [InjectService] public Service.CustomizableUI.ICustomizableUIService CustomUI;
      [InjectService] public Service.Render.IRenderService Render;
      [InjectService] public Service.Radiation.IRadiationService Radiation;
      [InjectService] public Service.Worker.IWorkerService Workers;
      [InjectService] public Service.Grid.IGridService Grid;

      public GameFixture(){
         Environment.SetEnvironmentVariable( "PERSISTENT_DATA_PATH", PersistentPath );
         // Application finds src/ from the working directory: the repository's root
         Directory.SetCurrentDirectory( RepoRoot() );
         new Thread( () => { foreach( Action a in work.GetConsumingEnumerable() ) a(); } ){ IsBackground = true, Name = "engine" }.Start();
         timersBefore = Timer.ActiveCount;
         ThreadPool.GetAvailableThreads( out int available, out _ );
         ThreadPool.GetMaxThreads( out int max, out _ );
         workersBefore = max - available;
         Run( () => {
            Time.captureDeltaTime = Program.FrameStep;
            Application.logMessageReceived += ( condition, stack, type ) => {
               if( type == LogType.Error || type == LogType.Exception ) Errors.Add( condition );
            };
            FrameLoop.Begin();
            typeof( Player.Program ).GetMethod( "RunInitializers", BindingFlags.NonPublic | BindingFlags.Static )
               .Invoke( null, new object[]{ Assembly.Load( "Game" ) } );
            Framework.Core.GetInstance().InjectServicesFor( this );
            UntilGamestate<Gamestate.MainMenuGS>();
         } );
      }

      static string RepoRoot( [CallerFilePath] string source = "" ){
         DirectoryInfo d = new DirectoryInfo( Path.GetDirectoryName( source ) );
         while( !File.Exists( Path.Combine( d.FullName, "Game.sln" ) ) ) d = d.Parent;
         return d.FullName;
      }

      // what the run's first failing test threw: later tests that fail after it say so, as the log shows only its end
      string firstFailure;

      // runs the action on the engine thread (frames, input and assertions), rethrowing what it throws
      public void Run( Action action ){
         ExceptionDispatchInfo error = null;
         using ManualResetEventSlim done = new ManualResetEventSlim();
         work.Add( () => {
            try { action(); } catch( Exception e ){ error = ExceptionDispatchInfo.Capture( e ); firstFailure ??= e.Message.Split( '\n' )[0] + " at " + e.StackTrace?.Split( '\n' ).FirstOrDefault( l => l.Contains( "GameTests." ) )?.Trim(); } finally { done.Set(); }
         } );
         done.Wait();
         error?.Throw();
      }

      public void Frames( int n ){
         for( int i = 0; i < n; i++ ) Frame();
      }

      // the timers (Task.Delay) and thread pool workers that the test host itself runs
      readonly long timersBefore;
      readonly int workersBefore;

      // One frame. While the game waits on other threads (a Task.Delay, work on the thread pool), the frame lasts at
      // least its step in real time, as the Player's 60 Hz frames do, so that the game time passing meanwhile is that
      // which the Player's frames would give, not as many frames as the engine thread can run.
      void Frame(){
         double start = Time.realtimeSinceStartupAsDouble;
         FrameLoop.RunFrame();
         while( Time.realtimeSinceStartupAsDouble - start < Program.FrameStep && WaitsOnOtherThreads() ) Thread.Sleep( 1 );
      }

      bool WaitsOnOtherThreads(){
         ThreadPool.GetAvailableThreads( out int available, out _ );
         ThreadPool.GetMaxThreads( out int max, out _ );
         return Timer.ActiveCount > timersBefore || ThreadPool.PendingWorkItemCount > 0 || max - available > workersBefore;
      }

      // runs frames until the condition holds, for at most the given seconds of the game's unscaled time
      public void Until( Func<bool> condition, string what, double seconds = 60 ){
         double end = Time.unscaledTime + seconds;
         while( !condition() ){
            if( Time.unscaledTime > end ) throw new XunitException( "timed out waiting for " + what + " (gamestate now " + Gamestates?.Current?.GetType().Name + "; the run's first failure: " + firstFailure + "); errors logged: " + string.Join( "\n", Errors.TakeLast( 3 ) ) );
            Frame();
         }
      }

      public void UntilGamestate<T>( double seconds = 120 ) where T : IGamestate {
         Until( () => Gamestates?.Current is T && Gamestates.Next == null, "gamestate " + typeof( T ).Name, seconds );
      }

      // the Player's input commands: click, type, key
      public void Click( string text ){
         Assert.True( InputPointer.Click( text, out string problem ), problem );
         Frames( 1 );
      }

      public void Type( string text ){
         Assert.True( InputPointer.HasSelectedInputField(), "no input field is selected" );
         foreach( char c in text ) InputSystem.QueueTextEvent( Keyboard.current, c );
         Frames( 1 );
      }

      public void Key( Key key, char typed = '\0' ){
         InputSystem.QueueDeltaStateEvent( Keyboard.current[key], 1f );
         if( typed != '\0' ) InputSystem.QueueTextEvent( Keyboard.current, typed );
         Frames( 1 );
         InputSystem.QueueDeltaStateEvent( Keyboard.current[key], 0f );
         Frames( 1 );
      }

      public bool IsOpen( string view ) => UI.IsViewOpen( UserInterface.CanvasType.MainMenu, view );

      public void Dispose(){
         work.CompleteAdding();
         try { Directory.Delete( PersistentPath, true ); } catch( IOException ){}
      }
   }

   // runs the tests of a class in the order of their [Job] numbers
   [AttributeUsage( AttributeTargets.Method )]
   public class JobAttribute : Attribute {
      public readonly int Order;
      public JobAttribute( int order ){ Order = order; }
   }

   public class JobOrderer : ITestCaseOrderer {
      public IEnumerable<TTestCase> OrderTestCases<TTestCase>( IEnumerable<TTestCase> testCases ) where TTestCase : ITestCase =>
         testCases.OrderBy( t => t.TestMethod.Method.GetCustomAttributes( typeof( JobAttribute ).AssemblyQualifiedName )
            .FirstOrDefault()?.GetConstructorArguments().First() as int? ?? 0 );
   }
}

using System.Threading.Tasks;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using GentlyUI.ModularUI;
using UserInterface;
using System.Threading;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;


public class Endzone2Core : Framework.Core<Endzone2Core, Gamestate.MainMenuGS> {
   UIBootVisuals bootVisuals;
   UIOopsie oopsie;

   [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
   static extern int MessageBox(System.IntPtr hwnd, string text, string caption, uint type);

   [RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.BeforeSceneLoad)]
   static void Startup(){
      UnsafeUtility.SetLeakDetectionMode( NativeLeakDetectionMode.EnabledWithStackTrace );
      Assert.raiseExceptions = false;

      if( Thread.CurrentThread.Name == "" || Thread.CurrentThread.Name == null ){
         Thread.CurrentThread.Name = "MAINTHREAD";
      }
 
#if !UNITY_EDITOR
      TaskScheduler.UnobservedTaskException += CatchException;
#endif
      Application.wantsToQuit += RemoveCallbacks;

      Camera camObj = Object.FindObjectOfType<Camera>();
      if( camObj == null || !camObj.tag.Equals( "MainCamera" )){
         camObj = new GameObject( "MainCamera" ){ tag="MainCamera" }.AddComponent<Camera>();
      }

      // makes the CameraFrameDebugger work
      camObj.clearFlags = CameraClearFlags.Skybox;

      CreateCore();
   }

   static bool RemoveCallbacks(){
#if !UNITY_EDITOR
      TaskScheduler.UnobservedTaskException -= CatchException;
#endif
      Application.wantsToQuit -= RemoveCallbacks;
      return true;
   }

   static void CatchException( object sender, UnobservedTaskExceptionEventArgs e ){
      Debug.LogError( "Catched exception from unobserved task " + "(in most cases from an async operation). Game should be stuck now!" );
      Object obj = sender as Object;
      if( obj != null ){
         Debug.LogException( e.Exception, obj );
      } else {
         Debug.LogException( e.Exception );
      }
      UIOopsie.instance.Open();
   }

   protected override async Task PreBootAsync() {
      await base.PreBootAsync();

      string UIPrefabsPath = "UI/Canvases/";
      oopsie = Instantiate( UIPrefabLoader.LoadFromPath( UIPrefabsPath + "Oopsie" ) ).GetComponent<UserInterface.UIOopsie>();

      bootVisuals = Instantiate( UIPrefabLoader.LoadFromPath( UIPrefabsPath + "Preloader" ) ).GetComponent<UserInterface.UIBootVisuals>();

      Instantiate( UIPrefabLoader.LoadFromPath( UIPrefabsPath + "FakeMenu"));
      
      await Task.Yield();
   }

   protected override void BootTick( float deltaTime ){
      base.BootTick( deltaTime );

      float progress = bootVisuals.CurrentDisplayedProgress;
      progress = Mathf.Max( BootProgress, Mathf.Min( .95f, progress + deltaTime / 50f ) );

      bootVisuals.SetProgress( progress );
   }

   protected override async Task AfterBootAsync() {
      await base.AfterBootAsync();

      oopsie.Initialize();

      bootVisuals.DestroyBootVisuals();

      await Task.Yield();
   }

   public static List<Framework.Services.GamestateService.IGamestate> _CreateGamestates() {
      List<Framework.Services.GamestateService.IGamestate> gamestates = new List<Framework.Services.GamestateService.IGamestate>();
      gamestates.Add( new Gamestate.StartupGS());
      gamestates.Add( new Gamestate.MainMenuGS());
      gamestates.Add( new Gamestate.CreateSessionGS());
      gamestates.Add( new Gamestate.LoadSessionGS());
      gamestates.Add( new Gamestate.SaveSessionGS());
      gamestates.Add( new Gamestate.AutoSaveSessionGS());
      gamestates.Add( new Gamestate.SessionGS());
      gamestates.Add( new Gamestate.GameOverGS());
      gamestates.Add( new Gamestate.CleanupSessionGS());
      gamestates.Add( new Gamestate.ExpeditionGS());
      gamestates.Add( new Gamestate.PauseMenuGS());
      gamestates.Add( new Gamestate.ExpeditionSandboxGS());
      gamestates.Add( new Gamestate.CleanupExpeditionSandboxGS());
      gamestates.Add( new Gamestate.Test_RendererGS());
      gamestates.Add( new Gamestate.BenchmarkGS());
      return gamestates;
   }

   protected override List<Framework.Services.GamestateService.IGamestate> CreateGamestates() {
      return _CreateGamestates();
   }

   public static List<Framework.Services.IService> _CreateServiceInstances(){
      List<Framework.Services.IService> services = new List<Framework.Services.IService>();
      //all services instantiate by default. If you have problems with some of them in some context, you can decommission them in a gamestate.
      services.Add( new Service.Cursor.CursorServiceImpl());
      services.Add( new Service.FileSystem.FileSystemServiceImpl());
      services.Add( new Service.Data.DataServiceImpl());
      services.Add( new Service.Serializer.SerializerServiceImpl());
      services.Add( new Service.Options.OptionsServiceImpl());
      services.Add( new Service.GraphicsQuality.GraphicsQualityServiceImpl());
      services.Add( new Service.Localization.LocalizationServiceImpl());
      services.Add( new Service.Asset.AssetServiceImpl());
      services.Add( new Service.Grid.GridServiceImpl());
      services.Add( new Service.EntityManager.EntityManagerServiceImpl());
      services.Add( new Service.MapGeneration.MapGenerationServiceImpl());
      services.Add( new Service.POI.POIServiceImpl());
      services.Add( new Service.Terrain.TerrainServiceImpl());
      services.Add( new Service.GameTime.GameTimeServiceImpl());
      services.Add( new Service.ZoneInventory.ZoneInventoryServiceImpl());
      services.Add( new Service.ZoneProfession.ZoneProfessionServiceImpl());
      services.Add( new Service.Input.InputServiceImpl());
      services.Add( new Service.ControlMapping.ControlMappingServiceImpl());
      services.Add( new Service.UI.UIServiceImpl());
      services.Add( new Service.UIState.UIStateServiceImpl());
      services.Add( new Service.GameplayCamera.GameplayCameraServiceImpl());
      services.Add( new Service.CameraAnimation.CameraAnimationServiceImpl());
      services.Add( new Service.CameraView.CameraViewServiceImpl());
      services.Add( new Service.IngameUI.IngameUIServiceImpl());
      services.Add( new Service.UIInput.UIInputServiceImpl());
      services.Add( new Service.UIHighlighting.UIHighlightingServiceImpl());
      services.Add( new Service.Session.SessionServiceImpl());
      services.Add( new Service.Timer.TimerServiceImpl());
      services.Add( new Service.Building.BuildingServiceImpl());
      services.Add( new Service.CustomizableUI.CustomizableUIServiceImpl());
      services.Add( new Service.SelectEntity.SelectEntityServiceImpl());
      services.Add( new Service.Zone.ZoneServiceImpl());
      services.Add( new Service.ZoneQuery.ZoneQueryServiceImpl());
      services.Add( new Service.ZoneOccupation.ZoneOccupationServiceImpl());
      services.Add( new Service.Worker.WorkerServiceImpl());
      services.Add( new Service.Pathfinding.PathfindingServiceImpl());
      services.Add( new Service.FluffRequest.FluffRequestServiceImpl());
      services.Add( new Service.Roads.RoadsServiceImpl());
      services.Add( new Service.ZoneConsumption.ZoneConsumptionServiceImpl());
      services.Add( new Service.UIBuildingAreaQuery.UIBuildingAreaQueryServiceImpl());
      services.Add( new Service.FieldOfInfluence.FieldOfInfluenceServiceImpl());
      services.Add( new Service.ZoneState.ZoneStateServiceImpl());
      services.Add( new Service.InventoryTransfer.InventoryTransferServiceImpl());
      services.Add( new Service.CoarseGrid.CoarseGridServiceImpl());
      services.Add( new Service.Audio.AudioServiceImpl());
      services.Add( new Service.Settler.SettlerServiceImpl());
      services.Add( new Service.TradeRoute.TradeRouteServiceImpl());
      services.Add( new Service.Unit.UnitServiceImpl());
      services.Add( new Service.ResourceShortage.ResourceShortageServiceImpl());
      services.Add( new Service.GameOver.GameOverServiceImpl());
      services.Add( new Service.AutoSave.AutoSaveServiceImpl());
      services.Add( new Service.Trade.TradeServiceImpl());
      services.Add( new Service.ZoneSpecialization.ZoneSpecializationServiceImpl());
      services.Add( new Service.Expedition.ExpeditionServiceImpl());
      services.Add( new Service.ExpeditionInput.ExpeditionInputServiceImpl());
      services.Add( new Service.Render.RenderServiceImpl());
      services.Add( new Service.ZoneNotifications.ZoneNotificationsServiceImpl());
      services.Add( new Service.GlobalNotifications.GlobalNotificationServiceImpl());
      services.Add( new Service.ECSFilter.ECSFilterServiceImpl() );
      services.Add( new Service.Lighting.LightingServiceImpl());
      services.Add( new Service.ExpeditionPathfinding.ExpeditionPathfindingServiceImpl());
      services.Add( new Service.FogOfWar.FogOfWarServiceImpl());
      services.Add( new Service.Highlighting.HighlightingServiceImpl());
      services.Add( new Service.Sector.SectorServiceImpl());
      services.Add( new Service.VisualEffects.VisualEffectsServiceImpl() );
      services.Add( new Service.Radiation.RadiationServiceImpl() );
      services.Add( new Service.ZoneHappiness.ZoneHappinessServiceImpl() );
      services.Add( new Service.ZoneHealth.ZoneHealthServiceImpl() );
      services.Add( new Service.Technology.TechnologyServiceImpl() );
      services.Add( new Service.GraphLogic.GraphLogicServiceImpl() );
      services.Add( new Service.EventService.EventServiceImpl() );
      services.Add( new Service.GameDirector.GameDirectorServiceImpl() );
      services.Add( new Service.ResourceProductionInfo.ResourceProductionInfoServiceImpl() );
      services.Add( new Service.UIData.UIDataServiceImpl() );
      services.Add( new Service.UITutorial.UITutorialServiceImpl() );
      services.Add( new Service.AnalyticsView.AnalyticsViewServiceImpl() );
      services.Add( new Service.UIPathRender.UIPathRenderServiceImpl() );
      services.Add( new Service.Statistics.StatisticsServiceImpl() );
      services.Add( new Service.Backend.SteamworksNETBackendService());
      services.Add( new Service.Backtrace.BacktraceServiceImpl());
      services.Add( new Service.Achievement.AchievementServiceImpl());
      services.Add( new Service.Feedback.FeedbackServiceImpl());
      services.Add( new Service.News.CockpitAPINewsService());
      services.Add( new Service.Roadmap.RoadmapServiceImpl());
      services.Add( new Service.DisplaySettings.DisplaySettingsServiceImpl());
      services.Add( new Service.MainMenu.MainMenuServiceImpl());
      services.Add( new Service.SessionOptions.SessionOptionsServiceImpl());

      return services;
   }

   public void TriggerOnExitSessionServiceCalls() {
      List<Framework.Services.IService> services = Framework.Core.GetInstance().GetServices();
      for( int i = 0; i < services.Count; i++ ){
         services[i].OnExitSession();
      }
   }

   protected override List<Framework.Services.IService> CreateServiceInstances(){
      //all services instantiate by default. If you have problems with some of them in some context, you can decommission them in a gamestate.
      return _CreateServiceInstances();
   }

   protected override object InitialGamestateContext() {
      return new Gamestate.MainMenuGS.Context();
   }
}

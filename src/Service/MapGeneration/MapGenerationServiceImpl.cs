/*
 * Loads the fixed map generator settings asset, keeps the per-session RuntimeSettings taken from
 * the data service, and drives MapLayoutBuilder to build a new MapGeneratorData layout or rebuild
 * one from saved data. The settings stay null until InitializeAsync completes. runtimeSettings is
 * null until OnNewSession or OnSaveGameLoaded runs, so one of them has to come before any
 * generation. The layout kept in mapGenData is what GetServiceData returns and what OnExitSession
 * disposes. Startup progress is a stored step whose fraction comes from the interface's percentage
 * table.
 */
using Data;
using Framework.Services;
using System.Threading.Tasks;
using UnityEngine;
using Utils.CockpitAPI;
using Utils.DCEL;
using Service.Asset;
using Service.POI;
using Service.Terrain;
using Service.Zone;
using UnityEngine.Splines;
using System;
using Service.Data;
using Service.SessionOptions;
using static Service.MapGeneration.IMapGenerationService;

namespace Service.MapGeneration
{
    public class MapGenerationServiceImpl : IMapGenerationService
    {
        [InjectService] private IDataService dataService;
        [InjectService] private ISessionOptionsService sessionOptionsService;
        [InjectService] private IPOIService poiService;

        private MapGeneratorSettings mapGenSettings;
        private RuntimeSettings runtimeSettings;

        private MapGeneratorData mapGenData;

        private SessionStartupSteps sessionStartupStep;

        
        public async Task InitializeAsync()
        {
            var asyncLoad = Resources.LoadAsync<MapGeneratorSettings>("MapGenerator");

            // Polls the Resources request once per await, yielding instead of blocking until the
            // asset has loaded.
            while (!asyncLoad.isDone)
            {
                await Task.Yield();
            }

            mapGenSettings = (MapGeneratorSettings) asyncLoad.asset;
        }

        public void OnNewSession()
        {
            runtimeSettings = dataService.Get<RuntimeSettings>(true);
        }

        public async Task OnSaveGameLoaded()
        {
            // This path never calls SetSize, so UpdateDerived rebuilds textureSize and
            // halfMapOffset from the loaded mapSize.
            runtimeSettings = dataService.Get<RuntimeSettings>(false);
            runtimeSettings.UpdateDerived();
            
            await Task.Yield();
        }

        public void OnQuit()
        {
        }

        public MapGeneratorData GetServiceData()
        {
            return mapGenData;
        }

        public MapGeneratorSettings GetSettings()
        {
            return mapGenSettings;
        }

        public RuntimeSettings GetRuntimeSettings()
        {
            return runtimeSettings;
        }

        public async Task<MapGeneratorData> GenerateMapLayout(IAssetService assetService, Vector2 mapSize, GenerationSteps lastGenerationStep = GenerationSteps.All)
        {
            runtimeSettings.SetSize(mapSize);
            // Every call resets the zone caps to 2 large, 4 medium and 4 small, overwriting any
            // values set beforehand.
            runtimeSettings.SetZoneCounts(2, 4, 4);

            mapGenData = new MapGeneratorData();

            await MapLayoutBuilder.GenerateMapLayout(assetService, dataService, mapGenSettings, sessionOptionsService.GetSessionOptions(), mapGenData, runtimeSettings, null, sessionOptionsService.GetSessionOptions().tutorialActive, true, lastGenerationStep);
            return mapGenData;
        }
        /// <summary>
        /// Builds into a local object for caller-supplied session options and leaves mapGenData
        /// unchanged. It still changes the shared runtimeSettings size and zone caps.
        /// </summary>
        public async Task<MapGeneratorData> GenerateMapLayout(IAssetService assetService, Vector2 mapSize, global::Data.SessionOptions sessionOptions, GenerationSteps lastGenerationStep = GenerationSteps.All)
        {
            runtimeSettings.SetSize(mapSize);
            runtimeSettings.SetZoneCounts(2, 4, 4);

            MapGeneratorData localMapGenData = new MapGeneratorData();

            await MapLayoutBuilder.GenerateMapLayout(assetService, dataService, mapGenSettings, sessionOptions, localMapGenData, runtimeSettings, null, sessionOptions.tutorialActive, false, lastGenerationStep);
            return localMapGenData;
        }

        public async Task<MapGeneratorData> RestoreMapLayoutFromSerializedData(IAssetService assetService, IZoneService zoneService, MapGenerationSerializationData serializedMapData)
        {
            mapGenData = new MapGeneratorData();
            // SetSize is not called here, so the layout is rebuilt with the runtimeSettings that
            // OnSaveGameLoaded produced. It replays serializedMapData instead of passing null.
            await MapLayoutBuilder.GenerateMapLayout(assetService, dataService, GetSettings(), sessionOptionsService.GetSessionOptions(), mapGenData, runtimeSettings, serializedMapData, sessionOptionsService.GetSessionOptions().tutorialActive, true);
            
            RestoreSerializedZoneData(zoneService, mapGenData);
            
            return mapGenData;
        }

        /// <summary>
        /// Matches zones by index, so zone i in the zone service must correspond to
        /// mapGenData.zones[i]. It reads one entry for every generated zone.
        /// </summary>
        private void RestoreSerializedZoneData(IZoneService zoneService, MapGeneratorData mapGenData)
        {
            for (int i = 0, count = mapGenData.zones.Length; i < count; i++)
            {
                IZoneService.ZoneMetaData zoneMetaData = zoneService.GetZoneMetaData(i);
                mapGenData.zones[i].soilAreas = zoneMetaData.soilAreas;
            }
        }

        public void OnExitSession()
        {
            // The field is cleared after disposal, so a second call finds null and does nothing.
            if (mapGenData != null) mapGenData.Dispose();
            mapGenData = null;
        }

        public void SetCurrentSessionStartupStep(SessionStartupSteps step)
        {
            // Example: CreateTerrain has index 2 and table value 0.06, so the log reads 6%.
            Debug.Log($"Entering session startup step: {step} ({SESSION_STARTUP_STEPS_PERCENTAGES[(int)step] * 100}%)");
            sessionStartupStep = step;
        }

        public void GetCurrentSessionStartupStep(out SessionStartupSteps step, out float progress)
        {
            step = sessionStartupStep;
            // Progress runs from 0 at Initialization to 1 at Complete.
            progress = SESSION_STARTUP_STEPS_PERCENTAGES[(int)step];
        }

        public void Tick()
        {
        }
    }
}

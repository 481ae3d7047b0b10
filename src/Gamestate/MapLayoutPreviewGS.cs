/*
 * Debug game state that regenerates the map layout on demand, up to a chosen generation step, so
 * the intermediate result can be inspected. Entering resets the session options to defaults and
 * opens the debug menu view. Each rebuild first releases the previous layout, resets session data
 * and seeds Unity's random generator from the map seed, then generates a 4096 by 4096 layout. It
 * then splits up road vertices with five or more connections and logs any vertex that still has
 * more than four.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework.Services;
using Service.Asset;
using Service.MapGeneration;
using static Service.MapGeneration.IMapGenerationService;
using Utils.DCEL;
using static Service.MapGeneration.RoadBuilder;
using Service.SessionOptions;
using Service.Audio;
using UserInterface;
using Service.Data;

namespace Gamestate
{
	public partial class MapLayoutPreviewGS : EZ2GameState<MapLayoutPreviewGS.Context>
	{
		public const string LABEL = "Map Layout Preview";

		[InjectService] private IAssetService assetService;
		[InjectService] private IMapGenerationService mapGenerationService;
		[InjectService] private ISessionOptionsService sessionOptionsService;
		[InjectService] private IDataService dataService;
		[InjectService] private IAudioService audioService;

		Object mapGenAsset;

		public override async Task OnEnterAsync()
		{
			Debug.Log("Entering " + this.ToString());
			await base.OnEnterAsync();

			sessionOptionsService.SetSessionOptions(new Data.SessionOptions());

			uiService.OpenView(CanvasType.Debug, "DEBUGMENU", 9, false);
		}

		protected override void OnTick(float unscaledDeltaTime)
		{
			base.OnTick(unscaledDeltaTime);
			audioService.Tick(unscaledDeltaTime, true);
		}

		public async void RebuildMapLayout(GenerationSteps lastGenerationStep)
		{
			// Cleanup must run before a new layout is generated, because it disposes the previous
			// layout's road detection colliders and ends the previous map session.
			Cleanup();
			dataService.OnNewSession();
			// Seeding here, before generation, makes the same mapSeed produce the same layout on
			// every rebuild.
			Random.InitState(sessionOptionsService.GetSessionOptions().mapSeed);

			MapGeneratorData data = await mapGenerationService.GenerateMapLayout(assetService, new Vector2(4096, 4096), lastGenerationStep);
			MapGeneratorSettings settings = mapGenerationService.GetSettings();

			if (data.roadsData != null)
			{
				// The full road width, which is twice halfWidth, is passed in.
				RoadBuilder.Decompose5PlusRoadsVertices(data.roadsData, settings.roadSettings.halfWidth * 2);
				List<Vertex> roadVertices = data.roadsData.roadsDCEL.vertices;
				for (int vertexIndex = 0, count = roadVertices.Count; vertexIndex < count; vertexIndex++)
				{
					Vertex v = roadVertices[vertexIndex];
					RoadVertexUserData rvud = v.userData as RoadVertexUserData;

					// The implicit edge counts as one more connection. For example, four explicit
					// edges plus an implicit edge gives 5, which triggers the error.
					int edgeCount = v.edges.Count;
					if (rvud.HasImplicitEdge)
						edgeCount++;

					if (edgeCount > 4)
						Debug.LogError($"Road vertex {v.position} has {edgeCount} edges. This should no longer happen!");
				}
			}
		}

		public void Cleanup()
		{
			MapGeneratorData data = mapGenerationService.GetServiceData();
			// Data is null before the first layout has been generated, so the first Cleanup call
			// does nothing.
			if (data != null)
			{
				data.roadDetectionColliders.Dispose();
				mapGenerationService.OnExitSession();
			}
		}
	}
}

/*
 * Turns sector drought and rain values and per-zone sandstorm, sanded, rain and radiation values
 * into two 64x64 mask textures that shaders read as globals. Each Tick copies the current values
 * from the sector, zone state and radiation services into fields and sets a flag when any value
 * changed. Only when that flag is set are the values uploaded to GPU buffers and the UpdateMasks
 * compute kernel dispatched. The textures and buffers exist from Init or OnSaveGameLoaded until
 * exit or quit, and Tick must only run in that span; at other times the globals show an 8x8 blank
 * texture.
 */
using System.Threading.Tasks;
using Framework.Services;
using Service.Data;
using Service.Radiation;
using Service.Sector;
using Service.Terrain;
using Service.ZoneState;

namespace Service.VisualEffects
{
	public class VisualEffectsServiceImpl : IVisualEffectsService
	{
		[InjectService]
		IDataService                               dataService;
		[InjectService]
		ISectorService                             sectorService;
		[InjectService]
		Zone.IZoneService                          zoneService;
		[InjectService]
		IZoneStateService                          zoneStateService;
		[InjectService]
		ITerrainService                            terrainService;
		[InjectService]
		IRadiationService                          radiationService;
		ServiceData serviceData;
		/// <summary>
		/// Per-zone arrays hold MAX_ZONES + 1 = 17 floats because zone i is stored at slot i + 1,
		/// so at most 16 zones fit.
		/// </summary>
		const int MAX_ZONES = 16;
		/// <summary>
		/// Property IDs are looked up once and reused for both the global textures and the kernel
		/// bindings.
		/// </summary>
		readonly int dataTextureID = UnityEngine.Shader.PropertyToID("_VisualEffectsMask");
		readonly int dataTexture2ID = UnityEngine.Shader.PropertyToID("_VisualEffectsMask2");
		readonly int zoneMaskID = UnityEngine.Shader.PropertyToID("_ZoneMask");
		readonly int sectorMaskID = UnityEngine.Shader.PropertyToID("_SectorMask");
		UnityEngine.RenderTexture dataTexture;
		UnityEngine.RenderTexture dataTexture2;
		UnityEngine.Texture2D dummyDataTexture;
		/// <summary>
		/// Set whenever a fresh value differs from the stored one; it is the only trigger for the
		/// compute dispatch.
		/// </summary>
		bool dataTextureNeedsUpdate;
		UnityEngine.Vector4 droughtValues; // x, y, z, w matches Sector 0, 1, 2, 3
		float[] sandstormValues;
		float[] sandedValues;
		float[] zoneRainValues;
		float[] zoneRadiationValues;
		UnityEngine.Vector4 rainValues; // x, y, z, w matches Sector 0, 1, 2, 3
		UnityEngine.ComputeShader visualEffectsCS;
		int updateDataTextureKernel;
		UnityEngine.GraphicsBuffer zoneSandstormBuffer;
		UnityEngine.GraphicsBuffer zoneSandedBuffer;
		UnityEngine.GraphicsBuffer zoneRainBuffer;
		UnityEngine.GraphicsBuffer zoneRadiationBuffer;
		/// <summary>
		/// Each object is released only if present and then set to null, so running this on exit
		/// and again on quit touches nothing twice. Afterwards the value arrays are null, so Tick
		/// cannot run until SetupRuntimeData is called again.
		/// </summary>
		void ClearRuntimeData()
		{
			if ( dataTexture != null )
			{
				dataTexture.Release();
				dataTexture = null;
			}
			if ( dataTexture2 != null )
			{
				dataTexture2.Release();
				dataTexture2 = null;
			}
			if ( zoneSandstormBuffer != null )
			{
				zoneSandstormBuffer.Release();
				zoneSandstormBuffer.Dispose();
				zoneSandstormBuffer = null;
			}
			if ( zoneSandedBuffer != null )
			{
				zoneSandedBuffer.Release();
				zoneSandedBuffer.Dispose();
				zoneSandedBuffer = null;
			}
			if ( zoneRainBuffer != null )
			{
				zoneRainBuffer.Release();
				zoneRainBuffer.Dispose();
				zoneRainBuffer = null;
			}
			if ( zoneRadiationBuffer != null )
			{
				zoneRadiationBuffer.Release();
				zoneRadiationBuffer.Dispose();
				zoneRadiationBuffer = null;
			}
			droughtValues = new UnityEngine.Vector4();
			rainValues = new UnityEngine.Vector4();
			sandstormValues = null;
			sandedValues = null;
			zoneRainValues = null;
			zoneRadiationValues = null;
		}
		void CreateDummyTexture()
		{
			// An 8x8 linear ARGB32 texture without mipmaps; a new Color32 array is all zeros, so
			// every mask channel reads zero.
			dummyDataTexture = new UnityEngine.Texture2D(8, 8, UnityEngine.TextureFormat.ARGB32, false, true);
			UnityEngine.Color32[] array = new UnityEngine.Color32[dummyDataTexture.width * dummyDataTexture.height];
			dummyDataTexture.SetPixels32(array, 0);
			dummyDataTexture.Apply();
		}
		void SetupRuntimeData()
		{
			dataTexture = new UnityEngine.RenderTexture(64, 64, 0, UnityEngine.RenderTextureFormat.ARGB32, UnityEngine.RenderTextureReadWrite.Linear);
			// Random write has to be enabled before Create so the compute kernel can write into
			// the texture.
			dataTexture.enableRandomWrite = true;
			dataTexture.Create();
			dataTexture2 = new UnityEngine.RenderTexture(64, 64, 0, UnityEngine.RenderTextureFormat.ARGB32, UnityEngine.RenderTextureReadWrite.Linear);
			dataTexture2.enableRandomWrite = true;
			dataTexture2.Create();
			// mask index 0 is always empty
			sandstormValues = new float[MAX_ZONES + 1];
			// Each buffer is sized to its array, 17 floats of 4 bytes each, so SetData uploads the
			// whole array.
			zoneSandstormBuffer = new UnityEngine.GraphicsBuffer(UnityEngine.GraphicsBuffer.Target.Structured, sandstormValues.Length, sizeof(float));
			sandedValues = new float[MAX_ZONES + 1];
			zoneSandedBuffer = new UnityEngine.GraphicsBuffer(UnityEngine.GraphicsBuffer.Target.Structured, sandedValues.Length, sizeof(float));
			zoneRainValues = new float[MAX_ZONES + 1];
			zoneRainBuffer = new UnityEngine.GraphicsBuffer(UnityEngine.GraphicsBuffer.Target.Structured, zoneRainValues.Length, sizeof(float));
			zoneRadiationValues = new float[MAX_ZONES + 1];
			zoneRadiationBuffer = new UnityEngine.GraphicsBuffer(UnityEngine.GraphicsBuffer.Target.Structured, zoneRadiationValues.Length, sizeof(float));
		}
		public void Init(int sectorCount, int zoneCount)
		{
			serviceData.sectorCount = sectorCount;
			serviceData.zoneCount = zoneCount;
			SetupRuntimeData();
		}
		public async Task InitializeAsync()
		{
			// The dummy texture is bound here so shaders have a mask before any session data
			// exists.
			visualEffectsCS = UnityEngine.Resources.Load<UnityEngine.ComputeShader>("Shaders/Compute/VisualEffectsService");
			updateDataTextureKernel = visualEffectsCS.FindKernel("UpdateMasks");
			CreateDummyTexture();
			UnityEngine.Shader.SetGlobalTexture(dataTextureID, dummyDataTexture);
			UnityEngine.Shader.SetGlobalTexture(dataTexture2ID, dummyDataTexture);
			await Task.Yield();
		}
		public void OnExitSession()
		{
			ClearRuntimeData();
			// Rebinding the dummy stops shaders from sampling the released textures.
			UnityEngine.Shader.SetGlobalTexture(dataTextureID, dummyDataTexture);
			UnityEngine.Shader.SetGlobalTexture(dataTexture2ID, dummyDataTexture);
		}
		public void OnNewSession()
		{
			serviceData = dataService.Get<ServiceData>(true);
		}

		public void OnQuit()
		{
			ClearRuntimeData();
		}

		public async Task OnSaveGameLoaded()
		{
			serviceData = dataService.Get<ServiceData>(true);
			SetupRuntimeData();
			await Task.Yield();
		}
		public void OnPostSaveGameLoaded()
		{
			UpdateCPUData();
			// The flag is set after UpdateCPUData because that method clears it first; this forces
			// a dispatch even when every loaded value equals the zero defaults of the new arrays.
			dataTextureNeedsUpdate = true;
			UpdateGPUData();
		}
		void UpdateCPUData()
		{
			// The flag starts clear on each pass, so it only reflects differences found in this
			// pass.
			dataTextureNeedsUpdate = false;
			var sectorCount = sectorService.SectorCount();
			var zoneCount = zoneService.GetZoneCount();
			for ( int i = 0; i < sectorCount; i++ )
			{
				SetDrought(i, sectorService.GetDroughtValue(i));
				SetSectorRain(i, sectorService.GetRainValue(i));
			}
			for ( int i = 0; i < zoneCount; i++ )
			{
				// Zone i is compared with and written to slot i + 1, so a zone count above
				// MAX_ZONES would index past the arrays.
				var data = zoneStateService.GetZoneStateData(i);
				float sandstormValue = data.GetValue(ZoneState.ZoneState.Sandstorm);
				if ( sandstormValues[i + 1] != sandstormValue ) // add one as index 0 is always empty
				{
					dataTextureNeedsUpdate = true;
				}
				sandstormValues[i+1] = sandstormValue; 
				float sandedValue = data.GetValue(ZoneState.ZoneState.Sanded);
				if ( sandedValues[i + 1] != sandedValue )
				{
					dataTextureNeedsUpdate = true;
				}
				sandedValues[i+1] = sandedValue;
				float rainValue = data.GetValue(ZoneState.ZoneState.Raining);
				if ( zoneRainValues[i + 1] != rainValue )
				{
					dataTextureNeedsUpdate = true;
				}
				zoneRainValues[i+1] = rainValue;
				var radiation = radiationService.GetRadiation(i);
				if ( zoneRadiationValues[i + 1] != radiation )
				{
					dataTextureNeedsUpdate = true;
				}
				zoneRadiationValues[i+1] = radiation;
			}
		}
		void UpdateGPUData()
		{
			if ( dataTextureNeedsUpdate )
			{
				UpdateDataTexture();
			}
			// The runtime textures are bound on every call, replacing the dummy even when no
			// dispatch ran.
			UnityEngine.Shader.SetGlobalTexture(dataTextureID, dataTexture);
			UnityEngine.Shader.SetGlobalTexture(dataTexture2ID, dataTexture2);
		}
		public void Tick()
		{
			UpdateCPUData();
			UpdateGPUData();
		}
		void SetDrought(int sectorID, float value)
		{
			// Only sectors 0 to 3 map to a channel and other IDs are ignored. Example:
			// SetDrought(1, 0.3) writes droughtValues.y and flags an update if y was not already
			// 0.3.
			if ( sectorID == 0 )
			{
				if ( droughtValues.x != value )
				{
					dataTextureNeedsUpdate = true;
				}
				droughtValues.x = value;
			}
			else if ( sectorID == 1)
			{
				if ( droughtValues.y != value )
				{
					dataTextureNeedsUpdate = true;
				}
				droughtValues.y = value;
			}
			else if ( sectorID == 2)
			{
				if ( droughtValues.z != value )
				{
					dataTextureNeedsUpdate = true;
				}
				droughtValues.z = value;
			}
			else if ( sectorID == 3)
			{
				if ( droughtValues.w != value )
				{
					dataTextureNeedsUpdate = true;
				}
				droughtValues.w = value;
			}
		}
		void SetSectorRain(int sectorID, float value)
		{
			// Uses the same channel mapping as SetDrought, applied to rain values.
			if ( sectorID == 0 )
			{
				if ( rainValues.x != value )
				{
					dataTextureNeedsUpdate = true;
				}
				rainValues.x = value;
			}
			else if ( sectorID == 1)
			{
				if ( rainValues.y != value )
				{
					dataTextureNeedsUpdate = true;
				}
				rainValues.y = value;
			}
			else if ( sectorID == 2)
			{
				if ( rainValues.z != value )
				{
					dataTextureNeedsUpdate = true;
				}
				rainValues.z = value;
			}
			else if ( sectorID == 3)
			{
				if ( rainValues.w != value )
				{
					dataTextureNeedsUpdate = true;
				}
				rainValues.w = value;
			}
		}
		void UpdateDataTexture()
		{
			// All four zone arrays are uploaded together, even when only one of them changed.
			zoneSandstormBuffer.SetData(sandstormValues);
			zoneSandedBuffer.SetData(sandedValues);
			zoneRainBuffer.SetData(zoneRainValues);
			zoneRadiationBuffer.SetData(zoneRadiationValues);
			visualEffectsCS.SetTexture(updateDataTextureKernel, dataTextureID, dataTexture);
			visualEffectsCS.SetTexture(updateDataTextureKernel, dataTexture2ID, dataTexture2);
			visualEffectsCS.SetTexture(updateDataTextureKernel, sectorMaskID, terrainService.GetTerrainData().sectormap);
			visualEffectsCS.SetTexture(updateDataTextureKernel, "_TerrainMask", terrainService.GetTerrainData().maskmap);
			visualEffectsCS.SetTexture(updateDataTextureKernel, zoneMaskID, terrainService.GetTerrainData().zonemap);
			visualEffectsCS.SetVector("_DroughtValues", droughtValues);
			visualEffectsCS.SetVector("_RainValues", rainValues);
			visualEffectsCS.SetBuffer(updateDataTextureKernel, "_ZoneSandstormValues", zoneSandstormBuffer);
			visualEffectsCS.SetBuffer(updateDataTextureKernel, "_ZoneSandedValues", zoneSandedBuffer);
			visualEffectsCS.SetBuffer(updateDataTextureKernel, "_ZoneRainValues", zoneRainBuffer);
			visualEffectsCS.SetBuffer(updateDataTextureKernel, "_ZoneRadiationValues", zoneRadiationBuffer);
			
			// The reciprocal texel size, which is 1/64 = 0.015625 on both axes.
			visualEffectsCS.SetVector("_VisualEffectsMaskSize", new UnityEngine.Vector2(1f / dataTexture.width, 1f / dataTexture.height));
			// 64 / 8 gives 8 thread groups on each axis.
			visualEffectsCS.Dispatch(updateDataTextureKernel, dataTexture.width / 8, dataTexture.height / 8, 1);

			dataTextureNeedsUpdate = false;
		}
	}
}

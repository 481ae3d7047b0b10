/*
 * Shows a zone's ground types on a UI image by giving its shader material GPU lookup data.
 * Initialize gives the image its own copy of the material. OnInitialize builds two structured
 * buffers, one mapping mesh ID to ground type and one mapping ground type to color, and stores
 * them in static fields on IngameUIServiceImpl. It then binds both buffers and the terrain data
 * texture to the rendering material. While the view is enabled it follows the HUD's current zone
 * and holds one subscription to that zone's metadata, and it drops both subscriptions on disable
 * or destroy.
 */
using System;
using Components;
using Data;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Data;
using Service.IngameUI;
using Service.Terrain;
using Service.UIData;
using Service.Zone;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
	public partial class UIGroundTypesView : UIBaseEZ2
	{
		[InjectService]
		private ITerrainService terrainService;
		[InjectService]
		private IAssetService assetService;
		[InjectService]
		private IUIDataService uiDataService;
		[InjectService]
		private IZoneService zoneService;
		[InjectService]
		private IIngameUIService ingameUIService;
		[InjectService]
		private IDataService dataService;

		[SerializeField]
		private RawImage subCellInfo;
		
		private IUnsubscribable zoneSubscription;
		private IUnsubscribable zoneMetaSubscription;

		private int zoneID;

		public override void Initialize()
		{
			base.Initialize();
			// Copying the material before assigning it means the later keyword, texture and buffer
			// calls change only this image, not every graphic that shares the original material
			// asset.
			Material actualMaterial = new Material(subCellInfo.material);
			subCellInfo.material = actualMaterial;
		}

		protected override void OnEnable()
		{
			// The subscription is made on each enable and released by ResetSubscriptions in
			// OnDisable, so toggling the view does not pile up handlers.
			zoneSubscription = ingameUIService.GetCurrentZoneForHUD().SubscribeTo(this, OnCurrentZoneChanged);
		}

		protected override void OnDisable()
		{
			ResetSubscriptions();
		}

		protected override void OnDestroy()
		{
			ResetSubscriptions();
		}
		
		private void ResetSubscriptions()
		{
			dataService.UnsubscribeAndSetNull(ref zoneSubscription);
			dataService.UnsubscribeAndSetNull(ref zoneMetaSubscription);
		}

		private void OnCurrentZoneChanged(int zoneID)
		{
			// The previous zone's metadata subscription is released first, so only the zone now
			// shown in the HUD drives OnZoneMetaChanged.
			dataService.UnsubscribeAndSetNull(ref zoneMetaSubscription);
			this.zoneID = zoneID;
			var zoneMetaData = zoneService.GetZoneMetaData(zoneID);
			zoneMetaSubscription = zoneMetaData.SubscribeTo(this, OnZoneMetaChanged);
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			GroundType[] meshIDToGroundType = assetService.GetSettings().environmentFluff.smallDetail.MeshIDToGroundType;
			int[] groundTypeToColorArray = new int[meshIDToGroundType.Length];
			// Each slot keeps the mesh ID as its index and holds the ground type's integer value.
			// For example, entry 3 holding a type of value 7 makes the shader read color slot 7
			// for mesh 3.
			for (int i = 0; i < meshIDToGroundType.Length; i++)
			{
				groundTypeToColorArray[i] = (int)meshIDToGroundType[i];
			}
			IngameUIServiceImpl.meshIDtoGroundTypeBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, groundTypeToColorArray.Length,sizeof(int));
			IngameUIServiceImpl.meshIDtoGroundTypeBuffer.SetData(groundTypeToColorArray);

			// Indexed by ground type value, so every GroundType must be below 255. Entries left
			// unset, including None, stay transparent black.
			Vector4[] groundTypeColors = new Vector4[255];

			foreach (GroundType groundType in Enum.GetValues(typeof(GroundType)))
			{
				if (groundType != GroundType.None)
				{
					Color color = uiDataService.GetGroundTypeUIDataPack(groundType).color;
					groundTypeColors[(int)groundType] = new Vector4(color.r, color.g, color.b, color.a);
				}
			}
			
			// The stride is sizeof(float)*4, or 16 bytes, which matches one Vector4 color per
			// element.
			IngameUIServiceImpl.groundTypeToColorBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, groundTypeColors.Length,sizeof(float)*4);
			IngameUIServiceImpl.groundTypeToColorBuffer.SetData(groundTypeColors);
			subCellInfo.materialForRendering.DisableKeyword("_IS_BUILDING");
			
			if (subCellInfo.materialForRendering != null)
			{
				Service.Terrain.TerrainData terrainData = terrainService.GetTerrainData();
				subCellInfo.materialForRendering.SetTexture("_TerrainDataTex", terrainData.Datamap);
				subCellInfo.materialForRendering.SetBuffer("_MeshIDtoGroundTypeBuffer", IngameUIServiceImpl.meshIDtoGroundTypeBuffer);
				subCellInfo.materialForRendering.SetBuffer("_GroundTypeToColorBuffer", IngameUIServiceImpl.groundTypeToColorBuffer);
			}
		}
	}
}

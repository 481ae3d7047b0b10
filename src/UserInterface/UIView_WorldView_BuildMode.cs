/*
 * Drives the world-space markers shown around a building in build mode. Each time data arrives, on
 * open or by broadcast, the view detaches its old listeners and attaches new ones to the area
 * queries the building-area query service currently holds: buff triggers, closest storage,
 * proximity buffs and proximity buffing others. Each query callback reuses pooled
 * WorldUI_ProximityBuff markers by result index, spawning extras and returning surplus. Closing
 * the view detaches listeners and returns every marker. The listener flags and currentQueries are
 * the state CleanUp depends on.
 */
using Components;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Building;
using Service.CoarseGrid;
using Service.Data;
using Service.UIBuildingAreaQuery;
using Service.UIData;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Service.Localization;
using UnityEngine.UI;

namespace UserInterface
{
	/// <summary>
	/// Payload for opening or broadcasting to this view. When the entity's packed world is an
	/// EZEcsWorld, its own components are read; otherwise entityDefinition and the current building
	/// mode data supply the produced resource.
	/// </summary>
	public class UIView_WorldView_BuildModeData
	{
		public EntityDefinition entityDefinition;
		public int              entity;
	}
	
	public class UIView_WorldView_BuildMode : UIView
	{
		/// <summary>
		/// Tag bits tested with HasTagSome on the inspected entity. When any bit is set,
		/// buffing-others markers become non-interactable, and a tag subscription on the same mask
		/// refreshes them.
		/// </summary>
		private const ulong BuffInactiveTagMask      = 53876069761025ul;
		/// <summary>
		/// Localization hashes for the short tooltip on buffing-others markers; the inactive hash
		/// is used while buffingOthersInactive is true.
		/// </summary>
		private const int   InactiveTooltipLocaHash  = 1590976517;
		private const int   ActiveTooltipLocaHash    = -241381514;

		/// <summary>
		/// Single serialized marker for the closest storage, enabled or disabled per query result
		/// rather than taken from the pool.
		/// </summary>
		[SerializeField]
		private WorldUI_ProximityBuff warehouseBoost;

		[InjectService]
		private IUIBuildingAreaQueryService buildingAreaQueryService;
		[InjectService]
		private Service.Asset.IAssetService assetService;
		[InjectService]
		private IBuildingService            buildingService;
		[InjectService]
		private IUIDataService              uiDataService;
		/// <summary>
		/// Resource path from which every pooled marker in all three lists is spawned.
		/// </summary>
		private string worldInfoPath = Path.Join("UI", "Elements", "worldInfo_proximityBuff");

		/// <summary>
		/// Markers kept in step with query results by index: entry i shows result i, and extra
		/// entries go back to the UISpawner pool when results shrink.
		/// </summary>
		private List<WorldUI_ProximityBuff> proximityBuffInfos     = new List<WorldUI_ProximityBuff>();
		private List<WorldUI_ProximityBuff> proximityBuffingOthersInfos = new List<WorldUI_ProximityBuff>();
		private List<WorldUI_ProximityBuff> triggeredZoneBuffInfos = new List<WorldUI_ProximityBuff>();
		
		
		/// <summary>
		/// Query set taken from the service in OnDataReceived. CleanUp only detaches listeners
		/// while this is non-null.
		/// </summary>
		private IUIBuildingAreaQueryService.BuildingAreaQueryServiceData currentQueries;
		private BuildingModeData                                       bModeData;
		private EntityDefinition                                       entityDefinition;
		private IUnsubscribable                                        buffingOthersSubscription;

		/// <summary>
		/// Resource whose sprite marks buildings this one buffs. Null means the building is a
		/// house, and then specialization supplies the icon and color.
		/// </summary>
		private int?                                                 producedResource;
		private ZoneSpecializationComponent.Specialization           specialization;
		/// <summary>
		/// Set by UpdateAllBuffingOthersInfos and read when buffing-others markers are set up, so
		/// new markers match existing ones.
		/// </summary>
		private bool                                                 buffingOthersInactive;
		/// <summary>
		/// Each flag records a listener that was actually added, so CleanUp removes only those and
		/// never removes one twice.
		/// </summary>
		private bool                                                 hasBuffTriggerListener;
		private bool                                                 hasStorageInRadiusListener;
		private bool                                                 hasProximityBuffListener;
		private bool                                                 hasProximityBuffingOthersListener;
		
		public override string ViewType => "BuildMode";

		//-----------------------------------------------------------------------------
		protected override void OnInitialize()
		{
			base.OnInitialize();
			// Turns off the storage marker's direction arrow once; the storage callback never
			// toggles it again.
			warehouseBoost.ToggleDirectionArrow(false);
		}

		//-----------------------------------------------------------------------------
		public override void BroadcastDataToView(object data)
		{
			base.BroadcastDataToView(data);
			// Broadcasts and opening both go through OnDataReceived, so new data while open
			// rebinds every query listener the same way.
			OnDataReceived(data);
		}

		//-----------------------------------------------------------------------------
		protected override void OnOpenViewStarted(object data = null)
		{
			base.OnOpenViewStarted(data);
			OnDataReceived(data);
		}

		//-----------------------------------------------------------------------------
		private void CleanUp()
		{
			// Hides the storage marker and drops the tag subscription before detaching listeners.
			// Pooled markers stay spawned and are reused by the next query callback.
			warehouseBoost.Disable();

			dataService.UnsubscribeAndSetNull(ref buffingOthersSubscription);

			if (currentQueries != null) 
			{
				if (hasBuffTriggerListener && currentQueries.buffTriggerWorkAreaQuery != null)
				{
					currentQueries.buffTriggerWorkAreaQuery.RemoveListener(OnBuffTriggerQueryChanged);
					hasBuffTriggerListener = false;
				}
				if (hasStorageInRadiusListener && currentQueries.closestInWorkAreaQuery != null)
				{
					currentQueries.closestInWorkAreaQuery.RemoveListener(OnStorageInRadiusQueryChanged);
					hasStorageInRadiusListener = false;
				}
				if (hasProximityBuffListener && currentQueries.proximityBuffWorkAreaQuery != null)
				{
					currentQueries.proximityBuffWorkAreaQuery.RemoveListener(OnProximityBuffsQueryChanged);
					hasProximityBuffListener = false;
				}
				if (hasProximityBuffingOthersListener && currentQueries.proximityBuffingOthersWorkAreaQuery != null)
				{
					currentQueries.proximityBuffingOthersWorkAreaQuery.RemoveListener(OnProximityBuffingOthersQueryChanged);
					hasProximityBuffingOthersListener = false;
				}
			}
		}
		
		//-----------------------------------------------------------------------------
		private void OnDataReceived(object data)
		{
			// Detaches listeners from the previous data first; without this, a rebroadcast would
			// stack duplicate listeners on the same queries. Data of another type leaves the view
			// with no listeners.
			CleanUp();
			if (data is UIView_WorldView_BuildModeData viewData)
			{
				entityDefinition = viewData.entityDefinition;
				// Takes whichever queries the service currently holds; a null query gets no
				// listener.
				currentQueries   = buildingAreaQueryService.GetCurrentQueryData();
				
				// Trigger buffs
				if (currentQueries.buffTriggerWorkAreaQuery != null && entityDefinition.HasComponent<ZoneBuffComponent>())
				{
					// Buff-trigger markers are wired only when the definition carries a
					// ZoneBuffComponent, because OnBuffTriggerQueryChanged reads its
					// triggerableBuffs.
					currentQueries.buffTriggerWorkAreaQuery.AddListener(OnBuffTriggerQueryChanged, true);
					hasBuffTriggerListener = true;
				}

				// Closest storage info
				if (currentQueries.closestInWorkAreaQuery != null)
				{
					currentQueries.closestInWorkAreaQuery.AddListener(OnStorageInRadiusQueryChanged, true);
					hasStorageInRadiusListener = true;
				}

				// All closest spawning / converting buildings
				if (currentQueries.proximityBuffWorkAreaQuery != null)
				{
					currentQueries.proximityBuffWorkAreaQuery.AddListener(OnProximityBuffsQueryChanged, true);
					hasProximityBuffListener = true;
				}

				/* Buildings in radius buffed by the selected house/factory */
				if (currentQueries.proximityBuffingOthersWorkAreaQuery != null)
				{
					// An entity whose packed world is an EZEcsWorld is read from its own
					// components; any other world falls back to the definition branch below.
					EcsWorld    world       = EcsWorld.GetPackedWorld(viewData.entity);
					EZEcsWorld  zoneWorld   = world as EZEcsWorld;
					bool        isHouse     = false;
					if (zoneWorld != null)
					{
						// Houses leave producedResource null, so markers show the specialization
						// from the first changeAmounts entry instead.
						isHouse = EcsUtils.IsHouse(zoneWorld, viewData.entity);
						if (isHouse)
						{
							producedResource = null;
							if (zoneWorld.HasZoneSpecializationComponent(viewData.entity, out ZoneSpecializationComponent specializationComponent))
							{
								specialization = specializationComponent.changeAmounts[0].specialization;
							}
						}
						else
						{
							// Non-houses take the first output of the current recipe, or failing
							// that the first output of ConsumeEntityComponent.
							if (zoneWorld.HasConvertResourcesComponent(viewData.entity, out var cvc))
							{
								producedResource = cvc.currentRecipe.outputResources[0].ResourceID;
							}
							else if (zoneWorld.HasConsumeEntityComponent(viewData.entity, out var cec))
							{
								producedResource = cec.outputResources[0].ResourceID;
							}
						}
						// Any change to this mask's tags on the entity re-renders the
						// buffing-others markers with initialUpdate false. isHouse is captured so
						// houses keep ignoring the tags.
						buffingOthersSubscription = dataService.SubscribeToTags(this, viewData.entity, BuffInactiveTagMask, (_entity, _setTags, _unsetTags) =>
						{
							UpdateAllBuffingOthersInfos(viewData.entity, zoneWorld, false, isHouse);
						}, null);
						// Runs once now so existing markers reflect the current tags before any
						// tag change arrives.
						UpdateAllBuffingOthersInfos(viewData.entity, zoneWorld, true, isHouse);
					}
					else
					{
						// Without a zone world, buffingOthersInactive is forced false and the
						// building mode data's recipe index picks the recipe; for example,
						// currentRecipeIndex 2 reads recipes[2].outputResources[0].
						buildingService.GetBuildingModeData(ref bModeData);
						buffingOthersInactive = false;
						if (buildingService.IsHouse(entityDefinition))
						{
							producedResource = null;
							if (entityDefinition.GetComponent(out ZoneSpecializationComponent specializationComponent))
							{
								specialization = specializationComponent.changeAmounts[0].specialization;
							}
						}
						else if (entityDefinition.GetComponent(out ConvertResourcesComponent cvc))
						{
							producedResource = cvc.recipes[bModeData.currentRecipeIndex].outputResources[0].ResourceID;
						}
						else if (entityDefinition.GetComponent(out ConsumeEntityComponent cec))
						{
							producedResource = cec.outputResources[0].ResourceID;
						}
					}
					// Added after producedResource and specialization are set, since
					// OnProximityBuffingOthersQueryChanged reads both to choose icons.
					currentQueries.proximityBuffingOthersWorkAreaQuery.AddListener(OnProximityBuffingOthersQueryChanged, true);
					hasProximityBuffingOthersListener = true;
				}
			}
		}

		//-----------------------------------------------------------------------------
		private void UpdateAllBuffingOthersInfos(int entity, EZEcsWorld world, bool initialUpdate, bool ignoreBuffInactive = false)
		{
			// Inactive only when the caller does not ignore tags and the entity has at least one
			// bit of the mask; houses pass ignoreBuffInactive true and so stay active.
			buffingOthersInactive = !ignoreBuffInactive && world.HasTagSome(entity, BuffInactiveTagMask);
			
			int infoCount         = proximityBuffingOthersInfos.Count;
			for (int i = 0; i < infoCount; i++)
			{
				WorldUI_ProximityBuff info = proximityBuffingOthersInfos[i];
				// Only markers already in the list are updated here; markers set up later read
				// buffingOthersInactive in OnProximityBuffingOthersQueryChanged.
				info.SetInteractable(!buffingOthersInactive, initialUpdate);
				info.SetTooltip(typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData
				{
					locaHash = buffingOthersInactive ? InactiveTooltipLocaHash : ActiveTooltipLocaHash,
				});
			}
		}
		
		//-----------------------------------------------------------------------------
		private void OnBuffTriggerQueryChanged()
		{
			// Listener registration in OnDataReceived requires this component on the definition.
			entityDefinition.GetComponent(out ZoneBuffComponent zoneBuff);
			int entityCount = currentQueries.buffTriggerWorkAreaQuery.QueryResults.Count;
			for (int i = 0; i < entityCount; i++)
			{
				CoarseQueryResult  entityResult = currentQueries.buffTriggerWorkAreaQuery.QueryResults[i];
				WorldUI_ProximityBuff        buffInfo;
				// Marker i is reused when it exists; otherwise one is spawned under this view's
				// RectTransform and appended, keeping list index equal to result index.
				if (i < triggeredZoneBuffInfos.Count)
				{
					buffInfo = triggeredZoneBuffInfos[i];
				}
				else
				{
					buffInfo = UISpawner<WorldUI_ProximityBuff>.SpawnUI(worldInfoPath, transform as RectTransform);
					triggeredZoneBuffInfos.Add(buffInfo);
				}
				
				EZEcsWorld world = EcsWorld.GetPackedWorld<EZEcsWorld>(entityResult.entity);
				BuffTriggerComponent buffTrigger = world.GetBuffTriggerComponent(entityResult.entity);

				// Takes the first triggerable buff whose ID the result's BuffTriggerComponent
				// contains and stops there; that ID also keys the icon sprite.
				int optionCount = zoneBuff.triggerableBuffs.Length;
				for (int j = 0; j < optionCount; j++)
				{
					ZoneBuffComponent.TriggerableBuff  bb = zoneBuff.triggerableBuffs[j];
					if (buffTrigger.buffTriggers.Contains(bb.buffTriggerID))
					{
						Sprite iconSprite = assetService.GetSprite(bb.buffTriggerID);
						// A zero or positive sum counts as positive: happiness 2, health -3 and
						// radiation 1 sum to 0 and show the positive indicator.
						if (bb.buff.happiness + bb.buff.health + bb.buff.radiation >= 0)
						{
							buffInfo.SetIndicatorPositive();
						}
						else // negative
						{
							buffInfo.SetIndicatorNegative();
						}
						buffInfo.Setup(entityResult.entity, world.GetTransformComponent(entityResult.entity)._position, iconSprite, new Bounds(Vector3.zero, Vector3.one), true, world);
						buffInfo.ToggleDirectionArrow(false);
						break;
					}
				}		
			}
			// Returns surplus markers from the end backwards, so RemoveAt never shifts entries
			// still to visit; with 5 markers and 3 results, indices 4 then 3 go back to the pool.
			for (int i = triggeredZoneBuffInfos.Count - 1; i >= currentQueries.buffTriggerWorkAreaQuery.QueryResults.Count; i--)
			{
				UISpawner<WorldUI_ProximityBuff>.ReturnUI(triggeredZoneBuffInfos[i]);
				triggeredZoneBuffInfos.RemoveAt(i);
			}
		}

		//-----------------------------------------------------------------------------
		private void OnProximityBuffingOthersQueryChanged()
		{
			int entityCount = currentQueries.proximityBuffingOthersWorkAreaQuery.QueryResults.Count;
			for (int i = 0; i < entityCount; i++)
			{
				CoarseQueryResult  entityResult = currentQueries.proximityBuffingOthersWorkAreaQuery.QueryResults[i];
				WorldUI_ProximityBuff        buffInfo;
				if (i < proximityBuffingOthersInfos.Count)
				{
					buffInfo = proximityBuffingOthersInfos[i];
				}
				else
				{
					buffInfo = UISpawner<WorldUI_ProximityBuff>.SpawnUI(worldInfoPath, transform as RectTransform);
					proximityBuffingOthersInfos.Add(buffInfo);
				}
				
				EZEcsWorld world = EcsWorld.GetPackedWorld<EZEcsWorld>(entityResult.entity);
				TransformComponent tc = world.GetTransformComponent(entityResult.entity);

				// Color stays null for resource icons; only the specialization path tints the
				// marker.
				Color? color = null;
				Sprite icon;
				if (producedResource != null)
				{
					icon = assetService.GetSprite((int) producedResource);
				}
				else
				{
					(_, Color specializationColor, string iconName) = uiDataService.UnpackSpecializationData((int) specialization);
					icon = UIData.UIIcons.GetIconSprite(iconName);
					color = specializationColor;
				}
				
				// Unlike the other marker kinds, these show a direction arrow, and their
				// interactability and tooltip follow buffingOthersInactive each time the query
				// changes.
				buffInfo.Setup(entityResult.entity, tc._position, icon, new Bounds(Vector3.zero, Vector3.one), false, world, color, false);
				buffInfo.ToggleDirectionArrow(true);
				buffInfo.SetInteractable(!buffingOthersInactive, true);
				
				buffInfo.SetTooltip(typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData
				{
					locaHash = buffingOthersInactive ? InactiveTooltipLocaHash : ActiveTooltipLocaHash,
				});
			}
			for (int i = proximityBuffingOthersInfos.Count -1; i >= currentQueries.proximityBuffingOthersWorkAreaQuery.QueryResults.Count; i--)
			{
				UISpawner<WorldUI_ProximityBuff>.ReturnUI(proximityBuffingOthersInfos[i]);
				proximityBuffingOthersInfos.RemoveAt(i);
			}
		}

		//-----------------------------------------------------------------------------
		private void OnStorageInRadiusQueryChanged()
		{
			// ClosestResult is nullable; when no storage is in range, the single marker is hidden.
			if (currentQueries.closestInWorkAreaQuery.ClosestResult != null)
			{
				warehouseBoost.Enable();

				var entity = currentQueries.closestInWorkAreaQuery.ClosestResult.Value.entity;
				TransformComponent tc = EcsWorld.GetPackedWorld<EZEcsWorld>(entity).GetTransformComponent(entity);
				warehouseBoost.Setup(entity, tc._position, UIData.UIIcons.GetIconSprite("warehouse"), new Bounds(Vector3.zero, Vector3.one));
			}
			else
			{
				warehouseBoost.Disable();
			}
		}

		//-----------------------------------------------------------------------------
		private void OnProximityBuffsQueryChanged()
		{
			int entityCount = currentQueries.proximityBuffWorkAreaQuery.QueryResults.Count;
			for (int i = 0; i < entityCount; i++)
			{
				CoarseQueryResult  entityResult = currentQueries.proximityBuffWorkAreaQuery.QueryResults[i];
				WorldUI_ProximityBuff        buffInfo;
				int prevProxBuffInfoCount = proximityBuffInfos.Count;
				if (i < prevProxBuffInfoCount)
				{
					buffInfo = proximityBuffInfos[i];
				}
				else
				{

					buffInfo = UISpawner<WorldUI_ProximityBuff>.SpawnUI(worldInfoPath, transform as RectTransform);
					proximityBuffInfos.Add(buffInfo);
				}

				EZEcsWorld world = EcsWorld.GetPackedWorld<EZEcsWorld>(entityResult.entity);
				TransformComponent tc = world.GetTransformComponent(entityResult.entity);
				bool isHouse = EcsUtils.IsHouse(world, entityResult.entity);
				// Checkmark is the fallback icon. A house with a ZoneSpecializationComponent takes
				// precedence over recipe output, which takes precedence over consume output.
				Sprite iconSprite = UIData.UIIcons.GetIconSprite("checkmark");
				Color? color = null;
				if (isHouse && world.HasZoneSpecializationComponent(entityResult.entity, out ZoneSpecializationComponent prodSpecialization))
				{
					ZoneSpecializationComponent.Specialization s = prodSpecialization.changeAmounts[0].specialization;
					var (_, prodColor, prodIconName) = uiDataService.UnpackSpecializationData((int) s);
					iconSprite = UIData.UIIcons.GetIconSprite(prodIconName);
					color      = prodColor;
				}
				else if (world.HasConvertResourcesComponent(entityResult.entity, out var cvc))
				{
					iconSprite = assetService.GetSprite(cvc.currentRecipe.outputResources[0].ResourceID);
				}
				else if (world.HasConsumeEntityComponent(entityResult.entity, out var cec))
				{
					iconSprite = assetService.GetSprite(cec.outputResources[0].ResourceID);
				}

				// isHouse is passed through to Setup, and the last argument is true here, whereas
				// buffing-others markers pass false.
				buffInfo.Setup(entityResult.entity, tc._position, iconSprite, new Bounds(Vector3.zero, Vector3.one), isHouse, world, color, true);
				buffInfo.ToggleDirectionArrow(false);
			}
			for (int i = proximityBuffInfos.Count - 1; i >= currentQueries.proximityBuffWorkAreaQuery.QueryResults.Count; i--)
			{
				UISpawner<WorldUI_ProximityBuff>.ReturnUI(proximityBuffInfos[i]);
				proximityBuffInfos.RemoveAt(i);
			}
		}

		//-----------------------------------------------------------------------------
		private void ReturnAllBuffInfos()
		{
			// Returns every marker in all three lists to the pool and clears the lists, so the
			// next data starts from empty lists.
			int count = proximityBuffInfos.Count;
			for (int i = 0; i < count; i++)
			{
				UISpawner<WorldUI_ProximityBuff>.ReturnUI(proximityBuffInfos[i]);
			}
			proximityBuffInfos.Clear();
			count = proximityBuffingOthersInfos.Count;
			for (int i = 0; i < count; i++)
			{
				UISpawner<WorldUI_ProximityBuff>.ReturnUI(proximityBuffingOthersInfos[i]);
			}
			proximityBuffingOthersInfos.Clear();
			count = triggeredZoneBuffInfos.Count;
			for (int i = 0; i < count; i++)
			{
				UISpawner<WorldUI_ProximityBuff>.ReturnUI(triggeredZoneBuffInfos[i]);
			}
			triggeredZoneBuffInfos.Clear();
		}

		//-----------------------------------------------------------------------------
		protected override void OnCloseViewFinished()
		{
			base.OnCloseViewFinished();
			// CleanUp runs while currentQueries still holds the queries, so their listeners can be
			// removed; only afterwards is it nulled and the markers returned.
			CleanUp();
			currentQueries = null;
			
			ReturnAllBuffInfos();
		}
	}
}

/*
 * Builds and refreshes a tooltip for one resource in one of three modes, chosen by the data's
 * resourceDataType: zone inventory, work-area query, or neither. ParseData resolves either the
 * resource or the query enum's UI data. CreateTooltipHeader and CreateTooltipContent then build a
 * header, a description, a zone-info block, a child-growth block and a producing-buildings list,
 * and OnUpdateTooltip later rewrites those same elements for new data instead of rebuilding them.
 * In zone mode the tooltip follows the HUD's current zone and that zone's inventory,
 * category-limit and RPM observables, each change calling StartUpdateUI, while UpdateUI rewrites
 * the amount and turnover lines. In query mode it listens to the current work-area query instead,
 * the two subscription kinds are swapped whenever the mode changes, and OnDispose releases them
 * all.
 */
namespace UserInterface
{
	using GentlyUI.ModularUI;
	using GentlyUI.UIElements;
	using Framework.Services;
	using Leopotam.EcsLite;
	using Service.Asset;
	using Service.Data;
	using Service.EntityManager;
	using Service.IngameUI;
	using Service.Settler;
	using Service.UIBuildingAreaQuery;
	using Service.UIData;
	using Service.ZoneInventory;
	using TMPro;
	using UnityEngine;
	using Components;

	public partial class UIDef_ResourceTooltip : UIDef_TooltipBase
	{
		[InjectService]
		private IAssetService assetService;
		[InjectService]
		private IZoneInventoryService zoneInventoryService;
		[InjectService]
		private IIngameUIService ingameUIService;
		[InjectService]
		private IUIDataService uiDataService;
		[InjectService]
		private IEntityManagerService entityManagerService;
		[InjectService]
		private IUIBuildingAreaQueryService buildingAreaQueryService;
		[InjectService]
		private ISettlerService settlerService;

		/// <summary>
		/// Set only outside query mode; in query mode ParseData leaves it, isSettler and isCorpse
		/// as they were and fills uiData instead.
		/// </summary>
		private Data.IngameResource ingameResource;
		/// <summary>
		/// UI data looked up for the QueryType enum value when resourceDataType is QueryType.
		/// </summary>
		private EnumUIData uiData;

		private UIHeader header;
		private UITextComponent description;
		private UIHeadline zoneInfoHeadline;
		private UITextComponent amountOutput;
		private UITextComponent rpmOutput;

		private UIProgressBar childGrowthProgress;

		/// <summary>
		/// Holds a headline, a text and a progress bar; shown only for settlers in zone-inventory
		/// mode, where the bar follows the zone's child-to-adult timer.
		/// </summary>
		private GMContent childGrowthContent;
		private GMContent zoneInfoContent;
		private GMContent producingBuildingsContent;
		/// <summary>
		/// Text rows reused across updates: row i shows the i-th producing building, and rows
		/// beyond the current list are hidden rather than destroyed.
		/// </summary>
		private System.Collections.Generic.List<GMTextComponent> producingBuildingsOutputs;

		private UIDef_ResourceTooltipData currentData;

		/// <summary>
		/// Subscription to the HUD's current zone, non-null while zone mode is active; the per-zone
		/// subscriptions below are replaced by OnZoneIDUpdate whenever that zone changes.
		/// </summary>
		private IUnsubscribable zoneSubscription;
		private IUnsubscribable zoneInventorySubscription;
		private IUnsubscribable categoryLimitsSubscription;
		private IUnsubscribable rpmSubscription;
		private IUnsubscribable childGrowthSubscription;

		/// <summary>
		/// Zone used by the stock, turnover and child-growth lookups; assigned only in
		/// OnZoneIDUpdate, so it keeps its default until the first zone update arrives.
		/// </summary>
		private int currentZoneID;
		private bool isSettler;
		private bool isCorpse;
		/// <summary>
		/// Keeps the work-area listener from being added twice or removed when it was never added.
		/// </summary>
		private bool hasQuerySubscription;

		/// <summary>
		/// Scratch set cleared at the start of each CreateInWorkAreaText call and shared by ref
		/// across every GetIterationsLeft call in it.
		/// </summary>
		private System.Collections.Generic.HashSet<int> parentEntities = new System.Collections.Generic.HashSet<int>();

		#region UI Creation
		public UIDef_ResourceTooltip(UIDefinitionContainer container, object data = null) : base(container, data) { }

		/// <summary>
		/// The row list must exist before CreateTooltipContent runs, because that calls
		/// UpdateProducingBuildings, which appends to it.
		/// </summary>
		public override void PreCreateUI(object data = null)
		{
			base.PreCreateUI(data);
			this.producingBuildingsOutputs = new System.Collections.Generic.List<GMTextComponent>();
		}

		/// <summary>
		/// Accepts only UIDef_ResourceTooltipData and otherwise returns false, leaving currentData
		/// unchanged. In query mode resourceID is read as a QueryType value and the vegetation
		/// world for the data's zone world index is fetched; in the other modes it is a random
		/// resource ID resolved to an IngameResource, whose own resourceID drives the settler and
		/// corpse checks.
		/// </summary>
		protected override bool ParseData(object data = null)
		{
			if (data is UIDef_ResourceTooltipData)
			{
				this.currentData = (UIDef_ResourceTooltipData)data;

				if (this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.QueryType)
				{
					this.uiData = this.uiDataService.GetUIDataForEnum<QueryType>(this.currentData.resourceID);

					this.vegetationWorld = entityManagerService.GetVegetationWorld(((UIDef_ResourceTooltipData)data).zoneWorldIndex);
				}
				else
				{
					this.ingameResource = this.assetService.GetResourceByRandomID(this.currentData.resourceID);

					this.isSettler = Data.ModIndexAccess.IsSettler(this.ingameResource.resourceID);
					this.isCorpse = Data.ModIndexAccess.IsCorpse(this.ingameResource.resourceID);
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Query mode takes icon and name from uiData; settlers use the plural name and other
		/// resources the singular one, with the sprite looked up by the data's resourceID.
		/// </summary>
		protected override void CreateTooltipHeader(object data = null)
		{
			if (this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.QueryType)
			{
				this.SpawnHeader(this.assetService.GetSprite(this.uiData.iconHash), this.uiData.nameLocaHash);
			}
			else if (this.isSettler)
			{
				this.SpawnHeader(this.assetService.GetSprite(this.currentData.resourceID), this.ingameResource.ui.namePluralLocaHash);
			}
			else 
			{
				this.SpawnHeader(this.assetService.GetSprite(this.currentData.resourceID), this.ingameResource.ui.nameLocaHash);
			}
		}

		/// <summary>
		/// Every block is created in every mode and then shown or hidden, so OnUpdateTooltip can
		/// switch modes by toggling visibility on existing elements.
		/// </summary>
		protected override void CreateTooltipContent(object data = null)
		{
			if (this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.QueryType)
			{
				this.description = this.AddLocalizedText(this.uiData.descriptionLocaHash);
			}
			else
			{
				this.description = this.AddLocalizedText(this.ingameResource.ui.descriptionLocaHash);
			}

			this.zoneInfoContent = this.AddContent("verticalLayout");
			// The headline hash depends on whether the mode is query; OnUpdateTooltip reapplies
			// the same choice through Setup.
			this.zoneInfoHeadline = this.AddHeadline("tooltipHeadline", this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.QueryType ? -1447223123 : 2114910553);
			this.amountOutput = this.AddText("") as UITextComponent;
			this.rpmOutput = this.AddText("") as UITextComponent;
			this.EndContent();

			this.childGrowthContent = this.AddContent("verticalLayout");
			this.AddHeadline("tooltipHeadline", 421536159);
			this.AddLocalizedText(-1292369107);
			this.childGrowthProgress = this.AddProgressBar(0f);
			this.EndContent();


			// Zone mode always shows the stock line; a corpse shows only that line, a settler
			// shows it plus the growth block, and any other resource shows it plus the turnover
			// line.
			if (this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.ZoneInventory)
			{
				this.zoneInfoContent.gameObject.SetActive(true);
				this.amountOutput.SetText(this.CreateInStockAmountText());

				if (this.isSettler || this.isCorpse)
				{
					this.rpmOutput.gameObject.SetActive(false);
					this.ToggleChildGrowthContent(!this.isCorpse);
				}
				else
				{
					this.rpmOutput.SetText(this.CreateTurnoverText());
					this.rpmOutput.gameObject.SetActive(true);
					this.ToggleChildGrowthContent(false);
				}

				// Adding the zone subscription and dropping the query listener leaves only one
				// kind of live-data subscription per mode.
				this.AddZoneSubscription();
				this.RemoveQuerySubscription();
			}
			else if (this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.QueryType)
			{
				this.zoneInfoContent.gameObject.SetActive(true);
				this.amountOutput.SetText(this.CreateInWorkAreaText());

				this.rpmOutput.gameObject.SetActive(false);
				this.ToggleChildGrowthContent(false);

				this.AddQuerySubscription();
				this.RemoveZoneSubscription();
			}
			else
			{
				// Neither zone nor query mode: the zone block is hidden and both subscription
				// kinds are released.
				this.zoneInfoContent.gameObject.SetActive(false);
				this.ToggleChildGrowthContent(false);

				this.RemoveQuerySubscription();
				this.RemoveZoneSubscription();
			}

			// Created last so it sits below the other blocks; UpdateProducingBuildings then fills
			// or hides it.
			this.producingBuildingsContent = this.AddContent("verticalLayout");
			this.AddHeadline("tooltipHeadline", 934732865);
			this.EndContent();
			this.UpdateProducingBuildings();
		}
		#endregion

		/// <summary>
		/// Drops any existing timer subscription first so repeated calls never stack. When showing,
		/// it subscribes to the child-to-adult timer entity of currentZoneID's settler data, with
		/// both creation and update routed to OnChildGrowthTimerUpdate and an already present timer
		/// firing immediately.
		/// </summary>
		private void ToggleChildGrowthContent(bool show)
		{
			this.dataService.UnsubscribeAndSetNull(ref this.childGrowthSubscription);
			this.childGrowthContent.gameObject.SetActive(show);
			if (show)
			{
				int childGrowthTimerEntity = this.settlerService.GetSettlerZoneData(this.currentZoneID).childToAdultTimerEntity;
				this.childGrowthSubscription = this.dataService.SubscribeToComponent<TimerComponent>(this, childGrowthTimerEntity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, this.OnChildGrowthTimerUpdate, this.OnChildGrowthTimerUpdate);
			}
			else
			{
				this.dataService.UnsubscribeAndSetNull(ref this.childGrowthSubscription);
			}
		}

		/// <summary>
		/// Copies the timer's Progress straight into the bar.
		/// </summary>
		private void OnChildGrowthTimerUpdate(int entity, TimerComponent timerComp)
		{
			this.childGrowthProgress.SetProgress(timerComp.Progress);
		}

		/// <summary>
		/// Hidden in query mode and when the service returns null or an empty list. Otherwise the
		/// block becomes the current container so appended rows land inside it, existing rows are
		/// rewritten in place, and buildings whose definition has no EntityInfoComponent get no
		/// text.
		/// </summary>
		private void UpdateProducingBuildings()
		{
			if (this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.QueryType)
			{
				this.producingBuildingsContent.gameObject.SetActive(false);
			}
			else
			{
				System.Collections.Generic.List<int> producingBuildings = this.uiDataService.GetProductionBuildingsForResource(this.currentData.resourceID);

				if (producingBuildings != null && producingBuildings.Count > 0)
				{
					this.producingBuildingsContent.gameObject.SetActive(true);
					this.SetCurrentContainer(this.producingBuildingsContent.container);

					// For example, with three rows left from an earlier resource and two buildings
					// now, rows 0 and 1 are rewritten and the loop below hides row 2.
					for (int i = 0, count = producingBuildings.Count; i < count; i++)
					{
						EntityInfoComponent entityInfo;

						if (this.assetService.GetEntityDefinition(producingBuildings[i]).GetComponent(out entityInfo))
						{
							if (i < this.producingBuildingsOutputs.Count)
							{
								GMTextComponent output = this.producingBuildingsOutputs[i];

								output.gameObject.SetActive(true);
								output.SetText(this.ingameUIService.AddBulletPoint(this.localizationService.GetLocalization(entityInfo.nameLocaHash)), true);
							}
							else
							{
								GMTextComponent output = this.AddText(this.ingameUIService.AddBulletPoint(this.localizationService.GetLocalization(entityInfo.nameLocaHash)));

								this.producingBuildingsOutputs.Add(output);
							}
						}
					}
					this.EndContent();

					// Walks down from the last row to the first index past the current list,
					// hiding rows that a longer earlier list left visible.
					for (int i = this.producingBuildingsOutputs.Count - 1; i >= producingBuildings.Count; i--)
					{
						this.producingBuildingsOutputs[i].gameObject.SetActive(false);
					}
				}
				else
				{
					this.producingBuildingsContent.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Keeps the header so OnUpdateTooltip can change its title and icon later.
		/// </summary>
		private void SpawnHeader(Sprite icon, int nameLocaHash)
		{
			this.header = this.AddLocalizedHeader("header_tooltip", nameLocaHash);
			this.header.SetIcon(icon);
		}

		#region UI Update
		/// <summary>
		/// Reparses the data and updates the existing header, description and zone headline, then
		/// repeats the mode branching of CreateTooltipContent, so a switch between zone, query and
		/// plain modes swaps subscriptions and visibility on the live elements.
		/// </summary>
		public override void OnUpdateTooltip(object data)
		{
			this.ParseData(data);

			if (this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.QueryType)
			{
				this.header.SetLocalizedTitle(this.uiData.nameLocaHash);
				this.header.SetIcon(this.assetService.GetSprite(this.uiData.iconHash));

				this.description.SetTextByLocaHash(this.uiData.descriptionLocaHash);

				this.zoneInfoHeadline.Setup(-1447223123);
			}
			else
			{
				this.header.SetLocalizedTitle(this.ingameResource.ui.nameLocaHash);
				this.header.SetIcon(this.assetService.GetSprite(this.currentData.resourceID));

				this.description.SetTextByLocaHash(this.ingameResource.ui.descriptionLocaHash);
				this.zoneInfoHeadline.Setup(2114910553);

				// In zone mode this rewrites the amount and turnover lines for currentZoneID
				// before the branch below sets them again.
				this.UpdateUI();
			}

			if (this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.ZoneInventory)
			{
				this.zoneInfoContent.gameObject.SetActive(true);
				this.amountOutput.SetText(this.CreateInStockAmountText());

				if (this.isSettler || this.isCorpse)
				{
					this.rpmOutput.gameObject.SetActive(false);
					this.ToggleChildGrowthContent(!this.isCorpse);
				}
				else
				{
					this.rpmOutput.gameObject.SetActive(true);
					this.rpmOutput.SetText(this.CreateTurnoverText());
					this.ToggleChildGrowthContent(false);
				}

				this.AddZoneSubscription();
				this.RemoveQuerySubscription();
			}
			else if (this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.QueryType)
			{
				this.zoneInfoContent.gameObject.SetActive(true);
				this.amountOutput.SetText(this.CreateInWorkAreaText());

				this.rpmOutput.gameObject.SetActive(false);
				this.ToggleChildGrowthContent(false);

				this.AddQuerySubscription();
				this.RemoveZoneSubscription();
			}
			else
			{
				this.zoneInfoContent.gameObject.SetActive(false);
				this.ToggleChildGrowthContent(false);

				this.RemoveZoneSubscription();
				this.RemoveQuerySubscription();
			}

			this.UpdateProducingBuildings();
		}

		/// <summary>
		/// Registers StartUpdateUI on the current work-area query at most once per flag cycle.
		/// </summary>
		private void AddQuerySubscription()
		{
			if (!this.hasQuerySubscription)
			{
				this.buildingAreaQueryService.GetCurrentQueryData().workAreaQuery.AddListener(this.StartUpdateUI, true);
				this.hasQuerySubscription = true;
			}
		}

		/// <summary>
		/// Removes the listener only if one was added and a work-area query still exists; otherwise
		/// the flag stays set.
		/// </summary>
		private void RemoveQuerySubscription()
		{
			if (this.hasQuerySubscription && this.buildingAreaQueryService.GetCurrentQueryData().workAreaQuery != null)
			{
				this.buildingAreaQueryService.GetCurrentQueryData().workAreaQuery.RemoveListener(this.StartUpdateUI);
				this.hasQuerySubscription = false;
			}
		}

		/// <summary>
		/// Subscribes once to the HUD's current-zone observable, and OnZoneIDUpdate then receives
		/// every zone change.
		/// </summary>
		private void AddZoneSubscription()
		{
			if (this.zoneSubscription == null)
			{
				this.zoneSubscription = this.ingameUIService.GetCurrentZoneForHUD().SubscribeTo(this, this.OnZoneIDUpdate, true);
			}
		}

		private void RemoveZoneSubscription()
		{
			if (this.zoneSubscription != null)
			{
				this.zoneSubscription.Unsubscribe();
				this.zoneSubscription = null;
			}
		}

		/// <summary>
		/// Cancels any pending UI update and drops all per-zone subscriptions before subscribing to
		/// the new zone's inventory, category limits and RPM, so changes in the previously shown
		/// zone no longer refresh this tooltip. These subscriptions pass false, and the closing
		/// UpdateUI call fills the text for the new zone directly.
		/// </summary>
		private void OnZoneIDUpdate(int newZoneID)
		{
			this.currentZoneID = newZoneID;
			this.CancelUIUpdate();
			this.RemoveAllZoneSubscriptions();
			this.zoneInventorySubscription = this.zoneInventoryService._GetZoneInventory(newZoneID).SubscribeTo(this, (System.Collections.Generic.Dictionary<int, int> _inventory) =>
			{
				this.StartUpdateUI();
			}, false);

			this.categoryLimitsSubscription = this.zoneInventoryService._GetZoneCategoryLimits(newZoneID).SubscribeTo(this, (System.Collections.Generic.Dictionary<int, int> _limits) =>
			{
				this.StartUpdateUI();
			}, false);

			this.rpmSubscription = this.zoneInventoryService._GetZoneRPM(newZoneID).SubscribeTo(this, (System.Collections.Generic.Dictionary<int, float> _rpm) =>
			{
				this.StartUpdateUI();
			}, false);

			// RemoveAllZoneSubscriptions also released the child-growth timer, so settlers
			// resubscribe to the new zone's timer here.
			if (this.isSettler)
			{
				int childGrowthTimerEntity = this.settlerService.GetSettlerZoneData(this.currentZoneID).childToAdultTimerEntity;
				this.childGrowthSubscription = this.dataService.SubscribeToComponent<TimerComponent>(this, childGrowthTimerEntity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, this.OnChildGrowthTimerUpdate, this.OnChildGrowthTimerUpdate);
			}

			this.UpdateUI();
		}

		/// <summary>
		/// The null checks cover calls made before the content exists. Zone mode rewrites stock and
		/// turnover, query mode only the work-area amount, and other modes do nothing beyond the
		/// base update.
		/// </summary>
		protected override void UpdateUI()
		{
			base.UpdateUI();

			if (this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.ZoneInventory)
			{
				if (this.amountOutput != null)
				{
					this.amountOutput.SetText(this.CreateInStockAmountText());
				}

				if (this.rpmOutput != null)
				{
					this.rpmOutput.SetText(this.CreateTurnoverText());
				}
			}
			else if (this.currentData.resourceDataType == UIResourceOutput.ResourceDataType.QueryType)
			{
				if (this.amountOutput != null)
				{
					this.amountOutput.SetText(this.CreateInWorkAreaText());
				}
			}
		}

		/// <summary>
		/// For settlers it builds four lines from the adult and child counts and the settler
		/// category limit, the first showing their sum over the limit; for example, 5 adults, 3
		/// children and a limit of 10 give 8/10, then 5, 3 and 10. Corpses show only their count,
		/// and other resources show their count over their category's limit.
		/// </summary>
		private string CreateInStockAmountText()
		{
			ObservableDictionary<int, int> zoneInventory = this.zoneInventoryService._GetZoneInventory(this.currentZoneID);
			ObservableDictionary<int, int> zoneCategoryLimits = this.zoneInventoryService._GetZoneCategoryLimits(this.currentZoneID);

			if (this.isSettler)
			{
				int numAdults = zoneInventory[Data.ModIndexAccess.res_adult];
				int numChildren = zoneInventory[Data.ModIndexAccess.res_child];
				int categoryMaxSpace = zoneCategoryLimits[this.ingameResource.categoryID];

				System.Text.StringBuilder returnText = new System.Text.StringBuilder();
				returnText.Append(this.localizationService.GetLocalization(77922609) + ": " + (numChildren + numAdults).ToString() + "/" + categoryMaxSpace.ToString() + "\n");

				returnText.Append(this.localizationService.GetLocalization(158192613) + ": " + numAdults.ToString() + "\n");
				returnText.Append(this.localizationService.GetLocalization(-812332301) + ": " + numChildren.ToString() + "\n");
				returnText.Append(this.localizationService.GetLocalization(-531223930) + ": " + categoryMaxSpace.ToString());

				return returnText.ToString();
			}
			else if (this.isCorpse)
			{
				return this.GetInStockLoca() + ": " + this.ingameUIService.FormatNumberToString(zoneInventory[this.ingameResource.resourceID], false, false);
			}
			else
			{
				return this.GetInStockLoca() + ": " + this.ingameUIService.FormatNumberToString(zoneInventory[this.ingameResource.resourceID], false, false) + "/" + this.ingameUIService.FormatNumberToString(zoneCategoryLimits[this.ingameResource.categoryID], false, false);
			}
		}

		/// <summary>
		/// Sums over every result of the current work-area query the iterations left on that entity
		/// times the amount of the query's first consumed output; for example, results with 2, 0
		/// and 4 iterations left and an amount of 5 give 30. Without a query or vegetation world
		/// the text ends in 0.
		/// </summary>
		private string CreateInWorkAreaText()
		{
			IUIBuildingAreaQueryService.BuildingAreaQueryServiceData queryData = this.buildingAreaQueryService.GetCurrentQueryData();
			this.parentEntities.Clear();
			string returnValue = this.localizationService.GetLocalization(-1256256370) + ": ";

			if (queryData.workAreaQuery != null && this.vegetationWorld != null)
			{
				int queryOutputAmount = 0;
				string queryOutputIconString = "";

				EZEcsWorld queryWorld = (EZEcsWorld)EcsWorld.GetPackedWorld(queryData.workAreaQuery.Entity, true);
				// Without a ConsumeEntityComponent the amount stays 0 and the icon string empty,
				// so the total is 0.
				if (queryWorld.HasConsumeEntityComponent(queryData.workAreaQuery.Entity, out ConsumeEntityComponent consumeEntityComp))
				{
					Data.ResourceAmount output = consumeEntityComp.outputResources[0];
					queryOutputAmount = output.Amount;
					queryOutputIconString = this.assetService.GetTextSprite(output.ResourceID);
				}

				int resourcesTotal = 0;
				for (int i = 0, count = queryData.workAreaQuery.QueryResults.Count; i < count; i++)
				{
					var queryResult = queryData.workAreaQuery.QueryResults[i];
					int iterationsLeft = UIDef_PointerContext_QueryCount.GetIterationsLeft(queryResult.entity, this.vegetationWorld, ref this.parentEntities);
					resourcesTotal += iterationsLeft * queryOutputAmount;
				}

				return returnValue + this.ingameUIService.FormatNumberToString(resourcesTotal, false, false) + " " + queryOutputIconString;
			}

			return returnValue + "0";
		}

		/// <summary>
		/// Reads this zone's RPM for the resource and formats it through the HUD service.
		/// </summary>
		private string CreateTurnoverText()
		{
			float RPM = this.zoneInventoryService.GetRPM(this.currentZoneID, this.ingameResource.resourceID);
			return this.localizationService.GetLocalization(-806590512) + ": " + this.ingameUIService.FormatRPMToString(RPM, true, false);
		}

		/// <summary>
		/// Settlers and corpses use a different in-stock label from other resources.
		/// </summary>
		private string GetInStockLoca()
		{
			if (this.isSettler || this.isCorpse)
			{
				return this.localizationService.GetLocalization(-1839438803);
			}
			else
			{
				return this.localizationService.GetLocalization(827748543);
			}
		}
		#endregion

		/// <summary>
		/// Releases the per-zone, HUD-zone and query subscriptions, then clears the element
		/// references and the row list before the base dispose.
		/// </summary>
		public override void OnDispose()
		{
			this.RemoveAllZoneSubscriptions();
			this.RemoveZoneSubscription();
			this.RemoveQuerySubscription();

			this.header = null;
			this.description = null;

			this.amountOutput = null;
			this.rpmOutput = null;

			this.producingBuildingsContent = null;
			this.producingBuildingsOutputs.Clear();
			this.producingBuildingsOutputs = null;

			base.OnDispose();
		}

		/// <summary>
		/// Each UnsubscribeAndSetNull nulls its field by ref, so the null checks elsewhere see
		/// these subscriptions as gone.
		/// </summary>
		private void RemoveAllZoneSubscriptions()
		{
			this.dataService.UnsubscribeAndSetNull(ref this.zoneInventorySubscription);
			this.dataService.UnsubscribeAndSetNull(ref this.categoryLimitsSubscription);
			this.dataService.UnsubscribeAndSetNull(ref this.rpmSubscription);
			this.dataService.UnsubscribeAndSetNull(ref this.childGrowthSubscription);
		}
	}
}

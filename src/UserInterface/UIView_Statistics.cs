/*
 * Drives the in-game statistics screen for one player zone at a time. Opening the view gathers the
 * player's zones and picks the zone the HUD shows if the player occupies it, or else the first
 * zone. ChangeZone then builds the searchable resource list, selects a resource and refreshes the
 * graphs and the tab content. Four pooled scroll views draw zones, resources, trade-route history
 * and producing or consuming buildings through per-item callbacks that read lists held in this
 * class, so each list must be filled before its item count is updated. Four StatisticsGraph lines
 * plot the zone's daily history against a rounded y scale, and Tick brings the hovered graph to
 * the front.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.Settings;
using GentlyUI.UIElements;
using static Modsettings.UISettings;
using Service.Asset;
using Service.EntityManager;
using Service.IngameUI;
using Service.Input;
using Service.Localization;
using Service.Statistics;
using Service.Zone;
using Service.ZoneConsumption;
using Data;
using Systems;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UserInterface
{
  public partial class UIView_Statistics : UIView, IUITickable
  {
    [InjectService] private IStatisticsService statisticsService;
    [InjectService] private IIngameUIService ingameUIService;
    [InjectService] private IAssetService assetService;
    [InjectService] private IZoneService zoneService;
    [InjectService] private ILocalizationService localizationService;
    [InjectService] private IInputService inputService;
    [InjectService] private IEntityManagerService entityManagerService;
    [InjectService] private IZoneConsumptionService zoneConsumptionService;

    [Header("Zone Info")]
    [SerializeField] private UITextComponent zoneNameOutput;
    [SerializeField] private GMImageComponent zoneIcon;
    [SerializeField] private GMImageComponent zoneBackground;

    [Header("Current selected resource info")] 
    [SerializeField] private UITextComponent resourceNameOutput;
    [SerializeField] private GMImageComponent resourceIconOutput;
    
    [Header("Scroll Views")]
    [SerializeField] private GMPooledScrollView zoneSelectionScrollView;
    [SerializeField] private GMPooledScrollView resourceSelectionScrollView;
    [SerializeField] private GMPooledScrollView tradeRouteHistoryScrollView;
    [SerializeField] private GMPooledScrollView producersOrConsumersScrollView;

    [Space]
    [SerializeField] private GMInputField searchField;
    [SerializeField] private UIButton clearSearchField;

    [Space]
    [SerializeField] private GameObject mainContent;
    [SerializeField] private GameObject noStatsWarning;
    
    [Header("Tabs")] 
    [SerializeField] private GMToggleGroup tabbar;
    [SerializeField] private GMToggle tradeHistoryTab;
    [SerializeField] private GMToggle producersTab;
    [SerializeField] private GMToggle consumersTab;
    
    [Header("Tab Contents")]
    [SerializeField] private GameObject tradeRouteHistoryContent;
    [SerializeField] private GameObject producersOrConsumersContent;
    
    [Header("Graph View")] 
    [SerializeField] private UITextComponent[] yLabels;
    [SerializeField] private StatisticsGraph graphProduced;
    [SerializeField] private StatisticsGraph graphRemoved;
    [SerializeField] private StatisticsGraph graphConsumed;
    [SerializeField] private StatisticsGraph graphStored;
    
    [Header("Resource Stats Header")]
    [SerializeField] private UIValueOutput producedIcon;
    [SerializeField] private UIValueOutput consumedIcon;
    [SerializeField] private UIValueOutput rpmIcon;
    [SerializeField] private UIValueOutput storedIcon;
    
    /// <summary>
    /// The same four graphs in a fixed order, built in OnInitializeView and walked by Tick for
    /// hover handling.
    /// </summary>
    private StatisticsGraph[] graphs;
    
    /// <summary>
    /// The zone whose data every list, graph and item callback reads; it is set only by ChangeZone.
    /// </summary>
    private int currentZone;
    private IReadOnlyList<int> zones;

    /// <summary>
    /// Resource IDs shown in the resource scroll view, in display order; UpdateResourcesByFilter
    /// rebuilds it from allFilterableResources.
    /// </summary>
    private List<int> filteredResources;
    /// <summary>
    /// Maps each listable resource of the current zone to three search strings: the localized
    /// singular name, plural name and category name, in that order, which the filter reads at
    /// indices 0 to 2.
    /// </summary>
    private Dictionary<int, string[]> allFilterableResources;

    /// <summary>
    /// Trade-route entries for the selected resource in the current zone; when it is null the
    /// history list shows no rows.
    /// </summary>
    private IReadOnlyList<IStatisticsService.TradeRouteResourceStatisticsData> tradeRouteHistory;
    /// <summary>
    /// Entity IDs shown in the producers/consumers tab, plus the adult resource ID at the front in
    /// consumer mode.
    /// </summary>
    private List<int> producersOrConsumers;
    
    /// <summary>
    /// Random ID of the selected resource; OnSelectedResourceChanged treats 0 as no selection.
    /// </summary>
    private int currentSelectedResourceID;

    public override string ViewType => "Statistics";

    protected override void OnInitializeView()
    {
      base.OnInitializeView();

      graphs = new StatisticsGraph[]
      {
        graphProduced,
        graphRemoved,
        graphConsumed,
        graphStored,
      };
      
      // Each pooled view starts with zero items, and real counts are set once a zone and resource
      // are known. The producer callback is only the starting one, because
      // UpdateProducersOrConsumers swaps it to match the active tab.
      resourceSelectionScrollView.CreatePooledUICache();
      resourceSelectionScrollView.Initialize<UIStatisticsItem>(resourceSelectionScrollView.ItemPrefab, 0, OnUpdateResourceItem);

      zoneSelectionScrollView.CreatePooledUICache();
      zoneSelectionScrollView.Initialize<UIZoneTab>(zoneSelectionScrollView.ItemPrefab, 0, OnUpdateZoneItem);
      
      tradeRouteHistoryScrollView.CreatePooledUICache();
      tradeRouteHistoryScrollView.Initialize<UITradeRouteStatisticsEntry>(tradeRouteHistoryScrollView.ItemPrefab, 0, OnUpdateTradeRouteHistoryItem);
      
      producersOrConsumersScrollView.CreatePooledUICache();
      producersOrConsumersScrollView.Initialize<UIStatisticsBuildingOutput>(producersOrConsumersScrollView.ItemPrefab, 0, OnOutputProducer);
      
      clearSearchField.SetClickCallback(ClearSearchField);

      searchField.SetPlaceholderText(localizationService.GetLocalization(-2119077887));
      
      graphProduced.Initialize();
      graphRemoved.Initialize();
      graphConsumed.Initialize();
      graphStored.Initialize();
      
      SetupHeaderIcon(producedIcon, -799893993);
      SetupHeaderIcon(consumedIcon, 432827521);
      SetupHeaderIcon(rpmIcon, -806590512);
      SetupHeaderIcon(storedIcon, -1884050026);

      // The trade history tab is switched on before the listener is attached, so this starting
      // state does not run OnActiveTabChanged.
      tradeHistoryTab.IsOn = true;
      tabbar.OnActiveToggleChanged.AddListener(OnActiveTabChanged);
    }

    private void OnActiveTabChanged(GMToggle activeTab)
    {
      // Returns without change when the toggle group reports no active tab.
      if (activeTab == null)
      {
        return;
      }
      
      // Any tab other than trade history shows the producers/consumers panel, and UpdateContent
      // then picks consumers or producers from consumersTab.
      if (tradeHistoryTab.IsOn)
      {
        tradeRouteHistoryContent.SetActive(true);
        producersOrConsumersContent.SetActive(false);
        
        UpdateTradeRouteHistory();
      }
      else
      {
        tradeRouteHistoryContent.SetActive(false);
        producersOrConsumersContent.SetActive(true);
        
        UpdateContent();
      }
    }

    private void SetupHeaderIcon(UIValueOutput output, int locaKey)
    {
      // Attaches a short tooltip anchored on the icon's own rect, with its text taken from the
      // given localization key.
      output.SetTooltipData(new TooltipData(output.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
      {
        locaHash = locaKey,
      }));
    }

    protected override void OnOpenViewStarted(object data = null)
    {
      base.OnOpenViewStarted(data);

      // Working collections are created fresh on each open and released in OnCloseViewFinished, so
      // the item callbacks can only read them while the view is open.
      filteredResources = new List<int>();
      producersOrConsumers = new List<int>();
      allFilterableResources = new Dictionary<int, string[]>();
      
      zones = zoneService.GetAllPlayerZones().Value;

      // With no player zones, the zone list and main content stay hidden and ChangeZone is never
      // called, so no zone, resource list or graph is set up on this open.
      if (zones.Count == 0)
      {
        // show no statistics warning
        noStatsWarning.gameObject.SetActive(true);
        zoneSelectionScrollView.ToggleUI(false);
        
        mainContent.SetActive(false);
        return;
      }
      
      noStatsWarning.gameObject.SetActive(false);
      zoneSelectionScrollView.ToggleUI(true);
      
      mainContent.SetActive(true);
      zoneSelectionScrollView.UpdateItemCount(zones.Count);
      
      // The search text is cleared without raising change events, and the clear button is hidden
      // to match the empty field.
      searchField.SetTextWithoutNotify("");
      clearSearchField.ToggleUI(false);
      
      int curZone = ingameUIService.GetCurrentZoneForHUD().Value;

      // Prefers the zone the HUD is showing, but only if the player occupies it; otherwise it
      // falls back to the first zone in the list.
      if (zoneService.GetZoneMetaData(curZone).IsZoneOccupiedByPlayer())
      {
        ChangeZone(curZone);
      }
      else
      {
        ChangeZone(zones[0]);
      }
    }

    protected override void OnCloseViewFinished()
    {
      base.OnCloseViewFinished();
      
      // Returns the pooled items and drops the per-open data; these fields stay null until the
      // next OnOpenViewStarted.
      resourceSelectionScrollView.ResetPooledUI();
      tradeRouteHistoryScrollView.ResetPooledUI();
      zoneSelectionScrollView.ResetPooledUI();
      producersOrConsumersScrollView.ResetPooledUI();
      
      zones = null;
      filteredResources = null;
      producersOrConsumers = null;
      allFilterableResources = null;
      tradeRouteHistory = null;
    }

    private void OnUpdateResourceItem(UIBehaviour item, int dataIndex)
    {
      var statItem = (UIStatisticsItem)item;

      // dataIndex indexes filteredResources, so the list must already hold the current filter
      // result when the scroll view asks for items.
      int resourceID = filteredResources[dataIndex];

      statItem.Setup(currentZone, resourceID);
      statItem.SetInitialValue(currentSelectedResourceID == resourceID);
      // Pooled items are reused for other indices, so the callback is bound again on every update
      // and captures this call's resourceID and item.
      statItem.SetToggleCallback(_isOn => 
      {
        if (_isOn)
        {
          SelectResource(resourceID);
        }
        else
        {
          // Unchecking goes through DeselectResource, which checks the item again if it is the
          // selected one, so clicking the selected resource a second time keeps it selected.
          DeselectResource(resourceID, statItem);
        }
      });
    }

    private void OnUpdateZoneItem(UIBehaviour item, int dataIndex)
    {
      var zoneTab = (UIZoneTab)item;

      // Works like the resource items: when the current zone's tab is unchecked, DeselectZone
      // checks it again, so one zone stays selected.
      int zoneID = zones[dataIndex];
      zoneTab.Setup(zoneID);
      zoneTab.SetInitialValue(currentZone == zoneID);
      zoneTab.SetToggleCallback(_isOn =>
      {
        if (_isOn)
        {
          ChangeZone(zoneID);
        }
        else
        {
          if (currentZone == zoneID)
          {
            DeselectZone(zoneID, zoneTab);
          }
        }
      });
    }

    private void OnUpdateTradeRouteHistoryItem(UIBehaviour item, int dataIndex)
    {
      var statItem = (UITradeRouteStatisticsEntry)item;

      // Reverses the order so the last entry of tradeRouteHistory is shown first. With 5 entries,
      // row 0 shows index 4 and row 4 shows index 0.
      dataIndex = tradeRouteHistory.Count - 1 - dataIndex;
      
      var stats = tradeRouteHistory[dataIndex];

      statItem.Setup(currentSelectedResourceID, stats);
    }
    
    private void ChangeZone(int zoneID)
    {
      currentZone = zoneID;
      // The zone's entity world is cached here for the producers/consumers query and the building
      // row callbacks.
      currentZoneWorld = entityManagerService.GetZoneWorld(currentZone);
      
      UpdateLocationUI();
      
      var dayStats = statisticsService.GetCurrentDailyStatisticsForZone(zoneID);
      
      // update resource item selection
      allFilterableResources.Clear();
      
      // Settlers and corpses are left out of the selectable resources. The keys come from a single
      // dictionary, so Add never meets a duplicate.
      foreach (int randomID in dayStats.resourceStats.Keys)
      {
        if (!randomID.IsSettler() && !randomID.IsCorpse())
        {
          var resource = assetService.GetResourceByRandomID(randomID);
          int categoryID = resource.categoryID;
            
          var uiSettings = assetService.GetSettings().uiSettings.GetResourceCategoryUIDataPack(categoryID);

          allFilterableResources.Add(
            randomID,
            new[]
            {
              localizationService.GetLocalization(resource.ui.nameLocaHash),
              localizationService.GetLocalization(resource.ui.namePluralLocaHash),
              localizationService.GetLocalization(uiSettings.nameLocaHash)
            }
          );
        }
      }
      
      // Rebuilds filteredResources with the current search text before the selection check below
      // reads it.
      UpdateResourcesByFilter();

      int resAmount = filteredResources.Count;
      
      // reset selected resource if current not available
      if (!allFilterableResources.ContainsKey(currentSelectedResourceID) && resAmount > 0)
      {
        // The check runs against every listable resource, not only the filtered ones. A selection
        // hidden by the search is therefore kept, and only a resource absent from this zone is
        // replaced by the first filtered entry.
        SelectResource(filteredResources[0]);
      }

      // jump to selected resource
      if (resAmount > 0)
      {
        // Scrolls the resource list to the selected resource's position in filteredResources.
        resourceSelectionScrollView.SnapToElement(filteredResources.IndexOf(currentSelectedResourceID), true);
      }

      // Runs after the resource selection, so the zone tabs, graphs and content are refreshed for
      // the new zone and resource together.
      OnSelectedZoneChanged();
    }

    private void DeselectZone(int zoneID, UIZoneTab zoneTab)
    {
      if (currentZone == zoneID)
      {
        zoneTab.SetInitialValue(true);
      }
    }

    private void OnSelectedZoneChanged()
    {
      // Redraws the visible zone tabs so their checked state follows currentZone.
      zoneSelectionScrollView.UpdateAllDisplayedItems();
      UpdateGraphView();
      UpdateContent();
    }

    private void UpdateResourcesByFilter()
    {
      filteredResources.Clear();

      foreach (var allFilterableResource in allFilterableResources)
      {
        // An empty or whitespace-only search keeps every resource. Otherwise the text must occur
        // in one of the three strings, matched with string.Contains, which is case-sensitive, and
        // the break adds a resource only once even if several strings match.
        if (string.IsNullOrWhiteSpace(searchField.Text))
        {
          AddToFilteredResources(allFilterableResource.Key);
        }
        else
        {
          for (int i = 0; i < 3; i++)
          {
            if (allFilterableResource.Value[i].Contains(searchField.Text))
            {
              AddToFilteredResources(allFilterableResource.Key);
              break;
            }
          }
        }
      }
      
      // The item count is set after the list is rebuilt, so the callbacks read the new contents.
      resourceSelectionScrollView.UpdateItemCount(filteredResources.Count);
    }

    private void AddToFilteredResources(int resourceID)
    {
      var res = assetService.GetResourceByRandomID(resourceID);
      int sorting = res.ui.sorting;

      // Uses the resource's sorting value as an insert index when the list is long enough, and
      // appends otherwise. For example, with 3 entries a sorting of 1 inserts at index 1 and
      // shifts the rest, while a sorting of 7 appends. The final order therefore also depends on
      // the order in which resources are added.
      if (sorting < filteredResources.Count)
      {
        filteredResources.Insert(sorting, resourceID);
      }
      else
      {
        filteredResources.Add(resourceID);
      }
    }
    
    private void SelectResource(int resourceID)
    {
      currentSelectedResourceID = resourceID;
      OnSelectedResourceChanged();
    }

    private void DeselectResource(int resourceID, UIStatisticsItem item)
    {
      if (currentSelectedResourceID == resourceID)
      {
        item.SetInitialValue(true);
      }
    }

    private void OnSelectedResourceChanged()
    {
      // Redraws the visible resource items so only the new selection shows as checked, then
      // refreshes the tab content and graphs for it.
      resourceSelectionScrollView.UpdateAllDisplayedItems();
      UpdateContent();
      UpdateGraphView();
      
      // An ID of 0 means no resource is selected, which hides the name and icon.
      if (currentSelectedResourceID != 0)
      {
        resourceNameOutput.gameObject.SetActive(true);
        resourceIconOutput.gameObject.SetActive(true);
        
        var res = assetService.GetResourceByRandomID(currentSelectedResourceID);
        resourceNameOutput.SetTextByLocaHash(res.ui.nameLocaHash);
        // The sprite is looked up by the resource's resourceID, while the statistics use its
        // random ID.
        resourceIconOutput.sprite = assetService.GetSprite(res.resourceID);
      }
      else
      {
        resourceNameOutput.gameObject.SetActive(false);
        resourceIconOutput.gameObject.SetActive(false);
      }
    }

    private void UpdateContent()
    {
      // Only the visible tab is refreshed; the other tab is rebuilt when OnActiveTabChanged
      // switches to it.
      if (tradeHistoryTab.IsOn)
      {
        UpdateTradeRouteHistory();
      }
      else
      {
        UpdateProducersOrConsumers(consumersTab.IsOn);
      }
    }
    
    private void UpdateTradeRouteHistory()
    {
      tradeRouteHistory = statisticsService.GetResourceTradeRouteHistoryForZone(currentZone, currentSelectedResourceID);
      
      if (tradeRouteHistory != null)
      {
        tradeRouteHistoryScrollView.UpdateItemCount(tradeRouteHistory.Count);
      }
      else
      {
        tradeRouteHistoryScrollView.UpdateItemCount(0);
      }
    }

    private void UpdateProducersOrConsumers(bool consumers)
    {
      producersOrConsumers.Clear();

      // In consumer mode, adults are listed first whenever the zone's RPM data has an entry for
      // the selected resource; the amount itself is not used.
      if (consumers && zoneConsumptionService.GetRPM(currentZone).TryGetValue(currentSelectedResourceID, out float amount))
      {
        // Adults are a special case because they consume resources but do not have a recipe component
        producersOrConsumers.Add(ModIndexAccess.res_adult);
      }
      
      // Queries entities in the current zone world that have production, debuff and transform
      // components and the given tag bits, skipping any entity marked for destruction.
      var filter = currentZoneWorld.Filter<ProductionComponent>()
        .Inc<DeBuffComponent>()
        .Inc<TransformComponent>()
        .TagsSet(536870945ul)
        .TagsNotSet(EntityTagBits.MARKED_FOR_DESTRUCTION)
        .End<FilterTransformComponent>(512);

      foreach ((int entity, FilterTransformComponent filterEntry) in filter)
      {
        if (consumers)
        {
          // Only buildings with a convert-resources component count as consumers, matched on the
          // inputs of their current recipe. Producers are matched on their production outputs.
          if (currentZoneWorld.HasConvertResourcesComponent(entity, out var convertResourcesComponent))
          {
            TryAddToProducersOrConsumers(entity, convertResourcesComponent.currentRecipe.inputResources);
          }
        }
        else
        {
          var productionComponent = currentZoneWorld.GetProductionComponent(entity);
          
          TryAddToProducersOrConsumers(entity, productionComponent.outputResources);
        }
      }

      if (consumers)
      {
        // Re-initializing with the new count and callback makes each row draw in consumer or
        // producer mode, matching the list just built.
        producersOrConsumersScrollView.Initialize<UIStatisticsBuildingOutput>(producersOrConsumers.Count, OnOutputConsumer);
      }
      else
      {
        producersOrConsumersScrollView.Initialize<UIStatisticsBuildingOutput>(producersOrConsumers.Count, OnOutputProducer);
      }
    }

    private void TryAddToProducersOrConsumers(int entity, ResourceAmount[] amounts)
    {
      // Adds the entity at most once, on the first entry for the selected resource with a positive
      // amount; entries with zero or negative amounts are ignored.
      for (int i = 0, l = amounts.Length; i < l; i++)
      {
        ResourceAmount res = amounts[i];

        if (res.Amount > 0 && res.ResourceID == currentSelectedResourceID)
        {
          producersOrConsumers.Add(entity);
          return;
        }
      }
    }
    
    private void OnOutputProducer(UIBehaviour item, int dataIndex)
    {
      var output = (UIStatisticsBuildingOutput)item;
      // Passes false as the last argument, where OnOutputConsumer passes true, so the same row
      // type serves both tabs.
      output.Setup(producersOrConsumers[dataIndex], currentZoneWorld, currentSelectedResourceID, false);
    }
    
    private void OnOutputConsumer(UIBehaviour item, int dataIndex)
    {
      var output = (UIStatisticsBuildingOutput)item;
      output.Setup(producersOrConsumers[dataIndex], currentZoneWorld, currentSelectedResourceID, true);
    }

    private void UpdateGraphView()
    {
      var history = statisticsService.GetDailyStatisticsHistoryForZone(currentZone);

      const int maxDays = 10;
      const int minValueScale = 10;
      const int numYLabels = 4;
      
      // numDays sizes the point arrays at no more than maxDays + 1 entries. With fewer than two
      // days every graph is deactivated and gets no new points, since a line needs two points.
      int numDays = Mathf.Min(history.Count, maxDays + 1);
      // The y scale starts at minValueScale, so with small or missing values the axis still spans
      // at least 10.
      int maxValue = minValueScale;

      if (numDays > 1)
      {
        graphProduced.ActivateGraph();
        graphRemoved.ActivateGraph();
        graphConsumed.ActivateGraph();
        graphStored.ActivateGraph();
      }
      else
      {
        graphProduced.DeactivateGraph();
        graphRemoved.DeactivateGraph();
        graphConsumed.DeactivateGraph();
        graphStored.DeactivateGraph();
      }

      if (numDays > 1)
      {
        graphProduced.Points = new Vector2[numDays];
        graphRemoved.Points = new Vector2[numDays];
        graphConsumed.Points = new Vector2[numDays];
        graphStored.Points = new Vector2[numDays];
        
        for (int i = 0, l = history.Count; i < l; ++i)
        {
          // Places the last day at x = 1 and each earlier day a tenth further left. For example,
          // with 4 days, i = 0 gives 1 - 3/10 = 0.7 and i = 3 gives 1.
          float xValue = 1f - ((l - i - 1f) / maxDays);

          // Days with no entry for the selected resource plot as 0 and do not raise maxValue.
          if (history[i].resourceStats.TryGetValue(currentSelectedResourceID, out IStatisticsService.ResourceStatisticsData resData))
          {
            graphProduced.Points[i] = new Vector2(xValue, resData.produced);
            graphRemoved.Points[i] = new Vector2(xValue, resData.removed);
            graphConsumed.Points[i] = new Vector2(xValue, resData.consumed);
            graphStored.Points[i] = new Vector2(xValue, resData.stored);
            
            maxValue = Mathf.Max(maxValue, resData.produced, resData.removed, resData.consumed, resData.stored);
          }
          else
          {
            graphProduced.Points[i] = new Vector2(xValue, 0);
            graphRemoved.Points[i] = new Vector2(xValue, 0);
            graphConsumed.Points[i] = new Vector2(xValue, 0);
            graphStored.Points[i] = new Vector2(xValue, 0);
          }
        }
      }
      
      // The rounded scale returned here is the divisor used for normalization below, so the labels
      // and lines share the same top value.
      int yScaleValue = UpdateYLabels(maxValue,numYLabels);

      // Do normalization after setting yLabels
      if (numDays > 1)
      {
        UpdateGraph(graphProduced, yScaleValue);
        UpdateGraph(graphRemoved, yScaleValue);
        UpdateGraph(graphConsumed, yScaleValue);
        UpdateGraph(graphStored, yScaleValue);
      }
    }

    private void UpdateGraph(StatisticsGraph graph, int maxYValue)
    {
      {
        float stepSize;
        
        // normalize values
        for (int i = 0, l = graph.Points.Length; i < l; ++i)
        {
          // Replaces each raw y with its fraction of the scale, so 150 on a scale of 300 becomes
          // 0.5. The values are overwritten in place, so the points must be refilled before they
          // are normalized again.
          var point = graph.Points[i];
          stepSize = (float)point.y / maxYValue;
          graph.Points[i] = new Vector2(point.x, stepSize);
        }
      }
      
      graph.UpdateDots(maxYValue);
    }

    private int UpdateYLabels(int maxValue, int numLabels = 4)
    {
      // The labels split the rounded scale into equal steps, with label i showing step * (i + 1).
      // For example, a maxValue of 237 rounds to 300, giving a step of 75 and labels 75, 150, 225
      // and 300. The loop covers every yLabels entry, while numLabels only sets the step.
      int scale = RoundUpToNextTenth(maxValue);
      float stepSize = (float)scale / numLabels;

      for (int i = 0, l = yLabels.Length; i < l; ++i)
      {
        yLabels[i].SetText(ingameUIService.FormatNumberToString(stepSize * (i + 1), false, false));
      }

      return scale;
    }

    private int RoundUpToNextTenth(int number)
    {
      // use step sizes of 10 for numbers smaller than hundred
      if (number < 100)
      {
        // Integer division rounds up to the next multiple, so 37 gives 40 and 40 stays 40. From
        // 100 upward the step is 100, so 101 gives 200.
        return ((number + 9) / 10) * 10;
      }

      // use step sizes of 100 for numbers bigger than hundred
      return ((number + 99) / 100) * 100;
    }

    private void UpdateLocationUI()
    {
      var metaData = zoneService.GetZoneMetaData(currentZone);
      
      // The icon, tint colours and name all come from the current zone's metadata.
      zoneIcon.sprite = assetService.GetZoneIcon(metaData.IconID);
      zoneIcon.color = metaData.Color;
      zoneBackground.color = metaData.SecondaryColor;
      zoneNameOutput.SetText(metaData.ZoneName);
    }

    private void ClearSearchField()
    {
      searchField.ClearInputField();
    }
    
    public void OnSearchFieldSubmit(string searchTxt)
    {
      UpdateResourcesByFilter();
      // The clear button is shown only while the submitted text is non-empty.
      clearSearchField.ToggleUI(!string.IsNullOrEmpty(searchTxt));
    }

    public void Tick(float unscaledDeltaTime)
    {
      // Only the first graph whose toggle contains the pointer is moved, and SetAsLastSibling
      // makes its line draw above the others.
      var inputState = inputService.GetCurrentInputState();

      for (int i = 0, l = graphs.Length; i < l; ++i)
      {
        var graph = graphs[i];
        
        // On hover, put toggle to frontmost
        if (RectTransformUtility.RectangleContainsScreenPoint(graph.ToggleRectTransform, inputState.pointerPosition, UIManager.UICamera))
        {
          graph.GraphRectTransform.SetAsLastSibling();
          break;
        }
      }
    }
  }

  [Serializable]
  public partial class StatisticsGraph
  {
    [SerializeField] private UILineRenderer graph;
    [SerializeField] private UIToggle toggle;

    /// <summary>
    /// Pairs a line renderer with a toggle that shows or hides it. Points reads and writes the
    /// renderer's own array, so writes to Points[i] go straight into the drawn line's data.
    /// </summary>
    public Vector2[] Points
    {
      get => graph.Points;
      set
      {
        graph.Points = value;
      }
    }
    
    public RectTransform ToggleRectTransform => toggle.transform as RectTransform;
    public RectTransform GraphRectTransform => graph.transform as RectTransform;

    private string dotPath = Path.Join("UI", "Elements", "statisticsGraphDot");
    
    private List<UIStatisticsGraphDot> dots = new List<UIStatisticsGraphDot>();

    public void Initialize()
    {
      // Starts checked without firing the callback, so the line's visibility is first set by
      // ActivateGraph or DeactivateGraph.
      toggle.SetToggleCallback(ToggleGraph);
      toggle.SetIsOnWithoutNotify(true);
    }

    public void ToggleGraph(bool show)
    {
      // Hides or shows the line and each of its dots together.
      graph.enabled = show;

      for (int i = 0, l = dots.Count; i < l; ++i)
      {
        dots[i].ToggleImage(show);
      }
    }

    public void ActivateGraph()
    {
      // Restores whatever the user last chose on the toggle, while DeactivateGraph hides the graph
      // and locks its toggle.
      toggle.Interactable = true;
      ToggleGraph(toggle.IsOn);
    }

    public void DeactivateGraph()
    {
      toggle.Interactable = false;
      ToggleGraph(false);
    }
  }
}

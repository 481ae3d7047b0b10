/*
 * Builds the research screen and keeps it in step with the technology service while it is open. On
 * initialization it lays out one row of tech-level columns for each branch. Selections arrive
 * through BroadcastDataToView and all funnel into OnSelectionChanged, which rebuilds the detail
 * panel and its cost outputs. A chosen player zone supplies the resources those costs are checked
 * against and the zone a research request is made for. Subscriptions made on open recompute each
 * column's lock state and the selection whenever tech points, branch levels or the running
 * research change.
 */
namespace UserInterface
{
    using Components;
    using Data;
    using Data.Technology;
    using Framework.Services;
    using Service.Asset;
    using Service.Localization;
    using Service.IngameUI;
    using Service.Technology;
    using Service.UIData;
    using Service.Zone;
    using Service.ZoneInventory;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using static Service.Technology.ServiceData;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using GentlyUI.UIElements;
    using GentlyUI.ModularUI;

    public class UIView_Research : UIView
    {
        [InjectService] private IUIDataService uiDataService;
        [InjectService] private ITechnologyService technologyService;
        [InjectService] private IAssetService assetService;
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IZoneService zoneService;
        [InjectService] private IZoneInventoryService zoneInventoryService;
        [InjectService] private ILocalizationService localizationService;

        [SerializeField] private UIValueOutput techPointsOutput;
        [SerializeField] private RectTransform branch01content;
        [SerializeField] private RectTransform branch02content;
        [SerializeField] private RectTransform branch03content;

        [Space]
        [SerializeField] private GMAnimatedContainer researchPanel;
        [SerializeField] private GMAnimatedContainer researchInfo;
        [SerializeField] private UICurrentResearchOutput currentResearchOutput;

        [Header("Tech Info")]
        [SerializeField] private GMToggleGroup toggleGroup;
        [SerializeField] private UIButton researchButton;

        [SerializeField] [Space] private GMImageComponent iconOutput;
        [SerializeField] private UITextComponent titleOutput;
        [SerializeField] private UITextComponent descriptionOutput;
        [SerializeField] private GMImageComponent checkmark;
        [SerializeField] private GameObject researchContainer;
        [Header("Reearch Costs")]
        [SerializeField] private GameObject resourceCosts;
        [SerializeField] private RectTransform resourceCostsContainer;

        [Space]
        [SerializeField] private GameObject zoneSelectionContainer;
        [SerializeField] private UIButton selectNextZone;
        [SerializeField] private UIButton selectPreviousZone;
        [SerializeField] private UIButton zoneOutput;
        [SerializeField] private GameObject noZonesInfo;

        [SerializeField] private GameObject currentResearchInfo;
        [SerializeField] private GameObject currentResearchInfoBottom;


        /// <summary>
        /// Zone whose inventory is checked and used for research requests; -1 means no zone is
        /// selected, which shows the no-zones hint and blocks research of techs that cost
        /// resources.
        /// </summary>
        private int currentZoneID;
        public override string ViewType => "Research";

        private string researchCellPath = Path.Join("UI", "Elements", "researchCell");
        private string resourceOutputPath = Path.Join("UI", "Elements", "resourceOutput");
        private string valueOutputPath = Path.Join("UI", "Elements", "valueOutput");

        /// <summary>
        /// Each list is in ascending tech point level order, the same order the columns were
        /// spawned in, which OnTechBranchChanged relies on when it derives per-column deltas.
        /// </summary>
        private Dictionary<int, List<UIResearchCell>> researchCells; // One list per branch for displaying tech requirement dependencies
        /// <summary>
        /// Null when nothing is selected; SetCurrentSelectedTech and DeselectTech are the only
        /// places that change it.
        /// </summary>
        private TechnologyBase currentSelectedTech;

        /// <summary>
        /// Parallel to currentSelectedTech.resourceCost by index, so warnings can be set per cost
        /// entry; null whenever no cost outputs are spawned.
        /// </summary>
        private UIResourceOutput[] resourceCostOutputs;
        private UIValueOutput researchTimeOutput;

        protected override void OnInitializeView()
        {
            base.OnInitializeView();

            // Keyed by branch, then by tech point level, with the techs for that level as the
            // value.
            Dictionary<int, Dictionary<int, List<TechnologyBase>>> techBranch = uiDataService.GetTechsSorted();

            researchCells = new();

            foreach (KeyValuePair<int, Dictionary<int, List<TechnologyBase>>> branchItem in techBranch) 
            {
                TechnologyBranch currentBranch = (TechnologyBranch)branchItem.Key;

                var cell = new List<UIResearchCell>();
                researchCells.Add((int)currentBranch, cell);

                var contentContainer = GetContentContainerForBranch(currentBranch);

                // Levels are sorted so columns appear left to right from cheapest to most
                // expensive, e.g. keys {10, 0, 5} become columns 0, 5, 10.
                List<int> pts = branchItem.Value.Keys.OrderBy(x => x).ToList();

                for (int i = 0, iCount = pts.Count; i < iCount; i++)
                {
                    int pt = pts[i];
                    
                    // Go through and create a "column of cards" for each tech point level
                    var researchCell = UISpawner<UIResearchCell>.SpawnUI(researchCellPath,contentContainer);
                    // The second argument is true for every column except the last one in the
                    // branch.
                    researchCell.Setup(currentBranch, i < (iCount-1));
                    
                    cell.Add(researchCell);

                    researchCell.SetTechPointLevel(pt);


                    List<TechnologyBase> currentLevelRecipes = branchItem.Value[pt];

                    for (int j = 0, jCount = currentLevelRecipes.Count; j < jCount; j++)
                    {
                        researchCell.AddTech(currentLevelRecipes[j], toggleGroup);
                    }
                }
            }

            // Only wired once here; the button's interactable state is managed by
            // UpdateResearchButton, so clicks only reach ResearchTech when a tech is selected.
            researchButton.OnClick.AddListener(() => { ResearchTech(); });

            researchPanel.Initialize();
            researchInfo.Initialize();
            zoneOutput.Initialize();

            selectNextZone.SetClickCallback(() => { ChangeZone(1); });
            selectPreviousZone.SetClickCallback(() => { ChangeZone(-1); });
            zoneOutput.SetTooltipData(new TooltipData(zoneOutput.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData(){
                locaHash = -1981308907,
                useMaxSize = true
            }));

            techPointsOutput.Initialize();

        }

        void InitializeZoneSelection()
        {
            // Starting zone: the HUD's current zone if the player occupies it, otherwise the first
            // owned zone, otherwise -1 for none.
            List<int> playerOwnedZones = zoneService.GetAllPlayerZones().Value;
            int zoneCount = playerOwnedZones.Count;

            int currentZone = ingameUIService.GetCurrentZoneForHUD().Value;
            if (zoneService.GetZoneMetaData(currentZone).IsZoneOccupiedByPlayer())
            {
                SelectZone(currentZone);
            }
            else if (zoneCount > 0)
            {
                SelectZone(playerOwnedZones[0]);
            }
            else
            {
                SelectZone(-1);
            }

            // Cycling needs at least two owned zones, so with zero or one both arrows are
            // disabled.
            selectNextZone.SetInteractable(zoneCount > 1);
            selectPreviousZone.SetInteractable(zoneCount > 1);
        }

        /// <summary>
        /// Steps through the owned zones with wrap-around: with zones [4, 7, 9] and zone 9
        /// selected, direction 1 gives index 3, which wraps to 0 and selects zone 4.
        /// </summary>
        void ChangeZone(int direction)
        {
            List<int> playerOwnedZones = zoneService.GetAllPlayerZones().Value;

            if (playerOwnedZones.Count == 0)
            {
                SelectZone(-1);
                return;
            }

            int zoneCount = playerOwnedZones.Count;
            // If the stored zone is not in the list (e.g. -1 or a lost zone), IndexOf gives -1, so
            // direction 1 lands on the first zone and -1 gives -2, which wraps to the last.
            int indexOfCurrentZone = playerOwnedZones.IndexOf(currentZoneID);
            indexOfCurrentZone += direction;

            if (indexOfCurrentZone < 0)
            {
                indexOfCurrentZone = zoneCount - 1;
            }
            else if (indexOfCurrentZone >= zoneCount)
            {
                indexOfCurrentZone = 0;
            }

            int nextZone = playerOwnedZones[indexOfCurrentZone];

            SelectZone(nextZone);
        }

        void SelectZone(int zoneID)
        {
            currentZoneID = zoneID;

            // A negative ID swaps the zone picker for the no-zones hint instead of looking up zone
            // data.
            if (zoneID < 0)
            {
                noZonesInfo.SetActive(true);
                zoneSelectionContainer.SetActive(false);
            }
            else
            {
                noZonesInfo.SetActive(false);
                zoneSelectionContainer.SetActive(true);
                // Update zone information
                var zoneMetaData = zoneService.GetZoneMetaData(zoneID);

                Sprite zoneIcon = assetService.GetZoneIcon(zoneMetaData.IconID);

                zoneOutput.SetIcon(zoneIcon);
                zoneOutput.IconVisualElement.SetDefaultColor(zoneMetaData.Color);
                zoneOutput.SetLabel(zoneMetaData.ZoneName);
            }

            // Warnings and button state depend on the zone, so both are refreshed after every zone
            // change.
            UpdateResourceCostsFromZone();
            UpdateResearchButton();
        }

        void UpdateResourceCostsFromZone()
        {
            if (currentSelectedTech == null)
            {
                researchButton.SetInteractable(false);
                return;
            }

            // Outputs exist only while the researchable detail state with costs is shown; locked,
            // unlocked or in-progress techs leave this null.
            if (resourceCostOutputs == null) { return; }

            // Without a zone no inventory can be checked, so every cost shows a warning.
            if (currentZoneID < 0)
            {
                for (int i = 0, iCount = resourceCostOutputs.Length; i < iCount; i++)
                {
                    resourceCostOutputs[i].ToggleWarning(true);
                }
                return;
            }

            for (int i = 0, iCount = currentSelectedTech.resourceCost.Length; i < iCount; i++)
            {
                ResourceAmount resource = currentSelectedTech.resourceCost[i];

                int res = zoneInventoryService.GetResourceAmount(currentZoneID, resource.ResourceID);

                // A cost of 10 with 7 in the zone's inventory shows a warning; with 10 or more it
                // does not.
                resourceCostOutputs[i].ToggleWarning(res < resource.Amount);
            }
        }

        void ResearchTech()
        {
            // The panel is only rebuilt when the service accepts the request, so a refused attempt
            // leaves the display as it was.
            if (technologyService.TryToResearchTechnology(currentSelectedTech.technologyID, currentZoneID))
            {
                OnSelectionChanged();
            }
        }

        public void SetCurrentSelectedTech(TechnologyBase tech)
        {
            currentSelectedTech = tech;

            OnSelectionChanged();
        }

        /// <summary>
        /// Clears the selection only if this tech is the selected one, but refreshes the panel
        /// either way.
        /// </summary>
        public void DeselectTech(TechnologyBase tech)
        {
            if (currentSelectedTech == tech)
            {
                currentSelectedTech = null;
            }

            OnSelectionChanged();
        }

        private void OnSelectionChanged()
        {
            // Outputs from the previous selection are returned first, so rebuilding never stacks a
            // second set of cost entries.
            ClearResourceCosts();

            if (currentSelectedTech != null)
            {
                // All three state elements start hidden; the chain below switches on exactly one
                // of them, or the research container, for the selected tech.
                checkmark.gameObject.SetActive(false);
                currentResearchInfo.SetActive(false);
                researchContainer.SetActive(false);

                bool unlocked = technologyService.IsTechnologyUnlocked(currentSelectedTech.technologyID);

                // True when any research is running, not necessarily this tech.
                bool isCurrentlyResearching = technologyService.GetCurrentResearchObservable().Value.Count > 0;

                // Find setup
                if (currentSelectedTech is TechnologyBuilding techBuilding)
                {
                    // Building techs take icon, title and description from the building's entity
                    // definition; if it has no EntityInfoComponent, the title and description keep
                    // their previous text.
                    Sprite icon = uiDataService.GetIconForBuilding(techBuilding.building);

                    iconOutput.sprite = icon;

                    if (assetService.GetEntityDefinition(techBuilding.building).GetComponent(out EntityInfoComponent infoComponent))
                    {
                        titleOutput.SetTextByLocaHash(infoComponent.nameLocaHash);
                        descriptionOutput.SetTextByLocaHash(infoComponent.descriptionLocaHash);
                    }
                }
                else
                {
                    // Non-building techs use the sprite looked up by technology ID and their own
                    // localization hashes.
                    iconOutput.sprite = assetService.GetSprite(currentSelectedTech.technologyID);
                    titleOutput.SetTextByLocaHash(currentSelectedTech.ui.nameLocaHash);
                    descriptionOutput.SetTextByLocaHash(currentSelectedTech.ui.descriptionLocaHash);
                }

                // Check if this is a tech that doesnt have a high enough tech level to research
                if (currentSelectedTech.techpointCost > technologyService.TechBranchObservable(currentSelectedTech.techBranch).Value)
                {
                    // Checked before the unlocked state: if the branch has fewer tech points than
                    // this tech's techpointCost, a lock icon is shown regardless of other state.
                    checkmark.gameObject.SetActive(true);
                    checkmark.sprite = UIData.UIIcons.GetIconSprite("locked");
                }
                else if (unlocked)
                {
                    checkmark.gameObject.SetActive(true);
                    checkmark.sprite = UIData.UIIcons.GetIconSprite("checkmark");
                }
                else if (isCurrentlyResearching && technologyService.GetCurrentResearchObservable().Value[0].technology == currentSelectedTech.technologyID) // check if this tech is currently being researched
                {
                    // Only the first entry of the current research list is compared with the
                    // selection.
                    currentResearchInfo.SetActive(true);
                }
                else
                {
                    researchContainer.SetActive(true);
                    // While another research runs, the research button is hidden and the bottom
                    // info about the ongoing research is shown in its place.
                    researchButton.ToggleUI(!isCurrentlyResearching);
                    currentResearchInfoBottom.SetActive(isCurrentlyResearching);

                    // The cost section appears if the tech costs resources or tech points; a tech
                    // with no resources and a techpointCost of 0 hides it.
                    if (currentSelectedTech.resourceCost.Length > 0 ||
                        currentSelectedTech.techpointCost > 0)
                    {
                        // Research esource cost
                        resourceCostOutputs = new UIResourceOutput[currentSelectedTech.resourceCost.Length];

                        // One output per resource cost entry, stored at the same index so
                        // UpdateResourceCostsFromZone can match them up.
                        for (int i = 0, iCount = currentSelectedTech.resourceCost.Length; i < iCount; i++)
                        {
                            var costOutput = UISpawner<UIResourceOutput>.SpawnUI(resourceOutputPath, resourceCostsContainer);

                            ResourceAmount resourceAmount = currentSelectedTech.resourceCost[i];

                            costOutput.Setup(resourceAmount, true);
                            resourceCostOutputs[i] = costOutput;
                        }

                        // Research time
                        Sprite timeIcon = UIData.UIIcons.GetIconSprite("time");

                        // The research time is appended to the same container after the resource
                        // entries.
                        researchTimeOutput = UISpawner<UIValueOutput>.SpawnUI(valueOutputPath, resourceCostsContainer);
                        researchTimeOutput.Setup(timeIcon, ingameUIService.FormatSecondsToTimeOutput(currentSelectedTech.researchTime), new TooltipData(researchTimeOutput.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData(){locaHash = 384426215}));

                        resourceCosts.SetActive(true);

                        // Resources need to be checked against zone, need zone selection
                        if (currentSelectedTech.resourceCost == null || currentSelectedTech.resourceCost.Length == 0)
                        {
                            // A tech without resource costs does not depend on a zone, so both the
                            // picker and the no-zones hint are hidden.
                            noZonesInfo.SetActive(false);
                            zoneSelectionContainer.SetActive(false);
                        }
                        else
                        {
                            // Re-selecting the current zone refreshes the zone display and sets
                            // warnings on the outputs just spawned.
                            SelectZone(currentZoneID);
                        }
                    }
                    else
                    {
                        resourceCosts.SetActive(false);
                    }

                }

                researchButton.SetLabel(localizationService.GetLocalization(14326541));

                UpdateResearchButton();

                // With a tech selected, the research panel is hidden and shown again and the info
                // container is hidden; the else branch does the opposite.
                researchPanel.HideContainer(true);
                researchPanel.ShowContainer(false);

                researchInfo.HideContainer(false);

            }
            else
            {
                researchPanel.HideContainer(false);
                researchInfo.ShowContainer(false);
            }
        }

        void UpdateResearchButton()
        {
            if (currentSelectedTech == null)
            {
                researchButton.SetInteractable(false);
                return;
            }

            // Blocked when the tech costs resources but no zone is selected, or when any research
            // is already running.
            if ((currentSelectedTech.resourceCost != null 
                && currentSelectedTech.resourceCost.Length > 0
                && currentZoneID < 0) ||
                technologyService.GetCurrentResearchObservable().Value.Count > 0)
            {
                researchButton.SetInteractable(false);
            }
            else
            {
                // For techs without resource costs the zone ID passed here may be -1.
                researchButton.SetInteractable(technologyService.CanTechnologyBeResearched(currentSelectedTech.technologyID, currentZoneID));
            }
        }

        /// <summary>
        /// Returns pooled outputs to UISpawner and nulls the fields, so calling it again with
        /// nothing spawned does nothing.
        /// </summary>
        private void ClearResourceCosts()
        {
            if (researchTimeOutput != null)
            {
                UISpawner<UIValueOutput>.ReturnUI(researchTimeOutput);
                researchTimeOutput = null;
            }


            if (resourceCostOutputs != null)
            {
                for (int i = 0, iCount = resourceCostOutputs.Length; i < iCount; i++)
                {
                    UISpawner<UIResourceOutput>.ReturnUI(resourceCostOutputs[i]);
                }
                resourceCostOutputs = null;
            }
        }

        private RectTransform GetContentContainerForBranch(TechnologyBranch branch)
        {
            // Unknown branch values fall through to null.
            return branch switch
            {
                TechnologyBranch.Branch01 => branch01content,
                TechnologyBranch.Branch02 => branch02content,
                TechnologyBranch.Branch03 => branch03content,
                _ => null,
            };
        }

        public override void BroadcastDataToView(object data)
        {
            base.BroadcastDataToView(data);

            // The select flag decides whether the carried tech becomes the selection or is
            // deselected.
            if (data is TechSelectionData techSelection)
            {
                if (techSelection.select)
                {
                    SetCurrentSelectedTech(techSelection.tech);
                }
                else
                {
                    DeselectTech(techSelection.tech);
                }
            }
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // Passing the current selection always clears it, because the equality check in
            // DeselectTech compares it with itself.
            DeselectTech(currentSelectedTech); // Clear selection
            InitializeZoneSelection();

            // Opening starts with the detail panel hidden and the info container shown, matching
            // the no-selection state.
            researchPanel.HideContainer(true);
            researchInfo.ShowContainer(true);

            // Make sure we have a clean toggle state to work with
            toggleGroup.SetAllTogglesOff();

            // The label starts empty and is filled by OnTechPointsChanged through the subscription
            // below.
            Sprite techPointIcon = UIData.UIIcons.GetIconSprite("techPoint");

            technologyService.GetTechpoints();
            techPointsOutput.Setup(techPointIcon, "", new TooltipData(techPointsOutput.transform as RectTransform, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData(){
                icon = techPointIcon,
                title = -320533135,
                description = 759735315
            }));

            technologyService.TechpointObservable().SubscribeTo(this, OnTechPointsChanged, true);

            // Each subscription passes its fixed branch along, so one handler serves all three
            // branches.
            technologyService.TechBranchObservable(TechnologyBranch.Branch01).SubscribeTo(this, (int _techPoints) => OnTechBranchChanged(TechnologyBranch.Branch01, _techPoints), true);
            technologyService.TechBranchObservable(TechnologyBranch.Branch02).SubscribeTo(this, (int _techPoints) => OnTechBranchChanged(TechnologyBranch.Branch02, _techPoints), true);
            technologyService.TechBranchObservable(TechnologyBranch.Branch03).SubscribeTo(this, (int _techPoints) => OnTechBranchChanged(TechnologyBranch.Branch03, _techPoints), true);

            // The current research output starts hidden and is shown or hidden by
            // OnCurrentResearchChanged.
            currentResearchOutput.ToggleUI(false, true);
            technologyService.GetCurrentResearchObservable().SubscribeTo(this, OnCurrentResearchChanged, true);
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            // Reset tech ui

            foreach (List<UIResearchCell> branch in researchCells.Values)
            {
                // Every column in every branch is reset when the view finishes closing.
                for (int i = 0, iCount = branch.Count; i < iCount; i++)
                {
                    branch[i].ResetCell();
                }
            }
        }

        private void OnCurrentResearchChanged(List<Research> currentResearch)
        {
            // The current research output is visible only while at least one research is running.
            if (currentResearch.Count > 0)
            {
                currentResearchOutput.ToggleUI(true);
            }
            else
            {
                currentResearchOutput.ToggleUI(false);
            }

            // Update the state of cards
            OnTechBranchChanged(TechnologyBranch.Branch01, technologyService.TechBranchObservable(TechnologyBranch.Branch01).Value);
            OnTechBranchChanged(TechnologyBranch.Branch02, technologyService.TechBranchObservable(TechnologyBranch.Branch02).Value);
            OnTechBranchChanged(TechnologyBranch.Branch03, technologyService.TechBranchObservable(TechnologyBranch.Branch03).Value);

            // Runs after the branch updates so the detail panel reflects the new column states.
            OnSelectionChanged();
        }


        /// <summary>
        /// Walks a branch's columns in ascending level order and assigns states: columns at or
        /// below the branch points are Unlocked, the first column above them is Unlockable, and
        /// later ones are Locked. With levels 0, 5, 10 and 3 points: 0 is Unlocked, 5 Unlockable,
        /// 10 Locked. With 5 points, 10 becomes Unlockable.
        /// </summary>
        private void OnTechBranchChanged(TechnologyBranch branch, int techPoints)
        {
            ResearchCellState previousState = ResearchCellState.Unlockable;
            int previousTechPoints = 0;

            int branchIndex = (int)branch;

            List<UIResearchCell> cells = researchCells[branchIndex];

            for (int i = 0, iCount = cells.Count; i < iCount; i++)
            {
                UIResearchCell cell = cells[i];

                int cellTechPoints = cell.TechpointLevel;

                // Points between this column and the previous one; the first column's delta equals
                // its own level, e.g. levels 0, 5, 10 give deltas 0, 5, 5.
                int delta = cellTechPoints - previousTechPoints;

                cell.SetRequiredTechPointsDelta(delta);

                // A column above the branch points is Unlockable only directly after an Unlocked
                // column, or when the previous level was 0, which includes the first column.
                if (cellTechPoints > techPoints && (previousState == ResearchCellState.Unlocked || previousTechPoints == 0))
                {
                    cell.UpdateUnlockState(ResearchCellState.Unlockable);
                }
                else if (cellTechPoints <= techPoints)
                {
                    cell.UpdateUnlockState(ResearchCellState.Unlocked);
                }
                else
                {
                    cell.UpdateUnlockState(ResearchCellState.Locked);
                }

                // The state is read back from the cell so the next column compares against what
                // the cell reports.
                previousState = cell.State;
                previousTechPoints = cellTechPoints;
            }

            OnSelectionChanged();
        }

        void OnTechPointsChanged(int newTechPoints)
        {
            techPointsOutput.SetLabel(ingameUIService.FormatNumberToString(newTechPoints));
            // Zero tech points are flagged with a warning.
            techPointsOutput.ToggleWarning(newTechPoints == 0);
        }


    }
}

/*
 * Builds an efficiency tooltip for one entity, showing its RPM, worker and cell counts, and the
 * buffs and factors that change its output. ParseData stores the entity and rpm and resolves the
 * entity's ECS world; CreateTooltipContent relies on both to read the entity's components and
 * subscribe to their changes. The worker and cell production handlers refresh their own rows,
 * while debuff changes call StartUpdateUI. UpdateUI rebuilds the buff rows from the cached debuff
 * data. Every row is created lazily in the main content container and then reused, with sibling
 * indices keeping cell production after workers and the factor rows at the bottom.
 */
using GentlyUI.ModularUI;
using Service.Asset;
using UnityEngine;
using Framework.Services;
using Service.IngameUI;
using GentlyUI;
using Components;
using Service.Data;
using Leopotam.EcsLite;
using TMPro;
using static UserInterface.UIData;

namespace UserInterface
{
    public partial class UIDef_EfficiencyTooltip : UIDef_TooltipBase
    {
        /// <summary>
        /// Formats the RPM, buff percentages and quoted values; assetService supplies the worker
        /// profession icon.
        /// </summary>
        [InjectService]
        IIngameUIService ingameUIService;

        [InjectService]
        IAssetService assetService;

        /// <summary>
        /// Set in ParseData; entity keys every component lookup and subscription below.
        /// </summary>
        int entity;
        float rpm;

        /// <summary>
        /// Cached component copies, replaced by the subscription handlers and read when rows are
        /// refreshed.
        /// </summary>
        WorkersComponent workersComponent;
        DeBuffComponent deBuffComponent;
        CellProductionComponent cellProductionComponent;
        /// <summary>
        /// Set once in CreateTooltipContent from the BuildingProximityComponent; they decide
        /// whether UpdateUI adds proximity and housing rows at all.
        /// </summary>
        bool hasProximityBuff = false;
        bool hasHousingBuff = false;

        UITextComponent rpmOutput;

        /// <summary>
        /// A null field means that row has not been created yet; once created, an entry is reused
        /// and only its value and visibility change.
        /// </summary>
        UITooltipEntry workersEntry;
        UITooltipEntry streetBuffEntry;
        UITooltipEntry warehouseBuffEntry;
        UITooltipEntry cellProductionBuffEntry;
        UITooltipEntry proximityBuffEntry;
        UITooltipEntry housingBuffEntry;
        UITooltipEntry malusBuffEntry;
        UITooltipEntry zoneStateInfluenceEntry;

        /// <summary>
        /// Creates a new instance of the <see cref="UIDef_EfficiencyTooltip"/> definition.
        /// </summary>
        public UIDef_EfficiencyTooltip(UIDefinitionContainer container, object data = null) : base(container, data) { }

        #region Virtual Methods

        /// <summary>
        /// Creates the tooltip header (icon and title).
        /// </summary>

        protected override void CreateTooltipHeader(object data = null)
        {
            AddLocalizedHeader("header_tooltip", 761_431_329).SetIcon(UIIcons.GetIconSprite("efficiency"));
        }

        /// <summary>
        /// Creates the tooltip content.
        /// </summary>

        protected override void CreateTooltipContent(object data = null)
        {
            // Added first so the RPM value heads the content; the placeholder "0" is replaced
            // straight away by UpdateRPM.
            rpmOutput = AddText("0", TextAlignmentOptions.Center) as UITextComponent;
            UpdateRPM();


            AddLocalizedText(745_421_755, TextAlignmentOptions.Left);

            AddHeadline("tooltipHeadline", -528_177_415);

            // The workers subscription is unconditional, while the cell production and debuff
            // subscriptions below exist only if the entity has those components; each subscription
            // registers the same handler for both callback slots.
            workersComponent = zoneWorld.GetWorkersComponent(entity);
            dataService.SubscribeToComponent<WorkersComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                OnWorkersComponentUpdate, OnWorkersComponentUpdate);

            if (zoneWorld.HasCellProductionComponent(entity, out cellProductionComponent))
            {
                // Overload resolution on the component type picks the CellProductionComponent
                // overload of OnDeBuffComponentUpdate, so this refreshes the cell count row, not
                // the buff rows.
                dataService.SubscribeToComponent<CellProductionComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                    OnDeBuffComponentUpdate, OnDeBuffComponentUpdate);
            }

            if (zoneWorld.HasDeBuffComponent(entity, out deBuffComponent))
            {
                dataService.SubscribeToComponent<DeBuffComponent>(this, entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                    OnDeBuffComponentUpdate, OnDeBuffComponentUpdate);
            }

            // Without this component both flags stay false, so no proximity or housing rows are
            // ever shown.
            if (zoneWorld.HasBuildingProximityComponent(entity, out BuildingProximityComponent bpc))
            {
                hasProximityBuff = bpc.interestedInResources.Length != 0;
                hasHousingBuff = bpc.housingProximityBuff > 0;
            }
        }

        #endregion

        #region Update UI

        void UpdateRPM()
        {
            rpmOutput.SetText(ingameUIService.FormatRPMToString(rpm, simplifyValue: false));
        }

        void OnWorkersComponentUpdate(int entity, WorkersComponent workersComponent)
        {
            this.workersComponent = workersComponent;
            UpdateWorkersEntry();
        }

        void OnDeBuffComponentUpdate(int entity, CellProductionComponent cellProductionComponent)
        {
            this.cellProductionComponent = cellProductionComponent;
            UpdateCellProductionEntry();
        }

        /// <summary>
        /// Unlike the other two handlers, this does not update an entry itself but calls
        /// StartUpdateUI.
        /// </summary>
        void OnDeBuffComponentUpdate(int entity, DeBuffComponent deBuffComponent)
        {
            this.deBuffComponent = deBuffComponent;
            StartUpdateUI();
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();

            // Update street, warehouse, proximity and malus entries if necessary
            var streetBuff = deBuffComponent.GetBuffValueStreet();
            // Street and warehouse rows are created only once their buff value is non-zero; after
            // that their visibility follows whether the buff is active.
            if (streetBuff != 0)
            {
                UpdateBuffEntry(68285873, streetBuff, UIIcons.GetIconSprite("road"), ref streetBuffEntry, deBuffComponent.IsBuffActiveStreet());
            }
            var warehouseBuff = deBuffComponent.GetBuffValueInWarehouseRadius();
            if (warehouseBuff != 0)
            {
                UpdateBuffEntry(1256579537, warehouseBuff, UIIcons.GetIconSprite("warehouse"), ref warehouseBuffEntry, deBuffComponent.IsBuffActiveWarehouseInRadius());
            }

            if (hasProximityBuff)
            {
                // Shown only while the additive buff is positive, although the row exists once the
                // building has proximity interests.
                var proximityBuff = deBuffComponent.GetAdditiveBuff(DebuffMalusType.ProductionBuildingBuff);
                UpdateBuffEntry(2136555580, proximityBuff, UIIcons.GetIconSprite("increase"), ref proximityBuffEntry, proximityBuff > 0);
            }

            if (hasHousingBuff)
            {
                var housingBuff = deBuffComponent.GetAdditiveBuff(DebuffMalusType.HousingBuildingBuff);
                UpdateBuffEntry(2106459663, housingBuff, UIIcons.GetIconSprite("settlementBranches"), ref housingBuffEntry, housingBuff > 0);
            }

            // A factor of exactly 1 adds no malus row; the row is visible only below 1, e.g. 0.73
            // becomes Round(7.3) / 10 = 0.7, shown as "x0.7".
            var malusFactor = deBuffComponent.CurrentMalusFactor;
            if (malusFactor != 1f)
            {
                UpdateDebuffEntry(-1577746565, malusFactor, UIIcons.GetIconSprite("decrease"), ref malusBuffEntry, malusFactor < 1);
            }

            var influence = deBuffComponent.CurrentZoneStateInfluenceFactor;

            // Called on every update; since malus and influence rows both move themselves to the
            // last sibling and influence runs second, the influence row ends up at the very
            // bottom.
            UpdateInfluenceEntry(-1428300103, influence,
               UIIcons.GetIconSprite("notifications"), ref zoneStateInfluenceEntry, influence != 1);
        }
        void UpdateWorkersEntry()
        {
            // Shown as "current/max", e.g. 3 of 4 as "3/4" in the default colour, while 0 workers
            // uses the negative colour.
            int workerAmount = workersComponent.currentWorkerAmount;
            int workerMaxAmount = workersComponent.maxWorkerAmount;

            // Create workers entry if necessary
            if (workersEntry == null)
            {
                // New entries go into the current container, so it is reset to the main content
                // container before adding.
                SetCurrentContainer(mainContent.container);

                var icon = assetService.GetSprite(workersComponent.allowedProfession);
                workersEntry = AddTooltipEntry("tooltipEntry_efficiency", localizationService.GetLocalization(-1369882401), icon, true);
            }

            string workersString = workerAmount.ToString() + "/" + workerMaxAmount.ToString();
            workersEntry.SetValueOutputText(ingameUIService.PutStringIntoQuotes(workersString,
                workerAmount == 0 ? UIManager.UISettings.GetColor("negative") : (Color?)null));
        }

        void UpdateCellProductionEntry()
        {
            // The label switches to the alternative text when the entity converts resources and
            // the first output of its current recipe is a corpse.
            int localizationID = 2_044_369_177;
            if (zoneWorld.HasConvertResourcesComponent(entity, out ConvertResourcesComponent crc))
            {
                if (Data.ModIndexAccess.IsCorpse(crc.currentRecipe.outputResources[0].ResourceID))
                {
                    localizationID = 526_033_398;
                }
            }

            // Create cell production entry if necessary
            if (cellProductionBuffEntry == null)
            {
                SetCurrentContainer(mainContent.container);

                var icon = UIIcons.GetIconSprite("cellProductionAmount");
                cellProductionBuffEntry = AddTooltipEntry("tooltipEntry_efficiency", localizationService.GetLocalization(localizationID), icon);
                // Placed directly after the workers row; if that row does not exist yet, a fixed
                // index of 3 is used.
                int index = workersEntry != null ? workersEntry.transform.GetSiblingIndex() + 1 : 3;
                cellProductionBuffEntry.transform.SetSiblingIndex(index);
            }

            // E.g. 2 of 5 cells reads "2/5"; a cell count of 0 uses the negative colour.
            var buildingCellAmount = $"{cellProductionComponent.cellCount}/{cellProductionComponent.maxCells}";
            cellProductionBuffEntry.SetValueOutputText(ingameUIService.PutStringIntoQuotes(buildingCellAmount,
                cellProductionComponent.cellCount == 0 ? UIManager.UISettings.GetColor("negative") : (Color?)null));
        }

        void UpdateBuffEntry(int labelLocaHash, float value, Sprite icon, ref UITooltipEntry entry, bool isBuffActive)
        {
            if (entry == null)
            {
                SetCurrentContainer(mainContent.container);

                entry = AddTooltipEntry("tooltipEntry_efficiency", localizationService.GetLocalization(labelLocaHash), icon);
            }

            // The normalized buff value is turned into a percentage by ingameUIService, then
            // quoted.
            entry.SetValueOutputText(ingameUIService.PutStringIntoQuotes(ingameUIService.FormatNormalizedBuffValueToPercentage(value)));

            // SetActive is called only when the state actually changes.
            if (isBuffActive != entry.gameObject.activeSelf)
            {
                entry.gameObject.SetActive(isBuffActive);
            }
        }

        void UpdateDebuffEntry(int labelLocaHash, float value, Sprite icon, ref UITooltipEntry entry, bool isBuffActive)
        {
            if (entry == null)
            {
                SetCurrentContainer(mainContent.container);

                entry = AddTooltipEntry("tooltipEntry_efficiency", localizationService.GetLocalization(labelLocaHash), icon);
            }

            // Moved to the end on each update so the malus stays below the rows added later.
            entry.transform.SetAsLastSibling();
            entry.SetValueOutputText(ingameUIService.PutStringIntoQuotes("x" + ((Mathf.Round(value * 10) / 10)).ToString(),
                UIManager.UISettings.GetColor("negative")));

            if (isBuffActive != entry.gameObject.activeSelf)
            {
                entry.gameObject.SetActive(isBuffActive);
            }
        }

        // like update debuff entry, but hides itself when inactive and colors factors of at least 1 as positive
        void UpdateInfluenceEntry(int labelLocaHash, float value, Sprite icon, ref UITooltipEntry entry, bool isBuffActive)
        {
            // Visibility uses ToggleUI here, unlike the SetActive calls in the buff and debuff
            // rows.
            if (!isBuffActive && entry != null)
            {
                entry.ToggleUI(false);
                return;
            }
            else if (entry == null)
            {
                SetCurrentContainer(mainContent.container);

                entry = AddTooltipEntry("tooltipEntry_efficiency", localizationService.GetLocalization(labelLocaHash), icon);
            }
            else
            {
                entry.ToggleUI(true);
            }

            // A factor of 1.2 reads "x1.2" in the positive colour, 0.8 reads "x0.8" in the
            // negative colour.
            Color signColor = value >= 1 ? UIManager.UISettings.GetColor("positive") : UIManager.UISettings.GetColor("negative");
            entry.transform.SetAsLastSibling();
            entry.SetValueOutputText(ingameUIService.PutStringIntoQuotes("x" + ((Mathf.Round(value * 10) / 10)).ToString(),
                signColor));
        }

        #endregion


        #region Data Handling

        /// <summary>
        /// Tries to parse the given data object as a <see cref="UIDef_EfficiencyTooltipData"/> object.
        /// </summary>

        protected override bool ParseData(object data = null)
        {
            // An entity of 0 is rejected along with any other data type, and an error is logged.
            if (data is UIDef_EfficiencyTooltipData efficiencyTooltipData && efficiencyTooltipData.entity != 0)
            {
                entity = efficiencyTooltipData.entity;
                // The "as" cast leaves zoneWorld null if the packed world is not an EZEcsWorld.
                zoneWorld = EcsWorld.GetPackedWorld(entity) as EZEcsWorld;

                rpm = efficiencyTooltipData.rpm;

                return true;
            }

            Debug.LogError($"Data of {nameof(UIDef_EfficiencyTooltip)} must be of type {nameof(UIDef_EfficiencyTooltipData)} and must contain a valid entity.");

            return false;
        }

        #endregion
    }
}

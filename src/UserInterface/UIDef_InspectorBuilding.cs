/*
 * Builds the inspector panel for a building entity in a zone world. It spawns a two-tab bar when
 * the entity carries a given tag set, fills the header with the entity and zone names, and sets up
 * footer buttons for moving the field of influence, upgrading, and cancelling or demolishing. It
 * also shows one warning icon per flagged zone state. PostCreateUI subscribes to tags, the warning
 * component, zone metadata, zone inventory, technology unlocks and the work area query, so later
 * changes update the buttons and warnings. Warning icons are pooled through UISpawner and tracked
 * in warningOutputs until reset or dispose.
 */
using GentlyUI.ModularUI;
using System.Collections.Generic;
using System.IO;
using Components;
using GentlyUI.UIElements;
using Service.Data;
using Service.UIData;
using UnityEngine;
using UnityEngine.Events;
using Utils;

namespace UserInterface
{
    public partial class UIDef_InspectorBuilding : UIDef_Inspector<EZEcsWorld>
    {
        protected override string HeaderType { get => "header_inspector"; }
        protected override string ContentType { get => "content"; }

        /// <summary>
        /// Assigned in SetupHeader from the base header via an `as` cast. It owns the
        /// WarningsContainer that TrySpawnWarning, TryToggleWarningContainer and ResetAllWarnings
        /// all dereference.
        /// </summary>
        private UIHeaderInspector headerInspector;

        public UIDef_InspectorBuilding(UIDefinitionContainer container, object data = null) : base(
            container, data)
        {
            // Pool path of the icon spawned per warning. warningOutputs maps a zone-state id (the
            // enum value cast to uint) to its spawned icon.
            this.warningPath = Path.Join("UI", "Elements", "valueOutput");
            this.warningOutputs = new Dictionary<uint, UIValueOutput>();
            this.inspectorTabbarPath = Path.Join("UI", "Elements", "inspectorTabbar");
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // The tab bar exists only while the entity has all bits of this mask; otherwise any
            // bar left from an earlier CreateUI is returned to the pool. The null check keeps a
            // second CreateUI from spawning a duplicate bar.
            if (world.HasTagAll(entity, 2199023255553ul))
            {
                if (this.inspectorTabbar == null)
                {
                    this.inspectorTabbar = UISpawner<UIInspectorTabbar>.SpawnUI(this.inspectorTabbarPath,
                        this.currentContainer);
                    this.inspectorTabbar.Setup(new []
                    {
                        new UIInspectorTabbarEntry()
                        {
                            icon = UIData.UIIcons.GetIconSprite("activeProduction"),
                            labelLocaHash = 2017724334,
                            onValueChanged = (_isOn) => OnInspectorTabChanged(_isOn, 0),
                            isOn = this.GetType() != typeof(UIDef_InspectorConstruction)
                        },
                        new UIInspectorTabbarEntry()
                        {
                            icon = UIData.UIIcons.GetIconSprite("upgrade"),
                            labelLocaHash = 1343796107,
                            onValueChanged = (_isOn) => OnInspectorTabChanged(_isOn, 1),
                            isOn = this.GetType() == typeof(UIDef_InspectorConstruction)
                        }
                    });
                }
            }
            else
            {
                if (this.inspectorTabbar != null)
                {
                    UISpawner<UIInspectorTabbar>.ReturnUI(this.inspectorTabbar);
                    this.inspectorTabbar = null;
                }
            }
        }

        /// <summary>
        /// The tab bar reports both the deselected and the selected entry, so the off event is
        /// ignored and only the newly selected tab triggers a view change. Tab 1 opens the
        /// Inspector view with the construction definition; tab 0 lets uiService pick the entity's
        /// own UI.
        /// </summary>
        private void OnInspectorTabChanged(bool isOn, int tabIndex)
        {
            if (!isOn)
            {
                return;
            }

            if (tabIndex == 1)
            {
                this.uiService.OpenView(CanvasType.Ingame, "Inspector", new EntityViewData
                    { entity = this.entity, uiDefinition = typeof(UIDef_InspectorConstruction) });
            }
            else
            {
                this.uiService.OpenUIForEntity(this.entity);
            }
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
            // The buff list appears only for entities with a debuff component that lack all bits
            // of this mask. AddContent opens a vertical layout that EndContent must close after
            // the sub-definition is spawned.
            if (this.world.HasDeBuffComponent(entity) && !this.world.HasTagAll(entity, 2147483649ul))
            {
                AddContent("verticalLayout");

                this.SpawnSubDefinition<UIDef_Buffs>(this.currentContainer,
                    new UIDef_BuffsData() { entity = entity, zoneWorld = world });

                EndContent();
            }

            // When the watched tag bits change, OnConstructionTagsChanged reopens the inspector
            // for the new state. A zone metadata change re-runs SetupHeaderInfo, which re-reads
            // the zone name.
            this.dataService.SubscribeToTags(this, this.entity, 4402609913857ul,
                (_entity, _add, _rem) => this.OnConstructionTagsChanged());
            this.zoneService.GetZoneMetaData(world.ZoneID).SubscribeTo(this, _ => this.SetupHeaderInfo());
            this.dataService.SubscribeToTags(this, this.entity, EntityTagBits.ACTIVE,
                (_entity, _add, _rem) => this.OnBuildingActivateStateChanged());
            // Called once directly so subclasses start from the current active state instead of
            // waiting for the first tag change.
            OnBuildingActivateStateChanged();
            // The warning component subscription fires immediately if the component is already
            // present. Creation and change both go to OnWarningsUpdate; removal clears all icons
            // and refreshes the UI.
            dataService.SubscribeToComponent<BuildingWarningComponent>(this, entity,
                OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnWarningsUpdate, OnWarningsUpdate,
                entity => this.ResetAllWarnings(true));

            // Without the component no creation callback fires, so icons are cleared and the
            // container is hidden here explicitly.
            if (!world.HasBuildingWarningComponent(entity))
            {
                this.ResetAllWarnings(false);
            }

            zoneInventoryService._GetZoneInventory(world.ZoneID)
                .SubscribeTo(this, OnZoneInventoryChanged, true);
            // upgradeComponent is assigned in SetupFooterContent. Technology unlocks are only
            // watched when it is set, because OnTechnologiesChanged goes through IsUpgradeAllowed,
            // which reads upgradeComponent.Value.
            if (upgradeComponent != null)
            {
                this.technologyService.GetRecentlyUnlockedTechnologiesObservable()
                    .SubscribeTo(this, OnTechnologiesChanged);
            }

            if (world.HasFieldOfInfluenceComponent(entity))
            {
                // The query may be null, in which case no listener is added. Changes are forwarded
                // to OnQueryChanged, which is empty here and meant to be overridden.
                this.workAreaQuery = this.buildingAreaQueryService.GetCurrentQueryData().workAreaQuery;
                if (workAreaQuery != null)
                {
                    this.workAreaQuery.AddListener(this.OnQueryChanged, true);
                }
            }
        }

        protected virtual void OnBuildingActivateStateChanged()
        {
        }

        protected virtual void OnConstructionTagsChanged()
        {
            // Uses the same mask as the tab bar. With all bits set, the view switches to the
            // construction inspector; otherwise the entity's regular UI is reopened.
            if (world.HasTagAll(entity, 2199023255553ul))
            {
                this.uiService.OpenView(CanvasType.Ingame, "Inspector", new EntityViewData
                    { entity = entity, uiDefinition = typeof(UIDef_InspectorConstruction) });
            }
            else
            {
                // forced: the inspector shows this entity already, and its layout follows the finished construction
                this.uiService.OpenUIForEntity(entity, false, true);
            }
        }

        private void OnTechnologiesChanged(List<int> newTechs)
        {
            // A newly unlocked technology may be the upgrade target, so button interactability is
            // recomputed.
            this.footerContent.LeftButton.SetInteractable(this.IsUpgradeAllowed());
        }

        /// <summary>
        /// Handles three zone states in turn: drought, sandstorm and sickness. For each one the
        /// icon is spawned or re-shown when the component flags that state, and hidden otherwise.
        /// The icon sprite comes from the enum's UI data iconHash, and the tooltip reuses the same
        /// sprite. The component is cached in warningComponent before the icons are updated.
        /// </summary>
        private void OnWarningsUpdate(int entity, BuildingWarningComponent warningComponent)
        {
            this.warningComponent = warningComponent;

            // stateID is reassigned per zone state and doubles as the warningOutputs key.
            uint stateID = (uint)Service.ZoneState.ZoneState.Drought;
            if (warningComponent.HasZoneStateDrought())
            {
                EnumUIData droughtUIData = this.uiDataService.GetUIDataForEnum<Service.ZoneState.ZoneState>(stateID);
                Sprite dSprite = this.assetService.GetSprite(droughtUIData.iconHash);
                TrySpawnWarning(stateID, dSprite, new UIDef_SimpleTooltipData()
                {
                    icon = dSprite,
                    title = 89180166,
                    description = 1569742279
                });
            }
            else
            {
                this.TryHideWarning(stateID);
            }

            stateID = (uint)Service.ZoneState.ZoneState.Sandstorm;
            if (warningComponent.HasZoneStateSanded())
            {
                EnumUIData sandedUIData = this.uiDataService.GetUIDataForEnum<Service.ZoneState.ZoneState>(stateID);
                Sprite sSprite = this.assetService.GetSprite(sandedUIData.iconHash);
                TrySpawnWarning(stateID, sSprite, new UIDef_SimpleTooltipData()
                {
                    icon = sSprite,
                    title = 1789801055,
                    description = -1334239068
                });
            }
            else
            {
                this.TryHideWarning(stateID);
            }

            stateID = (uint)Service.ZoneState.ZoneState.Sickness;
            if (warningComponent.HasZoneStateSickness())
            {
                EnumUIData sicknessUIData = this.uiDataService.GetUIDataForEnum<Service.ZoneState.ZoneState>(stateID);
                Sprite sSprite = this.assetService.GetSprite(sicknessUIData.iconHash);
                TrySpawnWarning(stateID, sSprite, new UIDef_SimpleTooltipData()
                {
                    icon = sSprite,
                    title = -663485805,
                    description = -1022631378
                });
            }
            else
            {
                this.TryHideWarning(stateID);
            }

            // Hidden icons stay in warningOutputs, so ShowWarnings keeps the container active once
            // any warning has been spawned, until ResetAllWarnings empties the dictionary.
            TryToggleWarningContainer();
            this.StartUpdateUI();
        }

        private void TryToggleWarningContainer()
        {
            this.headerInspector.WarningsContainer.gameObject.SetActive(ShowWarnings());
        }

        protected virtual bool ShowWarnings()
        {
            return this.warningOutputs.Count > 0;
        }

        /// <summary>
        /// An existing icon for the id is only re-shown; its tooltip is not rebuilt. For example,
        /// two drought updates spawn one icon and then just call ToggleUI(true). A new icon is
        /// taken from the pool inside WarningsContainer, given a tooltip anchored to its own
        /// RectTransform, and recorded under the id.
        /// </summary>
        private void TrySpawnWarning(uint id, Sprite icon, UIDef_SimpleTooltipData tootlipData)
        {
            if (this.warningOutputs.ContainsKey(id))
            {
                warningOutputs[id].ToggleUI(true);
                return;
            }

            UIValueOutput valueOutput =
                UISpawner<UIValueOutput>.SpawnUI(warningPath, this.headerInspector.WarningsContainer);
            valueOutput.Setup(icon, null,
                new TooltipData(valueOutput.transform as RectTransform, typeof(UIDef_SimpleTooltip), tootlipData), 0);
            this.warningOutputs.Add(id, valueOutput);
        }

        /// <summary>
        /// Hiding keeps the entry, so a later TrySpawnWarning for the same id re-shows the existing
        /// icon rather than spawning another.
        /// </summary>
        private void TryHideWarning(uint id)
        {
            if (this.warningOutputs.ContainsKey(id))
            {
                this.warningOutputs[id].ToggleUI(false);
            }
        }

        /// <summary>
        /// Every icon is returned to the pool before Clear, so the dictionary never drops a live
        /// icon. startUpdateUI is true only from the component-removal callback; dispose and
        /// initial setup pass false.
        /// </summary>
        private void ResetAllWarnings(bool startUpdateUI)
        {
            foreach (KeyValuePair<uint, UIValueOutput> valueOuput in this.warningOutputs)
            {
                UISpawner<UIValueOutput>.ReturnUI(valueOuput.Value);
            }

            this.warningOutputs.Clear();
            this.headerInspector.WarningsContainer.gameObject.SetActive(false);
            this.warningComponent = null;
            if (startUpdateUI)
            {
                this.StartUpdateUI();
            }
        }

        protected override UIHeaderInspectorZone SetupHeader()
        {
            // The header is stored first because SetupHeaderInfo, called next, writes through this
            // field.
            this.headerInspector = base.SetupHeader() as UIHeaderInspector;

            SetupHeaderInfo();
            return headerInspector;
        }

        private void SetupHeaderInfo()
        {
            // Header text is the localized name from the entity's info component plus the zone
            // name from zone metadata. This method also runs on every zone metadata change.
            EntityInfoComponent entityInfoComponent = this.world.GetEntityInfoComponent(this.entity);
            string cityName = this.zoneService.GetZoneMetaData(this.world.ZoneID).ZoneName;
            string entityName = this.localizationService.GetLocalization(entityInfoComponent.nameLocaHash);
            this.headerInspector.SetupUI(this.world.ZoneID, this.entity, entityName, cityName);
        }

        protected override void SetupFooter()
        {
            // footerContent must be set before SetupFooterContent, which configures its left and
            // right buttons. EndContent then closes the footer content.
            this.footerContent = AddContent("footer_attached") as UIFooterAttached;
            this.SetupFooterContent();
            EndContent();
        }

        protected override void SetupFooterContent()
        {
            // The move button exists only when the field of influence is marked moveable. It is
            // disabled while the entity has any bit of this mask.
            if (this.world.HasFieldOfInfluenceComponent(entity) && this.world.GetFieldOfInfluenceComponent(entity).moveable)
            {
                var icon = UIData.UIIcons.GetIconSprite("fieldOfInfluence");
                UIButton button = AddButton("button_icon",
                    () => this.fieldOfInfluenceService.StartMoveFieldOfInfluenceMode(entity), null, icon) as UIButton;
                button.SetTooltipData(new TooltipData(button.transform as RectTransform,
                    typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData()
                    {
                        icon = icon,
                        title = -1909064051,
                        description = -1319434017
                    }));
                button.SetInteractable(!this.world.HasTagSome(entity, 4402341478401ul), false);
            }
            // The left button always shows the upgrade icon. With an upgrade component it triggers
            // the upgrade and is enabled per IsUpgradeAllowed; without one it stays disabled and
            // gets a fixed tooltip.
            this.footerContent.LeftButton.SetIcon(UIData.UIIcons.GetIconSprite("upgrade"));
            if (this.world.HasBuildingUpgradeComponent(entity))
            {
                this.upgradeComponent = this.world.GetBuildingUpgradeComponent(entity);
                this.footerContent.LeftButton.SetClickCallback(this.UpgradeBuilding);
                this.footerContent.LeftButton.SetInteractable(this.IsUpgradeAllowed());
                this.footerContent.LeftButton.SetTooltipData(new TooltipData(
                        this.footerContent.LeftButton.transform as RectTransform,
                        typeof(UIDef_UpgradeTooltip),
                        new UIDef_UpgradeTooltipData() { id = this.entityDefinition.ID, entity = entity}
                    ));
            }
            else
            {
                this.upgradeComponent = null;
                this.footerContent.LeftButton.SetInteractable(false);
                SetCustomTooltip(this.footerContent.LeftButton, -1658080727, -480805525, null);
            }

            // The right button is disabled for town centers. The branches below are tried in order
            // and only the first match sets its callback, icon and tooltip; the first three toggle
            // construction cancellation and the last demolishes. If none matches, nothing is
            // assigned here.
            footerContent.RightButton.SetInteractable(!world.HasTownCenterComponent(entity));
            if (this.world.HasTagAll(this.entity, 4294967297ul))
            {
                this.footerContent.RightButton.SetClickCallback(() =>
                    this.buildingService.ToggleBuildingConstructionCancellation(this.entity));
                footerContent.RightButton.SetIcon(UIData.UIIcons.GetIconSprite("halt"));
                SetCustomTooltip(this.footerContent.RightButton, -1705820060, -701297739, null);
            }
            else if (this.world.HasTagSome(this.entity, 4398046511105ul))
            {
                footerContent.RightButton.SetClickCallback(() => buildingService.ToggleBuildingConstructionCancellation(entity));
                footerContent.RightButton.SetIcon(UIData.UIIcons.GetIconSprite("construct"));
                SetCustomTooltip(footerContent.RightButton, -1705820060, -701297739, null);
            }
            else if (this.world.HasTagSome(entity, 268435457ul))
            {
                footerContent.RightButton.SetClickCallback(() => buildingService.ToggleBuildingConstructionCancellation(entity));
                footerContent.RightButton.SetIcon(UIData.UIIcons.GetIconSprite("halt"));
                SetCustomTooltip(footerContent.RightButton, 390427386, -732436911, null);
            }
            else if (world.HasTagAll(entity, 536870913ul))
            {
                footerContent.RightButton.SetClickCallback(() => buildingService.DestructBuilding(entity));
                footerContent.RightButton.SetIcon(UIData.UIIcons.GetIconSprite("demolishBuilding"));
                SetCustomTooltip(footerContent.RightButton, 390427386, -732436911, null);
            }
        }

        private void UpgradeBuilding()
        {
            buildingService.UpgradeBuilding(this.entity);
        }

        protected virtual void OnQueryChanged()
        {
        }

        private bool IsUpgradeAllowed()
        {
            // Requires upgradeComponent to be non-null. Short-circuits in order: resources, then
            // whether the target building is unlocked, then the absence of all bits of this tag
            // mask.
            return HasEnoughResourcesToUpgrade(upgradeComponent.Value.upgradeCosts) &&
                   IsUpgradeBuildingUnlocked() &&
                   !this.world.HasTagAll(this.entity, 268435457ul);
        }

        protected virtual void OnZoneInventoryChanged(Dictionary<int, int> inventory)
        {
            // Guarded because IsUpgradeAllowed reads upgradeComponent.Value. The UI refresh runs
            // either way.
            if (this.upgradeComponent != null)
            {
                this.footerContent.LeftButton.SetInteractable(IsUpgradeAllowed(), false);
            }

            StartUpdateUI();
        }

        private bool IsUpgradeBuildingUnlocked()
        {
            return technologyService.IsBuildingUnlocked(upgradeComponent.Value.upgradeToEntityDef);
        }

        /// <summary>
        /// Compares against the zone currently shown in the HUD, not world.ZoneID. It returns false
        /// at the first unaffordable cost and true for an empty cost array. For example, costs of
        /// 10 of resource A and 5 of B, against a stock of 12 A and 3 B, fail at the second entry.
        /// </summary>
        private bool HasEnoughResourcesToUpgrade(Data.ResourceAmount[] costs)
        {
            int currentZone = this.ingameUIService.GetCurrentZoneForHUD().Value;
            for (int i = 0, j = costs.Length; i < j; i++)
            {
                Data.ResourceAmount resourceAmount = costs[i];
                if (this.zoneInventoryService.GetResourceAmount(currentZone, resourceAmount.ResourceID) <
                    resourceAmount.Amount)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs base cleanup first, then drops the query reference, returns the tab bar to the
        /// pool, and clears warnings without scheduling a UI update.
        /// </summary>
        public override void OnDispose()
        {
            base.OnDispose();
            this.workAreaQuery = null;
            if (this.inspectorTabbar != null)
            {
                UISpawner<UIInspectorTabbar>.ReturnUI(this.inspectorTabbar);
                this.inspectorTabbar = null;
            }
            ResetAllWarnings(false);
        }
    }
}

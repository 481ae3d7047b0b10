/*
 * A build-menu toggle for one building definition that also shows that building's sub-controls: a
 * count button, a production-chain button and an optional specialization badge. Setup fills the
 * badge from the definition, then passes the unlock state to UpdateUnlockState, which stores the
 * locked flag, sets interactability and picks the tooltip. OutputSubInfo and ToggleSubinfo read
 * that locked flag and the badge flag, so Setup must run before them. The count button steps
 * through placed entities of this definition in the current zone, and the chain button opens a
 * dynamic window for the building.
 */
using Data;
using Data.Technology;
using Framework.Services;
using Service.Asset;
using Service.EntityManager;
using Service.IngameUI;
using Service.SelectEntity;
using Service.Technology;
using Service.UI;
using Service.UIData;
using UnityEngine;
using GentlyUI;
using GentlyUI.UIElements;

namespace UserInterface
{
    public class UIBuildingModeToggle : UIActionMenuToggle
    {
        [InjectService] IIngameUIService ingameUIService;
        [InjectService] IUIDataService uiDataService;
        [InjectService] ITechnologyService technologyService;
        [InjectService] IUIService uiService;
        [InjectService] IEntityManagerService entityManagerService;
        [InjectService] ISelectEntityService selectEntityService;

        [SerializeField] UILineConnection lineConnection;
        [SerializeField] UIButton amountOutputButton;
        [SerializeField] UIButton showProductionChainButton;
        [SerializeField] GMImageComponent settlementBranchOutput;
        [SerializeField] GMVisualElement settlementBranchOutputVS;

        public UILineConnection LineConnection { get => lineConnection; }

        /// <summary>
        /// Set only by UpdateUnlockState; while true, the chain button and the badge stay hidden
        /// whatever the caller asks.
        /// </summary>
        bool isLocked;
        /// <summary>
        /// True only when the definition has a ZoneSpecializationComponent; it gates the badge in
        /// ToggleSubinfo and UpdateUnlockState.
        /// </summary>
        bool showSettlementBranchInfo;
        /// <summary>
        /// Position inside the zone's raw entity array where the last search stopped, kept between
        /// clicks so each click continues from there.
        /// </summary>
        int currentSelectionIndex;

        public override bool Interactable
        {
            get => base.Interactable;
            // Mirrors interactability onto the production-chain button so that it cannot be
            // clicked while the toggle itself is disabled.
            set
            {
                base.Interactable = value;
                showProductionChainButton.Interactable = value;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            this.amountOutputButton.SetClickCallback(SelectNextBuilding);
            // Both buttons get short tooltips anchored to their own RectTransform rather than to
            // the toggle.
            this.amountOutputButton.SetTooltipData(new TooltipData(this.amountOutputButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
            {
                locaHash = uiDataService.GetLocaHash(LOCA.UI.SELECT_NEXT_BUILDING)
            }));

            this.showProductionChainButton.SetClickCallback(OpenProductionChain);
            this.showProductionChainButton.SetTooltipData(new TooltipData(this.showProductionChainButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
            {
                locaHash = uiDataService.GetLocaHash(LOCA.UI.SHOW_PRODUCTION_CHAIN)
            }));

            // Starts with the line connection hidden; ResetPooledUI hides it again when the
            // element is reused.
            this.LineConnection.HideConnection();
        }

        public override void Setup(EntityDefinition entityDefinition, bool isOn, string label, Sprite icon, bool allowHighlighting = false)
        {
            base.Setup(entityDefinition, isOn, label, icon, allowHighlighting);

            // Only the first entry of changeAmounts is read, so a specialization component is
            // assumed to hold at least one entry. The unpacked tuple's second item tints the badge
            // and its third item selects the icon.
            if (entityDefinition.GetComponent<Components.ZoneSpecializationComponent>(out Components.ZoneSpecializationComponent zoneSpefializationComponent))
            {
                var specializationData = uiDataService.UnpackSpecializationData((int)zoneSpefializationComponent.changeAmounts[0].specialization);
                this.settlementBranchOutput.color = specializationData.Item2;
                this.settlementBranchOutput.sprite = UIData.UIIcons.GetIconSprite(specializationData.Item3);

                this.showSettlementBranchInfo = true;
            }
            else
            {
                this.showSettlementBranchInfo = false;
            }

            // This must follow the badge flag assignment above, because UpdateUnlockState reads
            // showSettlementBranchInfo to show or hide the badge.
            bool unlocked = this.technologyService.IsBuildingUnlocked(entityDefinition.ID);
            this.UpdateUnlockState(unlocked);
        }

        void OpenProductionChain()
        {
            var productionChainDefinition = new UIDef_ProductionChainMenuData()
            {
                buildingID = this.EntityID
            };
            uiService.OpenView(CanvasType.Ingame, "DynamicWindow", new UIView_DynamicWindowData(RectTransform, typeof(UIDef_ProductionChainMenu), productionChainDefinition));
        }

        /// <summary>
        /// Shows the chain button only when the building has production chains and is unlocked,
        /// unlike ToggleSubinfo, which relies on the caller's flag instead.
        /// </summary>
        public override void OutputSubInfo()
        {
            this.showProductionChainButton.gameObject.SetActive(this.uiDataService.HasResourceProductionChains(this.entityDefinition.ID) && !this.isLocked);
        }

        public override void ToggleSubinfo(bool show)
        {
            this.showProductionChainButton.gameObject.SetActive(show && !this.isLocked);
            settlementBranchOutputVS.EnableVisualElement(show && !this.isLocked && this.showSettlementBranchInfo);
        }

        public void UpdateBuildingCount(int count)
        {
            // Shows the count as formatted text. A count of zero or less disables the button,
            // since there would be nothing to select.
            this.amountOutputButton.SetLabel(this.ingameUIService.FormatNumberToString(count));

            if (count > 0)
                this.amountOutputButton.SetInteractable(true);
            else
                this.amountOutputButton.SetInteractable(false, true);
        }

        public void UpdateUnlockState(bool unlock)
        {
            // With unlock true, the tooltip shows the entity with its costs. Otherwise it falls
            // back to a simple tooltip made from the building icon, its name and a text chosen by
            // GetDescriptionKeyForTech.
            this.isLocked = !unlock;
            this.SetInteractable(unlock, true);
            this.OutputSubInfo();

            settlementBranchOutputVS.EnableVisualElement(this.showSettlementBranchInfo && unlock);

            if (unlock)
            {
                this.SetTooltipData(new TooltipData(this.RectTransform, typeof(UIDef_EntityTooltip), new UIDef_EntityTooltipData()
                {
                    id = EntityID,
                    showCosts = true
                }));
            }
            else
            {
                this.entityDefinition.GetComponent(out Components.EntityInfoComponent entityInfoComponent);
                var technology = this.assetService.GetTechnologyForBuilding(this.entityDefinition.ID);

                var descriptionLocaHash = GetDescriptionKeyForTech(technology);

                this.SetTooltipData(new TooltipData(this.RectTransform, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData()
                {
                    icon = this.uiDataService.GetIconForBuilding(this.entityDefinition.ID, this.entityDefinition),
                    title = entityInfoComponent.nameLocaHash,
                    description = descriptionLocaHash
                }));
            }
        }

        /// <summary>
        /// Picks the locked tooltip description: one text for technologies flagged startUnlocked
        /// and a different one for all the others.
        /// </summary>
        private int GetDescriptionKeyForTech(TechnologyBuilding technology)
        {
            if (technology.startUnlocked)
            {
                return uiDataService.GetLocaHash(LOCA.UITechnology.TECH_STARTUNLOCKED);
            }
            else
            {
                return uiDataService.GetLocaHash(LOCA.UITechnology.TECH_PHISICSTATEUNKNOWN);
            }
        }

        void SelectNextBuilding()
        {
            // Searches every entity tagged WORLD_OCCUPATION in the HUD's current zone. With zero
            // entities the loop body never runs, so there is no modulo by zero.
            var world = this.entityManagerService.GetZoneWorld(ingameUIService.GetCurrentZoneForHUD().Value);
            var filter = world.Filter<Components.EntityDefinitionComponent>().TagsSet(Tags.WORLD_OCCUPATION).End();
            int count = filter.GetEntitiesCount();
            int[] entities = filter.GetRawEntities();
            // The loop runs at most count steps, which is one lap starting just after the last
            // index. Example: count 5 and currentSelectionIndex 3 checks 4, 0, 1, 2, 3 and selects
            // the first entity whose definition matches. If none match, the index ends back at 3.
            // The modulo also pulls an index left over from a larger earlier count back into
            // range.
            for (int i = 0; i < count; i++)
            {
                currentSelectionIndex = (currentSelectionIndex + 1) % count;
                int entityToSelect = entities[currentSelectionIndex];
                if (world.GetEntityDefinitionComponent(entityToSelect).entityDefinitionID == EntityID)
                {
                    selectEntityService.SelectEntity(entityToSelect);
                    return;
                }
            }
        }

        /// <summary>
        /// Pooled reuse leaves the toggle as Initialize did, with its line connection hidden.
        /// </summary>
        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            this.LineConnection.HideConnection();
        }
    }
}

/*
 * Controls one profession's workers at one building: a slider with dash marks, a fill showing
 * assigned workers, and a paused overlay. It also carries a toggle that sets the
 * worker-distribution priority through the building service. Setup stores the profession and
 * building, and for builders the construction-timer entity. PriorityBuilding prefers that timer
 * entity, so priority reads and writes hit the construction site while one is set. Right-clicking
 * the toggle opens a context menu that clears priorities for buildings of the same definition or
 * for all matching buildings. ResetPooledUI undoes the highlight registration and tooltip
 * additions from Setup.
 */
using Components;
using Data;
using Framework;
using Framework.Services;
using GentlyUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Building;
using Service.Input;
using Service.Localization;
using Service.UIHighlighting;
using Service.UI;
using Service.SelectEntity;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

namespace UserInterface
{
    /// <summary>
    /// Services are injected in Initialize; OnInitialize and Setup depend on them.
    /// </summary>
    public class UIWorkerAmountSlider : UISlider
    {
        //--------------
        //---SERVICES---
        //--------------
        [InjectService] private readonly ILocalizationService localizationService;
        [InjectService] private readonly IUIHighlightingService uiHighlightingService;
        [InjectService] private readonly IAssetService assetService;
        [InjectService] private readonly IUIService uiService;
        [InjectService] private readonly IBuildingService buildingService;

        //------------
        //---FIELDS---
        //------------
        [SerializeField] private UIFreeWorkforceOutput freeWorkforce;
        [SerializeField] private UIToggle prioritizeBuilding;

        [Header("Assigned Workers")]
        [SerializeField] private GMSlicedFilledImage assignedWorkersSlider;
        [SerializeField] private UIValueOutput assignedWorkersOutput;

        [Space]
        [SerializeField] private GameObject pausedInfo;
        [SerializeField] private UITextComponent pausedLabel;
        [SerializeField] private GameObject dashTemplate;
        /// <summary>
        /// Clones of dashTemplate kept across Setup calls; ShowDashes grows or trims this list
        /// instead of rebuilding it.
        /// </summary>
        private List<GameObject> dashes = new List<GameObject>();

        private int professionID;
        /// <summary>
        /// Entity whose packed world is used for all priority calls, and whose definition id picks
        /// the buildings cleared by type.
        /// </summary>
        private int buildingEntity;
        /// <summary>
        /// Zero means no construction site; only builders get a non-zero value in Setup.
        /// </summary>
        private int constructionSiteEntity;
        /// <summary>
        /// Kept as a field so ToggleBuffInfoInTooltip can edit the entries of the same tooltip data
        /// handed to the tooltip in Setup.
        /// </summary>
        private UIDef_CustomTooltipData assignedWorkforceCustomTooltip;

        //---------------
        //---GETTER-S---
        //---------------
        public int ProfessionID => this.professionID;
        /// <summary>
        /// Entity 0 counts as "no construction site", so non-builders and builders without a timer
        /// fall back to buildingEntity.
        /// </summary>
        private int PriorityBuilding
        {
            get => (this.constructionSiteEntity != 0) ? this.constructionSiteEntity : this.buildingEntity;
        }
        //-------------
        //---METHODS---
        //-------------
        public override void Initialize()
        {
            base.Initialize();

            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The paused label is localized once here, not per Setup, since its text does not
            // depend on the profession.
            this.localizationService.Localize(-578501732 , this.pausedLabel);
            this.prioritizeBuilding.SetTooltipData(new TooltipData(this.prioritizeBuilding.transform as RectTransform, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData()
            {
                icon = UIData.UIIcons.GetIconSprite("prioritizeWorkforce"),
                title = 444654111,
                description = 70614849,
                showRightClickInfo = true
            }));

            // Left toggling writes the priority; the right-click listener below opens the clearing
            // menu instead.
            this.prioritizeBuilding.SetToggleCallback(ToggleBuildingPrioritization);
            this.prioritizeBuilding.OnRightClick.AddListener(OpenContextMenu);
        }

        /// <summary>
        /// Builds a two-entry menu anchored to this slider. The first entry clears priorities for
        /// this building type and fills "buildingName" with the localized plural name. The second
        /// entry clears every priority.
        /// </summary>
        private void OpenContextMenu()
        {
            EntityInfoComponent buildingInfo = DORLAREXEcsWorld.GetEntityInfoComponent(this.buildingEntity);

            UIView_ContextMenuData.ContextMenuEntry[] context = new UIView_ContextMenuData.ContextMenuEntry[2]
            {
                new UIView_ContextMenuData.ContextMenuEntry()
                {
                    icon = UIData.UIIcons.GetIconSprite("reset"),
                    locaKey = -331747340,
                    callback = ClearAllPrioritizationsForType,

                    replacements = new()
                    {
                        { "buildingName" , this.localizationService.GetLocalization(buildingInfo.namePluralLocaHash) }
                    }
                },

                new UIView_ContextMenuData.ContextMenuEntry()
                {
                    icon = UIData.UIIcons.GetIconSprite("trash"),
                    locaKey = 409095019,
                    callback = ClearAllPrioritizations
                }
            };

            this.uiService.OpenView(CanvasType.ContextMenu, "CONTEXTMENU", new UIView_ContextMenuData(context, this.RectTransform));
        }

        /// <summary>
        /// Turns off this slider's own priority first, then walks buildings matching the tag masks.
        /// It clears priority only on those whose entity definition id equals this building's.
        /// </summary>
        private void ClearAllPrioritizationsForType()
        {
            EZEcsWorld world = (EZEcsWorld)EcsWorld.GetPackedWorld(this.buildingEntity, true);
            int buildingEntityID = world.GetEntityDefinitionComponent(this.buildingEntity).entityDefinitionID;

            // Also unchecks the toggle without notifying. PriorityBuilding may be a
            // construction-site entity that the definition filter below would not match.
            ToggleBuildingPrioritization(false);

            foreach (var (entity, _) in world.Filter<BuildingCategoryComponent>()
                                                  .Inc<EntityDefinitionComponent>()
                                                  .TagsSet(9007199254740993ul)
                                                  .TagsNotSet(2251799813685377ul)
                                                  .End<NoFilterData>(512))
            {
                if(world.GetEntityDefinitionComponent(entity).entityDefinitionID != buildingEntityID)
                    continue;

                this.buildingService.SetBuildingWorkerDistributionPriority(entity , false , world , false);
            }
        }

        /// <summary>
        /// Unlike the per-type variant, the loop applies no definition filter, so every building
        /// matching the tag masks loses its priority.
        /// </summary>
        private void ClearAllPrioritizations()
        {
            EZEcsWorld world = (EZEcsWorld)EcsWorld.GetPackedWorld(this.buildingEntity, true);
            EntityDefinitionComponent buildingDefinition = world.GetEntityDefinitionComponent(this.buildingEntity);

            // Our own toggle is switched off only when PriorityBuilding actually has priority, so
            // the toggle state stays in line with the service.
            if (this.buildingService.HasBuildingWorkerDistributionPriority(this.PriorityBuilding , world , false))
                ToggleBuildingPrioritization(false);

            foreach (var (entity, _) in world.Filter<BuildingCategoryComponent>()
                            .TagsSet(9007199254740993ul)
                            .TagsNotSet(2251799813685377ul)
                            .End<NoFilterData>(512))
            {
                this.buildingService.SetBuildingWorkerDistributionPriority(entity , false , world , false);
            }
        }

        /// <summary>
        /// SetIsOnWithoutNotify updates the visual state without firing the toggle callback again,
        /// which would call back into this method.
        /// </summary>
        private void ToggleBuildingPrioritization(bool prioritize)
        {
            EZEcsWorld world = (EZEcsWorld)EcsWorld.GetPackedWorld(this.buildingEntity, true);

            this.buildingService.SetBuildingWorkerDistributionPriority(this.PriorityBuilding, prioritize, world, false);
            this.prioritizeBuilding.SetIsOnWithoutNotify(prioritize);
        }

        /// <summary>
        /// Reads the priority of PriorityBuilding in the packed world of buildingEntity.
        /// </summary>
        private bool IsBuildingPrioritized(int buildingID)
        {
            EZEcsWorld world = (EZEcsWorld)EcsWorld.GetPackedWorld(this.buildingEntity, true);
            return this.buildingService.HasBuildingWorkerDistributionPriority(this.PriorityBuilding, world, false);
        }

        /// <summary>
        /// The paused info is shown exactly when the slider is not interactable.
        /// </summary>
        public override bool Interactable
        {
            get => base.Interactable;
            set
            {
                base.Interactable = value;
                this.pausedInfo.SetActive(!value);
            }
        }

        /// <summary>
        /// Must run before the slider is shown: it builds the tooltip, registers the highlight
        /// (undone in ResetPooledUI) and syncs the toggle.
        /// </summary>
        public void Setup(int professionID , bool isBuilder , int buildingEntity)
        {
            this.professionID = professionID;
            this.buildingEntity = buildingEntity;

            Sprite iconSprite = this.assetService.GetSprite(professionID);
            int titleLocaHash = this.assetService.GetProfessionByRandomID(professionID).ui.namePluralLocaHash;

            // Builders and other professions get different tooltip notes.
            int tooltipBuilderNoteHash = (isBuilder) ? 490829403 : 1545318110;

            this.assignedWorkforceCustomTooltip = new UIDef_CustomTooltipData()
            {
                titleIcon = iconSprite,
                titleLocaHash = titleLocaHash,
                entries = new List<UITooltipEntryData>()
                {
                    //tooltip description
                    new UITooltipEntryDataLocalized()
                    {
                        text = tooltipBuilderNoteHash,
                        textAlignment = TextAlignmentOptions.Left
                    }
                }
            };

            //setup TooltipData
            TooltipData assignedWorkforceTooltip = new TooltipData(this.assignedWorkersOutput.transform as RectTransform, typeof(UIDef_CustomTooltip), this.assignedWorkforceCustomTooltip);
            this.assignedWorkersOutput.SetTooltipData(assignedWorkforceTooltip);

            //setup Highlighting
            this.uiHighlightingService.RegisterGenericUIHighlight(professionID, this);

            this.freeWorkforce.Setup(-1);

            // constructionSiteEntity has to be set before the toggle sync below, because
            // PriorityBuilding reads it.
            if (isBuilder)
            {
                this.constructionSiteEntity = DORLAREXEcsWorld.GetBuildingConstructionComponent(buildingEntity).constructionTimerEntity;
            }
            else
                this.constructionSiteEntity = 0;

            // Without-notify keeps this initial sync from writing a priority back to the service.
            this.prioritizeBuilding.SetIsOnWithoutNotify(IsBuildingPrioritized(this.PriorityBuilding));
        }

        /// <summary>
        /// The dash count follows the slider's maximum, so every initial value set also rebuilds
        /// the marks.
        /// </summary>
        public override void SetInitialValue(float value, float minValue, float maxValue, bool wholeNumbers = false)
        {
            base.SetInitialValue(value , minValue , maxValue, wholeNumbers);

            this.ShowDashes((int)maxValue);
        }

        /// <summary>
        /// With maxValue 10 the template stays active and the list holds 9 clones. With 1 the
        /// template shows and no clones remain. With 0 the template is hidden and every clone is
        /// destroyed.
        /// </summary>
        private void ShowDashes(int dashCount)
        {
            this.dashTemplate.SetActive(dashCount > 0);
            dashCount = Mathf.Max(dashCount - 1, 0);    //For some reason, a cap of 10 is wrong and 10 dashes are shown. No idea why, only 9 Dashes needed

            for (int i = this.dashes.Count; i < dashCount; i++)
            {
                var instance = GameObject.Instantiate(this.dashTemplate, this.dashTemplate.transform.parent, false);
                this.dashes.Add(instance);
            }

            // Walking backwards keeps RemoveAt from shifting the indices still to be visited.
            for (int i = this.dashes.Count - 1; i >= dashCount; i--)
            {
                GameObject.Destroy(this.dashes[i].gameObject);
                this.dashes.RemoveAt(i);
            }
        }

        public void SetAssignedWorkers(int assignedWorkers)
        {
            // The warning marks a profession with no assigned workers.
            this.assignedWorkersOutput.ToggleWarning(assignedWorkers == 0, false);
            // The fill shows assigned workers as a share of the slider's MaxValue.
            this.assignedWorkersSlider.fillAmount = assignedWorkers / this.MaxValue;
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();

            // Pooled sliders are reused for other professions, so the highlight registered in
            // Setup and the buff line must not carry over.
            this.uiHighlightingService.UnregisterGenericUIHighlight(this.professionID);
            this.ToggleBuffInfoInTooltip(false);
            this.freeWorkforce.ResetUI(false);
        }

        /// <summary>
        /// Repeat calls are harmless: the count checks keep at most one extra entry. Setup must
        /// have run first so the tooltip data and its first entry exist.
        /// </summary>
        public void ToggleBuffInfoInTooltip(bool show)
        {
            if(show)
            {
                this.assignedWorkforceCustomTooltip.entries[0].addBorderBelow = true;

                //Add second text
                if (this.assignedWorkforceCustomTooltip.entries.Count == 1)
                {
                    this.assignedWorkforceCustomTooltip.entries.Add(new UITooltipEntryDataLocalized()
                    {
                        text = 36996681,
                        textAlignment = TextAlignmentOptions.Left
                    });
                }
            }
            else
            {
                this.assignedWorkforceCustomTooltip.entries[0].addBorderBelow = false;

                //Remove second text
                if (this.assignedWorkforceCustomTooltip.entries.Count == 2)
                {
                    this.assignedWorkforceCustomTooltip.entries.RemoveAt(1);
                }
            }
        }
    }
}

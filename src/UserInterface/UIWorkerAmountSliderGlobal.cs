/*
 * Shows one profession row in a zone-wide worker panel. The row displays target/max as text,
 * tweens two fill bars, and has buttons that change worker targets through the worker service.
 * Setup stores the zone, profession, target and maximum that the button handlers use. Setup must
 * be called again after targets change, or the shift steps and button states drift. A right-click
 * pins or unpins the profession for the zone. A left-click cycles selection through buildings
 * whose allowed profession matches. UpdateCache separately stores the category and sort value read
 * by the getters.
 */
using Components;
using Data;
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Audio;
using Service.CustomizableUI;
using Service.EntityManager;
using Service.GameplayCamera;
using Service.Input;
using Service.IngameUI;
using Service.Localization;
using Service.SelectEntity;
using Service.UI;
using Service.UIHighlighting;
using Service.Worker;
using TMPro;
using Unity.Mathematics;
using UnityEngine;

namespace UserInterface
{
    public partial class UIWorkerAmountSliderGlobal : UIButton
    {
        //------------
        //---FIELDS---
        //------------
        [InjectService] private readonly IWorkerService workerService;
        [InjectService] private readonly IAssetService assetService;
        [InjectService] private readonly IInputService inputService;
        [InjectService] private readonly ILocalizationService localizationService;
        [InjectService] private readonly ICustomizableUIService customizableUIService;
        [InjectService] private readonly IEntityManagerService entityManagerService;
        [InjectService] private readonly IIngameUIService ingameUIservice;
        [InjectService] private readonly IGameplayCameraService gameplayCameraService;
        [InjectService] private readonly IUIService uiService;
        [InjectService] private readonly ISelectEntityService selectEntityService;

        [SerializeField] private UITextComponent amountOutput;
        
        [Space]
        [SerializeField] private GMButton clearButton;
        [SerializeField] private GMButton maxButton;
        [SerializeField] private GMButton increaseButton;
        [SerializeField] private GMButton decreaseButton;

        [Space]
        [SerializeField] private GMImageComponent fillTarget;
        [SerializeField] private GMImageComponent fillAvailable;

        private int category;
        private int uiSorting;
        private int professionID;

        private int zoneID;
        private int maxValue;
        private int targetValue;
        private int currentSelectionIndex;

        //-------------
        //---GETTERS---
        //-------------
        public int Category => this.category;

        /// <summary>
        /// Exposes uiSorting as stored by UpdateCache.
        /// </summary>
        public int UIStorting => this.uiSorting;

        //-------------
        //---METHODS---
        //-------------
        public UIWorkerAmountSliderGlobal()
        {
            if(Core.GetInstance() != null)
                Core.GetInstance().InjectServicesFor(this);
        }

        /// <summary>
        /// Listeners are added once here rather than in Setup, so re-running Setup on a reused row
        /// does not stack handlers.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            this.clearButton.OnClick.AddListener(this.ClearProfession);
            this.maxButton.OnClick.AddListener(this.MaxProfession);
            this.increaseButton.OnClick.AddListener(this.IncreaseProfession);
            this.decreaseButton.OnClick.AddListener(this.DecreaseProfession);
            this.OnRightClick.AddListener(this.ChangePinState);
        }

        public void UpdateCache(int category, int uiSorting)
        {
            this.category = category;
            this.uiSorting = uiSorting;
        }

        public void Setup(int zoneID , int professionID , int assignedValue , int targetValue , int maxValue)
        {
            this.professionID = professionID;
            this.zoneID = zoneID;
            this.maxValue = maxValue;
            this.targetValue = targetValue;

            IngameProfession profession = this.assetService.GetProfessionByRandomID(professionID);

            this.SetIcon(this.assetService.GetSprite(professionID));
            this.SetLabel(this.localizationService.GetLocalization(profession.ui.namePluralLocaHash));

            // Target 4 of max 4 disables max and increase. A max of 0 disables them whatever the
            // target. A target of 0 disables clear and decrease.
            this.maxButton.SetInteractable(targetValue < maxValue && maxValue > 0);
            this.increaseButton.SetInteractable(targetValue < maxValue && maxValue > 0);
            this.clearButton.SetInteractable(targetValue > 0);
            this.decreaseButton.SetInteractable(targetValue > 0);
            
            this.amountOutput.SetText(targetValue.ToString() + "/" + maxValue.ToString());

            this.SetClickCallback(this.SelectNextBuilding);

            // Example: assigned 3, target 5, max 10 gives a target fill of 0.5 and an assigned
            // fill of 0.3. Any row with target 0 shows an empty assigned bar.
            float targetNormalized = (maxValue > 0) ? (float)targetValue / (float)maxValue : 0f;
            float assignedNormalized = (targetValue  > 0) ? (float)assignedValue / (float)maxValue : 0f;

            // Both bars ease to their new values over 0.25 seconds instead of jumping.
            Uween.TweenFillAmount.Add(this.fillTarget.gameObject, 0.25f, targetNormalized);
            Uween.TweenFillAmount.Add(this.fillAvailable.gameObject, 0.25f, assignedNormalized);

            this.SetTooltipData(new TooltipData(this.RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
            {
                locaHash = profession.ui.namePluralLocaHash
            }));
        }

        private void ClearProfession()
        {
            this.workerService.SetAllTargetsForProfessionTo(this.zoneID , this.professionID , 0 , true);
        }

        private void MaxProfession()
        {
            this.workerService.SetAllTargetsForProfessionToMax(this.zoneID, this.professionID);
        }

        private void IncreaseProfession()
        {
            // Shift steps by up to 5 but not past the stored maximum: target 8 of max 10 increases
            // by 2.
            if(this.inputService.GetCurrentInputState().shift.held)
                this.workerService.IncreaseWorkerTargetForProfession(this.zoneID, this.professionID, Mathf.Min(5, this.maxValue - this.targetValue));
            else
                this.workerService.IncreaseWorkerTargetForProfession(this.zoneID, this.professionID, 1);
        }

        private void DecreaseProfession()
        {
            // Shift steps down by up to 5 but not below zero: a target of 3 decreases by 3.
            if (this.inputService.GetCurrentInputState().shift.held)
                this.workerService.DecreaseWorkerTargetForProfession(this.zoneID, this.professionID, Mathf.Min(5, this.targetValue));
            else
                this.workerService.DecreaseWorkerTargetForProfession(this.zoneID, this.professionID, 1);
        }

        /// <summary>
        /// The pin state is derived from the zone's current pinned list, so one handler serves both
        /// directions.
        /// </summary>
        private void ChangePinState()
        {
            if (this.customizableUIService.GetCustomizedUIDataForZone(this.zoneID).pinnedProfessions.Contains(this.professionID))
                this.customizableUIService.UnpinProfession(this.zoneID , this.professionID);
            else
                this.customizableUIService.PinProfession(this.zoneID , this.professionID);
        }

        /// <summary>
        /// Zeroing the fills makes a reused row tween up from empty, not from the previous
        /// profession's values.
        /// </summary>
        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            this.fillTarget.fillAmount = 0;
            this.fillAvailable.fillAmount = 0;
        }

        /// <summary>
        /// Uses the zone the HUD currently shows rather than the stored zoneID. It filters entities
        /// with WorkersComponent and tag mask 1ul. Starting one past the last pick, it selects the
        /// first entity whose allowed profession matches. With 4 entities and index 0 it checks 1,
        /// 2, 3, then 0. An empty filter skips the loop.
        /// </summary>
        private void SelectNextBuilding()
        {
            EZEcsWorld world = this.entityManagerService.GetZoneWorld(this.ingameUIservice.GetCurrentZoneForHUD().Value);

            EcsFilter<NoFilterData> filter = world.Filter<WorkersComponent>()
                .TagsSet(1ul)
                .End(512);

            int length = filter.GetEntitiesCount();

            for (int i = 0; i < length; i++)
            {
                this.currentSelectionIndex = (this.currentSelectionIndex + 1) % length;
                // currentSelectionIndex indexes the filter's raw entity array, so it wraps modulo
                // the current count even if the set of entities changed since the last click.
                int currentIndex = filter.GetRawEntities()[this.currentSelectionIndex];

                if (world.GetWorkersComponent(currentIndex).allowedProfession != this.professionID)
                    continue;

                // Returning right away leaves the index on this entity, so the next click
                // continues from here.
                this.selectEntityService.SelectEntity(currentIndex, true, false, true);

                return;
            }
        }
    }
}

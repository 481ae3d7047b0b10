/*
 * Lists one zone's amount for each settlement branch. One text row is created per configured
 * specialization and keyed by its specialization type. SetZone subscribes to the zone's array of
 * specialization amounts, and each change rewrites every row with the branch's icon, colored name
 * and amount. PostCreateUI and OnUpdateTooltip both reach SetZone, which drops the previous
 * subscription first.
 */
namespace UserInterface
{
    using Framework.Services;
    using GentlyUI.ModularUI;
    using Service.Asset;
    using Service.Data;
    using Service.IngameUI;
    using Service.UIData;
    using Service.ZoneSpecialization;
    using Modsettings;
    using static UserInterface.UIData;
    using Data;

    public class UIDef_SettlementBranchesTooltipData : UITooltipDataBase
    {
        /// <summary>
        ///	The zone ID to output the tooltip for.
        /// </summary>
        [UnityEngine.Tooltip("The zone ID to output the tooltip for.")]
        public int zoneID;
    }

    public class UIDef_SettlementBranchesTooltip : UIDef_TooltipBase
    {
        [InjectService]
        private IZoneSpecializationService zoneSpecializationService;
        [InjectService]
        private IngameUIServiceImpl ingameUIService;
        [InjectService]
        private IUIDataService uiDataService;
        [InjectService]
        private IAssetService assetService;

        private int zoneID;
        private IUnsubscribable zoneSpecializationSubscription;
        /// <summary>
        /// Maps the specialization type, cast to int, to its text row; the change callback looks
        /// rows up by array index, so every index of the amounts array must exist here as a key.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, GentlyUI.UIElements.GMTextComponent> outputMapping;

        #region UI Creation
        public UIDef_SettlementBranchesTooltip(UIDefinitionContainer container, object data = null) : base(container, data) { }


        public override void PreCreateUI(object data = null)
        {
            base.PreCreateUI(data);
            this.outputMapping = new System.Collections.Generic.Dictionary<int, GentlyUI.UIElements.GMTextComponent>();
        }

        protected override void CreateTooltipHeader(object data = null)
        {
            this.AddLocalizedHeader("header_tooltip", 196590539).SetIcon(UIIcons.GetIconSprite("settlementBranches"));
        }

        protected override void CreateTooltipContent(object data = null)
        {
            ZoneSpecializationSettings zoneSpecializationSettings = this.assetService.GetSettings().zoneSpecializationSettings;
            this.AddLocalizedText(-1377708169);
            this.AddContent("verticalLayout");
            // Dictionary.Add throws on a repeated key, so each specialization type may appear only
            // once in the settings.
            for (int i = 0, count = zoneSpecializationSettings.specializationData.Length; i < count; i++)
            {
                ZoneSpecializationSettings.ZoneSpecializationData zoneSpecializationData = zoneSpecializationSettings.GetDataForZoneSpecialization(i);
                this.outputMapping.Add((int)zoneSpecializationData.specializationType, this.AddText(""));
            }
            this.EndContent();
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
            // zoneID here is whatever ParseData stored from the creation data.
            this.SetZone(this.zoneID);
        }
        #endregion

        #region UI Update
        public override void OnUpdateTooltip(object data)
        {
            if (this.ParseData(data))
            {
                this.SetZone(this.zoneID);
            }
        }

        /// <summary>
        /// Unsubscribing first keeps a single live subscription when the zone changes.
        /// </summary>
        private void SetZone(int zoneID)
        {
            this.dataService.UnsubscribeAndSetNull(ref this.zoneSpecializationSubscription);
            this.zoneSpecializationSubscription = this.zoneSpecializationService.GetObservableSpecializationAmountForZoneID(zoneID).SubscribeTo(this, this.OnZoneSpecializationsChanged, true);
        }

        /// <summary>
        /// The array index is the branch type; for example, {4, 0, 2} sets row 0 to 4, row 1 to 0
        /// and row 2 to 2, each after the quoted, colored icon and name.
        /// </summary>
        private void OnZoneSpecializationsChanged(int[] specializations)
        {
            for (int i = 0, length = specializations.Length; i < length; i++)
            {
                int branchType = i;
                int amount = specializations[branchType];

                var (name, color, iconNameKey) = this.uiDataService.UnpackSpecializationData(branchType);
                string result = this.ingameUIService.PutStringIntoQuotes(UIIcons.GetIcon(iconNameKey) + " " + name, color);

                this.outputMapping[branchType].SetText(result + ": " + amount.ToString());
            }
        }

        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_SettlementBranchesTooltipData)
            {
                this.zoneID = ((UIDef_SettlementBranchesTooltipData)data).zoneID;

                return true;
            }

            return false;
        }
        #endregion
    }
}

/*
 * Shows a tooltip for one road type: ParseData resolves the road ID into an icon, a name, a
 * description and construction costs, the create methods build a header, a description and a
 * construction-cost sub-definition from them, and OnUpdateTooltip rewrites those elements for new
 * data. While the road's technology is locked, the description is replaced by a fixed text and the
 * cost list is empty.
 */
namespace UserInterface
{
	using Framework.Services;
    using GentlyUI.ModularUI;
	using Service.Asset;
	using Service.Roads;
	using Service.Technology;
	using Data;
	using TMPro;

	public class UIDef_RoadTooltipData : UITooltipDataBase
	{
		/// <summary>
		///	The id of the roadType.
		/// </summary>
		[UnityEngine.Tooltip("The id of the roadType.")]
		public int roadID;
	}

	public class UIDef_RoadTooltip : UIDef_TooltipBase
	{
		[InjectService]
		private IAssetService assetService;
		[InjectService]
		private IRoadsService roadsService;
		[InjectService]
		private ITechnologyService technologyService;

		private UIHeader header;
		private UITextComponent description;
		private UIDef_ConstructionCosts constructionCostsDefinition;

		private UIDef_RoadTooltipData roadTooltipData;
		/// <summary>
		/// Result of UnpackRoadTooltipData, read by both the creation and the update methods.
		/// </summary>
		private (int icon, int nameLocaHash, int descriptionLocaHash, ResourceAmount[] constructionCosts) unpackedData;

		#region UI Creation
		public UIDef_RoadTooltip(UIDefinitionContainer container, object data = null) : base(container, data) { }

		protected override bool ParseData(object data = null)
		{
			if (data is UIDef_RoadTooltipData)
			{
				this.roadTooltipData = (UIDef_RoadTooltipData)data;
				this.unpackedData = this.UnpackRoadTooltipData((UIDef_RoadTooltipData)data);

				return true;
			}

			return false;
		}

		protected override void CreateTooltipHeader(object data = null)
		{
			this.header = this.AddLocalizedHeader("header_tooltip", this.unpackedData.nameLocaHash);
			this.header.SetIcon(this.assetService.GetSprite(this.unpackedData.icon));
		}

		protected override void CreateTooltipContent(object data = null)
		{
			this.description = this.AddLocalizedText(this.unpackedData.descriptionLocaHash);
			this.AddContent("verticalLayout");
			// Costs are laid out in three columns with a construction time of 0.
			this.constructionCostsDefinition = this.SpawnSubDefinition<UIDef_ConstructionCosts>(this.currentContainer, new UIDef_ConstructionCostsData()
			{
				constructionCosts = this.unpackedData.constructionCosts,
				constructionTime = 0f,
				columnCount = 3
			});
			this.EndContent();
		}
		#endregion

		#region UI Update
		/// <summary>
		/// Data of any other type is ignored and leaves the tooltip unchanged.
		/// </summary>
		public override void OnUpdateTooltip(object data)
		{
			if (this.ParseData(data))
			{
				this.header.SetTitle(this.localizationService.GetLocalization(this.unpackedData.nameLocaHash));
				this.header.SetIcon(this.assetService.GetSprite(this.unpackedData.icon));

				this.description.SetTextByLocaHash(this.unpackedData.descriptionLocaHash);
				this.constructionCostsDefinition.Update(this.unpackedData.constructionCosts, 0f);
			}
		}

		/// <summary>
		/// The road ID is narrowed to a byte for the settings lookup, so in C#'s default unchecked
		/// context values above 255 wrap; for example, 257 reads road type 1.
		/// </summary>
		private (int icon, int nameLocaHash, int descriptionLocaHash, ResourceAmount[] constructionCosts) UnpackRoadTooltipData(UIDef_RoadTooltipData data)
		{
			int icon, nameLocaHash, descriptionLocaHash;
			ResourceAmount[] constructionCosts;

			var modSettingsRoad = this.roadsService.GetRoadTypeModSettings((byte)data.roadID);
			icon = modSettingsRoad.identifierHash;
			nameLocaHash = modSettingsRoad.name;
			descriptionLocaHash = modSettingsRoad.description;

			// A locked technology hides the costs by returning an empty array.
			if (!this.technologyService.IsTechnologyUnlocked(modSettingsRoad.technology))
			{
				descriptionLocaHash = -182078967;
				constructionCosts = new ResourceAmount[0];
			}
			else
			{
				constructionCosts = modSettingsRoad.buildingCost;
			}

			return (icon, nameLocaHash, descriptionLocaHash, constructionCosts);
		}
		#endregion
	}
}

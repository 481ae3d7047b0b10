/*
 * Shows one centered line of text in a standalone content block, taken from either a localization
 * hash or a plain string, and rewrites that line when new data of either kind is broadcast.
 */
namespace UserInterface
{
	using GentlyUI.ModularUI;
	using GentlyUI.UIElements;

	public class UIDef_ShortTooltip : UIDefinitionEZ2
	{
		private UITextComponent textOutput;

		#region UI Creation
		public UIDef_ShortTooltip(UIDefinitionContainer container, object data = null) : base(container, data) { }

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);

			// Data of any other type builds no content.
			if (data is UIDef_ShortTooltipData)
			{
				UIDef_ShortTooltipData tooltip = (UIDef_ShortTooltipData)data;
				this.AddContent("content_standalone");
				this.textOutput = this.AddLocalizedText(tooltip.locaHash, TMPro.TextAlignmentOptions.Center);
				this.EndContent();
			}
			else if (data is UIDef_ShortTooltipData_String)
			{
				UIDef_ShortTooltipData_String tooltip = (UIDef_ShortTooltipData_String)data;
				this.AddContent("content_standalone");
				this.textOutput = this.AddLocalizedText(tooltip.text, TMPro.TextAlignmentOptions.Center);
				this.EndContent();
			}
		}

		/// <summary>
		/// The update chooses SetTextByLocaHash or SetText by the same two data types used at
		/// creation.
		/// </summary>
		public override void BroadcastData(object data)
		{
			base.BroadcastData(data);

			if (data is UIDef_ShortTooltipData)
			{
				UIDef_ShortTooltipData definitionData = (UIDef_ShortTooltipData)data;
				this.textOutput.SetTextByLocaHash(definitionData.locaHash);
			}
			else if (data is UIDef_ShortTooltipData_String)
			{
				UIDef_ShortTooltipData_String definitionData = (UIDef_ShortTooltipData_String)data;
				this.textOutput.SetText(definitionData.text);
			}
		}
		#endregion
	}
}

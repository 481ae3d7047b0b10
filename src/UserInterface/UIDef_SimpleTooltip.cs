/*
 * Shows a tooltip with an icon, a localized title and a localized description whose placeholders
 * are filled from a replacements dictionary. ParseData stores the data, the create methods build
 * the header and description from it, and OnUpdateTooltip reapplies all of it and forwards the
 * data to appended sub-definitions.
 */
namespace UserInterface
{
	using GentlyUI.ModularUI;
	using GentlyUI.UIElements;
	using System.Collections.Generic;
	using TMPro;
	using UnityEngine;

	/// <summary>
	/// Title and description are localization hashes; the icon sprite is used as given.
	/// </summary>
	public class UIDef_SimpleTooltipData : UITooltipDataBase
	{
		public Sprite icon;
		public int title;
		public int description;
		/// <summary>
		/// Passed along with the description hash each time the description text is set.
		/// </summary>
		public Dictionary<string, string> replacements;
	}

	public class UIDef_SimpleTooltip : UIDef_TooltipBase
	{
		private UIHeader header;
		private UITextComponent description;
		private UIDef_SimpleTooltipData tooltipData;

		#region UI Creation
		public UIDef_SimpleTooltip(UIDefinitionContainer container, object data = null) : base(container, data) { }

		protected override bool ParseData(object data = null)
		{
			if (data is UIDef_SimpleTooltipData)
			{
				this.tooltipData = (UIDef_SimpleTooltipData)data;

				return true;
			}

			return false;
		}

		protected override void CreateTooltipHeader(object data = null)
		{
			this.header = this.AddLocalizedHeader("header_tooltip", this.tooltipData.title);
			this.header.SetIcon(this.tooltipData.icon);
		}

		protected override void CreateTooltipContent(object data = null)
		{
			// Replacements are applied when the text is first built and again on update.
			this.description = this.AddLocalizedText(this.tooltipData.description);
			this.description.SetTextByLocaHash(this.tooltipData.description, this.tooltipData.replacements);
		}
		#endregion

		#region UI Update
		public override void OnUpdateTooltip(object data)
		{
			if (this.ParseData(data))
			{
				this.header.SetLocalizedTitle(this.tooltipData.title);
				this.header.SetIcon(this.tooltipData.icon);

				this.description.SetTextByLocaHash(this.tooltipData.description, this.tooltipData.replacements);

				// Appended sub-definitions are updated only when the data parses as this tooltip's
				// type.
				this.UpdatedAppendedSubDefinitions(data);
			}
		}
		#endregion
	}
}

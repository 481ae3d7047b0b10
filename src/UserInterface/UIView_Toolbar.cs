/*
 * Sets up a toolbar when it opens. With UIView_ToolbarData it localizes the title into
 * titleOutput, spawns the requested definition into definitionContainer, and then rebuilds the
 * layout at once so the new content is sized in the same frame. Any other data is ignored.
 */
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Localization;
using UnityEngine;

namespace UserInterface
{
	public class UIView_Toolbar : UIView
	{
		[InjectService] private ILocalizationService localizationService;

		[SerializeField] private UITextComponent titleOutput;

		public override string ViewType => "Toolbar";

		protected override void OnOpenViewStarted(object data = null)
		{
			base.OnOpenViewStarted(data);
			if (data is UIView_ToolbarData viewToolbarData)
			{
				this.localizationService.Localize(viewToolbarData.titleLocaHash, this.titleOutput);
				UIDefinitionSpawner.SpawnDefinition(this.definitionContainer, viewToolbarData.definitionType);
				UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(this.RectTransform);
			}
		}
	}
}

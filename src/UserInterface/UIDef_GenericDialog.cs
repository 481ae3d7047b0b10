/*
 * Shows a simple message dialog whose title, message and button label come from the
 * UIDef_GenericDialogData passed in, with one button that closes the dialog group.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface {
	public class UIDef_GenericDialog : UIDefinitionEZ2 {
		[InjectService] private Service.UI.IUIService uIService;

		private UIDef_GenericDialogData data;

		public UIDef_GenericDialog(UIDefinitionContainer container, object data = null) : base(container, data) { }

		public override void CreateUI(object data = null)
		{
			// Data must be a UIDef_GenericDialogData, because its fields are read straight after
			// this cast.
			this.data = (UIDef_GenericDialogData)data;

			AddLocalizedHeader("MainMenu/mm_header", this.data.title);
			AddContent("MainMenu/mm_content");
			{
				AddContent("MainMenu/mm_contentSimpleWrapper");
				AddLocalizedText("MainMenu/mm_text", this.data.message, TMPro.TextAlignmentOptions.Center);
				// The single button sits centered in a two-column fixed grid.
				LayoutGroup content = AddContent_GridFixedColumns(2, 60f, Vector2.one * 15f);
				content.childAlignment = TextAnchor.MiddleCenter;
				AddLocalizedButton("MainMenu/mm_button_label", OnButtonPressed, this.data.buttonLabel);
				EndContent();
			}
			{
				EndContent();
			}
			{
				EndContent();
			}
		}
		
		private void OnButtonPressed()
		{
			uIService.CloseView(CanvasType.Dialog, DefaultDialogGroup);
		}
	}
}

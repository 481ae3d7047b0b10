/*
 * A modal dialog that turns off in-game and camera input while it is open and spawns a UI
 * definition from its dialog data. When closing finishes it restores only the input maps that were
 * active before and deactivates the Dialog canvas.
 */
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Service.ControlMapping;
using Service.Input;
using UnityEngine;

namespace UserInterface
{
	public class UIView_DefaultDialog : UIView
	{
		[InjectService] IInputService inputService;

		bool wasIngameInputActive;
		bool wasCameraInputActive;

		public override string ViewType { get { return "DefaultDialog"; } }

		#region View Logic
		protected override void OnOpenViewStarted(object data = null)
		{
			base.OnOpenViewStarted(data);

			// Both states are recorded before anything is deactivated. For example, if camera
			// input was already off when the dialog opened, it stays off after the dialog closes.
			wasIngameInputActive = inputService.IsIngameInputMapActive();
			wasCameraInputActive = inputService.IsCameraInputMapActive();

			inputService.DeactivateIngameInputMap();
			inputService.DeactivateCameraInputMap();

			if (data is UIView_DialogData)
			{
				UIView_DialogData viewData = (UIView_DialogData)data;
				// The definition is spawned straight into the view's RectTransform and gets the
				// payload from the dialog data.
				UIDefinitionSpawner.SpawnDefinition(RectTransform, viewData.uiDefinition, viewData.data);
			}
		}

		protected override void OnCloseViewFinished()
		{
			base.OnCloseViewFinished();

			if (wasIngameInputActive)
			{
				inputService.ActivateIngameInputMap();
			}

			if (wasCameraInputActive)
			{
				inputService.ActivateCameraInputMap();
			}
			
			UIManager.Instance.DeactivateCanvas("Dialog");
		}
		#endregion
	}
}

/*
 * Service behind the feedback popup: loads the adapter settings asset and the popup prefab, opens
 * or closes the popup when the feedback input fires, and puts the legal agreement dialog in front
 * of the popup until the player has agreed. The choice made in that dialog is saved to the options
 * and decides whether the popup opens and whether the screenshot taken beforehand is kept.
 */
using Feedback;
using Framework.Services;
using Service.Data;
using Service.Input;
using Service.Options;
using Service.UI;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UserInterface;

namespace Service.Feedback
{
	public class FeedbackServiceImpl : IFeedbackService
	{
		[InjectService]
		private IInputService inputService;
		[InjectService]
		private IUIService uiService;
		[InjectService]
		private IOptionsService optionsService;

		private UIPopup feedbackPopup;
		private FeedbackServiceAdapter serviceAdapter;
		private Texture2D cachedScreenshot;

		/// <summary>
		/// The adapter has to be initialized here, because its injected services are needed by
		/// every later call.
		/// </summary>
		public async Task InitializeAsync()
		{
			serviceAdapter = Resources.Load<FeedbackServiceAdapter>(FeedbackServiceAdapter.EXPECTED_PATH);
			serviceAdapter.Initialize();

			var prefab = Resources.Load<GameObject>("Feedback/Feedback");
			feedbackPopup = UnityEngine.Object.Instantiate(prefab).GetComponent<UIPopup>();
			// The popup survives scene loads, so this one instance serves the whole game.
			UnityEngine.Object.DontDestroyOnLoad(feedbackPopup);

			await Task.Yield();
		}

		public void OnExitSession()
		{
		}

		public void OnNewSession()
		{
		}

		public void OnQuit()
		{
		}

		public async Task OnSaveGameLoaded()
		{
			await Task.Yield();
		}

		/// <summary>
		/// The feedback input toggles the popup: it closes an open popup and otherwise goes through
		/// OpenFeedbackWindow, including the legal agreement check.
		/// </summary>
		public void Tick()
		{
			if (inputService.GetCurrentInputState().feedback.performed)
			{
				if (IsOpen())
				{
					feedbackPopup.Close();
					return;
				}
				
				OpenFeedbackWindow();
			}
		}

		public bool IsOpen()
		{
			return feedbackPopup.IsOpen();
		}

		public void OpenFeedbackWindow()
		{
			if (IsOpen())
			{
				return;
			}

			// The dialog is required while it is still flagged to show or the player has not
			// agreed. The screenshot is captured before the dialog opens, so the dialog is not in
			// the image.
			if (optionsService.GetGameOptions().ShowLegalAgreementFeedback.Value || !optionsService.GetGameOptions().AgreeLegalAgreementFeedback.Value) 
			{
				// Prevents a second dialog and a second screenshot if the input fires again while
				// the dialog is up.
				if (!uiService.IsViewOpen(UserInterface.CanvasType.Dialog, "LegalAgreementDialog"))
				{
					CaptureScreenshot();
					OpenLegalAgreement(false, new UIDef_LegalAgreementDialogData() { type = UIDef_LegalAgreementDialogData.LegalAgreementType.Feedback, openFeedbackWindow = true });
				}
			}
			else 
			{
				feedbackPopup.Open(null);
			}
		}

		/// <summary>
		/// With checkOptionFlag false the dialog always opens. Otherwise it opens only when its
		/// show flag is set, which is the backtrace flag unless the type is Feedback.
		/// </summary>
		public void OpenLegalAgreement(bool checkOptionFlag, UIDef_LegalAgreementDialogData data) 
		{
			bool show = optionsService.GetGameOptions().ShowLegalAgreementBacktrace.Value;
			if(data.type == UIDef_LegalAgreementDialogData.LegalAgreementType.Feedback) 
			{
				show = optionsService.GetGameOptions().ShowLegalAgreementFeedback.Value;
			}

			if(checkOptionFlag && !show) 
			{
				return;
			}

			uiService.OpenView(UserInterface.CanvasType.Dialog, "LegalAgreementDialog", data);
		}

		/// <summary>
		/// Either answer clears the show flag and saves the options, so the dialog is not shown
		/// automatically again; a later OpenFeedbackWindow still asks when the player declined.
		/// </summary>
		public void CloseLegalAgreement(bool agreed, UIDef_LegalAgreementDialogData data) 
		{
			if (data.type == UIDef_LegalAgreementDialogData.LegalAgreementType.Feedback)
			{
				optionsService.GetGameOptions().AgreeLegalAgreementFeedback.Value = agreed;
				optionsService.GetGameOptions().ShowLegalAgreementFeedback.Value = false;
			}
			else if (data.type == UIDef_LegalAgreementDialogData.LegalAgreementType.Backtrace)
			{
				optionsService.GetGameOptions().AgreeLegalAgreementBacktrace.Value = agreed;
				optionsService.GetGameOptions().ShowLegalAgreementBacktrace.Value = false;
			}

			optionsService.SaveOptions();

			if (agreed && data.openFeedbackWindow) 
			{
				feedbackPopup.Open(null);
			}
			else if (cachedScreenshot != null)
			{
				// Without the popup opening, the texture captured for it is destroyed.
				UnityEngine.Object.Destroy(cachedScreenshot);
			}

			uiService.CloseAllViews(UserInterface.CanvasType.Dialog, data.closeCallback);
		}

		public void OpenLegalAgreementDetails()
		{
			serviceAdapter.OpenPrivacyPolicy();
		}

		/// <summary>
		/// The capture completes later through the callback, so the texture is stored there instead
		/// of being returned.
		/// </summary>
		private void CaptureScreenshot()
		{
			feedbackPopup.CaptureScreenshotExternal(screenshot =>
			{
				// Caching has to be done here, because of async nature
				cachedScreenshot = screenshot;
			});
		}
	}
}

/*
 * Autosave version of the save session. It marks the context as an autosave before the base
 * PreEnter runs and calls the autosave service's cancel after entering. It turns off the base
 * close-all-UIs flag, appends a file postfix and removes the oldest autosaves after success.
 */
using UserInterface;

namespace Gamestate
{
	public class AutoSaveSessionGS : SaveSessionGS
	{
		protected override bool CloseAllUIsOnExitAndSuspend => false;

		public override void PreEnter()
		{
			context.SetIsAutoSave();
			base.PreEnter();
		}

		public override void PostEnter()
		{
			autoSaveService.CancelAutoSave();
			base.PostEnter();
		}

		protected override void ShowUI()
		{
			uiService.OpenView(CanvasType.SaveGame, "SaveGame", true, true);
		}

		protected override string GetSavegamePostfix()
		{
			return "-autosave";
		}

		protected override void OnSaveSessionSuccess()
		{
			base.OnSaveSessionSuccess();
			sessionService.RemoveOldestAutosaves();
		}

		public override void PreExit()
		{
			base.PreExit();
			uiService.CloseAllViews(CanvasType.SaveGame);
		}

	}
}

/*
 * One-step achievement with a maximum of 1 and no indicator interval: any Progress or
 * ProgressAbsolute call unlocks it through the base Unlock, whatever the amount, and MergeProgress
 * ignores the cloud value entirely.
 */
namespace Service.Achievement {
    public class SimpleAchievement : Achievement {
        public SimpleAchievement(string identifier) : base(identifier, 1, 0) {
        }

        public override void LogProgress(int amountOrItem = 0, string message = null) {
            // The log text always reports an unlock, since progress here only happens by
            // unlocking.
            message = $"[Achievement] Unlocked: {ToString()}";
            base.LogProgress(amountOrItem, message);
        }

        public override void MergeProgress(int cloudProgress, System.Action<Achievement> unlock, System.Action<string, int> storeProgress) {
        }

        public override void Progress(System.Action<Achievement> unlock, System.Action<Achievement, int> indicateProgress, System.Action<string, int> storeProgress, int amount = 1) {
            Unlock(unlock);
        }

        public override void ProgressAbsolute(System.Action<Achievement> unlock, System.Action<Achievement, int> indicateProgress, System.Action<string, int> storeProgress, int absoluteAmount) {
            Unlock(unlock);
        }
    }
}

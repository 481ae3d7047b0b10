/*
 * Counter achievement whose integer progress is mirrored to a named stat through storeProgress.
 * Progress adds an amount, ProgressAbsolute raises progress to a given value, and MergeProgress
 * reconciles it with a cloud value. Progress is clamped to maximumProgress, reaching it calls
 * unlock, and crossing a multiple of indicateInterval calls indicateProgress.
 */
using UnityEngine;

namespace Service.Achievement {
    public class CloudCountAchievement : Achievement {
        public CloudCountAchievement(string identifier, string attachedStatIdentifier, int maximumProgress = 1, int indicateInterval = 0) 
            : base(identifier, maximumProgress, indicateInterval) {
            this.attachedStatIdentifier = attachedStatIdentifier;
        }

        public override void LogProgress(int amountOrItem = 0, string message = null) {
            // The caller's message is replaced; since this runs after progress updates, the counts
            // shown are the new ones.
            message = $"[Achievement] Progress: {ToString()} +{amountOrItem} ({currentProgress} / {maximumProgress})";
            base.LogProgress(amountOrItem, message);
        }

        public void LogProgressAbsolute(int amountOrItem = 0, string message = null) {
            message = $"[Achievement] Progress: {ToString()} ={amountOrItem} ({currentProgress} / {maximumProgress})";
            base.LogProgress(amountOrItem, message);
        }

        public override void MergeProgress(int cloudProgress, System.Action<Achievement> unlock, System.Action<string, int> storeProgress) {
            // When local progress is ahead, it is pushed to the stat and unlock is not called.
            if(currentProgress > cloudProgress) {
                // Local progress is bigger
                storeProgress(attachedStatIdentifier, currentProgress);
                return;
            }

            // Cloud progress is bigger (which is the hopefully standard case)
            currentProgress = cloudProgress;

            // Reached on every merge where cloud is at or above maximum, e.g. local 3, cloud 5,
            // maximum 5 gives progress 5 and an unlock call.
            if(currentProgress >= maximumProgress) {
                wasUnlocked = true;
                unlock(this);
            }
        }

        public override void Progress(System.Action<Achievement> unlock, System.Action<Achievement, int> indicateProgress, System.Action<string, int> storeProgress, int amount = 1) {
            // Amounts below 1 are ignored, as are calls after unlock or once progress is at
            // maximum.
            if(!wasUnlocked && currentProgress < maximumProgress &&  amount >= 1) {
                // Integer division buckets progress per interval: interval 10, progress 8, amount
                // 5 gives indicators 0 then 1, so indicateProgress gets 10; with maximum 20, 18 +
                // 5 clamps to 20 and unlocks without indicating.
                lastIndicator = currentProgress / indicateInterval;
                currentProgress = Mathf.Min(currentProgress + amount, maximumProgress);
                currentIndicator = currentProgress / indicateInterval;

                if(currentProgress == maximumProgress) {
                    unlock(this);
                    wasUnlocked = true;
                } else if(currentIndicator > lastIndicator) {
                    indicateProgress.Invoke(this, currentIndicator * indicateInterval);
                }
                storeProgress(attachedStatIdentifier, currentProgress);
                LogProgress(amount);
            }
        }

        public override void ProgressAbsolute(System.Action<Achievement> unlock, System.Action<Achievement, int> indicateProgress, System.Action<string, int> storeProgress, int absoluteAmount) {
            // Absolutes at or below current progress are ignored; 30 with maximum 20 clamps to 20.
            if(!wasUnlocked && currentProgress < maximumProgress && absoluteAmount > currentProgress) {
                lastIndicator = currentProgress / indicateInterval;
                currentProgress = Mathf.Min(absoluteAmount, maximumProgress);
                currentIndicator = currentProgress / indicateInterval;

                if(currentProgress == maximumProgress) {
                    unlock(this);
                    wasUnlocked = true;
                } else if(currentIndicator > lastIndicator) {
                    indicateProgress(this, currentIndicator * indicateInterval);
                }
                storeProgress(attachedStatIdentifier, currentProgress);
                LogProgressAbsolute(absoluteAmount);
            }
        }
    }
}

/*
 * Checklist achievement in which each item is a bit in a Flags mask, and progress is the number of
 * distinct items done. Progress sets an item's bit once, counts it, unlocks at maximumProgress,
 * reports indicateInterval crossings and stores the whole mask as an int in the attached stat.
 * ProgressAbsolute routes to Progress, treating its value as an item index, and MergeProgress
 * unions the cloud mask with the local one.
 */
using System;
using UnityEngine;
using static UnityEngine.Mathf;

namespace Service.Achievement {
    public class CloudListAchievement : Achievement {
        public Flags flags;

        public CloudListAchievement(string identifier, string attachedStatIdentifier, int maximumProgress = 1, int indicateInterval = 0) 
            : base(identifier, maximumProgress, indicateInterval) {
            this.attachedStatIdentifier = attachedStatIdentifier;
            flags.UnsetAll();

            // Items are bit positions in an int, so 32 or more items only logs an error and
            // construction continues.
            if(maximumProgress >= 32) {
                Debug.LogError($"[Achievement::ctor] Achievement '{identifier}' uses more than 31 checklist items which is currently not supported.");
            }
        }

        public override void LogProgress(int amountOrItem = 0, string message = null) {
            message =
                $"[Achievement] Progress: {ToString()} completed item #{amountOrItem} ({currentProgress} / {maximumProgress})";
            base.LogProgress(amountOrItem, message);
        }

        public override string ToDetailedString() {
            return base.ToDetailedString() + $", Flags = {flags}";
        }

        public override void MergeProgress(int cloudFlagsAsInt, Action<Achievement> unlock, Action<string, int> storeFlags) {
            var localFlags = new Flags(cloudFlagsAsInt);
            // Despite its name, localFlags holds the cloud value; the union keeps items done on
            // either side, e.g. local 011 and cloud 110 give 111, count 3.
            flags = Flags.Union(flags, localFlags);

            currentProgress = Min(maximumProgress, flags.Count());

            // Only when the union holds bits the cloud lacked are unlock and storeFlags called; a
            // union equal to the cloud value changes progress silently.
            if(flags.Int != localFlags.Int) {
                if(currentProgress >= maximumProgress) {
                    unlock(this);
                    wasUnlocked = true;
                }

                // Store local flags in case they were different and progress was made while signed
                storeFlags(attachedStatIdentifier, flags.Int);
            }
        }

        public override void Progress(System.Action<Achievement> unlock, System.Action<Achievement, int> indicateProgress, System.Action<string, int> storeFlags, int item) {
            // Already-set items are ignored, so repeating an item never counts twice.
            if(!wasUnlocked && (!flags.IsSet(item))) {
                lastIndicator = currentProgress / indicateInterval;
                flags.Set(item);
                currentProgress = Min(currentProgress + 1, maximumProgress);
                currentIndicator = currentProgress / indicateInterval;

                if(currentProgress == maximumProgress) {
                    unlock(this);
                    wasUnlocked = true;
                } else if(currentIndicator > lastIndicator) {
                    indicateProgress.Invoke(this, currentIndicator * indicateInterval);
                }
                storeFlags(attachedStatIdentifier, flags.Int);
                LogProgress(item);
            }
        }

        public override void ProgressAbsolute(Action<Achievement> unlock, Action<Achievement, int> indicateProgress, Action<string, int> storeFlags, int item) {
            Progress(unlock, indicateProgress, storeFlags, item);
        }
    }
}

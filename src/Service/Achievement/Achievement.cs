/*
 * Holds one achievement's backend identifier, unlock flag and progress counters, and leaves the
 * progress rules to subclasses. Every state change goes out through callbacks that the caller
 * passes in, so the achievement itself never writes to a backend. Unlock fires its callback only
 * while the achievement is locked, and MergeUnlock reconciles the local flag with the unlock state
 * read from the cloud.
 */
using UnityEngine;

namespace Service.Achievement
{
	using System;
	using Framework.Services;

    public abstract class Achievement
    {
        public string identifier;
        public string attachedStatIdentifier;
        public bool wasUnlocked;
        /// <summary>
        /// Set during sync when the backend does not know this identifier; such achievements are
        /// left out of the synced counts.
        /// </summary>
        public bool notFoundInBackend;

        public int currentProgress;
        public int maximumProgress;
        public int indicateInterval;// the constructor overwrites this value with maximumProgress if it is not set
        public int lastIndicator;
        public int currentIndicator;
        
        /// <summary>
        /// With the default arguments the achievement is a single step, with maximumProgress 1 and
        /// indicateInterval 1.
        /// </summary>
        public Achievement(string identifier, int maximumProgress = 1, int indicateInterval = 0)
        {
            this.identifier = identifier;
            this.maximumProgress = maximumProgress;
            this.indicateInterval = indicateInterval;
            
            if (indicateInterval <= 0)
            {
                this.indicateInterval = maximumProgress;
            }
        }

        public abstract void Progress(Action<Achievement> unlock, Action<Achievement, int> indicateProgress,  Action<string, int> storeProgress, int amount = 1);
        public abstract void ProgressAbsolute(Action<Achievement> unlock, Action<Achievement, int> indicateProgress, Action<string, int> storeProgress, int absoluteAmount);
        public abstract void MergeProgress(int cloudProgress, Action<Achievement> unlock, Action<string, int> storeProgress);

        /// <summary>
        /// Fills progress to the maximum and calls the callback while wasUnlocked is still false,
        /// then sets the flag.
        /// </summary>
        public void Unlock(Action<Achievement> unlock)
        {
            if (!wasUnlocked)
            {
                currentProgress = maximumProgress;
                LogProgress(message: $"Unlocking: {identifier}");
                unlock(this);
                wasUnlocked = true;
            }
        }

        /// <summary>
        /// A local unlock wins over a locked cloud state: the callback sends the unlock again and
        /// the flag stays true. In every other case the cloud value is adopted, so local false with
        /// cloud true gives true.
        /// </summary>
        public void MergeUnlock(bool cloudUnlocked, Action<Achievement> unlock)
        {
            if (wasUnlocked && !cloudUnlocked)
            {
                unlock(this);
                wasUnlocked = true;
                return;
            }

            wasUnlocked = cloudUnlocked;
        }

        protected int Min(int a, int b)
        {
            return Mathf.Min(a, b);
        }

        public virtual string ToDetailedString()
        {
            string res = $"Achievement '{identifier}': " + (wasUnlocked ? "Unlocked" : "Locked");

            // Single-step achievements show no counter; 3 of 10 gives "Achievement 'x': Locked,
            // 3/10".
            if (maximumProgress > 1)
            {
                res += $", {currentProgress}/{maximumProgress}";
            }

            return res;
        }

        /// <summary>
        /// Unlock calls this with a message; here it does nothing unless overridden.
        /// </summary>
        public virtual void LogProgress(int amountOrItem = 0, string message = null)
        {           
        }

        public override string ToString()
        {
            return $"{ToDetailedString()} [{base.ToString()}]";
        }
    }
}

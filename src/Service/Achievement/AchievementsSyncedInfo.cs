/*
 * Plain mutable holder of a sync flag and two integer counts.
 */
namespace Service.Achievement {
    public class AchievementsSyncedInfo {
        public bool isSynced;
        public int unlocked;
        public int count;
    }
}

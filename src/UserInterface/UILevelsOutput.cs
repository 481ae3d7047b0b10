/*
 * Drives a row of level pips. One method fills the row from a normalized value, and the other
 * marks pips at the end of the row as disabled.
 */
using UnityEngine;

namespace UserInterface
{
    public class UILevelsOutput : UIValueOutput
    {
        [SerializeField] private UILevelElement[] levels;

        /// <summary>
        /// The level is expected as a fraction of the full row. For example, 0.5 with 5 pips gives
        /// ceil(2.5) = 3, which lights the first three pips.
        /// </summary>
        public void SetActiveLevel(float level)
        {
            if (levels == null || levels.Length == 0)
            {
                return;
            }

            var lengthLevel = levels.Length;
            var newLevel = Mathf.CeilToInt(level * lengthLevel);
            
            for (int i = 0; i < lengthLevel; i++)
            {
                levels[i].SetActiveLevel(i < newLevel);
            }
        }
        /// <summary>
        /// Disables the given number of pips counted from the end of the row. For example, 2 with 5
        /// pips turns 5 into the threshold 3, which disables indices 3 and 4.
        /// </summary>
        public void SetDisabledLevel(int level)
        {
            if (levels == null || levels.Length == 0)
            {
                return;
            }

            var lengthLevel = levels.Length;
            level = lengthLevel - level;

            for (int i = 0; i < lengthLevel; i++)
            {
                levels[i].SetDisabledLevel(i >= level);
            }
        }
    }
}

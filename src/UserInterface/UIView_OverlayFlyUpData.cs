using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Data of the fly-up text overlay: a short localized message that rises from the pointer.
    /// </summary>
    public class UIView_OverlayFlyUpData
    {
        public Color textColor;
        public int locaKey;

        /// <summary>
        /// Starts the text at the terrain position under the pointer and keeps it there in the
        /// world, instead of at the pointer's screen position.
        /// </summary>
        public bool usePointerWorldPosition;
    }
}

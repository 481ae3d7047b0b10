using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// One tutorial message for the tutorial info view. The tutorial service queues these and
    /// shows each identifier only once.
    /// </summary>
    public class UIVIEW_Tutorial_InfoData
    {
        /// <summary>
        /// Names the message (for the "already shown" record) and the image loaded for it; may be
        /// empty.
        /// </summary>
        public string identifier;

        public int headlineLocaHash;
        public int messageLocaHash;

        /// <summary>
        /// Which corner or edge of the box sits at its position.
        /// </summary>
        public TextAnchor alignment;

        /// <summary>
        /// The position of the box in viewport coordinates, used when no entity is followed.
        /// </summary>
        public Vector2 viewportPosition;

        /// <summary>
        /// The kind of entity the box follows; noEntity places it at viewportPosition.
        /// </summary>
        public EZ2EnumPool.TutorialEntityEnum entityType;
    }
}

using UnityEngine;

namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Shows a tutorial info popup.
    /// </summary>
    [System.Serializable]
    public class TutorialInfoConsequence : Consequence
    {
        /// <summary>
        /// Identifies the popup and its image.
        /// </summary>
        public string identifier;

        /// <summary>
        /// Localization hashes of the popup's texts.
        /// </summary>
        public int headline;
        public int message;

        /// <summary>
        /// What the popup points at.
        /// </summary>
        public EZ2EnumPool.TutorialEntityEnum entityType;
        public TextAnchor alignment;
        public Vector2 viewportPosition;
    }
}

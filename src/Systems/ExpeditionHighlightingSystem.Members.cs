
/*
 * Declares ExpeditionHighlightingSystem's only state, a HighlightingColor kept as glimmerColor.
 */
namespace Systems
{
    public partial class ExpeditionHighlightingSystem
    {
        private Components.HighlightingComponent.HighlightingColor glimmerColor;
    }
}

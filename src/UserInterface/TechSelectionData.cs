using Data.Technology;

namespace UserInterface
{
    /// <summary>
    /// Sent to the research view when a technology cell is selected or deselected.
    /// </summary>
    public class TechSelectionData
    {
        public TechnologyBase tech;
        public bool select;
    }
}

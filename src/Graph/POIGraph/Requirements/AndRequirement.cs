using System.Collections.Generic;

namespace Graph.POIGraph.Requirements
{
    /// <summary>
    /// Holds when every listed requirement holds; an empty list holds.
    /// </summary>
    [System.Serializable]
    public class AndRequirement : Requirement
    {
        public List<Requirement> andRequirements = new List<Requirement>();

        /// <summary>
        /// Cachable when every listed requirement is.
        /// </summary>
        public override bool Cachable
        {
            get
            {
                for (int i = 0, count = andRequirements.Count; i < count; i++)
                {
                    if (!andRequirements[i].Cachable)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}

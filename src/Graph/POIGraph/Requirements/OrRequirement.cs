using System.Collections.Generic;

namespace Graph.POIGraph.Requirements
{
    /// <summary>
    /// Holds when any listed requirement holds.
    /// </summary>
    [System.Serializable]
    public class OrRequirement : Requirement
    {
        public List<Requirement> orRequirements = new List<Requirement>();

        /// <summary>
        /// Cachable when every listed requirement is.
        /// </summary>
        public override bool Cachable
        {
            get
            {
                for (int i = 0, count = orRequirements.Count; i < count; i++)
                {
                    if (!orRequirements[i].Cachable)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}

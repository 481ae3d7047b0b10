using System.Collections.Generic;

namespace Debugging
{
    /// <summary>
    /// A class that displays a list of building names from their IDs, inheriting from `DebugList`.
    /// </summary>
    public class DebugBuildingsList : DebugList
    {
        public DebugBuildingsList(List<int> input) : base(input)
        {
        }


/// <summary>
/// Delegates to the building table, so unmapped IDs appear as "Unknown-ID:" plus the number.
/// </summary>
protected override string GetFromId(int id)
        {
            return DEBUGONLY_Buildings.GetStringFromId(id);
        }
    }
}

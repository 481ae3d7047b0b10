using System.Collections.Generic;

namespace Debugging
{
    /// <summary>
    /// Wraps a list of IDs and yields their names through GetFromId, which subclasses bind to one
    /// lookup table.
    /// </summary>
    public abstract class DebugList : List<string>
    {
        /// <summary>
        /// Kept by reference, not copied, so later changes to the caller's list show up on the next
        /// read. A null input fails only when Resources is read.
        /// </summary>
        private List<int> inputList;

        private List<string> data = new List<string>();

        public DebugList(List<int> input)
        {
            inputList = input;
        }

        /// <summary>
        /// Rebuilds on every read into the same list instance, so a reference kept from an earlier
        /// read changes on the next one.
        /// </summary>
        public List<string> Resources
        {
            get
            {
                data.Clear();
                for (int index = 0, count = inputList.Count; index < count; index++)
                {
                    data.Add(GetFromId(inputList[index]));
                }
                return data;
            }
        }

        protected abstract string GetFromId(int id);
    }

    /// <summary>
    /// This class extends `DebugList` and provides a way to display resource names from their respective IDs in the game's UI.
    /// </summary>
    public class DebugResourceList : DebugList
    {
        public DebugResourceList(List<int> input) : base(input)
        {
        }


/// <summary>
/// Delegates to the resource table, so unmapped IDs appear as "Unknown-ID:" plus the number.
/// </summary>
protected override string GetFromId(int id)
        {
            return DEBUGONLY_Resources.GetStringFromId(id);
        }
    }
}

using System.Collections.Generic;

namespace Debugging
{
    /// <summary>
    /// A static class that provides constants for various meshes in the game world.
    /// </summary>
    public static partial class DEBUGONLY_Meshes
    {
        /// <summary>
        /// Filled elsewhere in this partial class. The indexer writes used by the other tables
        /// overwrite rather than throw, so a repeated ID keeps the last name.
        /// </summary>
        public static Dictionary<int, string> Meshes2String = new Dictionary<int, string>();


/// <summary>
/// Returns the stored name, or "Unknown-ID:" plus the number for an ID never added, e.g. 7 gives
/// "Unknown-ID:7".
/// </summary>
public static string GetStringFromId(int id)
        {
            if (Meshes2String.TryGetValue(id, out var result))
            {
                return result;
            }
            return "Unknown-ID:" + id;
        }
    }
}

/*
 * Gives random IDs dense indices 0, 1, 2 in the order Add first sees them, and maps them both
 * ways. Add writes both dictionaries together. Lookups of unknown keys log and return a fallback
 * value instead of throwing.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Service.Asset
{
    public class AssetsLUT
    {
        public int Count { get { return idx2RandomId.Count; } }

        protected Dictionary<int, int> idx2RandomId = new Dictionary<int, int>();
        protected Dictionary<int, int> randomId2Idx = new Dictionary<int, int>();


        public AssetsLUT()
        {
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetRandomIDFromIdx(int idx)
        {
            if (idx2RandomId.TryGetValue(idx, out int randomID))
            {
                return randomID;
            }
            // An unknown index is returned unchanged, so a caller that already holds a random ID
            // gets that same value back.
            Debug.LogWarning($"Couldnot find idx:{idx}! Is it already randomID? Using it as output!");
            return idx;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetIdxFromRandomID(int randomID)
        {
            if(!randomId2Idx.ContainsKey(randomID))
            {
                Framework.Logger.Error("randomId2Idx does not contain Idx for " + randomID.ToString());
                // -1 means the random ID was never added, so callers must check for it before
                // using the result as an index.
                return -1;
            }
            int idx = randomId2Idx[randomID];
            return idx;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool ContainsRandomID(int randomID)
        {   
            return randomId2Idx.ContainsKey(randomID);
        }

        public (int idx, bool added) Add(int randomId)
        {
            if(randomId2Idx.TryGetValue(randomId, out int idx))
            {
                return (idx, false);
            }
            // The new index equals the current entry count: after adding IDs 905 and 17, the next
            // new ID gets 2. A repeated ID returns its first index with added set to false.
            idx = idx2RandomId.Count;
            randomId2Idx[randomId] = idx;
            idx2RandomId[idx] = randomId;
            return (idx, true);
        }
    }
}

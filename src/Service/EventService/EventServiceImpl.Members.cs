using System;
using System.Collections.Generic;
using Graph.EventGraph.Consequences;
using Graph.EventGraph.Data;

namespace Service.EventService
{
    public partial class EventServiceImpl
    {
        /// <summary>
        /// Finds the first consequence of type T in the list; false (and null) when there is none.
        /// </summary>
        private bool GetConsequence<T>(List<Consequence> consequences, out T consequence) where T : Consequence
        {
            if (consequences != null)
            {
                for (int i = 0, count = consequences.Count; i < count; i++)
                {
                    if (consequences[i] is T match)
                    {
                        consequence = match;
                        return true;
                    }
                }
            }

            consequence = null;
            return false;
        }

        /// <summary>
        /// Removes every item whose chain lacks one of the given flags, or has no flag data of type
        /// TData that the filter accepts.
        /// </summary>
        private void FilterEventItems<TItem, TData>(EventFlag eventFlags, IEventService.EventChainTypeFlagFilter<TData> filter, List<TItem> items, Func<TItem, EventFlag> getFlags, Func<TItem, List<EventFlagData>> getFlagData) where TData : EventFlagData
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                TItem item = items[i];
                if (!getFlags(item).HasFlag(eventFlags) || !HasMatchingFlagData(getFlagData(item), filter))
                {
                    items.RemoveAt(i);
                }
            }
        }

        private static bool HasMatchingFlagData<TData>(List<EventFlagData> flagData, IEventService.EventChainTypeFlagFilter<TData> filter) where TData : EventFlagData
        {
            if (flagData == null)
            {
                return false;
            }

            for (int i = 0, count = flagData.Count; i < count; i++)
            {
                if (flagData[i] is TData data && filter(data))
                {
                    return true;
                }
            }

            return false;
        }
    }
}

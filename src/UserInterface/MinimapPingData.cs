using System.Collections.Generic;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Ping markers to add to and remove from a minimap, by world position; either list may be
    /// null.
    /// </summary>
    public class MinimapPingData
    {
        public List<Vector3> addPings;
        public List<Vector3> removePings;
    }
}

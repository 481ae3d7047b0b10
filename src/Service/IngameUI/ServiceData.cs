/*
 * Plain mutable data: lists of Vector3 positions keyed by string, a list of ints, and an index
 * that starts at 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Service.IngameUI
{
    public class ServiceData
    {
        public Dictionary<string, List<Vector3>> minimapPingPositions = new Dictionary<string, List<Vector3>>();
        public List<int> specificZonesToOccupy = new List<int>();
        public int currentTransferAmountIndex = 1;
    }
}

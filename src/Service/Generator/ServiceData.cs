/*
 * Plain data class with one float field defaulting to 2.
 */
using UnityEngine;

namespace Service.Generator {
    public class ServiceData {
        public float floatValue = 2f;
    }
}

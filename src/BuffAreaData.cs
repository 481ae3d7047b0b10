/*
 * Serializable struct holding a single float radius value.
 */
using UnityEngine;

[System.Serializable]
public struct BuffAreaData {
    public float radius;
}

/*
 * Serializable struct of three values; the inspector limits floatValue to 0–10.95 and hides
 * intValue.
 */
using System;
using Leopotam.EcsLite;
using UnityEngine;


namespace Components {
    [Serializable]
    public struct GeneratorUnityComponetBase {
        [Range(0, 10.95f)]
        public float floatValue;

        [HideInInspector] public int intValue;

        public string stringValue;
    }
}

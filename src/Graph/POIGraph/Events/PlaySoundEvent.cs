using Data;
using UnityEngine;

namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Plays a sound at an interactable: its loop or one-shot sound, or overwriteAudio.
    /// </summary>
    [System.Serializable]
    public class PlaySoundEvent : POIEvent
    {
        public string interactable;

        /// <summary>
        /// Loop or one-shot (see SoundType).
        /// </summary>
        public int soundType;

        public bool overwrite;
        public int overwriteAudio;

        public AudioEffect audioEffect;
        public float minDistance;
        public float maxDistance;

        public bool overrideRolloff;
        public AnimationCurve customRolloff;
    }
}

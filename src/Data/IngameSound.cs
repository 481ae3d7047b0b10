using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// A sound effect, voice-over line or bark: all audio files that share one sound ID, each a
    /// variant of which one is picked at random when played. Clips are loaded on first use and
    /// unloaded by Kill.
    /// </summary>
    public class IngameSound : IComparable<IngameSound>
    {
        public int soundID;
        public List<SoundVariant> variants = new List<SoundVariant>();

        /// <summary>
        /// Played through the music mixer group instead of the sound effect group.
        /// </summary>
        public bool musicGroup;

        /// <summary>
        /// Time (Time.time) after which the loaded clips may be unloaded.
        /// </summary>
        public float killAfterTime;

        public class SoundVariant
        {
            public string filename;
            public AudioType audioType;

            /// <summary>
            /// Keep the clip compressed in memory.
            /// </summary>
            public bool compressed;

            /// <summary>
            /// Null until the file is loaded.
            /// </summary>
            public AudioClip audioClip;
            public float killAfterTime;
        }

        /// <summary>
        /// Adds the file as a variant. The extension gives the audio type; ogg and mp3 files stay
        /// compressed in memory, wav files do not. A "music" segment in the underscore-separated
        /// name (e.g. "ambient_music_01") sends the sound to the music group.
        /// </summary>
        public void AddFilenameAndExtractMetaData(string filePath, string fileNameWithoutExtension)
        {
            string extension = Path.GetExtension(filePath).ToLowerInvariant();
            AudioType audioType;
            switch (extension)
            {
                case ".wav":
                    audioType = AudioType.WAV;
                    break;
                case ".mp3":
                    audioType = AudioType.MPEG;
                    break;
                default:
                    audioType = AudioType.OGGVORBIS;
                    break;
            }

            variants.Add(new SoundVariant
            {
                filename = filePath,
                audioType = audioType,
                compressed = audioType != AudioType.WAV,
            });

            foreach (string segment in fileNameWithoutExtension.Split('_'))
            {
                if (string.Equals(segment, "music", StringComparison.OrdinalIgnoreCase))
                {
                    musicGroup = true;
                }
            }
        }

        /// <summary>
        /// Unloads the clips of all variants; they are loaded again on the next use.
        /// </summary>
        public void Kill()
        {
            foreach (SoundVariant variant in variants)
            {
                if (variant.audioClip != null)
                {
                    UnityEngine.Object.Destroy(variant.audioClip);
                    variant.audioClip = null;
                }
            }
        }

        /// <summary>
        /// Orders sounds by the time they may be unloaded.
        /// </summary>
        public int CompareTo(IngameSound other)
        {
            if (other == null)
            {
                return 1;
            }

            return killAfterTime.CompareTo(other.killAfterTime);
        }
    }
}

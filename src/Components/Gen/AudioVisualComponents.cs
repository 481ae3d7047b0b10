// Sounds, lights and particle effects attached to entities.
using System;
using UnityEngine;

namespace Components
{
    /// <summary>
    /// Conditions under which an ambient sound stays silent.
    /// </summary>
    [Flags]
    public enum DisabledOn
    {
        None = 0,
        Drought = 1,
    }

    /// <summary>
    /// Looping sounds an entity plays where it stands: its ambient sound and the sound of its
    /// animation.
    /// </summary>
    public struct AudioAmbientComponent
    {
        public int ambientSoundHash;
        public int animSoundHash;
        public DisabledOn ambientDisabledOn;
        public DisabledOn animDisabledOn;

        public int SoundHash => ambientSoundHash;

        public int AnimSoundHash => animSoundHash;
    }

    /// <summary>
    /// The sound played when the entity is clicked.
    /// </summary>
    public struct AudioOnClickComponent
    {
        public int SoundHash;
    }

    /// <summary>
    /// Engine sounds of a vehicle and the source they play on.
    /// </summary>
    public struct AudioVehicleComponent
    {
        public AudioSource audioSource;
        public int idleAudio;
        public int drivingAudio;
        public int startDrivingOneShotAudio;
        public int stopDrivingOneShotAudio;
    }

    /// <summary>
    /// Lights placed relative to the entity, and the light objects created for them.
    /// </summary>
    public struct LightsComponent
    {
        public struct LightData
        {
            public Vector3 localPosition;

            /// <summary>
            /// Euler angles in degrees.
            /// </summary>
            public Vector3 localRotation;

            public Vector3 color;
            public LightType lightType;
            public float lumen;
            public float range;
            public float innerSpotAngle;
            public float outerSpotAngle;
        }

        public LightData[] lights;
        public CustomLight[] lightGOs;
    }

    /// <summary>
    /// Particle effects placed relative to the entity, and the effect objects created for them.
    /// </summary>
    public struct EffectComponent
    {
        public struct EffectData
        {
            public int effectDataID;
            public Vector3 localPosition;
            public Quaternion localRotation;
            public Vector3 scale;
        }

        public EffectData[] effects;
        public MeshParticleEffect[] effectGOs;
    }
}

/*
 * Declares the audio service contract: music modes, per-channel volume getters and setters, and
 * playback and stopping of 3D, 2D, UI, voice-over and bark sounds. It also covers ambient updates
 * driven by a query for entities near the listener. Sound options travel as one int bitmask. Its
 * low five bits hold a subtype and the bits above hold behaviour flags. Setup, Tick and
 * UpdateAmbientSounds are the entry points for initialisation and periodic updates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Data;
using Framework;
using Framework.Services;
using Generator;
using Service.CoarseGrid;
using SharedData;
using UnityEngine;

namespace Service.Audio
{
    [EZService]
    public interface IAudioService : IService
    {
        /// <summary>
        /// The mask keeps only bits 0 to 4, so a subtype can range from 0 to 31. For example,
        /// SO_LOOP | SO_FADEIN | SO_SUBTYPE_VEHICLE is 32 + 2048 + 4 = 2084, and 2084 &amp;
        /// SO_SUBTYPE_MASK gives back 4.
        /// </summary>
        public const int SO_SUBTYPE_MASK = 31;
        public const int SO_SUBTYPE_ENV_SKY = 0;
        public const int SO_SUBTYPE_ENV_GROUND = 1;
        public const int SO_SUBTYPE_ENV_EXPEDITION_ENTITY = 2;
        public const int SO_SUBTYPE_ENV_EXPEDITION_AMBIENT = 3;
        public const int SO_SUBTYPE_VEHICLE = 4;
        public const int SO_SUBTYPE_BUILDING_AMBIENT = 5;
        public const int SO_SUBTYPE_BUILDING_ANIMATION = 6;

        /// <summary>
        /// Flags start at bit 5, just above the subtype range, and combine with bitwise OR. The
        /// PlaySound3D default of SO_LOOP alone carries subtype 0, which is SO_SUBTYPE_ENV_SKY.
        /// </summary>
        public const int SO_LOOP = 1 << 5;
        public const int SO_RANDOMSTART = 1 << 6;
        public const int SO_DONT_CLEANUP = 1 << 7;
        public const int SO_FORCE_CLEANUP = 1 << 8;
        public const int SO_ADD_SOURCE_TO_ENTITY = 1 << 9;
        public const int SO_DONTSTOP_SOURCE_ON_PLAY = 1 << 10;
        public const int SO_FADEIN = 1 << 11;

        AudioListener AudioListener { get; }

        MusicMode GetMusicMode();
        void LogCurrentIngameMusic();
        void EnterMusicMode(MusicMode mode);

        void Setup();
        void Tick(float unscaledDt, bool updateAmbientSounds = true);

        void SetVolumeMaster(float newVolume, float maxDb = 0);
        float GetVolumeMaster();

        void SetVolumeMusic(float newVolume, float maxDb = 0);
        float GetVolumeMusic();

        void SetVolumeUISFX(float newVolume, float maxDb = 0);
        float GetVolumeUISFX();

        void SetVolumeIngameSFX(float newVolume, float maxDb = 0);
        float GetVolumeIngameSFX();

        void SetVolumeVoice(float newVolume, float maxDb = 0);
        float GetVolumeVoice();

        void SetVolumeRain(float newVolume, float maxDb = 0, bool global = true);
        float GetVolumeRain(bool global = true);

        void SetVolumeGeiger(float newVolume, float maxDb = 0);
        float GetVolumeGeiger();

        void SetVolumes(bool master, bool music, bool voice, bool ingamesfx, bool uisfx, bool environmentsfx, float volume);

        /// <summary>
        /// The two overloads differ by the explicit volume argument. Both default entity to -1 and
        /// both distances to 0.
        /// </summary>
        void PlaySound3D(Vector3 position, int soundID, int options = SO_LOOP, int entity = -1, AudioEffect effect = AudioEffect.Off, float minDistance = 0, float maxDistance = 0, AnimationCurve customCurve = null);
        void PlaySound3D(Vector3 position, int soundID, float volume, int options = SO_LOOP, int entity = -1, AudioEffect effect = AudioEffect.Off, float minDistance = 0, float maxDistance = 0, AnimationCurve animationCurve = null);
        void StopSound3D(int soundID, bool fadeOut = false);
        void StopAllSound3D();

        void PlaySound2D(int soundID, AudioEffect effect = AudioEffect.Off);
        void StopSound2D();

        void PlaySoundUI(int soundID, bool clip = true);
        void PlaySoundUIOnClick(int soundID, bool clip = true);

        void PlayVoiceOver(int soundID, AudioEffect effect = AudioEffect.Off);
        void PlayVoiceOverByEntity(int soundID, int entity, AudioEffect effect = AudioEffect.Off);
        void PlayVoiceOverByIngameCharacter(int soundID, IngameCharacter ingameCharacter, AudioEffect effect = AudioEffect.Off);

        void PlayBark(int soundID, AudioEffect effect = AudioEffect.Off);
        void PlayBarkByEntity(int soundID, int entity, AudioEffect effect = AudioEffect.Off);
        void PlayBarkByIngameCharacter(int soundID, IngameCharacter ingameCharacter, AudioEffect effect = AudioEffect.Off);

        Task __PlaySound(AudioSource source, IngameSound sound, bool oneShot, float minDistance = 0, float maxDistance = 0, int options = 0);
        void StopVoice();
        void UpdateAmbientSounds(Transform transform = null);
        bool IsVoiceOverPlaying();
        /// <summary>
        /// One result of the nearest-entity query: the squared distance from the query position,
        /// the entity, its definition and its grid cell. Equality compares sqrDistance, entity and
        /// gridPos, but not entityDef, so two records that differ only in definition count as
        /// equal.
        /// </summary>
        public struct DistanceEntity : IEqualityComparer<DistanceEntity>, IEquatable<DistanceEntity>
        {
            public float sqrDistance;
            public int entityDef;
            public int entity;
            public GridPos gridPos;

            public DistanceEntity(int entityDef, int entity, float sqrDistance, GridPos gridPos)
            {
                this.sqrDistance = sqrDistance;
                this.entityDef = entityDef;
                this.entity = entity;
                this.gridPos = gridPos;
            }

            public bool Equals(DistanceEntity x, DistanceEntity y)
            {
                return x.sqrDistance == y.sqrDistance && x.entity == y.entity && x.gridPos.Equals(y.gridPos);
            }

            public bool Equals(DistanceEntity other)
            {
                return Equals(this, other);
            }

            /// <summary>
            /// The hash multiplies the hashes of the receiving instance's sqrDistance, entity and
            /// gridPos, the same three fields that Equals compares.
            /// </summary>
            public int GetHashCode(DistanceEntity obj)
            {
                return this.sqrDistance.GetHashCode() * this.entity.GetHashCode() * this.gridPos.GetHashCode();
            }
        };
        /// <summary>
        /// Returns nearby entities as DistanceEntity records for the given position, each carrying
        /// a squared distance rather than a plain distance.
        /// </summary>
        GrowableStructArray<DistanceEntity> _QueryNearestEntityDefinitionsToAudioListener(Vector3 position);
        AudioServiceImpl.SoundSource3D GetAudioSourceForEntity(int entity);
        void __ForceNextIngameMusic();
        /// <summary>
        /// The values are set explicitly from 0 to 4, and None is 0, so a default-initialised
        /// MusicMode reads as None.
        /// </summary>
        public enum MusicMode
        {
            None = 0,
            Menu = 1,
            Ingame = 2,
            IngameDrought = 3,
            IngameExpedition = 4
        }
    }


}

using Components;
using Data;
using Leopotam.EcsLite;
using Service.CoarseGrid;
using UnityEngine;

namespace Service.Audio
{
    public partial class AudioServiceImpl
    {
        /// <summary>
        /// Bytes of the sound clips loaded so far; past SOUND_CACHE_MIN_SIZE_FOR_CLEANUP_BYTES the
        /// cache is cleaned up on the next tick.
        /// </summary>
        static class CacheStatistics
        {
            public static ulong currentCacheSizeInBytes;
        }

        /// <summary>
        /// Queues a 3D sound with the given volume; it starts on the next Tick. Options with SO_LOOP
        /// make it a looping request, otherwise it plays once. A sound with an owner entity keeps its
        /// source registered for that entity until StopAmbientSound.
        /// </summary>
        public void PlaySound3D(Vector3 position, int soundID, float volume, int flags = 0b100000, int entity = 0, AudioEffect effect = AudioEffect.Off, float minDistance = 0f, float maxDistance = 0f, AnimationCurve animationCurve = null)
        {
            if (!this.audioEnabled) { return; }

            soundrequests.Enqueue(new SoundRequest
            {
                type = (flags & IAudioService.SO_LOOP) != 0 ? SoundRequest.SoundType.Sound3DLoop : SoundRequest.SoundType.Sound3D,
                soundID = soundID,
                position = position,
                entity = entity,
                effect = effect,
                minDistance = minDistance,
                maxDistance = maxDistance,
                options = flags,
                volume = volume,
                animationCurve = animationCurve,
            });
        }

        /// <summary>
        /// Plays one queued request on the source of its kind. Unknown sounds are skipped.
        /// </summary>
        void ProcessSoundRequest(SoundRequest request)
        {
            switch (request.type)
            {
                case SoundRequest.SoundType.Sound3D:
                case SoundRequest.SoundType.Sound3DLoop:
                    PlayRequestedSound3D(request);
                    return;
                case SoundRequest.SoundType.Voice:
                case SoundRequest.SoundType.Bark:
                    PlayRequestedVoice(request);
                    return;
                case SoundRequest.SoundType.Environment:
                    if (assetService.GetIngameSound(request.soundID) != null)
                    {
                        PlayEnvironmentSound(request.soundID, audioSettings.soundOptionFadeInTime);
                    }
                    return;
            }

            var sound = assetService.GetIngameSound(request.soundID);
            if (sound == null || sound.variants.Count == 0)
            {
                return;
            }

            switch (request.type)
            {
                case SoundRequest.SoundType.Sound2D:
                    _ = __PlaySound(audioSourceIngameSFX, sound, true);
                    break;
                case SoundRequest.SoundType.UI:
                    // Played on the source itself, so it cuts off the UI sound before it.
                    _ = __PlaySound(audioSourceUISFX, sound, false);
                    break;
                case SoundRequest.SoundType.UIClip:
                    _ = __PlaySound(audioSourceUISFX, sound, true);
                    break;
                case SoundRequest.SoundType.UI_OnClick:
                    _ = __PlaySound(audioSourceUIClick, sound, true);
                    break;
            }
        }

        /// <summary>
        /// Takes a pooled 3D source, places it at the request position and plays the sound there.
        /// With all sources in use the request is dropped.
        /// </summary>
        void PlayRequestedSound3D(SoundRequest request)
        {
            var sound = assetService.GetIngameSound(request.soundID);
            if (sound == null || sound.variants.Count == 0)
            {
                return;
            }

            var src3d = GetFreeSoundSource3D();
            if (src3d == null)
            {
                return;
            }

            bool hasOwner = request.entity != 0 && request.entity != -1;
            src3d.inUse = true;
            src3d.soundID = request.soundID;
            src3d.entity = hasOwner ? request.entity : -1;

            var source = src3d.source;
            source.transform.position = request.position;
            source.volume = request.volume;
            source.SetCustomCurve(AudioSourceCurveType.CustomRolloff, request.animationCurve ?? oneShotRolloff);

            if (hasOwner)
            {
                playingEntities[request.entity] = src3d;

                // A vehicle keeps the source in its audio component; StopAmbientSound clears it again.
                if ((request.options & IAudioService.SO_ADD_SOURCE_TO_ENTITY) != 0 && EcsWorld.IsPackedEntityAlive(request.entity))
                {
                    var world = (IGlobalEcsWorld)EcsWorld.GetPackedWorld(request.entity);
                    if (world.HasAudioVehicleComponent(request.entity))
                    {
                        world.GetAudioVehicleComponent(request.entity).audioSource = source;
                    }
                }
            }

            float maxDistance = request.maxDistance > 0f ? request.maxDistance : AMBIENTSOUND_ONESHOT_MAX_RANGE;
            PlaySound3D(src3d, sound, request.type == SoundRequest.SoundType.Sound3D, request.minDistance, maxDistance, request.options);
        }

        /// <summary>
        /// Plays a voice-over or a bark of the request's character on the voice source. A voice-over
        /// cuts off the voice before it; a bark starts the bark cooldown.
        /// </summary>
        async void PlayRequestedVoice(SoundRequest request)
        {
            bool isBark = request.type == SoundRequest.SoundType.Bark;
            var character = assetService.GetCharacter(request.characterId);
            var sound = isBark
                ? assetService.GetBark(request.soundID, currentLanguageCode, character.fileName, FALLBACK_LANGUAGE_CODE)
                : assetService.GetVoiceOverSound(request.soundID, currentLanguageCode, character.fileName, FALLBACK_LANGUAGE_CODE);

            if (sound != null && sound.variants.Count > 0)
            {
                if (!isBark)
                {
                    audioSourceVoice.Stop();
                }

                await __PlaySound(audioSourceVoice, sound, false);

                if (isBark)
                {
                    currentBarkCooldown = BARK_COOLDOWN;
                }
            }

            // From here on audioSourceVoice.isPlaying tells whether a voice is running.
            if (!isBark)
            {
                voiceOverRequested = false;
            }
            anyVoiceRequested = false;
        }

        /// <summary>
        /// The ground loop follows what lies under the screen centre. Zoom 0 is fully out and 1
        /// fully in: the sky fades out up to startZoomSky, the ground fades in from startZoomGround
        /// and is lowered near ambient buildings. Sandstorm and rain fade in and out over time; until
        /// they reach their targets the update runs again on the next tick.
        /// </summary>
        void UpdateEnvironmentSound(float unscaledDt)
        {
            int groundSound = FindGroundAudio();
            if (assetService.GetIngameSound(groundSound) != null)
            {
                PlayEnvironmentSound(groundSound, audioSettings.soundOptionFadeInTime);
            }

            float zoom = gameplayCamera.GetCurrentZoom();
            audioZoombasedVolumeSky = 1f - Mathf.Clamp01(zoom * normalizeFactorSky);
            audioZoombasedVolumeGround = Mathf.Clamp01((zoom - startZoomGround) * normalizeFactorGround);
            volumeTargetSky = audioZoombasedVolumeSky * skyMaxVolume;
            volumeTargetGround = audioZoombasedVolumeGround * groundMaxVolume * audioSourceEnvironmentGroundLowerFactor;
            SetVolumeIngameEnvSky(volumeTargetSky);
            SetVolumeIngameEnvGround(volumeTargetGround);

            volumeTargetSandstorm = inSandstorm ? 1f : 0f;
            volumeTargetRain = inRain ? 1f : 0f;
            float step = unscaledDt * INGAMEMUSIC_FADE_TIME_FACTOR;
            audioZoombasedVolumeSandstorm = Mathf.MoveTowards(audioZoombasedVolumeSandstorm, volumeTargetSandstorm, step);
            audioZoombasedVolumeRain = Mathf.MoveTowards(audioZoombasedVolumeRain, volumeTargetRain, step);
            SetVolumeSandstorm(audioZoombasedVolumeSandstorm);
            SetVolumeRain(audioZoombasedVolumeRain, 0f, false);

            if (audioZoombasedVolumeSandstorm != volumeTargetSandstorm || audioZoombasedVolumeRain != volumeTargetRain)
            {
                updateEnvironmentSounds = true;
            }
        }

        /// <summary>
        /// The entry of nearestEntites for this entity definition in this grid cell; a new entry
        /// starts with entity 0, so the first candidate always takes it.
        /// </summary>
        ref IAudioService.DistanceEntity FindOrCreate(int entityDef, GridPos gridPos)
        {
            for (int i = 0; i < nearestEntites.Count; i++)
            {
                ref var entry = ref nearestEntites.data[i];
                if (entry.entityDef == entityDef && entry.gridPos.Equals(gridPos))
                {
                    return ref entry;
                }
            }

            nearestEntites.Add(new IAudioService.DistanceEntity(entityDef, 0, 0f, gridPos));
            return ref nearestEntites.data[nearestEntites.Count - 1];
        }
    }
}

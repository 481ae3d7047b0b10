/*
 * Drives vehicle sounds each frame. Run does three things in a fixed order. It measures driving
 * vehicles that have no audio source against the listener's distance. It moves the audio sources
 * of driving vehicles that have one to their entity's position. It plays start and stop sounds as
 * vehicles enter or leave a tag-based filter. PreInit must build the filters and Init must read
 * the listener and audio settings before the first Run, since all three steps depend on them.
 */
using Components;
using Data;
using Framework.Services;
using Leopotam.EcsLite;
using Modsettings;
using Service.Asset;
using Service.Audio;
using Service.EntityManager;
using Service.GameplayCamera;
using UnityEngine;
using Utils.ECS;

namespace Systems
{
    public class AudioSystem : DefaultSystem<EcsWorld>
    {
        [InjectService]
        private IAudioService audioService;
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private IGameplayCameraService gamePlayCamera;
        EcsFilter<NoFilterData> filter_vehiclePlayingAudioSources;
        EcsFilter<NoFilterData> filter_vehicleMovingWithoutAudioSource;
        EcsFilter<NoFilterData> filter_vehicleStartStop;
        FilterInOutData startStopVehicles;
        GameObject audioListener;
        float vehicleListenerCheckDistanceSQR;
        ModAudio audioSettings;

        public AudioSystem(EcsWorld world) : base(world)
        {

        }

        public override void PreInit(EcsSystems systems)
        {
            // Selects driving vehicles whose transform changed this frame but that are not yet
            // tagged as having an audio source; only these are measured against the listener.
            filter_vehicleMovingWithoutAudioSource = world.Filter<TransformComponent>().Inc<AudioVehicleComponent>().Inc<TransformChangedComponent>().TagsSet(EntityFlags.TAG_AUDIO_UNIT_IS_DRIVING).TagsNotSet(EntityFlags.TAG_AUDIO_UNIT_IS_DRIVING_WITH_AUDIO_SOURCE).End();
            // Requiring both tags limits the position updates to driving vehicles that already own
            // an audio source and moved this frame.
            filter_vehiclePlayingAudioSources = world.Filter<TransformComponent>().Inc<AudioVehicleComponent>().Inc<TransformChangedComponent>().TagsSet(EntityFlags.TAG_AUDIO_UNIT_IS_DRIVING | EntityFlags.TAG_AUDIO_UNIT_IS_DRIVING_WITH_AUDIO_SOURCE).End();
            filter_vehicleStartStop = world.Filter<TransformComponent>().Inc<AudioVehicleComponent>().TagsSet(4128ul).End();
            // EnableInOut makes the filter record entities that enter it in an added queue and
            // entities that leave it in a removed queue; HandleStartStopSounds drains both.
            startStopVehicles = filter_vehicleStartStop.EnableInOut();
        }

        public override void Init(EcsSystems systems)
        {
            audioListener = audioService.AudioListener.gameObject;
            audioSettings = assetService.GetSettings().audioSettings;
            // The radius is squared so it can be compared with squared distances, then scaled by
            // 1.25, which widens the real radius by about 1.118: a radius of 20 gives 400 × 1.25 =
            // 500, so vehicles within about 22.4 units pass.
            vehicleListenerCheckDistanceSQR = audioSettings.vehicleDetectRadius * audioSettings.vehicleDetectRadius * 1.25f;
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            CheckForVehicleInCamera();
            UpdateSourcePositions();
            HandleStartStopSounds();
        }

        void CheckForVehicleInCamera()
        {
            foreach (var kp in filter_vehicleMovingWithoutAudioSource)
            {
                var entity = kp.entity;
                if ((gworld.GetTransformComponent(entity)._position - audioListener.transform.position).sqrMagnitude < vehicleListenerCheckDistanceSQR)
                {
                    audioService.UpdateAmbientSounds(null);
                }
            }
        }

        void HandleStartStopSounds()
        {
            if (startStopVehicles.HasEntitiesInNewQueue())
            {
                foreach (var kp in startStopVehicles.added)
                {
                    // Entries without the audio source tag get no sound, but they are still
                    // dropped when the queue is cleared below.
                    if (gworld.HasTagAll(kp, EntityFlags.TAG_AUDIO_UNIT_IS_DRIVING_WITH_AUDIO_SOURCE))
                    {
                        var audioComp = gworld.GetAudioVehicleComponent(kp);
                        var idleSound = assetService.GetIngameSound(audioComp.drivingAudio);
                        var startDriveSound = assetService.GetIngameSound(audioComp.startDrivingOneShotAudio);
                        // The one-shot clip goes out with true and the ONESHOT type, then the clip
                        // named by drivingAudio with false and the plain localized type, both
                        // using the vehicle distance range from the settings.
                        audioService.__PlaySound(audioComp.audioSource, startDriveSound, true, audioSettings.vehicleMinDistance, audioSettings.vehicleMaxDistance, AudioType.ENTITY_LOCALIZED_ONESHOT);
                        audioService.__PlaySound(audioComp.audioSource, idleSound, false, audioSettings.vehicleMinDistance, audioSettings.vehicleMaxDistance, AudioType.ENTITY_LOCALIZED);
                    }
                }
                // Clearing after the loop keeps these entries from being played again on the next
                // frame.
                startStopVehicles.ClearAddedQueue();
            }
            if (startStopVehicles.HasEntitiesInRemovedQueue())
            {
                // These entities left the start/stop filter since the queue was last cleared; they
                // get the stop one-shot followed by the clip named by idleAudio.
                foreach (var kp in startStopVehicles.removed)
                {
                    if (gworld.HasTagAll(kp, EntityFlags.TAG_AUDIO_UNIT_IS_DRIVING_WITH_AUDIO_SOURCE))
                    {
                        var audioComp = gworld.GetAudioVehicleComponent(kp);
                        var idleSound = assetService.GetIngameSound(audioComp.idleAudio);
                        var stopDrivingSound = assetService.GetIngameSound(audioComp.stopDrivingOneShotAudio);
                        audioService.__PlaySound(audioComp.audioSource, stopDrivingSound, true, audioSettings.vehicleMinDistance, audioSettings.vehicleMaxDistance, AudioType.ENTITY_LOCALIZED_ONESHOT);
                        audioService.__PlaySound(audioComp.audioSource, idleSound, false, audioSettings.vehicleMinDistance, audioSettings.vehicleMaxDistance, AudioType.ENTITY_LOCALIZED);
                    }
                }
                startStopVehicles.ClearRemovedQueue();
            }
        }

        void UpdateSourcePositions()
        {
            foreach (var kp in filter_vehiclePlayingAudioSources)
            {
                int entity = kp.entity;
                var transform = gworld.GetTransformComponent(entity);
                var audio = gworld.GetAudioVehicleComponent(entity);
                // Only moved entities are visited, so a vehicle that stands still keeps its source
                // at the last position written here.
                audio.audioSource.transform.position = transform._position;
            }
        }

        public override void Destroy(EcsSystems systems)
        {

        }
    }
}

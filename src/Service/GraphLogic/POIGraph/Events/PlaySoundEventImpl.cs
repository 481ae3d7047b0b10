/*
 * Plays a 3D sound at one of the POI's interactables. The position is that interactable's per-set
 * sound offset, converted to world space through its transform. The clip is either the event's own
 * override or the interactable's loopable or one-shot sound, chosen by the sound type. Ambient
 * sounds are then refreshed from the audio listener's transform. Forced execution skips the event.
 */
using Framework;
using Framework.Services;
using Graph.POIGraph.Data;
using Service.Asset;
using Service.Audio;
using Service.EntityManager;
using Service.GraphLogic.POIGraph;
using Service.POI;
using SharedData.Data;
using SharedData.Data.Expeditions;
using UnityEngine;
using UserInterface;
using Service.Expedition;
using Service.GraphLogic;

namespace Service.GraphLogic.POIGraph.Events
{
    public class PlaySoundEventImpl : POIEventImpl<Graph.POIGraph.Events.PlaySoundEvent>
    {
        [InjectService] private IEntityManagerService entityManager;
        [InjectService] private IAudioService audioService;

        public PlaySoundEventImpl()
        {
            skipForceExecution = true;
            Core.GetInstance().InjectServicesFor(this, true);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            var metaData = activeExpedition.expeditionMetaData;
            var interactableObject = metaData.GetEntityByInteractableID(data.interactable);
            var soundOffset = metaData.ingamePOISet.GetSoundOffset(data.interactable);

            var transformComponent = entityManager.GetInterWorld().GetTransformComponent(interactableObject);
            //Converting the sound offset to world space
            var position = transformComponent.ConvertToWorldSpace(soundOffset);

            // Only SoundType.Loop counts as loopable; every other type selects the one-shot sound
            // and plays without the looping flag.
            bool isLoopable = data.soundType == SoundType.Loop;
            int audioToLoad;

            // With overwrite set, the clip comes straight from the event data and the
            // interactable's sound table is not read.
            if (data.overwrite) audioToLoad = data.overwriteAudio;
            else
            {
                var interactableSounds = metaData.ingamePOISet.interactableSounds[data.interactable];
                audioToLoad = isLoopable ? interactableSounds.loopable : interactableSounds.oneShot;
            }

            // The looping flag is added only for loopable sounds, while the low-priority flag is
            // always set. A custom rolloff is passed only when overrideRolloff is set; otherwise
            // null is passed.
            audioService.PlaySound3D(position, audioToLoad, (isLoopable ? (int)PlayerFlags.IsLooping : 0) | (int)PlayerFlags.LowPriority, interactableObject,
                data.audioEffect, data.minDistance, data.maxDistance, data.overrideRolloff ? data.customRolloff : null);
            audioService.UpdateAmbientSounds(audioService.AudioListener.transform);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution)
        {
            // This event has no side effect so there is nothing to update
        }

        protected override GraphLogicServiceImpl.POIEventFluffData
            ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}

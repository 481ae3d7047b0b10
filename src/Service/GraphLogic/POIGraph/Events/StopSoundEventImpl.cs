/*
 * Stops sounds when a POI event starts. It first stops the looping and one-shot sounds registered
 * for a named interactable, then an explicitly named sound. Finally it refreshes the ambient
 * sounds around the audio listener.
 */
using Framework;
using Framework.Services;
using Service.Audio;
using Service.Expedition;
using UnityEngine;

namespace Service.GraphLogic.POIGraph.Events
{
    public class StopSoundEventImpl : POIEventImpl<Graph.POIGraph.Events.StopSoundEvent>
    {
        [InjectService] IAudioService audioService;

        public StopSoundEventImpl()
        {
            skipForceExecution = true;
            Core.GetInstance().InjectServicesFor(this);
        }

        protected override void ExecuteStartLogic(ActiveExpedition activeExpedition, int explorerEntity, bool forceExecution)
        {
            // A blank interactable name skips the lookup; a non-blank name is read with the
            // dictionary indexer, so it must exist in interactableSounds.
            if (!string.IsNullOrWhiteSpace(data.interactable))
            {
                var interactableSound = activeExpedition.expeditionMetaData.ingamePOISet.interactableSounds[data.interactable];
                if (interactableSound.loopable != SoundType.None) audioService.StopSound3D(interactableSound.loopable);
                // The one-shot sound is stopped with an extra false argument, unlike the loop.
                if (interactableSound.oneShot != SoundType.None) audioService.StopSound3D(interactableSound.oneShot, false);
            }
            if (data.soundToStop != SoundType.None) audioService.StopSound3D(data.soundToStop);
            // Ambient sounds are refreshed on every run, even when nothing was stopped.
            audioService.UpdateAmbientSounds(audioService.AudioListener.transform);
        }

        protected override void UpdateMetaData(ActiveExpedition activeExpedition, bool forceExecution) { }

        protected override GraphLogicServiceImpl.POIEventFluffData ExecuteEndLogic(ActiveExpedition activeExpedition, int explorerEntity, GraphLogicServiceImpl.POIEventFluffData fluffData)
        {
            return fluffData;
        }
    }
}

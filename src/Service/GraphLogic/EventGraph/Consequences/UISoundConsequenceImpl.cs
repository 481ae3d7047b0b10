/*
 * Plays the consequence's UI sound through the audio service. Zone, sector and general events all
 * call the same private method and ignore their parent event.
 */
using Framework.Services;
using Service.EventService.Events;
using Service.Audio;
using Service.Asset;

namespace Service.GraphLogic.EventGraph.Consequences
{
    public class UISoundConsequenceImpl : ConsequenceImpl<Graph.EventGraph.Consequences.UISoundConsequence>
    {
        [InjectService]
        private IAudioService audioService;
        [InjectService]
        private IAssetService assetService;
        
        protected override void ExecuteConsequenceLogic(ZoneEvent parentEvent)
        {
            PlayUISound();
        }

        protected override void ExecuteSectorConsequenceLogic(SectorEvent parentEvent)
        {
            PlayUISound();
        }

        protected override void ExecuteConsequenceLogic(GeneralEvent parentEvent)
        {
            PlayUISound();
        }

        private void PlayUISound()
        {
            // The second argument is passed as a fixed false, and the sound asset comes only from
            // the consequence data.
            audioService.PlaySoundUI(data.sound, false);
        }
    }
}

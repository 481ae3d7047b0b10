/*
 * Holds the settler inspector's services for zone, health, happiness and radiation. It also keeps
 * its text replacements, the CharacterComponent and fluff component, the text and buff outputs,
 * and the value bands for its click barks.
 */
using System.Collections.Generic;
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_InspectorSettler
    {
        [InjectService] private Service.Zone.IZoneService zoneService;
        [InjectService] private Service.ZoneHealth.IZoneHealthService zoneHealthService;
        [InjectService] private Service.ZoneHappiness.IZoneHappinessService zoneHappinessService;
        [InjectService] private Service.Radiation.IRadiationService radiationService;

        private Dictionary<string, string> replacements;
        private Components.CharacterComponent characterComponent;
        private UserInterface.UITextComponent fluffOutput;
        private UserInterface.UIBuffValueOutput healthOutput;
        private UserInterface.UIBuffValueOutput happinessOutput;
        private UserInterface.UIBuffValueOutput settlerRadiationOutput;
        private Components.ProcessingFluffComponent fluffComp;

        // Bands of the 0..1 values (radiation, health, happiness) the settler's click barks are picked by.
        private const float LOW_VALUE = 0.33f;
        /// <summary>
        /// For example, 0.5 lies above LOW_VALUE and below MEDIUM_VALUE, in the middle band, while
        /// 0.8 lies in the top band.
        /// </summary>
        private const float MEDIUM_VALUE = 0.66f;
    }
}

namespace Modsettings
{
    /// <summary>
    /// Audio settings: music overrides, mixer limits, ambience sounds per ground and the ranges
    /// of 3D sounds. Sound fields hold sound IDs (0 = none).
    /// </summary>
    public class ModAudio
    {
        /// <summary>
        /// The mod's in-game music replaces the music of the mods loaded before it.
        /// </summary>
        public bool overwriteIngameMusic;

        /// <summary>
        /// The mod's menu music replaces the menu music of the mods loaded before it.
        /// </summary>
        public bool overwriteMenuMusic;

        // mixer maxima in dB
        public float maxDB_Overall;
        public float maxDB_MUSIC;
        public float maxDB_Voice;
        public float maxDB_IngameSFX;
        public float maxDB_UISFX;
        public float maxDB_UICLICK;
        public float maxDB_Geiger;
        public float maxDB_Sky;
        public float maxDB_Ground;
        public float maxDB_Ruin;
        public float maxDB_Vehicle;

        public int mainMenuAmbientSound;
        public float mainMenuAmbientSoundVolume = 1f;
        public float soundOptionFadeInTime;

        // camera zoom at which the ground ambience starts and the sky ambience ends
        public float groundAudioZoomHigherEqual;
        public float skyAudioZoomLowerEqual;

        // ground ambience
        public int forestAudio;
        public int forestDroughtAudio;
        public int grassAudio;
        public int lakeAudio;
        public int defaultWaterDroughtAudio;
        public int mountainAudio;
        public int contaminatedAudio;
        public int swampAudio;
        public int fertileAudio;
        public int roadAudio;
        public int buildingAudio;
        public int ruinAudio;
        public int cropAudio;
        public int plateauAudio;
        public int riverAudio;

        // radiation counter per level
        public int geigerAudioLow;
        public int geigerAudioMedium;
        public int geigerAudioHigh;

        // buildings
        public int constructionSiteAudio;
        public float buildingAmbientVolume = 1f;
        public float buildingAnimationVolume = 1f;
        public float buildingDetectRadius;

        // vehicles
        public float vehicleDetectRadius;
        public float vehicleMinDistance;
        public float vehicleMaxDistance;
    }
}

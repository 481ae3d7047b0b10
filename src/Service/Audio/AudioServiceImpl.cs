/*
 * Owns every AudioSource in the game and routes them through the groups of one AudioMixer loaded
 * from Resources, covering music, environment and weather loops, a Geiger loop, pooled 3D ambient
 * sounds, UI sounds, voice-overs and barks. InitializeAsync reads the mod audio settings, builds
 * the sources and the 3D pool, binds the option volumes and derives linear gains. OnNewSession or
 * OnSaveGameLoaded subscribe to zone and fog-of-war changes, and OnExitSession undoes this. 2D,
 * UI, voice and bark calls only queue a SoundRequest. Tick, given unscaled delta time, decides the
 * music mode, crossfades zone and interzone music, refreshes ambient 3D and environment sounds,
 * drains the request queue, frees finished 3D sources and periodically evicts clips loaded on
 * demand. User volumes are linear 0..1 values converted to decibels against per-group ceilings
 * before they reach the mixer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Framework.Services;
using Service.Zone;
using Service.Asset;
using Service.Options;
using Service.GameplayCamera;
using Leopotam.EcsLite;
using Data;
using Service.Localization;
using Service.Sector;
using Components;
using Service.EntityManager;
using UnityEngine.Audio;
using UnityEngine.Networking;
using System.Threading.Tasks;
using Service.CoarseGrid;
using Modsettings;
using Unity.Collections.LowLevel.Unsafe;
using Service.ZoneState;
using Service.Terrain;
using Service.Radiation;
using Service.FogOfWar;
using static Service.Audio.AudioServiceImpl;

namespace Service.Audio
{
    public partial class AudioServiceImpl : IAudioService, IService
    {
        //Services
        [InjectService]
        Asset.IAssetService assetService;
        [InjectService]
        Zone.IZoneService zoneService;
        [InjectService]
        ZoneState.IZoneStateService zoneStateService;
        [InjectService]
        Options.IOptionsService optionsService;
        [InjectService]
        GameplayCamera.IGameplayCameraService gameplayCamera;
        [InjectService]
        CoarseGrid.ICoarseGridService coarseGridService;
        [InjectService]
        Localization.ILocalizationService locaService;
        [InjectService]
        Data.IDataService dataService;
        [InjectService]
        Sector.ISectorService sectorService;
        [InjectService]
        EntityManager.IEntityManagerService entityManager;
        [InjectService]
        Framework.Services.GamestateService.IGamestateService gameStateService;
        [InjectService]
        Terrain.ITerrainService terrainService;
        [InjectService]
        FogOfWar.IFogOfWarService fogOfWarService;
        [InjectService]
        Building.IBuildingService buildingService;
        [InjectService]
        Radiation.IRadiationService radiationService;

        //General
        public bool audioEnabled;

        /// <summary>
        /// Set when a voice-over or bark is queued and cleared by StopVoice; while it is set,
        /// IsBarkAllowed returns false.
        /// </summary>
        bool anyVoiceRequested;
        /// <summary>
        /// Set only by voice-over requests, so IsVoiceOverPlaying reports true in the gap between
        /// queuing and the voice source actually starting; StopVoice clears it.
        /// </summary>
        bool voiceOverRequested;

        //AudioSources
        [Tooltip("Plays the zone-music")]
        public AudioSource audioSourceIngameZoneMusic;
        [Tooltip("Plays the interzone-music")]
        public AudioSource audioSourceIngameInterzoneMusic;
        [Tooltip("Optional Ingame Music that will overlay Ingame(Inter)Zone")]
        public AudioSource audioSourceIngameOptionalMusic;
        [Tooltip("Environmental Soundclip (like Wind in high zoomfactor)")]
        public AudioSource audioSourceEnvironment;
        /// <summary>
        /// Second environment loop; PlayEnvironmentSound alternates between this and
        /// audioSourceEnvironment so one can fade out while the other fades in.
        /// </summary>
        public AudioSource audioSourceEnvironment2;
        public AudioSource audioSourceSky;
        public AudioSource audioSourceSandstorm;
        public AudioSource audioSourceGeiger;
        public AudioSource audioSourceRain;
        private float audioSourceEnvironmentMaxDb;
        /// <summary>
        /// Fade direction for the zone music volume: 1 fades in, -1 fades out, 0 is idle.
        /// ProcessIngameMusicFade sets it when a fade starts and zeroes it once the volume reaches
        /// 0 or 1.
        /// </summary>
        [Tooltip("target volume fade direction")]
        public float zoneFactorTargetDirection;
        /// <summary>
        /// Same scheme for the interzone source; when a fade starts it is always set opposite to
        /// the zone direction.
        /// </summary>
        [Tooltip("target volume fade direction ")]
        public float interzoneFactorTargetDirection;
        [Tooltip("Plays the other music like menu-music etc.")]
        public AudioSource audioSourceMenu1;
        public AudioSource audioSourceMenu2;
        public AudioSource audioSourceMenuAmbient;
        [Tooltip("Plays ingame SFX")]
        public AudioSource audioSourceIngameSFX;
        [Tooltip("Plays UI SFX")]
        public AudioSource audioSourceUISFX;
        public AudioSource audioSourceUIClick;
        [Tooltip("Plays UI SFX")]
        public AudioSource audioSourceVoice;

        /// <summary>
        /// Tree query in the vegetation world, built on the first FindTrees call and reused while
        /// its active flag is set.
        /// </summary>
        CoarseQuery queryTrees;

        //AudioClips
        public AudioClip audioClipIngameZone;
        public AudioClip audioClipIngameInterzone;
        public AudioClip audioClipIngameOptional;
        public AudioClip audioClipEnvironment;
        public AudioClip audioClipEnvironment2;
        public AudioClip audioClipSky;
        public AudioClip audioClipOptional;

        //Mixer
        public AudioMixer audioMixer;
        public AudioMixerGroup audioMixerMaster;
        public AudioMixerGroup audioMixerMusic;
        public AudioMixerGroup audioMixerIngameSFX;
        public AudioMixerGroup audioMixerIngameSFX_FX;
        public AudioMixerGroup audioMixerIngameEnvironment;
        public AudioMixerGroup audioMixerIngameSky;
        public AudioMixerGroup audioMixerIngameGround;
        public AudioMixerGroup audioMixerIngameSandstorm;
        public AudioMixerGroup audioMixerUISFX;
        public AudioMixerGroup audioMixerUICLICK;
        public AudioMixerGroup audioMixerVoice;
        public AudioMixerGroup audioMixerGeiger;
        public AudioMixerGroup audioMixerRain;

        /// <summary>
        /// True once PlayAudioClipIngame has loaded and assigned its clips; TickMusic runs the
        /// crossfade and the track advance only while it is set, which covers the time an async
        /// load is still running.
        /// </summary>
        public bool ingameMusicLoaded;
        /// <summary>
        /// Same role for the optional source; TickMusic advances drought and expedition tracks only
        /// while it is set.
        /// </summary>
        public bool ingameOptionalMusicLoaded;
        public AudioListener audioListener;
        public IAudioService.MusicMode currentMusicMode;
        /// <summary>
        /// Set by __ForceNextIngameMusic; TickMusic consumes it to skip to the next ingame track.
        /// </summary>
        bool forceNextInGameMusic;
        /// <summary>
        /// Sound ids last given to TryToPlayAudioIfDifferent for the rain and Geiger sources; 0
        /// stands for silence, and keeping the id lets repeated calls with the same id do nothing.
        /// </summary>
        int currentRainAudioIndex;
        RadiationStrength currentRadiationStrength;
        int currentGeigerAudioIndex;
        /// <summary>
        /// Raised by zone-under-dolly and fog-of-war events; ProcessIngameMusicFade clears it once
        /// it has chosen a fade direction, and TickMusic uses it to run its world check early.
        /// </summary>
        bool zoneChanged;
        /// <summary>
        /// Makes ProcessIngameMusicFade choose a fade direction on its next run without waiting for
        /// the one second after a zone change.
        /// </summary>
        bool forceIngameAudioRecalculation;
        /// <summary>
        /// Holds the AudioListener and every fixed AudioSource added in InitializeAudioElements.
        /// </summary>
        GameObject audioGameObject;
        /// <summary>
        /// Filenames of the loaded ingame track; PlayAudioClipIngame compares zoneFilename with the
        /// request to decide whether to reload.
        /// </summary>
        IngameMusicFilenames currentIngameMusic;
        IngameMusicFilenames currentIngameOptional;
        /// <summary>
        /// Environment source that is currently fading in or playing; null until the first
        /// PlayEnvironmentSound call.
        /// </summary>
        AudioSource currentAudioSource;

        float volumeTargetSky;
        float volumeTargetGround;
        float volumeTargetSandstorm;
        float volumeTargetRain;
        float audioZoombasedVolumeSky;
        float audioZoombasedVolumeGround;
        float audioZoombasedVolumeSandstorm;
        float audioZoombasedVolumeRain;

        //internal stuff
        private List<IngameSound> cachedIngameAudio = new List<IngameSound>();
        /// <summary>
        /// Linear gains for the 3D volume categories, derived from the configured dB ceilings in
        /// InitializeAsync; they stay at unity gain until then.
        /// </summary>
        private float skyMaxVolume = 1f;
        private float groundMaxVolume = 1f;
        private float vehicleMaxVolume = 1f;
        private float ruinMaxVolumeAmbient = 1f;
        /// <summary>
        /// Rolloff for every pooled 3D source. Unity reads x as distance divided by maxDistance, so
        /// with the initial 60-unit range the gain is 1 at the source, 0.36 at about 16.8 units and
        /// 0 at 60.
        /// </summary>
        public AnimationCurve oneShotRolloff = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.28f, 0.36f, -1f, -1f), new Keyframe(1f, 0f));

        /// <summary>
        /// Shared flag object handed to FadeIn and FadeOut; setting cancel makes the fade return on
        /// its next step without setting the final volume or running its callback.
        /// </summary>
        public class Cancelator
        {
            public bool cancel = false;
        }

        /// <summary>
        /// Every source this service creates, the 3D pool included; IsClipPlaying scans it to
        /// decide whether a cached clip is still audible.
        /// </summary>
        public List<AudioSource> allAudioSources = new List<AudioSource>();

        //The pool of available audiosources to play 3d sounds
        private Queue<SoundSource3D> available3DSources = new Queue<SoundSource3D>(16);

        //List of currently playing 3d sounds
        private List<SoundSource3D> playing3DSources = new List<SoundSource3D>(16);

        //List of playing 3DSourceEntities
        private Dictionary<int, SoundSource3D> playingEntities = new Dictionary<int, SoundSource3D>();

        public static bool autoset_music_mode = true;
        /// <summary>
        /// Round-robin positions in the ingame, drought and expedition track lists; starting at -1
        /// makes the first pick index 0.
        /// </summary>
        int currentMusicIndex = -1;
        int currentDroughtIndex = -1;
        int currentExpeditionIndex = -1;

        //Dictionary of relative Indexes in the radiation Sounds(above clean)
        Dictionary<RadiationStrength, int> radiationSounds = new Dictionary<RadiationStrength, int>();

        /// <summary>
        /// Requests queued by the Play* methods and drained in order by TickSounds.
        /// </summary>
        private Queue<SoundRequest> soundrequests = new Queue<SoundRequest>(32);

        /// <summary>
        /// Scratch list reused by UpdateAudio3D to find entities whose ambient sound is no longer
        /// wanted.
        /// </summary>
        List<int> temp = new List<int>();

        /// <summary>
        /// One pooled 3D AudioSource and its owner; entity and soundID are -1 while the entry sits
        /// in the available queue.
        /// </summary>
        public class SoundSource3D
        {
            [Tooltip("The entity using this source right now")]
            public int entity;
            [Tooltip("the audiosource to play the sound")]
            public AudioSource source;
            [Tooltip("The sound being played ")]
            public int soundID;
            [Tooltip("Is currently playing?")]
            public bool inUse;
        }

        /// <summary>
        /// Used to play sounds in a different thread.
        /// </summary>
        public struct SoundRequest
        {
            public SoundType type;
            public int soundID;
            public Vector3 position;
            public int entity;
            public int characterId;
            public AudioEffect effect;
            public float minDistance;
            public float maxDistance;
            public int options;
            public float volume;
            public AnimationCurve animationCurve;

            public enum SoundType
            {
                Sound2D,            //sound
                Sound3D,            //sound, position, ?radius
                Sound3DLoop,        //sound, position, ?radius
                UI,                 //sound
                UIClip,             //sound
                UI_OnClick,         //sound
                Voice,              //sound
                Bark,               //sound, entity
                Environment,        //environmentsound
            }
        }

        /// <summary>
        /// Zoom thresholds and the factors that rescale zoom into 0..1 for the sky and ground
        /// environment layers, set from the settings in InitializeAsync.
        /// </summary>
        private static float startZoomSky;
        private static float normalizeFactorSky;
        private static float startZoomGround;
        private static float normalizeFactorGround;

        /// <summary>
        /// Dirty flag: when it is set, TickSounds calls UpdateEnvironmentSound once and clears it.
        /// It starts true so the first ingame tick evaluates the environment.
        /// </summary>
        private bool updateEnvironmentSounds = true;

        /// <summary>
        /// Zone and sector last sampled under the camera dolly; -1 means none, and OnExitSession
        /// restores -1.
        /// </summary>
        private int currentZone = -1;
        private int currentSector = -1;

        /// <summary>
        /// Restarted at each new session; DebugInfo uses it to log the music sync at most once a
        /// second.
        /// </summary>
        System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// Every cancelator handed to an environment fade; Cancel flags them all and clears the
        /// list.
        /// </summary>
        List<Cancelator> currentCancelators = new List<Cancelator>();

        List<CoarseQueryResult> tempTreeList = new List<CoarseQueryResult>();

        private Modsettings.ModAudio audioSettings;

        /// <summary>
        /// Result buffer reused by _QueryNearestEntityDefinitionsToAudioListener and cleared on
        /// each query, so the returned reference only holds valid data until the next query.
        /// </summary>
        GrowableStructArray<IAudioService.DistanceEntity> nearestEntites = new GrowableStructArray<IAudioService.DistanceEntity>(16);

        /// <summary>
        /// Square of buildingDetectRadius, so the query filter can compare squared distances
        /// without a square root.
        /// </summary>
        private float checkBuildingRadiusSQR;

        /// <summary>
        /// Smallest squared distance among the entities found by the last UpdateAudio3D pass;
        /// float.MaxValue when none were found.
        /// </summary>
        float nearestAmbientBuildingSqrDistance = float.MaxValue;
        /// <summary>
        /// Multiplier between 0.5 and 1 that UpdateAudio3D derives from
        /// nearestAmbientBuildingSqrDistance; it is 1 when nothing lies within 35 units.
        /// </summary>
        float audioSourceEnvironmentGroundLowerFactor = 1f;

        //
        //AUDIOMIXER
        //=> Master
        //    Music
        //    Sound Effects(with effect)
        //    Sound Effects
        //       Environment
        //           Sky
        //           Ground
        //    UI_Sound
        //
        public const string AUDIOMIXER_RESOURCE_PATH = "Audio/EZ2AudioMixer";

        //Mixergroups
        public const string AUDIOMIXER_GROUP_MASTER = "Master";
        public const string AUDIOMIXER_GROUP_MUSIC = "Music";
        public const string AUDIOMIXER_GROUP_INGAME_SFX = "Ingame_SFX";
        public const string AUDIOMIXER_GROUP_INGAME_SFX_EFFECT = "Ingame_SFX/with_effect";
        public const string AUDIOMIXER_GROUP_INGAME_ENVIRONMENT = "Ingame_SFX/environment";
        public const string AUDIOMIXER_GROUP_INGAME_SKY = "Ingame_SFX/environment/sky";
        public const string AUDIOMIXER_GROUP_INGAME_GROUND = "Ingame_SFX/environment/ground";
        public const string AUDIOMIXER_GROUP_INGAME_SANDSTORM = "Ingame_SFX/environment/sandstorm";
        public const string AUDIOMIXER_GROUP_INGAME_GEIGER = "Ingame_SFX/geigerVolume/geiger";
        public const string AUDIOMIXER_GROUP_INGAME_RAIN = "Ingame_SFX/environment/rainVolume/rain";
        public const string AUDIOMIXER_GROUP_UI_SFX = "UI_SFX";
        public const string AUDIOMIXER_GROUP_UI_CLICK = "Ingame_SFX/UI_Click";
        public const string AUDIOMIXER_GROUP_VOICE = "Voice";

        //Volumes (-80 .. 20)
        public const string VOLUME_PREFIX = "Vol_";
        public const string VOLUME_MASTER = VOLUME_PREFIX + AUDIOMIXER_GROUP_MASTER;
        public const string VOLUME_MUSIC = VOLUME_PREFIX + AUDIOMIXER_GROUP_MUSIC;
        public const string VOLUME_INGAME_SFX = VOLUME_PREFIX + AUDIOMIXER_GROUP_INGAME_SFX;
        public const string VOLUME_UI_SFX = VOLUME_PREFIX + AUDIOMIXER_GROUP_UI_SFX;
        /// <summary>
        /// Unlike most volume names, the UI click, environment, ground, sky and similar parameters
        /// are not built from group paths; each must match an exposed parameter name in the mixer
        /// asset for SetFloat to take effect.
        /// </summary>
        public const string VOLUME_UI_CLICK = VOLUME_PREFIX + "UI_CLICK";
        public const string VOLUME_VOICE = VOLUME_PREFIX + AUDIOMIXER_GROUP_VOICE;
        public const string VOLUME_ENVIRONMENT = VOLUME_PREFIX + "Environment";
        public const string VOLUME_GROUND = VOLUME_PREFIX + "Ground";
        public const string VOLUME_SKY = VOLUME_PREFIX + "Sky";
        public const string VOLUME_SANDSTORM = VOLUME_PREFIX + "Sandstorm";
        public const string VOLUME_GEIGER = VOLUME_PREFIX + "Geiger";
        public const string VOLUME_RAIN_GLOBAL = VOLUME_PREFIX + "Rain_global";
        /// <summary>
        /// Used by SetVolumeRain and GetVolumeRain when global is false.
        /// </summary>
        public const string VOLUME_RAIN_INTERNAL = "Vol_Rain_internal";

        /// <summary>
        /// Creates the listener on demand, so the getter returns a listener even before
        /// initialization.
        /// </summary>
        public AudioListener AudioListener
        {
            get
            {
                if (audioListener == null)
                {
                    CreateAudioListener();
                }
                return audioListener;
            }
        }

        /// <summary>
        /// Destroys every AudioListener component that FindObjectsOfType returns, so only the
        /// listener this service creates remains; FindObjectsOfType skips inactive objects, so
        /// listeners on them are left alone.
        /// </summary>
        void CleanupDefaultAudioListeners()
        {
            var listeners = UnityEngine.Object.FindObjectsOfType<AudioListener>();
            for (int i = 0, cnt = listeners.Length; i < cnt; i++)
            {
                UnityEngine.Object.Destroy(listeners[i]);
            }
        }

        /// <summary>
        /// Replaces any current listener by destroying its whole GameObject, then creates a fresh
        /// "AudioListener" GameObject that also becomes audioGameObject.
        /// </summary>
        void CreateAudioListener()
        {
            if (audioListener != null)
            {
                UnityEngine.Object.Destroy(audioListener.gameObject);
                audioListener = null;
            }

            audioGameObject = new GameObject("AudioListener");
            audioListener = audioGameObject.AddComponent<AudioListener>();
        }

        /// <summary>
        /// Checks whether an AudioClip is still used.
        /// </summary>
        /// <param name="clip"></param>
        /// <returns></returns>
        bool IsClipPlaying(AudioClip clip)
        {
            // Linear scan over every created source; a match needs the source to be playing and
            // its clip to be the very same object.
            for (int i = 0, cnt = allAudioSources.Count; i < cnt; i++)
            {
                AudioSource source = allAudioSources[i];
                if (source.isPlaying && source.clip == clip)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True if any loaded variant of the sound is playing on any source; variants whose clip is
        /// not loaded are skipped.
        /// </summary>
        bool IsIngameMusicPlaying(IngameSound ingameSound)
        {
            for (int i = 0, cnt = ingameSound.variants.Count; i < cnt; i++)
            {
                var variant = ingameSound.variants[i];
                if (variant.audioClip != null && IsClipPlaying(variant.audioClip))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the fixed sources on audioGameObject, loads the mixer, routes each source to its
        /// group and fills the 3D pool. It must run after audioSettings is assigned, because the
        /// radiation table is filled from it before the settings are read again below.
        /// </summary>
        async Task InitializeAudioElements()
        {
            // Runs before the listener is created here, so the new listener survives the cleanup.
            CleanupDefaultAudioListeners();

            if (audioGameObject == null)
            {
                CreateAudioListener();
            }

            // init dictionary
            radiationSounds[RadiationStrength.Low] = audioSettings.geigerAudioLow;
            radiationSounds[RadiationStrength.Medium] = audioSettings.geigerAudioMedium;
            radiationSounds[RadiationStrength.High] = audioSettings.geigerAudioHigh;

            // Reads the settings again; the radiation table above already used the value that
            // InitializeAsync assigned.
            ModSettings settings = assetService.GetSettings();
            audioSettings = settings.audioSettings;

            audioSourceIngameZoneMusic = audioGameObject.AddComponent<AudioSource>();
            audioSourceIngameZoneMusic.loop = false;
            allAudioSources.Add(audioSourceIngameZoneMusic);

            audioSourceIngameInterzoneMusic = audioGameObject.AddComponent<AudioSource>();
            // Zone music does not loop, so TickMusic can detect the end of a track and advance,
            // while the interzone track loops alongside it.
            audioSourceIngameInterzoneMusic.loop = true;
            allAudioSources.Add(audioSourceIngameInterzoneMusic);

            audioSourceIngameSFX = audioGameObject.AddComponent<AudioSource>();
            audioSourceIngameSFX.loop = false;
            allAudioSources.Add(audioSourceIngameSFX);

            audioSourceUISFX = audioGameObject.AddComponent<AudioSource>();
            audioSourceUISFX.loop = false;
            allAudioSources.Add(audioSourceUISFX);

            audioSourceUIClick = audioGameObject.AddComponent<AudioSource>();
            audioSourceUIClick.loop = false;
            audioSourceUIClick.volume = 1f; //scaling by mixer -> same as music
            allAudioSources.Add(audioSourceUIClick);

            audioSourceIngameOptionalMusic = audioGameObject.AddComponent<AudioSource>();
            audioSourceIngameOptionalMusic.loop = true;
            allAudioSources.Add(audioSourceIngameOptionalMusic);

            audioSourceEnvironment = audioGameObject.AddComponent<AudioSource>();
            audioSourceEnvironment.loop = true;
            // Environment loops start silent and are brought up by FadeIn in PlayEnvironmentSound.
            audioSourceEnvironment.volume = 0f;
            allAudioSources.Add(audioSourceEnvironment);

            audioSourceEnvironment2 = audioGameObject.AddComponent<AudioSource>();
            audioSourceEnvironment2.loop = true;
            audioSourceEnvironment2.volume = 0f;
            allAudioSources.Add(audioSourceEnvironment2);

            audioSourceSky = audioGameObject.AddComponent<AudioSource>();
            audioSourceSky.loop = true;
            audioSourceSky.volume = 1f;
            allAudioSources.Add(audioSourceSky);

            audioSourceSandstorm = audioGameObject.AddComponent<AudioSource>();
            audioSourceSandstorm.loop = true;
            audioSourceSandstorm.volume = 1f;
            allAudioSources.Add(audioSourceSandstorm);

            audioSourceGeiger = audioGameObject.AddComponent<AudioSource>();
            audioSourceGeiger.loop = true;
            audioSourceGeiger.volume = 1f;
            allAudioSources.Add(audioSourceGeiger);

            audioSourceRain = audioGameObject.AddComponent<AudioSource>();
            audioSourceRain.loop = true;
            audioSourceRain.volume = 1f;
            allAudioSources.Add(audioSourceRain);

            audioSourceMenu1 = audioGameObject.AddComponent<AudioSource>();
            audioSourceMenu1.loop = false;
            allAudioSources.Add(audioSourceMenu1);

            audioSourceMenu2 = audioGameObject.AddComponent<AudioSource>();
            audioSourceMenu2.loop = true;
            allAudioSources.Add(audioSourceMenu2);

            audioSourceMenuAmbient = audioGameObject.AddComponent<AudioSource>();
            audioSourceMenuAmbient.loop = true;
            // Menu ambient starts at its configured level; StartMenuMusic fades it up to the same
            // value.
            audioSourceMenuAmbient.volume = audioSettings.mainMenuAmbientSoundVolume;
            allAudioSources.Add(audioSourceMenuAmbient);

            audioSourceVoice = audioGameObject.AddComponent<AudioSource>();
            allAudioSources.Add(audioSourceVoice);


            // Tick returns at once while this is false, and most Play* methods queue nothing.
            audioEnabled = true;

            //load audiomixer
            {
                // Polls the async Resources load and yields between checks, so the caller is not
                // blocked.
                var request = Resources.LoadAsync<AudioMixer>(AUDIOMIXER_RESOURCE_PATH);
                while (!request.isDone)
                {
                    await Task.Yield();
                }
                this.audioMixer = request.asset as AudioMixer;
            }

            // Each lookup takes the first group whose path matches; a group missing from the mixer
            // asset yields an empty array, and the index throws.
            this.audioMixerMaster = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_MASTER)[0];
            this.audioMixerMusic = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_MUSIC)[0];
            this.audioMixerIngameSFX = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_INGAME_SFX)[0];
            this.audioMixerIngameSFX_FX = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_INGAME_SFX_EFFECT)[0];
            this.audioMixerIngameEnvironment = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_INGAME_ENVIRONMENT)[0];
            this.audioMixerIngameSky = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_INGAME_SKY)[0];
            this.audioMixerIngameGround = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_INGAME_GROUND)[0];
            this.audioMixerIngameSandstorm = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_INGAME_SANDSTORM)[0];
            this.audioMixerUISFX = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_UI_SFX)[0];
            this.audioMixerUICLICK = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_UI_CLICK)[0];
            this.audioMixerVoice = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_VOICE)[0];
            this.audioMixerGeiger = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_INGAME_GEIGER)[0];
            this.audioMixerRain = this.audioMixer.FindMatchingGroups(AUDIOMIXER_GROUP_INGAME_RAIN)[0];

            // assign audiosources to mixer-groups
            audioSourceIngameInterzoneMusic.outputAudioMixerGroup = audioMixerMusic;
            audioSourceIngameZoneMusic.outputAudioMixerGroup = audioMixerMusic;
            audioSourceIngameOptionalMusic.outputAudioMixerGroup = audioMixerMusic;

            // Both environment loops share the ground group, so the ground volume parameter scales
            // whichever one is active.
            audioSourceEnvironment.outputAudioMixerGroup = audioMixerIngameGround;
            audioSourceEnvironment2.outputAudioMixerGroup = audioMixerIngameGround;
            audioSourceSky.outputAudioMixerGroup = audioMixerIngameSky;
            audioSourceSandstorm.outputAudioMixerGroup = audioMixerIngameSandstorm;

            audioSourceMenu1.outputAudioMixerGroup = audioMixerMusic;
            audioSourceMenu2.outputAudioMixerGroup = audioMixerMusic;

            audioSourceMenuAmbient.outputAudioMixerGroup = audioMixerIngameEnvironment;

            audioSourceVoice.outputAudioMixerGroup = audioMixerVoice;

            audioSourceUISFX.outputAudioMixerGroup = audioMixerUISFX;
            audioSourceUIClick.outputAudioMixerGroup = audioMixerUICLICK;
            audioSourceRain.outputAudioMixerGroup = audioMixerRain;
            this.audioSourceGeiger.outputAudioMixerGroup = audioMixerGeiger;

            audioSourceIngameSFX.outputAudioMixerGroup = audioMixerIngameSFX;

            //spawn and populate pools of objects
            for (int i = 0; i < MAX_3D_AUDIOSOURCES; i++)
            {
                // Pool of MAX_3D_AUDIOSOURCES (16) positional sources, each on its own root
                // GameObject so it can be moved to the position of its sound.
                var allocatedGameObject = new GameObject("3D " + i);
                var source = allocatedGameObject.AddComponent<AudioSource>();
                allAudioSources.Add(source);

                // Fully 3D, with the custom rolloff curve and no Doppler effect, so relative
                // motion does not shift the pitch.
                source.rolloffMode = AudioRolloffMode.Custom;
                source.SetCustomCurve(AudioSourceCurveType.CustomRolloff, oneShotRolloff);
                source.maxDistance = AMBIENTSOUND_ONESHOT_MAX_RANGE;
                source.minDistance = 0f;
                source.spatialBlend = 1f;
                source.dopplerLevel = 0f;
                source.outputAudioMixerGroup = audioMixerIngameSFX;

                // Pooled entries start unowned: entity and soundID -1, not in use.
                SoundSource3D soundSource3D = new SoundSource3D() { entity = -1, soundID = -1, inUse = false, source = source };
                available3DSources.Enqueue(soundSource3D);
            }

            await Task.Yield();
        }

        /// <summary>
        /// Entry point of the service: settings first, then the audio elements, then the option
        /// bindings and derived gains. Each option subscription routes a slider to its setter
        /// together with the matching dB ceiling from the settings.
        /// </summary>
        public async Task InitializeAsync()
        {
            // load configured audio settings:
            ModSettings settings = assetService.GetSettings();
            // Assigned before InitializeAudioElements because that method fills the radiation
            // table from audioSettings before reading the settings again.
            audioSettings = settings.audioSettings;

            await InitializeAudioElements();

            //----------------------- OptionsService -- Volume stuff -----

            {
                var audioOptions = optionsService.GetAudioOptions();

                // The AudioEnabled option is subscribed with an empty handler, so toggling it does
                // not change audioEnabled.
                audioOptions.AudioEnabled.SubscribeTo(this, (bool data) =>
                {
                }, true);

                audioOptions.VolumeMaster.SubscribeTo(this, (float volume) =>
                {
                    SetVolumeMaster(volume, audioSettings.maxDB_Overall);
                }, true);

                audioOptions.VolumeMusic.SubscribeTo(this, (float volume) =>
                {
                    SetVolumeMusic(volume, audioSettings.maxDB_MUSIC);
                }, true);

                audioOptions.VolumeIngameSFX.SubscribeTo(this, (float volume) =>
                {
                    SetVolumeIngameSFX(volume, audioSettings.maxDB_IngameSFX);
                }, true);

                audioOptions.VolumeUISFX.SubscribeTo(this, (float volume) =>
                {
                    SetVolumeUISFX(volume, audioSettings.maxDB_UISFX);
                }, true);

                audioOptions.VolumeVoice.SubscribeTo(this, (float volume) =>
                {
                    SetVolumeVoice(volume, audioSettings.maxDB_Voice);
                }, true);

                audioOptions.VolumeEnvironment.SubscribeTo(this, (float volume) =>
                {
                    // Environment volume is capped by the ingame SFX ceiling; these settings
                    // provide no separate environment maximum here.
                    SetVolumeIngameEnvironment(volume, audioSettings.maxDB_IngameSFX);
                }, true);
                audioOptions.VolumeGeiger.SubscribeTo(this, (float volume) =>
                {
                    SetVolumeGeiger(volume, audioSettings.maxDB_Geiger);
                }, true);
            }
            //---[ BuildingService -- BuildingFinished ]-------------------

            buildingService.GetNewBuildingFinishedObservable()
                    .SubscribeTo(this, (int newBuildingEntity) =>
                    {
                        // A finished building drops the sound it had while under construction. The
                        // refresh below then starts its built sound, since UpdateAudio3D picks the
                        // construction-site sound only for entities without the IsBuilt tag.
                        StopAmbientSound(newBuildingEntity);
                        UpdateAmbientSounds(null);
                    }, true);

            // Keeps currentLanguageCode in step with the localization service; voice and bark
            // lookups use it, with en-US as the fallback.
            locaService.AddLanguageChangedListener(OnLanguageChanged, true);

            // UI click volume is fixed at its configured ceiling and is not bound to any option.
            audioMixer.SetFloat(VOLUME_UI_CLICK, audioSettings.maxDB_UICLICK);
            // Converts dB ceilings to linear gains for the 3D volume categories; for example -6 dB
            // gives about 0.5.
            skyMaxVolume = DBToFloat(audioSettings.maxDB_Sky);
            groundMaxVolume = DBToFloat(audioSettings.maxDB_Ground);
            ruinMaxVolumeAmbient = DBToFloat(audioSettings.maxDB_Ruin);
            vehicleMaxVolume = DBToFloat(audioSettings.maxDB_Vehicle);
            // Example: a 20-unit detect radius gives 400, which the query filter compares with
            // squared distances.
            checkBuildingRadiusSQR = audioSettings.buildingDetectRadius * audioSettings.buildingDetectRadius;

            startZoomGround = audioSettings.groundAudioZoomHigherEqual;
            // Maps zoom in [start, 1] onto a span of width 1; for example a start of 0.6 gives a
            // factor of 2.5. A start of exactly 1 yields an infinite float factor rather than an
            // exception.
            normalizeFactorGround = 1f / (1f - startZoomGround);

            startZoomSky = audioSettings.skyAudioZoomLowerEqual;
            // Sky uses the range [0, start]; a start of 0.4 gives a factor of 2.5, and a start of
            // 0 gives infinity.
            normalizeFactorSky = 1f / startZoomSky;
        }

        private void OnLanguageChanged()
        {
            this.currentLanguageCode = locaService.GetCurrentLanguage();
        }

        /// <summary>
        /// Starts a session: the zone and fog subscriptions only raise zoneChanged so the music
        /// fade is re-evaluated, and ambient 3D and environment sounds are marked for refresh on
        /// the next tick.
        /// </summary>
        public void OnNewSession()
        {
            this.zoneService.GetCurrentZoneUnderDollyObservable()
                .SubscribeTo(this, (int newZone) =>
                {
                    this.zoneChanged = true;
                    Framework.Logger.Log("AudioZone:" + newZone);
                }, true);


            this.fogOfWarService.GetFogOfWarRemovedObservable()
                .SubscribeTo(this, (int fogOfWarRemoved) =>
                {
                    this.zoneChanged = true;
                    Framework.Logger.Log("FogOfWar removed for zone:" + fogOfWarRemoved);
                }, true);

            this.zoneChanged = true;
            this.updateAmbientAudio3D = true;
            this.updateEnvironmentSounds = true;
            watch.Restart();
        }

        /// <summary>
        /// Same subscriptions as OnNewSession after a save is loaded; it raises zoneChanged but
        /// leaves the ambient refresh flags as they are.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            this.zoneService.GetCurrentZoneUnderDollyObservable()
                .SubscribeTo(this, (int newZone) =>
                {
                    this.zoneChanged = true;
                    Framework.Logger.Log("AudioZone:" + newZone);
                }, true);


            this.fogOfWarService.GetFogOfWarRemovedObservable()
                .SubscribeTo(this, (int fogOfWarRemoved) =>
                {
                    this.zoneChanged = true;
                    Framework.Logger.Log("FogOfWar removed for zone:" + fogOfWarRemoved);
                }, true);

            this.zoneChanged = true;

            await Task.Yield();
        }

        public void OnQuit()
        {

        }

        /// <summary>
        /// Ends a session: drops the zone and fog subscriptions, returns every 3D source to the
        /// pool and stops ambient refreshes until the next session.
        /// </summary>
        public void OnExitSession()
        {
            this.zoneService.GetCurrentZoneUnderDollyObservable()
            .Unsubscribe(this);

            fogOfWarService.GetFogOfWarRemovedObservable().Unsubscribe(this);

            this.StopAllSound3D();
            this.updateAmbientAudio3D = false;

            // Clearing the filename makes the next PlayAudioClipIngame reload even when the same
            // track is chosen again.
            this.currentIngameMusic.zoneFilename = null;

            currentZone = -1;
            currentSector = -1;
        }

        /// <summary>
        /// Switches a looping source to a new sound id and returns whether anything changed. An
        /// unchanged id returns false, and id 0 stops the source. Example: with the Geiger index at
        /// 0, a call with 17 stores 17 and starts sound 17; a second call with 17 returns false.
        /// </summary>
        bool TryToPlayAudioIfDifferent(AudioSource audioSource, int audioIdx, ref int currentAudioIndex)
        {
            if (currentAudioIndex == audioIdx)
            {
                return false;
            }

            currentAudioIndex = audioIdx;
            if (audioIdx == 0)
            {
                audioSource.Stop();
                return true;
            }

            var sound = assetService.GetIngameSound(audioIdx);
            // Option bits 0 and 1 are clear in 160, so __PlaySound sets loop and playOnAwake to
            // false.
            _ = __PlaySound(audioSource, sound, false, 0f, 0f, 160);
            return true;
        }

        #region Music

        /// <summary>
        /// Switches music and ambience for a mode and does nothing if that mode is already active.
        /// Clip loading is not awaited, so currentMusicMode changes at once and TickMusic waits on
        /// the loaded flags.
        /// </summary>
        public void EnterMusicMode(IAudioService.MusicMode mode)
        {
            if (currentMusicMode == mode)
            {
                return;
            }

            switch (mode)
            {
                case IAudioService.MusicMode.None:
                    // Leaving the game mutes the sky, ground and sandstorm mixer parameters,
                    // because FloatToDB(0) yields -80 dB.
                    PlayNoMusic(5f);
                    SetVolumeIngameEnvSky(0f, 0f);
                    this.SetVolumeIngameEnvGround(0f, 0f);
                    SetVolumeSandstorm(0f, 0f);
                    break;
                case IAudioService.MusicMode.Menu:
                    var introFileName = assetService.GetMenuMusicIntroFilename();
                    StartMenuMusic(1f);
                    SetVolumeIngameEnvSky(0f, 0f);
                    this.SetVolumeIngameEnvGround(0f, 0f);
                    SetVolumeSandstorm(0f, 0f);
                    break;
                case IAudioService.MusicMode.Ingame:
                    // Entering ingame mode advances to the next track and fades out menu and
                    // optional music.
                    var inGameMusic = GetNextIngameMusicFile();
                    PlayAudioClipIngame(inGameMusic, 5f, true);
                    break;
                case IAudioService.MusicMode.IngameDrought:
                    IngameMusicFilenames droughtMusic = GetNextIngameDroughtMusicFile();
                    PlayAudioClipIngameOptional(droughtMusic, 5f, true);
                    break;
                case IAudioService.MusicMode.IngameExpedition:
                    IngameMusicFilenames expeditionMusic = GetNextIngameExpeditionMusicFile();
                    PlayAudioClipIngameOptional(expeditionMusic, 5f, true);
                    break;
            }

            currentMusicMode = mode;
        }

        /// <summary>
        /// Steps through the ingame track list in order and wraps around; with three tracks the
        /// picks run 0, 1, 2, 0.
        /// </summary>
        IngameMusicFilenames GetNextIngameMusicFile()
        {
            var allFiles = this.assetService.GetIngameMusicFilenames();

            this.currentMusicIndex += 1;
            if (currentMusicIndex >= allFiles.Count)
            {
                currentMusicIndex = 0;
            }

            IngameMusicFilenames inGameMusic = allFiles[currentMusicIndex];
            return inGameMusic;
        }

        /// <summary>
        /// Same round-robin over the drought list, with its own index.
        /// </summary>
        IngameMusicFilenames GetNextIngameDroughtMusicFile()
        {
            var allFiles = this.assetService.GetIngameDroughtMusicFilenames();

            this.currentDroughtIndex += 1;
            if (currentDroughtIndex >= allFiles.Count)
            {
                currentDroughtIndex = 0;
            }

            IngameMusicFilenames droughtMusic = allFiles[currentDroughtIndex];
            return droughtMusic;
        }

        /// <summary>
        /// Same round-robin over the expedition list, with its own index.
        /// </summary>
        IngameMusicFilenames GetNextIngameExpeditionMusicFile()
        {
            var allFiles = this.assetService.GetIngameExpeditionMusicFilenames();

            this.currentExpeditionIndex += 1;
            if (currentExpeditionIndex >= allFiles.Count)
            {
                currentExpeditionIndex = 0;
            }

            IngameMusicFilenames expeditionMusic = allFiles[currentExpeditionIndex];
            return expeditionMusic;
        }

        /// <summary>
        /// Streams the intro and loop clips, schedules the loop on the DSP clock right after the
        /// intro, starts the configured menu ambient sound, then crossfades from ingame to menu
        /// music. It is async void, so callers cannot await it.
        /// </summary>
        async void StartMenuMusic(float fadeTime)
        {
            var filename1 = this.assetService.GetMenuMusicIntroFilename();
            AudioClip clipIntro = (await LoadAudio(filename1, true, AudioType.OGGVORBIS, true)).audioClip;

            var filename2 = this.assetService.GetMenuMusicLoopFilename();
            AudioClip clipLoop = (await LoadAudio(filename2, true, AudioType.OGGVORBIS, true)).audioClip;

            // Without a loop clip nothing is scheduled; a missing intro alone is tolerated.
            if (clipLoop == null)
            {
                Debug.LogError("Failed to load LoopAudioClip: " + clipLoop);
                return;
            }

            // Both times start 0.1 s ahead on the DSP clock; scheduling against dspTime lets the
            // loop begin sample-accurately when the intro ends.
            double timeTillStart = AudioSettings.dspTime + 0.1;
            double timeTillEnd = AudioSettings.dspTime + 0.1;

            if (clipIntro != null)
            {
                this.audioSourceMenu1.clip = clipIntro;
                this.audioSourceMenu1.PlayScheduled(timeTillStart);

                // Example: an intro 12.5 s long starting at DSP time 100.1 puts the loop at 112.6.
                timeTillEnd = timeTillStart + clipIntro.length;
            }


            audioSourceMenu2.clip = clipLoop;
            audioSourceMenu2.PlayScheduled(timeTillEnd);

            // Sound id 0 disables the menu ambient sound.
            if (audioSettings.mainMenuAmbientSound != 0)
            {
                IngameSound ambientSound = this.assetService.GetIngameSound(audioSettings.mainMenuAmbientSound);
                await __PlaySound(audioSourceMenuAmbient, ambientSound, false, 0f, 0f, 160);
            }

            // Fading starts only after all loads have completed; FadeOut returns at once for a
            // source that is not playing.
            this.FadeOut(audioSourceIngameZoneMusic, fadeTime);
            this.FadeOut(audioSourceIngameInterzoneMusic, fadeTime);

            this.FadeIn(audioSourceMenu1, fadeTime);
            this.FadeIn(audioSourceMenu2, fadeTime);
            this.FadeIn(audioSourceMenuAmbient, fadeTime, null, null, false, audioSettings.mainMenuAmbientSoundVolume);
        }

        /// <summary>
        /// Fades out the ingame pair, both menu sources and the menu ambient over fadeTime; the
        /// optional music source is not touched.
        /// </summary>
        private async void PlayNoMusic(float fadeTime)
        {
            this.FadeOut(audioSourceIngameZoneMusic, fadeTime);
            this.FadeOut(audioSourceIngameInterzoneMusic, fadeTime);

            this.FadeOut(audioSourceMenu1, fadeTime);
            this.FadeOut(audioSourceMenu2, fadeTime);
            this.FadeOut(audioSourceMenuAmbient, fadeTime);

            await Task.Yield();
        }

        /// <summary>
        /// Loads and starts the zone and interzone track pair. Both sources play in parallel, and
        /// ProcessIngameMusicFade crossfades their volumes, so switching between zone and interzone
        /// does not restart the track.
        /// </summary>
        async Task PlayAudioClipIngame(IngameMusicFilenames ingameMusic, float fadeOutTime, bool initialize)
        {
            // Reloads only when the zone filename changes; otherwise the clips already assigned
            // are restarted.
            if (ingameMusic.zoneFilename != this.currentIngameMusic.zoneFilename)
            {
                this.ingameMusicLoaded = false;
                this.CleanupIngameMusic();
                this.currentIngameMusic = ingameMusic;

                var result = await this.LoadAudio(ingameMusic.zoneFilename, true, AudioType.OGGVORBIS, true);
                this.audioClipIngameZone = result.audioClip;

                // Without an interzone file, the interzone source plays the zone clip too.
                if (ingameMusic.interzoneMusicFilename == null)
                {
                    this.audioClipIngameInterzone = this.audioClipIngameZone;
                }
                else
                {
                    result = await this.LoadAudio(ingameMusic.interzoneMusicFilename, true, AudioType.OGGVORBIS, true);
                    this.audioClipIngameInterzone = result.audioClip;
                }
                ingameMusicLoaded = true;
                this.audioSourceIngameZoneMusic.clip = this.audioClipIngameZone;
                this.audioSourceIngameInterzoneMusic.clip = this.audioClipIngameInterzone;
            }

            // Both start in the same frame to stay aligned; DebugInfo logs their times to check
            // this.
            this.audioSourceIngameZoneMusic.Play();
            this.audioSourceIngameInterzoneMusic.Play();

            // On first entry both volumes drop to 0, and the forced recalculation lets the next
            // fade raise the right one. When it only advances to the next track, the current
            // volumes are kept.
            if (initialize)
            {
                this.audioSourceIngameZoneMusic.volume = 0f;
                this.audioSourceIngameInterzoneMusic.volume = 0f;

                FadeOut(audioSourceMenu1, fadeOutTime);
                FadeOut(audioSourceMenu2, fadeOutTime);
                FadeOut(audioSourceMenuAmbient, fadeOutTime);
                FadeOut(audioSourceIngameOptionalMusic, fadeOutTime);

                //We want to make sure
                this.forceIngameAudioRecalculation = true;
            }
        }

        /// <summary>
        /// Loads a drought or expedition track on the optional source and plays it, reusing the
        /// clip when the filename is unchanged.
        /// </summary>
        async Task PlayAudioClipIngameOptional(IngameMusicFilenames optionalMusic, float fadeOutIngameMusicTime, bool initialize)
        {
            if (optionalMusic.zoneFilename != this.currentIngameOptional.zoneFilename)
            {
                this.ingameOptionalMusicLoaded = false;
                this.CleanupIngameOptionalMusic();
                this.currentIngameOptional = optionalMusic;

                var result = await this.LoadAudio(optionalMusic.zoneFilename, true, AudioType.OGGVORBIS, true);
                this.audioClipOptional = result.audioClip;

                ingameOptionalMusicLoaded = true;
                this.audioSourceIngameOptionalMusic.clip = this.audioClipOptional;
            }
            // The optional source was created looping, so it keeps playing until something stops
            // it.
            this.audioSourceIngameOptionalMusic.Play();

            if (initialize)
            {
                // On entry the ingame pair fades out while the optional track fades in over the
                // same time.
                this.FadeOut(audioSourceIngameZoneMusic, fadeOutIngameMusicTime);
                this.FadeOut(audioSourceIngameInterzoneMusic, fadeOutIngameMusicTime);
                this.FadeIn(audioSourceIngameOptionalMusic, fadeOutIngameMusicTime);
            }

        }

        #endregion

        /// <returns>size of audioclip in bytes</returns>
        async Task<ulong> LoadSound(IngameSound.SoundVariant variant)
        {
            // Loads the variant's file with its own compression and format, stores the clip on the
            // variant and returns the downloaded byte count for the cache statistics.
            var result = await this.LoadAudio(variant.filename, variant.compressed, variant.audioType);
            variant.audioClip = result.audioClip;
            return result.audioClipSizeInBytes;
        }

        /// <summary>
        /// Result of LoadAudio; on a connection error it is the default value, a null clip and 0
        /// bytes.
        /// </summary>
        struct LoadAudioClipData
        {
            public AudioClip audioClip;
            public ulong audioClipSizeInBytes;
        }

        /// <summary>
        /// Loads an audio file through UnityWebRequestMultimedia and polls with Task.Yield until
        /// the download finishes. The streamed flag lets playback start while the clip is still
        /// decoding, which music uses.
        /// </summary>
        async Task<LoadAudioClipData> LoadAudio(string path, bool compressed, AudioType audioType, bool streamed = false)
        {
            using (var www = UnityWebRequestMultimedia.GetAudioClip(path, audioType))
            {
                var downloadHandler = (DownloadHandlerAudioClip)www.downloadHandler;
                // The compressed flag keeps the clip compressed in memory instead of decoding it
                // fully.
                downloadHandler.compressed = compressed;
                if (streamed) downloadHandler.streamAudio = true;

                www.SendWebRequest();

                while (!downloadHandler.isDone)
                {
                    await Task.Yield();
                }

                // Only a connection error returns the default result; any other outcome goes on to
                // GetContent.
                if (www.result == UnityWebRequest.Result.ConnectionError)
                {
                    Debug.Log("Failed to load audio file from StreamingAssets");
                    return default;
                }

                AudioClip audioClip = DownloadHandlerAudioClip.GetContent(www);

                return new LoadAudioClipData()
                {
                    audioClip = audioClip,
                    audioClipSizeInBytes = www.downloadedBytes,
                };
            }
        }

        /// <summary>
        /// Detaches each clip from its source before destroying it, so no source keeps a reference
        /// to a destroyed clip.
        /// </summary>
        void CleanupIngameMusic()
        {
            if (this.audioClipIngameZone != null)
            {
                this.audioSourceIngameZoneMusic.clip = null;
                UnityEngine.Object.Destroy(this.audioClipIngameZone);
                this.audioClipIngameZone = null;
            }

            if (this.audioClipIngameInterzone != null)
            {
                this.audioSourceIngameInterzoneMusic.clip = null;
                UnityEngine.Object.Destroy(this.audioClipIngameInterzone);
                this.audioClipIngameInterzone = null;
            }
        }

        void CleanupIngameOptionalMusic()
        {
            if (this.audioClipOptional != null)
            {
                this.audioSourceIngameOptionalMusic.clip = null;
                UnityEngine.Object.Destroy(this.audioClipOptional);
                this.audioClipOptional = null;
            }
        }

        /// <summary>
        /// Removes loaded sounds if they are not used within a certain duration of time.
        /// </summary>
        void CleanupSounds()
        {
            // Runs from TickSounds on its cleanup interval; it walks backwards so RemoveAt does
            // not shift entries that are still to be visited.
            float currentTime = Time.time;

            for (int i = cachedIngameAudio.Count - 1; i >= 0; i--)
            {
                var sound = cachedIngameAudio[i];
                if (currentTime > sound.killAfterTime)
                {
                    // A sound past its deadline that is still audible gets another 600 s instead
                    // of being killed.
                    if (IsIngameMusicPlaying(sound))
                    {
                        Debug.LogWarning("Prevented playing audioclip from being removed");
                        sound.killAfterTime = Time.time + DESTROY_SOUNDS_AFTER_USED_FOR_SECONDS;
                        continue;
                    }

                    sound.Kill();
                    cachedIngameAudio.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Takes the next pooled source, or returns null when all 16 are in use, so callers must
        /// handle null.
        /// </summary>
        private SoundSource3D GetFreeSoundSource3D()
        {
            if (available3DSources.TryDequeue(out var source3D))
            {
                if (source3D.inUse)
                {
                    Debug.LogWarning("Got an fresh 'available' SoundSource, but this is already marked as inuse!? Why?");
                }
            }
            return source3D;
        }

        /// <summary>
        /// Returns a source to the pool: clears its owner and sound, moves it back to its local
        /// origin, stops it and removes it from playing3DSources.
        /// </summary>
        private void ReturnSoundSource(SoundSource3D soundSource3D)
        {
            soundSource3D.inUse = false;
            soundSource3D.entity = -1; // owner
            soundSource3D.soundID = -1; // sound
            var src = soundSource3D.source;
            src.transform.localPosition = Vector3.zero;
            src.Stop();

            if (soundSource3D.entity != -1)
            {
                var world = EcsWorld.GetPackedWorld(soundSource3D.entity);
                world.RemoveTag(soundSource3D.entity, 0b10000000000000000);
            }

            // A source must be returned only once; otherwise it sits in the available queue twice
            // and can be handed to two sounds.
            available3DSources.Enqueue(soundSource3D);
            playing3DSources.Remove(soundSource3D);
        }

        /// <summary>
        /// Raises the volume linearly from 0 to value over fadeTime, one step per resumption after
        /// Task.Yield, using scaled Time.deltaTime. Example: with fadeTime 5 and value 1, the
        /// volume is 0.4 after 2 s.
        /// </summary>
        async Task FadeIn(
            AudioSource source,
            float fadeTime,
            Cancelator cancelator = null,
            Action callback = null,
            bool debug = false,
            float value = 1f
        )
        {
            float t = 0f;

            while (t < fadeTime)
            {
                if (cancelator != null && cancelator.cancel)
                {
                    return;
                }

                t += Time.deltaTime;

                // Starts from 0 regardless of the source's current volume.
                float newVolume = Mathf.Lerp(0f, value, t / fadeTime);
                source.volume = newVolume;
                if (debug) Debug.Log(string.Format("FADE IN[{3}]:{0} {1} {2}", t / fadeTime, newVolume, source.volume, source.GetHashCode()));
                await Task.Yield();
            }

            // Sets the exact target; with a fadeTime of 0 the loop never runs and this is the only
            // step.
            source.volume = value;

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Lowers the volume linearly from its current value to 0 over fadeTime, then calls back. A
        /// source that is not playing returns at once, and its callback is not called.
        /// </summary>
        async Task FadeOut(
            AudioSource source,
            float fadeTime,
            Cancelator cancelator = null,
            Action callback = null
        )
        {
            if (!source.isPlaying)
            {
                return;
            }

            float t = 0f;
            // Captured once so the fade is linear from the starting level; for example 0.8 over 2
            // s gives 0.4 after 1 s.
            float initialVolume = source.volume;

            while (t < fadeTime)
            {
                if (cancelator != null && cancelator.cancel)
                {
                    return;
                }

                t += Time.deltaTime;

                float newVolume = Mathf.Lerp(initialVolume, 0f, t / fadeTime);
                source.volume = newVolume;

                await Task.Yield();
            }

            source.volume = 0f;

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Logs the playback time of both ingame music sources once a second, to check that they
        /// stay aligned.
        /// </summary>
        void DebugInfo()
        {
            if (watch.Elapsed.TotalSeconds >= 1)
            {
                Framework.Logger.Log(string.Format("Sound-Sync-Check: {0} <-> {1}", audioSourceIngameZoneMusic.time, audioSourceIngameInterzoneMusic.time));
                watch.Restart();
            }
        }

        /// <summary>
        /// Crossfades zone and interzone music. A direction is chosen when forced, or when a zone
        /// change has lasted more than a second: interzone when no zone is under the dolly or its
        /// fog of war remains, zone music otherwise.
        /// </summary>
        void ProcessIngameMusicFade(float unscaledDt)
        {
            if (forceIngameAudioRecalculation || (this.zoneChanged && this.zoneService.TimeSinceZoneChange > 1))
            {
                forceIngameAudioRecalculation = false;
                currentZone = this.zoneService.GetCurrentZoneUnderDollyObservable().Value;

                if (currentZone == -1 || !this.zoneService.GetZoneMetaData(currentZone).IsFogOfWarRemoved())
                {
                    zoneFactorTargetDirection = -1;
                    interzoneFactorTargetDirection = 1;
                    Framework.Logger.Log("AudioZone: Start interzone fade");
                }
                else
                {
                    zoneFactorTargetDirection = 1;
                    interzoneFactorTargetDirection = -1;
                    Framework.Logger.Log("AudioZone: Start ZONE fade");
                }

                this.zoneChanged = false;
            }

            if (zoneFactorTargetDirection != 0f)
            {
                float newZoneVolume = audioSourceIngameZoneMusic.volume;
                // The volume moves by INGAMEMUSIC_FADE_TIME_FACTOR per second, about 3 s for a
                // full 0-to-1 fade; for example dt 0.02 at direction 1 adds 0.00666.
                newZoneVolume += unscaledDt * INGAMEMUSIC_FADE_TIME_FACTOR * zoneFactorTargetDirection;

                // Reaching either end clamps the volume and stops the fade by zeroing the
                // direction.
                if (newZoneVolume < 0f)
                {
                    newZoneVolume = 0f;
                    zoneFactorTargetDirection = 0;
                }
                else if (newZoneVolume > 1f)
                {
                    newZoneVolume = 1f;
                    zoneFactorTargetDirection = 0;
                }

                audioSourceIngameZoneMusic.volume = newZoneVolume;
            }

            if (interzoneFactorTargetDirection != 0f)
            {
                float newInterzoneVolume = audioSourceIngameInterzoneMusic.volume;
                newInterzoneVolume += unscaledDt * INGAMEMUSIC_FADE_TIME_FACTOR * interzoneFactorTargetDirection;

                if (newInterzoneVolume < 0f)
                {
                    newInterzoneVolume = 0f;
                    interzoneFactorTargetDirection = 0;
                }
                else if (newInterzoneVolume > 1f)
                {
                    newInterzoneVolume = 1f;
                    interzoneFactorTargetDirection = 0;
                }

                audioSourceIngameInterzoneMusic.volume = newInterzoneVolume;
            }
        }

        /// <summary>
        /// Each volume setter converts a 0..1 slider value to dB against maxDb and writes the
        /// exposed mixer parameter.
        /// </summary>
        public void SetVolumeMaster(float newVolume, float maxDb = 0f)
        {
            float val = FloatToDB(newVolume, maxDb);
            audioMixer.SetFloat(VOLUME_MASTER, val);
        }

        /// <summary>
        /// Each getter reads the parameter back as linear gain, which differs from the slider value
        /// when maxDb was not 0: setting 0.5 with -6 dB stores about -12.02 dB, read back as about
        /// 0.25.
        /// </summary>
        public float GetVolumeMaster()
        {
            audioMixer.GetFloat(VOLUME_MASTER, out float val);
            return DBToFloat(val);
        }

        public void SetVolumeMusic(float newVolume, float maxDb = 0f)
        {
            float val = FloatToDB(newVolume, maxDb);
            audioMixer.SetFloat(VOLUME_MUSIC, val);
        }

        public float GetVolumeMusic()
        {
            audioMixer.GetFloat(VOLUME_MUSIC, out float val);
            return DBToFloat(val);
        }

        public void SetVolumeUISFX(float newVolume, float maxDb = 0f)
        {
            float val = FloatToDB(newVolume, maxDb);
            audioMixer.SetFloat(VOLUME_UI_SFX, val);
        }

        public float GetVolumeUISFX()
        {
            audioMixer.GetFloat(VOLUME_UI_SFX, out float val);
            return DBToFloat(val);
        }

        public void SetVolumeSandstorm(float newVolume, float maxDb = 0f)
        {
            float val = FloatToDB(newVolume, maxDb);
            audioMixer.SetFloat(VOLUME_SANDSTORM, val);
        }

        public float GetVolumeSandstorm()
        {
            audioMixer.GetFloat(VOLUME_SANDSTORM, out float val);
            return DBToFloat(val);
        }
        /// <summary>
        /// The global flag picks the rain master parameter; otherwise the internal rain parameter
        /// is used.
        /// </summary>
        public void SetVolumeRain(float newVolume, float maxDb = 0f, bool global = true)
        {
            float val = FloatToDB(newVolume, maxDb);
            audioMixer.SetFloat(global ? VOLUME_RAIN_GLOBAL : VOLUME_RAIN_INTERNAL, val);
        }

        public float GetVolumeRain(bool global = true)
        {
            audioMixer.GetFloat(global ? VOLUME_RAIN_GLOBAL : VOLUME_RAIN_INTERNAL, out float val);
            return DBToFloat(val);
        }


        public void SetVolumeGeiger(float newVolume, float maxDb = 0f)
        {
            float val = FloatToDB(newVolume, maxDb);
            audioMixer.SetFloat(VOLUME_GEIGER, val);
        }

        public float GetVolumeGeiger()
        {
            audioMixer.GetFloat(VOLUME_GEIGER, out float val);
            return DBToFloat(val);
        }

        public void SetVolumeVoice(float newVolume, float maxDb = 0f)
        {
            float val = FloatToDB(newVolume, maxDb);
            audioMixer.SetFloat(VOLUME_VOICE, val);
        }

        public float GetVolumeVoice()
        {
            audioMixer.GetFloat(VOLUME_VOICE, out float val);
            return DBToFloat(val);
        }

        public void SetVolumeIngameSFX(float newVolume, float maxDb = 0f)
        {
            float val = FloatToDB(newVolume, maxDb);
            audioMixer.SetFloat(VOLUME_INGAME_SFX, val);
        }

        public float GetVolumeIngameSFX()
        {
            audioMixer.GetFloat(VOLUME_INGAME_SFX, out float val);
            return DBToFloat(val);
        }

        public float GetVolumeEnvironment()
        {
            audioMixer.GetFloat(VOLUME_ENVIRONMENT, out float val);
            return DBToFloat(val);
        }

        public void SetVolumeIngameEnvironment(float newVolume, float maxDb = 0f)
        {
            float val = FloatToDB(newVolume, maxDb);
            audioMixer.SetFloat(VOLUME_ENVIRONMENT, val);
        }

        private void SetVolumeIngameEnvGround(float newVolume, float maxDb = 0f)
        {
            float val = FloatToDB(newVolume, maxDb);
            audioMixer.SetFloat(VOLUME_GROUND, val);
        }

        private void SetVolumeIngameEnvSky(float newVolume, float maxDb = 0f)
        {
            float val = FloatToDB(newVolume, maxDb);
            audioMixer.SetFloat(VOLUME_SKY, val);
        }

        /// <summary>
        /// Mask bit 0 to bit 4 of soundflags
        /// </summary>
        /// <param name="flags"></param>
        /// <returns></returns>
        static int GetSoundSubType(int flags) => flags & 0b11111;

        /// <summary>
        /// Chooses the volume of a 3D sound from the low five bits of flags, then calls the
        /// overload that takes a volume. Examples: 740 has low bits 4, the vehicle volume; 101
        /// gives 5, the building ambient volume; 102 gives 6, the building animation volume; the
        /// default 0b100000 gives 0, full volume.
        /// </summary>
        public void PlaySound3D(Vector3 position, int soundID, int flags = 0b100000, int entity = 0, AudioEffect effect = AudioEffect.Off, float minDistance = 0f, float maxDistance = 0f, AnimationCurve animationCurve = null)
        {
            switch (GetSoundSubType(flags))
            {
                default:
                    PlaySound3D(position, soundID, 1, flags, entity, effect, minDistance, maxDistance, animationCurve);
                    break;
                case 3:
                    PlaySound3D(position, soundID, ruinMaxVolumeAmbient, flags, entity, effect, minDistance, maxDistance, animationCurve);
                    break;
                case 4:
                    PlaySound3D(position, soundID, vehicleMaxVolume, flags, entity, effect, minDistance, maxDistance, animationCurve);
                    break;
                case 5:
                    PlaySound3D(position, soundID, audioSettings.buildingAmbientVolume, flags, entity, effect, minDistance, maxDistance, animationCurve);
                    break;
                case 6:
                    PlaySound3D(position, soundID, audioSettings.buildingAnimationVolume, flags, entity, effect, minDistance, maxDistance, animationCurve);
                    break;
            };
        }

        /// <summary>
        /// Stops the first playing 3D source with this sound id, either at once or after a fade
        /// over soundOptionFadeInTime; each call affects one source at most.
        /// </summary>
        public void StopSound3D(int soundID, bool fadeOut = false)
        {
            for (int i = 0, cnt = playing3DSources.Count; i < cnt; i++)
            {
                var soundSource3D = playing3DSources[i];
                if (soundSource3D.soundID == soundID)
                {
                    if (fadeOut)
                    {
                        // The source stays in playing3DSources during the fade and is returned to
                        // the pool in the callback.
                        FadeOut(soundSource3D.source, audioSettings.soundOptionFadeInTime, null, () =>
                        {
                            if (soundSource3D.source.isPlaying)
                            {
                                soundSource3D.source.Stop();
                            }

                            ReturnSoundSource(soundSource3D);
                        });
                    }
                    else
                    {
                        if (soundSource3D.source.isPlaying)
                        {
                            soundSource3D.source.Stop();
                        }

                        ReturnSoundSource(soundSource3D);
                    }

                    // Breaking here also keeps the loop from reading past the entry that
                    // ReturnSoundSource just removed.
                    break;
                }
            }
        }

        /// <summary>
        /// Iterates backwards because ReturnSoundSource removes each entry from playing3DSources;
        /// the entity map is cleared afterwards.
        /// </summary>
        public void StopAllSound3D()
        {
            for (int i = playing3DSources.Count - 1; i >= 0; i--)
            {
                var soundSource3D = playing3DSources[i];
                if (soundSource3D.source.isPlaying)
                {
                    soundSource3D.source.Stop();
                }
                ReturnSoundSource(soundSource3D);
            }
            this.playingEntities.Clear();
            this.playing3DSources.Clear();
        }

        /// <summary>
        /// Queues a 2D sound for TickSounds; nothing is queued while audio is disabled.
        /// </summary>
        public void PlaySound2D(int soundID, AudioEffect effect = AudioEffect.Off)
        {
            if (!this.audioEnabled) { return; }

            soundrequests.Enqueue(new SoundRequest
            {
                type = SoundRequest.SoundType.Sound2D,
                soundID = soundID,
                effect = effect,
            });
        }

        /// <summary>
        /// Stops the shared 2D SFX source, cutting whatever it is playing.
        /// </summary>
        public void StopSound2D()
        {
            this.audioSourceIngameSFX.Stop();
        }

        /// <summary>
        /// The clip flag chooses between the UIClip and UI request types.
        /// </summary>
        public void PlaySoundUI(int soundID, bool clip = true)
        {
            if (!this.audioEnabled) { return; }

            soundrequests.Enqueue(new SoundRequest
            {
                type = clip ? SoundRequest.SoundType.UIClip : SoundRequest.SoundType.UI,
                soundID = soundID,
            });
        }

        public void PlaySoundUIOnClick(int soundID, bool clip = true)
        {
            if (!this.audioEnabled) { return; }

            soundrequests.Enqueue(new SoundRequest
            {
                type = SoundRequest.SoundType.UI_OnClick,
                soundID = soundID,
            });
        }

        /// <summary>
        /// Queues an environment request; it is queued even while audio is disabled.
        /// </summary>
        public void PlaySoundEnvironment(int soundID, int subtype)
        {
            soundrequests.Enqueue(new SoundRequest
            {
                type = SoundRequest.SoundType.Environment,
                soundID = soundID,
                options = 0b100000
            });
        }

        /// <summary>
        /// Uses a random default character for the voice.
        /// </summary>
        public void PlayVoiceOver(int soundID, AudioEffect effect = AudioEffect.Off)
        {
            IngameCharacter unknownCharacter = assetService.GetRandomCharacter(assetService.GetSettings().units.defaultCharacters);
            PlayVoiceOverByIngameCharacter(soundID, unknownCharacter, effect);
        }

        /// <summary>
        /// Uses the entity's character when its world has a character component; otherwise it logs
        /// a warning and falls back to a random default character.
        /// </summary>
        public void PlayVoiceOverByEntity(int soundID, int entity, AudioEffect effect = AudioEffect.Off)
        {
            var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld(entity) as EZInterWorld;
            if (world != null && world.HasCharacterComponent(entity, out var character))
            {
                var characterData = this.assetService.GetCharacter(character.CharacterId);
                this.PlayVoiceOverByIngameCharacter(soundID, characterData, effect);
            }
            else
            {
                Debug.LogWarning($"Could not find any character for entity {entity}, playing without character");
                this.PlayVoiceOver(soundID, effect);
            }
        }

        /// <summary>
        /// Drops the request when audio is off, or when no voice file exists for this id and
        /// character in the current language or in the en-US fallback.
        /// </summary>
        public void PlayVoiceOverByIngameCharacter(int soundID, IngameCharacter ingameCharacter, AudioEffect effect = AudioEffect.Off)
        {
            if (!audioEnabled || !assetService.DoesVoiceOverExist(soundID, currentLanguageCode, ingameCharacter.fileName, FALLBACK_LANGUAGE_CODE))
            {
                return;
            }

            anyVoiceRequested = true;
            voiceOverRequested = true;

            soundrequests.Enqueue(new SoundRequest
            {
                type = SoundRequest.SoundType.Voice,
                soundID = soundID,
                characterId = ingameCharacter.characterId,
                effect = effect
            });
        }

        /// <summary>
        /// Also true while a queued voice-over has not started yet.
        /// </summary>
        public bool IsVoiceOverPlaying()
        {
            return audioSourceVoice.isPlaying || voiceOverRequested;
        }

        public void PlayBark(int soundID, AudioEffect effect = AudioEffect.Off)
        {
            IngameCharacter unknownCharacter = assetService.GetRandomCharacter(assetService.GetSettings().units.defaultCharacters);
            PlayBarkByIngameCharacter(soundID, unknownCharacter, effect);
        }

        /// <summary>
        /// Only this entity-based path checks the PlayBarks option; PlayBark and
        /// PlayBarkByIngameCharacter do not.
        /// </summary>
        public void PlayBarkByEntity(int soundID, int entity, AudioEffect effect = AudioEffect.Off)
        {
            if (!optionsService.GetGameOptions().PlayBarks.Value)
            {
                return;
            }

            var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld(entity) as EZInterWorld;
            if (world != null && world.HasCharacterComponent(entity, out var character))
            {
                var characterData = this.assetService.GetCharacter(character.CharacterId);
                this.PlayBarkByIngameCharacter(soundID, characterData, effect);
                return;
            }

            this.PlayBark(soundID, effect);
        }

        /// <summary>
        /// Queues a bark only when its file exists and IsBarkAllowed passes; it marks a voice as
        /// requested, which blocks further barks until that flag is cleared.
        /// </summary>
        public void PlayBarkByIngameCharacter(int soundID, IngameCharacter ingameCharacter, AudioEffect effect = AudioEffect.Off)
        {
            if (!audioEnabled || !assetService.DoesBarkExist(soundID, currentLanguageCode, ingameCharacter.fileName, FALLBACK_LANGUAGE_CODE))
            {
                return;
            }

            if (!IsBarkAllowed())
            {
                return;
            }

            anyVoiceRequested = true;

            soundrequests.Enqueue(new SoundRequest
            {
                type = SoundRequest.SoundType.Bark,
                soundID = soundID,
                characterId = ingameCharacter.characterId,
                effect = effect
            });
        }

        /// <summary>
        /// Barks wait for the cooldown to run out and for any queued or playing voice to end.
        /// </summary>
        private bool IsBarkAllowed()
        {
            return currentBarkCooldown <= 0 && !anyVoiceRequested && !audioSourceVoice.isPlaying;
        }

        /// <summary>
        /// Stops the voice source and clears both request flags, which lets barks through again
        /// once the cooldown is over.
        /// </summary>
        public void StopVoice()
        {
            this.audioSourceVoice.Stop();
            this.anyVoiceRequested = false;
            this.voiceOverRequested = false;
        }

        /// <summary>
        /// Dirty flag for UpdateAudio3D; TickSounds runs it only when the caller of Tick also
        /// allows ambient updates.
        /// </summary>
        bool updateAmbientAudio3D;

        /// <summary>
        /// Counts down in Tick by unscaled time; barks are blocked while it is above 0.
        /// </summary>
        private float currentBarkCooldown;
        public const float BARK_COOLDOWN = 6;
        public const int MAX_3D_AUDIOSOURCES = 16;
        public const float AMBIENTSOUND_ONESHOT_MAX_RANGE = 60f;
        /// <summary>
        /// Squared threshold: the listener must move more than 8 units before UpdateAmbientSounds
        /// asks for a new ambient query.
        /// </summary>
        public const float AMBIENTSOUND_DELTAPOSITION_TO_UPDATE_SQR = (8 * 8);
        public const float DESTROY_SOUNDS_AFTER_USED_FOR_SECONDS = 600;
        public const float INGAMEMUSIC_STARTFADE_AFTER_SECONDS = 1f;
        public const float INGAMEMUSIC_FADE_TIME_FACTOR = 0.333f;
        public const float SOUND_CACHE_CLEANUP_INTERVAL_SECONDS = 10f;
        public const int GROUND_TILE_SIZE = 16;
        /// <summary>
        /// When the tracked cache size passes 500,000 bytes, __PlaySound pulls the next cleanup
        /// forward.
        /// </summary>
        public const ulong SOUND_CACHE_MIN_SIZE_FOR_CLEANUP_BYTES = 500_000UL;
        /// <summary>
        /// Time.time at which TickSounds next runs CleanupSounds.
        /// </summary>
        float nextSoundCacheCleanup;

        /// <summary>
        /// Listener pose at the last ambient requery; the position is the centre of the ambient
        /// entity query.
        /// </summary>
        Vector3 currentAmbientAudioPosition;
        Quaternion currentAmbientAudioRotation;

        /// <summary>
        /// Per-update driver that does nothing while audio is disabled. Music runs first, so mode
        /// changes are already in place when sounds are processed, and finished 3D sources are
        /// freed last.
        /// </summary>
        public void Tick(float unscaledDt, bool updateAmbientSounds = true)
        {
            if (!audioEnabled)
            {
                return;
            }

            TickMusic(unscaledDt);
            TickSounds(unscaledDt, updateAmbientSounds);
            CheckForFinished3DSounds();

            if (currentBarkCooldown > 0f)
            {
                currentBarkCooldown -= unscaledDt;
            }
        }

        /// <summary>
        /// Asks for an ambient 3D refresh when the given transform moved more than 8 units since
        /// the last refresh, or always when it is null; the environment sound is re-evaluated in
        /// both cases. Ignored outside Ingame and IngameDrought modes.
        /// </summary>
        public void UpdateAmbientSounds(Transform transform)
        {
            if (!InIngameMusicMode())
            {
                return;
            }

            if (transform != null)
            {
                if ((currentAmbientAudioPosition - transform.position).sqrMagnitude > AMBIENTSOUND_DELTAPOSITION_TO_UPDATE_SQR)
                {
                    currentAmbientAudioPosition = transform.position;
                    currentAmbientAudioRotation = transform.rotation;
                    updateAmbientAudio3D = true;
                }
            }
            else
            {
                updateAmbientAudio3D = true;
            }

            updateEnvironmentSounds = true;
        }

        /// <summary>
        /// Decides the music mode from the world and advances tracks. Every 2 s, or at once after a
        /// zone change, the sector under the camera dolly chooses drought or normal music and sets
        /// rain, and the zone state sets sandstorm and radiation storm.
        /// </summary>
        void TickMusic(float unscaledDt)
        {
            // autoset_music_mode is static, so turning it off affects every instance and leaves
            // mode switching to callers of EnterMusicMode.
            if (autoset_music_mode && InIngameMusicMode())
            {
                if (this.musicCheckTimer <= 0f || zoneChanged)
                {
                    this.musicCheckTimer = 2.0f;

                    // A sector of -1 skips the drought and rain update and leaves the mode
                    // unchanged.
                    currentSector = this.sectorService.GetSectorAtPosition(this.gameplayCamera.GetCurrentCameraDollyPosition());

                    if (currentSector != -1)
                    {
                        // A change of drought state flags the ambient 3D sounds, since IsDisabled
                        // filters them by drought.
                        bool oldInDrought = inDrought;

                        inDrought = sectorService.IsDroughtActive(currentSector);
                        if (inDrought)
                        {
                            // EnterMusicMode returns at once when already in this mode, so calling
                            // it on every check only switches on a real change.
                            EnterMusicMode(IAudioService.MusicMode.IngameDrought);
                            if (!oldInDrought)
                            {
                                this.updateAmbientAudio3D = true;
                            }
                        }
                        else
                        {
                            if (oldInDrought)
                            {
                                this.updateAmbientAudio3D = true;
                            }
                            EnterMusicMode(IAudioService.MusicMode.Ingame);
                        }

                        inRain = sectorService.IsRainActive(currentSector);
                    }

                    // currentZone here is the value stored by the last fade recalculation, not a
                    // fresh query.
                    if (currentZone != -1)
                    {
                        ZoneState.IZoneStateService.ZoneStateData currentZoneState = zoneStateService.GetZoneStateData(currentZone);
                        if (currentZoneState.InSandstorm())
                        {
                            if (!inSandstorm)
                            {
                                inSandstorm = true;
                                updateEnvironmentSounds = true;
                            }
                        }
                        else
                        {
                            if (inSandstorm)
                            {
                                inSandstorm = false;
                                updateEnvironmentSounds = true;
                            }
                        }

                        inRadiationStorm = currentZoneState.IsRadiationStormActive();
                    }
                    else
                    {
                        // Outside any zone, sandstorm and radiation storm clear and the rain loop
                        // stops through sound id 0.
                        inSandstorm = false;
                        inRadiationStorm = false;
                        TryToPlayAudioIfDifferent(audioSourceRain, 0, ref currentRainAudioIndex);
                    }
                }

                // Rain and radiation storms keep the environment dirty, so UpdateEnvironmentSound
                // runs on every tick while they last.
                updateEnvironmentSounds = updateEnvironmentSounds || inRain || inRadiationStorm;

                this.musicCheckTimer -= unscaledDt;
            }

            // Track advance: a stopped zone source means the non-looping track has ended, so the
            // next one starts and the current volumes are kept.
            if (currentMusicMode == IAudioService.MusicMode.Ingame)
            {
                if (ingameMusicLoaded)
                {
                    ProcessIngameMusicFade(unscaledDt);

                    if (!audioSourceIngameZoneMusic.isPlaying || forceNextInGameMusic)
                    {
                        forceNextInGameMusic = false;
                        var inGameMusic = GetNextIngameMusicFile();
                        PlayAudioClipIngame(inGameMusic, 0.01f, false);
                    }
                }
            }
            else if (currentMusicMode == IAudioService.MusicMode.IngameDrought)
            {
                // The optional source loops, so this only triggers if it was stopped.
                if (ingameOptionalMusicLoaded && !audioSourceIngameOptionalMusic.isPlaying)
                {
                    IngameMusicFilenames droughtMusic = GetNextIngameDroughtMusicFile();
                    PlayAudioClipIngameOptional(droughtMusic, 0.01f, false);
                }
            }
            else if (currentMusicMode == IAudioService.MusicMode.IngameExpedition)
            {
                if (ingameOptionalMusicLoaded && !audioSourceIngameOptionalMusic.isPlaying)
                {
                    IngameMusicFilenames expeditionMusic = GetNextIngameExpeditionMusicFile();
                    PlayAudioClipIngameOptional(expeditionMusic, 0.01f, false);
                }
            }
        }

        /// <summary>
        /// Plays a sound on a pooled source and only then registers it as playing; while a clip is
        /// still loading, the source is neither in the pool nor in playing3DSources.
        /// </summary>
        async void PlaySound3D(SoundSource3D src3d, IngameSound sound, bool oneShot, float minDistance = 0f, float maxDistance = 0f, int options = 0)
        {
            await __PlaySound(src3d.source, sound, oneShot, minDistance, maxDistance, options);
            playing3DSources.Add(src3d);
        }

        /// <summary>
        /// Plays a sound with defined options (minDist/maxDist etc.)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="sound"></param>
        /// <param name="oneShot"></param>
        /// <param name="minDistance">[optional] </param>
        /// <param name="maxDistance">[optional] </param>
        /// <param name="options">[optional] bundle some flags </param>
        public async Task __PlaySound(AudioSource source, IngameSound sound, bool oneShot, float minDistance = 0f, float maxDistance = 0f, int options = 0)
        {
            // Picks a random variant; Random.Range with ints excludes the upper bound, so every
            // index can be picked.
            var variant = sound.variants[UnityEngine.Random.Range(0, sound.variants.Count)];
            // Each use pushes back the time at which CleanupSounds may unload this sound by
            // another 600 s.
            sound.killAfterTime = variant.killAfterTime = Time.time + DESTROY_SOUNDS_AFTER_USED_FOR_SECONDS;
            // Bit 0 of options sets loop and bit 1 sets playOnAwake; for example 101 sets loop
            // only, 102 sets playOnAwake only, and 160 sets neither.
            bool loop = (options & 0x01) > 0;
            bool playOnAwake = (options & 0x02) > 0;

            // Clears any previous resource before playAction assigns the new clip.
            source.resource = null;
            source.minDistance = minDistance;
            source.maxDistance = maxDistance;
            source.loop = loop;
            source.playOnAwake = playOnAwake;

            Action playAction = () =>
            {
                source.resource = variant.audioClip;
                // The sound's musicGroup flag routes it to the music group, otherwise to ingame
                // SFX, replacing whatever group the source had before.
                source.outputAudioMixerGroup = sound.musicGroup ? this.audioMixerMusic : this.audioMixerIngameSFX;
                // PlayOneShot layers the clip over anything already playing on the source; Play
                // restarts the source with its assigned resource.
                if (oneShot)
                {
                    source.PlayOneShot(variant.audioClip);
                }
                else
                {
                    source.Play();
                }
            };

            // An unloaded variant is added to the cache and loaded first, and playback starts only
            // after the load finishes.
            if (variant.audioClip == null)
            {
                // When LinearAddSortDescending returns -1 the load is skipped, and playAction then
                // runs with the variant's clip as it stands.
                if (cachedIngameAudio.Count >= 0 && this.cachedIngameAudio.LinearAddSortDescending(sound) != -1)
                {
                    var result = await this.LoadSound(variant);
                    CacheStatistics.currentCacheSizeInBytes += result;

                    if (CacheStatistics.currentCacheSizeInBytes > SOUND_CACHE_MIN_SIZE_FOR_CLEANUP_BYTES)
                    {
                        // by reseting to the default cleanup interval, it will happen in the next tick
                        nextSoundCacheCleanup = SOUND_CACHE_CLEANUP_INTERVAL_SECONDS;
                    }
                }

                playAction();
            }
            else
            {
                playAction();
            }
        }

        /// <summary>
        /// Weather state that TickMusic refreshes for the sector and zone under the dolly.
        /// </summary>
        bool inSandstorm;
        bool inRain;
        bool inRadiationStorm;
        /// <summary>
        /// Sound id of the environment loop that PlayEnvironmentSound last started; it starts at 0.
        /// </summary>
        int currentEnvironmentSound = 0;
        /// <summary>
        /// Keeps the Geiger loop in step with the radiation strength of the current zone,
        /// restarting it only when the strength changes.
        /// </summary>
        private void UpdateRadiationSound()
        {
            if (currentZone == -1)
            {
                currentRadiationStrength = RadiationStrength.None;
                TryToPlayAudioIfDifferent(audioSourceGeiger, 0, ref currentGeigerAudioIndex);
                return;
            }

            var radStrength = radiationService.GetRadiationStrength(currentZone);
            if (radStrength != currentRadiationStrength)
            {
                currentRadiationStrength = radStrength;
                // A strength missing from the table, such as None, leaves audioId at 0, which
                // stops the Geiger loop.
                radiationSounds.TryGetValue(currentRadiationStrength, out var audioId);
                TryToPlayAudioIfDifferent(audioSourceGeiger, audioId, ref currentGeigerAudioIndex);
                UnityEngine.Debug.Log($"New radiationAudioIdx: {audioId}");
            }
        }

        /// <summary>
        /// Ambient, environment and radiation updates run only in Ingame or IngameDrought mode;
        /// queued requests and cache cleanup run in every mode.
        /// </summary>
        void TickSounds(float unscaledDt, bool updateAmbientSounds)
        {
            if (currentMusicMode == IAudioService.MusicMode.Ingame || currentMusicMode == IAudioService.MusicMode.IngameDrought)
            {
                //Updating ambient
                if (updateAmbientAudio3D && updateAmbientSounds)
                {
                    updateAmbientAudio3D = false;
                    UpdateAudio3D();
                }

                if (updateEnvironmentSounds)
                {
                    updateEnvironmentSounds = false;
                    UpdateEnvironmentSound(unscaledDt);
                }

                UpdateRadiationSound();
            }

            // Drains every request queued since the last tick, in order.
            while (soundrequests.TryDequeue(out var request))
            {
                this.ProcessSoundRequest(request);
            }

            float currentTime = Time.time;
            // Example: at Time.time 125 the next cleanup is set for 135.
            if (currentTime > nextSoundCacheCleanup)
            {
                nextSoundCacheCleanup = currentTime + SOUND_CACHE_CLEANUP_INTERVAL_SECONDS;
                CleanupSounds();
            }
        }

        /// <summary>
        /// Maps an effect to its mixer group; unknown values log an error and use the plain SFX
        /// group.
        /// </summary>
        private AudioMixerGroup GetSoundEffectGroup(AudioEffect effect)
        {
            switch (effect)
            {
                case AudioEffect.Off:
                    return this.audioMixerIngameSFX;
                case AudioEffect.AddDistort:
                    return this.audioMixerIngameSFX_FX;
                default:
                    Framework.Logger.Error($"Unknown AudioEffect: {effect} using default one!");
                    return this.audioMixerIngameSFX;
            }
        }

        /// <summary>
        /// Only the drought flag is checked: a sound is disabled when a drought is active and its
        /// mask contains Drought.
        /// </summary>
        bool IsDisabled(DisabledOn disabledOn)
        {
            if (inDrought && (disabledOn.HasFlag(DisabledOn.Drought)))
            {
                return true;
            }

            return false;
        }

        #region AudioSentionalEntities

        /// <summary>
        /// Output list for the coarse query; the filter rejects every entity, so results arrive
        /// through nearestEntites instead.
        /// </summary>
        List<CoarseQueryResult> queryResultNearAudioEntities = new List<CoarseQueryResult>();

        CoarseQuery queryNearestFromEntityDef;
        /// <summary>
        /// 35 units squared.
        /// </summary>
        public const float ENVIRONMENT_LOWER_SOUND_WHEN_BUILDINGNEAR_SQRDISTANCE = 1225f;


        /// <summary>
        /// Queries nearest entities from their entitydefinition
        /// </summary>
        /// <param name="position"></param>
        /// <returns>A List of tuples containing (entityDefinition , entity)</returns>
        public GrowableStructArray<IAudioService.DistanceEntity> _QueryNearestEntityDefinitionsToAudioListener(Vector3 position)
        {
            // The query is built once against zone world 0 and then reused; the position reaches
            // the filter through user data on each call.
            if (!queryNearestFromEntityDef.active)
            {
                var zoneWorld = entityManager.GetZoneWorld(0);

                queryNearestFromEntityDef = new CoarseQueryBuilder(zoneWorld)
                    .IncComponent<TransformComponent>()
                    .IncComponent<CoarseGridComponent>()
                    .SetTagsNotSet(0b10000000)//NOT AUDIOSOUND PLAYING
                    .SetFunctionFilter((EcsWorld _, int entity, object _position) =>
                    {
                        var world = UnsafeUtility.As<EcsWorld, IGlobalEcsWorld>(ref EcsWorld.GetPackedWorld(entity));

                        // Entities whose ambient and animation sounds are both disabled are
                        // skipped.
                        if (world.HasAudioAmbientComponent(entity, out var audioAmbient) && IsDisabled(audioAmbient.ambientDisabledOn) && IsDisabled(audioAmbient.animDisabledOn))
                        {
                            return false;
                        }

                        world.HasEntityDefinitionComponent(entity, out var entityDefinition);
                        var transformComp = world.GetTransformComponent(entity);
                        var coarseGridComponent = world.GetCoarseGridComponent(entity);

                        var distSqr = Vector3.SqrMagnitude((Vector3)_position - transformComp._position);

                        // do not include building entities too far away
                        if (world.HasTagAll(entity, TagsFlags.IsBuilding) && distSqr > checkBuildingRadiusSQR)
                        {
                            return false;
                        }

                        // One slot per entity definition and coarse grid cell keeps only the
                        // closest entity of each kind in each cell, and entity 0 marks an empty
                        // slot. Example: two identical buildings in one cell at squared distances
                        // 100 and 49 leave the one at 49.
                        ref IAudioService.DistanceEntity distance = ref FindOrCreate(entityDefinition.entityDefinitionID, new GridPos(coarseGridComponent.globalCellX, coarseGridComponent.globalCellY));
                        if (distance.entity == 0 || distSqr < distance.sqrDistance)
                        {
                            distance.entity = entity;
                            distance.sqrDistance = distSqr;
                        }
                        // Returning false keeps the entity out of the query result; the real work
                        // is the slot update above.
                        return false;
                    })
                    .Finish();
            }

            // Clears the previous call's slots before the query refills them.
            nearestEntites.Clear();

            queryNearestFromEntityDef.SetUserData(position);

            // Searches the audio grid within vehicleDetectRadius; the filter cuts building
            // entities further to buildingDetectRadius.
            this.coarseGridService.QueryRandomEntitiesInRadius(
                coarseGridService.GlobalGridIDAudio,
                position,
                audioSettings.vehicleDetectRadius,
                0,
                queryNearestFromEntityDef,
                queryResultNearAudioEntities
            );

            return nearestEntites;
        }

        #endregion

        #region UpdateSounds

        /// <summary>
        /// Registers a new cancelator so Cancel can stop the fade it is handed to.
        /// </summary>
        Cancelator SpawnCancelator()
        {
            var cancelator = new Cancelator();
            currentCancelators.Add(cancelator);
            return cancelator;
        }

        /// <summary>
        /// Called when an environment crossfade ends; it flags the environment again so a sound
        /// change requested during the fade is applied.
        /// </summary>
        void CallbackEnvironmentSoundFadeFinished()
        {
            environmentFadeOngoing = false;
            updateEnvironmentSounds = true;
        }

        /// <summary>
        /// Crossfades the environment loop to a new sound id by alternating between two sources.
        /// Requests for the current id, or made while a fade runs, are ignored; the end of the fade
        /// flags the environment again so the request is retried.
        /// </summary>
        void PlayEnvironmentSound(int soundID, float fadeTime)
        {
            if (currentEnvironmentSound == soundID || environmentFadeOngoing)
            {
                return;
            }

            environmentFadeOngoing = true;
            currentEnvironmentSound = soundID;

            // FadeOut calls no callback on a source that is not playing, so only a playing
            // source counts as fading out.
            bool fadingOut = false;
            if (currentAudioSource != null && currentAudioSource.isPlaying)
            {
                // The old source fades 10% longer than the new one fades in, so the callback fires
                // when both are done.
                FadeOut(currentAudioSource, fadeTime * 1.1f, SpawnCancelator(), CallbackEnvironmentSoundFadeFinished);
                fadingOut = true;
            }

            if (currentAudioSource == audioSourceEnvironment)
            {
                currentAudioSource = audioSourceEnvironment2;
            }
            else
            {
                currentAudioSource = audioSourceEnvironment;
            }

            // The fade-in carries the callback only when nothing fades out, so exactly one fade
            // reports completion.
            FadeIn(currentAudioSource, fadeTime, SpawnCancelator(), fadingOut ? null : (Action)CallbackEnvironmentSoundFadeFinished);

            // An id of -1 fades in the other source without giving it a new sound.
            if (soundID != -1)
            {
                var sound = assetService.GetIngameSound(soundID);
                _ = __PlaySound(currentAudioSource, sound, false, 0f, 0f, 128);
            }
        }

        /// <summary>
        /// True when at least amount entities matching the tree query lie within radius of the
        /// point, searched in the vegetation world of the current zone.
        /// </summary>
        bool FindTrees(Vector3 pnt, float radius, int amount)
        {
            var world = entityManager.GetVegetationWorld(currentZone);

            // Built on the first call only, using the world returned at that time.
            if (!queryTrees.active)
            {
                queryTrees = new CoarseQueryBuilder(world)
                    .IncComponent<EntityDefinitionComponent>()
                    .IncComponent<TransformComponent>()
                    .SetTags(TagsFlags.AvailableFirst | TagsFlags.IsTree)
                    .Finish();
            }

            coarseGridService.QueryRandomEntitiesInRadius(world.WorldArrayIdx, pnt, radius, amount, queryTrees, tempTreeList);
            return tempTreeList.Count >= amount; //technically == should be used here but i don't trust implicit "=="
        }

        /// <summary>
        /// Casts from the centre of the screen through Camera.main; on a miss hitpoint is default
        /// and false is returned.
        /// </summary>
        bool FireRayCast(out Vector3 hitpoint)
        {
            //RayCast from the center of the screen
            var currentScreenPos = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            if (Physics.Raycast(Camera.main.ScreenPointToRay(currentScreenPos), out RaycastHit hit))
            {
                hitpoint = hit.point;
                return true;
            }

            hitpoint = default;
            return false;
        }

        /// <summary>
        /// Chooses the ground environment sound at the point under the screen centre. Four trees
        /// within 30 units in a zone whose fog is removed win; otherwise the terrain ground type
        /// maps to a configured sound, with drought variants for water and forest. Grass is the
        /// fallback on a miss or an unknown type.
        /// </summary>
        int FindGroundAudio()
        {
            //Focus on listener
            Vector3 pnt = this.audioListener.transform.position;
            // The listener position assigned above is overwritten by the out parameter, so only
            // the hit point is used.
            if (FireRayCast(out pnt))
            {
                if (currentZone != -1 && zoneService.GetZoneMetaData(currentZone).IsFogOfWarRemoved() && FindTrees(pnt, 30, 4))
                {
                    if (!this.inDrought)
                    {
                        return audioSettings.forestAudio;
                    }
                    else
                    {
                        return audioSettings.forestDroughtAudio;
                    }
                }

                int ground = this.terrainService.GetGroundTypeBlockAtPoint(pnt);

                // Several ground type codes share one sound, as the paired case labels show.
                switch (ground)
                {
                    case 0:
                    case 22:
                        return audioSettings.grassAudio;

                    case 1:
                        if (!this.inDrought)
                        {
                            return audioSettings.lakeAudio;
                        }
                        else
                        {
                            return audioSettings.defaultWaterDroughtAudio;
                        }

                    case 2:
                    case 24:
                        return audioSettings.mountainAudio;

                    case 3:
                        return audioSettings.contaminatedAudio;

                    case 4:
                        if (!this.inDrought)
                        {
                            return audioSettings.swampAudio;
                        }
                        else
                        {
                            return audioSettings.defaultWaterDroughtAudio;
                        }

                    case 5:
                        return audioSettings.fertileAudio;

                    case 6:
                    case 25:
                        return audioSettings.roadAudio;

                    case 7:
                        return audioSettings.buildingAudio;

                    case 8:
                    case 26:
                        return audioSettings.ruinAudio;

                    case 9:
                        return audioSettings.cropAudio;

                    case 21:
                    case 27:
                        return audioSettings.plateauAudio;

                    case 23:
                        return audioSettings.riverAudio;

                    case 28:
                        return audioSettings.lakeAudio;

                    case 50:
                        if (!this.inDrought)
                        {
                            return audioSettings.forestAudio;
                        }
                        else
                        {
                            return audioSettings.forestDroughtAudio;
                        }

                    default:
                        Debug.LogError("Unknown GroundType:" + ground);
                        break;
                }
            }

            return audioSettings.grassAudio;
        }

        #endregion

        #region AbstractMethods

        /// <summary>
        /// Expedition mode does not count here, so ambient refreshes and automatic mode switching
        /// stop in it.
        /// </summary>
        bool InIngameMusicMode() { return currentMusicMode == IAudioService.MusicMode.Ingame || currentMusicMode == IAudioService.MusicMode.IngameDrought; }
        public void Setup()
        {
        }

        /// <summary>
        /// //stops all sounds regarding to that entity
        /// </summary>
        /// <param name="stopPlayingEntity"></param>
        void StopAmbientSound(int stopPlayingEntity)
        {
            // Does nothing for an entity without a registered sound.
            if (!this.playingEntities.ContainsKey(stopPlayingEntity))
            {
                return;
            }

            var soundSource = playingEntities[stopPlayingEntity];

            // A sound that ended was returned already, and its source may now play for someone else.
            if (soundSource.entity == stopPlayingEntity)
            {
                ReturnSoundSource(soundSource);
            }

            // remove from world:
            if (EcsWorld.IsPackedEntityAlive(stopPlayingEntity))
            {
                // For a live entity, removes the tag bit and clears the audio source stored on a
                // vehicle component.
                var world = (IGlobalEcsWorld)EcsWorld.GetPackedWorld(stopPlayingEntity);
                world.RemoveTag(stopPlayingEntity, 0b10000000000000000);

                if (world.HasAudioVehicleComponent(stopPlayingEntity))
                {
                    world.GetAudioVehicleComponent(stopPlayingEntity).audioSource = null;
                    UnityEngine.Debug.Log("Removed VehicleAudio");
                }
            }

            this.playingEntities.Remove(stopPlayingEntity);
        }

        /// <summary>
        /// Reconciles the playing ambient 3D sounds with the nearest entities around
        /// currentAmbientAudioPosition: it keeps sounds for entities found again, starts sounds for
        /// new ones and stops the rest. It also derives the ground environment damping from the
        /// nearest distance.
        /// </summary>
        void UpdateAudio3D()
        {
            //1.first the entites, which are reusing there sound resource
            //2.delete the remaining source, that have not been used
            //3. start new sounds if needed
            temp.Clear();
            // Starts from every entity that has a sound; each one found again is removed from
            // temp, and whatever remains is stopped.
            temp.AddRange(playingEntities.Keys);

            var result = this._QueryNearestEntityDefinitionsToAudioListener(currentAmbientAudioPosition);

            nearestAmbientBuildingSqrDistance = float.MaxValue;
            for (int i = 0, cnt = result.Count; i < cnt; i++)
            {
                var distanceEntity = result.data[i];
                int entity = distanceEntity.entity;
                // 0 marks an empty slot in the query, so there is no sound to play for it.
                if (entity == 0)
                {
                    Debug.LogWarning($"Found entity with audioEntity:0 EntityDef:{distanceEntity.entityDef}");
                    continue;
                }

                //update the closest ambient building distance:
                if (distanceEntity.sqrDistance < nearestAmbientBuildingSqrDistance)
                {
                    nearestAmbientBuildingSqrDistance = distanceEntity.sqrDistance;
                }

                // Entities that are already playing keep their source untouched.
                if (!playingEntities.ContainsKey(entity))
                {
                    var world = (IGlobalEcsWorld)EcsWorld.GetPackedWorld(entity);
                    var transform = world.GetTransformComponent(entity);

                    if (world.HasAudioVehicleComponent(entity, out AudioVehicleComponent audioVehicleComponent))
                    {
                        // A vehicle that is not running gets no sound; a running one chooses
                        // driving or idle by its moving tag.
                        if (world.HasTagAll(entity, TagsFlags.IsRunning))
                        {
                            if (world.HasTagAll(entity, TagsFlags.IsMoving))
                            {
                                PlaySound3D(transform._position, (audioVehicleComponent.drivingAudio), 740, entity, AudioEffect.Off, audioSettings.vehicleMinDistance, audioSettings.vehicleMaxDistance);
                            }
                            else
                            {
                                PlaySound3D(transform._position, (audioVehicleComponent.idleAudio), 740, entity, AudioEffect.Off, audioSettings.vehicleMinDistance, audioSettings.vehicleMaxDistance);
                            }
                        }
                    }
                    else if (world.HasAudioAmbientComponent(entity, out AudioAmbientComponent audioAmbient))
                    {
                        // An unbuilt entity uses the construction-site sound, when one is
                        // configured, in place of its ambient sound; the animation sound below
                        // does not depend on this choice.
                        if (!world.HasTagAll(entity, TagsFlags.IsBuilt) && audioSettings.constructionSiteAudio != 0)
                        {
                            PlaySound3D(transform._position, (audioSettings.constructionSiteAudio), 101, entity, AudioEffect.Off);
                        }
                        else if (!IsDisabled(audioAmbient.ambientDisabledOn))
                        {
                            PlaySound3D(transform._position, audioAmbient.SoundHash, 101, entity);
                        }

                        if (!IsDisabled(audioAmbient.animDisabledOn))
                        {
                            PlaySound3D(transform._position, audioAmbient.AnimSoundHash, 102, entity);
                        }
                    }
                }

                temp.Remove(entity);
            }

            // Within 35 units the ground layer is damped linearly by squared distance, down to 0.5
            // at distance 0. Example: 17.5 units is 306.25 squared, which normalizes to (1225 -
            // 306.25) / 1225 = 0.75 and gives a factor of 0.625.
            if (nearestAmbientBuildingSqrDistance < ENVIRONMENT_LOWER_SOUND_WHEN_BUILDINGNEAR_SQRDISTANCE)
            {
                var normalizedDistance = (ENVIRONMENT_LOWER_SOUND_WHEN_BUILDINGNEAR_SQRDISTANCE - nearestAmbientBuildingSqrDistance) / ENVIRONMENT_LOWER_SOUND_WHEN_BUILDINGNEAR_SQRDISTANCE;
                this.audioSourceEnvironmentGroundLowerFactor = Mathf.Lerp(1f, 0.5f, normalizedDistance);
                this.updateEnvironmentSounds = true;
            }
            else
            {
                this.audioSourceEnvironmentGroundLowerFactor = 1f;
                this.updateEnvironmentSounds = true;
            }

            // Entities that are no longer nearest, or no longer found, lose their sound.
            for (int i = 0, cnt = temp.Count; i < cnt; i++)
            {
                var unused = temp[i];
                StopAmbientSound(unused);
            }
        }

        /// <summary>
        /// Frees all channels that finished playing.
        /// </summary>
        void CheckForFinished3DSounds()
        {
            // Iterates backwards because ReturnSoundSource removes entries from playing3DSources.
            for (int i = playing3DSources.Count - 1; i >= 0; i--)
            {
                var soundSource3D = playing3DSources[i];
                if (!soundSource3D.source.isPlaying)
                {
                    ReturnSoundSource(soundSource3D);
                }
            }
        }

        /// <summary>
        /// Returns the pooled source registered for the entity, or null.
        /// </summary>
        public SoundSource3D GetAudioSourceForEntity(int entity)
        {
            playingEntities.TryGetValue(entity, out var soundSource);
            return soundSource;
        }

        #endregion

        #region Utility

        /// <summary>
        /// Flags every registered cancelator, forgets them all and clears environmentFadeOngoing,
        /// so PlayEnvironmentSound accepts a new sound immediately; cancelled fades run no
        /// callback.
        /// </summary>
        private void Cancel(List<Cancelator> cancelators)
        {
            foreach (var c in cancelators)
            {
                c.cancel = true;
            }
            cancelators.Clear();
            this.environmentFadeOngoing = false;
        }

        /// <summary>
        /// Maps a 0..1 value to dB under a ceiling: the ceiling becomes a linear gain, the value
        /// scales it, and 0 maps to -80, the mixer floor. Example: 0.5 with a 0 dB ceiling gives
        /// about -6.02 dB, and with a -6 dB ceiling about -12.02 dB.
        /// </summary>
        public static float FloatToDB(float fVolume, float maxDecibel = 0)
        {
            float max = DBToFloat(maxDecibel);
            float vol = Mathf.Lerp(0f, max, fVolume);
            if (vol == 0f) { return -80; }
            return 20 * Mathf.Log10(vol);
        }

        /// <summary>
        /// Inverse of the dB step: -20 dB gives 0.1, 0 dB gives 1, and anything at or below -80 is
        /// treated as silence.
        /// </summary>
        public static float DBToFloat(float db)
        {
            return db <= -80 ? 0 : Mathf.Pow(10, db / 20);
        }

        #endregion

        #region Environment

        private const string FALLBACK_LANGUAGE_CODE = "en-US";
        /// <summary>
        /// Seconds until TickMusic's next world check; reset to 2 at each check.
        /// </summary>
        private float musicCheckTimer;
        private bool inDrought;
        private string currentLanguageCode;
        private bool environmentFadeOngoing;


        //=====================================
        //= IAudioService
        //=====================================
        public IAudioService.MusicMode GetMusicMode()
        {
            return currentMusicMode;
        }

        /// <summary>
        /// Applies one slider value to the chosen categories. Master takes precedence: when it is
        /// true nothing else is set. Settings are loaded on demand while audioSettings is still
        /// null.
        /// </summary>
        public void SetVolumes(bool master, bool music, bool voice, bool ingamesfx, bool uisfx, bool environmentsfx, float volume)
        {
            if (audioSettings == null)
            {
                ModSettings settings = assetService.GetSettings();
                audioSettings = settings.audioSettings;
            }

            if (master)
            {
                SetVolumeMaster(volume, audioSettings.maxDB_Overall);
                return;
            }

            if (music)
            {
                SetVolumeMusic(volume, audioSettings.maxDB_MUSIC);
            }

            if (voice)
            {
                SetVolumeVoice(volume, audioSettings.maxDB_Voice);
            }

            if (ingamesfx)
            {
                SetVolumeIngameSFX(volume, audioSettings.maxDB_IngameSFX);
            }

            if (uisfx)
            {
                SetVolumeUISFX(volume, audioSettings.maxDB_UISFX);
            }

            if (environmentsfx)
            {
                SetVolumeIngameEnvironment(volume, audioSettings.maxDB_IngameSFX);
            }
        }

        /// <summary>
        /// Logs the music volume, the mode, the zone under the dolly and the current track
        /// filenames for the active mode.
        /// </summary>
        public void LogCurrentIngameMusic()
        {
            UnityEngine.Debug.Log($"[Music] Volume: {GetVolumeMusic()}");
            UnityEngine.Debug.Log($"[Music] Mode: {this.currentMusicMode}");
            UnityEngine.Debug.Log($"[Music] Zone under Dolly: {this.zoneService.GetCurrentZoneUnderDollyObservable().Value}");
            if (currentMusicMode == IAudioService.MusicMode.Ingame)
            {
                Debug.Log("[Music] ZoneFilename: " + currentIngameMusic.zoneFilename);
                Debug.Log("[Music] InterzoneFilename: " + currentIngameMusic.interzoneMusicFilename);
                return;
            }

            if (currentMusicMode == IAudioService.MusicMode.IngameDrought || currentMusicMode == IAudioService.MusicMode.IngameExpedition)
            {
                Debug.Log("[Music] ZoneFilename: " + currentIngameOptional.zoneFilename);
                Debug.Log("[Music] InterzoneFilename: " + currentIngameOptional.interzoneMusicFilename);
                return;
            }
        }

        /// <summary>
        /// Makes TickMusic start the next ingame track on its next Ingame-mode tick once the
        /// current track has loaded.
        /// </summary>
        public void __ForceNextIngameMusic()
        {
            forceNextInGameMusic = true;
        }

        #endregion
    }
}

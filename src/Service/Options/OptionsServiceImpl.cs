using Framework.Services;

using Generator;

using Newtonsoft.Json;

using Service.Data;
using Service.FileSystem;

using System;
using System.Threading.Tasks;

using UnityEngine;
using UnityEngine.Rendering;
using Service.GraphicsQuality;

namespace Service.Options
{
    /// <summary>
    /// I will be the one to load the serviceData from disk and also allow User to Save my data to disk as well as resetting me.
    /// </summary>
    [EZService]
    public interface IOptionsService : IService
    {
        /// <summary>
        /// Configure the filename of your options config file.
        /// <see cref="OptionsServiceImpl.OPTIONS_FILE_FORMATTING"/> if you want to toggle saving options in a human-readable format.
        /// </summary>
        public const string FILENAME_OPTIONS = "options.json";

        /// <summary>
        /// Access my root data structure.
        /// Normaly shouldn't be used to access any specific option.
        /// Prefer <see cref="GetAudioOptions"/>,<see cref="GetGameOptions"/> or <see cref="GetGraphicsOptions"/> for easier access.
        /// </summary>
        /// <returns>My root data structure.</returns>
        public OptionsServiceData GetRootOptions();

        /// <summary>
        /// Access my audio specific data.
        /// </summary>
        /// <returns>My audio specific data.</returns>
        public AudioOptions GetAudioOptions();

        /// <summary>
        /// Access my game specific data.
        /// </summary>
        /// <returns>My game specific data.</returns>
        public GameOptions GetGameOptions();

        /// <summary>
        /// Access my graphics specific data.
        /// </summary>
        /// <returns>My graphics specific data.</returns>
        public GraphicsOptions GetGraphicsOptions();

        /// <summary>
        /// Save my data to disk.
        /// </summary>
        [Tooltip("Save options to disk")]
        public void SaveOptions();

        /// <summary>
        /// My baseline for all game implementations. Enforcing a interface with adding new categories will ensure they handle them.
        /// </summary>
        public interface IOptionsData
        {
            /// <summary>
            /// Reset everything back to the baseline values.
            /// </summary>
            void ResetAll();
            /// <summary>
            /// Normaly does nothing. Can be used to initialize fields for that data bundle.
            /// </summary>
            void Initialize();
        }

        /// <summary>
        /// All presented options get categorized into this struct.
        /// </summary>
        public class OptionsServiceData
        {
            /// <summary>
            /// Initialize all children fields. Needed to hold the <see cref="ServiceData"/> up to date with newly added  serviceData. <see cref="OptionsServiceImpl.LoadOrCreateOptions"/> when called
            /// </summary>
            public void Initialize()
            {
                // Called after loading as well as on fresh data, so a category added later can set
                // up fields that an older file left at their defaults.
                audio.Initialize();
                game.Initialize();
                graphics.Initialize();
            }

            /// <summary>
            /// Groups all audio specific options
            /// </summary>
            [Tooltip("Groups all audio specific options")]
            public AudioOptions audio = new AudioOptions();
            /// <summary>
            /// Groups all game specific options
            /// </summary>
            [Tooltip("Groups all game specific options")]
            public GameOptions game = new GameOptions();
            /// <summary>
            /// Groups all graphics specific options
            /// </summary>
            [Tooltip("Groups all graphics specific options")]
            public GraphicsOptions graphics = new GraphicsOptions();
        }

        /// <summary>
        /// Defines all values which are affected by the audio system.
        /// </summary>
        public class AudioOptions : IOptionsData
        {
            /// <summary>
            /// Toggles the audio system entirely.
            /// </summary>
            public ObservableData<bool> AudioEnabled { get; set; } = new ObservableData<bool>(true);
            /// <summary>
            /// Total volume of the game.
            /// </summary>
            public ObservableData<float> VolumeMaster { get; set; } = new ObservableData<float>(.8f);
            /// <summary>
            /// Volume of the music snapshot.
            /// </summary>
            public ObservableData<float> VolumeMusic { get; set; } = new ObservableData<float>(.3f);
            /// <summary>
            /// Volume of the ingame sfx snapshot.
            /// </summary>
            public ObservableData<float> VolumeIngameSFX { get; set; } = new ObservableData<float>(.8f);
            /// <summary>
            /// Volume of the ui sfx snapshot.
            /// </summary>
            public ObservableData<float> VolumeUISFX { get; set; } = new ObservableData<float>(.8f);
            /// <summary>
            /// Volume of the voice snapshot.
            /// </summary>
            public ObservableData<float> VolumeVoice { get; set; } = new ObservableData<float>(.8f);
            /// <summary>
            /// Volume of the environment snapshot.
            /// </summary>
            public ObservableData<float> VolumeEnvironment { get; set; } = new ObservableData<float>(.8f);      
            /// <summary>
            /// Volume of the geiger snapshot.
            /// </summary>
            public ObservableData<float> VolumeGeiger { get; set; } = new ObservableData<float>(.8f);

            /// <summary>
            /// Resets the audio mixer groups to their predefined values.
            /// </summary>
            public void ResetAll()
            {
                // A throwaway instance supplies the defaults, so the property initializers above
                // stay the single place where a default is defined. Only .Value is copied, which
                // keeps the existing ObservableData objects and their subscribers.
                AudioOptions fresh = new AudioOptions();
                AudioEnabled.Value = fresh.AudioEnabled.Value;
                VolumeMaster.Value = fresh.VolumeMaster.Value;
                VolumeMusic.Value = fresh.VolumeMusic.Value;
                VolumeIngameSFX.Value = fresh.VolumeIngameSFX.Value;
                VolumeUISFX.Value = fresh.VolumeUISFX.Value;
                VolumeVoice.Value = fresh.VolumeVoice.Value;
                VolumeEnvironment.Value = fresh.VolumeEnvironment.Value;
                VolumeGeiger.Value = fresh.VolumeGeiger.Value;
            }

            /// <summary>
            /// Marks every volume as changed without altering its value, so listeners re-apply the
            /// current volumes. AudioEnabled is not included.
            /// </summary>
            public void TriggerObservables()
            {
                VolumeMaster.MarkDirty();
                VolumeMusic.MarkDirty();
                VolumeIngameSFX.MarkDirty();
                VolumeUISFX.MarkDirty();
                VolumeVoice.MarkDirty();
                VolumeEnvironment.MarkDirty();
                VolumeGeiger.MarkDirty();
            }

            public void Initialize()
            {
            }
        }

        /// <summary>
        /// Defines all option values which are related to gameplay and availability.
        /// </summary>
        public class GameOptions : IOptionsData
        {
            /// <summary>
            /// Field initializers are the defaults for a fresh file and for ResetAll; JSON loading
            /// overwrites only the properties present in the file.
            /// </summary>
            public ObservableData<bool> CursorConfined { get; set; } = new ObservableData<bool>(false);
            public ObservableData<bool> AutoSaveEnabled { get; set; } = new ObservableData<bool>(true);
            public ObservableData<int> AutoSaveInMinutes { get; set; } = new ObservableData<int>(15);
            public ObservableData<int> AutoSaveSessionsPerInstance { get; set; } = new ObservableData<int>(3);
            /// <summary>
            /// An empty string is the default; what it means is left to the code that reads
            /// Language.
            /// </summary>
            public ObservableData<string> Language { get; set; } = new ObservableData<string>("");
            public ObservableData<bool> EnableScreenShake { get; set; } = new ObservableData<bool>(true);
            public ObservableData<int> UIClampingMode { get; set; } = new ObservableData<int>(0);
            public ObservableData<float> UIScaleFactor { get; set; } = new ObservableData<float>(.75f);
            public ObservableData<bool> EnableDevMode { get; set; } = new ObservableData<bool>(false);
            public ObservableData<bool> AgreeLegalAgreementBacktrace { get; set; } = new ObservableData<bool>(false);
            public ObservableData<bool> ShowLegalAgreementBacktrace { get; set; } = new ObservableData<bool>(true);
            public ObservableData<bool> AgreeLegalAgreementFeedback { get; set; } = new ObservableData<bool>(false);
            public ObservableData<bool> ShowLegalAgreementFeedback { get; set; } = new ObservableData<bool>(true);
            public ObservableData<float> CameraMoveSpeed { get; set; } = new ObservableData<float>(.5f);
            public ObservableData<float> RotationSpeed { get; set; } = new ObservableData<float>(.5f);
            public ObservableData<bool> AllowEdgeScroll { get; set; } = new ObservableData<bool>(true);
            public ObservableData<bool> PlayBarks { get; set; } = new ObservableData<bool>(true);
            public ObservableData<bool> EnableExpeditionTesting { get; set; } = new ObservableData<bool>(false);
            public ObservableData<bool> SkipPreScreen { get; set; } = new ObservableData<bool>(false);
            public ObservableData<bool> ShowIntro { get; set; } = new ObservableData<bool>(true);
            /// <summary>
            /// SaveTab, UIScaleFactor, ShowIntro and AgreeLegal-related values outside ResetAll
            /// keep their current value on reset: ResetAll copies only the properties it lists.
            /// </summary>
            public ObservableData<int> SaveTab { get; set; } = new ObservableData<int>(0);

            /// <summary>
            /// These constants are not read by any code in this class.
            /// </summary>
            private const bool ENABLE_EXPEDITION_TESTING = false;
            private const bool SHOW_INTRO = true;
            public void ResetAll()
            {
                GameOptions fresh = new GameOptions();
                AllowEdgeScroll.Value = fresh.AllowEdgeScroll.Value;
                PlayBarks.Value = fresh.PlayBarks.Value;
                CursorConfined.Value = fresh.CursorConfined.Value;
                AutoSaveEnabled.Value = fresh.AutoSaveEnabled.Value;
                AutoSaveInMinutes.Value = fresh.AutoSaveInMinutes.Value;
                AutoSaveSessionsPerInstance.Value = fresh.AutoSaveSessionsPerInstance.Value;
                Language.Value = fresh.Language.Value;
                EnableScreenShake.Value = fresh.EnableScreenShake.Value;
                UIClampingMode.Value = fresh.UIClampingMode.Value;
                EnableDevMode.Value = fresh.EnableDevMode.Value;
                EnableExpeditionTesting.Value = fresh.EnableExpeditionTesting.Value;
                SkipPreScreen.Value = fresh.SkipPreScreen.Value;
                CameraMoveSpeed.Value = fresh.CameraMoveSpeed.Value;
                RotationSpeed.Value = fresh.RotationSpeed.Value;
                AgreeLegalAgreementBacktrace.Value = fresh.AgreeLegalAgreementBacktrace.Value;
                ShowLegalAgreementBacktrace.Value = fresh.ShowLegalAgreementBacktrace.Value;
                AgreeLegalAgreementFeedback.Value = fresh.AgreeLegalAgreementFeedback.Value;
                ShowLegalAgreementFeedback.Value = fresh.ShowLegalAgreementFeedback.Value;
            }

            public void Initialize()
            {
            }
        }

        /// <summary>
        /// Defines values used to enable certain graphic settings using Unitys QualitySettings.
        /// </summary>
        public class GraphicsOptions : IOptionsData
        {
            /// <summary>
            /// How high to resolve the shadow maps.
            /// </summary>
            public enum ShadowQuality : int
            {
                Off = 0,
                Low = 1,
                Medium = 2,
                High = 3
            }
            /// <summary>
            /// How many objects get an actual mesh in the distance to be drawn.
            /// </summary>
            public enum GrassQuality : int
            {
                Off = 0,
                Low = 1,
                Medium = 2,
                High = 3,
            }
            /// <summary>
            /// How high should the <see cref="Texture"/> of all 3d objects be resolved.
            /// </summary>
            public enum TextureQuality : int
            {
                Low = 0,
                Medium = 1,
                High = 2
            }
            /// <summary>
            /// How many details can the used mesh-distance-adjustment borrow before it gets hidden.
            /// </summary>
            public enum MeshDetailQuality : int
            {
                Low = 0,
                Medium = 1,
                High = 2,
            }
            /// <summary>
            /// Determines if the <see cref="GraphicsController"/> fog node is drawn for ingame objects.
            /// </summary>
            public enum GroundFogQuality : int
            {
                Off = 0,
                On = 1
            }
            /// <summary>
            /// Enables the global vsync and configures the target frame-rate depending on the users screen setup.
            /// </summary>
            public enum VSyncQuality : int
            {
                Off = 0,
                On = 1,
            }
            /// <summary>
            /// Enables the assigned post-process-volume used to refine the screen geometry.
            /// </summary>
            public enum AntiAliasingQuality : int
            {
                Off = 0,
                On = 1
            }
            /// <summary>
            /// Determines when the targeted frame-rate should be assigned to the unity build.
            /// </summary>
            public enum FrameLimiterQuality : int
            {
                Unlimited = 0,
                Sixty = 1,
                FourtyEight = 2,
                Thirty = 3,
            }
            /// <summary>
            /// Enables the assigned post-process-volume used to enhance drawn light intensity on bight surfaces.
            /// </summary>
            public enum BloomQuality : int
            {
                Off = 0,
                On = 1
            }
            /// <summary>
            /// Defines how ssao is being applied to the screen geometry.
            /// </summary>
            public enum AmbientOcclusionQuality : int
            {
                Off = 0,
                On = 1
            }
            /// <summary>
            /// Enables the assigned post-process-volume used to reduce blur on long distances.
            /// </summary>
            public enum SharpenQuality : int
            {
                Off = 0, On = 1
            }

            public ObservableData<ShadowQuality> Shadows { get; set; } = new ObservableData<ShadowQuality>(ShadowQuality.High);
            public ObservableData<GrassQuality> Grass { get; set; } = new ObservableData<GrassQuality>(GrassQuality.High);
            public ObservableData<AmbientOcclusionQuality> AmbientOcclusion { get; set; } = new ObservableData<AmbientOcclusionQuality>(AmbientOcclusionQuality.On);
            public ObservableData<BloomQuality> Bloom { get; set; } = new ObservableData<BloomQuality>(BloomQuality.On);
            public ObservableData<AntiAliasingQuality> AntiAliasing { get; set; } = new ObservableData<AntiAliasingQuality>(AntiAliasingQuality.On);
            public ObservableData<SharpenQuality> Sharpen { get; set; } = new ObservableData<SharpenQuality>(SharpenQuality.Off);
            public ObservableData<GroundFogQuality> GroundFog { get; set; } = new ObservableData<GroundFogQuality>(GroundFogQuality.On);
            public ObservableData<MeshDetailQuality> MeshDetail { get; set; } = new ObservableData<MeshDetailQuality>(MeshDetailQuality.High);
            public ObservableData<VSyncQuality> VSync { get; set; } = new ObservableData<VSyncQuality>(VSyncQuality.On);
            public ObservableData<FrameLimiterQuality> FrameLimiter { get; set; } = new ObservableData<FrameLimiterQuality>(FrameLimiterQuality.Sixty);
            /// <summary>
            /// No initializer: Texture stays null until Initialize or ResetAll runs
            /// InitializeTextureQuality, so it depends on the graphics-memory check at that time.
            /// </summary>
            public ObservableData<TextureQuality> Texture { get; set; }

            /// <summary>
            /// Picks Low when graphics memory is below the recommended amount, otherwise High. A
            /// missing Texture gets a new ObservableData; an existing one only gets the value, so
            /// anything subscribed to it receives the change.
            /// </summary>
            private void InitializeTextureQuality()
            {
                TextureQuality textureQuality = TextureQuality.High;
                if (IGraphicsQualityService.IsGraphicsMemoryLowerAsRecommended())
                {
                    textureQuality = TextureQuality.Low;
                }

                if (Texture == null)
                    Texture = new ObservableData<TextureQuality>(textureQuality);
                else
                    Texture.Value = textureQuality;
            }

            public void ResetAll()
            {
                // Texture is set up here rather than copied from the fresh instance, because a
                // fresh instance leaves Texture null.
                InitializeTextureQuality();
                // Constructing a fresh instance does not call Initialize, so only the properties
                // with initializers are copied from it.
                GraphicsOptions fresh = new GraphicsOptions();
                Shadows.Value = fresh.Shadows.Value;
                Grass.Value = fresh.Grass.Value;
                AmbientOcclusion.Value = fresh.AmbientOcclusion.Value;
                Bloom.Value = fresh.Bloom.Value;
                AntiAliasing.Value = fresh.AntiAliasing.Value;
                Sharpen.Value = fresh.Sharpen.Value;
                GroundFog.Value = fresh.GroundFog.Value;
                MeshDetail.Value = fresh.MeshDetail.Value;
                VSync.Value = fresh.VSync.Value;
                FrameLimiter.Value = fresh.FrameLimiter.Value;
            }

            public void Initialize()
            {
                // A Texture loaded from the file is kept; only a missing one is set up.
                if (Texture == null)
                    InitializeTextureQuality();
            }
        }
    }

    /// <summary>
    /// I load and save options to/from disk.
    /// </summary>
    public class OptionsServiceImpl : IOptionsService
    {

        /// <summary>
        /// Indented output keeps the options file readable by hand; switch to Formatting.None for a
        /// compact file.
        /// </summary>
        private const Formatting OPTIONS_FILE_FORMATTING = Formatting.Indented;

        [InjectService] private IFileSystemService fileSystemService = default;
        private IOptionsService.OptionsServiceData ServiceData = null;

        public virtual async Task InitializeAsync()
        {
            // Must run before the subscription below, because ServiceData is null until loading or
            // creation finishes.
            LoadOrCreateOptions();
            // The trailing true appears to apply the stored value immediately, so the cursor state
            // matches the options at startup.
            this.ServiceData.game.CursorConfined.SubscribeTo(this, (confineCursor) =>
            {
                if (confineCursor)
                {
                    UnityEngine.Cursor.lockState = CursorLockMode.Confined;
                }
                else
                {
                    UnityEngine.Cursor.lockState = CursorLockMode.None;
                }
            }, true);
            await Task.Yield();
        }

        public void OnExitSession() { }
        public void OnNewSession() { }
        /// <summary>
        /// Saving on quit keeps changes that were made but not explicitly saved.
        /// </summary>
        public void OnQuit()
        {
            //To prevent loosing settings which got changed while the game got closed
            SaveOptions();
        }
        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }

        /// <summary>
        /// Returns the live object; changes made through it are written on the next SaveOptions.
        /// </summary>
        public IOptionsService.OptionsServiceData GetRootOptions()
        {
            return ServiceData;
        }

        public IOptionsService.AudioOptions GetAudioOptions()
        {
            return ServiceData.audio;
        }

        public IOptionsService.GameOptions GetGameOptions()
        {
            return ServiceData.game;
        }

        public IOptionsService.GraphicsOptions GetGraphicsOptions()
        {
            return ServiceData.graphics;
        }

        /// <summary>
        /// Simple option loading BackendService. 
        /// Checks if a configuration file exists and depending on this will load it or create a fresh one.
        /// <seealso cref="IFileSystemService.FileExistsInDomain(FSDomain, string)"/>
        /// </summary>
        private void LoadOrCreateOptions()
        {
            // A missing file and an unreadable file both end with fresh defaults. A missing file
            // is not written until SaveOptions runs.
            if (fileSystemService.FileExistsInDomain(FSDomain.ConfigFolder, IOptionsService.FILENAME_OPTIONS))
            {
                string datatext = null;
                //Try to load and deserialize data.
                //If failed, create and initialize a new ServiceData
                try
                {
                    datatext = fileSystemService.LoadFileAsStringAtDomain(FSDomain.ConfigFolder, IOptionsService.FILENAME_OPTIONS);
                    // A file containing only "null" deserializes to null without throwing; it gets
                    // fresh data. Initialize then sets up what an older file left unset.
                    ServiceData = JsonConvert.DeserializeObject<IOptionsService.OptionsServiceData>(datatext) ?? new IOptionsService.OptionsServiceData();
                    ServiceData.Initialize();
                }
                catch (Exception e)
                {
                    // The raw text is logged so a broken file can be inspected. datatext stays
                    // null if the read itself failed.
                    Debug.LogError("Problems loading config-file:" + fileSystemService.GetPath(FSDomain.ConfigFolder, IOptionsService.FILENAME_OPTIONS) + "\ndata:\n" + datatext + "\ncreating fresh data-config");
                    Debug.LogException(e);
                    this.ServiceData = new IOptionsService.OptionsServiceData();
                    ServiceData.Initialize();
                }
            }
            else
            {
                ServiceData = new IOptionsService.OptionsServiceData();
                ServiceData.Initialize();
            }
        }

        public void SaveOptions()
        {
            string serializedData = JsonConvert.SerializeObject(ServiceData, OPTIONS_FILE_FORMATTING);
            // Overwrites the whole file with the current in-memory state.
            fileSystemService.WriteStringToFileAtDomain(FSDomain.ConfigFolder, IOptionsService.FILENAME_OPTIONS, serializedData, false);
        }
    }
}

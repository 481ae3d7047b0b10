/*
 * Applies graphics options to the engine. InitializeAsync subscribes to each option observable and
 * writes the chosen level into Unity settings, the render pipeline asset or the post-processing
 * settings. Fixed lookup tables turn option levels into shadow atlas sizes, frame rate caps and
 * texture tuples. The frame limiter and V-Sync handlers share Application.targetFrameRate: V-Sync
 * on forces the unlimited value, and turning it off restores the limiter's value. Both assets are
 * loaded lazily from Resources on first access.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Framework.Services;
using Renderer;
using Service.Options;
using UnityEngine;

namespace Service.GraphicsQuality
{
    public class GraphicsQualityServiceImpl : IGraphicsQualityService
    {
        [InjectService]
        private IOptionsService options;

        private IOptionsService.GraphicsOptions graphicsOptions;

        /// <summary>
        /// Off still maps to a 256 atlas rather than disabling shadows.
        /// </summary>
        private static readonly ReadOnlyDictionary<IOptionsService.GraphicsOptions.ShadowQuality, CustomRenderPipelineAsset.RPData.ShadowSettings.TextureSize> SHADOW_QUALITY_LOOKUP = new(
        new Dictionary<IOptionsService.GraphicsOptions.ShadowQuality, CustomRenderPipelineAsset.RPData.ShadowSettings.TextureSize>
        {
            { IOptionsService.GraphicsOptions.ShadowQuality.Off, CustomRenderPipelineAsset.RPData.ShadowSettings.TextureSize._256 },
            { IOptionsService.GraphicsOptions.ShadowQuality.Low, CustomRenderPipelineAsset.RPData.ShadowSettings.TextureSize._1024 },
            { IOptionsService.GraphicsOptions.ShadowQuality.Medium, CustomRenderPipelineAsset.RPData.ShadowSettings.TextureSize._2048 },
            { IOptionsService.GraphicsOptions.ShadowQuality.High, CustomRenderPipelineAsset.RPData.ShadowSettings.TextureSize._4096 }
        });

        /// <summary>
        /// Values are written straight to Application.targetFrameRate; Unlimited is -1.
        /// </summary>
        private static readonly ReadOnlyDictionary<IOptionsService.GraphicsOptions.FrameLimiterQuality, int> FRAME_LIMITER_LOOKUP = new(
        new Dictionary<IOptionsService.GraphicsOptions.FrameLimiterQuality, int>
        {
            { IOptionsService.GraphicsOptions.FrameLimiterQuality.Unlimited, -1 },
            { IOptionsService.GraphicsOptions.FrameLimiterQuality.Sixty, 60 },
            { IOptionsService.GraphicsOptions.FrameLimiterQuality.FourtyEight, 48 },
            { IOptionsService.GraphicsOptions.FrameLimiterQuality.Thirty, 30 }
        });

        /// <summary>
        /// Tuples of maximum LOD and global mip bias per texture level, read only through
        /// GetCurrentTextureQualitySettings.
        /// </summary>
        private static readonly ReadOnlyDictionary<IOptionsService.GraphicsOptions.TextureQuality, (int maximumLOD, int globalMipBias)> TEXTURE_QUALITYSETTIGS_LOOKUP = new(
        new Dictionary<IOptionsService.GraphicsOptions.TextureQuality, (int maximumLOD, int globalMipBias)>
        {
            { IOptionsService.GraphicsOptions.TextureQuality.High, (0, 1) },
            { IOptionsService.GraphicsOptions.TextureQuality.Medium, (1, 2) },
            { IOptionsService.GraphicsOptions.TextureQuality.Low, (2, 4) }
        });

        private PostFXSettings postFXSettings;
        /// <summary>
        /// Loads the asset named Post FX Settings on first use and caches it; it is loaded again
        /// whenever the cached reference compares equal to null.
        /// </summary>
        private PostFXSettings PostFXSettings
        {
            get
            {
                if (postFXSettings == null)
                {
                    postFXSettings = Resources.Load<PostFXSettings>("Post FX Settings");
                }

                return postFXSettings;
            }
        }

        private CustomRenderPipelineAsset renderPipelineAsset;
        private CustomRenderPipelineAsset RenderPipelineAsset
        {
            get
            {
                if (renderPipelineAsset == null)
                {
                    renderPipelineAsset = Resources.Load<CustomRenderPipelineAsset>("Render Pipeline Asset");                    
                }

                return renderPipelineAsset;
            }
        }

        /// <summary>
        /// Calls to this method are removed at compile time unless UNITY_EDITOR or
        /// DEVELOPMENT_BUILD is defined, and the message argument is then not evaluated either.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
        private void Log(string message) => Debug.Log("[GraphicsQuality] " + message);

        public async Task InitializeAsync()
        {
            // Fills the shared VRAM replacement strings before the subscriptions are made.
            IGraphicsQualityService.SetupGenericReplacements();

            graphicsOptions = options.GetGraphicsOptions();

            // The cached -1 that the V-Sync handler uses to force an unlimited rate.
            var unlimitedFramerateValue = FRAME_LIMITER_LOOKUP[IOptionsService.GraphicsOptions.FrameLimiterQuality.Unlimited];
            // frame limiter sets targetFrameRate, except when V-Sync is on…
            graphicsOptions.FrameLimiter.SubscribeTo(this, (qualityLevel) =>
            {
                // …in which case that value is set to 'unlimited' when the frame limiter has been set up.
                if (graphicsOptions.VSync.Value == IOptionsService.GraphicsOptions.VSyncQuality.On && qualityLevel != IOptionsService.GraphicsOptions.FrameLimiterQuality.Unlimited)
                {
                    // Example: choosing Sixty while V-Sync is on sets targetFrameRate to -1, not
                    // 60.
                    qualityLevel = IOptionsService.GraphicsOptions.FrameLimiterQuality.Unlimited;
                }
                Application.targetFrameRate = FRAME_LIMITER_LOOKUP[qualityLevel];
            });

            // V-Sync sets vSyncCount, but also overrides targetFrameRate with unlimited if on. Which then has to be reversed when being off.
            graphicsOptions.VSync.SubscribeTo(this, (qualityLevel) =>
            {
                // Uses the enum's numeric value directly as the vSyncCount.
                QualitySettings.vSyncCount = (int)qualityLevel;
                if (qualityLevel == IOptionsService.GraphicsOptions.VSyncQuality.On && Application.targetFrameRate != unlimitedFramerateValue)
                {
                    Application.targetFrameRate = unlimitedFramerateValue;
                }
                // note: only when it turns off
                else if (qualityLevel == IOptionsService.GraphicsOptions.VSyncQuality.Off)
                {
                    // Example: turning V-Sync off with the limiter at Thirty restores 30.
                    Application.targetFrameRate = FRAME_LIMITER_LOOKUP[graphicsOptions.FrameLimiter.Value];
                }
            });


            Debug.Log($"[Graphics Quality] {SystemInfo.graphicsMemorySize}mb VRAM detected! (rounded to: {IGraphicsQualityService.GetGPUMemory()}gb). Too Low: {IGraphicsQualityService.IsGraphicsMemoryTooLow()} Lower than recommended: {IGraphicsQualityService.IsGraphicsMemoryLowerAsRecommended()}");

            // Changes the directional shadow atlas resolution on the loaded pipeline asset.
            graphicsOptions.Shadows.SubscribeTo(this, (qualityLevel) =>
            {
                // set shadow resolution
                RenderPipelineAsset.data.shadows.directional.atlasResolution = SHADOW_QUALITY_LOOKUP[qualityLevel];
            });

            graphicsOptions.Bloom.SubscribeTo(this, (qualityLevel) =>
            {
                // Any level other than Off turns the effect on; the next three handlers follow the
                // same rule.
                PostFXSettings.bloom = qualityLevel != IOptionsService.GraphicsOptions.BloomQuality.Off;
            });

            graphicsOptions.AntiAliasing.SubscribeTo(this, (qualityLevel) =>
            {
                PostFXSettings.fxaa = qualityLevel != IOptionsService.GraphicsOptions.AntiAliasingQuality.Off;
            });

            graphicsOptions.Sharpen.SubscribeTo(this, (qualityLevel) =>
            {
                PostFXSettings.sharpen = qualityLevel != IOptionsService.GraphicsOptions.SharpenQuality.Off;
            });

            graphicsOptions.GroundFog.SubscribeTo(this, (qualityLevel) =>
            {
                PostFXSettings.groundFog = qualityLevel != IOptionsService.GraphicsOptions.GroundFogQuality.Off;
            });

            await Task.Yield();
        }

        /// <summary>
        /// Valid only after InitializeAsync has stored graphicsOptions.
        /// </summary>
        public (int maximumLOD, int globalMipBias) GetCurrentTextureQualitySettings() => TEXTURE_QUALITYSETTIGS_LOOKUP[graphicsOptions.Texture.Value];

        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }
    }
}

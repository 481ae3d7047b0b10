/*
 * Drives a loading screen. Each time the root is enabled it shows a random .jpg from a
 * StreamingAssets subfolder as the backdrop, displays a localized tip and shows a loading
 * indicator, and Update swaps the tip every changeInterval seconds. Disabling the root hides the
 * image, destroys the loaded texture and hides the indicator. This class owns the image texture,
 * so every replacement and every disable goes through DestroyTexture.
 */
using Framework.Services;
using Service.Localization;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace UserInterface
{
    public class UILoadingScreenRoot : UIRootEZ2
    {
        [InjectService]
        private ILocalizationService loca;

        [SerializeField]
        private float changeInterval = 8f;

        [SerializeField]
        private TipOfTheDay[] tips;

        [SerializeField]
        private UITextComponent tipText;

        [SerializeField]
        private RawImage loadingScreen;

        [SerializeField]
        private GentlyUI.UIElements.GMAnimatedContainer loadingIndicator;

        private const int TIP_LOCA_HASH = -530990997;
        private const string LOADING_FOLDER = "LoadingScreens";

        private float timer;
        private int randomIndex;
        private int tipsLength;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            loadingIndicator.Initialize();
        }

        private void Update()
        {
            // Unscaled time keeps tips rotating even while Time.timeScale is zero.
            timer += Time.unscaledDeltaTime;
            if (timer >= changeInterval)
            {
                SetRandomTipText();
                timer = 0f;
            }
        }

        protected override void AfterInitialize()
        {
            base.AfterInitialize();

            GentlyUI.UIManager.Instance.DeactivateCanvas("LoadingScreen");
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // On the first enable this runs before tipsLength is assigned, so Random.Range(0, 0)
            // returns 0, the collision step wraps the index to 0, and tips[0] is shown.
            SetRandomTipText();
            LoadRandomLoadingScreen();

            ShowLoadingScreenAlpha(true);
            tipsLength = tips.Length;

            loadingIndicator.ShowContainer(false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ShowLoadingScreenAlpha(false);
            DestroyTexture();

            loadingIndicator.HideContainer(false);
            GC.Collect();
        }

        private void ShowLoadingScreenAlpha(bool show)
        {
            var color = loadingScreen.color;
            color.a = show ? 1 : 0;
            loadingScreen.color = color;
        }

        private void SetRandomTipText()
        {
            // Random.Range with ints excludes the upper bound. A repeat of the current index is
            // bumped by one and wraps, e.g. with 5 tips and current index 4, a roll of 4 becomes 5
            // and then 0.
            var newIndex = Random.Range(0, tipsLength);
            if (newIndex == randomIndex)
            {
                newIndex++;
                if (newIndex >= tipsLength)
                {
                    newIndex = 0;
                }
            }
            randomIndex = newIndex;
            var tipLocaHash = tips[randomIndex].tipLocaHash;
            tipText.SetText($"<b>{loca.GetLocalization(TIP_LOCA_HASH)}:</b> {loca.GetLocalization((int)tipLocaHash)}");
        }

        private void DestroyTexture()
        {
            if (loadingScreen.texture != null)
            {
                // Unity textures are not freed by the garbage collector, so the old texture is
                // destroyed explicitly before the reference is cleared.
                Destroy(loadingScreen.texture);
                loadingScreen.texture = null;
            }
        }

        private void LoadRandomLoadingScreen()
        {
            var loadingFolderPath = Path.Combine(Application.streamingAssetsPath, LOADING_FOLDER);

            if (Directory.Exists(loadingFolderPath))
            {
                var imagePaths = Directory.GetFiles(loadingFolderPath, "*.jpg");

                if (imagePaths.Length > 0)
                {
                    var randomImagePath = imagePaths[UnityEngine.Random.Range(0, imagePaths.Length)];
                    var imageBytes = File.ReadAllBytes(randomImagePath);

                    // Frees the previous image before a new texture replaces the reference.
                    DestroyTexture();

                    // The 2×2 size is only a starting size; LoadImage resizes the texture to the
                    // dimensions of the decoded JPEG.
                    loadingScreen.texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
                    (loadingScreen.texture as Texture2D).LoadImage(imageBytes);
                }
            }
        }

        /// <summary>
        /// Serializable so tip entries can be edited in the inspector array; each entry holds only
        /// a localization hash.
        /// </summary>
        [Serializable]
        public struct TipOfTheDay
        {
            [LocaHashSelection] public int tipLocaHash;
        }
    }

    public class VIEWS_LOADINGSCREEN
    {
        public const string Loading = "Loading";
    }
}

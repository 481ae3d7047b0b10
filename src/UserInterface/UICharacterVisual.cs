/*
 * Shows a character portrait sprite and, when the image has a material, gives it a private
 * material copy. The copy carries the sprite's UV bounds so that the shader does not sample
 * outside the sprite. The chosen character is kept and handed out by reference for other
 * components such as voice-over.
 */
using Framework.Services;
using Service.Asset;
using Data;
using UnityEngine;
using GentlyUI.UIElements;

namespace UserInterface
{
    public class UICharacterVisual : UIBaseEZ2
    {
        [InjectService]
        private IAssetService assetService;

        [SerializeField] GMImageComponent avatarOutput;

        IngameCharacter character;

        static readonly int UV_MIN_MAX = Shader.PropertyToID("_UVMinMax");

        private Material materialCopy;

        /// <summary>
        /// Lazily clones the image's current material on first use. Shader changes then touch only
        /// this instance, not the shared material asset.
        /// </summary>
        private Material MaterialCopy
        {
            get
            {
                if (materialCopy == null)
                {
                    materialCopy = new Material(avatarOutput.material);
                }

                return materialCopy;
            }
        }

        public void SetCharacter(int characterRandomId)
        {
            // An id of zero means no specific character, so one is drawn at random from the
            // default characters in settings.
            if (characterRandomId == 0)
                character = this.assetService.GetRandomCharacter(assetService.GetSettings().units.defaultCharacters);
            else
                character = this.assetService.GetCharacter(characterRandomId);

            if (avatarOutput != null)
            {
                avatarOutput.sprite = this.assetService.GetUITexture(character.characterId);

                if (avatarOutput.material != null)
                {
                    UpdateShaderProperties();
                }
            }
        }

        public ref IngameCharacter GetCharacter()
        {
            // Returns a reference to the stored field, so callers see, and can change, this
            // visual's own character value.
            return ref character;
        }

        private void UpdateShaderProperties()
        {
            //prevent sprite cutting in shader
            float xMin = 1;
            // The starting values are inverted (min 1, max 0), so the first UV in the 0 to 1 range
            // replaces them. Example: UVs (0.25,0.5) and (0.75,1) give the vector (0.25, 0.75,
            // 0.5, 1), packed as xMin, xMax, yMin, yMax.
            float xMax = 0;
            float yMin = 1;
            float yMax = 0;

            for (int i = 0; i < avatarOutput.sprite.uv.Length; i++)
            {
                Vector2 vert = avatarOutput.sprite.uv[i];

                xMin = Mathf.Min(vert.x, xMin);
                xMax = Mathf.Max(vert.x, xMax);
                yMin = Mathf.Min(vert.y, yMin);
                yMax = Mathf.Max(vert.y, yMax);
            }

            // Swaps in the private copy once; later calls skip the assignment and only update the
            // vector.
            if (avatarOutput.material != this.MaterialCopy)
            {
                avatarOutput.material = this.MaterialCopy;
            }

            this.MaterialCopy.SetVector(UV_MIN_MAX, new Vector4(xMin, xMax, yMin, yMax));
        }
    }
}

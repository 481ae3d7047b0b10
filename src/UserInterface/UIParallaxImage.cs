/*
 * Each tick, feeds the pointer position into the "_MousePos" vector of the image's rendering
 * material, scaled to roughly -1..1 across the screen, so a shader can react to it. OnEnable must
 * cache the material first; until then, or without an Image, Tick does nothing.
 */
using Framework;
using Framework.Services;
using Service.Input;
using UnityEngine;
using UnityEngine.UI;
using GentlyUI;

namespace UserInterface
{
    public class UIParallaxImage : UIBaseEZ2, IUITickable
    {
        [InjectService] private IInputService inputService;
        private Vector2 mousePos = new Vector2(0, 0);
        private Image img;
        private Vector4 mousePos4 = new Vector4(0, 0, 0, 0);
        private Material mat;
        private int mousePosShaderID = Shader.PropertyToID("_MousePos");

        protected override void OnEnable()
        {
            base.OnEnable();

            if (TryGetComponent<Image>(out img))
            {
                mat = img.materialForRendering;
            }
        }

        public void Tick(float unscaledDeltaTime)
        {
            UpdateMaterialProperties();
        }

        private void UpdateMaterialProperties()
        {
            if (mat == null) return;

            mousePos = inputService.GetCurrentInputState().pointerPosition;
            // Screen.width / 2 is integer division. With a width of 1920, pointer x 0 gives -1, x
            // 960 gives 0 and x 1920 gives 1. The z and w components stay 0.
            mousePos4.x = (mousePos.x / (Screen.width / 2)) - 1;
            mousePos4.y = (mousePos.y / (Screen.height / 2)) - 1;

            mat.SetVector(mousePosShaderID, mousePos4);
        }
    }
}

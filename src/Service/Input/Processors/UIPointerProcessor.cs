/*
 * Input processor for Vector2 values: with dontAllowIfPointerIsOverUI set, any value read while
 * the UI service reports the pointer over UI becomes (0, 0), and otherwise values pass through
 * unchanged. It is registered at runtime load.
 */
using Framework;
using Framework.Services;
using Service.UI;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Service.Input.Processors
{
    public class UIPointerProcessor : InputProcessor<Vector2>
    {
        [InjectService]
        private IUIService uiService;

        public bool dontAllowIfPointerIsOverUI;

        public UIPointerProcessor ()
        {
            Core.GetInstance().InjectServicesFor(this);
        }

        public override Vector2 Process (Vector2 value, InputControl control)
        {
            if (dontAllowIfPointerIsOverUI && uiService.IsPointerOverUI())
                value = Vector2.zero;

            return value;
        }

        [RuntimeInitializeOnLoadMethod]
        private static void Initialize ()
        {
            InputSystem.RegisterProcessor<UIPointerProcessor>();
        }
    }
}

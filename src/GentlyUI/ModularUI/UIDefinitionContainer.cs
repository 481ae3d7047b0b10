using GentlyUI.Core;
using UnityEngine.Events;

namespace GentlyUI.ModularUI
{
    /// <summary>
    /// Added to a RectTransform that a UIDefinition is spawned into; holds the current definition
    /// and tells it when the container gets enabled.
    /// </summary>
    public class UIDefinitionContainer : UIBase
    {
        public const string uiFolder = "UI";
        public const string elementFolder = "Elements";
        public const string layoutFolder = "Layouts";

        public UnityEvent OnContainerEnabled = new UnityEvent();

        public UIDefinition CurrentDefinition { get; internal set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            OnContainerEnabled.Invoke();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (CurrentDefinition != null)
            {
                UIDefinition definition = CurrentDefinition;
                CurrentDefinition = null;
                definition.Dispose();
            }
        }
    }
}

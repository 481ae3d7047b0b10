using Components;
using Service.Asset;
using Service.UIHighlighting;
using Framework.Services;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Generic toggle for build and producer actions.
    /// </summary>
    public abstract class UIActionMenuToggle : UIToggle
    {
        #region Properties
        public System.Int32 EntityID { get => entityDefinition.ID; }
        #endregion Properties


        #region Fields
        [InjectService] protected IAssetService assetService = null;
        [InjectService] protected IUIHighlightingService uiHighlightingService = null;

        [Tooltip("Container to output subinfo e.g. resources produced by a building or number of slots for vehicles."), SerializeField] protected RectTransform subInfoContainer = null;

        protected EntityDefinition entityDefinition = null;
        protected EntityInfoComponent entityInfoComponent = default;
        private bool allowHighlighting = false;
        #endregion Fields


        #region Methods
        /// <summary>
        /// Injects services at construction when a Core instance exists; otherwise the injected
        /// services stay null.
        /// </summary>
        public UIActionMenuToggle()
        {
            if (Framework.Core.GetInstance() is not null) Framework.Core.GetInstance().InjectServicesFor(this);
        }

        /// <summary>
        /// Setup the toggle for a building or producer action.
        /// </summary>
        /// <param name="entityDefinition">Action entity to be toggled.</param>
        /// <param name="isOn">Initial toggle state.</param>
        /// <param name="label">Label of the toggle.</param>
        /// <param name="icon">Main icon of the toggle, health bar, warning or efficiency icon are overlayd by the toggle.</param>
        public virtual void Setup(EntityDefinition entityDefinition, bool isOn, string label, Sprite icon, bool allowHighlighting = false)
        {
            // Drops the highlight registered for the previous definition before this pooled toggle
            // is reused.
            if (this.allowHighlighting && !(this.entityDefinition is null))
            {
                uiHighlightingService.UnregisterGenericUIHighlight(this.entityDefinition.ID);
            }

            this.entityDefinition = entityDefinition;
            this.allowHighlighting = allowHighlighting;

            // entityInfoComponent is only overwritten when present, so a definition without one
            // keeps the previous value.
            if (entityDefinition.HasComponent<EntityInfoComponent>())
            {
                entityDefinition.GetComponent(out entityInfoComponent);
            }

            SetInitialValue(isOn);
            SetLabel(label);
            SetIcon(icon);
            OutputSubInfo();

            // Registration uses the entity ID, so ResetPooledUI must unregister with the same
            // definition.
            if (allowHighlighting) uiHighlightingService.RegisterGenericUIHighlight(entityDefinition.ID, this);
        }

        /// <summary>
        /// Default implementation for subinfo container show/hide.
        /// </summary>
        /// <param name="show"></param>
        public virtual void ToggleSubinfo(bool show) => subInfoContainer.gameObject.SetActive(show);

        /// <summary>
        /// Pooled toggles unregister their highlight so a reused instance is not targeted for the
        /// old entity.
        /// </summary>
        public override void ResetPooledUI()
        {
            base.ResetPooledUI();

            if (allowHighlighting && !(entityDefinition is null))
            {
                uiHighlightingService.UnregisterGenericUIHighlight(entityDefinition.ID);
            }
        }
        #endregion Methods


        #region Abstract
        public abstract void OutputSubInfo();
        #endregion Abstract
    }
}

/*
 * A button that represents one character entity, showing its portrait, a number label and a
 * selection indicator. Services are injected at construction when a Core exists, and Tick drives
 * the indicator's tweens by hand after the base tick.
 */
using Framework.Services;
using Service.Asset;
using Service.EntityManager;
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UICharacterOutput : GMButton
    {
        [InjectService] IAssetService assetService;
        [InjectService] IEntityManagerService entityManagerService;

        [SerializeField] UICharacterVisual characterVisual;
        [SerializeField] GMVisualElement selectedIndicator;
        [SerializeField] GMTextComponent shortcutOutput;

        private int entity;
        public int Entity { get => entity; }

        private int shortcutIndex;

        public UICharacterOutput()
        {
            Framework.Core core = Framework.Core.GetInstance();
            core?.InjectServicesFor(this);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The indicator is initialized with this button as its owner before any state changes,
            // which Tick and ToggleSelectedIndicator rely on.
            this.selectedIndicator.Initialize(this);
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            // The indicator's tweens only advance here, so they stop if this button is no longer
            // ticked.
            if (this.selectedIndicator.UpdateTweens)
            {
                this.selectedIndicator.DoTweenUpdate();
            }
        }

        /// <summary>
        /// The entity id is always stored. The portrait changes only when the inter-world has a
        /// CharacterComponent for it; otherwise the previous portrait stays.
        /// </summary>
        public void SetEntity(int entity)
        {
            this.entity = entity;

            if(entityManagerService.GetInterWorld().HasCharacterComponent(entity, out Components.CharacterComponent characterComponent))
            {
                characterVisual.SetCharacter(characterComponent.characterId);
            }
        }

        public void SetShortcutIndex(int shortcutIndex)
        {
            this.shortcutIndex = shortcutIndex;
            this.shortcutOutput.SetText(shortcutIndex.ToString());
        }

        /// <summary>
        /// Selected maps to the Highlighted visual state and unselected maps to Normal.
        /// setImmediately is passed straight through to the indicator.
        /// </summary>
        public void ToggleSelectedIndicator(bool isSelected, bool setImmediately = false)
        {
            if (isSelected)
            {
                this.selectedIndicator.SetState(GMVisualElement.VisualState.Highlighted, setImmediately);
            }
            else
            {
                this.selectedIndicator.SetState(GMVisualElement.VisualState.Normal, setImmediately);
            }
        }
    }
}

/*
 * Shows one output per explorer character passed in, marks which of them are selected, and lets
 * the digit keys 1 to 5 select them. CreateUI builds the outputs in the order of the character
 * list and numbers them from 1. Tick then refreshes the selection markers whenever the interzone
 * selected-units filter reports a change, and polls the keyboard. The shared list of outputs feeds
 * the selection refresh, the shortcuts and OnDispose, and its order is what ties a key to a
 * character.
 */
using System.Collections.Generic;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using GentlyUI.UIElements;
using Service.CameraAnimation;
using Service.EntityManager;
using Service.Expedition;
using Service.ExpeditionInput;
using Service.GameplayCamera;
using Service.Input;
using Systems;
using UnityEngine.InputSystem;

namespace UserInterface {
    public partial class UIDef_ExplorerOutput : UIDefinitionEZ2, IUITickable {
        [InjectService] private Service.ECSFilter.IECSFilterService filterService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private Service.Input.IInputService inputService;
        [InjectService] private IExpeditionInputService expeditionInputService;
        [InjectService] private IGameplayCameraService gameplayCameraService;
        [InjectService] private ICameraAnimationService cameraAnimationService;
        private List<UICharacterOutput> characterOutputs = new List<UICharacterOutput>();
        /// <summary>
        /// Used only to notice selection changes; the selected state itself is read from the entity
        /// tags.
        /// </summary>
        private EcsFilter<FilterTransformComponent> selectedFilter;

        public UIDef_ExplorerOutput(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null) {
            base.CreateUI(data);

            selectedFilter = filterService.GetInterzoneSelectedUnitsFilter();
            interWorld = entityManagerService.GetInterWorld();
            
            if (data is UIDef_ExplorerOutputData explorerOutputData) {
                for (int i = 0, count = explorerOutputData.characters.Count; i < count; i++) {
                    int entityID = explorerOutputData.characters[i];
                    UICharacterOutput characterOutput = AddCharacterOutput(entityID, explorerOutputData.onCharacterClicked);
                    // Shortcut labels are one-based while list indices are zero-based, so the
                    // first character shows 1 and is reached by key 1 through index 0.
                    characterOutput.SetShortcutIndex(i+1);
                    characterOutputs.Add(characterOutput);
                }
            }
            
            // Applies the current selection once at creation with immediately set; later refreshes
            // from Tick pass false.
            UpdateSelectionState(immediately: true);
        }

        private void UpdateSelectionState(bool immediately) {
            for (int i = 0, count = characterOutputs.Count; i < count; i++) {
                characterOutputs[i].ToggleSelectedIndicator(interWorld.HasTag(characterOutputs[i].Entity, (int)EEntityTags.SelectedUnits), immediately);
            }
        }

        public void Tick(float unscaledDeltaTime) {
            if (selectedFilter != null && selectedFilter.DataChanged) {
                UpdateSelectionState(false);
            }
            CheckKey();
        }

        private void CheckKey() {
            if (cameraAnimationService.IsCameraAnimationRunning() || gameplayCameraService.IsCameraFixed()) {
                return;
            }
            
            // The else-if chain acts on at most one digit per frame, checked from 1 upward, and
            // fires on key release rather than on press.
            if (Keyboard.current.digit1Key.wasReleasedThisFrame) {
                DoSelectionShortcut(0);
            }
            else if (Keyboard.current.digit2Key.wasReleasedThisFrame) {
                DoSelectionShortcut(1);
            }
            else if (Keyboard.current.digit3Key.wasReleasedThisFrame) {
                DoSelectionShortcut(2);
            }
            else if (Keyboard.current.digit4Key.wasReleasedThisFrame) {
                DoSelectionShortcut(3);
            }
            else if (Keyboard.current.digit5Key.wasReleasedThisFrame) {
                DoSelectionShortcut(4);
            }
        }

        private void DoSelectionShortcut(int shortcutIndex) {
            // Keys beyond the number of characters do nothing: with three characters, key 4 gives
            // index 3, which is not below 3.
            if (shortcutIndex < characterOutputs.Count) {
                expeditionInputService.SelectEntity(characterOutputs[shortcutIndex].Entity, true);
            }
        }

        public override void OnDispose() {
            base.OnDispose();
            characterOutputs.Clear();
        }
    }
}

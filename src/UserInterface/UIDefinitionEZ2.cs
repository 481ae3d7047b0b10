/*
 * Abstract base for screen and panel UI definitions. It injects its services in PreCreateUI and
 * subscribes to language changes and to container-enable events. It defers UpdateUI to a coroutine
 * that waits for layout, and it keeps a parent/child tree of sub-definitions that OnDispose tears
 * down. The large Add* family spawns pooled elements into currentContainer, configures them, and
 * registers each with CacheUIObject together with a lambda that hands it back to its UISpawner
 * pool. Options items route through AddOptionsItem, so the element is also cleaned up when it is
 * returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Components;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service;
using Service.Data;
using Service.Localization;
using Service.POI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static UserInterface.UIResourceOutput;
using Data;
using Framework;
using Framework.Services;
using Object = UnityEngine.Object;

namespace UserInterface {
    public abstract partial class UIDefinitionEZ2 : UIDefinition {
        /// <summary>
        /// Element names used when a caller does not pick a prefab type. Each is joined under
        /// "UI/Elements" or "UI/Layouts" by the Add* overloads that take no type argument.
        /// </summary>
        const string DefaultImage = "image";
        const string DefaultHeader = "header";
        const string DefaultLocalizedText = "text";

        /// <summary>
        /// Set to true at the start of OnDispose. Callbacks that can arrive late, such as
        /// OnLanguageChanged, check it before doing any work.
        /// </summary>
        protected bool IsDisposed => isDisposed;

        /// <summary>
        /// Filled by Framework.Core.InjectServicesFor in PreCreateUI. RemoveAllSubscriptions uses
        /// it to drop every data subscription registered with this instance as owner.
        /// </summary>
        [InjectService] protected IDataService dataService;
        [InjectService] protected ILocalizationService localizationService;

        /// <summary>
        /// Backing flag for IsDisposed. It is set once and never cleared.
        /// </summary>
        bool isDisposed;
        /// <summary>
        /// Handle of the pending UpdateUIRoutine. Null means no update is scheduled, which lets
        /// StartUpdateUI coalesce repeated requests into one run.
        /// </summary>
        Coroutine updateUI;
        /// <summary>
        /// Non-null only for definitions created through SpawnSubDefinition. A parent makes this
        /// definition ignore language changes, and on dispose it unlinks itself from that parent.
        /// </summary>
        UIDefinitionEZ2 parentDefinition;
        /// <summary>
        /// Children spawned by this definition. It is set to null by ReturnAllSubdefinitions and
        /// recreated lazily by the SpawnSubDefinition overloads, so every access checks for null.
        /// </summary>
        List<UIDefinitionEZ2> subDefinitions = new();
        /// <summary>
        /// The data last passed to PreCreateUI. OnLanguageChanged passes it on so that a respawned
        /// definition is rebuilt with the same input.
        /// </summary>
        object currentData;

        public override void PreCreateUI(object data = null) {
            // Definitions that implement IUITickable are registered with UIManager here and
            // unregistered in OnDispose, so the two calls stay paired over the lifetime.
            if (this is IUITickable tickable) {
                UIManager.Instance.RegisterUITickable(tickable);
            }

            base.PreCreateUI(data);

            currentData = data;

            // The [InjectService] fields are assigned here, after the base call. Code that runs
            // before this point cannot use dataService or localizationService.
            Framework.Core.GetInstance().InjectServicesFor(this);
        }

        /// <summary>
        /// Handles a language switch by spawning a fresh instance of the same concrete type into
        /// the root container with the stored data.
        /// </summary>
        void OnLanguageChanged() {
            // Sub-definitions return early, so only the root of a tree reacts to the event. A
            // disposed instance also ignores the event, because the listener may still fire during
            // teardown.
            if (parentDefinition != null || isDisposed) {
                return;
            }

            // GetType gives the runtime subclass, not UIDefinitionEZ2, so the respawn recreates
            // the exact derived definition.
            var definitionType = GetType();
            UIDefinitionSpawner.SpawnDefinition(rootContainer.RectTransform, definitionType, currentData);
        }

        /// <summary>
        /// Hooks container enabling to a deferred UI update and subscribes to language changes,
        /// then runs UpdateUI once at once. localizationService must already be set at this point;
        /// in this class the only assignment shown is in PreCreateUI.
        /// </summary>
        public UIDefinitionEZ2(UIDefinitionContainer container, object data = null)
            : base(container, data) {
            rootContainer.OnContainerEnabled.AddListener(StartUpdateUI);
            localizationService.AddLanguageChangedListener(OnLanguageChanged, false);
            // A virtual call inside a constructor runs the derived override before the derived
            // constructor body. An override therefore sees only fields that are already set by
            // then.
            UpdateUI();
        }

        /// <summary>
        /// Left empty. Content building happens in UpdateUI overrides, which StartUpdateUI
        /// schedules when the container is enabled.
        /// </summary>
        public override void CreateUI(object data = null) { }

        /// <summary>
        /// Tears down in a fixed order. First the flag is set so late callbacks bail. Then the
        /// external listeners and the tick registration are removed. Then this instance's own
        /// subscriptions and the pending update are dropped, the children are returned, and finally
        /// the definition is unlinked from its parent before the base dispose.
        /// </summary>
        public override void OnDispose() {
            isDisposed = true;

            localizationService.RemoveLanguageChangedListener(OnLanguageChanged);

            if (this is IUITickable tickable) {
                UIManager.Instance.UnregisterUITickable(tickable);
            }

            rootContainer.OnContainerEnabled.RemoveListener(StartUpdateUI);

            // Passes false because the children are despawned just below by
            // ReturnAllSubdefinitions and are not unsubscribed one by one here.
            RemoveAllSubscriptions(false);
            CancelUIUpdate();
            ReturnAllSubdefinitions();

            // Removes this instance from the parent's list so that a later ReturnAllSubdefinitions
            // on the parent does not despawn it a second time.
            if (parentDefinition != null) {
                parentDefinition.RemoveFromSubDefinitions(this);
                parentDefinition = null;
            }

            base.OnDispose();
        }

        /// <summary>
        /// Despawns every child through UIDefinitionSpawner using its root RectTransform, then
        /// drops the list. Calling it again is a no-op until a new child is spawned.
        /// </summary>
        public void ReturnAllSubdefinitions() {
            if (subDefinitions != null) {
                // Walks from the end. If a despawned child removes itself from this list via
                // RemoveFromSubDefinitions during its dispose, the lower indices still to be
                // visited stay valid.
                for (var i = subDefinitions.Count - 1; i >= 0; i--) {
                    UIDefinitionSpawner.DespawnDefinition(subDefinitions[i].rootContainer.RectTransform);
                }

                subDefinitions.Clear();
                // Nulling the list marks the definition as having no children. The
                // SpawnSubDefinition overloads create a new list on the next spawn.
                subDefinitions = null;
            }
        }

        // ------------------------------------------------------------------
        // Definition and Subscriptions

        public void RemoveAllSubscriptions(bool includeSubdefinitions = true) {
            // Called first so that a scheduled UpdateUI cannot run and resubscribe after the
            // subscriptions are cleared.
            CancelUIUpdate();

            // With the default true, the call recurses through the whole subtree. Each child is
            // called with its own default, so grandchildren are included as well.
            if (includeSubdefinitions && subDefinitions != null) {
                for (var i = 0; i < subDefinitions.Count; i++) {
                    subDefinitions[i].RemoveAllSubscriptions();
                }
            }

            dataService.UnsubscribeAll(this);

            // Hook for subclasses. It runs after dataService has dropped every subscription owned
            // by this instance.
            OnSubscriptionsRemoved();
        }

        protected virtual void OnSubscriptionsRemoved() { }

        // ------------------------------------------------------------------
        // UI updates

        protected void StartUpdateUI() {
            if (updateUI == null) {
                updateUI = UIManager.Instance.StartCoroutine(UpdateUIRoutine());
            }
        }

        /// <summary>
        /// Override point for building or refreshing content. The base version does nothing; it is
        /// called directly by the constructor and later by UpdateUIRoutine.
        /// </summary>
        protected virtual void UpdateUI() { }

        /// <summary>
        /// Waits until layout has completed, then updates only if the container still exists and is
        /// active in the hierarchy. A container disabled in the meantime skips the update.
        /// </summary>
        IEnumerator UpdateUIRoutine() {
            yield return new WaitForLayoutComplete();

            if (rootContainer != null && rootContainer.gameObject.activeInHierarchy) {
                UpdateUI();
            }

            // Cleared after the run finishes, including when the update was skipped, so the next
            // StartUpdateUI schedules a new run.
            updateUI = null;
        }

        /// <summary>
        /// Stops the pending routine through the same UIManager instance that started it and clears
        /// the handle. Calling it with nothing pending does nothing.
        /// </summary>
        protected void CancelUIUpdate() {
            if (updateUI != null) {
                UIManager.Instance.StopCoroutine(updateUI);
                updateUI = null;
            }
        }

        // ------------------------------------------------------------------
        // Definition Handling

        protected UIDefinitionEZ2 SpawnSubDefinition(RectTransform container, System.Type definitionType, object data = null) {
            var definition = UIDefinitionSpawner.SpawnDefinition(container, definitionType, data) as
                UIDefinitionEZ2;
            definition.SetParentDefinition(this);

            if (subDefinitions == null) {
                subDefinitions = new List<UIDefinitionEZ2>();
            }

            subDefinitions.Add(definition);

            return definition;
        }

        /// <summary>
        /// Generic form of SpawnSubDefinition. It gives the same parent link and child bookkeeping
        /// with the result already typed as T.
        /// </summary>
        protected T SpawnSubDefinition<T>(RectTransform container, object data = null) where T : UIDefinitionEZ2 {
            var definition = UIDefinitionSpawner.SpawnDefinition<T>(container, data);
            definition.SetParentDefinition(this);

            if (subDefinitions == null) {
                subDefinitions = new List<UIDefinitionEZ2>();
            }

            subDefinitions.Add(definition);

            return definition;
        }

        /// <summary>
        /// Replaces the child held in cache. The previous instance is only taken out of
        /// subDefinitions and is not despawned by this method. The new child is then recorded and
        /// written back through the ref parameter.
        /// </summary>
        protected T SpawnSubDefinition<T>(RectTransform container, ref T cache, object data = null) where T : UIDefinitionEZ2 {
            if (cache != null) {
                RemoveFromSubDefinitions(cache);
            }

            var definition = UIDefinitionSpawner.SpawnDefinition<T>(container, data);
            definition.SetParentDefinition(this);

            if (subDefinitions == null) {
                subDefinitions = new List<UIDefinitionEZ2>();
            }

            subDefinitions.Add(definition);
            cache = definition;

            return definition;
        }

        /// <summary>
        /// A second call without an intervening dispose logs an error but still overwrites the
        /// link. The old parent's list is not changed here.
        /// </summary>
        public void SetParentDefinition(UIDefinitionEZ2 parentDefinition) {
            if (this.parentDefinition != null) {
                Debug.LogError("This definition already has a subdefiniton and was never disposed!");
            }

            this.parentDefinition = parentDefinition;
        }

        public void RemoveFromSubDefinitions(UIDefinitionEZ2 uiDefinition) {
            // Contains runs before Remove; List.Remove alone already returns false when the item
            // is absent. An instance that appears more than once loses only its first entry.
            if (subDefinitions != null && subDefinitions.Contains(uiDefinition)) {
                subDefinitions.Remove(uiDefinition);
            }
        }

        // ------------------------------------------------------------------
        // Elements

        const string BASE_PATH = "UI/Elements/";
        /// <summary>
        /// Options-row prefab identifiers. They are built from literal slashes, unlike the
        /// Path.Join identifiers below, and are used only through AddOptionsItem.
        /// </summary>
        const string OPTIONS_ITEM_DROPDOWN = BASE_PATH + "MainMenu/mm_optionsItemDropdown";
        const string OPTIONS_ITEM_TOGGLE = BASE_PATH + "MainMenu/mm_optionsItemToggle";
        const string OPTIONS_ITEM_SLIDER = BASE_PATH + "MainMenu/mm_optionsItemSlider";
        const string OPTIONS_ITEM_SLIDER_PERCENTAGE = BASE_PATH + "MainMenu/mm_optionsItemSliderPercentage";
        const string OPTIONS_ITEM_WARNING = BASE_PATH + "MainMenu/mm_optionsItemWarning";
        const string OPTIONS_ITEM_INPUT = BASE_PATH + "MainMenu/mm_optionsItemInput";
        const string OPTIONS_ITEM_BUTTON = BASE_PATH + "MainMenu/mm_optionsItemButton";

        /// <summary>
        /// Spawns a character portrait bound to characterID. The optional click handler is wrapped
        /// so that it receives the same characterID.
        /// </summary>
        protected UICharacterOutput AddCharacterOutput(int characterID, UnityAction<int> onClick = null) {
            // Path.Join inserts the platform directory separator. With '/' the result is
            // "UI/Elements/characterOutput".
            var identifier = Path.Join("UI", "Elements", "characterOutput");
            var characterOutput = UISpawner<UICharacterOutput>.SpawnUI(identifier, currentContainer);
            characterOutput.SetEntity(characterID);
            if (onClick != null) {
                characterOutput.SetClickCallback(() => { onClick(characterID); });
            }

            // Registers the element with the action that returns it to the UISpawner pool. Every
            // Add* helper in this file follows the same pattern.
            CacheUIObject(characterOutput.gameObject, () => { UISpawner<UICharacterOutput>.ReturnUI(characterOutput); });

            return characterOutput;
        }

        /// <summary>
        /// Built once per instance by the field initializer. AddExpeditionProgress reuses it
        /// instead of joining the path on every call.
        /// </summary>
        string expeditionProgressPath = Path.Join("UI", "Elements", "expeditionProgress");

        protected UIExpeditionProgress AddExpeditionProgress(ExpeditionMetaData expeditionMeta) {
            var expeditionProgress = UISpawner<UIExpeditionProgress>.SpawnUI(expeditionProgressPath, currentContainer);
            expeditionProgress.Setup(expeditionMeta);

            CacheUIObject(expeditionProgress.gameObject, () => { UISpawner<UIExpeditionProgress>.ReturnUI(expeditionProgress); });

            return expeditionProgress;
        }

        /// <summary>
        /// headerType selects a prefab under "UI/Layouts". iconColor is passed through as nullable,
        /// so null leaves the colour choice to SetIcon.
        /// </summary>
        protected UIHeader AddHeaderIcon(string headerType, string title, Sprite icon, Color? iconColor = null) {
            var name = Path.Join("UI", "Layouts", headerType);
            var header = UISpawner<UIHeader>.SpawnUI(name, currentContainer);
            header.SetTitle(title);
            header.SetIcon(icon, iconColor);

            CacheUIObject(header.gameObject, () => { UISpawner<UIHeader>.ReturnUI(header); });

            return header;
        }

        /// <summary>
        /// Spawns the fixed "MainMenu/mm_header_image" layout and installs both callbacks. Passing
        /// null callbacks forwards null to the header setters.
        /// </summary>
        protected UISavegameHeader AddSavegameHeader(UnityAction clickCallback, UnityAction deleteCallback)
        {
            var name = Path.Join("UI", "Layouts", "MainMenu/mm_header_image");
            var header = UISpawner<UISavegameHeader>.SpawnUI(name, currentContainer);
            header.SetClickCallback(clickCallback);
            header.SetDeleteCallback(deleteCallback);

            CacheUIObject(header.gameObject, () => { UISpawner<UISavegameHeader>.ReturnUI(header); });

            return header;
        }

        string progressBarPath = Path.Join("UI", "Elements", "progressBar");

        /// <summary>
        /// Shortcut for the default "image" element. The Sprite and Color overloads below build on
        /// it.
        /// </summary>
        protected GMImageComponent AddImage() {
            return AddImage(DefaultImage);
        }

        protected GMImageComponent AddImage(string imageType) {
            var identifier = Path.Join("UI", "Elements", imageType);
            var imageComponent = UISpawner<GMImageComponent>.SpawnUI(identifier, currentContainer);

            CacheUIObject(imageComponent.gameObject, () => { UISpawner<GMImageComponent>.ReturnUI(imageComponent); });

            return imageComponent;
        }

        protected GMImageComponent AddImage(Sprite sprite) {
            var imageComponent = AddImage();
            imageComponent.sprite = sprite;
            return imageComponent;
        }

        /// <summary>
        /// Sets the colour and then assigns sprite even when it is null. The image therefore ends
        /// up with no sprite rather than one left over from a reused instance.
        /// </summary>
        protected GMImageComponent AddImage(Color color, Sprite sprite = null) {
            var imageComponent = AddImage();
            imageComponent.color = color;
            imageComponent.sprite = sprite;
            return imageComponent;
        }

        /// <summary>
        /// Builds an icon-and-label hint row. color becomes the default colour of the icon's visual
        /// element, not of the label.
        /// </summary>
        protected GMSelectableStyled AddInstructions(Sprite icon, string label, Color color) {
            var identifier = Path.Join("UI", "Elements", "instructionsOutput");
            var instructionsOutput = UISpawner<GMSelectableStyled>.SpawnUI(identifier, currentContainer);
            instructionsOutput.SetIcon(icon);
            instructionsOutput.SetLabel(label);
            instructionsOutput.IconVisualElement.SetDefaultColor(color);

            CacheUIObject(instructionsOutput.gameObject, () => { UISpawner<GMSelectableStyled>.ReturnUI(instructionsOutput); });

            return instructionsOutput;
        }

        /// <summary>
        /// Variant that displays an input binding. preferredBinding is an index into the action's
        /// bindings and defaults to the first one.
        /// </summary>
        protected UIInstructionsOutput AddInstructionsWithBinding(InputAction inputAction, string label, int preferredBinding = 0) {
            var identifier = Path.Join("UI", "Elements", "instructionsOutput_binding");
            var instructionsOutput = UISpawner<UIInstructionsOutput>.SpawnUI(identifier, currentContainer);
            instructionsOutput.SetLabel(label);
            instructionsOutput.SetActionAndBinding(inputAction, preferredBinding);

            CacheUIObject(instructionsOutput.gameObject, () => { UISpawner<UIInstructionsOutput>.ReturnUI(instructionsOutput); });

            return instructionsOutput;
        }

        protected ScrollRect AddLegacyScrollViewVertical() {
            var identifier = Path.Join("UI", "Elements", "legacyScrollView_vertical");
            var scrollView = UISpawner<ScrollRect>.SpawnUI(identifier, currentContainer);
            // Resets the vertical scrollbar to 0 before returning. Which end that is depends on
            // the direction set on the scrollbar in the prefab.
            scrollView.verticalScrollbar.value = 0;

            CacheUIObject(scrollView.gameObject, () => { UISpawner<ScrollRect>.ReturnUI(scrollView); });

            return scrollView;
        }

        /// <summary>
        /// Uses the button prefab named by UIManager.UISettings.DefaultButton.
        /// </summary>
        protected UIButton AddLocalizedButton(UnityAction onClick = null, int? labelLocaHash = null, Sprite icon = null,
            Dictionary<string, string> replacements = null) {
            return AddLocalizedButton(UIManager.UISettings.DefaultButton, onClick, labelLocaHash, icon, replacements);
        }

        protected UIButton AddLocalizedButton(string buttonType, UnityAction onClick, int? labelLocaHash = null, Sprite icon = null,
            Dictionary<string, string> replacements = null) {
            var identifier = Path.Join("UI", "Elements", buttonType);
            var button = UISpawner<UIButton>.SpawnUI(identifier, currentContainer);
            // With no onClick, the current callback is removed, so a button taken from the pool
            // carries no handler from an earlier use.
            if (onClick != null) {
                button.SetClickCallback(onClick);
            } else {
                button.RemoveCurrentClickCallback();
            }

            // The label is localized only when a hash is given; otherwise the prefab's text is
            // left as it is. replacements is forwarded to fill placeholders in the localized text.
            if (labelLocaHash.HasValue) {
                button.LabelOutput.SetTextByLocaHash(labelLocaHash.Value, replacements);
            }

            if (icon != null) {
                button.SetIcon(icon);
            }

            // On return the button goes back to the pool and the onClick listener is removed. This
            // assumes SetClickCallback added onClick to OnClick.
            CacheUIObject(button.gameObject, () => {
                UISpawner<UIButton>.ReturnUI(button);
                if (onClick != null) {
                    button.OnClick.RemoveListener(onClick);
                }
            });

            return button;
        }

        protected UIHeader AddLocalizedHeader(int locaHash) {
            return AddLocalizedHeader(DefaultHeader, locaHash);
        }

        /// <summary>
        /// Header with a localized title and subtitle. The icon is looked up by name rather than
        /// passed as a Sprite.
        /// </summary>
        protected UIAdvancedHeader AddLocalizedAdvancedHeader(string headerType, string icon, int locaHash, int subtitleHash) {
            var identifier = Path.Join("UI", "Layouts", headerType);
            var header = UISpawner<UIAdvancedHeader>.SpawnUI(identifier, currentContainer);
            header.SetLocalizedTitle(locaHash);
            header.SetLocalizedSubtitle(subtitleHash);
            header.SetIconByName(icon);

            CacheUIObject(header.gameObject, () => { UISpawner<UIAdvancedHeader>.ReturnUI(header); });

            return header;
        }

        protected UIHeader AddLocalizedHeader(string headerType, int locaHash) {
            var identifier = Path.Join("UI", "Layouts", headerType);
            var header = UISpawner<UIHeader>.SpawnUI(identifier, currentContainer);
            header.SetLocalizedTitle(locaHash);

            // Clears any custom close callback before pooling, so a later user of this header does
            // not inherit a close action set by the caller.
            CacheUIObject(header.gameObject, () => { header.SetCustomCloseCallback(null); UISpawner<UIHeader>.ReturnUI(header); });

            return header;
        }

        protected UITextComponent AddLocalizedText(string text, TextAlignmentOptions alignment) {
            return AddLocalizedText(DefaultLocalizedText, text, alignment);
        }

        /// <summary>
        /// Despite the name, this overload sets the given string as it is through SetText. Only the
        /// int overloads below resolve a localization hash.
        /// </summary>
        protected UITextComponent AddLocalizedText(string uiType, string text, TextAlignmentOptions alignment) {
            var identifier = Path.Join("UI", "Elements", uiType);
            var textComponent = UISpawner<UITextComponent>.SpawnUI(identifier, currentContainer);
            textComponent.SetText(text);
            textComponent.alignment = alignment;

            CacheUIObject(textComponent.gameObject, () => { UISpawner<UITextComponent>.ReturnUI(textComponent); });

            return textComponent;
        }

        /// <summary>
        /// Left-aligned localized text using the default "text" element.
        /// </summary>
        protected UITextComponent AddLocalizedText(int locaHash, TextAlignmentOptions alignment = TextAlignmentOptions.Left) {
            return AddLocalizedText(DefaultLocalizedText, locaHash, alignment);
        }

        protected UITextComponent AddLocalizedText(string textType, int locaHash, TextAlignmentOptions alignment) {
            var identifier = Path.Join("UI", "Elements", textType);
            var textComponent = UISpawner<UITextComponent>.SpawnUI(identifier, currentContainer);
            textComponent.SetTextByLocaHash(locaHash);
            textComponent.alignment = alignment;

            CacheUIObject(textComponent.gameObject, () => { UISpawner<UITextComponent>.ReturnUI(textComponent); });

            return textComponent;
        }

        /// <summary>
        /// Binds a dropdown to an enum observable. The selected index is treated as the numeric
        /// enum value. The initial index is Convert.ToInt32 of the current value, so enum values
        /// must match dropdown positions.
        /// </summary>
        protected UIOptionsDropdown AddOptionsDropdown<T>(ObservableData<T> observable, int labelLocaHash,
            List<GMDropdown.DropdownOptionData> options = null, System.Action<T> onChange = null, float width = -1) where T : System.Enum {
            var onDropdownChanged = new UnityAction<int>((int index) => {
                // Example: for an enum with values 0, 1 and 3, index 1 maps to the value 1 and is
                // stored. Index 2 is not defined, so it only logs a warning and leaves the
                // observable unchanged.
                var isValid = System.Enum.IsDefined(typeof(T), index);
                if (isValid) {
                    observable.Value = (T) System.Enum.ToObject(typeof(T), index);
                    // onChange receives the value just stored in the observable, after the
                    // assignment.
                    onChange?.Invoke(observable.Value);
                } else {
                    Debug.LogWarning(
                        $"Selected graphic option is invalid and could not be mapped into: {typeof(T)}, requested index was: {index}");
                }
            });

            return AddOptionsDropdown(onDropdownChanged, labelLocaHash, Convert.ToInt32(observable.Value), options, width);
        }

        /// <summary>
        /// Uses the enum-free core form. The caller supplies the raw index handler and the starting
        /// index, and all configuration is delegated to the item's Setup.
        /// </summary>
        protected UIOptionsDropdown AddOptionsDropdown(UnityAction<int> onValueChanged, int labelLocaHash, int defaultValue = 0,
            List<GMDropdown.DropdownOptionData> options = null, float width = -1) {
            var dropdown = AddOptionsItem<UIOptionsDropdown>(OPTIONS_ITEM_DROPDOWN);
            dropdown.Setup(labelLocaHash, onValueChanged, defaultValue, options, width);
            return dropdown;
        }

        /// <summary>
        /// Text input row. onSubmit receives the entered string, and validation is passed to the
        /// item's Setup.
        /// </summary>
        protected UIOptionsInput AddOptionsInput(UnityAction<string> onSubmit, int labelLocaHash, int placeholderHash,
            TMP_InputField.CharacterValidation validation = TMP_InputField.CharacterValidation.Name | TMP_InputField.CharacterValidation.Alphanumeric, float width = -1) {
            var input = AddOptionsItem<UIOptionsInput>(OPTIONS_ITEM_INPUT);
            input.Setup(labelLocaHash, onSubmit, placeholderHash, validation, width);
            return input;
        }

        /// <summary>
        /// Button row inside an options list. iconIdentifier and trigger are forwarded unchanged to
        /// Setup.
        /// </summary>
        protected UIOptionsButton AddOptionsButton(UnityAction onClick, int labelLocaHash, string iconIdentifier = null,
            bool trigger = false, float width = -1) {
            var button = AddOptionsItem<UIOptionsButton>(OPTIONS_ITEM_BUTTON);
            button.Setup(labelLocaHash, onClick, iconIdentifier, trigger, width);
            return button;
        }

        /// <summary>
        /// Two-way binding in one direction: toggling writes to the observable. The toggle starts
        /// from the observable's current value but does not follow later changes made elsewhere.
        /// </summary>
        protected UIOptionsToggle AddOptionsToggle(ObservableData<bool> observable, int labelLocaHash, float width = -1) {
            var onValueChanged = new UnityAction<bool>((isOn) => { observable.Value = isOn; });

            return AddOptionsToggle(onValueChanged, labelLocaHash, observable.Value, width);
        }

        protected UIOptionsToggle AddOptionsToggle(UnityAction<bool> onValueChanged, int labelLocaHash, bool defaultValue = false, float width = -1) {
            var toggle = AddOptionsItem<UIOptionsToggle>(OPTIONS_ITEM_TOGGLE);
            toggle.Setup(labelLocaHash, onValueChanged, defaultValue, width);
            return toggle;
        }

        /// <summary>
        /// Integer binding. The slider is forced to whole numbers and its float value is cast to
        /// int, so 42.0 is stored as 42.
        /// </summary>
        protected UIOptionsSlider AddOptionsSlider(ObservableData<int> observable, int labelLocaHash, int minValue = 0, int maxValue = 100, float width = -1) {
            var onValueChanged = new UnityAction<float>(value => observable.Value = (int) value);

            return AddOptionsSlider(onValueChanged, labelLocaHash, observable.Value, minValue, maxValue, true, width);
        }

        /// <summary>
        /// Float binding. wholeNumbers is left to the caller and the slider value is stored
        /// unchanged.
        /// </summary>
        protected UIOptionsSlider AddOptionsSlider(ObservableData<float> observable, int labelLocaHash, float minValue = 0f,
            float maxValue = 100f, bool wholeNumbers = false, float width = -1) {
            var onValueChanged = new UnityAction<float>(value => observable.Value = value);

            return AddOptionsSlider(onValueChanged, labelLocaHash, observable.Value, minValue, maxValue, wholeNumbers, width);
        }

        protected UIOptionsSlider AddOptionsSlider(UnityAction<float> onValueChanged, int labelLocaHash, float defaultValue = 0f,
            float minValue = 0f, float maxValue = 100f, bool wholeNumbers = false, float width = -1) {
            var slider = AddOptionsItem<UIOptionsSlider>(OPTIONS_ITEM_SLIDER);
            slider.Setup(labelLocaHash, onValueChanged, defaultValue, minValue, maxValue, wholeNumbers, width);
            return slider;
        }

        /// <summary>
        /// Maps a 0..1 observable onto a 0..100 slider. A value of 0.5 starts the slider at 50, and
        /// moving the slider to 75 stores 0.75.
        /// </summary>
        protected UIOptionsSlider AddOptionsSliderPercentage(ObservableData<float> observable, int labelLocaHash, int minValue = 0, int maxValue = 100, float width = -1) {
            var onValueChanged = new UnityAction<float>(value => observable.Value = value / 100f);

            return AddOptionsSliderPercentage(onValueChanged, labelLocaHash, (int) (observable.Value * 100), minValue, maxValue, width);
        }

        /// <summary>
        /// Spawns the percentage prefab and always passes true for whole numbers, so it reports
        /// integer percentages.
        /// </summary>
        protected UIOptionsSlider AddOptionsSliderPercentage(UnityAction<float> onValueChanged, int labelLocaHash, int defaultValue = 0, int minValue = 0, int maxValue = 100, float width = -1) {
            var slider = AddOptionsItem<UIOptionsSlider>(OPTIONS_ITEM_SLIDER_PERCENTAGE);
            slider.Setup(labelLocaHash, onValueChanged, defaultValue, minValue, maxValue, true, width);
            return slider;
        }

        protected UIOptionsWarning AddOptionsWarning(int labelLocaHash, Dictionary<string, string> replacements = null,
            bool setActive = false, float width = -1) {
            // width is not passed on to this item's Setup.
            var warning = AddOptionsItem<UIOptionsWarning>(OPTIONS_ITEM_WARNING);
            warning.Setup(labelLocaHash, replacements, setActive);
            return warning;
        }

        /// <summary>
        /// Shared spawn path for every options row. On return the item is pooled and then Cleanup
        /// is called on it, so IOptionsItem implementers can drop the listeners added in Setup.
        /// </summary>
        T AddOptionsItem<T>(string identifier) where T : Behaviour, IOptionsItem {
            var optionsItem = UISpawner<T>.SpawnUI(identifier, currentContainer);
            CacheUIObject(optionsItem.gameObject, () => {
                UISpawner<T>.ReturnUI(optionsItem);
                optionsItem.Cleanup();
            });

            return optionsItem;
        }

        /// <summary>
        /// Gives a content block a fixed height by setting both minHeight and preferredHeight to
        /// the same value. If the spawned content has no LayoutElement, no height is applied.
        /// </summary>
        protected void AddSizedContent(string contentType, float height) {
            var content = AddContent(contentType);
            var layoutElement = content.GetComponent<LayoutElement>();
            if (layoutElement != null) {
                layoutElement.minHeight = height;
                layoutElement.preferredHeight = height;
            }
        }

        /// <summary>
        /// Production progress for a recipe with a debuff state. This overload and the ones below
        /// differ only in which Setup overload they call on the spawned element.
        /// </summary>
        protected UIProductionProgressOutput AddProductionProgress(int buildingEntity, ConvertResourceRecipe recipe, DeBuffComponent deBuffComponent) {
            var output = SpawnProductionProgress();
            output.Setup(buildingEntity, recipe, deBuffComponent);
            return output;
        }

        /// <summary>
        /// Remove-resource variant. It uses the separate productionProgress_removeResource prefab.
        /// </summary>
        protected UIProductionProgressOutput_RemoveResource AddProductionProgressRemove(int buildingEntity, ConvertResourceRecipe recipe) {
            var output = SpawnProductionProgressRemoveResource();
            output.Setup(buildingEntity, recipe);
            return output;
        }

        protected UIProductionProgressOutput AddProductionProgress(int buildingEntity, ConvertResourceRecipe recipe, DeBuffComponent deBuffComponent, CellProductionComponent cellProductionComponent){
            var output = SpawnProductionProgress();
            output.Setup(buildingEntity, recipe, deBuffComponent, cellProductionComponent);
            return output;
        }

        protected UIProductionProgressOutput_RemoveResource AddProductionProgressRemove(int buildingEntity, ConvertResourceRecipe recipe, CellProductionComponent cellProductionComponent){
            var output = SpawnProductionProgressRemoveResource();
            output.Setup(buildingEntity, recipe, cellProductionComponent);
            return output;
        }

        /// <summary>
        /// Progress of a building that spawns entities, shown with the standard production progress
        /// element.
        /// </summary>
        protected UIProductionProgressOutput AddSpawnEntityProgress(int buildingEntity, int spawnEntityID, DeBuffComponent deBuffComponent, SpawnEntityComponent spawnEntityComponent) {
            var output = SpawnProductionProgress();
            output.Setup(buildingEntity, spawnEntityID, deBuffComponent, spawnEntityComponent);
            return output;
        }
        
        /// <summary>
        /// The constant 0 is passed as the third Setup argument as it stands.
        /// </summary>
        protected UIProductionProgressOutput AddConsumeEntityProgress(int buildingEntity, int queryType, DeBuffComponent deBuffComponent, ConsumeEntityComponent consumeEntityComponent) {
            var output = SpawnProductionProgress();
            output.Setup(buildingEntity, queryType, 0, deBuffComponent, consumeEntityComponent);
            return output;
        }

        protected UIProductionProgressOutput_RemoveResource AddConsumeEntityProgressRemove(int buildingEntity, int queryType, DeBuffComponent deBuffComponent, ConsumeEntityComponent consumeEntityComponent) {
            var output = SpawnProductionProgressRemoveResource();
            output.Setup(buildingEntity, queryType, 0, deBuffComponent, consumeEntityComponent);
            return output;
        }

        /// <summary>
        /// Reuses the production progress element for a point of interest, configured from its
        /// expedition metadata.
        /// </summary>
        protected UIProductionProgressOutput AddPOIProductionProgress(int poiEntity, ExpeditionMetaData poiMeta){
            var output = SpawnProductionProgress();
            output.Setup(poiEntity, poiMeta);
            return output;
        }

        /// <summary>
        /// Spawns the standard production progress element and resets it to 0 before any Setup
        /// call, so a pooled instance does not show stale progress.
        /// </summary>
        UIProductionProgressOutput SpawnProductionProgress() {
            var identifier = Path.Join("UI", "Elements", "productionProgress");
            var productionProgress = UISpawner<UIProductionProgressOutput>.SpawnUI(identifier, currentContainer);
            productionProgress.SetNormalizedProgress(0f);

            CacheUIObject(productionProgress.gameObject, () => { UISpawner<UIProductionProgressOutput>.ReturnUI(productionProgress); });

            return productionProgress;
        }

        /// <summary>
        /// Same as SpawnProductionProgress but with the remove-resource prefab and type, also reset
        /// to 0.
        /// </summary>
        UIProductionProgressOutput_RemoveResource SpawnProductionProgressRemoveResource() {
            var identifier = Path.Join("UI", "Elements", "productionProgress_removeResource");
            var productionProgress = UISpawner<UIProductionProgressOutput_RemoveResource>.SpawnUI(identifier, currentContainer);
            productionProgress.SetNormalizedProgress(0f);

            CacheUIObject(productionProgress.gameObject, () => { UISpawner<UIProductionProgressOutput_RemoveResource>.ReturnUI(productionProgress); });

            return productionProgress;
        }

        /// <summary>
        /// initialProgress is applied once at spawn. Later changes are made through the returned
        /// bar.
        /// </summary>
        protected UIProgressBar AddProgressBar(float initialProgress = 0f) {
            var progressBar = UISpawner<UIProgressBar>.SpawnUI(progressBarPath, currentContainer);
            progressBar.SetProgress(initialProgress);

            CacheUIObject(progressBar.gameObject, () => { UISpawner<UIProgressBar>.ReturnUI(progressBar); });

            return progressBar;
        }

        /// <summary>
        /// Built per instance, like the other path fields, and used only by AddToggableProgress.
        /// </summary>
        string toggableProgressPath = Path.Join("UI", "Elements", "toggableProgress");

        /// <summary>
        /// A progress bar with a localized label and a toggle. The toggle handler and both initial
        /// values are passed straight to Setup.
        /// </summary>
        protected UIToggableProgress AddToggableProgress(int labelLocaHash, UnityAction<bool> onToggleChanged, bool initialToggleValue, float initialProgress = 0f) {
            var toggableProgress = UISpawner<UIToggableProgress>.SpawnUI(toggableProgressPath, currentContainer);
            toggableProgress.Setup(labelLocaHash, onToggleChanged, initialToggleValue, initialProgress);

            CacheUIObject(toggableProgress.gameObject, () => { UISpawner<UIToggableProgress>.ReturnUI(toggableProgress); });

            return toggableProgress;
        }

        /// <summary>
        /// Default prefab name for AddResourceOutput. The -1 capacity and HideTrend defaults of the
        /// overloads are forwarded to Setup without interpretation here.
        /// </summary>
        const string DefaultResourceOutput = "resourceOutput";

        protected UIResourceOutput AddResourceOutput(ResourceAmount resourceAmount, bool showAmount = true, int capacity = -1,
            TrendType trendType = TrendType.HideTrend, float width = 0f, ResourceDataType resourceDataType = ResourceDataType.ZoneInventory,
            bool highlightOnDecrease = false) {
            return AddResourceOutput(DefaultResourceOutput, resourceAmount, showAmount, capacity, trendType, width, resourceDataType, highlightOnDecrease);
        }

        /// <summary>
        /// Spawns the chosen resource prefab. All display options are passed to a single Setup call
        /// whose last argument is always true here.
        /// </summary>
        protected UIResourceOutput AddResourceOutput(string resourceOutputType, ResourceAmount resourceAmount, bool showAmount = true,
            int capacity = -1, TrendType trendType = TrendType.HideTrend, float width = 0f, ResourceDataType resourceDataType = ResourceDataType.ZoneInventory,
            bool highlightOnDecrease = false) {
            var identifier = Path.Join("UI", "Elements", resourceOutputType);
            var resourceOutput = UISpawner<UIResourceOutput>.SpawnUI(identifier, currentContainer);

            resourceOutput.Setup(resourceAmount, showAmount, capacity, trendType, width, resourceDataType, highlightOnDecrease, true);

            CacheUIObject(resourceOutput.gameObject, () => { UISpawner<UIResourceOutput>.ReturnUI(resourceOutput); });

            return resourceOutput;
        }

        /// <summary>
        /// Spawns a drop zone of the given prefab type without configuring it. The caller wires it
        /// up through the returned component.
        /// </summary>
        protected UIResourceDropZone AddResourceDropzone(string type) {
            var identifier = Path.Join("UI", "Elements", type);
            var dropZone = UISpawner<UIResourceDropZone>.SpawnUI(identifier, currentContainer);

            CacheUIObject(dropZone.gameObject, () => { UISpawner<UIResourceDropZone>.ReturnUI(dropZone); });

            return dropZone;
        }

        /// <summary>
        /// Worker slider for one profession and building. It starts with zero assigned workers, and
        /// the initial, min and max values are set before the caller's listener is attached.
        /// </summary>
        protected UIWorkerAmountSlider AddWorkforceSlider(int professionID, int initialValue, int minValue, int maxValue,
            bool isBuilder, int buildingID, UnityAction<float> onValueChanged, Sprite icon = null) {
            var identifier = Path.Join("UI", "Elements", "slider_workforce");
            var workforceSlider = UISpawner<UIWorkerAmountSlider>.SpawnUI(identifier, currentContainer);
            workforceSlider.Setup(professionID, isBuilder, buildingID);
            workforceSlider.SetIcon(icon);
            workforceSlider.SetInitialValue(initialValue, minValue, maxValue, true);
            workforceSlider.SetAssignedWorkers(0);

            // Attached after SetInitialValue, so the caller's handler is not subscribed while the
            // initial value is applied.
            workforceSlider.OnValueChanged.AddListener(onValueChanged);

            CacheUIObject(workforceSlider.gameObject, () => {
                // Removed before pooling so that a reused slider does not call a handler from this
                // definition.
                workforceSlider.OnValueChanged.RemoveListener(onValueChanged);
                UISpawner<UIWorkerAmountSlider>.ReturnUI(workforceSlider);
            });

            return workforceSlider;
        }

        /// <summary>
        /// Main-menu session input. The button and submit callbacks, the default text, the icon
        /// name and the placeholder all go to Setup.
        /// </summary>
        protected UISessionInput AddSessionInput(UnityAction buttonClicked, UnityAction<string> onSubmit, string defaultValue, string icon, string placeholderText) {
            var identifier = Path.Join("UI", "Elements", "MainMenu/mm_sessionInput");
            var input = UISpawner<UISessionInput>.SpawnUI(identifier, currentContainer);
            input.Setup(buttonClicked, onSubmit, defaultValue, icon, placeholderText);

            CacheUIObject(input.gameObject, () => { UISpawner<UISessionInput>.ReturnUI(input); });

            return input;
        }

        /// <summary>
        /// Each tuple pairs a label hash with a tooltip hash. defaultIndex picks the start entry
        /// and ignoreIndex is forwarded with -1 as its default.
        /// </summary>
        protected UITextCarousel AddTextCarousel(Action selectionChanged, (int labelHash, int tooltipHash)[] hashes, int defaultIndex = 0, int ignoreIndex = -1) {
            var identifier = Path.Join("UI", "Elements", "MainMenu/mm_textCarousel");
            var carousel = UISpawner<UITextCarousel>.SpawnUI(identifier, currentContainer);
            carousel.Setup(selectionChanged, hashes, defaultIndex, ignoreIndex);

            CacheUIObject(carousel.gameObject, () => { UISpawner<UITextCarousel>.ReturnUI(carousel); });

            return carousel;
        }

        protected UIHeadline AddHeadline(int locaHash, Sprite icon = null, bool toggleWarning = false) {
            return AddHeadline("headline", locaHash, icon, toggleWarning);
        }

        /// <summary>
        /// elementType selects the prefab; the shorter overload uses "headline". toggleWarning is
        /// passed to Setup together with the icon.
        /// </summary>
        protected UIHeadline AddHeadline(string elementType, int locaHash, Sprite icon = null, bool toggleWarning = false) {
            var identifier = Path.Join("UI", "Elements", elementType);
            var tooltipHeadline = UISpawner<UIHeadline>.SpawnUI(identifier, currentContainer);
            tooltipHeadline.Setup(locaHash, icon, toggleWarning);

            CacheUIObject(tooltipHeadline.gameObject, () => { UISpawner<UIHeadline>.ReturnUI(tooltipHeadline); });

            return tooltipHeadline;
        }
        
        /// <summary>
        /// Dispatches on the runtime subtype of entryData, and each branch calls the overload that
        /// matches that subtype's text field. Any other subtype logs an error, returns null and
        /// spawns nothing, so callers must handle a null result.
        /// </summary>
        protected UITooltipEntry AddTooltipEntry(UITooltipEntryData entryData) {
            if (entryData is UITooltipEntryDataLocalized locaData) {
                return AddTooltipEntry(locaData.text, entryData.icon, entryData.addBorderBelow, entryData.textAlignment);
            }

            if (entryData is UITooltipEntryDataString stringData) {
                return AddTooltipEntry(stringData.text, entryData.icon, entryData.addBorderBelow, entryData.textAlignment);
            }

            Debug.LogError("Bad tooltip data was passed!");
            return null;
        }

        /// <summary>
        /// Builds an entry from a localization hash. showBorder defaults to true, so entries are
        /// separated unless the caller turns it off.
        /// </summary>
        protected UITooltipEntry AddTooltipEntry(int textLocaHash, Sprite icon = null, bool showBorder = true,
            TextAlignmentOptions textAlignment = TextAlignmentOptions.Left) {
            var identifier = Path.Join("UI", "Elements", "tooltipEntry");
            var tooltipEntry = UISpawner<UITooltipEntry>.SpawnUI(identifier, currentContainer);
            tooltipEntry.Setup(textLocaHash, icon, showBorder, textAlignment);

            CacheUIObject(tooltipEntry.gameObject, () => { UISpawner<UITooltipEntry>.ReturnUI(tooltipEntry); });

            return tooltipEntry;
        }

        /// <summary>
        /// Plain-string entry using the default "tooltipEntry" prefab.
        /// </summary>
        protected UITooltipEntry AddTooltipEntry(string text, Sprite icon = null, bool showBorder = true, TextAlignmentOptions textAlignment = TextAlignmentOptions.Left) {
            var identifier = Path.Join("UI", "Elements", "tooltipEntry");
            var tooltipEntry = UISpawner<UITooltipEntry>.SpawnUI(identifier, currentContainer);
            tooltipEntry.Setup(text, icon, showBorder, textAlignment);

            CacheUIObject(tooltipEntry.gameObject, () => { UISpawner<UITooltipEntry>.ReturnUI(tooltipEntry); });

            return tooltipEntry;
        }

        /// <summary>
        /// Same as the string overload but with a caller-chosen prefab under "UI/Elements".
        /// </summary>
        protected UITooltipEntry AddTooltipEntry(string entryPrefabType, string text, Sprite icon = null, bool showBorder = true,
            TextAlignmentOptions textAlignment = TextAlignmentOptions.Left) {
            var identifier = Path.Join("UI", "Elements", entryPrefabType);
            var tooltipEntry = UISpawner<UITooltipEntry>.SpawnUI(identifier, currentContainer);
            tooltipEntry.Setup(text, icon, showBorder, textAlignment);

            CacheUIObject(tooltipEntry.gameObject, () => { UISpawner<UITooltipEntry>.ReturnUI(tooltipEntry); });

            return tooltipEntry;
        }
        
        const string DefaultValueOutput = "valueOutput";

        /// <summary>
        /// Uses the "valueOutput" prefab. The tooltip type and data are optional, and
        /// shortTooltipLocaHash defaults to 0.
        /// </summary>
        protected UIValueOutput AddValueOutput(string label, Sprite icon, Type tooltipType = null, object tooltipData = null,
            int shortTooltipLocaHash = 0, TextAnchor alignment = TextAnchor.MiddleCenter) {
            return AddValueOutput(DefaultValueOutput, label, icon, tooltipType, tooltipData, shortTooltipLocaHash, alignment);
        }

        protected UIValueOutput AddValueOutput(string resourceOutputType, string label, Sprite icon, Type tooltipType, object tooltipData,
            int shortTooltipLocaHash = 0, TextAnchor alignment = TextAnchor.MiddleCenter) {
            var identifier = Path.Join("UI", "Elements", resourceOutputType);
            var valueOutput = UISpawner<UIValueOutput>.SpawnUI(identifier, currentContainer);

            // The tooltip is anchored to the spawned element's own RectTransform, so it is built
            // after spawning and before Setup.
            var tooltipData2 = new TooltipData(valueOutput.transform as RectTransform, tooltipType, tooltipData);

            valueOutput.Setup(icon, label, tooltipData2, shortTooltipLocaHash);
            // Parts that receive no content are hidden: the icon when the sprite is null, and the
            // label when it is null or empty.
            valueOutput.ToggleIconOutput(icon != null);
            valueOutput.ToggleLabelOutput(!string.IsNullOrEmpty(label));
            valueOutput.SetLayoutGroupAlignment(alignment);

            CacheUIObject(valueOutput.gameObject, () => { UISpawner<UIValueOutput>.ReturnUI(valueOutput); });

            return valueOutput;
        }

        /// <summary>
        /// Buff row with a title hash and a normalized value. isPositive and isActive are forwarded
        /// to SetupBuff.
        /// </summary>
        protected UIBuffOutput AddBuffOutput(Sprite icon, int titleHash, float buffValueNormalized, bool isPositive, bool isActive) {
            var identifier = Path.Join("UI", "Elements", "buffOutput");
            var buffOutput = UISpawner<UIBuffOutput>.SpawnUI(identifier, currentContainer);

            buffOutput.SetupBuff(icon, titleHash, buffValueNormalized, isPositive, isActive);

            CacheUIObject(buffOutput.gameObject, () => { UISpawner<UIBuffOutput>.ReturnUI(buffOutput); });

            return buffOutput;
        }

        /// <summary>
        /// Extended buff row that adds a description hash and the zone buff's trigger data.
        /// </summary>
        protected UIBuffOutput AddBuffOutput(Sprite icon, int titleLocaHash, int descriptionLocaHash, float buffValueNormalized, bool isPositive, bool isActive, ZoneBuffComponent.TriggerableBuff buffTrigger) {
            var identifier = Path.Join("UI", "Elements", "buffOutput");
            var buffOutput = UISpawner<UIBuffOutput>.SpawnUI(identifier, currentContainer);

            buffOutput.SetupBuff(icon, titleLocaHash, descriptionLocaHash, buffValueNormalized, isPositive, isActive, buffTrigger);

            CacheUIObject(buffOutput.gameObject, () => { UISpawner<UIBuffOutput>.ReturnUI(buffOutput); });

            return buffOutput;
        }

        /// <summary>
        /// Shows a buff as a normalized percentage. Setup takes the percentage before the title and
        /// description hashes, unlike this method's own parameter order.
        /// </summary>
        protected UIBuffValueOutput AddBuffValueOutput(string uiType, Sprite icon, int titleHash, int descriptionHash, float percentageNormalized) {
            var identifier = Path.Join("UI", "Elements", uiType);
            var buffValueOutput = UISpawner<UIBuffValueOutput>.SpawnUI(identifier, currentContainer);

            buffValueOutput.Setup(icon, percentageNormalized, titleHash, descriptionHash);

            CacheUIObject(buffValueOutput.gameObject, () => { UISpawner<UIBuffValueOutput>.ReturnUI(buffValueOutput); });

            return buffValueOutput;
        }

        /// <summary>
        /// Default-prefab shortcut that uses "buffValueOutput".
        /// </summary>
        protected UIBuffValueOutput AddBuffValueOutput(Sprite icon, int titleHash, int descriptionHash, float percentageNormalized) {
            return AddBuffValueOutput("buffValueOutput", icon, titleHash, descriptionHash, percentageNormalized);
        }
    }
}

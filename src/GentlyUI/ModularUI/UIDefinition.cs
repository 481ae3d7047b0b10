using System;
using System.Collections.Generic;
using GentlyUI.UIElements;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GentlyUI.ModularUI
{
    /// <summary>
    /// A piece of UI built by code into a UIDefinitionContainer. Constructing it runs PreCreateUI
    /// and CreateUI; the spawner then runs PostCreateUI. The Add* helpers spawn pooled elements
    /// into the current container, AddContent/SetCurrentContainer step into a nested container and
    /// EndContent steps back out. Disposing returns every spawned element to its pool (newest
    /// first) and removes the objects the definition created.
    /// </summary>
    public abstract class UIDefinition
    {
        const string DefaultContent = "verticalLayout";
        const string DefaultText = "text";
        const string DefaultToggle = "toggle";
        const string DefaultDropdown = "dropdown";
        const string DefaultSlider = "slider";
        const string DefaultInputField = "inputField";
        const string VerticalPooledScrollView = "pooledScrollView_vertical";
        const string HorizontalPooledScrollView = "pooledScrollView_horizontal";

        protected UIDefinitionContainer rootContainer;
        protected RectTransform currentContainer;

        readonly Stack<RectTransform> containerStack = new Stack<RectTransform>();
        readonly List<KeyValuePair<GameObject, Action>> cachedUIObjects = new List<KeyValuePair<GameObject, Action>>();
        GMToggleGroup currentToggleGroup;
        bool disposed;


        protected UIDefinition(UIDefinitionContainer container, object data = null)
        {
            rootContainer = container;
            currentContainer = container != null ? container.RectTransform : null;

            PreCreateUI(data);
            CreateUI(data);
        }

        // ------------------------------------------------------------------
        // Lifecycle

        /// <summary>
        /// Runs first, before anything is built.
        /// </summary>
        public virtual void PreCreateUI(object data = null) { }

        /// <summary>
        /// Builds the UI into the root container.
        /// </summary>
        public virtual void CreateUI(object data = null) { }

        /// <summary>
        /// Runs after the definition is built and registered with its container.
        /// </summary>
        public virtual void PostCreateUI(object data = null) { }

        /// <summary>
        /// Passes new data to a definition that is already built.
        /// </summary>
        public virtual void BroadcastData(object data) { }

        /// <summary>
        /// Runs when the definition is despawned; the base returns its elements (pooled items
        /// included), so an override that calls it first still has its own fields after that.
        /// </summary>
        public virtual void OnDispose() { ReleaseCachedUIObjects(); }

        internal void Dispose()
        {
            if (disposed)
                return;
            disposed = true;

            try
            {
                OnDispose();
            }
            finally
            {
                ReleaseCachedUIObjects();
                containerStack.Clear();
                currentToggleGroup = null;
                currentContainer = rootContainer != null ? rootContainer.RectTransform : null;
            }
        }

        void ReleaseCachedUIObjects()
        {
            for (int i = cachedUIObjects.Count - 1; i >= 0; i--)
            {
                KeyValuePair<GameObject, Action> entry = cachedUIObjects[i];
                try
                {
                    entry.Value?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            cachedUIObjects.Clear();
        }

        // ------------------------------------------------------------------
        // Element bookkeeping

        /// <summary>
        /// Remembers an object built by this definition; release runs when the definition is
        /// disposed or the object is removed with RemoveUIElement.
        /// </summary>
        protected void CacheUIObject(GameObject uiObject, Action release)
        {
            cachedUIObjects.Add(new KeyValuePair<GameObject, Action>(uiObject, release));
        }

        /// <summary>
        /// Releases one object built by this definition right away.
        /// </summary>
        protected void RemoveUIElement(GameObject uiObject)
        {
            for (int i = cachedUIObjects.Count - 1; i >= 0; i--)
            {
                if (cachedUIObjects[i].Key == uiObject)
                {
                    Action release = cachedUIObjects[i].Value;
                    cachedUIObjects.RemoveAt(i);
                    release?.Invoke();
                    return;
                }
            }
        }

        T Spawn<T>(string folder, string elementType) where T : Component
        {
            string identifier = UIDefinitionContainer.uiFolder + "/" + folder + "/" + elementType;
            T element = UISpawner<T>.SpawnUI(identifier, currentContainer);
            if (element != null)
            {
                CacheUIObject(element.gameObject, () => UISpawner<T>.ReturnUI(element));
            }
            return element;
        }

        /// <summary>
        /// Copies original below parent (for objects a definition creates outside the pools; it
        /// destroys them itself).
        /// </summary>
        protected static T Instantiate<T>(T original, Transform parent) where T : UnityEngine.Object
        {
            return UnityEngine.Object.Instantiate(original, parent);
        }

        protected static void Destroy(UnityEngine.Object obj)
        {
            UnityEngine.Object.Destroy(obj);
        }

        // ------------------------------------------------------------------
        // Containers

        /// <summary>
        /// Makes container the current container; EndContent or LeaveCurrentContainer returns to
        /// the previous one.
        /// </summary>
        protected void SetCurrentContainer(RectTransform container)
        {
            containerStack.Push(currentContainer);
            currentContainer = container;
        }

        protected void LeaveCurrentContainer()
        {
            if (containerStack.Count > 0)
            {
                currentContainer = containerStack.Pop();
            }
            else
            {
                currentContainer = rootContainer.RectTransform;
            }
        }

        protected void EndContent()
        {
            LeaveCurrentContainer();
        }

        /// <summary>
        /// Spawns the layout prefab UI/Layouts/contentType (a vertical layout by default) and steps
        /// into its container.
        /// </summary>
        protected GMContent AddContent(string contentType = DefaultContent)
        {
            GMContent content = Spawn<GMContent>(UIDefinitionContainer.layoutFolder, contentType);
            if (content != null)
            {
                SetCurrentContainer(content.container != null ? content.container : content.RectTransform);
            }
            else
            {
                SetCurrentContainer(currentContainer);
            }
            return content;
        }

        /// <summary>
        /// Creates a grid with a fixed number of columns and rows of the given height and steps
        /// into it.
        /// </summary>
        protected FlexibleGridLayout AddContent_GridFixedColumns(int columns, float itemHeight, Vector2 spacing = default, RectOffset padding = null)
        {
            FlexibleGridLayout grid = CreateGrid("Grid_FixedColumns", spacing, padding);
            grid.layoutConstraints = FlexibleGridLayout.LayoutConstraints.ColumnCount;
            grid.columns = Mathf.Max(1, columns);
            grid.fitX = true;
            grid.fitY = false;
            grid.cellHeight = itemHeight;
            return grid;
        }

        /// <summary>
        /// Creates a grid with a fixed number of columns and cells of the given size and steps into
        /// it.
        /// </summary>
        protected FlexibleGridLayout AddContent_GridFixedColumns(int columns, float itemWidth, float itemHeight, Vector2 spacing, RectOffset padding = null)
        {
            FlexibleGridLayout grid = CreateGrid("Grid_FixedColumns", spacing, padding);
            grid.layoutConstraints = FlexibleGridLayout.LayoutConstraints.ColumnCount;
            grid.columns = Mathf.Max(1, columns);
            grid.fitX = false;
            grid.fitY = false;
            grid.cellWidth = itemWidth;
            grid.cellHeight = itemHeight;
            return grid;
        }

        /// <summary>
        /// Creates a grid with a fixed number of rows and steps into it. Without a row height the
        /// rows share the height of the grid; maxContentWidth limits the width the grid asks for.
        /// </summary>
        protected FlexibleGridLayout AddContent_GridFixedRows(int rows, float columnSize, float rowHeight = -1f, Vector2 spacing = default, RectOffset padding = null, float maxContentWidth = -1f)
        {
            FlexibleGridLayout grid = CreateGrid("Grid_FixedRows", spacing, padding);
            grid.layoutConstraints = FlexibleGridLayout.LayoutConstraints.RowCount;
            grid.rows = Mathf.Max(1, rows);
            grid.fitX = false;
            grid.fitY = rowHeight < 0f;
            grid.cellWidth = columnSize;
            if (rowHeight >= 0f)
            {
                grid.cellHeight = rowHeight;
            }
            grid.maxContentWidth = maxContentWidth;
            return grid;
        }

        FlexibleGridLayout CreateGrid(string name, Vector2 spacing, RectOffset padding)
        {
            GameObject gridObject = new GameObject(name, typeof(RectTransform));
            RectTransform gridTransform = (RectTransform)gridObject.transform;
            gridTransform.SetParent(currentContainer, false);
            FlexibleGridLayout grid = gridObject.AddComponent<FlexibleGridLayout>();
            grid.spacing = spacing;
            if (padding != null)
            {
                grid.padding = padding;
            }

            CacheUIObject(gridObject, () => UnityEngine.Object.Destroy(gridObject));
            SetCurrentContainer(gridTransform);
            return grid;
        }

        // ------------------------------------------------------------------
        // Elements

        protected GMButton AddButton(UnityAction onClick, string label = null, Sprite icon = null)
        {
            return AddButton(UIManager.UISettings.DefaultButton, onClick, label, icon);
        }

        /// <summary>
        /// Spawns UI/Elements/buttonType; the click callback is removed again when the button goes
        /// back to its pool.
        /// </summary>
        protected GMButton AddButton(string buttonType, UnityAction onClick = null, string label = null, Sprite icon = null)
        {
            GMButton button = Spawn<GMButton>(UIDefinitionContainer.elementFolder, buttonType);
            if (button == null)
                return null;

            if (onClick != null)
            {
                button.SetClickCallback(onClick);
            }
            else
            {
                button.RemoveCurrentClickCallback();
            }

            if (label != null)
            {
                button.SetLabel(label);
            }

            if (icon != null)
            {
                button.SetIcon(icon);
            }

            CacheUIObject(button.gameObject, () => button.RemoveCurrentClickCallback());
            return button;
        }

        /// <summary>
        /// Spawns the default text element. fontOptions or uiLabelAlignment, when given, replaces
        /// horAlignment.
        /// </summary>
        protected GMTextComponent AddText(string text, TextAlignmentOptions horAlignment = TextAlignmentOptions.Left, TextAlignmentOptions? fontOptions = null, TextAlignmentOptions? uiLabelAlignment = null)
        {
            return AddText(DefaultText, text, fontOptions ?? uiLabelAlignment ?? horAlignment);
        }

        protected GMTextComponent AddText(string textType, string text, TextAlignmentOptions horAlignment = TextAlignmentOptions.Left)
        {
            GMTextComponent textComponent = Spawn<GMTextComponent>(UIDefinitionContainer.elementFolder, textType);
            if (textComponent == null)
                return null;

            textComponent.SetText(text);
            textComponent.alignment = horAlignment;
            return textComponent;
        }

        protected GMToggle AddToggle(bool active, UnityAction<bool> onClickedAction, string label = null, Sprite icon = null)
        {
            return AddToggle(DefaultToggle, active, onClickedAction, label, icon);
        }

        /// <summary>
        /// Spawns UI/Elements/toggleType with its initial value (no callback fires for it). Inside
        /// AddToggleGroup the toggle joins that group, elsewhere the toggle group it is placed in
        /// (a definition spawned into one). The callback is removed again when the toggle goes
        /// back to its pool.
        /// </summary>
        protected GMToggle AddToggle(string toggleType, bool active, UnityAction<bool> onClickedAction, string label = null, Sprite icon = null, Sprite iconSprite = null)
        {
            GMToggle toggle = Spawn<GMToggle>(UIDefinitionContainer.elementFolder, toggleType);
            if (toggle == null)
                return null;

            toggle.Group = currentToggleGroup != null ? currentToggleGroup : currentContainer.GetComponent<GMToggleGroup>();
            toggle.SetInitialValue(active);

            if (label != null)
            {
                toggle.SetLabel(label);
            }

            Sprite sprite = icon != null ? icon : iconSprite;
            if (sprite != null)
            {
                toggle.SetIcon(sprite);
            }

            if (onClickedAction != null)
            {
                toggle.OnValueChanged.AddListener(onClickedAction);
            }

            CacheUIObject(toggle.gameObject, () =>
            {
                if (onClickedAction != null)
                {
                    toggle.OnValueChanged.RemoveListener(onClickedAction);
                }
                toggle.Group = null;
            });
            return toggle;
        }

        /// <summary>
        /// Spawns UI/Elements/toggleGroupType and steps into it; toggles added until EndToggleGroup
        /// belong to the group.
        /// </summary>
        protected GMToggleGroup AddToggleGroup(string toggleGroupType, bool allowSwitchOff = true)
        {
            GMToggleGroup toggleGroup = Spawn<GMToggleGroup>(UIDefinitionContainer.elementFolder, toggleGroupType);
            if (toggleGroup == null)
            {
                SetCurrentContainer(currentContainer);
                return null;
            }

            toggleGroup.allowSwitchOff = allowSwitchOff;
            currentToggleGroup = toggleGroup;
            SetCurrentContainer(toggleGroup.container != null ? toggleGroup.container : toggleGroup.RectTransform);
            return toggleGroup;
        }

        protected void EndToggleGroup()
        {
            currentToggleGroup = null;
            EndContent();
        }

        protected GMDropdown AddDropdown(int defaultValue, UnityAction<int> onValueChanged, List<GMDropdown.DropdownOptionData> options)
        {
            return AddDropdown(DefaultDropdown, defaultValue, onValueChanged, options);
        }

        /// <summary>
        /// Spawns UI/Elements/dropdownType with the options and the selected index (no callback
        /// fires for it). The callback is removed again when the dropdown goes back to its pool.
        /// </summary>
        protected GMDropdown AddDropdown(string dropdownType, int defaultValue, UnityAction<int> onValueChanged, List<GMDropdown.DropdownOptionData> options)
        {
            GMDropdown dropdown = Spawn<GMDropdown>(UIDefinitionContainer.elementFolder, dropdownType);
            if (dropdown == null)
                return null;

            dropdown.SetOptions(options);
            dropdown.SetDefaultValue(defaultValue);
            if (onValueChanged != null)
            {
                dropdown.OnValueChanged.AddListener(onValueChanged);
                CacheUIObject(dropdown.gameObject, () => dropdown.OnValueChanged.RemoveListener(onValueChanged));
            }
            return dropdown;
        }

        /// <summary>
        /// Spawns the default slider with its range, value, label and icon (no callback fires for
        /// the value). The callback is removed again when the slider goes back to its pool.
        /// </summary>
        protected GMSlider AddSlider(float value, float minValue, float maxValue, bool wholeNumbers, UnityAction<float> onValueChanged,
            string label = null, Sprite icon = null)
        {
            GMSlider slider = Spawn<GMSlider>(UIDefinitionContainer.elementFolder, DefaultSlider);
            if (slider == null)
                return null;

            slider.SetInitialValue(value, minValue, maxValue, wholeNumbers);
            if (label != null)
            {
                slider.SetLabel(label);
            }
            if (icon != null)
            {
                slider.SetIcon(icon);
            }
            if (onValueChanged != null)
            {
                slider.OnValueChanged.AddListener(onValueChanged);
                CacheUIObject(slider.gameObject, () => slider.OnValueChanged.RemoveListener(onValueChanged));
            }
            return slider;
        }

        /// <summary>
        /// Spawns the default input field with its text, validation and placeholder. onSubmit is
        /// removed again when the field goes back to its pool.
        /// </summary>
        protected GMInputField AddInputField(string text, UnityAction<string> onSubmit, GMInputField.InputType inputType,
            TMP_InputField.CharacterValidation characterValidation, string placeholder, TextAlignmentOptions alignment)
        {
            GMInputField inputField = Spawn<GMInputField>(UIDefinitionContainer.elementFolder, DefaultInputField);
            if (inputField == null)
                return null;

            inputField.SetInputType(inputType);
            inputField.SetCharacterValidation(characterValidation);
            inputField.SetPlaceholderText(placeholder);
            inputField.SetAlignment(alignment);
            inputField.SetTextWithoutNotify(text);
            if (onSubmit != null)
            {
                inputField.onSubmit.AddListener(onSubmit);
                CacheUIObject(inputField.gameObject, () => inputField.onSubmit.RemoveListener(onSubmit));
            }
            return inputField;
        }

        /// <summary>
        /// Spawns a vertical pooled scroll view showing itemCount items of itemPrefab in the given
        /// number of columns.
        /// </summary>
        protected GMPooledScrollView AddPooledScrollView<T>(UIBehaviour itemPrefab, int itemCount = 0, UnityAction<UIBehaviour, int> onUpdateItem = null,
            int columns = 1, float rowHeight = 50f, UnityAction<UIBehaviour> onReturnItem = null) where T : UIBehaviour
        {
            return AddPooledScrollView(typeof(T), itemPrefab, itemCount, onUpdateItem, columns, rowHeight, onReturnItem);
        }

        /// <summary>
        /// Like AddPooledScrollView&lt;T&gt;, with the items looked up as the type of the prefab.
        /// </summary>
        protected GMPooledScrollView AddPooledScrollView(UIBehaviour itemPrefab, int itemCount = 0, UnityAction<UIBehaviour, int> onUpdateItem = null,
            int columns = 1, float rowHeight = 50f, UnityAction<UIBehaviour> onReturnItem = null)
        {
            return AddPooledScrollView(itemPrefab != null ? itemPrefab.GetType() : typeof(UIBehaviour), itemPrefab, itemCount, onUpdateItem, columns, rowHeight, onReturnItem);
        }

        GMPooledScrollView AddPooledScrollView(Type itemType, UIBehaviour itemPrefab, int itemCount, UnityAction<UIBehaviour, int> onUpdateItem,
            int columns, float rowHeight, UnityAction<UIBehaviour> onReturnItem)
        {
            GMPooledScrollView scrollView = Spawn<GMPooledScrollView>(UIDefinitionContainer.elementFolder, VerticalPooledScrollView);
            if (scrollView == null)
                return null;

            scrollView.SetLayout(FlexibleGridLayout.LayoutConstraints.ColumnCount, columns, rowHeight);
            scrollView.Initialize(itemType, itemPrefab, itemCount, onUpdateItem, onReturnItem);
            CacheUIObject(scrollView.gameObject, () => scrollView.Dispose());
            return scrollView;
        }

        /// <summary>
        /// Spawns a horizontal pooled scroll view showing itemCount items of itemPrefab in the
        /// given number of rows.
        /// </summary>
        protected GMPooledScrollView AddHorizontalPooledScrollView<T>(UIBehaviour itemPrefab, int itemCount = 0, UnityAction<UIBehaviour, int> onUpdateItem = null,
            int rows = 1, float columnWidth = 50f, UnityAction<UIBehaviour> onReturnItem = null) where T : UIBehaviour
        {
            GMPooledScrollView scrollView = Spawn<GMPooledScrollView>(UIDefinitionContainer.elementFolder, HorizontalPooledScrollView);
            if (scrollView == null)
                return null;

            scrollView.SetLayout(FlexibleGridLayout.LayoutConstraints.RowCount, rows, columnWidth);
            scrollView.Initialize(typeof(T), itemPrefab, itemCount, onUpdateItem, onReturnItem);
            CacheUIObject(scrollView.gameObject, () => scrollView.Dispose());
            return scrollView;
        }
    }
}

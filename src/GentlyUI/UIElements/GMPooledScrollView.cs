using System;
using System.Collections.Generic;
using GentlyUI.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// A scroll view over a number of data items. It keeps one item instance per data index in its
    /// grid container, takes instances from its own pool and puts surplus ones back there, and
    /// calls onUpdateItem(item, index) to fill an item (onReturnItem when one goes back).
    /// </summary>
    public class GMPooledScrollView : UIBase, IPooledUIResetter
    {
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private FlexibleGridLayout itemContainer;
        [SerializeField] private UIBehaviour itemPrefab;
        [SerializeField] private float snapDuration = 0.25f;

        public UnityEvent OnViewportUpdate = new UnityEvent();

        readonly List<UIBehaviour> activeItems = new List<UIBehaviour>();
        readonly List<UIBehaviour> pooledItems = new List<UIBehaviour>();
        UIBehaviour currentPrefab;
        Type itemType;
        UnityAction<UIBehaviour, int> onUpdateItem;
        UnityAction<UIBehaviour> onReturnItem;
        bool snapping;
        float snapTarget;

        public UIBehaviour ItemPrefab => itemPrefab;

        public FlexibleGridLayout ItemContainer
        {
            get
            {
                if (itemContainer == null)
                {
                    RectTransform content = ScrollRect != null && ScrollRect.content != null ? ScrollRect.content : RectTransform;
                    itemContainer = content.GetComponent<FlexibleGridLayout>();
                    if (itemContainer == null)
                    {
                        itemContainer = content.gameObject.AddComponent<FlexibleGridLayout>();
                    }
                }
                return itemContainer;
            }
        }

        ScrollRect ScrollRect
        {
            get
            {
                if (scrollRect == null)
                {
                    scrollRect = GetComponent<ScrollRect>();
                }
                return scrollRect;
            }
        }

        /// <summary>
        /// Shows itemCount items made from itemPrefab, each looked up as T.
        /// </summary>
        public void Initialize<T>(UIBehaviour itemPrefab, int itemCount, UnityAction<UIBehaviour, int> onUpdateItem = null, UnityAction<UIBehaviour> onReturnItem = null) where T : UIBehaviour
        {
            Initialize(typeof(T), itemPrefab, itemCount, onUpdateItem, onReturnItem);
        }

        /// <summary>
        /// Shows itemCount items made from the serialized ItemPrefab, each looked up as T.
        /// </summary>
        public void Initialize<T>(int itemCount, UnityAction<UIBehaviour, int> onUpdateItem = null, UnityAction<UIBehaviour> onReturnItem = null) where T : UIBehaviour
        {
            Initialize(typeof(T), ItemPrefab, itemCount, onUpdateItem, onReturnItem);
        }

        /// <summary>
        /// Shows itemCount items made from itemPrefab.
        /// </summary>
        public void Initialize(UIBehaviour itemPrefab, int itemCount, UnityAction<UIBehaviour, int> onUpdateItem = null, UnityAction<UIBehaviour> onReturnItem = null)
        {
            Initialize(itemPrefab != null ? itemPrefab.GetType() : typeof(UIBehaviour), itemPrefab, itemCount, onUpdateItem, onReturnItem);
        }

        /// <summary>
        /// Shows itemCount items made from prefab, each looked up as the given type.
        /// </summary>
        public void Initialize(Type type, UIBehaviour prefab, int itemCount, UnityAction<UIBehaviour, int> onUpdateItem, UnityAction<UIBehaviour> onReturnItem)
        {
            Initialize();
            Dispose();

            if (prefab != currentPrefab)
            {
                DestroyPool();
            }

            currentPrefab = prefab;
            itemType = type;
            this.onUpdateItem = onUpdateItem;
            this.onReturnItem = onReturnItem;
            UpdateItemCount(itemCount);
        }

        /// <summary>
        /// Lays the items out along the grid constraint: count columns (vertical scrolling) or
        /// rows (horizontal scrolling) of the given cell size along the other axis.
        /// </summary>
        public void SetLayout(FlexibleGridLayout.LayoutConstraints constraint, int count, float cellSize)
        {
            FlexibleGridLayout grid = ItemContainer;
            grid.layoutConstraints = constraint;
            if (constraint == FlexibleGridLayout.LayoutConstraints.RowCount)
            {
                grid.rows = Mathf.Max(1, count);
                grid.fitX = false;
                grid.fitY = true;
                grid.cellWidth = cellSize;
            }
            else
            {
                grid.columns = Mathf.Max(1, count);
                grid.fitX = true;
                grid.fitY = false;
                grid.cellHeight = cellSize;
            }
        }

        public void SetCellSize(float width, float height)
        {
            FlexibleGridLayout grid = ItemContainer;
            grid.fitX = false;
            grid.fitY = false;
            grid.cellWidth = width;
            grid.cellHeight = height;
        }

        /// <summary>
        /// Lays the grid out along the scroll direction of the scroll rect: rows for horizontal
        /// scrolling, columns for vertical scrolling, keeping the configured count.
        /// </summary>
        public void AutoAdjustToScrollviewSettings()
        {
            FlexibleGridLayout grid = ItemContainer;
            if (ScrollRect != null && ScrollRect.horizontal && !ScrollRect.vertical)
            {
                grid.layoutConstraints = FlexibleGridLayout.LayoutConstraints.RowCount;
                grid.rows = Mathf.Max(1, grid.rows);
            }
            else
            {
                grid.layoutConstraints = FlexibleGridLayout.LayoutConstraints.ColumnCount;
                grid.columns = Mathf.Max(1, grid.columns);
            }
            LayoutRebuilder.MarkLayoutForRebuild((RectTransform)grid.transform);
        }

        /// <summary>
        /// Adds or returns items so that there is one per data index, then updates all of them.
        /// </summary>
        public void UpdateItemCount(int itemCount)
        {
            itemCount = Mathf.Max(0, itemCount);

            while (activeItems.Count > itemCount)
            {
                ReturnItem(activeItems.Count - 1);
            }

            while (activeItems.Count < itemCount)
            {
                UIBehaviour item = TakeItem();
                if (item == null)
                    break;
                activeItems.Add(item);
            }

            UpdateAllDisplayedItems();
            OnViewportUpdate.Invoke();
        }

        public void UpdateAllDisplayedItems()
        {
            if (onUpdateItem == null)
                return;

            for (int i = 0; i < activeItems.Count; i++)
            {
                onUpdateItem(activeItems[i], i);
            }
        }

        /// <summary>
        /// The items in data order; includeInactive adds the pooled ones.
        /// </summary>
        public List<UIBehaviour> GetAllItems(bool includeInactive = false)
        {
            List<UIBehaviour> items = new List<UIBehaviour>(activeItems);
            if (includeInactive)
            {
                items.AddRange(pooledItems);
            }
            return items;
        }

        /// <summary>
        /// Scrolls so that the item at the index is in view: at once when instant, otherwise over
        /// snapDuration. Indexes outside the items are clamped.
        /// </summary>
        public void SnapToElement(int index, bool instant = false)
        {
            if (ScrollRect == null || activeItems.Count <= 1)
                return;

            float normalized = Mathf.Clamp01(index / (float)(activeItems.Count - 1));
            snapTarget = IsHorizontal ? normalized : 1f - normalized;
            snapping = true;
            if (instant || snapDuration <= 0f)
            {
                SetScrollPosition(snapTarget);
                snapping = false;
                OnViewportUpdate.Invoke();
            }
        }

        bool IsHorizontal => ScrollRect.horizontal && !ScrollRect.vertical;

        float GetScrollPosition()
        {
            return IsHorizontal ? ScrollRect.horizontalNormalizedPosition : ScrollRect.verticalNormalizedPosition;
        }

        void SetScrollPosition(float position)
        {
            if (IsHorizontal)
            {
                ScrollRect.horizontalNormalizedPosition = position;
            }
            else
            {
                ScrollRect.verticalNormalizedPosition = position;
            }
        }

        void Update()
        {
            if (!snapping || ScrollRect == null)
                return;

            float position = Mathf.MoveTowards(GetScrollPosition(), snapTarget, Time.unscaledDeltaTime / snapDuration);
            SetScrollPosition(position);
            if (Mathf.Approximately(position, snapTarget))
            {
                snapping = false;
            }
            OnViewportUpdate.Invoke();
        }

        /// <summary>
        /// Returns all items to the pool.
        /// </summary>
        public void Dispose()
        {
            for (int i = activeItems.Count - 1; i >= 0; i--)
            {
                ReturnItem(i);
            }
        }

        public void CreatePooledUICache() { }

        public void ResetPooledUI()
        {
            Dispose();
            if (ScrollRect != null)
            {
                ScrollRect.normalizedPosition = new Vector2(0f, 1f);
            }
        }

        UIBehaviour TakeItem()
        {
            UIBehaviour item;
            if (pooledItems.Count > 0)
            {
                item = pooledItems[pooledItems.Count - 1];
                pooledItems.RemoveAt(pooledItems.Count - 1);
                item.transform.SetAsLastSibling();
            }
            else
            {
                if (currentPrefab == null)
                {
                    Debug.LogError("GMPooledScrollView has no item prefab.");
                    return null;
                }

                GameObject instance = Instantiate(currentPrefab.gameObject, ItemContainer.transform, false);
                // Cached as UIPool.Spawn does: a return to either pool restores the item's authored state.
                foreach (IPooledUIResetter resetter in instance.GetComponentsInChildren<IPooledUIResetter>(true))
                {
                    resetter.CreatePooledUICache();
                }
                item = instance.GetComponent(itemType) as UIBehaviour;
                if (item == null)
                {
                    Debug.LogError($"The item prefab of the scroll view has no {itemType.Name}.");
                    Destroy(instance);
                    return null;
                }
            }

            item.gameObject.SetActive(true);
            return item;
        }

        void ReturnItem(int index)
        {
            UIBehaviour item = activeItems[index];
            activeItems.RemoveAt(index);
            if (item == null)
                return;

            onReturnItem?.Invoke(item);
            item.gameObject.SetActive(false);
            pooledItems.Add(item);
        }

        void DestroyPool()
        {
            for (int i = 0; i < pooledItems.Count; i++)
            {
                if (pooledItems[i] != null)
                {
                    Destroy(pooledItems[i].gameObject);
                }
            }
            pooledItems.Clear();
        }
    }
}

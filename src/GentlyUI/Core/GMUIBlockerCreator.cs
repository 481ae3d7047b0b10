using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GentlyUI.Core
{
    /// <summary>
    /// Puts an invisible full-screen blocker behind a target (e.g. an open context menu): clicks
    /// outside the target hit the blocker, which calls the given callback.
    /// </summary>
    public static class GMUIBlockerCreator
    {
        static readonly Dictionary<RectTransform, GameObject> blockers = new Dictionary<RectTransform, GameObject>();

        /// <summary>
        /// Creates the blocker in the target's root canvas, directly behind the target. A blocker
        /// already made for the target is replaced.
        /// </summary>
        public static GameObject CreateBlocker(RectTransform target, UnityAction onBlockerClicked)
        {
            DestroyBlocker(target);

            Canvas canvas = target.GetComponentInParent<Canvas>();
            Transform parent = canvas != null ? canvas.rootCanvas.transform : target.parent;

            GameObject blocker = new GameObject("Blocker", typeof(RectTransform));
            RectTransform blockerTransform = (RectTransform)blocker.transform;
            blockerTransform.SetParent(parent, false);
            blockerTransform.anchorMin = Vector2.zero;
            blockerTransform.anchorMax = Vector2.one;
            blockerTransform.offsetMin = Vector2.zero;
            blockerTransform.offsetMax = Vector2.zero;

            Image image = blocker.AddComponent<Image>();
            image.color = Color.clear;

            UIBlocker clickHandler = blocker.AddComponent<UIBlocker>();
            clickHandler.onClick = onBlockerClicked;

            // Directly behind the target when both share a parent, otherwise on top of the rest.
            if (target.parent == parent)
            {
                blockerTransform.SetSiblingIndex(target.GetSiblingIndex());
            }
            else
            {
                blockerTransform.SetAsLastSibling();
            }

            blockers[target] = blocker;
            return blocker;
        }

        public static void DestroyBlocker(RectTransform target)
        {
            if (target != null && blockers.TryGetValue(target, out GameObject blocker))
            {
                blockers.Remove(target);
                if (blocker != null)
                {
                    Object.Destroy(blocker);
                }
            }
        }

        class UIBlocker : UIBase, IPointerClickHandler
        {
            public UnityAction onClick;

            public void OnPointerClick(PointerEventData eventData)
            {
                onClick?.Invoke();
            }
        }
    }
}

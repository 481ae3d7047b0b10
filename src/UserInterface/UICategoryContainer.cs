/*
 * Shows or hides a category section depending on whether any of its child entries are active.
 * UpdateVisibility scans the children of the container, and the two helpers change the active
 * state only when it actually differs.
 */
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UICategoryContainer : GMContent
    {
        [SerializeField]
        private UIHeadline headline;

        public UIHeadline Headline => headline;

        /// <summary>
        /// Call this after changing which entries are active. The first active child found ends the
        /// scan with the section shown; no children, or only inactive ones, hide it.
        /// </summary>
        public void UpdateVisibility()
        {
            for (int i = 0; i < container.childCount; i++)
            {
                if (container.GetChild(i).gameObject.activeSelf)
                {
                    ShowContainer();
                    return;
                }
            }

            HideContainer();
        }

        private void ShowContainer()
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        private void HideContainer()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }
}

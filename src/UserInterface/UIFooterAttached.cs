/*
 * A pooled footer that exposes a left and a right button. When the footer returns to the pool,
 * both buttons lose their click callbacks so the next user starts without them.
 */
using GentlyUI;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.Events;

namespace UserInterface
{
    public class UIFooterAttached : GMContent, IPooledUIResetter
    {
        [SerializeField]
        private UIButton leftButton;

        [SerializeField]
        [Space]
        private UIButton rightButton;

        public UIButton LeftButton => leftButton;

        public UIButton RightButton => rightButton;

        /// <summary>
        /// Empty because the footer keeps no cached state of its own.
        /// </summary>
        public void CreatePooledUICache()
        { }

        public void ResetPooledUI()
        {
            leftButton.RemoveCurrentClickCallback();
            rightButton.RemoveCurrentClickCallback();
        }
    }
}

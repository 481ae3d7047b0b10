/*
 * Cycles through title/description pairs given as loca hash tuples, using left and right buttons.
 * SetIndex wraps around the ends and steps past an optional ignored index, then updates both texts
 * and may invoke the selection callback. Setup stores the data and selects the default index
 * without firing the callback.
 */
using GentlyUI.Core;
using System;
using UnityEngine;

namespace UserInterface
{
    public class UITextCarousel : UIBaseEZ2
    {
        #region Fields
        #region Editor
        [SerializeField] private UIButton rightButton = null;
        [SerializeField] private UIButton leftButton = null;
        [SerializeField] private UITextComponent titleOutput = null;
        [SerializeField] private UITextComponent descriptionOutput = null;
        #endregion Editor
        private int ignoreIndex = -1;
        private Action selectionChanged = null;
        private int index = 0;
        /// <summary>
        /// Each tuple holds a title loca hash first and a description loca hash second.
        /// </summary>
        private (int, int)[] hashes;
        #endregion Fields


        #region Methods

        public void Setup(Action selectionChanged, (int, int)[] hashes, int defaultIndex = 0, int ignoreIndex = -1)
        {
            this.selectionChanged = selectionChanged;
            this.hashes = hashes;

            SetItgnoreIndex(ignoreIndex);
            SetIndex(defaultIndex, false);
        }

        public int GetIndex() => index;

        public void SetIndex(int index, bool triggerCallback = true)
        {
            // The direction is taken from the requested index before wrapping. For example, with 4
            // entries, a move from 3 to 4 counts as forward and wraps to 0.
            bool forward = index > this.index;
            if (index < 0)
            {
                index = hashes.Length - 1;
            } else if (index >= hashes.Length)
            {
                index = 0;
            }

            // A negative ignoreIndex disables skipping. With ignoreIndex 0, moving right from 3
            // wraps to 0 and is then pushed on to 1.
            if (ignoreIndex >= 0 && index == this.ignoreIndex)
            {
                if (forward)
                {
                    index++;
                } 
                else
                {
                    index--;
                }
            }

            // A second wrap is needed because the skip can step past either end again. For
            // example, moving left onto an ignored 0 gives -1, which wraps to the last entry.
            if (index < 0)
            {
                index = hashes.Length - 1;
            } else if (index >= hashes.Length)
            {
                index = 0;
            }

            this.index = index;
            UpdateTexts(triggerCallback);
        }

        public void SetItgnoreIndex(int index = -1) => this.ignoreIndex = index;

        private void UpdateTexts(bool triggerCallback = true)
        {
            (int titleHash, int descriptionHash) = hashes[this.index];

            titleOutput.SetTextByLocaHash(titleHash);
            descriptionOutput.SetTextByLocaHash(descriptionHash);

            if (triggerCallback)
            {
                selectionChanged?.Invoke();
            }
        }

        protected override void AfterInitialize()
        {
            base.AfterInitialize();

            // Removing the current callback first leaves each button bound only to its own step
            // handler.
            rightButton.RemoveCurrentClickCallback();
            rightButton.SetClickCallback(OnRightButtonClick);

            leftButton.RemoveCurrentClickCallback();
            leftButton.SetClickCallback(OnLeftButtonClick);
        }

        private void OnLeftButtonClick() => SetIndex(index - 1);

        private void OnRightButtonClick() => SetIndex(index + 1);

        #endregion Methods
    }
}

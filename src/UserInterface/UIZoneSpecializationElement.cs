/*
 * Serializable pairing of a zone specialization with its progress bar image; Initialize colors the
 * bar and caches the numeric ID.
 */
using Components;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    [System.Serializable]
    public class UIZoneSpecializationElement
    {
        public ZoneSpecializationComponent.Specialization specialization;
        public GMImageComponent progressBar;

        /// <summary>
        /// Stays 0 until Initialize runs, so SpecializationID is only valid afterwards.
        /// </summary>
        private int specializationID;
        
        public int SpecializationID => specializationID;
        
        public void Initialize(Color specializationColor)
        {
            specializationID = (int)specialization;
            progressBar.color = specializationColor;
        }

        public void SetProgress(float progress)
        {
            progressBar.fillAmount = progress;
        }
    }
}

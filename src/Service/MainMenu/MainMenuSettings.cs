/*
 * Holds the main menu's tunables as a ScriptableObject asset: time slots and a fixed menu time for
 * lighting, ruin rotation, fog-of-war sizing, blur fade length, the quit prompt threshold and a
 * tutorial map seed.
 */
using UnityEngine;

namespace Service.MainMenu
{
    [CreateAssetMenu(fileName = nameof(MainMenuSettings), menuName = "Settings/" + nameof(MainMenuSettings), order = 5)]
    public class MainMenuSettings : ScriptableObject
    {
        /// <summary>
        /// Equals the path IMainMenuService.GetSettings passes to Resources.Load, so the asset must
        /// be named this and sit under a Resources/Settings folder.
        /// </summary>
        public const string EXPECTED_PATH = "Settings" + "/" + nameof(MainMenuSettings);

        /// <summary>
        /// Must be non-empty, because its length sets the time rounding step. For example, 4 slots
        /// snap time to 0, 0.25, 0.5 or 0.75.
        /// </summary>
        public float[] timeSlots;
        
        [Range(0, 360)]
        [Tooltip("Rotation of the ruin set of the main menu.")]
        public float ruinRotation;
        
        [Range(0, 1f)]
        [Tooltip("The menu time that the main menu light settings should be in, if timeOfDayDrivenMenuTime=false")]
        public float menuTime = 0.5f;
        
        [Tooltip("Should the menu be driven by the current time of day of the users PC?")]
        public bool timeOfDayDrivenMenuTime = true;

        [Tooltip("Softness of fog of war")]
        public float fogOfWarSoftness = 1f;
        
        [Tooltip("Radius of fog of war")]
        public float fogOfWarRadiusMultiplier = 1f;
        
        [Tooltip("How long to fade the blur background?")]
        public float blurBackgroundDuration = 0.5f;

        [Tooltip("How long does it take until we display the: 'Do you really want to quit?' prompt ")]
        public float quitPromptThreshold = 30f;
        
        [Tooltip("Map seed used for the tutorial")]
        public int tutorialMapSeed = 666666;
    }
}

/*
 * Keeps the working session options the menu edits, the preset they were copied from, and a map
 * seed held apart from both. Every MapSeed set writes through to the working copy, and Clone
 * writes it back after swapping the copy, so changing or resetting a preset keeps the chosen seed.
 */
using Data;
using Newtonsoft.Json;
using Service.MainMenu;
using Framework.Services;
using UnityEngine;

namespace UserInterface
{
    public class SessionOptions
    {
        private const int EDITORONLY_DEFAULTSEED = 170289;
        
        public Data.SessionOptions presetOptions;
        public Data.SessionOptions sessionOptions = new Data.SessionOptions();
        public Data.SessionOptionsPreset preset;
        public int presetIndex = -1;
        private int preMapSeed = 0;

        public bool TutorialActive
        {
            get { return sessionOptions.tutorialActive; }
            set { sessionOptions.tutorialActive = value; }
        }

        public int MapSeed
        {
            get { return preMapSeed; }
            set
            {
                preMapSeed = value;
                sessionOptions.mapSeed = preMapSeed;
            }
        }

        public bool isCustomized = false;

        public SessionOptions()
        {
            // Field initializers have already created sessionOptions, so the tutorial flag can be
            // read here.
            UpdateSeed();
        }

        public void UpdateSeed()
        {
            if(!TutorialActive)
                SetRandomSeed();
            else
                SetTutorialSeed();
                
        }

        public void Reset()
        {
            Clone(this, presetOptions);
        }

        public static void Clone(SessionOptions reference, Data.SessionOptions originalPreset)
        {
            // A JSON round trip gives a deep copy, so edits to the working options never reach the
            // preset object.
            var clonedOptions = JsonConvert.DeserializeObject<Data.SessionOptions>(JsonConvert.SerializeObject(originalPreset));

            reference.sessionOptions = clonedOptions;
            reference.presetOptions = originalPreset;
            reference.isCustomized = false;
            reference.sessionOptions.mapSeed = reference.MapSeed;
        }

        public void SetRandomSeed()
        {
            // Unity's integer Range excludes the upper bound, so seeds run from 0 to 999999.
            MapSeed = UnityEngine.Random.Range(0, 1000000);
        }
        
        public void SetDefaultSeed()
        {
            MapSeed = EDITORONLY_DEFAULTSEED;
        }

        public void SetTutorialSeed()
        {
            MapSeed = IMainMenuService.GetSettings().tutorialMapSeed;
        }
    }
}

using System.Collections.Generic;
using Data;
using UnityEngine;

namespace Modsettings
{
    /// <summary>
    /// UI settings: how categories are sorted and named, the colours and names of the grounds,
    /// the cell placement meshes and the ruin sets the main menu shows.
    /// </summary>
    public class UISettings
    {
        public int[] buildingCategorySorting = new int[0];
        public int[] professionCategorySorting = new int[0];
        public int[] resourceCategorySorting = new int[0];

        public UIDataPack[] buildingCategoryUIData = new UIDataPack[0];
        public UIDataPack[] professionCategoryUIData = new UIDataPack[0];
        public UIDataPack[] resourceCategoryUIData = new UIDataPack[0];

        public GroundTypeUIDataPack[] groundTypeUIData = new GroundTypeUIDataPack[0];

        /// <summary>
        /// Mesh IDs shown on cells while placing or removing field cells.
        /// </summary>
        public int cellPlacement;
        public int cellRemoval;

        /// <summary>
        /// Ruin sets the main menu picks its backdrop from.
        /// </summary>
        public List<int> mainMenuVisual = new List<int>();

        /// <summary>
        /// Characters that speak the zone occupation dialog in the tutorial and between zones.
        /// </summary>
        public int tutorialCharacterId;
        public int intermediateCharacterId;

        /// <summary>
        /// Name and description of something the UI lists, e.g. a category (id).
        /// </summary>
        public class UIDataPack
        {
            public int id;
            public int nameLocaHash;
            public int descriptionLocaHash;
        }

        public class GroundTypeUIDataPack : UIDataPack
        {
            public GroundType groundType;
            public Color color;
        }

        public UIDataPack GetBuildingCategoryUIDataPack(int category)
        {
            return FindPack(buildingCategoryUIData, category);
        }

        public UIDataPack GetProfessionCategoryUIDataPack(int category)
        {
            return FindPack(professionCategoryUIData, category);
        }

        public UIDataPack GetResourceCategoryUIDataPack(int category)
        {
            return FindPack(resourceCategoryUIData, category);
        }

        /// <summary>
        /// The pack with the given id; an empty pack with that id when the settings have none.
        /// </summary>
        private static UIDataPack FindPack(UIDataPack[] packs, int id)
        {
            foreach (UIDataPack pack in packs)
            {
                if (pack.id == id)
                {
                    return pack;
                }
            }

            return new UIDataPack { id = id };
        }
    }
}

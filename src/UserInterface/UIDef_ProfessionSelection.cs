/*
 * Lets the player pin professions to the HUD zone's customized UI. Categories are laid out in a
 * scroll view in the order given by the settings. Each category gets a pooled container with a
 * localized headline and one button per profession that is neither builder, none nor already
 * pinned. Clicking a button pins that profession for the zone captured at creation. The containers
 * go back to the pool on dispose.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Framework;
using Framework.Services;
using Modsettings;
using Service.CustomizableUI;
using Data;

namespace UserInterface
{
    public class UIDef_ProfessionSelection : UIDefinitionEZ2
    {
        [InjectService]
        private Service.Asset.IAssetService assetService;

        [InjectService]
        private Service.UIData.IUIDataService uiDataService;

        [InjectService]
        private Service.CustomizableUI.ICustomizableUIService customizableUIService;

        [InjectService]
        private Service.IngameUI.IIngameUIService ingameUIService;

        //*[start] instances
        private Dictionary<int, UICategoryContainer> categoryContainers;
        
        private UISettings modSettings;
        
        private ScrollRect scrollView;
        //*[end] instances

        //*[start] - instances, that do not need to be cached for pooling
        private int currentZoneID;
        //*[end] instances

        //*[start] paths
        private string categoryContainerPath = Path.Join("UI", "Layouts", "category_container");
        //*[end] paths

        public UIDef_ProfessionSelection(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // The zone is read once here. Every pin button uses this zone even if the HUD zone
            // changes while the view is open.
            currentZoneID = ingameUIService.GetCurrentZoneForHUD().Value;
            modSettings = assetService.GetSettings().uiSettings;

            categoryContainers = new Dictionary<int, UICategoryContainer>();

            AddLocalizedHeader(-1278677724);

            AddContent("content_footer");
            scrollView = AddLegacyScrollViewVertical();
            EndContent();

            SpawnContent();
        }

        private void SpawnContent()
        {
            // Categories are spawned in the order of this array.
            int[] categorySorting = assetService.GetSettings().uiSettings.professionCategorySorting;

            // The pinned list is read once, so buttons reflect the pins that existed when the view
            // was built.
            var uiData = customizableUIService.GetCustomizedUIDataForZone(currentZoneID);

            // Spawn a section for each profession category
            for(int i = 0, c = categorySorting.Length; i < c; i++)
            {
                // Reset each pass because the previous category switched the current container to
                // its own inner container.
                SetCurrentContainer(scrollView.content);

                int categoryID = categorySorting[i];
                var categoryContainer = UISpawner<UICategoryContainer>.SpawnUI(categoryContainerPath, currentContainer);
                SetupContainer(categoryID, categoryContainer);

                // Keyed by position in the sorting array, not by category id.
                categoryContainers.Add(i, categoryContainer);

                SetCurrentContainer(categoryContainer.container);

                IngameProfession[] professionsInCategory = uiDataService.GetSortedProfessionsForCategory(categoryID);

                // Spawn a button to pin each profession that is not pinned yet
                for(int j = 0, c1 = professionsInCategory.Length; j < c1; j++)
                {
                    var profession = professionsInCategory[j];

                    // Copied to a local so each button's callback pins its own profession.
                    int professionID = profession.professionID;
                    // Builders and idlers should not be pinned by players.
                    if(professionID != _ProfessionID.builder && professionID != _ProfessionID.none && ! uiData.pinnedProfessions.Contains(professionID))
                    {
                        AddLocalizedButton(
                            () => { customizableUIService.PinProfession(currentZoneID, professionID); }, 
                            profession.ui.namePluralLocaHash, assetService.GetSprite(professionID));
                    }
                }

                // Called after all buttons of the category have been added to it.
                categoryContainer.UpdateVisibility();
            }
        }

        /// <summary>
        /// The headline text comes from the modsettings data pack for the category, and its icon
        /// output is turned off.
        /// </summary>
        private void SetupContainer(int category, UICategoryContainer categoryContainer)
        {
            // Set the title according to what's configured in the Modsettings
            var dataPack = modSettings.GetProfessionCategoryUIDataPack(category);
            categoryContainer.Headline.ToggleIconOutput(false);
            categoryContainer.Headline.SetLabel(localizationService.GetLocalization(dataPack.nameLocaHash, null));
        }

        /// <summary>
        /// Containers return to the spawner pool. The dictionary is then nulled, so CreateUI must
        /// run again before reuse.
        /// </summary>
        public override void OnDispose()
        {
            base.OnDispose();

            foreach(var categoryContainer in categoryContainers.Values)
            {
                UISpawner<UICategoryContainer>.ReturnUI(categoryContainer);
            }
            categoryContainers.Clear();
            categoryContainers = null;
            scrollView = null;
        }
    }
}

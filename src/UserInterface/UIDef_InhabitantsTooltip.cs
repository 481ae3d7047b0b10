/*
 * Sets up an inhabitants tooltip for one building entity. It caches the adult and child icons,
 * reads the entity's storage component from the given zone world, and subscribes to the entity's
 * BuildingInhabitantsComponent so OnInhabitantsUpdated runs on creation and on change.
 * GetMaxInhabitants derives a capacity from the storage component's per-category overrides.
 */
using Components;
using Data;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using System.IO;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_InhabitantsTooltip : UIDefinitionEZ2
    {
        [InjectService] private IAssetService assetService;

        private StorageComponent storageComponent;

        private Sprite adultIcon, childIcon;

        private string inhabitantOutputPath = Path.Join("UI", "Elements", "inhabitantsOutput");

        public UIDef_InhabitantsTooltip(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if(data is UIDef_InhabitantsTooltipData tooltipData)
            {
                adultIcon = UIData.UIIcons.GetIconSprite("adult");
                childIcon = UIData.UIIcons.GetIconSprite("child");

                // Add inhabitant outputs
                storageComponent = tooltipData.zoneWorld.GetStorageComponent(tooltipData.entity);

                // fireCreationIfAlreadyPresent makes the creation callback run at once when the
                // building already has the component; the same handler is passed for both the
                // creation and the change callback.
                dataService.SubscribeToComponent<BuildingInhabitantsComponent>(this, tooltipData.entity,
                    OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                    OnInhabitantsUpdated, OnInhabitantsUpdated);
            }
        }

        private void OnInhabitantsUpdated(int entity, BuildingInhabitantsComponent buildingInhabitantsComponent)
        {

        }

        public override void OnDispose()
        {
            base.OnDispose();
        }

        /// <summary>
        /// Takes the first override whose category matches the adult resource's category. If none
        /// matches, or the match holds 0, a positive baseValueForAllCategories is used instead. For
        /// example, overrides {category 4: 6} with adult category 4 give 6; no match and a base of
        /// 10 give 10; no match and a base of 0 give 0.
        /// </summary>
        private int GetMaxInhabitants(StorageComponent storageComponent)
        {
            int adultCategoryID = assetService.GetResourceByRandomID(ModIndexAccess.res_adult).categoryID;
            int maxInhabitants = 0;

            for(int i = 0, length = storageComponent.overrideBaseValue.Length; i < length; i++)
            {
                CategoryAmount ca = storageComponent.overrideBaseValue[i];

                if(ca.categoryID == adultCategoryID)
                {
                    maxInhabitants = ca.amount;
                    break;
                }
            }

            // Fallback in case we don't have the right category value
            if(maxInhabitants == 0 && storageComponent.baseValueForAllCategories > 0)
            {
                maxInhabitants = storageComponent.baseValueForAllCategories;
            }

            return maxInhabitants;
        }
    }
}

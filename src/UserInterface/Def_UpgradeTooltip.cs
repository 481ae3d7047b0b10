/*
 * Shows what a building turns into when upgraded. ParseData unpacks the given building id, through
 * its BuildingUpgradeComponent, into the target definition, its icon and description, the upgrade
 * costs and time, and whether a live entity is tagged as upgrading. OnUpdateTooltip builds each
 * section on first use. On later calls it updates, shows or hides the existing section, so data
 * for another building reuses the same elements; CreateTooltipContent only delegates to it. SortUI
 * then fixes the order of the sections, and OnDispose drops the cached element references.
 */
using Components;
using Data;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.IngameUI;
using Service.Technology;
using SharedData;
using TMPro;
using UnityEngine;

#nullable enable
namespace UserInterface
{
    /// <summary>Contains all data required to build a building info tooltip.</summary>
    public class UIDef_UpgradeTooltipData : UITooltipDataBase
    {
        /// <summary>The id of the entity</summary>
        [Tooltip("The id of the entity")]
        public int id;

        /// <summary>An optional entity to pass to show additional info (e.g. if the building is currently upgrading).</summary>
        [Tooltip("An optional entity to pass to show additional info (e.g. if the building is currently upgrading).")]
        public int entity;
    }


    /// <summary>Definition for building info tooltips.</summary>
    public class UIDef_UpgradeTooltip : UIDef_TooltipBase
    {
        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [InjectService] private Service.Asset.IAssetService assetService;

        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [InjectService] private Service.UIData.IUIDataService uiDataService;

        /// <remarks>Auto-injected by Framework.Service.ServiceManager</remarks>
        [InjectService] private Service.Technology.ITechnologyService technologyService;


        /// <summary>
        /// Section elements are created lazily by OnUpdateTooltip and kept for later updates. A
        /// null field means the section has not been built yet, and a built section is hidden
        /// rather than removed when it does not apply.
        /// </summary>
        private UIHeader header;
        private UITextComponent description; // Use the tooltip style by default.
        private UIHeadline unlockInfo;
        private UIHeadline upgradingInfo;
        private GMContent zoneSpecializationContent;
        private GMContent constructionCostsContent;
        private GMContent storageContent;

        // Might be expensive to create them every time.
        private UIDef_ConstructionCosts constructionCostsDefinition;
        /// <summary>
        /// The zone specialization sub-definition is refreshed in place through Update, while the
        /// storage one below is spawned again on every update that finds a StorageComponent.
        /// </summary>
        private UIDef_ZoneSpecializationChange zoneSpecializationDefinition;
        private UIDef_Storage storageDefinition;

        // General data.
        private (
            EntityDefinition entityDef, Sprite icon,
            int nameLocaHash, int descriptionLocaHash,
            ResourceAmount[]? constructionCosts, float constructionTime, bool upgradeInProgress
            ) unpackedData;

        // Building upgrade.
        private UIDef_UpgradeTooltipData upgradeTooltipData;


        // Functional methods for this definition type

        public UIDef_UpgradeTooltip(UIDefinitionContainer container, object data = null) : base(container, data) { }


        /// <summary>
        /// Returns true only for UIDef_UpgradeTooltipData whose building can be upgraded. For a
        /// building without BuildingUpgradeComponent the unpacked entityDef is null, and
        /// OnUpdateTooltip skips every section.
        /// </summary>
        protected override bool ParseData(object data = null)
        {
            if (data is UIDef_UpgradeTooltipData udata)
            {
                upgradeTooltipData = udata;
                unpackedData = UnpackBuildingTooltipData(udata);
                return unpackedData.entityDef != null;
            }

            return false;
        }


        protected override void CreateTooltipHeader(object data = null)
        {
            // The title is a fixed localization hash, the same one OnUpdateTooltip sets again;
            // only the icon depends on the unpacked data.
            header = AddLocalizedHeader("header_tooltip", -1658080727);
            header.SetIcon(unpackedData.icon);
        }


        protected override void CreateTooltipContent(object data = null)
        {
            // Content is built through the same path as later updates, so the first build and an
            // update produce the same sections. This override also replaces the base update, which
            // spawns a new definition of this type.
            OnUpdateTooltip(data);
        }


        /// <summary>Updates the tooltip window with new information.</summary>
        public override void OnUpdateTooltip(object data)
        {
            // If the data does not parse, every section keeps its previous state and only SortUI
            // runs.
            if (ParseData(data))
            {
                // UPDATE HEADER
                //---------------
                header.SetLocalizedTitle(-1658080727);
                header.SetIcon(unpackedData.icon);


                // UPDATE DESCRIPTION
                //--------------------

                // Set the container to the main container. This means only additional stuff
                // will be filled into the scroll view container. Unless appended sbDefs will be
                // created later on.
                SetCurrentContainer(mainContent.container);

                // The description text element is created once; afterwards only its localization
                // hash is swapped.
                if (description == null)
                     description = AddLocalizedText(unpackedData.descriptionLocaHash, TextAlignmentOptions.Left);
                else description.SetTextByLocaHash(unpackedData.descriptionLocaHash);


                // UPDATE UNLOCK INFO
                //--------------------
                bool isUnlocked = technologyService.IsBuildingUnlocked(unpackedData.entityDef.ID);

                // The research headline is created only when the target building is locked; once
                // it exists, its visibility follows the lock state. An unlocked building with no
                // headline yet creates nothing.
                if (!isUnlocked && unlockInfo == null)
                {
                    unlockInfo = AddHeadline("tooltipHeadline", 136150071, // Unlocked by research:
                                             UIData.UIIcons.GetIconSprite("warnings"), true);
                }
                else if (unlockInfo != null) unlockInfo.gameObject.SetActive(!isUnlocked);


                // UPDATE UPGRADING INFO
                //-----------------------
                if (unpackedData.upgradeInProgress && upgradingInfo == null)
                {
                    // Same lazy pattern as the unlock info: created the first time an upgrade is
                    // in progress, afterwards only toggled.
                    upgradingInfo = AddHeadline("tooltipHeadline", -1372516515, // Currently beeing upgraded:
                                       UIData.UIIcons.GetIconSprite("upgrade"), true);
                }
                else if (upgradingInfo != null) upgradingInfo.gameObject.SetActive(unpackedData.upgradeInProgress);


                // UPDATE CONSTRUCTION COSTS
                //---------------------------
                if (unpackedData.constructionCosts != null)
                {
                    // The first time costs are shown, a vertical layout wraps a construction costs
                    // sub-definition in three columns with the missing-resources warning on. Later
                    // updates reactivate the wrapper and pass it the new costs and time. Null
                    // costs hide the section.
                    if (constructionCostsContent == null)
                    {
                        constructionCostsContent = AddContent("verticalLayout");
                            constructionCostsDefinition = SpawnSubDefinition<UIDef_ConstructionCosts>(currentContainer, new UIDef_ConstructionCostsData()
                            {
                                constructionCosts = unpackedData.constructionCosts,
                                constructionTime = unpackedData.constructionTime,
                                columnCount = 3,
                                showMissingResourcesWarning = true
                            });
                        EndContent();
                    }
                    else
                    {
                        constructionCostsContent.gameObject.SetActive(true);
                        constructionCostsDefinition.Update(unpackedData.constructionCosts, unpackedData.constructionTime);
                    }
                }
                else if (constructionCostsContent != null) constructionCostsContent.gameObject.SetActive(false);


                // UPDATE STORAGE
                //----------------
                if (unpackedData.entityDef.GetComponent(out StorageComponent storageComponent))
                {
                    // Storage info comes from the target definition's StorageComponent. When the
                    // wrapper already exists, a new storage sub-definition is spawned into it
                    // instead of updating the old one.
                    if (storageContent == null) // the main upgrade tooltip in the builder ui uses a definition pool which requires us to be able disable parts of this tooltip, thus this check.
                    {
                        storageContent = AddContent("verticalLayout");
                        storageDefinition = SpawnSubDefinition<UIDef_Storage>(storageContent.container, storageComponent);
                        EndContent();
                    }
                    else
                    {
                        storageDefinition = SpawnSubDefinition<UIDef_Storage>(storageContent.container, storageComponent);
                        storageContent.gameObject.SetActive(true);
                    }
                }
                else if (storageContent != null) storageContent.gameObject.SetActive(false);

                // UPDATE ZONE EXTRACTION SPECIALIZATION
                //--------------------------------------
                if (unpackedData.entityDef.GetComponent(out ZoneSpecializationComponent e))
                {
                    // Zone specialization follows the costs pattern: spawned into its own vertical
                    // layout once, then later updated with the new component and reactivated.
                    if (zoneSpecializationContent == null)
                    {
                        zoneSpecializationContent = AddContent("verticalLayout");
                            zoneSpecializationDefinition = SpawnSubDefinition<UIDef_ZoneSpecializationChange>(zoneSpecializationContent.container, e);
                        EndContent();
                    }
                    else
                    {
                        zoneSpecializationDefinition.Update(e);
                        zoneSpecializationContent.gameObject.SetActive(true);
                    }
                }
                else if (zoneSpecializationContent != null) zoneSpecializationContent.gameObject.SetActive(false);
            }

            // Runs on every call, even when parsing failed, so the section order stays fixed
            // whatever order the sections were created in.
            SortUI();
        }


        /// <summary>
        /// Clearing the references makes the null checks in OnUpdateTooltip build each section
        /// again the next time this definition is filled.
        /// </summary>
        public override void OnDispose()
        {
            base.OnDispose();

            upgradingInfo = null;
            header = null;
            description = null;
            unlockInfo = null;
            upgradingInfo = null;
            zoneSpecializationContent = null;
            constructionCostsContent = null;
            storageContent = null;
        }


        /// <summary>
        /// Each SetAsLastSibling moves its element to the end, so the final order among siblings is
        /// the call order: unlock info, upgrading info, description, storage, costs, zone
        /// specialization. The null-conditional skips sections that were never built.
        /// </summary>
        private void SortUI()
        {
            unlockInfo?          .transform.SetAsLastSibling();
            upgradingInfo?       .transform.SetAsLastSibling();
            description?         .transform.SetAsLastSibling();
            storageContent?      .transform.SetAsLastSibling();
            constructionCostsContent?.transform.SetAsLastSibling();
            zoneSpecializationContent?   .transform.SetAsLastSibling();
        }


        /// <summary>
        /// Looks up the building by data.id and, if it can be upgraded, gathers everything the
        /// tooltip shows about the building it upgrades into.
        /// </summary>
        private (EntityDefinition entityDef, Sprite icon,
                 int nameLocaHash, int descriptionLocaHash,
                 ResourceAmount[]? constructionCosts, float constructionTime, bool upgradeInProgress)
            UnpackBuildingTooltipData(UIDef_UpgradeTooltipData data)
        {
            // These defaults are returned unchanged when the building has no upgrade, and the null
            // entityDef then makes ParseData fail.
            Sprite icon = null;
            int nameLocaHash = 0;
            int descriptionLocaHash = 0;
            ResourceAmount[]? constructionCosts = null;
            float constructionTime = 0F;
            bool upgradeInProgress = false;
            EntityDefinition entityDef = null;
            EntityInfoComponent entityInfo;

            if (assetService.GetEntityDefinition(data.id).GetComponent(out BuildingUpgradeComponent upgradeComponent))
            {
                // Name, description and icon come from the target definition, while costs and time
                // come from the source's upgrade component because they describe the upgrade
                // itself. The target is expected to have an EntityInfoComponent, whose hashes are
                // read below.
                entityDef = assetService.GetEntityDefinition(upgradeComponent.upgradeToEntityDef);
                entityDef.GetComponent(out entityInfo);
                constructionCosts = upgradeComponent.upgradeCosts;
                constructionTime = upgradeComponent.upgradeTime;

                // Buildings with a category get their icon from the UI data service; any other
                // definition falls back to the asset sprite stored under its ID.
                if (entityDef.HasComponent<BuildingCategoryComponent>()) icon = uiDataService.GetIconForBuilding(entityDef.ID, entityDef);
                else icon = assetService.GetSprite(entityDef.ID);

                nameLocaHash = entityInfo.nameLocaHash;
                descriptionLocaHash = entityInfo.descriptionLocaHash;

                // An entity of 0 means no live building was passed, so the upgrade counts as not
                // in progress. Otherwise its world is resolved from the packed entity and checked
                // for the UPGRADING tag.
                if (data.entity != 0)
                {
                    Components.EZEcsWorld world = Leopotam.EcsLite.EcsWorld.GetPackedWorld(data.entity) as Components.EZEcsWorld;
                    upgradeInProgress = world.HasTagAll(data.entity, WorldObjectTag.UPGRADING);
                }
            }
            else UnityEngine.Debug.LogWarning("Upgrade tooltip was opened for a building that can't be upgraded.");

            return (entityDef, icon, nameLocaHash, descriptionLocaHash, constructionCosts, constructionTime, upgradeInProgress);
        }
    }
}

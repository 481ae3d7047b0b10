/*
 * Builds and keeps the spatial queries that the in-game UI uses to show which nearby entities
 * relate to a selected or placed building. These include the vegetation or buildings it works on,
 * warehouses that cover it, buildings whose proximity buffs affect it or that it affects, and buff
 * triggers. Each entry point reads the components of the entity (in the live zone world) or of its
 * EntityDefinition (in the misc world), builds a CoarseQuery with a function filter, wraps it in a
 * BuildingAreaQueryData and stores it in one slot of the shared serviceData, usually followed by
 * ForceUpdate and opening a view. Tick refreshes every non-null slot once the 0.2 second interval
 * has passed, and ResetCurrentQueries closes the views and clears all six slots. Every query runs
 * against the world of the zone the HUD currently shows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Building;
using Service.CoarseGrid;
using Service.IngameUI;
using Service.UIData;
using UnityEngine;
using Utils.Extensions;
using Data;
using DataBlueprints.Gameplay;
using Service.EntityManager;
using Service.FieldOfInfluence;
using Service.Highlighting;
using Service.UI;
using Service.Zone;
using Service.ZoneQuery;
using UnityEngine.UIElements;
using UserInterface;
using Utils.Physics;

namespace Service.UIBuildingAreaQuery
{
    /// <summary>
    /// Service that owns at most one query per kind at a time, and all of them sit in serviceData.
    /// A new setup for the same entity usually swaps the query inside the existing slot object,
    /// while a setup for a different entity replaces the object.
    /// </summary>
    public class UIBuildingAreaQueryServiceImpl : IUIBuildingAreaQueryService, IService
    {
        /// <summary>
        /// Injected by the service framework through InjectService. The methods below use these
        /// services without null checks.
        /// </summary>
        [InjectService] private IAssetService assetService;
        [InjectService] private IZoneService zoneService;
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IUIService uiService;
        [InjectService] private IBuildingService buildingService;
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IHighlightingService highlightingService;
        [InjectService] private IUIDataService uiDataService;
        [InjectService] private IFieldOfInfluenceService fieldOfInfluenceService;
        [InjectService] private IZoneQueryService zoneQueryService;
        [InjectService] private ICoarseGridService coarseGridService;

        /// <summary>
        /// Holds one slot per query kind: work area, closest warehouse, proximity buffs, proximity
        /// buffing others, buff triggers and resource slots. It is created in InitializeAsync, so
        /// that must run before any other member. Some query filters read their own slot from here
        /// while they evaluate.
        /// </summary>
        private IUIBuildingAreaQueryService.BuildingAreaQueryServiceData serviceData;
        
        /// <summary>
        /// Seconds between refreshes of the stored queries in Tick.
        /// </summary>
        private const float QUERY_UPDATE_INTERVAL = 0.2f;
        /// <summary>
        /// Accumulates the time passed to Tick. After each refresh only the remainder past the
        /// interval is kept.
        /// </summary>
        private float updateTimer = 0;
        
        /// <summary>
        /// Creates the empty slot record. The yield only makes the method asynchronous and does no
        /// other work.
        /// </summary>
        public async Task InitializeAsync()
        {
            serviceData = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData();
            await Task.Yield();
        }

        /// <summary>
        /// Fills the work-area slot and the resource-slot slot for the entity, then reports whether
        /// either slot now holds a query. The work-area view opens through the returned callback,
        /// and only when a work-area query exists and has been forced to update. The resource-slot
        /// query opens its own view inside its setup.
        /// </summary>
        public bool TryInitializeFieldOfInfluenceQuery(int entity, bool showUI, bool alwaysUpdate = false)
        {
            // The out argument writes straight into the slot. When no branch matches, the helper
            // yields null and the slot is cleared.
            TryInitializeBuildingAreaQuery(entity, out serviceData.workAreaQuery, out Action openUICallback, showUI);
            // Runs independently of the result above, so one entity can end up with both slots
            // filled.
            TryInitializeResourceSlotQuery(entity);
            if (serviceData.workAreaQuery != null)
            {
                // The query is refreshed once before the view opens, so the view has results to
                // show when it first appears. With alwaysUpdate false it presumably refreshes only
                // when asked. The callback is null when showUI was false.
                serviceData.workAreaQuery.ToggleAlwaysUpdate(alwaysUpdate);
                serviceData.workAreaQuery.ForceUpdate();
                openUICallback?.Invoke();
                return true;
            }

            // With no work-area query, the call still counts as a success if a resource-slot query
            // is present.
            if (serviceData.resourceSlotQuery != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies only to entities that live in the misc world, whose components come from their
        /// EntityDefinition. The definition must carry both a field of influence and a resource
        /// slot requirement. It queries the current zone world for every entity with a
        /// ResourceSlotComponent that is not tagged UnClaimable, within the field-of-influence
        /// radius. It opens the PointerContext view directly, whatever showUI the caller passed.
        /// </summary>
        private void TryInitializeResourceSlotQuery(int entityDefinitionID)
        {
            if (EcsWorld.GetPackedWorld(entityDefinitionID, true) is EZMiscWorld world)
            {
                EntityDefinitionComponent entityDefinitionComponent = world.GetEntityDefinitionComponent(entityDefinitionID);
                // The entity's definition component holds only an ID, so the full definition is
                // looked up through the asset service.
                EntityDefinition entityDefinition = assetService.GetEntityDefinition(entityDefinitionComponent.entityDefinitionID);
                if (entityDefinition.GetComponent<FieldOfInfluenceComponent>(out var fieldOfInfluenceComponent) && entityDefinition.GetComponent<ResourceSlotRequirementComponent>(out var resourceSlotRequirementComponent))
                {
                    int zoneID = ingameUIService.GetCurrentZoneForHUD().Value;
                    EZEcsWorld zoneWorld = entityManagerService.GetZoneWorld(zoneID);
                    
                    // The radius of the field of influence becomes the query radius. The two
                    // trailing flags are passed through to the query data as given.
                    serviceData.resourceSlotQuery = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(entityDefinitionID, zoneWorld.WorldArrayIdx, new CoarseQueryBuilder(zoneWorld)
                            .IncComponent<ResourceSlotComponent>()
                            .SetFunctionFilter((_world, _entity, a) => {
                                // Accepts every candidate, so only the component and tag rules of
                                // the builder decide membership.
                                return true;
                            })
                            .SetTagsNotSet(EntityTags.UnClaimable)
                            .Finish(), fieldOfInfluenceComponent.radius, true, true);
                    // This slot never refreshes continuously, unlike the work-area slot, which
                    // follows the caller's alwaysUpdate flag.
                    serviceData.resourceSlotQuery.ToggleAlwaysUpdate(false);
                    serviceData.resourceSlotQuery.ForceUpdate();
                    // The view receives the ResourceSlotRequirementComponent of the definition,
                    // not the field of influence.
                    uiService.OpenView(CanvasType.Ingame, "PointerContext", new UIView_PointerContextData { entity = entityDefinitionID, component = resourceSlotRequirementComponent });
                }
            }
        }

        /// <summary>
        /// Chooses one of four query shapes from the entity's components and leaves the result and
        /// callback null when none applies. The order sets priority: consume plus requirements
        /// (production), then buff trigger (specialization), then storage on a non-house, then a
        /// debuff whose malus applies to the same buildings. The first match wins. Both branches
        /// test the same rules, reading the live components in an EZEcsWorld or the
        /// EntityDefinition in an EZMiscWorld.
        /// </summary>
        private void TryInitializeBuildingAreaQuery(int entity, out IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData result, out Action openUICallback, bool openUI)
        {
            EcsWorld estWorld = EcsWorld.GetPackedWorld(entity, true);
            // Both out values start as null because the method can return or fall through without
            // any setup having assigned them.
            result = null;
            openUICallback = null;
            // Placed entities in a zone world keep their components on the entity itself.
            if (estWorld is EZEcsWorld dynamicExtendedEcsWorld)
            {
                // Without a field of influence there is no radius to query, so nothing is set up.
                if (dynamicExtendedEcsWorld.HasFieldOfInfluenceComponent(entity))
                {
                    FieldOfInfluenceComponent fieldOfInfluenceComponent = dynamicExtendedEcsWorld.GetFieldOfInfluenceComponent(entity);
                    //production buildings
                    if (dynamicExtendedEcsWorld.HasConsumeEntityComponent(entity, out var consumeEntityComponent) &&
                        dynamicExtendedEcsWorld.HasEntityRequirementsComponent(entity, out var entityRequirementsComponent))
                    {
                        SetupFieldOfInfluenceQuery(entity, out result, out openUICallback, entityRequirementsComponent, consumeEntityComponent, fieldOfInfluenceComponent, openUI);
                        return;
                    }
                    //specialization buildings
                    else if (dynamicExtendedEcsWorld.HasBuffTriggerComponent(entity, out var buffTriggerComponent))
                    {
                        SetupFieldOfInfluenceQuery(entity, out result, out openUICallback, buffTriggerComponent, fieldOfInfluenceComponent, openUI);
                        return;
                    }
                    //buildings with storage
                    else if (dynamicExtendedEcsWorld.HasStorageComponent(entity, out var storageComponent) && !EcsUtils.IsHouse(dynamicExtendedEcsWorld, entity))
                    {
                        // Houses are skipped here even though they carry storage, so they fall
                        // through to the debuff check.
                        SetupFieldOfInfluenceQuery(entity, out result, out openUICallback, storageComponent, fieldOfInfluenceComponent, openUI);
                        return;
                    }
                    //buildings with DeBuff
                    else if (dynamicExtendedEcsWorld.HasDeBuffComponent(entity, out var deBuffComponent) && deBuffComponent.malusOnSameBuildingsInFieldOfInfluence)
                    {
                        // The definition ID lets the debuff query find buildings of the same type
                        // group.
                        EntityDefinitionComponent entityDefinitionComponent = dynamicExtendedEcsWorld.GetEntityDefinitionComponent(entity);
                        SetupFieldOfInfluenceQuery(entity, out result, out openUICallback, entityDefinitionComponent, deBuffComponent, fieldOfInfluenceComponent, openUI);
                        return;
                    }
                }
            }
            else
            {
                // Misc-world entities carry only a definition reference, so every component check
                // goes to the EntityDefinition, and the house test goes through the building
                // service instead of EcsUtils.
                if (estWorld is EZMiscWorld world)
                {
                    EntityDefinitionComponent entityDefinitionComponent = world.GetEntityDefinitionComponent(entity);
                    EntityDefinition entityDefinition = assetService.GetEntityDefinition(entityDefinitionComponent.entityDefinitionID);
                    if (entityDefinition.GetComponent<FieldOfInfluenceComponent>(out var fieldOfInfluenceComponent))
                    {
                        //production buildings
                        if (entityDefinition.GetComponent<ConsumeEntityComponent>(out var consumeEntityComponent) &&
                            entityDefinition.GetComponent<EntityRequirementsComponent>(out var entityRequirementsComponent))
                        {
                            SetupFieldOfInfluenceQuery(entity, out result, out openUICallback, entityRequirementsComponent, consumeEntityComponent, fieldOfInfluenceComponent, openUI);
                            return;
                        }
                        //specialization buildings
                        else if (entityDefinition.GetComponent<BuffTriggerComponent>(out var buffTriggerComponent))
                        {
                            SetupFieldOfInfluenceQuery(entity, out result, out openUICallback, buffTriggerComponent, fieldOfInfluenceComponent, openUI);
                            return;
                        }
                        //buildings with storage
                        else if (entityDefinition.GetComponent<StorageComponent>(out var storageComponent) && !buildingService.IsHouse(entityDefinition))
                        {
                            SetupFieldOfInfluenceQuery(entity, out result, out openUICallback, storageComponent, fieldOfInfluenceComponent, openUI);
                            return;
                        }
                        //buildings with DeBuff
                        else if (entityDefinition.GetComponent<DeBuffComponent>(out var deBuffComponent) && deBuffComponent.malusOnSameBuildingsInFieldOfInfluence)
                        {
                            // This branch has no return, but it is the last one, so the method
                            // ends here either way.
                            SetupFieldOfInfluenceQuery(entity, out result, out openUICallback, entityDefinitionComponent, deBuffComponent, fieldOfInfluenceComponent, openUI);
                        }
                    }
                }
            }
        }

        //Production Buildings
        private void SetupFieldOfInfluenceQuery(int entity, out IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData result, out Action openUICallback, EntityRequirementsComponent entityRequirementsComponent, ConsumeEntityComponent consumeEntityComponent, FieldOfInfluenceComponent fieldOfInfluenceComponent, bool openUI)
        {
            // Zone of the HUD at the time of the call. A later zone change does not move an
            // existing query.
            int zoneID = ingameUIService.GetCurrentZoneForHUD().Value;
            EZVegetationWorld zoneWorld = entityManagerService.GetVegetationWorld(zoneID);
            // Stays null when entityType matches none of the five cases, so the work-area slot
            // ends up empty for such buildings.
            IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData cachedResult = null;

            // Each case differs only in its tag. Candidates must carry Vegetation plus the kind
            // tag, must lack a ResourceSlotComponent and must not be UnClaimable.
            switch (entityRequirementsComponent.entityType)
            {
                case QueryType.Hebbush:
                    cachedResult = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(
                        entity,
                        zoneWorld.WorldArrayIdx,
                        new CoarseQueryBuilder(entity, zoneWorld)
                            .ExcComponent<ResourceSlotComponent>()
                            .SetTags(EntityTags.None | EntityTags.Vegetation | EntityTags.Hebbush)
                            .SetTagsNotSet(EntityTags.UnClaimable)
                            .Finish(),
                        fieldOfInfluenceComponent.radius,
                        false);
                    break;

                case QueryType.NutBush:
                    cachedResult = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(
                        entity,
                        zoneWorld.WorldArrayIdx,
                        new CoarseQueryBuilder(entity, zoneWorld)
                            .ExcComponent<ResourceSlotComponent>()
                            .SetTags(EntityTags.None | EntityTags.Vegetation | EntityTags.NutBush)
                            .SetTagsNotSet(EntityTags.UnClaimable)
                            .Finish(),
                        fieldOfInfluenceComponent.radius,
                        false);
                    break;

                case QueryType.BerryBush:
                    cachedResult = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(
                        entity,
                        zoneWorld.WorldArrayIdx,
                        new CoarseQueryBuilder(entity, zoneWorld)
                            .ExcComponent<ResourceSlotComponent>()
                            .SetTags(EntityTags.None | EntityTags.Vegetation | EntityTags.BerryBush)
                            .SetTagsNotSet(EntityTags.UnClaimable)
                            .Finish(),
                        fieldOfInfluenceComponent.radius,
                        false);
                    break;

                case QueryType.Bush:
                    cachedResult = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(
                        entity,
                        zoneWorld.WorldArrayIdx,
                        new CoarseQueryBuilder(entity, zoneWorld)
                            .ExcComponent<ResourceSlotComponent>()
                            .SetTags(EntityTags.None | EntityTags.Vegetation | EntityTags.Bush)
                            .SetTagsNotSet(EntityTags.UnClaimable)
                            .Finish(),
                        fieldOfInfluenceComponent.radius,
                        false);
                    break;

                case QueryType.Tree:
                    cachedResult = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(
                        entity,
                        zoneWorld.WorldArrayIdx,
                        new CoarseQueryBuilder(entity, zoneWorld)
                            .ExcComponent<ResourceSlotComponent>()
                            .SetTags(EntityTags.None | EntityTags.Vegetation | EntityTags.Tree)
                            .SetTagsNotSet(EntityTags.UnClaimable)
                            .Finish(),
                        fieldOfInfluenceComponent.radius,
                        false);
                    break;
            }
            
            // The callback is built even when result is null, but
            // TryInitializeFieldOfInfluenceQuery invokes it only for a non-null work-area query.
            result = cachedResult;
            // Deferred as a callback so the caller can force the query update before the view
            // opens.
            if (openUI)
                openUICallback = () => uiService.OpenView(CanvasType.Ingame, "PointerContext", new UIView_PointerContextData { entity = entity, component = consumeEntityComponent });
            else
                openUICallback = null;
        }
        
        //Buildings with SpecializationComponent
        private void SetupFieldOfInfluenceQuery(int entity, out IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData result, out Action openUICallback,
            Components.BuffTriggerComponent buffTriggerComponent, FieldOfInfluenceComponent fieldOfInfluenceComponent, bool openUI)
        {
            int zoneID = ingameUIService.GetCurrentZoneForHUD().Value;
            EZEcsWorld zoneWorld = entityManagerService.GetZoneWorld(zoneID);

            // The filter runs only on entities that already passed the static, claimable and
            // ZoneBuffComponent checks, so reading ZoneBuffComponent inside it is backed by the
            // IncComponent rule.
            CoarseQuery query = new CoarseQueryBuilder(entity, zoneWorld)
                .SetEntityType(EntityType.Static)
                .SetTagsNotSet(EntityTags.UnClaimable)
                .IncComponent<ZoneBuffComponent>()
                .SetFunctionFilter((_world, _entity, a) =>
                {
                    // Reads the candidate's component from the world that packs the candidate ID,
                    // not from the _world parameter.
                    ZoneBuffComponent zoneBuffComponent = EcsWorld.GetPackedWorld<EZEcsWorld>(_entity).GetZoneBuffComponent(_entity);
                    for (int triggerIndex = 0, triggerCount = zoneBuffComponent.triggerableBuffs.Length; triggerIndex < triggerCount; triggerIndex++)
                    {
                        ZoneBuffComponent.TriggerableBuff buff = zoneBuffComponent.triggerableBuffs[triggerIndex];
                        // One shared trigger ID is enough. For example, with buffTriggers {4, 9},
                        // a candidate listing buffs 2 and 9 matches on its second buff.
                        if (buffTriggerComponent.buffTriggers.Contains(buff.buffTriggerID))
                            return true;
                    }

                    return false;
                })
                .Finish();
            
            // Attaches the trigger component to the query so that code reading the query can get
            // at the source data.
            query.SetUserData(buffTriggerComponent);
            
            result = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(entity, zoneWorld.WorldArrayIdx, query, fieldOfInfluenceComponent.radius);
            if (openUI)
                openUICallback = () => uiService.OpenView(CanvasType.Ingame, "PointerContext", new UIView_PointerContextData { entity = entity, component = buffTriggerComponent });
            else
                openUICallback = null;
        }

        //Building which store Resources
        private void SetupFieldOfInfluenceQuery(int entity, out IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData result, out Action openUICallback,
            StorageComponent storageComponent, FieldOfInfluenceComponent fieldOfInfluenceComponent, bool openUI)
        {
            int zoneID = ingameUIService.GetCurrentZoneForHUD().Value;
            EZEcsWorld zoneWorld = entityManagerService.GetZoneWorld(zoneID);
            // The filter below looks up usedCategories, so it is filled once from the building
            // service when still null. The lambda captures storageComponent and sees the filled
            // dictionary.
            if (storageComponent.usedCategories == null)
            {
                Dictionary<int, int> categories = new Dictionary<int, int>();
                buildingService.StoragePeekCategories(storageComponent, categories);
                storageComponent.usedCategories = categories;
            }

            result = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(
                entity,
                zoneWorld.WorldArrayIdx,
                new CoarseQueryBuilder(entity, zoneWorld)
                    .SetEntityType(EntityType.Static)
                    .SetTagsNotSet(EntityTags.UnClaimable)
                    .IncComponent<ProductionComponent>()
                    .SetFunctionFilter((_world, _entity, a) =>
                    {
                        EZEcsWorld packedWorld = EcsWorld.GetPackedWorld<EZEcsWorld>(_entity);
                        ProductionComponent productionComponent = packedWorld.GetProductionComponent(_entity);
                        // For example, with usedCategories holding keys {2, 5}, a producer with
                        // outputCategoryID 5 passes this test and one with 3 fails.
                        bool checkCategory = storageComponent.usedCategories.ContainsKey(productionComponent.outputCategoryID);
                        DeBuffComponent deBuffComponent = packedWorld.GetDeBuffComponent(_entity);
                        bool deBuff = deBuffComponent.GetBuffValueInWarehouseRadius() != 0; //Exclude warehouses which have no storage buff
                        // Both tests must hold. A producer of a stored category whose
                        // warehouse-radius value is 0 is still excluded.
                        return checkCategory && deBuff;
                    })
                    .Finish(),
                fieldOfInfluenceComponent.radius);
            // The view receives the storage component, including the categories that may have been
            // filled above.
            if (openUI)
                openUICallback = () => uiService.OpenView(CanvasType.Ingame, "PointerContext", new UIView_PointerContextData { entity = entity, component = storageComponent });
            else
                openUICallback = null;
        }
        
        /// <summary>
        /// Debuff setup. It finds static, claimable entities whose definition is in the same type
        /// group as this building's definition, as decided by the asset service. The debuff goes to
        /// the query as user data. The view gets both the debuff and the field of influence,
        /// presumably to show the malus area.
        /// </summary>
        private void SetupFieldOfInfluenceQuery(int entity, out IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData result, out Action openUICallback,
            EntityDefinitionComponent entityDefinitionComponent, DeBuffComponent deBuffComponent, FieldOfInfluenceComponent fieldOfInfluenceComponent, bool openUI)
        {
            int zoneID = ingameUIService.GetCurrentZoneForHUD().Value;
            EZEcsWorld zoneWorld = entityManagerService.GetZoneWorld(zoneID);
            
            CoarseQuery query = new CoarseQueryBuilder(entity, zoneWorld)
                .SetEntityType(EntityType.Static)
                .SetTagsNotSet(EntityTags.UnClaimable)
                .IncComponent<EntityDefinitionComponent>()
                .SetFunctionFilter((_world, _entity, a) =>
                {
                    // The candidate's definition ID comes from its own world, while the reference
                    // ID was captured from the building being set up.
                    EntityDefinitionComponent _entityDefinitionComponent = EcsWorld.GetPackedWorld<EZEcsWorld>(_entity).GetEntityDefinitionComponent(_entity);
                    return assetService.CheckEntityDefsForSameTypegroup(entityDefinitionComponent.entityDefinitionID, _entityDefinitionComponent.entityDefinitionID);
                })
                .Finish();
            
            query.SetUserData(deBuffComponent);

            result = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(
                entity,
                zoneWorld.WorldArrayIdx,
                query,
                fieldOfInfluenceComponent.radius);

            if (openUI)
                openUICallback = () => uiService.OpenView(CanvasType.Ingame, "PointerContext", new UIView_PointerContextData { entity = entity, component = deBuffComponent, fieldOfInfluenceComponent = fieldOfInfluenceComponent });
            else
                openUICallback = null;
        }


        /// <summary>
        /// Runs the four building-mode queries and opens the BuildMode world view if at least one
        /// of them was set up. Each helper manages its own slot, and ones that fail leave their
        /// slot as it was.
        /// </summary>
        public bool TryQueryForAllProximityBuffs(int entity, EntityDefinition entityDefinition, bool alwaysUpdate)
        {
            // All four calls run before the combined test. Folding them into one || expression
            // would stop at the first success and leave the later slots unrefreshed.
            bool successStorage = TryQueryForStorageInRadius(entity, entityDefinition, alwaysUpdate);
            bool successProximity = TryQueryForProximityBuffs(entity, entityDefinition, alwaysUpdate);
            bool successBuffingOthers = TryQueryProximityBuffingOthers(entity, entityDefinition, alwaysUpdate);
            bool successTriggers = TryQueryBuffTriggers(entity, entityDefinition, alwaysUpdate);
            if (successStorage || successProximity || successBuffingOthers || successTriggers)
            {
                // The trailing true is passed to OpenView together with the definition and entity.
                uiService.OpenView(CanvasType.IngameWorld, "BuildMode",
                    new UIView_WorldView_BuildModeData { entityDefinition = entityDefinition, entity = entity}, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets up the closest-warehouse query for buildings whose definition carries a
        /// DeBuffComponent with a nonzero warehouse-radius value. It derives the resource category
        /// from the first output of a consume component, or from the first output of the first
        /// recipe of a convert component. Any other building returns false. It expects at least one
        /// output at index 0 and does not check for an empty array.
        /// </summary>
        private bool TryQueryForStorageInRadius(int entity, EntityDefinition entityDefinition, bool alwaysUpdate)
        {
            int storageRadiusResource = 0;
            bool hasProduction = false;
            // No debuff, or a warehouse-radius value of 0, means there is no storage buff to show.
            if (!entityDefinition.GetComponent<DeBuffComponent>(out DeBuffComponent deBuffComponent) || deBuffComponent.GetBuffValueInWarehouseRadius() == 0)
            {
                return false;
            }
            else //has Storage Buff
            {
                if (entityDefinition.GetComponent<ConsumeEntityComponent>(out ConsumeEntityComponent consumeEntityComponent))
                {
                    storageRadiusResource = consumeEntityComponent.outputResources[0].ResourceID;
                    hasProduction = true;
                }
                else if (entityDefinition.GetComponent<ConvertResourcesComponent>(out ConvertResourcesComponent convertResourcesComponent))
                {
                    storageRadiusResource = convertResourcesComponent.recipes[0].outputResources[0].ResourceID;
                    hasProduction = true;
                }

                if (hasProduction)
                {
                    EZEcsWorld zoneWorld = entityManagerService.GetZoneWorld(ingameUIService.GetCurrentZoneForHUD().Value);
                    // Warehouses must store this category to count. The resource is looked up by
                    // ID to get the category.
                    int categoryID = assetService.GetResourceByRandomID(storageRadiusResource).categoryID;
                    // Candidates need both storage and a field of influence, because the filter
                    // tests the warehouse's own radius.
                    CoarseQuery newQuery = new CoarseQueryBuilder(entity, zoneWorld)
                        .IncComponent<StorageComponent>()
                        .IncComponent<FieldOfInfluenceComponent>()
                        .SetTagsNotSet(EntityTags.UnClaimable)
                        .SetFunctionFilter((_world, _entity, a) =>
                        {
                            StorageComponent storageComponent = zoneWorld.GetStorageComponent(_entity);
                            FieldOfInfluenceComponent fieldOfInfluenceComponent = zoneWorld.GetFieldOfInfluenceComponent(_entity);
                            TransformComponent transformComponent = zoneWorld.GetTransformComponent(_entity);

                            // Reads the target entity from the slot when the filter runs rather
                            // than from the captured entity. This works because the slot is
                            // assigned, or already holds this entity, before ForceUpdate first
                            // runs the query. The rectangle is recomputed for every candidate.
                            AARect outlineRect = coarseGridService._CalculateAARectForEntity(serviceData.closestInWorkAreaQuery.Entity);
                            // A warehouse counts when its circle, centred at its xz position with
                            // its field-of-influence radius, touches this building's outline.
                            // Warehouses whose usedCategories is still null never count.
                            return Intersection.Intersect(
                                       new Circle(transformComponent._position.x, transformComponent._position.z, fieldOfInfluenceComponent.radius), outlineRect)
                                   && storageComponent.usedCategories != null 
                                   && storageComponent.usedCategories.ContainsKey(categoryID);
                        })
                        .Finish();
                    
                    // Reusing the slot for the same entity keeps the existing query data object
                    // and swaps only the query.
                    if (serviceData.closestInWorkAreaQuery != null
                        && serviceData.closestInWorkAreaQuery.Entity == entity)
                    {
                        serviceData.closestInWorkAreaQuery.UpdateQuery(newQuery);
                    }
                    else
                    {
                        // The coarse search uses the largest field of influence in the game, so
                        // any warehouse that could reach is a candidate, and the filter then
                        // applies each warehouse's real radius.
                        serviceData.closestInWorkAreaQuery = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(
                            entity,
                            zoneWorld.WorldArrayIdx,
                            newQuery,
                            uiDataService.LargestFieldOfInfluence, true, false);
                        serviceData.closestInWorkAreaQuery.ToggleAlwaysUpdate(alwaysUpdate);
                        serviceData.closestInWorkAreaQuery.ForceUpdate();
                    }
                    // True once the query exists, even if it finds no warehouse.
                    return true;
                }
                return false;
            }
        }

        //Buildings with production which we want the proximity buffs from
        private bool TryQueryForProximityBuffs(int entity, EntityDefinition entityDefinition, bool alwaysUpdate)
        {
            // Sets up the proximity-buff query, which finds Consumer or Producer buildings whose
            // bonuses apply to this building. It needs a field of influence and a
            // BuildingProximityComponent on the definition. Relevant input resources come from the
            // recipe chosen in building mode or, otherwise, from the live entity's current recipe.
            // A positive housing proximity buff also lets houses count.
            EZEcsWorld zoneWorld = entityManagerService.GetZoneWorld(ingameUIService.GetCurrentZoneForHUD().Value);
            if (!entityDefinition.GetComponent<FieldOfInfluenceComponent>(out _))
            {
                return false;
            }

            if (entityDefinition.GetComponent<BuildingProximityComponent>(out var buildingProximityComponent))
            {
                ResourceAmount[] relevantResources = null;
                entityDefinition.GetComponent<ZoneSpecializationComponent>(out ZoneSpecializationComponent zoneSpecComp);
                BuildingModeData data = default;
                // While building mode is active, the recipe index comes from the building-mode
                // data and not from the entity.
                if (buildingService.GetBuildingModeData(ref data)) //For Construction in progress
                {
                    if (entityDefinition.GetComponent<ConvertResourcesComponent>(out var convertResourcesComponent))
                    {
                        relevantResources = convertResourcesComponent.recipes[data.currentRecipeIndex].inputResources;
                    }
                }
                else if (zoneWorld.HasConvertResourcesComponent(entity, out var resourcesComponent)) //Building nearby is selected by Player
                {
                    relevantResources = resourcesComponent.currentRecipe.inputResources;
                }

                // For example, with no inputs and a housingProximityBuff of 0, there is nothing
                // that could buff this building, so the method returns false and the slot is left
                // unchanged.
                if ((relevantResources == null || relevantResources.Length == 0) && buildingProximityComponent.housingProximityBuff == 0)
                {
                    return false;
                }

                // Squared so distances can be compared with sqrMagnitude without a square root.
                // For example, a radius of 10 gives 100, and a candidate offset by (6, 8) has a
                // squared distance of exactly 100, so it is still in range.
                float squaredHousingRadius = Mathf.Pow(zoneQueryService.GetHousingRadius(), 2);
                

                CoarseQuery newQuery = new CoarseQueryBuilder(entity, zoneWorld)
                    .IncComponent<BuildingCategoryComponent>()
                    .IncComponent<TransformComponent>()
                    .SetTags(EntityTags.Consumer | EntityTags.Producer)
                    .SetTagsNotSet(EntityTags.UnClaimable)
                    .SetFunctionFilter((_world, _entity, a) =>
                    {
                        TransformComponent entityTransformComponent = zoneWorld.GetTransformComponent(entity);
                        TransformComponent relevantEntityTransformComponent = zoneWorld.GetTransformComponent(_entity);
                        // Distance is measured in the xz plane only, so height differences are
                        // ignored.
                        float squaredDistance = (entityTransformComponent._position - relevantEntityTransformComponent._position).xz()
                            .sqrMagnitude;
                        // The housing radius limits candidates only when this building has a
                        // housing buff. Otherwise distance is not checked here at all.
                        if (squaredDistance > squaredHousingRadius && buildingProximityComponent.housingProximityBuff > 0)
                        {
                            return false;
                        }

                        EntityDefinition relevantEntityDefinition = zoneWorld.GetDefinitionByEntity(_entity, _world.WorldArrayIdx);
                        ProducedCategories relevantProducedCategories = _world.GetProducedCategoriesComponent(_entity);
                        // A candidate with a zone specialization matches when one of its bonus
                        // categories is in its produced categories while relevant inputs exist, or
                        // when it is a house and this building has a housing buff.
                        if (relevantEntityDefinition.GetComponent<ZoneSpecializationComponent>(out var zoneSpec))
                        {
                            // An empty bonus list rejects the candidate outright, so it never
                            // reaches the convert-resources checks below.
                            if (zoneSpec.bonusCategories.Length == 0)
                            {
                                return false;
                            }

                            for (int i = 0, count = zoneSpec.bonusCategories.Length; i < count; i++)
                            {
                                var outputCategory = zoneSpec.bonusCategories[i];
                                if (relevantResources != null)
                                {
                                    for (int index = 0, inputResourcesLength = relevantResources.Length;
                                         index < inputResourcesLength;
                                         index++)
                                    {
                                        if (relevantProducedCategories.Value.liste.Contains(outputCategory.Value))
                                        {
                                            return true;
                                        }
                                    }

                                }

                                // Sits inside the bonus loop, so a house is accepted only if it
                                // has at least one bonus category.
                                if (buildingProximityComponent.housingProximityBuff > 0 && relevantEntityDefinition.tags.Contains(EntityTags.House))
                                {
                                    return true;
                                }
                            }
                        }

                        //if this is an entity with more complex logic to find out interesting possible categories
                        if (!entityDefinition.GetComponent<ConvertResourcesComponent>(out ConvertResourcesComponent convertResComponent))
                        {
                            return false;
                        }

                        //Check if convert resources component buildings is in Range
                        TransformComponent entityTransform = _world.GetTransformComponent(entity);
                        // This second distance check reads transforms through the query's _world
                        // rather than zoneWorld and is compared against the same housing radius.
                        TransformComponent relevantEntityTransform = _world.GetTransformComponent(_entity);
                        float squaredDistance2 = (entityTransform._position - relevantEntityTransform._position).xz().sqrMagnitude;

                        // When the convert component has a housing buff and the candidate is in
                        // range, the answer depends only on whether the candidate is a house.
                        // In-range non-houses are rejected here without the category check.
                        if (squaredDistance2 <= squaredHousingRadius && convertResComponent.housingProximityBuff > 0)
                        {
                            return relevantEntityDefinition.tags.Contains(EntityTags.House);
                        }
                                
                        // Category matching needs both proximity-buff categories and this
                        // building's relevant inputs.
                        if (convertResComponent.proximityBuffs.Length == 0
                            || relevantResources == null)
                        {
                            return false;
                        }
                                
                        // Holds the category values of the proximity buffs. It is filled
                        // identically on every recipe pass.
                        int[] relevantProductionBuilding = new int[convertResComponent.proximityBuffs.Length];
                        for (int recipesIndex = 0, count2 = convertResComponent.recipes.Length; recipesIndex < count2; recipesIndex++)
                        {
                            ConvertResourceRecipe recipe = convertResComponent.recipes[recipesIndex];
                            for (int i = 0, count = convertResComponent.proximityBuffs.Length; i < count; i++)
                            {
                                var outputCategory = convertResComponent.proximityBuffs[i];
                                relevantProductionBuilding[i] = outputCategory.Value;
                            }

                            if (recipe.outputResources.Length == 0)
                            {
                                return false;
                            }

                            for (int index = 0, resourcesLength = recipe.outputResources.Length; index < resourcesLength; index++)
                            {
                                // Compares output resource categories with the category values
                                // collected above. The per-recipe return on empty outputs stops the
                                // scan at the first recipe that has none.
                                if (relevantProductionBuilding.Contains(assetService.GetResourceByRandomID(recipe.outputResources[index].ResourceID).categoryID))
                                {
                                    return true;
                                }
                            }
                        }
                        // No recipe produced a resource in one of the proximity-buff categories.
                        return false;
                    })
                    .Finish();
                
                // The same entity keeps its slot object. The inputs are passed again because the
                // chosen recipe may have changed.
                if (serviceData.proximityBuffWorkAreaQuery != null
                    && serviceData.proximityBuffWorkAreaQuery.Entity == entity)
                {
                    serviceData.proximityBuffWorkAreaQuery.UpdateQuery(relevantResources, newQuery);
                }
                else
                {
                    // This slot uses the proximity variant of the query data, which also carries
                    // the relevant inputs and whether a housing buff is active.
                    serviceData.proximityBuffWorkAreaQuery = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.ProximityBuffBuildingAreaQueryData(
                        relevantResources,
                        buildingProximityComponent.housingProximityBuff > 0,
                        entity,
                        zoneWorld.WorldArrayIdx,
                        newQuery,
                        uiDataService.LargestFieldOfInfluence,
                        false,
                        false);
                    serviceData.proximityBuffWorkAreaQuery.ToggleAlwaysUpdate(alwaysUpdate);
                    serviceData.proximityBuffWorkAreaQuery.ForceUpdate();
                }
                return true;
            }

            return false;
        }

        //Buildings buffed by Proximity
        private bool TryQueryProximityBuffingOthers(int entity, EntityDefinition entityDefinition, bool alwaysUpdate)
        {
            // Sets up the query for buildings whose proximity buffs would affect this building. A
            // candidate counts if it has a resource buff for something this building produces
            // within that buff's range, or, for a house with a zone specialization, a
            // specialization buff for the house's first specialization within range. It returns
            // false only when neither the produced resources nor a specialization exist.
            EZEcsWorld zoneWorld = entityManagerService.GetZoneWorld(ingameUIService.GetCurrentZoneForHUD().Value);
            BuildingModeData data = default;
            ZoneSpecializationComponent.Specialization? buffedSpecialization = null;
            if (buildingService.IsHouse(entityDefinition) && entityDefinition.GetComponent<ZoneSpecializationComponent>(out ZoneSpecializationComponent specializationComponent))
            {
                // Only the first entry of changeAmounts is used for the match.
                buffedSpecialization = specializationComponent.changeAmounts[0].specialization;
            }

            entityDefinition.GetComponent<FieldOfInfluenceComponent>(out FieldOfInfluenceComponent fieldOfInfluenceComponent);

            int[] producedResources = null;
            // Produced resources come from the consume component, or else from the convert recipe
            // picked in building mode or from the definition's current recipe.
            if (entityDefinition.GetComponent<ConsumeEntityComponent>(out ConsumeEntityComponent consumeEntityComponent))
            {
                producedResources = new int[consumeEntityComponent.outputResources.Length];
                for (int i = 0, count = consumeEntityComponent.outputResources.Length; i < count; i++)
                {
                    producedResources[i] = consumeEntityComponent.outputResources[i].ResourceID;
                }
            }
            else if (entityDefinition.GetComponent<ConvertResourcesComponent>(out ConvertResourcesComponent convertResourcesComponent))
            {
                ConvertResourceRecipe recipe;
                if (buildingService.GetBuildingModeData(ref data))
                {
                    recipe = convertResourcesComponent.recipes[data.currentRecipeIndex];
                }
                else
                {
                    recipe = convertResourcesComponent.currentRecipe;
                }
                
                producedResources = new int[recipe.outputResources.Length];
                for (int i = 0, outputCountsLength = recipe.outputResources.Length; i < outputCountsLength; i++)
                {
                    producedResources[i] = recipe.outputResources[i].ResourceID;
                }
            }

            // A building that produces nothing and is not a specialized house cannot be buffed by
            // proximity.
            if (producedResources == null
                && !buffedSpecialization.HasValue)
            {
                return false;
            }
            
            CoarseQuery newQuery = new CoarseQueryBuilder(entity, zoneWorld)
                .IncComponent<BuildingProximityComponent>()
                .IncComponent<TransformComponent>()
                .SetTags(EntityTags.Consumer | EntityTags.Producer)
                .SetTagsNotSet(EntityTags.UnClaimable)
                .SetFunctionFilter((_world, _entity, a) =>
                {
                    BuildingProximityComponent relevantProximityComponent = zoneWorld.GetBuildingProximityComponent(_entity);
                    //Proximity Buff is usable
                    if (relevantProximityComponent.buildingBuffContainers.Length == 0)
                    {
                        // Rejects candidates without resource buff containers, even if they have
                        // specialization buffs for a house.
                        return false;
                    }

                    TransformComponent entityTransformComponent = _world.GetTransformComponent(entity);
                    TransformComponent relevantEntityTransformComponent = _world.GetTransformComponent(_entity);
                    // Each buff has its own squaredRange. For example, a squaredRange of 25
                    // accepts candidates up to 5 units away in the xz plane.
                    float squaredDistance = (entityTransformComponent._position - relevantEntityTransformComponent._position).xz().sqrMagnitude;

                    if (producedResources != null)
                    {
                        //if we produce a resource in this building, check if output resources are relevant
                        for (int i = 0, containerLength = relevantProximityComponent.buildingBuffContainers.Length; i < containerLength; i++)
                        {
                            BuildingProximityComponent.BuildingBuffContainer buildingBuff = relevantProximityComponent.buildingBuffContainers[i];
                            // Both the resource match and the range must hold for the same
                            // container.
                            if (producedResources.Contains(buildingBuff.resource))
                            {
                                if (squaredDistance <= buildingBuff.squaredRange)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    //if this building is a house, check if it is buffed by our building
                    if (buffedSpecialization.HasValue)
                    {
                        for (int i = 0, lenght = relevantProximityComponent.specializationBuffs.Length; i < lenght; i++)
                        {
                            BuildingProximityComponent.SpecializationBuffContainer buildingBuff = relevantProximityComponent.specializationBuffs[i];
                            // Compares the nullable specialization with the container's value. A
                            // HasValue guard precedes this, so the comparison is between two set
                            // values.
                            if (buffedSpecialization == buildingBuff.outputSpecialization)
                            {
                                if (squaredDistance <= buildingBuff.squaredRange)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    return false;
                })
                .Finish();
                
            // Reuses the slot for the same entity and replaces it otherwise, like the other
            // building-mode queries.
            if (serviceData.proximityBuffingOthersWorkAreaQuery != null
                && serviceData.proximityBuffingOthersWorkAreaQuery.Entity == entity)
            {
                serviceData.proximityBuffingOthersWorkAreaQuery.UpdateQuery(newQuery);
            }
            else
            {
                serviceData.proximityBuffingOthersWorkAreaQuery = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(
                    entity,
                    zoneWorld.WorldArrayIdx,
                    newQuery,
                    uiDataService.LargestFieldOfInfluence,
                    false,
                    false);
                serviceData.proximityBuffingOthersWorkAreaQuery.ToggleAlwaysUpdate(alwaysUpdate);
                serviceData.proximityBuffingOthersWorkAreaQuery.ForceUpdate();
            }
            // True once the query exists, regardless of how many buildings it finds.
            return true;
        }

        /// <summary>
        /// Sets up the buff-trigger query for definitions whose ZoneBuffComponent lists at least
        /// one triggerable buff. It finds static, claimable entities with a buff trigger and a
        /// coarse grid outline, where a circle at this building's current query position with the
        /// trigger's radius touches the candidate's outline and the trigger shares an ID with one
        /// of the buffs. It opens the PointerContext view itself, and only for misc-world entities.
        /// </summary>
        private bool TryQueryBuffTriggers(int entity, EntityDefinition entityDefinition, bool alwaysUpdate)
        {
            if (entityDefinition.GetComponent<ZoneBuffComponent>(out ZoneBuffComponent zoneBuffComponent) && zoneBuffComponent.triggerableBuffs.Length > 0)
            {
                EZEcsWorld zoneWorld = entityManagerService.GetZoneWorld(ingameUIService.GetCurrentZoneForHUD().Value);
                CoarseQuery newQuery = new CoarseQueryBuilder(entity, zoneWorld)
                    .SetEntityType(EntityType.Static)
                    .SetTagsNotSet(EntityTags.UnClaimable)
                    .IncComponent<BuffTriggerComponent>()
                    .IncComponent<CoarseGridComponent>()
                    .SetFunctionFilter((_world, _entity, a) =>
                    {
                        EZEcsWorld packedWorld = EcsWorld.GetPackedWorld<EZEcsWorld>(_entity);
                        CoarseGridComponent coarseGridComponent = packedWorld.GetCoarseGridComponent(_entity);
                        
                        BuffTriggerComponent buffTriggerComponent = packedWorld.GetBuffTriggerComponent(_entity);
                        // The centre is read from this slot when the filter runs, so the slot must
                        // hold this query's data before the first update. That holds because the
                        // slot is assigned before ForceUpdate.
                        if (Intersection.Intersect(new Circle(serviceData.buffTriggerWorkAreaQuery.CurrentPosition.x, serviceData.buffTriggerWorkAreaQuery.CurrentPosition.z, buffTriggerComponent.radius), coarseGridComponent.outlineRect.Value))
                        {
                            for (int triggerIndex = 0, triggerCount = zoneBuffComponent.triggerableBuffs.Length; triggerIndex < triggerCount; triggerIndex++)
                            {
                                ZoneBuffComponent.TriggerableBuff buff = zoneBuffComponent.triggerableBuffs[triggerIndex];
                                if(buffTriggerComponent.buffTriggers.Contains(buff.buffTriggerID))
                                    return true;
                            }
                        }
                        return false;
                    })
                    .Finish();
                
                // Attaches the buff component to the query for code reading the query.
                newQuery.SetUserData(zoneBuffComponent);
                
                if (serviceData.buffTriggerWorkAreaQuery != null
                    && serviceData.buffTriggerWorkAreaQuery.Entity == entity)
                {
                    serviceData.buffTriggerWorkAreaQuery.UpdateQuery(newQuery);
                }
                else
                {
                    serviceData.buffTriggerWorkAreaQuery = new IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData(
                        entity,
                        zoneWorld.WorldArrayIdx,
                        newQuery,
                        uiDataService.LargestFieldOfInfluence);
                    serviceData.buffTriggerWorkAreaQuery.ToggleAlwaysUpdate(alwaysUpdate);
                    serviceData.buffTriggerWorkAreaQuery.ForceUpdate();
                }

                // Placed entities in a zone world get no PointerContext view from this method.
                if (EcsWorld.GetPackedWorld(entity, true) is EZMiscWorld)
                {
                    uiService.OpenView(CanvasType.Ingame, "PointerContext", new UIView_PointerContextData { entity = entity, component = zoneBuffComponent });
                }
                return true;
            }

            return false;

        }

        /// <summary>
        /// Closes both views the setups may have opened, then detaches listeners and clears every
        /// one of the six slots. Listeners are removed before each slot is cleared so nothing keeps
        /// reacting to a dropped query.
        /// </summary>
        public void ResetCurrentQueries()
        {
            uiService.CloseView(CanvasType.Ingame, "PointerContext");
            uiService.CloseView(CanvasType.IngameWorld, "BuildMode");

            serviceData.workAreaQuery?.RemoveAllListeners();
            serviceData.workAreaQuery = null;
            
            serviceData.closestInWorkAreaQuery?.RemoveAllListeners();
            serviceData.closestInWorkAreaQuery = null;
            
            serviceData.proximityBuffWorkAreaQuery?.RemoveAllListeners();
            serviceData.proximityBuffWorkAreaQuery = null;
            
            serviceData.proximityBuffingOthersWorkAreaQuery?.RemoveAllListeners();
            serviceData.proximityBuffingOthersWorkAreaQuery = null;
            
            serviceData.buffTriggerWorkAreaQuery?.RemoveAllListeners();
            serviceData.buffTriggerWorkAreaQuery = null;

            serviceData.resourceSlotQuery?.RemoveAllListeners();
            serviceData.resourceSlotQuery = null;
        }

        /// <summary>
        /// Exposes the record with all six slots, any of which may be null.
        /// </summary>
        public IUIBuildingAreaQueryService.BuildingAreaQueryServiceData GetCurrentQueryData()
        {
            return serviceData;
        }

        /// <summary>
        /// For example, with the 0.2 interval and steps of 0.15, the first call does nothing and
        /// the second reaches 0.30, refreshes once and keeps 0.10. A single long step of 0.5 also
        /// refreshes only once and keeps 0.1, with no catch-up.
        /// </summary>
        public void Tick(float unscaledDeltaTime)
        {
            updateTimer += unscaledDeltaTime;
            if (updateTimer >= QUERY_UPDATE_INTERVAL)
            {
                // Slots are checked one by one because any of them may be empty.
                if (serviceData.workAreaQuery != null)
                {
                    serviceData.workAreaQuery.Update();
                }
                if (serviceData.closestInWorkAreaQuery != null)
                {
                    serviceData.closestInWorkAreaQuery.Update();
                }
                if (serviceData.proximityBuffWorkAreaQuery != null)
                {
                    serviceData.proximityBuffWorkAreaQuery.Update();
                }
                if (serviceData.proximityBuffingOthersWorkAreaQuery != null)
                {
                    serviceData.proximityBuffingOthersWorkAreaQuery.Update();
                }
                if (serviceData.buffTriggerWorkAreaQuery != null)
                {
                    serviceData.buffTriggerWorkAreaQuery.Update();
                }
                if (serviceData.resourceSlotQuery != null)
                {
                    serviceData.resourceSlotQuery.Update();
                }

                // Keeps the overshoot so the refresh rhythm does not drift with uneven steps.
                updateTimer %= QUERY_UPDATE_INTERVAL;
            }
            
        }

        /// <summary>
        /// The session hooks do nothing, so the queries in serviceData stay until
        /// ResetCurrentQueries clears them.
        /// </summary>
        public void OnExitSession() { }
        public void OnNewSession() { }
        public void OnQuit() { }

        /// <summary>
        /// Only yields. Loading a save changes no query state here.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }
    }
}

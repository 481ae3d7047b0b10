/*
 * Builds debug descriptions of ECS entities. It finds the entity's packed world, reads its entity
 * data and components, and resolves a display name through the injected localization service.
 * Building and resource entities are handled by separate methods, because each casts the tag
 * bitmask to its own flags enum. The string methods check the entity's validity first and then
 * format the tuple into one line. Each new instance replaces the static instance and receives its
 * services from Core when it is built.
 */
using Framework;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

public class DebugHelper
{
    public static DebugHelper instance;

    [InjectService]
    private ILocalizationService localizationService;

    public DebugHelper()
    {
        // The last constructed instance wins, and injection has to finish before any lookup,
        // because localizationService is null until then.
        DebugHelper.instance = this;
        Core.GetInstance().InjectServicesFor(this);
    }

    /// <summary>
    /// Returns a placeholder tuple of "unknown", no components and zero tags for a dead entity, for
    /// an entity that is invalid when force is false, and for any exception. Only the dead case
    /// returns a null world.
    /// </summary>
    public (string entityName, string entityDefName, object[] components, EcsTag.Building.DEBUGBuildingTags tags, EcsWorld.EntityData entityData, EcsWorld world) GetDebugInfo(int entity, bool force = false)
    {

        if(!EcsWorld.IsEntityWorldAlive(entity))
        {
            return ("unknown", "unknown", new object[0], (EcsTag.Building.DEBUGBuildingTags) 0ul, new(), null);
        }

        // The force flag is inverted into the second argument, so forcing also changes how the
        // world is looked up.
        EcsWorld world = EcsWorld.GetPackedWorld(entity, !force);

        if(!force && !world.IsEntityValid(entity))
        {
            return ("unknown", "unknown", new object[0], (EcsTag.Building.DEBUGBuildingTags)0ul, new(), world);
        }

        // Any failure from data access, the component lookup or the dictionary indexing falls
        // through to the placeholder catch branch.
        try{
            EcsWorld.EntityData entityData = world.GetEntityData(entity);

            if(Components.MWAGlobal.HasEntityInfoComponent(entity))
            {
                Components.EntityInfoComponent entityInfo = Components.MWAGlobal.GetEntityInfoComponent(entity);

                string entityDefName = localizationService.GetLocalization(entityInfo.nameLocaHash);
                // When the localization service returns the literal "LOCA MISSING", the name falls
                // back to the debug name of the entity definition ID.
                if(entityDefName == "LOCA MISSING")
                {
                    entityDefName = Debugging.DEBUGONLY_Buildings.GetStringFromId(Components.MWAGlobal.GetEntityDefinitionComponent(entity).entityDefinitionID);
                }

                return (EcsEntityType.DEBUGONLY_entityType2String[world.GetEntityType(entity)], entityDefName, world.__GetComponents(entity), (EcsTag.Building.DEBUGBuildingTags)entityData.bitmask.tagBitMask, entityData, world);
            }

            return (EcsEntityType.DEBUGONLY_entityType2String[world.GetEntityType(entity)], "Unknown EntityDef", world.__GetComponents(entity), (EcsTag.Building.DEBUGBuildingTags)entityData.bitmask.tagBitMask, world.GetEntityData(entity), world);
        }
        catch(Exception _)
        {
            return ("unknown", "unknown", new object[0], (EcsTag.Building.DEBUGBuildingTags)0ul, new(), world);
        }
    }

    /// <summary>
    /// Has no alive, validity or exception checks, unlike GetDebugInfo. A bad entity therefore
    /// throws, so callers should go through GetResourceDebugInfoString, which checks validity
    /// first.
    /// </summary>
    public (string entityName, string entityDefName, object[] components, EcsTag.Resource.DEBUGResourceTags tags, EcsWorld.EntityData entityData, EcsWorld world) GetResourceDebugInfo(int entity)
    {
        EcsWorld world = EcsWorld.GetPackedWorld(entity);
        EcsWorld.EntityData entityData = world.GetEntityData(entity);

        if(Components.MWAGlobal.HasEntityInfoComponent(entity))
        {
            Components.EntityInfoComponent entityInfo = Components.MWAGlobal.GetEntityInfoComponent(entity);

            string entityDefName = localizationService.GetLocalization(entityInfo.nameLocaHash);

            return (EcsEntityType.DEBUGONLY_entityType2String[world.GetEntityType(entity)], entityDefName, world.__GetComponents(entity), (EcsTag.Resource.DEBUGResourceTags)entityData.bitmask.tagBitMask, entityData, world);
        }
        
        return (EcsEntityType.DEBUGONLY_entityType2String[world.GetEntityType(entity)], "Unknown EntityDef", world.__GetComponents(entity), (EcsTag.Resource.DEBUGResourceTags)entityData.bitmask.tagBitMask, world.GetEntityData(entity), world);
    }

    public string GetDebugInfoString(int entity, bool force = false)
    {
        // With force set, the validity check is skipped and GetDebugInfo decides what to return.
        if(force || Components.MWAGlobal.IsEntityValid(entity))
        {
            var (entityName, entityDefName, components, tags, entityData, world) = GetDebugInfo(entity, force);

            // The world is accessed null-conditionally because a dead entity yields a null world.
            // Null component slots are filtered out before their type names are listed.
            return $"[{entity}|{entityName}] Name:{entityDefName} Tags:[{GetAllTags(tags)}]({(ulong)tags}) WorldIdx:{world?.WorldArrayIdx} WorldType:{world?.GetType()}] Components:[{string.Join(", ", components.Where(c => c is not null).Select(o => o.GetType().Name))}]";
        }
        
        
        return "Invalid Entity";
    }

    public string GetResourceDebugInfoString(int entity)
    {
        if(Components.MWAGlobal.IsEntityValid(entity))
        {
            var (entityName, entityDefName, components, tags, entityData, world) = GetResourceDebugInfo(entity);

            return $"[{entity}|{entityName}] Name:{entityDefName} Tags:[{GetAllTags(tags)}]({(ulong)tags}) WorldIdx:{world.WorldArrayIdx} WorldType:{world.GetType()}] Components:[{string.Join(", ", components.Where(c => c is not null).Select(o => o.GetType().Name))}]";
        }


        return "Invalid Entity";
    }

    public object GetBuildingTags(ulong tags)
    {
        // Masks the low four bits as the key for the entity-type name: tags 0x23 gives key 3. The
        // full value is also returned as building tags.
        ulong rootTags = tags & 0b1111;
        return (EcsEntityType.DEBUGONLY_entityType2String[rootTags], (EcsTag.Building.DEBUGBuildingTags)tags);
    }

    private static string GetAllTags(Enum myEnum)
    {
        var returnList = new List<string>();
        // Lists every enum member whose bits are all set in the value. A member equal to zero
        // always matches HasFlag, so it appears in every result.
        foreach(Enum value in Enum.GetValues(myEnum.GetType()))
            if(myEnum.HasFlag(value))
                returnList.Add(value.ToString());
        return string.Join("|", returnList);
    }
}

// World glue: component access straight from a packed entity id (the id names its world), and the
// same for a world known only as EcsWorld. Each call finds the world again, like MWAGlobal.
using System;
using System.Runtime.CompilerServices;
using Components;
using Leopotam.EcsLite;

public static class PackedEntityExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ref TransformComponent GetTransformComponent(this int packedEntity)
    {
        return ref MWAGlobal.GetTransformComponent(packedEntity);
    }

    public static bool HasTransformComponent(this int packedEntity, out TransformComponent result)
    {
        return MWAGlobal.HasTransformComponent(packedEntity, out result);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ref TransformChangedComponent GetTransformChangedComponent(this int packedEntity)
    {
        return ref MWAGlobal.GetTransformChangedComponent(packedEntity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ref ColliderComponent GetColliderComponent(this int packedEntity)
    {
        return ref MWAGlobal.GetColliderComponent(packedEntity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ref ColliderComponent AddColliderComponent(this int packedEntity)
    {
        return ref MWAGlobal.AddColliderComponent(packedEntity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ref RenderComponent GetRenderComponent(this int packedEntity)
    {
        return ref MWAGlobal.GetRenderComponent(packedEntity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ref UnitRelevantComponent GetUnitRelevantComponent(this int packedEntity)
    {
        return ref MWAGlobal.GetUnitRelevantComponent(packedEntity);
    }

    public static bool HasPathfinderComponent(this int packedEntity)
    {
        return MWAGlobal.HasPathfinderComponent(packedEntity);
    }

    /// <summary>
    /// Storage exists only in zone worlds; an entity of any other world has none.
    /// </summary>
    public static bool HasStorageComponent(this int packedEntity)
    {
        return EcsWorld.GetPackedWorld(packedEntity) is EZEcsWorld world && world.HasStorageComponent(packedEntity);
    }

    /// <summary>
    /// Workers exist only in zone worlds; an entity of any other world has none.
    /// </summary>
    public static bool HasWorkersComponent(this int packedEntity, out WorkersComponent result)
    {
        if (EcsWorld.GetPackedWorld(packedEntity) is EZEcsWorld world)
        {
            return world.HasWorkersComponent(packedEntity, out result);
        }

        result = default;
        return false;
    }

    public static bool IsEntityValid(this int packedEntity)
    {
        return MWAGlobal.IsEntityValid(packedEntity);
    }

    /// <summary>
    /// True when the entity is still alive: a packed id in the world it names, a raw id in the
    /// given world. The entity comes out as it went in.
    /// </summary>
    public static bool Unpack(this int packedEntity, EcsWorld world, out int entity)
    {
        entity = packedEntity;
        if (EcsWorld.GetPackedRawEntityId(packedEntity) != packedEntity)
        {
            return EcsWorld.IsPackedEntityAlive(packedEntity);
        }

        return world != null && world.IsEntityValid(packedEntity);
    }

    public static EZMiscWorld GetMiscWorld(this int packedEntity)
    {
        return EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
    }

    public static EZEcsWorld GetEZEcsWorld(this int packedEntity)
    {
        return EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    }

    /// <summary>
    /// The world of a packed entity, or, for a value without world bits, the world with that
    /// index. When no world exists there: null if silent, else an exception.
    /// </summary>
    public static EcsWorld IdentifyWorldByEntityOrWorldID(this int entityOrWorldID, bool silent)
    {
        EcsWorld world = null;
        if (EcsWorld.GetPackedRawEntityId(entityOrWorldID) != entityOrWorldID)
        {
            if (EcsWorld.IsEntityWorldAlive(entityOrWorldID))
            {
                world = EcsWorld.GetPackedWorld(entityOrWorldID, false);
            }
        }
        else if (entityOrWorldID >= 0 && entityOrWorldID < EcsWorld.worlds.Length)
        {
            world = EcsWorld.worlds[entityOrWorldID];
        }

        if (world == null && !silent)
        {
            throw new ArgumentException($"{entityOrWorldID} names neither an entity of a world nor a world.");
        }

        return world;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ref TransformComponent GetTransformComponent(this EcsWorld world, int packedEntity)
    {
        return ref ((IGlobalEcsWorld)world).GetTransformComponent(packedEntity);
    }

    /// <summary>
    /// Whether the entity has the tag with the given bit number.
    /// </summary>
    public static bool HasTag(this EcsWorld world, int packedEntity, int tagBit)
    {
        return world.HasTagAll(packedEntity, 1ul << tagBit);
    }
}

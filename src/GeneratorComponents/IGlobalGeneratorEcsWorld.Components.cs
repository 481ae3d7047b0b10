/*
 * Declares the generator world's access contract in the same shape as the main world's: a
 * read-only ZoneID, the eight typed accessors for its one component type, DummyComponent, and the
 * ulong tag-mask, entity-data and validity members.
 */
using System;
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;
using Object = UnityEngine.Object;

namespace GeneratorComponents;
#pragma warning disable 1591

/// <summary>
/// A distinct type from Components.IGlobalEcsWorld despite the shared simple name, so an object
/// implementing one is not usable where the other is required.
/// </summary>
public interface IGlobalEcsWorld {
    public int ZoneID { get; }

    public ref DummyComponent GetDummyComponent(int entity);

    public ref DummyComponent GetOrAddDummyComponent(int entity);

    public bool HasDummyComponent(int entity);

    public ref DummyComponent AddDummyComponent(int entity);

    public bool HasDummyComponent(int packedEntity, out DummyComponent result);

    public void DelDummyComponent(int entity);

    public void DelDummyComponentIfPresent(int entity);

    public void MarkDirtyDummyComponent(int entity);


    public void AddTag(int packedEntity, ulong tag1);

    public void AddTag(int packedEntity, ulong tag1, ulong tag2);

    public void AddTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3);

    public ulong GetTagMask(int packedEntity);

    public void SetTagMask(int packedEntity, ulong setMask);

    public void RemoveTag(int packedEntity, ulong tag1);

    public void RemoveTag(int packedEntity, ulong tag1, ulong tag2);

    public void RemoveTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3);

    public bool HasTagAll(int packedEntity, ulong bitmask);

    public bool HasTagSome(int packedEntity, ulong bitmask);

    public ref EcsWorld.EntityData GetEntityData(int packedEntity);
    public bool IsEntityValid(int packedEntity);
}

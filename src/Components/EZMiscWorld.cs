/*
 * Builds one ECS world that owns a fixed set of component pools and gives each component the same
 * typed API on top of its pool. The constructor injects services, stores the name and a WorldInfo
 * for the zone, then creates each pool and stamps it with a pair made of a word index and a
 * single-bit mask: word 0 takes bits 0 to 36 in declaration order and word 1 takes bits 59 to 63.
 * Each component gets ref-returning get, get-or-add, add and delete wrappers, a lookup by packed
 * entity that copies the value out, a dirty mark that forwards the pair, and two read-outs of the
 * pair. A component's pair is written as literals in four places, the constructor and three
 * members, and they have to stay identical. The closing block implements IGlobalEcsWorld's tag and
 * entity-data members by forwarding to same-named methods of the world.
 */
using System.Runtime.CompilerServices;
using Components;
using Data;
using Framework;
using Leopotam.EcsLite;

namespace Components
{
	public partial class EZMiscWorld : EcsWorld, IGlobalEcsWorld
	{
		/// <summary>
		/// ZoneID has no backing field of its own. Each read goes through worldInfo, so once
		/// __SetWorldInfo swaps that object the property reports the new object's ZoneId with no
		/// further update.
		/// </summary>
		public int ZoneID { get => worldInfo.ZoneId; }
		
		/// <summary>
		/// Delegates with zone 0 and id 0, leaving name null and the config at its default. A world
		/// built this way runs exactly the same injection and pool setup as one built with explicit
		/// arguments.
		/// </summary>
		public EZMiscWorld()
			: this(0, 0)
		{
		}

		/// <summary>
		/// The steps run in a fixed order: the base EcsWorld constructor with id and cfg, then
		/// service injection, then Name and worldInfo, then every pool with its bit pair. cfg is
		/// this constructor's own parameter passed on by ref, so if the base constructor reassigns
		/// it, the caller's variable is not affected.
		/// </summary>
		public EZMiscWorld(int zoneId, int id, string name = null, EcsWorld.Config cfg = default)
			: base(id, ref cfg)
		{
			// Inject all dependencies.
			Core.GetInstance().InjectServicesFor(this, true);
			// Name stays null when the caller leaves out the name argument, as the parameterless
			// constructor does.
			Name = name;
			// ZoneID reads ZoneId from this object, so the zoneId passed in here is what the
			// property works from until __SetWorldInfo installs another WorldInfo.
			worldInfo = new WorldInfo(zoneId);

			// Pool initializations					
			pTransformComponent = GetPool<TransformComponent>(4);
			// Each pool is fetched and then stamped right away with its pair; here that is word 0,
			// bit 0, mask 1ul << 0 = 1. The lines below raise the bit by one per pool in listing
			// order, and no two pools share a pair. The GetPool argument varies between pools (4,
			// -1, 1 or 2) and is passed on unchanged.
			pTransformComponent.OverrideInternalBitmask(0, 1ul << 0);

			pRenderComponent = GetPool<RenderComponent>(4);
			// Bit 1 gives mask 2, so TransformComponent and RenderComponent together cover the
			// masks 1 | 2 = 3 in word 0.
			pRenderComponent.OverrideInternalBitmask(0, 1ul << 1);

			pDirtyComponent = GetPool<DirtyComponent>(4);
			// DirtyComponent gets bit 2 (mask 4) like any other component; nothing in this
			// constructor treats it differently from the pools around it.
			pDirtyComponent.OverrideInternalBitmask(0, 1ul << 2);

			pDataWatchComponent = GetPool<DataWatchComponent>(4);
			pDataWatchComponent.OverrideInternalBitmask(0, 1ul << 3);

			pTimerComponent = GetPool<TimerComponent>(4);
			pTimerComponent.OverrideInternalBitmask(0, 1ul << 4);

			pVisualsComponent = GetPool<VisualsComponent>(4);
			pVisualsComponent.OverrideInternalBitmask(0, 1ul << 5);

			pEntityGroupComponent = GetPool<EntityGroupComponent>(4);
			// Bit 6 gives mask 64. The masks handed out so far in word 0 add up to 1 + 2 + 4 + 8 +
			// 16 + 32 + 64 = 127, the low seven bits.
			pEntityGroupComponent.OverrideInternalBitmask(0, 1ul << 6);

			pTimerSetFlagAfterFinishComponent = GetPool<TimerSetFlagAfterFinishComponent>(4);
			// Bit 7, mask 128, completes the lowest byte of word 0: the eight pools from
			// TransformComponent through this one occupy the masks 1 to 128, which together make
			// 255.
			pTimerSetFlagAfterFinishComponent.OverrideInternalBitmask(0, 1ul << 7);

			pDeBuffComponent = GetPool<DeBuffComponent>(4);
			pDeBuffComponent.OverrideInternalBitmask(0, 1ul << 8);

			pTransformChangedComponent = GetPool<TransformChangedComponent>(4);
			// TransformChangedComponent gets its own bit 9 (mask 512), separate from
			// TransformComponent's bit 0, so each of the two has a pair of its own.
			pTransformChangedComponent.OverrideInternalBitmask(0, 1ul << 9);

			pColliderComponent = GetPool<ColliderComponent>(4);
			pColliderComponent.OverrideInternalBitmask(0, 1ul << 10);

			pIterationsComponent = GetPool<IterationsComponent>(4);
			pIterationsComponent.OverrideInternalBitmask(0, 1ul << 11);

			pEntityDefinitionComponent = GetPool<EntityDefinitionComponent>(4);
			pEntityDefinitionComponent.OverrideInternalBitmask(0, 1ul << 12);

			pPathComponent = GetPool<PathComponent>(4);
			pPathComponent.OverrideInternalBitmask(0, 1ul << 13);

			pPathfinderComponent = GetPool<PathfinderComponent>(4);
			pPathfinderComponent.OverrideInternalBitmask(0, 1ul << 14);

			pRequestPathComponent = GetPool<RequestPathComponent>(4);
			// Bit 15, mask 32768, is the top bit of the low 16 bits of word 0; the next pool moves
			// on to bit 16, mask 65536.
			pRequestPathComponent.OverrideInternalBitmask(0, 1ul << 15);

			pOnPathReadyComponent = GetPool<OnPathReadyComponent>(4);
			pOnPathReadyComponent.OverrideInternalBitmask(0, 1ul << 16);

			pCoarseGridComponent = GetPool<CoarseGridComponent>(4);
			pCoarseGridComponent.OverrideInternalBitmask(0, 1ul << 17);

			pStopPathfinderComponent = GetPool<StopPathfinderComponent>(-1);
			// Bit 18 gives mask 262144. StopPathfinderComponent is the first pool in the list
			// requested with -1 rather than 4, and the bit numbering simply continues across that
			// change.
			pStopPathfinderComponent.OverrideInternalBitmask(0, 1ul << 18);

			pPatrolComponent = GetPool<PatrolComponent>(-1);
			pPatrolComponent.OverrideInternalBitmask(0, 1ul << 19);

			pEntityInfoComponent = GetPool<EntityInfoComponent>(-1);
			pEntityInfoComponent.OverrideInternalBitmask(0, 1ul << 20);

			pAudioAmbientComponent = GetPool<AudioAmbientComponent>(4);
			pAudioAmbientComponent.OverrideInternalBitmask(0, 1ul << 21);

			pAudioOnClickComponent = GetPool<AudioOnClickComponent>(4);
			pAudioOnClickComponent.OverrideInternalBitmask(0, 1ul << 22);

			pChildrenComponent = GetPool<ChildrenComponent>(-1);
			pChildrenComponent.OverrideInternalBitmask(0, 1ul << 23);

			pChangeGroundTypeComponent = GetPool<ChangeGroundTypeComponent>(-1);
			pChangeGroundTypeComponent.OverrideInternalBitmask(0, 1ul << 24);

			pHighlightingComponent = GetPool<HighlightingComponent>(-1);
			pHighlightingComponent.OverrideInternalBitmask(0, 1ul << 25);

			pChangedComponent = GetPool<ChangedComponent>(-1);
			pChangedComponent.OverrideInternalBitmask(0, 1ul << 26);

			pLockedEntityComponent = GetPool<LockedEntityComponent>(4);
			pLockedEntityComponent.OverrideInternalBitmask(0, 1ul << 27);

			pChangeAnimationComponent = GetPool<ChangeAnimationComponent>(-1);
			pChangeAnimationComponent.OverrideInternalBitmask(0, 1ul << 28);

			pAnimationPathfinderComponent = GetPool<AnimationPathfinderComponent>(-1);
			pAnimationPathfinderComponent.OverrideInternalBitmask(0, 1ul << 29);

			pUnitRelevantComponent = GetPool<UnitRelevantComponent>(-1);
			pUnitRelevantComponent.OverrideInternalBitmask(0, 1ul << 30);

			pParentComponent = GetPool<ParentComponent>(-1);
			// Bit 31 gives 2147483648 (0x80000000). Because 1ul is an unsigned 64-bit literal, the
			// result is positive and stays in bit 31; an int literal 1 shifted by 31 would give
			// int.MinValue instead.
			pParentComponent.OverrideInternalBitmask(0, 1ul << 31);

			pNavGraphCutComponent = GetPool<NavGraphCutComponent>(-1);
			// Bit 32, mask 4294967296 (0x100000000), is only reachable because the literal is a
			// ulong. With an int 1, C# masks the shift count to its low five bits, so 1 << 32
			// would equal 1 and collide with TransformComponent's bit 0.
			pNavGraphCutComponent.OverrideInternalBitmask(0, 1ul << 32);

			pLightsComponent = GetPool<LightsComponent>(-1);
			pLightsComponent.OverrideInternalBitmask(0, 1ul << 33);

			pAudioVehicleComponent = GetPool<AudioVehicleComponent>(1);
			// AudioVehicleComponent sits at bit 34, mask 17179869184, and the numbering continues
			// without gaps through bit 36.
			pAudioVehicleComponent.OverrideInternalBitmask(0, 1ul << 34);

			pEffectComponent = GetPool<EffectComponent>(-1);
			pEffectComponent.OverrideInternalBitmask(0, 1ul << 35);

			pTimeoutComponent = GetPool<TimeoutComponent>(4);
			// TimeoutComponent takes bit 36, mask 68719476736 (0x1000000000), and is the last pool
			// in word 0. Bits 37 to 63 of that word are not assigned by this constructor.
			pTimeoutComponent.OverrideInternalBitmask(0, 1ul << 36);

			pMainMenuRuinSetComponent = GetPool<MainMenuRuinSetComponent>(-1);
			// The word index switches from 0 to 1 here and numbering resumes at bit 59, mask
			// 576460752303423488 (0x0800000000000000). Bits 0 to 58 of word 1 are not assigned
			// here. A bit number alone does not identify a pool, because both words have a bit 59,
			// so the word index has to travel with the mask.
			pMainMenuRuinSetComponent.OverrideInternalBitmask(1, 1ul << 59);

			pCellProductionModeComponent = GetPool<CellProductionModeComponent>(1);
			// Bit 60 of word 1 gives mask 1152921504606846976 (0x1000000000000000).
			pCellProductionModeComponent.OverrideInternalBitmask(1, 1ul << 60);

			pSlotBasedInventoryComponent = GetPool<SlotBasedInventoryComponent>(-1);
			// Bit 61 gives mask 2305843009213693952 (0x2000000000000000); the five pools in word 1
			// count up from bit 59 to the word's top bit.
			pSlotBasedInventoryComponent.OverrideInternalBitmask(1, 1ul << 61);

			pGridSizeComponent = GetPool<GridSizeComponent>(-1);
			// Bit 62 gives mask 4611686018427387904 (0x4000000000000000).
			pGridSizeComponent.OverrideInternalBitmask(1, 1ul << 62);

			pBuildingModeComponent = GetPool<BuildingModeComponent>(2);
			// Bit 63 gives 9223372036854775808 (0x8000000000000000), the highest bit of a ulong.
			// It is larger than long.MaxValue, so the mask can only be held unsigned, and word 1
			// has no higher bit left for another pool.
			pBuildingModeComponent.OverrideInternalBitmask(1, 1ul << 63);

		}

		/// <summary>
		/// Replaces the stored worldInfo outright without checking the argument. ZoneID and
		/// __worldinfo both read the new object on their next call.
		/// </summary>
		public void __SetWorldInfo(WorldInfo worldInfo)
		{
			this.worldInfo = worldInfo;
		}

		/// <summary>
		/// Returns the worldInfo as it is currently stored, the same one ZoneID reads its zone
		/// from.
		/// </summary>
		public WorldInfo __worldinfo
		{
			get { return worldInfo; }
		}


		// Component: TransformComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TransformComponent GetTransformComponent(int entity)
		{
			// Returns a ref into the pool's storage, so assigning through it changes the stored
			// component. Bind it with a ref local to keep that; a plain var local takes a copy
			// when the component is a struct. There is no presence check here, so when it is not
			// known whether the entity holds the component, test with HasTransformComponent first
			// or use GetOrAddTransformComponent.
			return ref pTransformComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TransformComponent GetOrAddTransformComponent(int entity)
		{
			// Reads the pool field once into a local, so Has and the following Get or Add all act
			// on the same pool. An entity that already holds the component keeps its current
			// value; otherwise the ref comes from a fresh Add, and this method sets none of its
			// fields.
			var pool = pTransformComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		/// <summary>
		/// Finds the world from the packed value with GetPackedWorld instead of using this, then
		/// asks that world through the one-argument overload with the same packedEntity. On a hit,
		/// result is assigned from the ref-returning getter, so for a struct component it is a copy
		/// and edits to it do not reach the pool. On a miss, result is default and the method
		/// returns false. result is assigned on both paths, so callers may read it either way.
		/// </summary>
		public bool HasTransformComponent(int packedEntity, out TransformComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasTransformComponent(packedEntity))
			{
				result = world.GetTransformComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasTransformComponent(int entity)
		{
			// A plain membership test on this instance's pool. The int is used as given, with no
			// unpacking and no world lookup, unlike the two-argument overload above.
			return pTransformComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TransformComponent AddTransformComponent(int entity)
		{
			// Adds without checking Has first; GetOrAddTransformComponent is the variant for an
			// entity that may already have the component.
			return ref pTransformComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTransformComponent(int entity)
		{
			// Deletes without a presence check. DelTransformComponentIfPresent puts the same Del
			// behind Has, so there it is only reached for an entity that currently holds the
			// component.
			pTransformComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTransformComponentIfPresent(int entity)
		{
			var pool = pTransformComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyTransformComponent(int entity)
		{
			// Forwards the entity, this world and the pair (0, 1ul << 0 = 1) to
			// _MarkComponentDirty on em. The pair is repeated here as a literal rather than read
			// from the pool, so it has to match the constructor's OverrideInternalBitmask call for
			// pTransformComponent.
			em._MarkComponentDirty(entity, 0, 1ul << 0, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoTransformComponent()
		{
			// Returns the constant pair, not a value read back from the pool: Item1 is the word
			// index 0 and Item2 is the single-bit mask 1.
			return (0, 1ul << 0);
		}

		/// <summary>
		/// Same pair as GetBitmaskInfoTransformComponent, exposed as an expression-bodied property;
		/// every read builds a new tuple.
		/// </summary>
		public (int, ulong) BitmaskTransformComponent => (0, 1ul << 0);


		// Component: RenderComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref RenderComponent GetRenderComponent(int entity)
		{
			return ref pRenderComponent.Get(entity);
		}
		/// <summary>
		/// AggressiveInlining asks the JIT to inline these short forwarders into their callers. It
		/// is a hint, not a guarantee, and the packed lookup overloads in this class do not carry
		/// it.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref RenderComponent GetOrAddRenderComponent(int entity)
		{
			var pool = pRenderComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		/// <summary>
		/// The world used is whatever GetPackedWorld resolves from packedEntity, which need not be
		/// the instance this is called on. The answer is the same whichever EZMiscWorld the call is
		/// made through, since this is never read.
		/// </summary>
		public bool HasRenderComponent(int packedEntity, out RenderComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasRenderComponent(packedEntity))
			{
				result = world.GetRenderComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasRenderComponent(int entity)
		{
			return pRenderComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref RenderComponent AddRenderComponent(int entity)
		{
			return ref pRenderComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelRenderComponent(int entity)
		{
			pRenderComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelRenderComponentIfPresent(int entity)
		{
			var pool = pRenderComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyRenderComponent(int entity)
		{
			// Word 0, bit 1: 1ul << 1 = 2, matching the constructor's stamp on pRenderComponent.
			em._MarkComponentDirty(entity, 0, 1ul << 1, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoRenderComponent()
		{
			return (0, 1ul << 1);
		}

		/// <summary>
		/// Masks from pairs with the same word index can be combined with |. For example, Transform
		/// and Render give 1 | 2 = 3 in word 0. A pair from word 1 differs in Item1, and a combined
		/// mask alone would not show that difference.
		/// </summary>
		public (int, ulong) BitmaskRenderComponent => (0, 1ul << 1);


		// Component: DirtyComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DirtyComponent GetDirtyComponent(int entity)
		{
			return ref pDirtyComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DirtyComponent GetOrAddDirtyComponent(int entity)
		{
			var pool = pDirtyComponent;
			// When the entity already has DirtyComponent, the existing value is returned
			// untouched. Calling this twice in a row yields the same slot the second time rather
			// than a second component.
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasDirtyComponent(int packedEntity, out DirtyComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasDirtyComponent(packedEntity))
			{
				result = world.GetDirtyComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasDirtyComponent(int entity)
		{
			return pDirtyComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DirtyComponent AddDirtyComponent(int entity)
		{
			return ref pDirtyComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelDirtyComponent(int entity)
		{
			pDirtyComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelDirtyComponentIfPresent(int entity)
		{
			var pool = pDirtyComponent;
			// Has is checked first, so for an entity without DirtyComponent this does nothing and
			// Del is never called.
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyDirtyComponent(int entity)
		{
			// MarkDirtyDirtyComponent only forwards DirtyComponent's own pair (0, 1ul << 2 = 4),
			// like every other mark call. Nothing in this method adds or removes a DirtyComponent
			// on the entity.
			em._MarkComponentDirty(entity, 0, 1ul << 2, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoDirtyComponent()
		{
			return (0, 1ul << 2);
		}

		public (int, ulong) BitmaskDirtyComponent => (0, 1ul << 2);


		// Component: DataWatchComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DataWatchComponent GetDataWatchComponent(int entity)
		{
			return ref pDataWatchComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DataWatchComponent GetOrAddDataWatchComponent(int entity)
		{
			var pool = pDataWatchComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasDataWatchComponent(int packedEntity, out DataWatchComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			// The one-argument overload is picked here by arity, so this call tests the pool on
			// the resolved world and does not recurse into the out overload.
			if (world.HasDataWatchComponent(packedEntity))
			{
				result = world.GetDataWatchComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasDataWatchComponent(int entity)
		{
			return pDataWatchComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DataWatchComponent AddDataWatchComponent(int entity)
		{
			return ref pDataWatchComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelDataWatchComponent(int entity)
		{
			pDataWatchComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelDataWatchComponentIfPresent(int entity)
		{
			var pool = pDataWatchComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyDataWatchComponent(int entity)
		{
			// Word 0, bit 3: 1ul << 3 = 8.
			em._MarkComponentDirty(entity, 0, 1ul << 3, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoDataWatchComponent()
		{
			return (0, 1ul << 3);
		}

		/// <summary>
		/// For DataWatchComponent the pair reads Item1 = 0 and Item2 = 8.
		/// </summary>
		public (int, ulong) BitmaskDataWatchComponent => (0, 1ul << 3);


		// Component: TimerComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimerComponent GetTimerComponent(int entity)
		{
			return ref pTimerComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimerComponent GetOrAddTimerComponent(int entity)
		{
			var pool = pTimerComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasTimerComponent(int packedEntity, out TimerComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasTimerComponent(packedEntity))
			{
				result = world.GetTimerComponent(packedEntity);
				return true;
			}

			// default here is default(TimerComponent), so for a struct every field is zero, false
			// or null. The false return is what tells the caller that this value carries no stored
			// data.
			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasTimerComponent(int entity)
		{
			return pTimerComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimerComponent AddTimerComponent(int entity)
		{
			return ref pTimerComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTimerComponent(int entity)
		{
			pTimerComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTimerComponentIfPresent(int entity)
		{
			var pool = pTimerComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyTimerComponent(int entity)
		{
			// Word 0, bit 4: 1ul << 4 = 16. TimerComponent and TimerSetFlagAfterFinishComponent
			// have separate bits, 4 and 7.
			em._MarkComponentDirty(entity, 0, 1ul << 4, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoTimerComponent()
		{
			return (0, 1ul << 4);
		}

		public (int, ulong) BitmaskTimerComponent => (0, 1ul << 4);


		// Component: VisualsComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref VisualsComponent GetVisualsComponent(int entity)
		{
			// Because this is a ref return, a field can be updated in place through the call's
			// result without copying the component out and back.
			return ref pVisualsComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref VisualsComponent GetOrAddVisualsComponent(int entity)
		{
			var pool = pVisualsComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasVisualsComponent(int packedEntity, out VisualsComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasVisualsComponent(packedEntity))
			{
				result = world.GetVisualsComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasVisualsComponent(int entity)
		{
			return pVisualsComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref VisualsComponent AddVisualsComponent(int entity)
		{
			return ref pVisualsComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelVisualsComponent(int entity)
		{
			pVisualsComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelVisualsComponentIfPresent(int entity)
		{
			var pool = pVisualsComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyVisualsComponent(int entity)
		{
			// Word 0, bit 5: 1ul << 5 = 32.
			em._MarkComponentDirty(entity, 0, 1ul << 5, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoVisualsComponent()
		{
			return (0, 1ul << 5);
		}

		public (int, ulong) BitmaskVisualsComponent => (0, 1ul << 5);


		// Component: EntityGroupComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EntityGroupComponent GetEntityGroupComponent(int entity)
		{
			return ref pEntityGroupComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EntityGroupComponent GetOrAddEntityGroupComponent(int entity)
		{
			var pool = pEntityGroupComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			// The ref from pool.Add is passed straight through with return ref, so the caller
			// writes into the newly created slot.
			return ref pool.Add(entity);
		}

		public bool HasEntityGroupComponent(int packedEntity, out EntityGroupComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasEntityGroupComponent(packedEntity))
			{
				result = world.GetEntityGroupComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasEntityGroupComponent(int entity)
		{
			return pEntityGroupComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EntityGroupComponent AddEntityGroupComponent(int entity)
		{
			return ref pEntityGroupComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelEntityGroupComponent(int entity)
		{
			pEntityGroupComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelEntityGroupComponentIfPresent(int entity)
		{
			var pool = pEntityGroupComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyEntityGroupComponent(int entity)
		{
			// Word 0, bit 6: 1ul << 6 = 64.
			em._MarkComponentDirty(entity, 0, 1ul << 6, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoEntityGroupComponent()
		{
			return (0, 1ul << 6);
		}

		public (int, ulong) BitmaskEntityGroupComponent => (0, 1ul << 6);


		// Component: TimerSetFlagAfterFinishComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimerSetFlagAfterFinishComponent GetTimerSetFlagAfterFinishComponent(int entity)
		{
			return ref pTimerSetFlagAfterFinishComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimerSetFlagAfterFinishComponent GetOrAddTimerSetFlagAfterFinishComponent(int entity)
		{
			var pool = pTimerSetFlagAfterFinishComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasTimerSetFlagAfterFinishComponent(int packedEntity, out TimerSetFlagAfterFinishComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasTimerSetFlagAfterFinishComponent(packedEntity))
			{
				result = world.GetTimerSetFlagAfterFinishComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasTimerSetFlagAfterFinishComponent(int entity)
		{
			return pTimerSetFlagAfterFinishComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimerSetFlagAfterFinishComponent AddTimerSetFlagAfterFinishComponent(int entity)
		{
			return ref pTimerSetFlagAfterFinishComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTimerSetFlagAfterFinishComponent(int entity)
		{
			pTimerSetFlagAfterFinishComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTimerSetFlagAfterFinishComponentIfPresent(int entity)
		{
			var pool = pTimerSetFlagAfterFinishComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyTimerSetFlagAfterFinishComponent(int entity)
		{
			// Word 0, bit 7: 1ul << 7 = 128, the last bit of the lowest byte.
			em._MarkComponentDirty(entity, 0, 1ul << 7, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoTimerSetFlagAfterFinishComponent()
		{
			return (0, 1ul << 7);
		}

		public (int, ulong) BitmaskTimerSetFlagAfterFinishComponent => (0, 1ul << 7);


		// Component: DeBuffComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DeBuffComponent GetDeBuffComponent(int entity)
		{
			return ref pDeBuffComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DeBuffComponent GetOrAddDeBuffComponent(int entity)
		{
			var pool = pDeBuffComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasDeBuffComponent(int packedEntity, out DeBuffComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasDeBuffComponent(packedEntity))
			{
				result = world.GetDeBuffComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasDeBuffComponent(int entity)
		{
			return pDeBuffComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DeBuffComponent AddDeBuffComponent(int entity)
		{
			// Like the other Add wrappers, this returns a ref into the new slot, so the component
			// can be initialised through the returned ref in the same statement.
			return ref pDeBuffComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelDeBuffComponent(int entity)
		{
			pDeBuffComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelDeBuffComponentIfPresent(int entity)
		{
			var pool = pDeBuffComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyDeBuffComponent(int entity)
		{
			// Word 0, bit 8: 1ul << 8 = 256, the first bit of the second byte.
			em._MarkComponentDirty(entity, 0, 1ul << 8, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoDeBuffComponent()
		{
			return (0, 1ul << 8);
		}

		public (int, ulong) BitmaskDeBuffComponent => (0, 1ul << 8);


		// Component: TransformChangedComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TransformChangedComponent GetTransformChangedComponent(int entity)
		{
			return ref pTransformChangedComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TransformChangedComponent GetOrAddTransformChangedComponent(int entity)
		{
			var pool = pTransformChangedComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasTransformChangedComponent(int packedEntity, out TransformChangedComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasTransformChangedComponent(packedEntity))
			{
				result = world.GetTransformChangedComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasTransformChangedComponent(int entity)
		{
			return pTransformChangedComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TransformChangedComponent AddTransformChangedComponent(int entity)
		{
			return ref pTransformChangedComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTransformChangedComponent(int entity)
		{
			pTransformChangedComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTransformChangedComponentIfPresent(int entity)
		{
			var pool = pTransformChangedComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyTransformChangedComponent(int entity)
		{
			// Word 0, bit 9: 1ul << 9 = 512. This mark call passes only 512, never
			// TransformComponent's mask 1.
			em._MarkComponentDirty(entity, 0, 1ul << 9, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoTransformChangedComponent()
		{
			return (0, 1ul << 9);
		}

		public (int, ulong) BitmaskTransformChangedComponent => (0, 1ul << 9);


		// Component: ColliderComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ColliderComponent GetColliderComponent(int entity)
		{
			return ref pColliderComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ColliderComponent GetOrAddColliderComponent(int entity)
		{
			var pool = pColliderComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		/// <summary>
		/// Reading through this overload and then changing result leaves the pool as it was. To
		/// change the stored ColliderComponent, use GetColliderComponent or
		/// GetOrAddColliderComponent, which return refs.
		/// </summary>
		public bool HasColliderComponent(int packedEntity, out ColliderComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasColliderComponent(packedEntity))
			{
				result = world.GetColliderComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasColliderComponent(int entity)
		{
			return pColliderComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ColliderComponent AddColliderComponent(int entity)
		{
			return ref pColliderComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelColliderComponent(int entity)
		{
			pColliderComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelColliderComponentIfPresent(int entity)
		{
			var pool = pColliderComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyColliderComponent(int entity)
		{
			// Word 0, bit 10: 1ul << 10 = 1024.
			em._MarkComponentDirty(entity, 0, 1ul << 10, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoColliderComponent()
		{
			return (0, 1ul << 10);
		}

		public (int, ulong) BitmaskColliderComponent => (0, 1ul << 10);


		// Component: IterationsComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref IterationsComponent GetIterationsComponent(int entity)
		{
			return ref pIterationsComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref IterationsComponent GetOrAddIterationsComponent(int entity)
		{
			var pool = pIterationsComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasIterationsComponent(int packedEntity, out IterationsComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasIterationsComponent(packedEntity))
			{
				result = world.GetIterationsComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasIterationsComponent(int entity)
		{
			return pIterationsComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref IterationsComponent AddIterationsComponent(int entity)
		{
			return ref pIterationsComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelIterationsComponent(int entity)
		{
			pIterationsComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelIterationsComponentIfPresent(int entity)
		{
			var pool = pIterationsComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyIterationsComponent(int entity)
		{
			// Word 0, bit 11: 1ul << 11 = 2048.
			em._MarkComponentDirty(entity, 0, 1ul << 11, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoIterationsComponent()
		{
			return (0, 1ul << 11);
		}

		public (int, ulong) BitmaskIterationsComponent => (0, 1ul << 11);


		// Component: EntityDefinitionComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EntityDefinitionComponent GetEntityDefinitionComponent(int entity)
		{
			return ref pEntityDefinitionComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EntityDefinitionComponent GetOrAddEntityDefinitionComponent(int entity)
		{
			var pool = pEntityDefinitionComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasEntityDefinitionComponent(int packedEntity, out EntityDefinitionComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasEntityDefinitionComponent(packedEntity))
			{
				result = world.GetEntityDefinitionComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasEntityDefinitionComponent(int entity)
		{
			return pEntityDefinitionComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EntityDefinitionComponent AddEntityDefinitionComponent(int entity)
		{
			return ref pEntityDefinitionComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelEntityDefinitionComponent(int entity)
		{
			pEntityDefinitionComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelEntityDefinitionComponentIfPresent(int entity)
		{
			var pool = pEntityDefinitionComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyEntityDefinitionComponent(int entity)
		{
			// Word 0, bit 12: 1ul << 12 = 4096.
			em._MarkComponentDirty(entity, 0, 1ul << 12, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoEntityDefinitionComponent()
		{
			return (0, 1ul << 12);
		}

		public (int, ulong) BitmaskEntityDefinitionComponent => (0, 1ul << 12);


		// Component: PathComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref PathComponent GetPathComponent(int entity)
		{
			return ref pPathComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref PathComponent GetOrAddPathComponent(int entity)
		{
			var pool = pPathComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasPathComponent(int packedEntity, out PathComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasPathComponent(packedEntity))
			{
				result = world.GetPathComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasPathComponent(int entity)
		{
			return pPathComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref PathComponent AddPathComponent(int entity)
		{
			return ref pPathComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelPathComponent(int entity)
		{
			pPathComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelPathComponentIfPresent(int entity)
		{
			var pool = pPathComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyPathComponent(int entity)
		{
			// Word 0, bit 13: 1ul << 13 = 8192. Together with PathfinderComponent's mask, this
			// gives 8192 | 16384 = 24576 in word 0.
			em._MarkComponentDirty(entity, 0, 1ul << 13, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoPathComponent()
		{
			return (0, 1ul << 13);
		}

		public (int, ulong) BitmaskPathComponent => (0, 1ul << 13);


		// Component: PathfinderComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref PathfinderComponent GetPathfinderComponent(int entity)
		{
			return ref pPathfinderComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref PathfinderComponent GetOrAddPathfinderComponent(int entity)
		{
			var pool = pPathfinderComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			// Has is evaluated once, and the branch taken decides whether the returned ref points
			// at an existing PathfinderComponent or a newly added one.
			return ref pool.Add(entity);
		}

		public bool HasPathfinderComponent(int packedEntity, out PathfinderComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasPathfinderComponent(packedEntity))
			{
				result = world.GetPathfinderComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasPathfinderComponent(int entity)
		{
			return pPathfinderComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref PathfinderComponent AddPathfinderComponent(int entity)
		{
			return ref pPathfinderComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelPathfinderComponent(int entity)
		{
			pPathfinderComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelPathfinderComponentIfPresent(int entity)
		{
			var pool = pPathfinderComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyPathfinderComponent(int entity)
		{
			// Word 0, bit 14: 1ul << 14 = 16384.
			em._MarkComponentDirty(entity, 0, 1ul << 14, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoPathfinderComponent()
		{
			return (0, 1ul << 14);
		}

		public (int, ulong) BitmaskPathfinderComponent => (0, 1ul << 14);


		// Component: RequestPathComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref RequestPathComponent GetRequestPathComponent(int entity)
		{
			return ref pRequestPathComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref RequestPathComponent GetOrAddRequestPathComponent(int entity)
		{
			var pool = pRequestPathComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasRequestPathComponent(int packedEntity, out RequestPathComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasRequestPathComponent(packedEntity))
			{
				result = world.GetRequestPathComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasRequestPathComponent(int entity)
		{
			return pRequestPathComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref RequestPathComponent AddRequestPathComponent(int entity)
		{
			return ref pRequestPathComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelRequestPathComponent(int entity)
		{
			pRequestPathComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelRequestPathComponentIfPresent(int entity)
		{
			var pool = pRequestPathComponent;
			// A second call in a row finds Has false and does nothing, so clearing a
			// RequestPathComponent this way does not depend on whether one was present.
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyRequestPathComponent(int entity)
		{
			// Word 0, bit 15: 1ul << 15 = 32768, the top bit of the low 16 bits.
			em._MarkComponentDirty(entity, 0, 1ul << 15, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoRequestPathComponent()
		{
			return (0, 1ul << 15);
		}

		public (int, ulong) BitmaskRequestPathComponent => (0, 1ul << 15);


		// Component: OnPathReadyComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref OnPathReadyComponent GetOnPathReadyComponent(int entity)
		{
			return ref pOnPathReadyComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref OnPathReadyComponent GetOrAddOnPathReadyComponent(int entity)
		{
			var pool = pOnPathReadyComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasOnPathReadyComponent(int packedEntity, out OnPathReadyComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasOnPathReadyComponent(packedEntity))
			{
				result = world.GetOnPathReadyComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasOnPathReadyComponent(int entity)
		{
			return pOnPathReadyComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref OnPathReadyComponent AddOnPathReadyComponent(int entity)
		{
			return ref pOnPathReadyComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelOnPathReadyComponent(int entity)
		{
			pOnPathReadyComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelOnPathReadyComponentIfPresent(int entity)
		{
			var pool = pOnPathReadyComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyOnPathReadyComponent(int entity)
		{
			// Word 0, bit 16: 1ul << 16 = 65536 (0x10000), the first mask above 16 bits.
			em._MarkComponentDirty(entity, 0, 1ul << 16, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoOnPathReadyComponent()
		{
			return (0, 1ul << 16);
		}

		public (int, ulong) BitmaskOnPathReadyComponent => (0, 1ul << 16);


		// Component: CoarseGridComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref CoarseGridComponent GetCoarseGridComponent(int entity)
		{
			return ref pCoarseGridComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref CoarseGridComponent GetOrAddCoarseGridComponent(int entity)
		{
			var pool = pCoarseGridComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasCoarseGridComponent(int packedEntity, out CoarseGridComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasCoarseGridComponent(packedEntity))
			{
				result = world.GetCoarseGridComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasCoarseGridComponent(int entity)
		{
			return pCoarseGridComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref CoarseGridComponent AddCoarseGridComponent(int entity)
		{
			return ref pCoarseGridComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelCoarseGridComponent(int entity)
		{
			pCoarseGridComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelCoarseGridComponentIfPresent(int entity)
		{
			var pool = pCoarseGridComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyCoarseGridComponent(int entity)
		{
			// Word 0, bit 17: 1ul << 17 = 131072.
			em._MarkComponentDirty(entity, 0, 1ul << 17, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoCoarseGridComponent()
		{
			return (0, 1ul << 17);
		}

		public (int, ulong) BitmaskCoarseGridComponent => (0, 1ul << 17);


		// Component: StopPathfinderComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref StopPathfinderComponent GetStopPathfinderComponent(int entity)
		{
			return ref pStopPathfinderComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref StopPathfinderComponent GetOrAddStopPathfinderComponent(int entity)
		{
			var pool = pStopPathfinderComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasStopPathfinderComponent(int packedEntity, out StopPathfinderComponent result)
		{
			// For a packed value that GetPackedWorld resolves to a different EZMiscWorld, this
			// reads that world's pool, not the one held by the instance the call is made through.
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasStopPathfinderComponent(packedEntity))
			{
				result = world.GetStopPathfinderComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasStopPathfinderComponent(int entity)
		{
			return pStopPathfinderComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref StopPathfinderComponent AddStopPathfinderComponent(int entity)
		{
			return ref pStopPathfinderComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelStopPathfinderComponent(int entity)
		{
			pStopPathfinderComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelStopPathfinderComponentIfPresent(int entity)
		{
			var pool = pStopPathfinderComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyStopPathfinderComponent(int entity)
		{
			// Word 0, bit 18: 1ul << 18 = 262144. Its pool was requested with -1, but its pair
			// follows the same numbering as the pools requested with 4.
			em._MarkComponentDirty(entity, 0, 1ul << 18, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoStopPathfinderComponent()
		{
			return (0, 1ul << 18);
		}

		public (int, ulong) BitmaskStopPathfinderComponent => (0, 1ul << 18);


		// Component: PatrolComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref PatrolComponent GetPatrolComponent(int entity)
		{
			return ref pPatrolComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref PatrolComponent GetOrAddPatrolComponent(int entity)
		{
			var pool = pPatrolComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasPatrolComponent(int packedEntity, out PatrolComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasPatrolComponent(packedEntity))
			{
				result = world.GetPatrolComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasPatrolComponent(int entity)
		{
			return pPatrolComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref PatrolComponent AddPatrolComponent(int entity)
		{
			return ref pPatrolComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelPatrolComponent(int entity)
		{
			pPatrolComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelPatrolComponentIfPresent(int entity)
		{
			var pool = pPatrolComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyPatrolComponent(int entity)
		{
			// Word 0, bit 19: 1ul << 19 = 524288.
			em._MarkComponentDirty(entity, 0, 1ul << 19, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoPatrolComponent()
		{
			return (0, 1ul << 19);
		}

		public (int, ulong) BitmaskPatrolComponent => (0, 1ul << 19);


		// Component: EntityInfoComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EntityInfoComponent GetEntityInfoComponent(int entity)
		{
			return ref pEntityInfoComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EntityInfoComponent GetOrAddEntityInfoComponent(int entity)
		{
			var pool = pEntityInfoComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasEntityInfoComponent(int packedEntity, out EntityInfoComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasEntityInfoComponent(packedEntity))
			{
				result = world.GetEntityInfoComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasEntityInfoComponent(int entity)
		{
			return pEntityInfoComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EntityInfoComponent AddEntityInfoComponent(int entity)
		{
			return ref pEntityInfoComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelEntityInfoComponent(int entity)
		{
			pEntityInfoComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelEntityInfoComponentIfPresent(int entity)
		{
			var pool = pEntityInfoComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyEntityInfoComponent(int entity)
		{
			// Word 0, bit 20: 1ul << 20 = 1048576 (0x100000).
			em._MarkComponentDirty(entity, 0, 1ul << 20, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoEntityInfoComponent()
		{
			return (0, 1ul << 20);
		}

		public (int, ulong) BitmaskEntityInfoComponent => (0, 1ul << 20);


		// Component: AudioAmbientComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AudioAmbientComponent GetAudioAmbientComponent(int entity)
		{
			return ref pAudioAmbientComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AudioAmbientComponent GetOrAddAudioAmbientComponent(int entity)
		{
			var pool = pAudioAmbientComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasAudioAmbientComponent(int packedEntity, out AudioAmbientComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasAudioAmbientComponent(packedEntity))
			{
				result = world.GetAudioAmbientComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasAudioAmbientComponent(int entity)
		{
			return pAudioAmbientComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AudioAmbientComponent AddAudioAmbientComponent(int entity)
		{
			return ref pAudioAmbientComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelAudioAmbientComponent(int entity)
		{
			pAudioAmbientComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelAudioAmbientComponentIfPresent(int entity)
		{
			var pool = pAudioAmbientComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyAudioAmbientComponent(int entity)
		{
			// Word 0, bit 21: 1ul << 21 = 2097152.
			em._MarkComponentDirty(entity, 0, 1ul << 21, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoAudioAmbientComponent()
		{
			return (0, 1ul << 21);
		}

		public (int, ulong) BitmaskAudioAmbientComponent => (0, 1ul << 21);


		// Component: AudioOnClickComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AudioOnClickComponent GetAudioOnClickComponent(int entity)
		{
			return ref pAudioOnClickComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AudioOnClickComponent GetOrAddAudioOnClickComponent(int entity)
		{
			var pool = pAudioOnClickComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasAudioOnClickComponent(int packedEntity, out AudioOnClickComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasAudioOnClickComponent(packedEntity))
			{
				result = world.GetAudioOnClickComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasAudioOnClickComponent(int entity)
		{
			return pAudioOnClickComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AudioOnClickComponent AddAudioOnClickComponent(int entity)
		{
			return ref pAudioOnClickComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelAudioOnClickComponent(int entity)
		{
			pAudioOnClickComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelAudioOnClickComponentIfPresent(int entity)
		{
			var pool = pAudioOnClickComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyAudioOnClickComponent(int entity)
		{
			// Word 0, bit 22: 1ul << 22 = 4194304.
			em._MarkComponentDirty(entity, 0, 1ul << 22, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoAudioOnClickComponent()
		{
			return (0, 1ul << 22);
		}

		public (int, ulong) BitmaskAudioOnClickComponent => (0, 1ul << 22);


		// Component: ChildrenComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChildrenComponent GetChildrenComponent(int entity)
		{
			return ref pChildrenComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChildrenComponent GetOrAddChildrenComponent(int entity)
		{
			var pool = pChildrenComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasChildrenComponent(int packedEntity, out ChildrenComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasChildrenComponent(packedEntity))
			{
				result = world.GetChildrenComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasChildrenComponent(int entity)
		{
			return pChildrenComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChildrenComponent AddChildrenComponent(int entity)
		{
			return ref pChildrenComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelChildrenComponent(int entity)
		{
			pChildrenComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelChildrenComponentIfPresent(int entity)
		{
			var pool = pChildrenComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyChildrenComponent(int entity)
		{
			// Word 0, bit 23: 1ul << 23 = 8388608. ChildrenComponent and ParentComponent have
			// unrelated bits, 23 and 31, and nothing in this class links their pools.
			em._MarkComponentDirty(entity, 0, 1ul << 23, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoChildrenComponent()
		{
			return (0, 1ul << 23);
		}

		public (int, ulong) BitmaskChildrenComponent => (0, 1ul << 23);


		// Component: ChangeGroundTypeComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChangeGroundTypeComponent GetChangeGroundTypeComponent(int entity)
		{
			return ref pChangeGroundTypeComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChangeGroundTypeComponent GetOrAddChangeGroundTypeComponent(int entity)
		{
			var pool = pChangeGroundTypeComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasChangeGroundTypeComponent(int packedEntity, out ChangeGroundTypeComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasChangeGroundTypeComponent(packedEntity))
			{
				result = world.GetChangeGroundTypeComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasChangeGroundTypeComponent(int entity)
		{
			return pChangeGroundTypeComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChangeGroundTypeComponent AddChangeGroundTypeComponent(int entity)
		{
			return ref pChangeGroundTypeComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelChangeGroundTypeComponent(int entity)
		{
			pChangeGroundTypeComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelChangeGroundTypeComponentIfPresent(int entity)
		{
			var pool = pChangeGroundTypeComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyChangeGroundTypeComponent(int entity)
		{
			// Word 0, bit 24: 1ul << 24 = 16777216 (0x1000000).
			em._MarkComponentDirty(entity, 0, 1ul << 24, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoChangeGroundTypeComponent()
		{
			return (0, 1ul << 24);
		}

		public (int, ulong) BitmaskChangeGroundTypeComponent => (0, 1ul << 24);


		// Component: HighlightingComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref HighlightingComponent GetHighlightingComponent(int entity)
		{
			return ref pHighlightingComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref HighlightingComponent GetOrAddHighlightingComponent(int entity)
		{
			var pool = pHighlightingComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasHighlightingComponent(int packedEntity, out HighlightingComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasHighlightingComponent(packedEntity))
			{
				result = world.GetHighlightingComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasHighlightingComponent(int entity)
		{
			return pHighlightingComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref HighlightingComponent AddHighlightingComponent(int entity)
		{
			return ref pHighlightingComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelHighlightingComponent(int entity)
		{
			pHighlightingComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelHighlightingComponentIfPresent(int entity)
		{
			var pool = pHighlightingComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyHighlightingComponent(int entity)
		{
			// Word 0, bit 25: 1ul << 25 = 33554432.
			em._MarkComponentDirty(entity, 0, 1ul << 25, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoHighlightingComponent()
		{
			return (0, 1ul << 25);
		}

		public (int, ulong) BitmaskHighlightingComponent => (0, 1ul << 25);


		// Component: ChangedComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChangedComponent GetChangedComponent(int entity)
		{
			return ref pChangedComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChangedComponent GetOrAddChangedComponent(int entity)
		{
			var pool = pChangedComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasChangedComponent(int packedEntity, out ChangedComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasChangedComponent(packedEntity))
			{
				result = world.GetChangedComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasChangedComponent(int entity)
		{
			return pChangedComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChangedComponent AddChangedComponent(int entity)
		{
			return ref pChangedComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelChangedComponent(int entity)
		{
			pChangedComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelChangedComponentIfPresent(int entity)
		{
			var pool = pChangedComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyChangedComponent(int entity)
		{
			// Word 0, bit 26: 1ul << 26 = 67108864. ChangedComponent, DirtyComponent and
			// TransformChangedComponent each keep their own bit: 26, 2 and 9.
			em._MarkComponentDirty(entity, 0, 1ul << 26, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoChangedComponent()
		{
			return (0, 1ul << 26);
		}

		public (int, ulong) BitmaskChangedComponent => (0, 1ul << 26);


		// Component: LockedEntityComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref LockedEntityComponent GetLockedEntityComponent(int entity)
		{
			return ref pLockedEntityComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref LockedEntityComponent GetOrAddLockedEntityComponent(int entity)
		{
			var pool = pLockedEntityComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		/// <summary>
		/// result is always assigned before return, default on a miss, so the out value is never
		/// left unset whichever branch runs.
		/// </summary>
		public bool HasLockedEntityComponent(int packedEntity, out LockedEntityComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasLockedEntityComponent(packedEntity))
			{
				result = world.GetLockedEntityComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasLockedEntityComponent(int entity)
		{
			return pLockedEntityComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref LockedEntityComponent AddLockedEntityComponent(int entity)
		{
			return ref pLockedEntityComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelLockedEntityComponent(int entity)
		{
			pLockedEntityComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelLockedEntityComponentIfPresent(int entity)
		{
			var pool = pLockedEntityComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyLockedEntityComponent(int entity)
		{
			// Word 0, bit 27: 1ul << 27 = 134217728.
			em._MarkComponentDirty(entity, 0, 1ul << 27, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoLockedEntityComponent()
		{
			return (0, 1ul << 27);
		}

		public (int, ulong) BitmaskLockedEntityComponent => (0, 1ul << 27);


		// Component: ChangeAnimationComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChangeAnimationComponent GetChangeAnimationComponent(int entity)
		{
			return ref pChangeAnimationComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChangeAnimationComponent GetOrAddChangeAnimationComponent(int entity)
		{
			var pool = pChangeAnimationComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasChangeAnimationComponent(int packedEntity, out ChangeAnimationComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasChangeAnimationComponent(packedEntity))
			{
				result = world.GetChangeAnimationComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasChangeAnimationComponent(int entity)
		{
			return pChangeAnimationComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ChangeAnimationComponent AddChangeAnimationComponent(int entity)
		{
			return ref pChangeAnimationComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelChangeAnimationComponent(int entity)
		{
			pChangeAnimationComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelChangeAnimationComponentIfPresent(int entity)
		{
			var pool = pChangeAnimationComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyChangeAnimationComponent(int entity)
		{
			// Word 0, bit 28: 1ul << 28 = 268435456 (0x10000000).
			em._MarkComponentDirty(entity, 0, 1ul << 28, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoChangeAnimationComponent()
		{
			return (0, 1ul << 28);
		}

		public (int, ulong) BitmaskChangeAnimationComponent => (0, 1ul << 28);


		// Component: AnimationPathfinderComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AnimationPathfinderComponent GetAnimationPathfinderComponent(int entity)
		{
			return ref pAnimationPathfinderComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AnimationPathfinderComponent GetOrAddAnimationPathfinderComponent(int entity)
		{
			var pool = pAnimationPathfinderComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasAnimationPathfinderComponent(int packedEntity, out AnimationPathfinderComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasAnimationPathfinderComponent(packedEntity))
			{
				result = world.GetAnimationPathfinderComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasAnimationPathfinderComponent(int entity)
		{
			return pAnimationPathfinderComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AnimationPathfinderComponent AddAnimationPathfinderComponent(int entity)
		{
			return ref pAnimationPathfinderComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelAnimationPathfinderComponent(int entity)
		{
			pAnimationPathfinderComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelAnimationPathfinderComponentIfPresent(int entity)
		{
			var pool = pAnimationPathfinderComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyAnimationPathfinderComponent(int entity)
		{
			// Word 0, bit 29: 1ul << 29 = 536870912.
			em._MarkComponentDirty(entity, 0, 1ul << 29, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoAnimationPathfinderComponent()
		{
			return (0, 1ul << 29);
		}

		public (int, ulong) BitmaskAnimationPathfinderComponent => (0, 1ul << 29);


		// Component: UnitRelevantComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref UnitRelevantComponent GetUnitRelevantComponent(int entity)
		{
			return ref pUnitRelevantComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref UnitRelevantComponent GetOrAddUnitRelevantComponent(int entity)
		{
			var pool = pUnitRelevantComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasUnitRelevantComponent(int packedEntity, out UnitRelevantComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasUnitRelevantComponent(packedEntity))
			{
				result = world.GetUnitRelevantComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasUnitRelevantComponent(int entity)
		{
			return pUnitRelevantComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref UnitRelevantComponent AddUnitRelevantComponent(int entity)
		{
			return ref pUnitRelevantComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelUnitRelevantComponent(int entity)
		{
			pUnitRelevantComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelUnitRelevantComponentIfPresent(int entity)
		{
			var pool = pUnitRelevantComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyUnitRelevantComponent(int entity)
		{
			// Word 0, bit 30: 1ul << 30 = 1073741824.
			em._MarkComponentDirty(entity, 0, 1ul << 30, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoUnitRelevantComponent()
		{
			return (0, 1ul << 30);
		}

		public (int, ulong) BitmaskUnitRelevantComponent => (0, 1ul << 30);


		// Component: ParentComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ParentComponent GetParentComponent(int entity)
		{
			return ref pParentComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ParentComponent GetOrAddParentComponent(int entity)
		{
			var pool = pParentComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasParentComponent(int packedEntity, out ParentComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasParentComponent(packedEntity))
			{
				result = world.GetParentComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasParentComponent(int entity)
		{
			return pParentComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref ParentComponent AddParentComponent(int entity)
		{
			return ref pParentComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelParentComponent(int entity)
		{
			pParentComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelParentComponentIfPresent(int entity)
		{
			var pool = pParentComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyParentComponent(int entity)
		{
			// Word 0, bit 31: 2147483648 (0x80000000). This is above int.MaxValue, and it is
			// representable only because the shift is done on a ulong.
			em._MarkComponentDirty(entity, 0, 1ul << 31, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoParentComponent()
		{
			return (0, 1ul << 31);
		}

		public (int, ulong) BitmaskParentComponent => (0, 1ul << 31);


		// Component: NavGraphCutComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref NavGraphCutComponent GetNavGraphCutComponent(int entity)
		{
			return ref pNavGraphCutComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref NavGraphCutComponent GetOrAddNavGraphCutComponent(int entity)
		{
			var pool = pNavGraphCutComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasNavGraphCutComponent(int packedEntity, out NavGraphCutComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasNavGraphCutComponent(packedEntity))
			{
				result = world.GetNavGraphCutComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasNavGraphCutComponent(int entity)
		{
			return pNavGraphCutComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref NavGraphCutComponent AddNavGraphCutComponent(int entity)
		{
			return ref pNavGraphCutComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelNavGraphCutComponent(int entity)
		{
			pNavGraphCutComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelNavGraphCutComponentIfPresent(int entity)
		{
			var pool = pNavGraphCutComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyNavGraphCutComponent(int entity)
		{
			// Word 0, bit 32: 4294967296, the first mask in this class that needs more than 32
			// bits.
			em._MarkComponentDirty(entity, 0, 1ul << 32, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoNavGraphCutComponent()
		{
			return (0, 1ul << 32);
		}

		public (int, ulong) BitmaskNavGraphCutComponent => (0, 1ul << 32);


		// Component: LightsComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref LightsComponent GetLightsComponent(int entity)
		{
			return ref pLightsComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref LightsComponent GetOrAddLightsComponent(int entity)
		{
			var pool = pLightsComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasLightsComponent(int packedEntity, out LightsComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasLightsComponent(packedEntity))
			{
				result = world.GetLightsComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasLightsComponent(int entity)
		{
			return pLightsComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref LightsComponent AddLightsComponent(int entity)
		{
			return ref pLightsComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelLightsComponent(int entity)
		{
			pLightsComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelLightsComponentIfPresent(int entity)
		{
			var pool = pLightsComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyLightsComponent(int entity)
		{
			// Word 0, bit 33: 1ul << 33 = 8589934592.
			em._MarkComponentDirty(entity, 0, 1ul << 33, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoLightsComponent()
		{
			return (0, 1ul << 33);
		}

		public (int, ulong) BitmaskLightsComponent => (0, 1ul << 33);


		// Component: AudioVehicleComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AudioVehicleComponent GetAudioVehicleComponent(int entity)
		{
			return ref pAudioVehicleComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AudioVehicleComponent GetOrAddAudioVehicleComponent(int entity)
		{
			var pool = pAudioVehicleComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasAudioVehicleComponent(int packedEntity, out AudioVehicleComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasAudioVehicleComponent(packedEntity))
			{
				result = world.GetAudioVehicleComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasAudioVehicleComponent(int entity)
		{
			return pAudioVehicleComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref AudioVehicleComponent AddAudioVehicleComponent(int entity)
		{
			return ref pAudioVehicleComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelAudioVehicleComponent(int entity)
		{
			pAudioVehicleComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelAudioVehicleComponentIfPresent(int entity)
		{
			var pool = pAudioVehicleComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyAudioVehicleComponent(int entity)
		{
			// Word 0, bit 34: 1ul << 34 = 17179869184.
			em._MarkComponentDirty(entity, 0, 1ul << 34, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoAudioVehicleComponent()
		{
			return (0, 1ul << 34);
		}

		public (int, ulong) BitmaskAudioVehicleComponent => (0, 1ul << 34);


		// Component: EffectComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EffectComponent GetEffectComponent(int entity)
		{
			return ref pEffectComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EffectComponent GetOrAddEffectComponent(int entity)
		{
			var pool = pEffectComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasEffectComponent(int packedEntity, out EffectComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasEffectComponent(packedEntity))
			{
				result = world.GetEffectComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasEffectComponent(int entity)
		{
			return pEffectComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EffectComponent AddEffectComponent(int entity)
		{
			return ref pEffectComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelEffectComponent(int entity)
		{
			pEffectComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelEffectComponentIfPresent(int entity)
		{
			var pool = pEffectComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyEffectComponent(int entity)
		{
			// Word 0, bit 35: 1ul << 35 = 34359738368.
			em._MarkComponentDirty(entity, 0, 1ul << 35, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoEffectComponent()
		{
			return (0, 1ul << 35);
		}

		public (int, ulong) BitmaskEffectComponent => (0, 1ul << 35);


		// Component: TimeoutComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimeoutComponent GetTimeoutComponent(int entity)
		{
			return ref pTimeoutComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimeoutComponent GetOrAddTimeoutComponent(int entity)
		{
			var pool = pTimeoutComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasTimeoutComponent(int packedEntity, out TimeoutComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasTimeoutComponent(packedEntity))
			{
				result = world.GetTimeoutComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasTimeoutComponent(int entity)
		{
			return pTimeoutComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimeoutComponent AddTimeoutComponent(int entity)
		{
			return ref pTimeoutComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTimeoutComponent(int entity)
		{
			pTimeoutComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTimeoutComponentIfPresent(int entity)
		{
			var pool = pTimeoutComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyTimeoutComponent(int entity)
		{
			// Word 0, bit 36: 1ul << 36 = 68719476736, the highest bit any pool uses in word 0.
			em._MarkComponentDirty(entity, 0, 1ul << 36, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoTimeoutComponent()
		{
			return (0, 1ul << 36);
		}

		public (int, ulong) BitmaskTimeoutComponent => (0, 1ul << 36);


		// Component: MainMenuRuinSetComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref MainMenuRuinSetComponent GetMainMenuRuinSetComponent(int entity)
		{
			return ref pMainMenuRuinSetComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref MainMenuRuinSetComponent GetOrAddMainMenuRuinSetComponent(int entity)
		{
			var pool = pMainMenuRuinSetComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasMainMenuRuinSetComponent(int packedEntity, out MainMenuRuinSetComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasMainMenuRuinSetComponent(packedEntity))
			{
				result = world.GetMainMenuRuinSetComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasMainMenuRuinSetComponent(int entity)
		{
			return pMainMenuRuinSetComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref MainMenuRuinSetComponent AddMainMenuRuinSetComponent(int entity)
		{
			return ref pMainMenuRuinSetComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelMainMenuRuinSetComponent(int entity)
		{
			pMainMenuRuinSetComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelMainMenuRuinSetComponentIfPresent(int entity)
		{
			var pool = pMainMenuRuinSetComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyMainMenuRuinSetComponent(int entity)
		{
			// Word index 1 and bit 59. The 1 in the second argument matters as much as the shift,
			// because a bit-59 mask in word 0 would address a different slot.
			em._MarkComponentDirty(entity, 1, 1ul << 59, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoMainMenuRuinSetComponent()
		{
			// Evaluates to (1, 576460752303423488).
			return (1, 1ul << 59);
		}

		public (int, ulong) BitmaskMainMenuRuinSetComponent => (1, 1ul << 59);


		// Component: CellProductionModeComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref CellProductionModeComponent GetCellProductionModeComponent(int entity)
		{
			return ref pCellProductionModeComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref CellProductionModeComponent GetOrAddCellProductionModeComponent(int entity)
		{
			var pool = pCellProductionModeComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasCellProductionModeComponent(int packedEntity, out CellProductionModeComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasCellProductionModeComponent(packedEntity))
			{
				result = world.GetCellProductionModeComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasCellProductionModeComponent(int entity)
		{
			return pCellProductionModeComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref CellProductionModeComponent AddCellProductionModeComponent(int entity)
		{
			return ref pCellProductionModeComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelCellProductionModeComponent(int entity)
		{
			pCellProductionModeComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelCellProductionModeComponentIfPresent(int entity)
		{
			var pool = pCellProductionModeComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyCellProductionModeComponent(int entity)
		{
			// Word 1, bit 60: 1ul << 60 = 1152921504606846976.
			em._MarkComponentDirty(entity, 1, 1ul << 60, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoCellProductionModeComponent()
		{
			return (1, 1ul << 60);
		}

		public (int, ulong) BitmaskCellProductionModeComponent => (1, 1ul << 60);


		// Component: SlotBasedInventoryComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref SlotBasedInventoryComponent GetSlotBasedInventoryComponent(int entity)
		{
			return ref pSlotBasedInventoryComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref SlotBasedInventoryComponent GetOrAddSlotBasedInventoryComponent(int entity)
		{
			var pool = pSlotBasedInventoryComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasSlotBasedInventoryComponent(int packedEntity, out SlotBasedInventoryComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasSlotBasedInventoryComponent(packedEntity))
			{
				result = world.GetSlotBasedInventoryComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasSlotBasedInventoryComponent(int entity)
		{
			return pSlotBasedInventoryComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref SlotBasedInventoryComponent AddSlotBasedInventoryComponent(int entity)
		{
			return ref pSlotBasedInventoryComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelSlotBasedInventoryComponent(int entity)
		{
			pSlotBasedInventoryComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelSlotBasedInventoryComponentIfPresent(int entity)
		{
			var pool = pSlotBasedInventoryComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtySlotBasedInventoryComponent(int entity)
		{
			// Word 1, bit 61: 1ul << 61 = 2305843009213693952.
			em._MarkComponentDirty(entity, 1, 1ul << 61, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoSlotBasedInventoryComponent()
		{
			return (1, 1ul << 61);
		}

		public (int, ulong) BitmaskSlotBasedInventoryComponent => (1, 1ul << 61);


		// Component: GridSizeComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref GridSizeComponent GetGridSizeComponent(int entity)
		{
			return ref pGridSizeComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref GridSizeComponent GetOrAddGridSizeComponent(int entity)
		{
			var pool = pGridSizeComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasGridSizeComponent(int packedEntity, out GridSizeComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasGridSizeComponent(packedEntity))
			{
				result = world.GetGridSizeComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasGridSizeComponent(int entity)
		{
			return pGridSizeComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref GridSizeComponent AddGridSizeComponent(int entity)
		{
			return ref pGridSizeComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelGridSizeComponent(int entity)
		{
			pGridSizeComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelGridSizeComponentIfPresent(int entity)
		{
			var pool = pGridSizeComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyGridSizeComponent(int entity)
		{
			// Word 1, bit 62: 1ul << 62 = 4611686018427387904.
			em._MarkComponentDirty(entity, 1, 1ul << 62, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoGridSizeComponent()
		{
			return (1, 1ul << 62);
		}

		public (int, ulong) BitmaskGridSizeComponent => (1, 1ul << 62);


		// Component: BuildingModeComponent

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref BuildingModeComponent GetBuildingModeComponent(int entity)
		{
			return ref pBuildingModeComponent.Get(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref BuildingModeComponent GetOrAddBuildingModeComponent(int entity)
		{
			var pool = pBuildingModeComponent;
			if (pool.Has(entity)) return ref pool.Get(entity);
			return ref pool.Add(entity);
		}

		public bool HasBuildingModeComponent(int packedEntity, out BuildingModeComponent result)
		{
			EZMiscWorld world = EcsWorld.GetPackedWorld<EZMiscWorld>(packedEntity);
			if (world.HasBuildingModeComponent(packedEntity))
			{
				result = world.GetBuildingModeComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasBuildingModeComponent(int entity)
		{
			return pBuildingModeComponent.Has(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref BuildingModeComponent AddBuildingModeComponent(int entity)
		{
			return ref pBuildingModeComponent.Add(entity); ;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelBuildingModeComponent(int entity)
		{
			pBuildingModeComponent.Del(entity);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelBuildingModeComponentIfPresent(int entity)
		{
			var pool = pBuildingModeComponent;
			if (pool.Has(entity)) pool.Del(entity);
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyBuildingModeComponent(int entity)
		{
			// Word 1, bit 63: 9223372036854775808, the top bit of a ulong. Cast to long, this mask
			// would be negative, so it is kept as ulong throughout.
			em._MarkComponentDirty(entity, 1, 1ul << 63, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int, ulong) GetBitmaskInfoBuildingModeComponent()
		{
			return (1, 1ul << 63);
		}

		/// <summary>
		/// Last component pair in the class; it matches the final OverrideInternalBitmask call in
		/// the constructor.
		/// </summary>
		public (int, ulong) BitmaskBuildingModeComponent => (1, 1ul << 63);



		// Tag's
		// ---------------------------------
		void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1) { AddTag(packedEntity, tag1); }
		/// <summary>
		/// These are explicit interface implementations, reachable only through an IGlobalEcsWorld
		/// reference. An explicit member cannot be called by simple name, so AddTag here binds to
		/// the world's own AddTag with the same number of tags, and the arguments are passed in
		/// their original order.
		/// </summary>
		void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1, ulong tag2) { AddTag(packedEntity, tag1, tag2); }
		/// <summary>
		/// The three-tag form forwards all three ulong tags unchanged; no merging or checking
		/// happens in this wrapper.
		/// </summary>
		void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) { AddTag(packedEntity, tag1, tag2, tag3); }
		/// <summary>
		/// The mask comes back as a ulong, so it can carry up to 64 tag bits, passed through
		/// exactly as the forwarded method returns it.
		/// </summary>
		ulong IGlobalEcsWorld.GetTagMask(int packedEntity) { return GetTagMask(packedEntity); }
		/// <summary>
		/// setMask is handed over as is; what happens to the existing mask is decided by the
		/// forwarded SetTagMask.
		/// </summary>
		void IGlobalEcsWorld.SetTagMask(int packedEntity, ulong setMask) { SetTagMask(packedEntity, setMask); }
		/// <summary>
		/// The RemoveTag forms mirror the AddTag forms with one, two and three tags, each
		/// forwarding to the overload with the same number of tags.
		/// </summary>
		void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1) { RemoveTag(packedEntity, tag1); }
		void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1, ulong tag2) { RemoveTag(packedEntity, tag1, tag2); }
		void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) { RemoveTag(packedEntity, tag1, tag2, tag3); }
		/// <summary>
		/// HasTagAll and HasTagSome each take one bitmask and return the forwarded method's bool
		/// unchanged.
		/// </summary>
		bool IGlobalEcsWorld.HasTagAll(int packedEntity, ulong bitmask) { return HasTagAll(packedEntity, bitmask); }
		bool IGlobalEcsWorld.HasTagSome(int packedEntity, ulong bitmask) { return HasTagSome(packedEntity, bitmask); }
		/// <summary>
		/// return ref keeps the alias through the wrapper, so the caller gets the same EntityData
		/// storage the world holds rather than a copy, and writes through it land in the world.
		/// </summary>
		ref EcsWorld.EntityData IGlobalEcsWorld.GetEntityData(int packedEntity) { return ref GetEntityData(packedEntity); }
		/// <summary>
		/// Validity is decided entirely by the forwarded IsEntityValid; the wrapper adds no check
		/// of its own.
		/// </summary>
		bool IGlobalEcsWorld.IsEntityValid(int packedEntity) { return IsEntityValid(packedEntity); }
	}
}

// Timers and the speed modifiers that scale them: the TimerSystem advances every timer by the frame
// time, multiplied by the entity's DeBuffComponent factor when it has one.
using UnityEngine;

namespace Components
{
    /// <summary>
    /// A countdown. Progress runs from 0 at the start to 1 when the time is up; the time a finished
    /// timer overshot is kept as LastExtraTime so the next cycle can be shortened by it.
    /// </summary>
    public struct TimerComponent
    {
        [SerializeField] private float initialTime;
        [SerializeField] private float timeLeft;
        [SerializeField] private float lastExtraTime;
        [SerializeField] private bool repeatable;
        [SerializeField] private bool pauseOnFinish;
        [SerializeField] private bool markedForDestructionAfterFinish;
        [SerializeField] private bool stopped;

        public float InitialTime => initialTime;

        public float TimeLeft => timeLeft;

        public float LastExtraTime => lastExtraTime;

        public bool IsRepeatable => repeatable;

        public bool IsPauseOnFinish => pauseOnFinish;

        public bool IsMarkedForDestructionAfterFinish => markedForDestructionAfterFinish;

        public float Progress
        {
            get
            {
                if (initialTime <= 0f)
                {
                    return 1f;
                }

                return Mathf.Clamp01(1f - timeLeft / initialTime);
            }
        }

        public void Init(float time)
        {
            Init(time, time);
        }

        public void Init(float time, float startTimeLeft)
        {
            initialTime = time;
            timeLeft = startTimeLeft;
            stopped = false;
        }

        /// <summary>
        /// Like Init, and the timer pauses instead of going away once the time is up.
        /// </summary>
        public void Init(float time, float startTimeLeft, bool pauseWhenFinished)
        {
            Init(time, startTimeLeft);
            pauseOnFinish = pauseWhenFinished;
        }

        public void SetPauseOnFinish(bool value)
        {
            pauseOnFinish = value;
        }

        /// <summary>
        /// A repeatable timer starts over when the time is up.
        /// </summary>
        public void SetRepeatable(bool value)
        {
            repeatable = value;
        }

        /// <summary>
        /// Runs the timer down. A timer that paused on finish and is let go again without a new
        /// Init (the convert cycle) starts its next cycle, shortened by the time the last one
        /// overshot.
        /// </summary>
        public void DecreaseTimer(float deltaTime)
        {
            if (stopped)
            {
                return;
            }

            if (pauseOnFinish && timeLeft <= 0f)
            {
                RestartTimer(lastExtraTime);
            }

            timeLeft -= deltaTime;
        }

        /// <summary>
        /// Keeps how far a finished timer ran past zero.
        /// </summary>
        public void UpdateExtraTime()
        {
            lastExtraTime = timeLeft < 0f ? -timeLeft : 0f;
        }

        public void ResetExtraTime()
        {
            lastExtraTime = 0f;
        }

        /// <summary>
        /// Starts the next cycle, shortened by the time the last one overshot.
        /// </summary>
        public void RestartTimer(float overshoot)
        {
            timeLeft = initialTime - overshoot;
            stopped = false;
        }

        /// <summary>
        /// Freezes the timer where it is; it never finishes, so no finish flag is raised.
        /// </summary>
        public void Stop()
        {
            stopped = true;
        }

        /// <summary>
        /// Turns the time left into the time already run, so the timer runs the way back (30 of
        /// 120 seconds left become 90). Inverting twice restores the timer.
        /// </summary>
        public void InvertTime()
        {
            timeLeft = initialTime - timeLeft;
        }
    }

    /// <summary>
    /// Adds a tag to an entity once the timer on this entity runs out.
    /// </summary>
    public struct TimerSetFlagAfterFinishComponent
    {
        public int actionEntity;
        public ulong flagToSetAfterFinish;

        public void Init(int entity, ulong flag)
        {
            actionEntity = entity;
            flagToSetAfterFinish = flag;
        }
    }

    /// <summary>
    /// The kinds of additive buffs and multiplying maluses a DeBuffComponent keeps. A kind names
    /// one slot; several names lead to the same slot where the game refers to one buff by
    /// different names.
    /// </summary>
    public static class DebuffMalusType
    {
        public const int AdditiveBuffSlots = 2;
        public const int MalusSlots = 2;

        public class Kind
        {
            public readonly int slot;

            public Kind(int slot)
            {
                this.slot = slot;
            }
        }

        /// <summary>
        /// The production proximity buff; its members name the single buffs.
        /// </summary>
        public sealed class ProductionBuildingBuffKind : Kind
        {
            public readonly Kind ProximityBuilding;
            public readonly Kind HappinessBuilding;
            public readonly Kind BranchedProximity;

            public ProductionBuildingBuffKind(Kind proximity, Kind housing) : base(proximity.slot)
            {
                ProximityBuilding = proximity;
                HappinessBuilding = housing;
                BranchedProximity = housing;
            }
        }

        public sealed class ProductionBuildingMalusKind : Kind
        {
            public readonly Kind SameBuilding;
            public readonly Kind SpreadOfIdeaBuilding;
            public readonly Kind OutOfFieldOfInfluence;
            public readonly Kind FieldOfInfluenceBuilding;

            public ProductionBuildingMalusKind(Kind sameBuilding, Kind fieldOfInfluence) : base(sameBuilding.slot)
            {
                SameBuilding = sameBuilding;
                SpreadOfIdeaBuilding = sameBuilding;
                OutOfFieldOfInfluence = fieldOfInfluence;
                FieldOfInfluenceBuilding = fieldOfInfluence;
            }
        }

        /// <summary>
        /// The buff from being near housing of the right specialization.
        /// </summary>
        public static readonly Kind HousingBuildingBuff = new Kind(1);

        public static readonly ProductionBuildingBuffKind ProductionBuildingBuff = new ProductionBuildingBuffKind(new Kind(0), HousingBuildingBuff);

        public static readonly ProductionBuildingMalusKind ProductionBuildingMalus = new ProductionBuildingMalusKind(new Kind(0), new Kind(1));
    }

    /// <summary>
    /// The speed modifiers of a building or timer entity. The buff values come with the entity
    /// definition; the runtime state says which buffs are active and which maluses apply.
    /// CurrentFactor is what the timer of the entity runs at.
    /// </summary>
    public unsafe struct DeBuffComponent
    {
        public enum BuffBuildings
        {
            /// <summary>
            /// The road link buff; set while the building is connected to the town centre.
            /// </summary>
            street = 0,
            warehouseInRadius = 1,
        }

        /// <summary>
        /// Bonus while the building has a road link to the town centre.
        /// </summary>
        public float buffValueStreet;

        /// <summary>
        /// Bonus while a warehouse is in range.
        /// </summary>
        public float BuffValue_HasWarehouseInRadius;

        /// <summary>
        /// Whether buildings of the same kind in the field of influence slow this one down.
        /// </summary>
        public bool malusOnSameBuildingsInFieldOfInfluence;

        public int ownerEntity;

        [SerializeField] private bool initialized;
        [SerializeField] private bool debugDisplay;
        [SerializeField] private float baseValue;
        [SerializeField] private bool streetActive;
        [SerializeField] private bool warehouseActive;
        [SerializeField] private int warehouseEntity;
        [SerializeField] private bool cellProductionBuffEnabled;
        [SerializeField] private float cellProductionMalus;
        [SerializeField] private float constructionMalusFactor;
        [SerializeField] private float zoneStateInfluenceFactor;
        [SerializeField] private fixed float additiveBuffs[DebuffMalusType.AdditiveBuffSlots];
        [SerializeField] private fixed bool additiveBuffSet[DebuffMalusType.AdditiveBuffSlots];
        [SerializeField] private fixed float maluses[DebuffMalusType.MalusSlots];
        [SerializeField] private fixed bool malusSet[DebuffMalusType.MalusSlots];

        /// <summary>
        /// Sets up the runtime state once; later calls keep the state the entity already has.
        /// </summary>
        public void _Init(int entity, bool debugDisplay = false)
        {
            ownerEntity = entity;
            this.debugDisplay = debugDisplay;
            if (initialized)
            {
                return;
            }

            initialized = true;
            baseValue = 1f;
            constructionMalusFactor = 0f;
            zoneStateInfluenceFactor = 1f;
            cellProductionMalus = 0f;
            streetActive = false;
            warehouseActive = false;
            warehouseEntity = 0;
            _ClearGenericMalusBuffLists();
        }

        /// <summary>
        /// The workforce share the entity runs at, 1 for full staff.
        /// </summary>
        public void _SetBaseValue(float value)
        {
            baseValue = value;
        }

        public void _ClearGenericMalusBuffLists()
        {
            for (int i = 0; i < DebuffMalusType.AdditiveBuffSlots; i++)
            {
                additiveBuffs[i] = 0f;
                additiveBuffSet[i] = false;
            }

            for (int i = 0; i < DebuffMalusType.MalusSlots; i++)
            {
                maluses[i] = 1f;
                malusSet[i] = false;
            }
        }

        public float GetBuffValueStreet() => buffValueStreet;

        public float GetBuffValueInWarehouseRadius() => BuffValue_HasWarehouseInRadius;

        public bool IsBuffActiveStreet() => streetActive;

        public bool IsBuffActiveWarehouseInRadius() => warehouseActive;

        public int GetBuffWarehouseEntity() => warehouseEntity;

        public void EnableBuffStreet(bool enable)
        {
            streetActive = enable;
        }

        public void EnableBuffWarehouseInRadius(bool enable, int warehouse)
        {
            warehouseActive = enable;
            warehouseEntity = enable ? warehouse : 0;
        }

        /// <summary>
        /// Whether a road or a warehouse can speed this building up.
        /// </summary>
        public bool CanProductionBeBuffed()
        {
            return buffValueStreet != 0f || BuffValue_HasWarehouseInRadius != 0f;
        }

        public void EnableCellProductionBuff(bool enable)
        {
            cellProductionBuffEnabled = enable;
        }

        /// <summary>
        /// The share of production lost to unused cells, 0 when every cell is used.
        /// </summary>
        public void SetCellProductionMalus(float malus)
        {
            cellProductionMalus = malus;
        }

        public void SetConstructionMalusFactor(float factor)
        {
            constructionMalusFactor = factor;
        }

        public void SetAdditiveBuff(DebuffMalusType.Kind kind, float value)
        {
            additiveBuffs[kind.slot] = value;
            additiveBuffSet[kind.slot] = true;
        }

        public bool HasAdditiveBuff(DebuffMalusType.Kind kind) => additiveBuffSet[kind.slot];

        public void RemoveAdditiveBuff(DebuffMalusType.Kind kind)
        {
            additiveBuffs[kind.slot] = 0f;
            additiveBuffSet[kind.slot] = false;
        }

        public float GetAdditiveBuff(DebuffMalusType.Kind kind) => additiveBuffSet[kind.slot] ? additiveBuffs[kind.slot] : 0f;

        public void SetMalus(DebuffMalusType.Kind kind, float factor)
        {
            maluses[kind.slot] = factor;
            malusSet[kind.slot] = true;
        }

        public float GetMalus(DebuffMalusType.Kind kind) => malusSet[kind.slot] ? maluses[kind.slot] : 1f;

        /// <summary>
        /// All maluses multiplied, 1 when nothing slows the entity down.
        /// </summary>
        public float CurrentMalusFactor
        {
            get
            {
                float factor = 1f;
                for (int i = 0; i < DebuffMalusType.MalusSlots; i++)
                {
                    if (malusSet[i])
                    {
                        factor *= maluses[i];
                    }
                }

                return factor;
            }
        }

        public float CurrentZoneStateInfluenceFactor
        {
            get => initialized ? zoneStateInfluenceFactor : 1f;
            set => zoneStateInfluenceFactor = value;
        }

        /// <summary>
        /// The speed without the workforce share: active buffs added to 1, then every malus and
        /// influence multiplied in.
        /// </summary>
        public float CurrentFactorWithoutWorkforce
        {
            get
            {
                float buff = 1f;
                if (streetActive)
                {
                    buff += buffValueStreet;
                }

                if (warehouseActive)
                {
                    buff += BuffValue_HasWarehouseInRadius;
                }

                for (int i = 0; i < DebuffMalusType.AdditiveBuffSlots; i++)
                {
                    if (additiveBuffSet[i])
                    {
                        buff += additiveBuffs[i];
                    }
                }

                float factor = buff * CurrentMalusFactor * CurrentZoneStateInfluenceFactor;
                if (initialized)
                {
                    // The construction malus is the share of speed lost (0 beside a storage).
                    factor *= 1f - constructionMalusFactor;
                }

                if (cellProductionBuffEnabled)
                {
                    factor *= 1f - cellProductionMalus;
                }

                return factor;
            }
        }

        public float CurrentFactor => (initialized ? baseValue : 1f) * CurrentFactorWithoutWorkforce;
    }
}

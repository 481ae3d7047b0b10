using Components;
using Framework.Services;
using Generator;

namespace Service.Timer
{
    /// <summary>
    /// Creates the timers of entities and changes how fast they run: the TimerSystem advances
    /// every timer, scaled by the DeBuffComponent of its entity.
    /// </summary>
    [EZService]
    public interface ITimerService : IService
    {
        /// <summary>
        /// Gives timerEntity a running timer of the given time. parentEntity is the entity the
        /// timer works for, 0 when the timer belongs to timerEntity itself. The timer starts over
        /// when it is repeatable (as the settler zone timers, whose systems read their timer after
        /// each run), else it goes away once it has run out.
        /// </summary>
        ref TimerComponent CreateTimer(int parentEntity, int timerEntity, float time, bool repeatable = true);
        /// <summary>
        /// Adds the flag as a tag to the entity once its timer has run out (not when it is stopped).
        /// </summary>
        void SetTimerFinishFlag(int entity, ulong flag);
        /// <summary>
        /// The base factor the timer of the entity runs at, 1 for the normal speed.
        /// </summary>
        void SetBaseValue(int entity, float baseValue);
        void PauseTimer(int timerEntity, IGlobalEcsWorld world);

        bool HasBuildingBuff(int entity, DeBuffComponent.BuffBuildings buff);
        void AddBuildingsBuff(int entity, DeBuffComponent.BuffBuildings buff);
        void RemoveBuildingsBuff(int entity, DeBuffComponent.BuffBuildings buff);
    }
}

using System;
using Components;

namespace Service.Timer
{
    public partial class TimerServiceImpl
    {
        public ref TimerComponent CreateTimer(int parentEntity, int timerEntity, float time, bool repeatable = true)
        {
            var world = EcsUtils.GetGlobalEcsWorld(timerEntity);

            // A timer on an entity of its own keeps the entity it works for as its parent; the
            // parent may already be set by the caller.
            if (parentEntity != 0 && parentEntity != timerEntity)
            {
                world.GetOrAddParentComponent(timerEntity).parentEntity = parentEntity;
            }

            ref TimerComponent timer = ref world.GetOrAddTimerComponent(timerEntity);
            timer.Init(time);
            timer.SetRepeatable(repeatable);

            // The TimerSystem only advances timers of entities with this tag.
            world.AddTag(timerEntity, 1UL << (int)EntityTag.TimeEnabled);
            world.MarkDirtyTimerComponent(timerEntity);
            return ref timer;
        }

        public void AddBuildingsBuff(int entity, DeBuffComponent.BuffBuildings buff)
        {
            SetBuildingBuff(entity, buff, true);
        }

        public void RemoveBuildingsBuff(int entity, DeBuffComponent.BuffBuildings buff)
        {
            SetBuildingBuff(entity, buff, false);
        }

        /// <summary>
        /// Only the road link buff is switched here, like HasBuildingBuff reads it; the warehouse
        /// buff needs its warehouse and is set where the warehouse is known.
        /// </summary>
        private void SetBuildingBuff(int entity, DeBuffComponent.BuffBuildings buff, bool enable)
        {
            var world = EcsUtils.GetGlobalEcsWorld(entity);
            bool added = !world.HasDeBuffComponent(entity);
            ref DeBuffComponent debuff = ref world.GetOrAddDeBuffComponent(entity);
            if (added)
            {
                debuff._Init(entity);
            }

            switch (buff)
            {
                case DeBuffComponent.BuffBuildings.street:
                    debuff.EnableBuffStreet(enable);
                    break;

                default:
                    throw new Exception($"using TimerService.{(enable ? "AddBuildingsBuff" : "RemoveBuildingsBuff")} with unsupported buff:{buff}");
            }

            world.MarkDirtyDeBuffComponent(entity);
        }
    }
}

/*
 * Counts down each enabled timer every frame and settles what happens when it expires. PreInit
 * builds two filters that differ only in whether DeBuffComponent is present, so no timer is ticked
 * twice per frame; both require the TimeEnabled tag, use a TagsNotSet mask of PauseTimer, bit 32
 * and bit 0, and exclude ResourceRequirementsComponent. Run scales the delta for debuffed timers,
 * then both loops share HandleTimerComponent, which decides between destruction, pause, restart
 * and removal.
 */
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    /// <summary>
    /// Update all timer components by the delta time and add MARKED_FOR_DESTRUCTION tag to the entity if the time has
    /// run out, or unset the TimerComponent if it's not repeatable and IsPauseOnFinish is false.
    /// </summary>
    public class TimerSystem : DefaultSystem<EcsWorld>
    {
        #region [SERVICES]

		[Framework.Services.InjectService]
		IEntityManagerService em;
		#endregion

		EcsFilter<TimeFilterData> pureTimers;
        EcsFilter<BuffedTimeFilterData> buffedTimers;
        
        public TimerSystem(EcsWorld world) : base(world) { }

        public override void PreInit(EcsSystems systems)
        {
            pureTimers = world.Filter<TimerComponent>()
                .TagsSet((1UL << (int) EntityTag.TimeEnabled))
                .TagsNotSet((1UL << 32) | (1UL << (int) EntityTag.PauseTimer) | 1UL)
                .Exc<DeBuffComponent>()
                .Exc<ResourceRequirementsComponent>()
                .End<TimeFilterData>(512);

            // Same tag and exclusion rules as pureTimers but with DeBuffComponent required, which
            // keeps the two sets disjoint.
            buffedTimers = world.Filter<TimerComponent>()
                .TagsSet((1UL << (int) EntityTag.TimeEnabled))
                .TagsNotSet((1UL << 32) | (1UL << (int) EntityTag.PauseTimer) | 1UL)
                .Inc<DeBuffComponent>()
                .Exc<ResourceRequirementsComponent>()
                .End<BuffedTimeFilterData>(512);
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float dt)
        {
            foreach ((int entity, TimeFilterData timerData) in pureTimers)
            {
                ref var timerComponent = ref timerData.GetTimerComponent();

                HandleTimerComponent(entity, ref timerComponent, dt);
            }

            foreach ((int entity, BuffedTimeFilterData timerData) in buffedTimers)
            {
                ref var timerComponent = ref timerData.GetTimerComponent();
                ref var deBuffComponent = ref timerData.GetDeBuffComponent();

                // CurrentFactor scales elapsed time: dt 0.02 with factor 0.5 takes 0.01 off the
                // timer, and a factor of 0 freezes it.
                var dtNew = dt * deBuffComponent.CurrentFactor;

                HandleTimerComponent(entity, ref timerComponent, dtNew);
            }
        }

        private void HandleTimerComponent(int timerEntity, ref TimerComponent timerComponent, float dt)
        {
            timerComponent.DecreaseTimer(dt);

            // Zero counts as expired, so a timer landing exactly on 0 finishes this frame.
            if (timerComponent.TimeLeft <= 0f)
            {
                // This tag is added before any branch below, so repeatable and paused timers get
                // it too.
                world.AddTag(timerEntity, 1UL << (int) EntityTag.MARKED_FOR_DESTRUCTION);

                if (MWAGlobal.HasTimerSetFlagAfterFinishComponent(timerEntity))
                {
                    var tsfafc = MWAGlobal.GetTimerSetFlagAfterFinishComponent(timerEntity);
                    gworld.AddTag(tsfafc.actionEntity, tsfafc.flagToSetAfterFinish);
                }

                timerComponent.UpdateExtraTime();

                gworld.MarkDirtyTimerComponent(timerEntity);

                // The branches are exclusive and checked in this order: destruction beats pause,
                // and pause beats repeat.
                if (timerComponent.IsMarkedForDestructionAfterFinish)
                {
                    em.MarkEntityForDestruction(world, timerEntity);
                }
                else if (timerComponent.IsPauseOnFinish)
                {
                    gworld.AddTag(timerEntity, 1UL << (int) EntityTag.PauseTimer);
                }
                else if (timerComponent.IsRepeatable)
                {
                    // TimeLeft is zero or negative here, so the overshoot is passed on as a
                    // positive value: TimeLeft -0.03 gives 0.03.
                    timerComponent.RestartTimer(-timerComponent.TimeLeft);
                }
                else
                {
                    // A one-shot timer loses its timer, finish-flag and debuff components, so it
                    // matches neither filter from the next frame on.
                    gworld.DelTimerComponent(timerEntity);
                    gworld.DelTimerSetFlagAfterFinishComponentIfPresent(timerEntity);
                    gworld.DelDeBuffComponentIfPresent(timerEntity);
                }
            }
            else
            {
                // Only real progress marks the component dirty; with dt 0, as from a debuff factor
                // of 0, nothing changed.
                if (dt > 0f)
                    gworld.MarkDirtyTimerComponent(timerEntity);
            }
        }

        public override void Destroy(EcsSystems systems)
        {
        }
    }
}

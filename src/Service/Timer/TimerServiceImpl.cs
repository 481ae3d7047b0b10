using System;
using System.Collections.Concurrent;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Unity.Mathematics;
using Leopotam.EcsLite;

using Framework;
using Framework.Services;

using Service.GameTime;
using Service.EntityManager;


using Components;

using Data;
using Utils;


using Service.Data;

namespace Service.Timer
{
    public partial class TimerServiceImpl : Components.DORLAREXEcsWorld, ITimerService, IService
    {
		/// <summary>
		/// Tag bit that marks a timer as paused. Pause and resume only set or clear this bit and do
		/// not touch the timer component.
		/// </summary>
		private const ulong TimerPausedTag = 512ul;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void SetBaseValue(int entity, float baseValue)
		{
			var psw = EcsWorld.GetPackedWorld<Components.EZEcsWorld>(entity);
			psw.GetOrAddDebuffWithInit(entity)._SetBaseValue(baseValue);
			psw.MarkDirtyDeBuffComponent(entity);
		}


		public bool HasBuildingBuff(int entity, DeBuffComponent.BuffBuildings buff)
		{
			if (Components.DORLAREXEcsWorld.HasDeBuffComponent(entity, out DeBuffComponent debuff))
			{
				switch (buff)
				{
					case DeBuffComponent.BuffBuildings.street:
						return debuff.IsBuffActiveStreet();

					case DeBuffComponent.BuffBuildings.warehouseInRadius:
						return debuff.IsBuffActiveWarehouseInRadius();
						
					default:
						throw new Exception($"using TimerService.HasBuildingBuff with unsupported buff:{buff}");
				}
			}

			return false;
		}

#region IGlobalEcsWorlds
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void CancelTimer(int entity)
		{
			var world = EcsUtils.GetGlobalEcsWorld(entity);
			world.GetTimerComponent(entity).Stop();
			world.MarkDirtyTimerComponent(entity);
		}

		/// <summary>
		/// Adds a flag that is executed once the timer on this entity finishes.
		/// It does not call the flag if the timer is interrupted.
		/// </summary>
		public void SetTimerFinishFlag(int entity, ulong flag)
		{
			// The flag component is added, not fetched, so this relies on the add method's rules
			// for an entity that already has one.
			EcsUtils.GetGlobalEcsWorld(entity).AddTimerSetFlagAfterFinishComponent(entity).Init(entity, flag);
		}
		
		/// <summary>
		/// Adapts the timer to make it pause.
		/// </summary>
		public void PauseTimer(int timerEntity)
		{
			var world = EcsUtils.GetGlobalEcsWorld(timerEntity);
			PauseTimer(timerEntity, world);
		}
		
		/// <summary>
		/// Adapts the timer to make it pause.
		/// </summary>
		public void PauseTimer(int timerEntity, IGlobalEcsWorld world)
		{
			// Pausing twice sets the same bit again, so one resume undoes any number of pauses.
			world.AddTag(timerEntity, TimerPausedTag);
		}
		
		/// <summary>
		/// Resumes any timer paused with PauseTimer()
		/// </summary>
		public void ResumeTimer(int timerEntity)
		{
			var world = EcsUtils.GetGlobalEcsWorld(timerEntity);
			ResumeTimer(timerEntity, world);
		}
		
		/// <summary>
		/// Resumes any timer paused with PauseTimer()
		/// </summary>
		public void ResumeTimer(int timerEntity, IGlobalEcsWorld world)
		{
			world.RemoveTag(timerEntity, TimerPausedTag);
		}
		
		/// <summary>
		/// Returns true if the timer was paused by a call to PauseTimer().
		/// </summary>
		public bool IsTimerPaused(int timerEntity)
		{
			var world = EcsUtils.GetGlobalEcsWorld(timerEntity);
			return IsTimerPaused(timerEntity, world);
		}
		
		/// <summary>
		/// Returns true if the timer was paused by a call to PauseTimer().
		/// </summary>
		public bool IsTimerPaused(int timerEntity, IGlobalEcsWorld world)
		{
			return world.HasTagAll(timerEntity, TimerPausedTag);
		}
#endregion

		public async Task InitializeAsync()
		{
			await Task.Yield();
		}

		public void OnNewSession()
		{
		}

		public async Task OnSaveGameLoaded()
		{
			await Task.Yield();
		}

		public void OnQuit()
		{
		}

		public void OnExitSession()
		{
		}
    }
}

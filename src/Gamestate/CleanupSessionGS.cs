/*
 * Tears down a running session's ECS worlds and then hands control to a chosen next state.
 * OnEnterAsync builds one systems group for each world: the inter world, the misc world, and each
 * zone world together with its vegetation world. Every group holds a DestroyRendererSystem. It
 * initializes all the groups and then destroys them, so only their init and destroy steps run. It
 * then fires the core's exit-session calls, drops the data-service subscriptions and destroys the
 * worlds. PostEnter uses Context.nextState to switch to the menu, load or create state.
 */
using Data;
using Framework;
using Framework.Services;
using Leopotam.EcsLite;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Gamestate
{
    public class CleanupSessionGS : EZ2GameState<CleanupSessionGS.Context>
    {
        public struct Context
        {
            /// <summary>
            /// Selects the gamestate that PostEnter switches to. Any value not handled there makes
            /// PostEnter throw.
            /// </summary>
            public enum NextState
            {
                MainMenu,
                LoadSession,
                CreateSession,
            }

            [UnityEngine.Tooltip("The state that should be entered after cleanup is finished")]
            public NextState nextState;
            [UnityEngine.Tooltip("The data for the next state")]
            public object nextStateContext;

            public Context(NextState nextState, object nextStateContext)
            {
                this.nextState = nextState;
                this.nextStateContext = nextStateContext;
            }
        }

        [InjectService]
        private Service.EntityManager.IEntityManagerService entityManagerService;
        [InjectService]
        private Service.Data.IDataService dataService;

        /// <summary>
        /// Collects every group built on enter so all of them can be destroyed in one pass.
        /// </summary>
        List<EcsSystems> systems;

        public override async Task OnEnterAsync()
        {
            await base.OnEnterAsync();

            Logger.Log($"Entering {ToString()}");

            var interWorld = entityManagerService.GetInterWorld();
            var miscWorld = entityManagerService.GetMiscWorld();
            var zoneWorlds = entityManagerService.GetZoneWorlds();
            var vegetationWorlds = entityManagerService.GetVegetationWorlds();

            systems = new List<EcsSystems>();
            var interWorldSystems = CreateInterWorldSystems(interWorld);
            interWorldSystems.Init();
            var miscWorldSystems = CreateMiscWorldSystems(miscWorld);
            miscWorldSystems.Init();

            // Zone and vegetation worlds are paired by index, so vegetationWorlds needs at least
            // as many entries as zoneWorlds. For example, three zones build six groups here,
            // making eight in total with inter and misc.
            for (int i = 0, count = zoneWorlds.Count; i < count; i++)
            {
                var zoneWorldSystems = CreateZoneSystems(zoneWorlds[i]);
                var vegetationWorldSystems = CreateVegetationWorldSystems(vegetationWorlds[i]);
                zoneWorldSystems.Init();
                vegetationWorldSystems.Init();
                systems.Add(zoneWorldSystems);
                systems.Add(vegetationWorldSystems);
                // The inter-world name is reassigned on every pass and keeps the last index. With
                // three zones it ends as "InterWorldSystem Zone:2", and with no zones it is never
                // set.
                zoneWorldSystems.name = string.Format($"ZoneWorldSystems Zone:{i}");
                interWorldSystems.name = string.Format($"InterWorldSystem Zone:{i}");
            }
            // The inter and misc groups go after all zone groups, so they are destroyed last.
            systems.Add(interWorldSystems);
            systems.Add(miscWorldSystems);

            // Every group is destroyed before the subscriptions are dropped and the worlds are
            // destroyed, so each system's destroy step still runs against its world.
            foreach (var systems in systems)
            {
                systems.Destroy();
            }

            ((Endzone2Core)Core.GetInstance()).TriggerOnExitSessionServiceCalls();
            dataService.__UnsubscribeAllSubscriptions(false);
            entityManagerService.DestroyWorlds();

            await Task.Yield();
        }

        public override void PreEnter()
        {
            base.PreEnter();
        }

        public override void PostEnter()
        {
            base.PostEnter();
            // Runs after base.PostEnter, once the teardown in OnEnterAsync has completed.
            switch (context.nextState)
            {
                case Context.NextState.MainMenu:
                    gamestateService.SwitchTo<MainMenuGS>(context.nextStateContext, false);
                    break;
                case Context.NextState.LoadSession:
                    gamestateService.SwitchTo<LoadSessionGS>(context.nextStateContext, false);
                    break;
                case Context.NextState.CreateSession:
                    gamestateService.SwitchTo<CreateSessionGS>(context.nextStateContext, false);
                    break;
                default:
                    // Reached only by a NextState value that has no case above.
                    throw new Exception("CleanupSessionGS: next state not implemented!");
            }
        }

        protected override void OnTick(float unscaledDeltaTime)
        {
            uiService.Tick(unscaledDeltaTime);
        }

        /// <summary>
        /// Each Create helper returns an uninitialized group, and OnEnterAsync calls Init on it.
        /// </summary>
        private EcsSystems CreateZoneSystems(Components.EZEcsWorld world)
        {
            var systems = new EcsSystems(world);
            systems.Add(new Systems.DestroyRendererSystem(world));

            return systems;
        }

        private EcsSystems CreateVegetationWorldSystems(Components.EZVegetationWorld world)
        {
            var systems = new EcsSystems(world);
            systems.Add(new Systems.DestroyRendererSystem(world));
            return systems;
        }

        private EcsSystems CreateInterWorldSystems(Components.EZInterWorld world)
        {
            EcsSystems systems = new EcsSystems(world);
            systems.Add(new Systems.DestroyRendererSystem(world));
            return systems;
        }

        private EcsSystems CreateMiscWorldSystems(Components.EZMiscWorld world)
        {
            EcsSystems systems = new EcsSystems(world);
            systems.Add(new Systems.DestroyRendererSystem(world));
            return systems;
        }
    }
}

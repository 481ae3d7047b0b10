/*
 * Clears the sandbox's inter-world objects and then returns to the main menu. On enter it builds a
 * one-off systems group for the inter world, initializes it and destroys it straight away, so only
 * the systems' init and destroy steps run. It then fires the core's exit-session service calls.
 * PostEnter switches to MainMenuGS with an empty context.
 */
using Data;
using Framework;
using Framework.Services;
using Leopotam.EcsLite;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Components;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Gamestate
{
    public partial class CleanupExpeditionSandboxGS : EZ2GameState<CleanupExpeditionSandboxGS.Context>
    {
        [InjectService]
        private Service.EntityManager.IEntityManagerService entityManagerService;

        public override async Task OnEnterAsync()
        {
            await base.OnEnterAsync();

            Logger.Log($"Entering {ToString()}");

            var interWorld = entityManagerService.GetInterWorld();

            var systems = CreateInterWorldSystems(interWorld);
            // No Run happens between Init and Destroy, so each system gets exactly one init and
            // one destroy call.
            systems.Init();

            systems.Destroy();

            ((Endzone2Core)Core.GetInstance()).TriggerOnExitSessionServiceCalls();

            await Task.Yield();
        }

        public override void PostEnter()
        {
            base.PostEnter();
            // The switch happens after the teardown in OnEnterAsync has completed.
            gamestateService.SwitchTo<MainMenuGS>(new MainMenuGS.Context(), false);
        }

        protected override void OnTick(float unscaledDeltaTime)
        {
            uiService.Tick(unscaledDeltaTime);
        }

        /// <summary>
        /// Systems are added in this order, so they initialize and are destroyed in this sequence:
        /// renderers, then lights, then effects.
        /// </summary>
        private EcsSystems CreateInterWorldSystems(EZInterWorld world)
        {
            EcsSystems systems = new EcsSystems(world);
            systems.Add(new Systems.DestroyRendererSystem(world));
            systems.Add(new Systems.LightsSystem(world));
            systems.Add(new Systems.EffectSystem(world));

            return systems;
        }
    }
}

/*
 * Runs a benchmark session by driving a private CreateSessionGS instance directly instead of
 * switching to it, forwarding this state's enter, post-enter and exit steps to it. The map seed
 * comes from Context, and tree and scrub spawning is turned off on the inner state before it
 * enters. Each tick only advances the UI.
 */
using Data;
using Framework;
using Framework.Services;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using Steamworks;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Gamestate
{
    public class BenchmarkGS : EZ2GameState<BenchmarkGS.Context>
    {
        public struct Context
        {
            public int mapSeed;
        }

        private CreateSessionGS createSessionGS;
        [InjectService]
        private IEntityManagerService entityManagerService;

        private List<EcsSystems> systems;

        public override async Task OnEnterAsync()
        {
            await base.OnEnterAsync();
            createSessionGS = new();
            // The options and the flag are set before the inner PreEnter and OnEnterAsync, so they
            // are already in place when the inner state enters.
            createSessionGS.SetContext(new SessionOptions(context.mapSeed));
            createSessionGS.dontSpawnTreesAndScrub = true;
            // The inner state is driven by hand in the order PreEnter, OnEnterAsync, then
            // PostEnter and OnExitAsync from this state's matching overrides.
            createSessionGS.PreEnter();
            await createSessionGS.OnEnterAsync();
            
            
            
            Logger.Log($"Entering {ToString()}");
            await Task.Yield();
        }

        public override void PreEnter()
        {
            base.PreEnter();
        }

        public override void PostEnter()
        {
            // The inner state finishes entering before this state's own PostEnter runs.
            createSessionGS.PostEnter();
            base.PostEnter();
        }

        public override async Task OnExitAsync()
        {
            // Exiting only hands off to the inner session state.
            await createSessionGS.OnExitAsync();
        }

        protected override void OnTick(float unscaledDeltaTime)
        {
            uiService.Tick(unscaledDeltaTime);
        }
        
    }
}

/*
 * Service whose lifecycle hooks do no work: the async ones yield once and complete, and
 * OnNewSession and OnQuit are empty.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Service.Generator {
    public class GeneratorService : IGeneratorService {

        public async Task InitializeAsync() {
            // Yielding makes the returned task finish asynchronously rather than already
            // completed.
            await Task.Yield();
        }

        public void OnExitSession() {
            throw new NotImplementedException();
        }

        public void OnNewSession() {
        }

        public void OnQuit() {
        }

        public async Task OnSaveGameLoaded() {
            await Task.Yield();
        }

        public int someFunc(int intValue = 10) {
            throw new NotImplementedException();
        }
    }
}

/*
 * Keeps the session's options object, taken from the data service when a session starts or a save
 * loads. On load, Get with false is tried first, and Get with true is used when that returns null.
 */
using System.Threading.Tasks;
using Framework.Services;
using UnityEngine;
using Service.Data;
using Service.SessionOptions;
using global::Data;

namespace Service.SessionOptions
{
    public class SessionOptionsServiceImpl : ISessionOptionsService
    {
        [InjectService]
        private IDataService dataService;
        private global::Data.SessionOptions serviceData;

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnNewSession()
        {
            serviceData = dataService.Get<global::Data.SessionOptions>(true);
        }

        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<global::Data.SessionOptions>(false);
            if (serviceData == null)
            {
                serviceData = dataService.Get<global::Data.SessionOptions>(true);
            }

            await Task.Yield();
        }

        public void OnExitSession()
        {
        }

        public void OnQuit()
        {
        }

        public void SetSessionOptions(global::Data.SessionOptions sessionOptions)
        {
            // Copy is called on the held object instead of replacing the reference, so the object
            // returned by GetSessionOptions stays the same one. OnNewSession or OnSaveGameLoaded
            // must have run first, or serviceData is null.
            serviceData.Copy(sessionOptions);
        }

        public global::Data.SessionOptions GetSessionOptions()
        {
            return serviceData;
        }
    }
}

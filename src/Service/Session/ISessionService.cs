/*
 * Declares the session service: reading or renewing the session id; reloading, sorting, adding,
 * pruning and observing savegame metadata; and deleting single savegames or whole sessions.
 * SessionServiceData holds the persisted state.
 */
using System.Collections.Generic;
using Data;
using Framework.Services;
using Generator;
using Service.Data;

namespace Service.Session
{
    [EZService]
    public interface ISessionService : IService
    {
        int GetSessionId();

        void CreateNewSessionId();

        Dictionary<int, List<SavegameMetaData>> ReloadSavegameMetaData();
        List<List<SavegameMetaData>> GetSortedMetaDataList();
        void AddSavegameMetaData(SavegameMetaData metaData);
        ObservableData<bool> GetSaveMetaDataChangeObservable();
        void RemoveOldestAutosaves();
        void DeleteSavegame(SavegameMetaData savegameToDelete, bool updateMetaData = true);
        void DeleteSession(int sessionId);
        string GetSessionFolder(int sessionId = -1);

        [EZServiceData]
        public class SessionServiceData
        {
            /// <summary>
            /// The only field of the service data, the current session id.
            /// </summary>
            public int sessionId;
        }
    }
}

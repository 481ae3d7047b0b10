/*
 * Manages the current session ID, which is kept in service data through the data service. It also
 * indexes save-game metadata read from JSON *.sav.meta files. Metadata is grouped by session ID in
 * saveGameMetas and rebuilt into a list sorted newest-first. Each rebuild marks an observable
 * dirty so listeners can refresh. The service also trims the current session's autosaves down to
 * the game option limit and deletes save files and session folders.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Framework;
using Framework.Services;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Service.Data;
using Service.FileSystem;
using Service.Options;
using Service.Terrain;
using UnityEngine;
using Logger = Framework.Logger;
using Random = UnityEngine.Random;

namespace Service.Session
{
    [UsedImplicitly]
    public class SessionServiceImpl : ISessionService

    {
        [InjectService] 
        private IDataService dataService;
		[InjectService] 
		private IFileSystemService fileSystemService;
		[InjectService] 
		private IOptionsService optionsService;
		
		private ISessionService.SessionServiceData serviceData;
		
		/// <summary>
		/// Every list in this dictionary has at least one entry. _SortMetaData relies on this,
		/// because Max over an empty list throws.
		/// </summary>
		private Dictionary<int, List<SavegameMetaData>> saveGameMetas = new Dictionary<int, List<SavegameMetaData>>();
		/// <summary>
		/// Sessions ordered by their newest save, and each session's saves ordered newest first. It
		/// is null until the first reload or add.
		/// </summary>
		private List<List<SavegameMetaData>> savegameMetasList;

		private ObservableData<bool> dataChanged = new ObservableData<bool>();
		
		/// <summary>
		/// The option subscription replaces this starting value whenever the autosave limit option
		/// changes.
		/// </summary>
		private int maxAutosaveGames = 3;
		
		public async Task InitializeAsync()
		{
			optionsService.GetGameOptions().AutoSaveSessionsPerInstance.SubscribeTo(this, newValue =>
			{
				maxAutosaveGames = newValue;
			}, true);
			
			// Metadata is loaded via Task.Run, and initialization awaits it before completing.
			await Task.Run(() =>
			{
				ReloadSavegameMetaData();
			});
			
			await Task.Yield();
		}

		public void OnExitSession()
		{
		}

		public void OnNewSession()
		{
			serviceData = dataService.Get<ISessionService.SessionServiceData>(true);
			// Every new session gets a fresh random ID.
			CreateNewSessionId();
		}

		public void OnQuit()
		{
		}

		public async Task OnSaveGameLoaded()
		{
			// load session information
			serviceData = dataService.Get<ISessionService.SessionServiceData>(false);
			
			await Task.Yield();
		}

		public int GetSessionId()
		{
			return serviceData.sessionId;
		}
		
		public string GetSessionFolder(int sessionId = -1)
		{
			// -1 stands for the current session. For example, ID 12345 gives the folder name
			// "session-12345".
			sessionId = sessionId == -1 ? serviceData.sessionId : sessionId;
			return $"session-{sessionId}";
		}
		
		public void CreateNewSessionId()
		{
			// Unity's integer Random.Range excludes its maximum, so IDs fall between 10000 and
			// int.MaxValue - 1. Nothing checks for collision with existing sessions.
			serviceData.sessionId = Random.Range(10000, int.MaxValue);
		}
		
		public Dictionary<int, List<SavegameMetaData>> ReloadSavegameMetaData()
		{
			saveGameMetas.Clear();

			// Searches the SaveGames domain recursively, so meta files inside session subfolders
			// are found.
			var files = fileSystemService.GetFilesInDomain(FSDomain.SaveGames, "", "*.sav.meta", true);

			foreach (var file in files)
			{
				SavegameMetaData saveGameMeta = null;
				try
				{
					saveGameMeta = JsonConvert.DeserializeObject<SavegameMetaData>(fileSystemService.LoadFileAsString(file));
				}
				catch (JsonException)
				{
				}
				// A meta file that is malformed or deserializes to null is logged and skipped rather
				// than aborting the whole reload.
				if (saveGameMeta == null)
				{
					Logger.Warning("Could not load meta:"+file);
					continue;
				}
				// Groups metadata by session ID, creating a list the first time a session is seen.
				if (!saveGameMetas.TryGetValue(saveGameMeta.sessionId, out var saveGameMetaData))
				{
					saveGameMetaData = new List<SavegameMetaData>();
					saveGameMetas[saveGameMeta.sessionId] = saveGameMetaData;
				}
				
				saveGameMetaData.Add(saveGameMeta);
			}
			
			_SortMetaData();
			
			return saveGameMetas;
		}
		
		private void _SortMetaData()
		{
			// Sessions are ranked by the date of their most recent save.
			var sortedMetasBasedOnNewestDate = saveGameMetas.OrderByDescending(kvp => 
				kvp.Value.Max(meta => meta.date)
			);
			
			savegameMetasList = new List<List<SavegameMetaData>>();
			
			foreach (var keyValuePair in sortedMetasBasedOnNewestDate)
			{
				var metaDatas = keyValuePair.Value.OrderByDescending(meta => meta.date).ToList();
				savegameMetasList.Add(metaDatas);
			}
			
			// Notifies subscribers of the change observable after every rebuild.
			dataChanged.MarkDirty();
		}

        
		public List<List<SavegameMetaData>> GetSortedMetaDataList()
		{
			return savegameMetasList;
		}
		
		public void AddSavegameMetaData(SavegameMetaData metaData)
		{
			if (!saveGameMetas.TryGetValue(metaData.sessionId, out var list))
			{
				list = new List<SavegameMetaData>();
				saveGameMetas[metaData.sessionId] = list;
			}
			
			list.Add(metaData);
			
			_SortMetaData();
		}
		
		public ObservableData<bool> GetSaveMetaDataChangeObservable()
		{
			return dataChanged;
		}

		public void RemoveOldestAutosaves()
		{
			saveGameMetas.TryGetValue(serviceData.sessionId, out var list);
			if (list != null)
			{
				// Only autosaves of the current session are considered, oldest first. With 5
				// autosaves and a limit of 3, toRemove is 2, so the two oldest are deleted.
				var autosaves = list.FindAll(savegame => savegame.isAutosave).OrderBy(savegame => savegame.date).ToList();
				int toRemove = (autosaves.Count - maxAutosaveGames);
				if (toRemove > 0)
				{
					for (int i = 0; i < toRemove; i++)
					{
						var obsoleteSavegame = autosaves[i];
						// Sorting is skipped for each deletion and done once after the loop.
						DeleteSavegame(obsoleteSavegame, false);
					}

					_SortMetaData();
				}
			}
		}

		public void DeleteSavegame(SavegameMetaData savegameToDelete, bool sortMetasAfterwards = true)
		{
			// The metadata's session must already be in saveGameMetas, because the list is used
			// without a null check.
			saveGameMetas.TryGetValue(savegameToDelete.sessionId, out var list);
			list.Remove(savegameToDelete);
			
			// The save file, its .jpg and its .meta file are all deleted, with names built from
			// the metadata's filename.
			fileSystemService.RemoveFileInDomain(FSDomain.SaveGames, savegameToDelete.filename);
			fileSystemService.RemoveFileInDomain(FSDomain.SaveGames, savegameToDelete.filename+".jpg");
			fileSystemService.RemoveFileInDomain(FSDomain.SaveGames, savegameToDelete.filename+".meta");

			// Dropping a session whose list is now empty keeps every dictionary list non-empty.
			// The session's folder on disk is removed at the same time.
			if (list.Count == 0)
			{
				saveGameMetas.Remove(savegameToDelete.sessionId);
				fileSystemService.RemoveDirectoryInDomain(FSDomain.SaveGames, GetSessionFolder(savegameToDelete.sessionId));
			}

			if (sortMetasAfterwards)
			{
				_SortMetaData();
			}
		}

		public void DeleteSession(int sessionId)
		{
			var sessionSubfolder = GetSessionFolder(sessionId);
			// Only the folder is removed. saveGameMetas and the sorted list keep this session
			// until the next reload.
			fileSystemService.RemoveDirectoryInDomain(FSDomain.SaveGames, sessionSubfolder);
		}
    }
}

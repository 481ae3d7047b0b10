/*
 * Supplies game-specific data and behaviour to the feedback window: how URLs open, what happens to
 * game speed and input while the window is open, which savegame files to attach, and the custom
 * fields sent with a ticket. Its service fields are filled by Initialize, which must run before
 * any other method. OnAfterScreenshot stores game speed and input-map state and pauses the game;
 * OnCloseWindow restores them. GetCustomFields builds its list through FillBaseCF, FillIngameCF
 * and FillHardwareCF, which turn the runtime state into the configured field and entry IDs.
 */
using BuildManager;
using Feedback;
using Framework;
using Framework.Services;
using Framework.Services.GamestateService;
using Gamestate;
using Newtonsoft.Json;
using Service.Audio;
using Service.Backend;
using Service.Data;
using Service.FileSystem;
using Service.GameDirector;
using Service.GameTime;
using Service.Input;
using Service.IngameUI;
using Service.Options;
using Service.Session;
using Service.SessionOptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Service.Feedback
{
	[CreateAssetMenu(fileName = "FeedbackServiceAdapter", menuName = "Settings/FeedbackServiceAdapter", order = 0)]
	public class FeedbackServiceAdapter : CustomAdapter
	{
		/// <summary>
		/// Resources.Load resolves this relative to a Resources folder, so the asset must be kept
		/// at Resources/Settings/FeedbackServiceAdapter for the service implementation to find it.
		/// </summary>
		public const string EXPECTED_PATH = "Settings/FeedbackServiceAdapter";
		
		[InjectService]
		private IGameTimeService gameTimeService;
		[InjectService]
		private IGamestateService gamestateService;
		[InjectService]
		private IOptionsService optionsService;
		[InjectService]
		private IBackendService backendService;
		[InjectService]
		private IIngameUIService ingameUiService;
		[InjectService]
		private IInputService inputService;
		[InjectService]
		private ISessionOptionsService sessionOptionsService;
		[InjectService]
		private ISessionService sessionService;
		[InjectService]
		private IFileSystemService fileSystemService;
		[InjectService]
		private IAudioService audioService;
		[InjectService]
		private IGameDirectorService gameDirectorService;
		/// <summary>
		/// Captured in OnAfterScreenshot and restored in OnCloseWindow; if the window closes
		/// without OnAfterScreenshot having run, these still hold their default values.
		/// </summary>
		private GameSpeedEnum lastGameSpeed;
		private bool wasIngameMapActive;
		private bool wasCameraMapActive;

		[Tooltip("IDs of Projects which linked to Bug Data Callback")]
		[Header("Custom Data Link")]
		public List<string> bugProjectIds = new List<string>();

		[Header("Privacy Policy")]
		public string privacyPolicyLinkGerman;
		public string privacyPolicyLinkEnglish;

		[Header("Asana IDs for Selection Fields")]
		[Tooltip("Asana IDs for the Plattform Custom Field")]
		public Plattforms plattforms;

		[Tooltip("Asana IDs for the Gamestate Custom Field")]
		public Gamestates gamestates;

		[Tooltip("Asana IDs for the AppID Custom Field")]
		public AppIds appIds;

		[Tooltip("Asana IDs for the Error Custom Field")]
		public ErrorStatus errorStatus;

		[Header("Asana IDs for Input Fields")]
		[Space]
		public string githashId;
		public string versionId;
		public string branchId;
		public string mapseedId;
		public string vramId;
		public string ramId;
		public string freeStorageId;
		public string tutorialId;

		/// <summary>
		/// Fills every [InjectService] field; until this runs they are null and every service-based
		/// member throws.
		/// </summary>
		public void Initialize()
		{
			Core.GetInstance().InjectServicesFor(this);
		}

		/// <summary>
		/// With useFallback the Unity call opens the URL directly and the backend service is
		/// skipped.
		/// </summary>
		public override void OpenUrl(string url, bool useFallback = false)
		{
			if (useFallback) 
			{
				Application.OpenURL(url);
				return;
			}

			backendService.OpenURL(url);
		}

		public override void OnOpenWindow()
		{
			if (IsIngameGamestate())
			{
				audioService.LogCurrentIngameMusic();
			}
		}

		/// <summary>
		/// Restores only what OnAfterScreenshot changed: the saved speed, and each input map only
		/// if it was active before. The escape action is re-enabled in every gamestate, matching
		/// the unconditional disable in OnAfterScreenshot.
		/// </summary>
		public override void OnCloseWindow()
		{
			if (IsIngameGamestate())
			{
				gameTimeService.SetGameSpeed(lastGameSpeed, false, false);
				if (wasIngameMapActive)
				{
					inputService.ActivateIngameInputMap();
				}
				if (wasCameraMapActive)
				{
					inputService.ActivateCameraInputMap();
				}
			}

			inputService.GetCurrentInputState().escape.Action.Enable();
		}

		public override void OnBeforeScreenshot()
		{
		}

		/// <summary>
		/// The state is read before pausing and deactivating, so the values restored later are the
		/// ones in effect before the window opened.
		/// </summary>
		public override void OnAfterScreenshot()
		{
			if (IsIngameGamestate())
			{
				lastGameSpeed = gameTimeService.GetGameSpeed();
				wasIngameMapActive = inputService.IsIngameInputMapActive();
				wasCameraMapActive = inputService.IsCameraInputMapActive();
				gameTimeService.SetGameSpeed(GameSpeedEnum.Paused, false, false);
				inputService.DeactivateIngameInputMap();
				inputService.DeactivateCameraInputMap();
				ingameUiService.TryStopAllModes(false, true);
			}

			// Escape stays disabled while the window is open, in every gamestate, and
			// OnCloseWindow turns it back on.
			inputService.GetCurrentInputState().escape.Action.Disable();
		}

		public override void OnBeforeSend()
		{
		}

		public override void OnErrorThrown(global::Feedback.Error error)
		{
		}

		public override void OnFirstErrorThrown(global::Feedback.Error error)
		{
		}

		/// <summary>
		/// True when either the dev-mode option is on or the build is a debug build.
		/// </summary>
		public override bool GetDevMode()
		{
			return optionsService.GetGameOptions().EnableDevMode.Value || Debug.isDebugBuild;
		}

		/// <summary>
		/// Collects the save, its .jpg and its .meta file for the current session into
		/// tempPath/savegame. A dummyCall returns the would-be paths without touching the disk.
		/// </summary>
		public override List<string> GetSavegame(out bool archive, out string archiveName, bool dummyCall,
			string tempPath, string ticketTitle)
		{
			archive = true;
			archiveName = "savegame";
			// No savegame is attached from the main menu; null, not an empty list, is returned,
			// while archive stays true.
			if (gamestateService.Current is MainMenuGS) return null;

			List<string> paths = new List<string>();
			tempPath = Path.Combine(tempPath, "savegame");
			int sessionId = sessionService.GetSessionId();
			List<List<SavegameMetaData>> savegames = sessionService.GetSortedMetaDataList();
			for (int i = 0; i < savegames.Count; i++)
			{
				// Only the first entry of each group is read, so every group must hold at least
				// one entry. The first group whose session ID matches wins; if none matches, the
				// list is empty and archiveName stays "savegame".
				SavegameMetaData metadata = savegames[i][0];
				if (metadata.sessionId == sessionId)
				{
					archiveName = $"session-{sessionId}";
					string path = fileSystemService.GetPath(FileSystem.FSDomain.SaveGames, metadata.filename);
					string imagePath = fileSystemService.GetPath(FileSystem.FSDomain.SaveGames, $"{metadata.filename}.jpg");
					string metaPath = fileSystemService.GetPath(FileSystem.FSDomain.SaveGames, $"{metadata.filename}.meta");
					string tempGamePath = Path.Combine(tempPath, Path.GetFileName(path));
					string tempImagePath = Path.Combine(tempPath, Path.GetFileName(imagePath));
					string tempMetaPath = Path.Combine(tempPath, Path.GetFileName(metaPath));
					paths.Add(tempGamePath);
					paths.Add(tempImagePath);
					paths.Add(tempMetaPath);

					// The paths are added before this check, so a dummy call returns the same
					// three paths a real call would copy to.
					if (dummyCall) break;

					if (!Directory.Exists(tempPath)) Directory.CreateDirectory(tempPath);
					File.Copy(path, tempGamePath, true);
					File.Copy(imagePath, tempImagePath, true);
					File.Copy(metaPath, tempMetaPath, true);

					// Only the temporary copy of the metadata is rewritten. For a ticket titled
					// "Crash" it gets the title "TICKET: Crash" and is no longer marked as an
					// autosave.
					SavegameMetaData metadataCopy = JsonConvert.DeserializeObject<SavegameMetaData>(File.ReadAllText(tempMetaPath));
					metadataCopy.isAutosave = false;
					metadataCopy.title = "TICKET: " + ticketTitle;
					File.WriteAllText(tempMetaPath, JsonConvert.SerializeObject(metadataCopy, Formatting.Indented));

					break;
				}
			}
			return paths;
		}

		/// <summary>
		/// Attaches no log: returns null with archive false.
		/// </summary>
		public override List<string> GetLog(out bool archive, out string archiveName, bool dummyCall,
			string tempPath, string ticketTitle)
		{
			List<string> paths = new List<string>();
			archive = false;
			archiveName = "log";
			return null;
		}

		public override List<CustomData> GetCustomFields(AsanaProject projectType)
		{
			return FillCustomFields();
		}

		/// <summary>
		/// Picks the German link only when the language option is exactly "de-DE"; every other
		/// value, other German variants included, gets the English link.
		/// </summary>
		public void OpenPrivacyPolicy()
		{
			if (optionsService.GetGameOptions().Language.Value == "de-DE") 
			{
				OpenUrl(privacyPolicyLinkGerman);
				return;
			}

			OpenUrl(privacyPolicyLinkEnglish);
		}

		/// <summary>
		/// Fields are added in a fixed order: base fields, then gamestate fields, then hardware
		/// fields.
		/// </summary>
		private List<CustomData> FillCustomFields()
		{
			List<CustomData> customData = new List<CustomData>();

			FillBaseCF(ref customData);
			FillIngameCF(ref customData);
			FillHardwareCF(ref customData);

			return customData;
		}

		private void FillBaseCF(ref List<CustomData> customData)
		{
			CustomData githashCF = new CustomData(githashId, "GitHash")
			{
				values = new List<string>() { BuildManagerRuntimeSettings.Instance.GitHash },
				friendly_values = new List<string>() { BuildManagerRuntimeSettings.Instance.GitHash }
			};
			customData.Add(githashCF);

			CustomData versionCF = new CustomData(versionId, "Version")
			{
				values = new List<string>() { BuildManagerRuntimeSettings.Instance.VersionCode },
				friendly_values = new List<string>() { BuildManagerRuntimeSettings.Instance.VersionCode }
			};
			customData.Add(versionCF);

			string friendlyName;
			// The platform entry comes from GetCurrentPlattformId, which always reports the
			// steamId entry.
			CustomData plattformCF = new CustomData(plattforms.baseId, "Plattform", plattforms.GetCurrentPlattformId(out friendlyName), friendlyName);
			customData.Add(plattformCF);

			// Only add branch CF if this isn't null (e.g. a public build)
			String branchName = backendService.GetBranchName();
			// The branch field is left out entirely rather than sent empty.
			if (branchName != null)
			{
				CustomData branchCF = new CustomData(branchId, "Branch", branchName, branchName);
				customData.Add(branchCF);
			}

			// The entry ID comes from the configured mapping, and the friendly value is the
			// numeric app ID itself; an unmapped ID yields an empty entry ID.
			CustomData appIdCF = new CustomData(appIds.baseId, "AppID", appIds.GetCurrentAppIdId(SteamAppID.AppID), SteamAppID.AppID.ToString());
			customData.Add(appIdCF);

			// friendlyName is reused from the platform lookup and overwritten here by the error
			// status lookup.
			CustomData errorCF = new CustomData(errorStatus.baseId, "ErrorStatus", errorStatus.GetCurrentErrorId(out friendlyName), friendlyName);
			customData.Add(errorCF);
		}

		private void FillIngameCF(ref List<CustomData> customData)
		{
			// Sent in every gamestate; the map seed and tutorial fields below depend on a running
			// game and are skipped in the main menu.
			CustomData gamestateCF = new CustomData(gamestates.baseId, "Gamestate", gamestates.GetCurrentGamestateId(gamestateService.Current, out string friendlyName), friendlyName);
			customData.Add(gamestateCF);

			if (!(gamestateService.Current is MainMenuGS))
			{
				string mapSeedString = sessionOptionsService.GetSessionOptions().GetMapSeedString();
				CustomData mapSeedCF = new CustomData(mapseedId, "MapSeed", mapSeedString, mapSeedString);
				customData.Add(mapSeedCF);

				string tutorialString = "";
				// "Yes" means the session started with the tutorial and the director still reports
				// it active, "Yes (Finished)" means it started with it but no longer reports it
				// active, and "No" means the session did not start with it.
				if (sessionOptionsService.GetSessionOptions().tutorialActive)
				{
					tutorialString = gameDirectorService.IsTutorialActive() ? "Yes" : "Yes (Finished)";
                }
				else
				{
					tutorialString = "No";
				}
				CustomData tutorialAvtive = new CustomData(tutorialId, "Tutorial", tutorialString, tutorialString);
				customData.Add(tutorialAvtive);
			}
		}

		private void FillHardwareCF(ref List<CustomData> customData)
		{
			// Unity reports graphics and system memory in megabytes, while DriveInfo reports free
			// space in bytes, hence the two units passed to FormatSize. Example: 16384 MB of RAM
			// gives 16.384, shown with "F0" as "16 GB".
			string vramString = FormatSize((long)SystemInfo.graphicsMemorySize, SizeUnit.Megabytes, "F0");
			CustomData vramCF = new CustomData(vramId, "VRAM", vramString, vramString);
			customData.Add(vramCF);

			string ramString = FormatSize((long)SystemInfo.systemMemorySize, SizeUnit.Megabytes, "F0");
			CustomData ramCF = new CustomData(ramId, "RAM", ramString, ramString);
			customData.Add(ramCF);

			// Free space is measured on the drive that holds the persistent data path, where the
			// game writes its data.
			DriveInfo drive = new DriveInfo(Path.GetPathRoot(Application.persistentDataPath));
			string freeStorageString = FormatSize(drive.AvailableFreeSpace, SizeUnit.Bytes, "F0");
			CustomData freeStorageCF = new CustomData(freeStorageId, "FreeStorage", freeStorageString, freeStorageString);
			customData.Add(freeStorageCF);
		}

		/// <summary>
		/// Session, expedition and game-over states count as in-game; only these get the pause and
		/// input-map handling and the music log.
		/// </summary>
		private bool IsIngameGamestate()
		{
			return gamestateService.Current is SessionGS || 
				gamestateService.Current is ExpeditionGS || 
				gamestateService.Current is GameOverGS;
		}

		/// <summary>
		/// Uses decimal units, 1 MB = 1,000,000 bytes and 1 GB = 1000 MB. Example: 250,000,000,000
		/// bytes becomes 250000 MB, which is at least 1000, so "F0" gives "250 GB"; 512 MB stays
		/// "512 MB".
		/// </summary>
		private string FormatSize(long size, SizeUnit unit, string format = "F")
		{
			double inMegabytes = 0;
			switch (unit)
			{
				case SizeUnit.Bytes:
					inMegabytes = (size / 1000000d);
					break;
				case SizeUnit.Megabytes:
					inMegabytes = size;
					break;
			}
			
			if (inMegabytes >= 1000) 
			{
				return (inMegabytes / 1000).ToString(format) + " GB";
			}

			return inMegabytes.ToString(format) + " MB";
		}

		public enum SizeUnit
		{
			Bytes,
			Megabytes
		}

		[Serializable]
		public class Plattforms
		{
			[Tooltip("Asana IDs for the Custom Field it self")]
			public string baseId;

			[Header("Custom Field Entry IDs")]
			public string editorId;
			public string steamId;
			public string gogId;
			public string epicId;

			/// <summary>
			/// Returns the steamId entry and the friendly name "Steam" without any check.
			/// </summary>
			public string GetCurrentPlattformId(out string friendly_name)
			{
				friendly_name = "Steam";
				return steamId;
			}
		}

		[Serializable]
		public class Gamestates
		{
			[Tooltip("Asana IDs for the Custom Field it self")]
			public string baseId;

			[Header("Custom Field Entry IDs")]
			[Space]
			public string benchmarkGsId;
			public string cleanupExpeditionSandboxGsId;
			public string cleanupSessionGsId;
			public string createSessionGsId;
			public string expeditionGsId;
			public string expeditionSandboxGsId;
			public string gameoverGsId;
			public string loadSessionGsId;
			public string mainMenuGsId;
			public string pauseMenuGsId;
			public string saveSessionGsId;
			public string sessionGsId;
			public string startupGsId;

			/// <summary>
			/// The friendly name is always the runtime type name. The checks run in the listed
			/// order and the first match wins, and an unlisted gamestate gets an empty entry ID.
			/// </summary>
			public string GetCurrentGamestateId(IGamestate currentGamestate, out string friendly_name)
			{
				friendly_name = currentGamestate.GetType().Name;

				if (currentGamestate is BenchmarkGS) return benchmarkGsId;
				if (currentGamestate is CleanupExpeditionSandboxGS) return cleanupExpeditionSandboxGsId;
				if (currentGamestate is CleanupSessionGS) return cleanupSessionGsId;
				if (currentGamestate is CreateSessionGS) return createSessionGsId;
				if (currentGamestate is ExpeditionGS) return expeditionGsId;
				if (currentGamestate is ExpeditionSandboxGS) return expeditionSandboxGsId;
				if (currentGamestate is GameOverGS) return gameoverGsId;
				if (currentGamestate is LoadSessionGS) return loadSessionGsId;
				if (currentGamestate is MainMenuGS) return mainMenuGsId;
				if (currentGamestate is PauseMenuGS) return pauseMenuGsId;
				if (currentGamestate is SaveSessionGS) return saveSessionGsId;
				if (currentGamestate is SessionGS) return sessionGsId;
				if (currentGamestate is StartupGS) return startupGsId;

				return "";
			}
		}

		[Serializable]
		public class AppIds
		{
			[Tooltip("Asana IDs for the Custom Field it self")]
			public string baseId;

			[Space]
			[Header("Custom Field Entry IDs")]
			public List<AppIdEntry> appIdMapping;

			/// <summary>
			/// The first entry whose list contains the ID wins. Example: an entry with appId [100,
			/// 101] matches 101 and its customFieldId is returned; no match returns "".
			/// </summary>
			public string GetCurrentAppIdId(int appId)
			{
				for (int i = 0; i < appIdMapping.Count; i++)
				{
					if (appIdMapping[i].appId.Contains(appId))
					{
						return appIdMapping[i].customFieldId;
					}
				}
				return "";
			}

			[Serializable]
			public class AppIdEntry 
			{
				public string name;

				[Tooltip("ID of the Custom Field Entry")]
				public string customFieldId;

				[Tooltip("AppID matching to the Custom Field ID")]
				public List<int> appId;
			}
		}

		[Serializable]
		public class ErrorStatus
		{
			[Tooltip("Asana IDs for the Custom Field it self")]
			public string baseId;

			[Space]
			[Header("Custom Field Entry IDs")]
			public string errorId;
			public string unstableId;

			/// <summary>
			/// Unstable takes precedence over error. With neither flag set, both the ID and the
			/// friendly name are empty strings.
			/// </summary>
			public string GetCurrentErrorId(out string friendly_name)
			{
				if (ErrorHandler.IsUnstable)
				{
					friendly_name = "Unstable";
					return unstableId;
				}
				else if (ErrorHandler.HasErrors)
				{
					friendly_name = "Error";
					return errorId;
				}
				friendly_name = "";
				return "";
			}
		}
	}
}

/*
 * Sends error reports to Backtrace and filters and enriches each one just before it leaves.
 * InitializeAsync loads the Backtrace configuration and the settings asset from Resources, creates
 * the client and wires its callbacks. Each report sent through ReportData or ReportException then
 * passes BeforeSendAction. That step drops the report without legal consent or when the spam
 * filter flags it, and otherwise strips environment variables, adds game attributes and may attach
 * a zipped savegame. Zips are written under a temporary cache folder, which is deleted whenever
 * the server answers.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Backtrace.Unity;
using Framework.Services.GamestateService;
using Service.Backend;
using Service.Data;
using Service.FileSystem;
using Service.GameTime;
using Service.Options;
using Service.SessionOptions;
using UnityEngine;
using Service.Session;
using Backtrace.Unity.Model;
using Gamestate;
using IBacktraceService = Service.Backtrace.IBacktraceService;

namespace Service.Backtrace
{
    public class BacktraceServiceImpl : IBacktraceService
    {
        private const string EXPECTED_PATH = "Settings/BacktraceConfiguration";
        /// <summary>
        /// Attribute names listed here are blanked, not removed, in every outgoing report.
        /// </summary>
        private static readonly string[] SENSITIVEATTRIBUTES = { };

        private global::Backtrace.Unity.Model.BacktraceConfiguration configuration;

        private BacktraceSettings settings;
        private BacktraceSpamFilter spamFilter;

        /// <summary>
        /// Folder under Application.temporaryCachePath that holds zipped attachments; it is set in
        /// InitializeAsync and deleted as a whole by ClearTempPath.
        /// </summary>
        private string tempPath;

        private IBacktraceService.BacktraceData data;

        [Framework.Services.InjectService]
        private IGamestateService gamestateService;

        [Framework.Services.InjectService]
        private IBackendService backendService;

        [Framework.Services.InjectService]
        private ISessionOptionsService sessionOptionsService;

        [Framework.Services.InjectService]
        private IGameTimeService gameTimeService;

        [Framework.Services.InjectService]
        private ISessionService sessionService;

        [Framework.Services.InjectService]
        private IFileSystemService fileSystemService;

        [Framework.Services.InjectService]
        private IOptionsService optionsService;

        private BacktraceClient backtraceClient;


        public async Task InitializeAsync()
        {
            data = new IBacktraceService.BacktraceData();

            // Both assets must exist under a Resources folder, because the lines below read from
            // them without a null check. The configuration's sampling is then overwritten with the
            // build rate from the settings.
            configuration = Resources.Load<BacktraceConfiguration>(EXPECTED_PATH);
            settings = Resources.Load<BacktraceSettings>("Settings/BacktraceSettings");
            spamFilter = new BacktraceSpamFilter(settings);

            configuration.Sampling = settings.buildLogSamplingRate;

            backtraceClient = BacktraceClient.Initialize(configuration, null, "BacktraceLogger");
            // Returning null from BeforeSend makes the client drop the report, which is how the
            // consent and spam checks take effect.
            backtraceClient.BeforeSend = BeforeSendAction;

            // Callback with BacktraceResult
            backtraceClient.OnServerResponse = ServerResponse;

            backtraceClient.OnServerError = (ex) => { Debug.Log(ex); };

            tempPath = Path.Combine(Application.temporaryCachePath, "backtrace");

            await Task.Yield();
        }

        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }

        private void ServerResponse(BacktraceResult br)
        {
            Debug.Log($"[Backtrace] {br.Status}");
            // Each server response deletes the whole temp folder and every zip in it.
            ClearTempPath();
        }


        public void ReportData(string data)
        {
            // Requires InitializeAsync to have created the client; the report passes
            // BeforeSendAction before it is sent.
            BacktraceReport backtraceReport = new BacktraceReport(data);
            backtraceClient.Send(backtraceReport);
        }

        public void ReportException(System.Exception ex)
        {
            BacktraceReport backtraceReport = new BacktraceReport(ex);
            backtraceClient.Send(backtraceReport);
        }


        private BacktraceData BeforeSendAction(BacktraceData backtraceData)
        {
            // Consent is checked first, so without it nothing reaches the spam filter's cache and
            // no savegame is zipped.
            if (optionsService.GetGameOptions().AgreeLegalAgreementBacktrace.Value == false)
            {
                return null;
            }

            // The report's classifier selects the setup; GetReportSetup falls back to the Default
            // entry when no setup names it.
            var reportSetup = settings.GetReportSetup(backtraceData.Report.Classifier);

            if (reportSetup.checkForSpam)
            {
                if (spamFilter.CheckForSpam(backtraceData))
                {
                    return null;
                }
            }

            // The data object is changed in place and then returned, so the client sends the
            // enriched instance.
            AnonymizeData(backtraceData);

            AddCustomData(backtraceData);

            AddCustomFiles(backtraceData, reportSetup);

            return backtraceData;
        }

        private void AnonymizeData(BacktraceData backtraceData)
        {
            for (var i = 0; i < SENSITIVEATTRIBUTES.Length; i++)
            {
                backtraceData.Attributes.Attributes[SENSITIVEATTRIBUTES[i]] = "";
            }

            // Environment variables are cleared on every report, whatever the attribute list
            // holds.
            backtraceData.Annotation.EnvironmentVariables.Clear();
        }

        private void AddCustomData(BacktraceData backtraceData)
        {
            // Map seed, season and session id are added only outside the main menu; the remaining
            // attributes are added to every report.
            if (gamestateService.Current is MainMenuGS == false)
            {
                backtraceData.Attributes.Attributes.Add("custom.mapgeneration.seed", sessionOptionsService.GetSessionOptions().GetMapSeedString() ?? "");
                backtraceData.Attributes.Attributes.Add("custom.session.season", $"{gameTimeService.GetCurrentYearF()}");
                backtraceData.Attributes.Attributes.Add("custom.session.id", $"{sessionService.GetSessionId()}");
            }

            backtraceData.Attributes.Attributes.Add("custom.gamestate.current", $"{gamestateService.Current}");
            // The hh:mm:ss:fff format prints only the hours component, so 3725.5 seconds becomes
            // 01:02:05:500 and whole days are dropped.
            backtraceData.Attributes.Attributes.Add("custom.timeSinceStartup", System.TimeSpan.FromSeconds(Time.realtimeSinceStartup).ToString("hh\\:mm\\:ss\\:fff") ?? "");
            backtraceData.Attributes.Attributes.Add("custom.branch", backendService.GetBranchName() ?? "");
            backtraceData.Attributes.Attributes.Add("custom.plattform", GetCurrentPlattform() ?? "");
            backtraceData.Attributes.Attributes.Add("custom.appid", $"{BuildManager.SteamAppID.AppID}");
            backtraceData.Attributes.Attributes.Add("custom.githash", BuildManager.BuildManagerRuntimeSettings.Instance.GitHash ?? "");
            backtraceData.Attributes.Attributes.Add("custom.gameversion", BuildManager.BuildManagerRuntimeSettings.Instance.VersionCode ?? "");
            backtraceData.Attributes.Attributes.Add("custom.errorcount", $"{(global::Feedback.ErrorHandler.ErrorCount)}");
        }

        private void AddCustomFiles(BacktraceData backtraceData, ReportSetup reportSetup)
        {
            // Savegames are attached only outside the main menu, and only when the setup for this
            // classifier enables attachSavegame.
            if (gamestateService.Current is MainMenuGS == false && reportSetup.attachSavegame)
            {
                List<string> files = new List<string>();

                string filename = string.Empty;
                string zipname = string.Empty;

                if (gamestateService.Current is LoadSessionGS loadGs)
                {
                    filename = loadGs.loadContext.filename;
                    // While a load is running, the archive is named after the part of the load
                    // path before its first slash, for example abc for abc/save1.
                    zipname = filename.Remove(filename.IndexOf("/"));
                }
                else
                {
                    var sessionId = sessionService.GetSessionId();
                    var metaList = sessionService.GetSortedMetaDataList();
                    // Otherwise the first entry of each metadata group is compared with the
                    // current session id, and the first match supplies the save file name; without
                    // a match nothing is attached.
                    for (int i = 0; i < metaList.Count; i++)
                    {
                        var metaData = metaList[i][0];
                        if (metaData.sessionId == sessionId)
                        {
                            filename = metaData.filename;
                            zipname = $"session-{sessionId}";
                            break;
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(filename) == false)
                {
                    // The save file is packed with its .jpg and .meta companions of the same name,
                    // and CreateZipArchive skips any that are missing.
                    var fileA = fileSystemService.GetPath(FSDomain.SaveGames, filename);
                    var fileB = fileSystemService.GetPath(FSDomain.SaveGames, filename + ".jpg");
                    var fileC = fileSystemService.GetPath(FSDomain.SaveGames, filename + ".meta");
                    files.Add(fileA);
                    files.Add(fileB);
                    files.Add(fileC);

                    backtraceData.Attachments.Add(CreateZipArchive(zipname, files));
                }
            }
        }

        private string GetCurrentPlattform()
        {
            // Constant value written to the custom.plattform attribute.
            return "Steam";
        }

        private void ClearTempPath()
        {
            if (Directory.Exists(tempPath))
            {
                // Deletes recursively, removing every zip created since the last server response.
                Directory.Delete(tempPath, true);
            }
        }

        private string CreateZipArchive(string fileName, List<string> files)
        {
            // For example, session-42 becomes session-42.zip inside tempPath.
            fileName += ".zip";

            List<FileInfo> zipFiles = new List<FileInfo>();

            for (int i = 0; i < files.Count; i++)
            {
                FileInfo fileInfo = new FileInfo(files[i]);
                if (fileInfo.Exists)
                {
                    zipFiles.Add(fileInfo);
                }
                else
                {
                    Debug.LogWarning("[BacktraceService] File not found (" + files[i] + ").");
                }
            }

            // When none of the files exist, no archive is created and an empty string is returned
            // in place of a path.
            if (zipFiles.Count == 0)
            {
                return string.Empty;
            }


            if (Directory.Exists(tempPath) == false)
            {
                Directory.CreateDirectory(tempPath);
            }

            string zipLocation = Path.Combine(tempPath, fileName);

            if (File.Exists(zipLocation)) //overwrite old package
            {
                File.Delete(zipLocation);
            }

            try
            {
                using (var zip = ZipFile.Open(zipLocation, ZipArchiveMode.Create))
                {
                    for (int i = 0; i < zipFiles.Count; i++)
                    {
                        // Entries use only the file name, so the archive is flat no matter where
                        // the save files live.
                        zip.CreateEntryFromFile(zipFiles[i].FullName, zipFiles[i].Name);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A write failure is only logged, and the path is still returned even though the
                // archive may be incomplete or absent.
                Debug.LogError(ex);
            }

            return zipLocation;
        }
    }
}

/*
 * Maps each FSDomain to a base folder under the Unity data, persistent data or streaming assets
 * path, and resolves files and folders inside it. Every domain method goes through GetPath, which
 * calls GetBasePath. Reads and writes convert strings to UTF-8 bytes and can pass them through
 * gzip, so a file must be read with the same compressed flag it was written with. Writes create
 * the folder first, then log any failure and return false, while reads let their exceptions reach
 * the caller. Free disk space is measured on a worker task with a timeout and cached in a field
 * that GetLastKnownDiskspace returns.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Service.FileSystem
{
    /// <summary>
    /// Files on the local disk. The project's own folders (scripting, runtime assets, UI views)
    /// lie in the data path, the shipped content (streaming assets, mods, localizations) in the
    /// streaming assets path, and what the player makes (config, savegames, debug output) in the
    /// persistent data path.
    /// </summary>
    public class FileSystemServiceImpl : IFileSystemService
    {
        /// <summary>
        /// Free bytes from the last request that finished in time. It is -1 before any such request
        /// and when the drive could not be read.
        /// </summary>
        private long lastKnownDiskspace = -1;

        /// <summary>
        /// There is nothing to set up. Because of the yield, the caller gets the task back before
        /// the method completes.
        /// </summary>
        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnNewSession()
        {
        }

        public void OnExitSession()
        {
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }

        private static string GetBasePath(FSDomain domain)
        {
            switch (domain)
            {
                case FSDomain.Scripting:
                    return Path.Combine(Application.dataPath, "Scripting");
                case FSDomain.RuntimeAssets:
                    return Path.Combine(Application.dataPath, "RuntimeAssets");
                case FSDomain.DevUIViews:
                    return Path.Combine(Application.dataPath, "UIViews");
                case FSDomain.DevUIViewsArchieve:
                    return Path.Combine(Application.dataPath, "UIViews", "Archive");
                case FSDomain.ConfigFolder:
                    return Path.Combine(Application.persistentDataPath, "Config");
                case FSDomain.SaveGames:
                    return Path.Combine(Application.persistentDataPath, "SaveGames");
                case FSDomain.Localizations:
                    return Path.Combine(Application.streamingAssetsPath, "Localization");
                case FSDomain.Debugging:
                    return Path.Combine(Application.persistentDataPath, "Debugging");
                case FSDomain.Modding:
                    return Path.Combine(Application.streamingAssetsPath, "Mods");
                case FSDomain.SteamingAssets:
                    return Application.streamingAssetsPath;
                default:
                    // Any domain without a case here throws, so a new FSDomain value needs its
                    // folder added to this switch.
                    throw new NotSupportedException($"File system domain {domain} is not supported.");
            }
        }

        public string GetPath(FSDomain domain, string filename)
        {
            string basePath = GetBasePath(domain);
            // A null or empty filename yields the domain's base folder itself, e.g.
            // GetPath(FSDomain.SaveGames, "") is the SaveGames folder under the persistent data
            // path.
            return string.IsNullOrEmpty(filename) ? basePath : Path.Combine(basePath, filename);
        }

        public bool FileExistsInDomain(FSDomain domain, string filename)
        {
            return File.Exists(GetPath(domain, filename));
        }

        public bool DirectoryExistsInDomain(FSDomain domain, string directory)
        {
            return Directory.Exists(GetPath(domain, directory));
        }

        public void CreateDirectoryInDomain(FSDomain domain, string directory)
        {
            Directory.CreateDirectory(GetPath(domain, directory));
        }

        public void RemoveFileInDomain(FSDomain domain, string filename)
        {
            string path = GetPath(domain, filename);
            // A missing file is skipped rather than treated as an error.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public void RemoveDirectoryInDomain(FSDomain domain, string directory)
        {
            string path = GetPath(domain, directory);
            // A missing folder is skipped; an existing one is deleted with everything below it.
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        public string[] GetFilesInDomain(FSDomain domain, string directory, string searchPattern, bool recursive)
        {
            string path = GetPath(domain, directory);
            // A missing folder gives an empty array instead of the exception Directory.GetFiles
            // would throw.
            if (!Directory.Exists(path))
            {
                return Array.Empty<string>();
            }

            return Directory.GetFiles(path, searchPattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        public long GetFileSize(string path)
        {
            // Takes a full path, not a domain path; FileInfo.Length throws when the file does not
            // exist.
            return new FileInfo(path).Length;
        }

        public string LoadFileAsString(string path, bool compressed = false)
        {
            // Decodes as UTF-8, matching WriteStringToFileAtDomain. With compressed set, ReadBytes
            // first un-gzips the bytes.
            return Encoding.UTF8.GetString(ReadBytes(path, compressed));
        }

        public string LoadFileAsStringAtDomain(FSDomain domain, string filename, bool compressed = false)
        {
            return LoadFileAsString(GetPath(domain, filename), compressed);
        }

        public byte[] LoadFileAsBytesAtDomain(FSDomain domain, string filename, bool compressed = false)
        {
            return ReadBytes(GetPath(domain, filename), compressed);
        }

        public bool WriteStringToFileAtDomain(FSDomain domain, string filename, string text, bool compress = false)
        {
            return WriteBytesToFileAtDomain(domain, filename, Encoding.UTF8.GetBytes(text), compress);
        }

        public bool WriteBytesToFileAtDomain(FSDomain domain, string filename, byte[] bytes, bool compress = false)
        {
            string path = GetPath(domain, filename);
            try
            {
                // GetDirectoryName gives null or empty for a root path, and then there is no
                // folder to create.
                string directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                if (compress)
                {
                    // FileMode.Create overwrites an existing file. The inner using disposes the
                    // gzip stream before the file stream, so the gzip trailer is written into the
                    // file.
                    using (FileStream fileStream = new FileStream(path, FileMode.Create))
                    using (GZipStream compressionStream = new GZipStream(fileStream, CompressionMode.Compress))
                    {
                        compressionStream.Write(bytes, 0, bytes.Length);
                    }
                }
                else
                {
                    File.WriteAllBytes(path, bytes);
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception, such as a denied permission, a full disk or a bad path, is logged
                // and turned into false, so callers must check the result.
                Debug.LogException(e);
                return false;
            }
        }

        private static byte[] ReadBytes(string path, bool compressed)
        {
            if (!compressed)
            {
                return File.ReadAllBytes(path);
            }

            // The whole decompressed content is collected in memory before it is returned.
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (GZipStream decompressionStream = new GZipStream(fileStream, CompressionMode.Decompress))
            using (MemoryStream memoryStream = new MemoryStream())
            {
                decompressionStream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        public async Task RequestDiskSpaceForDomainAsync(FSDomain domain, int timeoutMilliseconds = 2000)
        {
            // Only the drive matters here, so the base folder is used rather than a file in it.
            string path = GetBasePath(domain);
            try
            {
                // The drive query runs on a thread-pool task. If TimeoutAfter throws a
                // TimeoutException, the field keeps its previous value.
                lastKnownDiskspace = await Task.Run(() => ReadFreeSpace(path)).TimeoutAfter(TimeSpan.FromMilliseconds(timeoutMilliseconds));
            }
            catch (TimeoutException)
            {
                // The last known value stays; a later request may still get an answer.
            }
        }

        /// <summary>
        /// -1 when the drive of the path cannot tell its free space.
        /// </summary>
        private static long ReadFreeSpace(string path)
        {
            try
            {
                // GetFullPath resolves a relative path first, so the root is the drive that
                // DriveInfo needs, e.g. "C:\" on Windows or "/" on other systems.
                string root = Path.GetPathRoot(Path.GetFullPath(path));
                if (string.IsNullOrEmpty(root))
                {
                    return -1;
                }

                return new DriveInfo(root).AvailableFreeSpace;
            }
            catch (Exception)
            {
                // Any failure, such as a drive that cannot report its space, becomes -1 instead of
                // an exception.
                return -1;
            }
        }

        public long GetLastKnownDiskspace()
        {
            return lastKnownDiskspace;
        }
    }
}

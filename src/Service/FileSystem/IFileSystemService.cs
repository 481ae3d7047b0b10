using System.Threading.Tasks;
using Framework.Services;
using Generator;

namespace Service.FileSystem
{
    /// <summary>
    /// Reads and writes the game's files. A file is named by its domain, which picks the base
    /// folder, and its path inside that folder.
    /// </summary>
    [EZService]
    public interface IFileSystemService : IService
    {
        /// <summary>
        /// The full path of the file or folder inside the domain.
        /// </summary>
        string GetPath(FSDomain domain, string filename);

        bool FileExistsInDomain(FSDomain domain, string filename);
        bool DirectoryExistsInDomain(FSDomain domain, string directory);
        void CreateDirectoryInDomain(FSDomain domain, string directory);
        void RemoveFileInDomain(FSDomain domain, string filename);
        /// <summary>
        /// Removes the folder with everything in it.
        /// </summary>
        void RemoveDirectoryInDomain(FSDomain domain, string directory);
        /// <summary>
        /// The full paths of the files in the folder of the domain that match the pattern.
        /// </summary>
        string[] GetFilesInDomain(FSDomain domain, string directory, string searchPattern, bool recursive);
        long GetFileSize(string path);

        string LoadFileAsString(string path, bool compressed = false);
        string LoadFileAsStringAtDomain(FSDomain domain, string filename, bool compressed = false);
        byte[] LoadFileAsBytesAtDomain(FSDomain domain, string filename, bool compressed = false);
        /// <summary>
        /// Writes the file, gzip-compressed when asked, and creates its folder; false when writing
        /// failed.
        /// </summary>
        bool WriteStringToFileAtDomain(FSDomain domain, string filename, string text, bool compress = false);
        bool WriteBytesToFileAtDomain(FSDomain domain, string filename, byte[] bytes, bool compress = false);

        /// <summary>
        /// Measures the free space of the drive of the domain; the result is kept for
        /// GetLastKnownDiskspace.
        /// </summary>
        Task RequestDiskSpaceForDomainAsync(FSDomain domain, int timeoutMilliseconds = 2000);
        /// <summary>
        /// Free bytes found by the last request, -1 when they could not be read.
        /// </summary>
        long GetLastKnownDiskspace();
    }
}

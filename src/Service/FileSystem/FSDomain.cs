namespace Service.FileSystem;

/// <summary>
/// The Domain enum is used to determine where the files will be saved/loaded to/from.
/// </summary>
public enum FSDomain
{
    /// <see cref="BasePaths.Scripting"/> 
    Scripting = 0,

    /// <see cref="BasePaths.RuntimeAssets"/>
    RuntimeAssets = 1,

    /// <see cref="BasePaths.DevUIViews"/>
    DevUIViews = 2,

    /// <see cref="BasePaths.DevUIViewsArchieve"/>
    DevUIViewsArchieve = 3,

    /// <see cref="BasePaths.ConfigFolder"/>
    ConfigFolder = 4,

    /// <see cref="BasePaths.SaveGames"/>
    SaveGames = 5,

    /// <see cref="BasePaths.Localizations"/>
    Localizations = 6,

    /// <see cref="BasePaths.Debugging"/>
    Debugging = 7,

    /// <see cref="BasePaths.Modding"/>
    Modding = 8,

    /// <see cref="BasePaths.SteamingAssets"/>
    SteamingAssets = 9,   // such as bundle file, UXML file etc

    /// <see cref="BasePaths.Addressables_UNSUPPORTED"/>
    Addressables_UNSUPPORTED = 10, // DO_NOT_USE
}

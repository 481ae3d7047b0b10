namespace UserInterface
{
    /// <summary>
    /// The canvases the UI service keeps a root for; each UIRootEZ2 names its own, and views are
    /// opened, closed and queried per canvas. None stands for "no canvas" and is never registered.
    /// </summary>
    public enum CanvasType
    {
        None,
        MainMenu,
        Ingame,
        Startup,
        Tooltip,
        Dialog,
        BlackFade,
        PauseMenu,
        LoadingScreen,
        IngameWorld,
        Debug,
        Expedition,
        SaveGame,
        Tutorial,
        GameOver,
        ContextMenu,
        Hud,
    }
}

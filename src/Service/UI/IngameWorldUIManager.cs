namespace Service.UI
{
    /// <summary>
    /// The views of the ingame world canvas (CanvasType.IngameWorld), by name.
    /// </summary>
    public static class IngameWorldUIManager
    {
        /// <summary>
        /// The view that shows fly-ups (resources or values gained) over a world position.
        /// </summary>
        public const string VIEW_NAME_FLY_UPS = "FlyUps";
    }
}

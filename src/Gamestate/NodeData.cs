namespace Gamestate
{
    /// <summary>
    /// Values of the zone queries: NO_ZONE is the zone ID returned for a position that lies in no
    /// zone.
    /// </summary>
    public static class NodeData
    {
        public const int NO_ZONE = -1;
    }
}

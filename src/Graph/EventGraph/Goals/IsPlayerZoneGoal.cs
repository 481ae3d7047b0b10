namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// A zone belongs to the player: the zone the event runs in (checkCurrentZone) or targetZoneId.
    /// </summary>
    [System.Serializable]
    public class IsPlayerZoneGoal : Goal
    {
        public bool checkCurrentZone;
        public int targetZoneId;
    }
}

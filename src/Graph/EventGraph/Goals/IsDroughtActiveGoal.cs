namespace Graph.EventGraph.Goals
{
    /// <summary>
    /// A drought is going on in the zone.
    /// </summary>
    [System.Serializable]
    public class IsDroughtActiveGoal : Goal
    {
    }
}

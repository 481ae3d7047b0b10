namespace Graph.EventGraph.Data
{
    /// <summary>
    /// The details of an event chain's kind (see EventFlag); a chain lists one entry per kind it
    /// has, and the event service filters chains by them.
    /// </summary>
    [System.Serializable]
    public abstract class EventFlagData
    {
    }

    [System.Serializable]
    public class CatastropheFlagData : EventFlagData
    {
        public CatastropheFlag catastropheFlags;
    }

    [System.Serializable]
    public class PositiveEventFlagData : EventFlagData
    {
        public PositiveEventFlag positiveEventFlags;
    }

    [System.Serializable]
    public class HelpFlagData : EventFlagData
    {
        public HelpFlag helpFlag;
    }

    [System.Serializable]
    public class DemandFlagData : EventFlagData
    {
        public DemandFlag demandFlags;
    }

    [System.Serializable]
    public class ProgressFlagData : EventFlagData
    {
        public ProgressFlag progressFlags;
    }
}

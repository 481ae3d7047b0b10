namespace Graph.EventGraph.Data
{
    /// <summary>
    /// What kind of event chain this is, and how it behaves. Flags; a chain's eventFlagData
    /// narrows the kind down (which catastrophe, which help, ...).
    /// </summary>
    [System.Flags]
    public enum EventFlag
    {
        None = 0,

        /// <summary>
        /// Help offered to a struggling settlement (the safety net); see HelpFlagData.
        /// </summary>
        Help = 1 << 0,
        Catastrophe = 1 << 1,
        PositiveEvent = 1 << 2,
        Demand = 1 << 3,
        Progress = 1 << 4,

        /// <summary>
        /// The chain only runs as a sector event.
        /// </summary>
        SectorExclusive = 1 << 5,
        AllowCancelation = 1 << 6,
        ShowWarning = 1 << 7,

        /// <summary>
        /// The completion dialog of the chain's events is not shown.
        /// </summary>
        SkipCompletion = 1 << 8,
    }

    /// <summary>
    /// Which catastrophe a catastrophe chain brings. Weather stands for every weather catastrophe
    /// at once, so a filter with it matches any of them.
    /// </summary>
    [System.Flags]
    public enum CatastropheFlag
    {
        None = 0,
        Drought = 1 << 0,
        Sanded = 1 << 1,
        Sandstorm = 1 << 2,
        RadiationStorm = 1 << 3,
        HealthState = 1 << 4,
        HappinessState = 1 << 5,
        Fire = 1 << 6,
        Earthquake = 1 << 7,
        Meteor = 1 << 8,

        /// <summary>
        /// The chain is not cancelled early when its zone dies or its sector empties.
        /// </summary>
        IgnoreEarlyEventCancel = 1 << 9,

        Weather = Drought | Sanded | Sandstorm | RadiationStorm,
    }

    /// <summary>
    /// Which good event a positive chain brings.
    /// </summary>
    [System.Flags]
    public enum PositiveEventFlag
    {
        None = 0,
        Rain = 1 << 0,
        Happy = 1 << 1,
        HappinessBuff = 1 << 2,
        ShootingStar = 1 << 3,
    }

    /// <summary>
    /// What a help chain helps with.
    /// </summary>
    [System.Flags]
    public enum HelpFlag
    {
        None = 0,
        Food = 1 << 0,
        Water = 1 << 1
    }

    /// <summary>
    /// What a demand chain asks for.
    /// </summary>
    [System.Flags]
    public enum DemandFlag
    {
        None = 0,
        Food = 1 << 0,
        Water = 1 << 1
    }

    /// <summary>
    /// What kind of progress a progress chain rewards.
    /// </summary>
    [System.Flags]
    public enum ProgressFlag
    {
        None = 0,
        Research = 1 << 0,
        Housing = 1 << 1
    }
}

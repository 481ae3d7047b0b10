namespace Service.Data;

/// <summary>
/// Bits of the state of a data subscription that say what happened to the watched component
/// since the data watch last ran. Created and deleted exclude each other: the last change wins.
/// </summary>
public static class DataWatchUpdateFlags
{
    public const int COMPONENT_COMPONENTCREATED = 1 << 3;
    public const int COMPONENT_COMPONENTDELETED = 1 << 4;
}

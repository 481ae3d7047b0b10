/// <summary>
/// A set of up to 64 flags kept in one ulong, e.g. the tags of an entity or the states of a zone.
/// </summary>
public struct Bitmask
{
    /// <summary>
    /// Tag bits of a manual production building while it works on an order.
    /// </summary>
    public const ulong ProductionActive = Components.EntityTagBits.ACTIVE;

    public const ulong NeedsEnergyProduction = Components.EntityTagBits.PRODUCING;

    public ulong currentBitmask;

    public void SetBits(ulong bits)
    {
        currentBitmask |= bits;
    }

    public void UnsetBits(ulong bits)
    {
        currentBitmask &= ~bits;
    }

    /// <summary>
    /// Whether every bit of the mask is set; an empty mask is always contained.
    /// </summary>
    public bool HasBitsAll(ulong bits)
    {
        return (currentBitmask & bits) == bits;
    }

    public void Clear()
    {
        currentBitmask = 0ul;
    }
}

using System;

namespace Service.ZoneState;

/// <summary>
/// The states a zone can be in, one bit each, so the active states of a zone form one mask
/// (ZoneStateData.stateMask). Every state has a value from 0 to 1 while it is active.
/// </summary>
[Flags]
public enum ZoneState : uint
{
    Drought = 1u << 0,
    Sandstorm = 1u << 1,
    Sanded = 1u << 2,
    Raining = 1u << 3,
    Sickness = 1u << 4,
    RadiationStorm = 1u << 5,
    Epidemic = 1u << 6,
    Locusts = 1u << 7,
}

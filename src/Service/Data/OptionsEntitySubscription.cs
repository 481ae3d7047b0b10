using System;

namespace Service.Data;

/// <summary>
/// Options of an entity subscription; flags, combined with |.
/// </summary>
[Flags]
public enum OptionsEntitySubscription
{
    NONE = 0,
}

using System;

namespace Service.Data;

/// <summary>
/// Options of a tag subscription; flags, combined with |.
/// </summary>
[Flags]
public enum OptionsTagSubscription
{
    NONE = 0,
}

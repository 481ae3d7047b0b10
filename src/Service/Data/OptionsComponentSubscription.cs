/*
 * Combinable flags; setting both gives 3, setting neither gives NONE.
 */
using System;

namespace Service.Data;

[Flags]
public enum OptionsComponentSubscription
{
    NONE = 0,
    unsubscribeOnRemoval = 1 << 0,
    fireCreationIfAlreadyPresent = 1 << 1
}

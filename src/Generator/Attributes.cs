// Markers the game's code generator reads: it generates the service glue for [EZService]
// interfaces, stores [EZServiceData] classes with the session and builds the component accessors of
// [EZFilterData] structs for the named world.
using System;

namespace Generator
{
    /// <summary>
    /// Marks the interface of a service.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, Inherited = false)]
    public class EZServiceAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a class that holds the saved data of a service.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class EZServiceDataAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a struct that lists the components a filter returns, for the world kind named
    /// ("Global" for every world).
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct, Inherited = false)]
    public class EZFilterDataAttribute : Attribute
    {
        public readonly string worldName;

        public EZFilterDataAttribute(string worldName)
        {
            this.worldName = worldName;
        }
    }
}

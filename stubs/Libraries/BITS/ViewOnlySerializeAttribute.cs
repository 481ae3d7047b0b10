// Stand-in for the inspector helper attribute of the BITS serialization tools: marks a serialized field
// that the editor's inspector shows read-only. It changes nothing at run time.
using System;

namespace BITS.Serialization {
   [AttributeUsage( AttributeTargets.Field )]
   public sealed class ViewOnlySerializeAttribute : Attribute { }
}

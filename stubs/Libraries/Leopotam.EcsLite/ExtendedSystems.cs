// Stand-in for the named-view attribute of the Leopotam.EcsLite extensions: it names the UI view
// a system belongs to (read by tooling; it changes nothing at run time).
using System;

namespace Leopotam.EcsLite.ExtendedSystems {
   [AttributeUsage( AttributeTargets.Class | AttributeTargets.Field )]
   public sealed class EcsUguiNamedViewAttribute : Attribute {
      public readonly string Name;

      public EcsUguiNamedViewAttribute( string name ) {
         Name = name;
      }
   }
}

// Stand-in for OdinSerializer's attributes: OdinSerialize marks a field or property for
// serialization, RegisterFormatter (on the assembly) names a custom formatter for a type.
using System;

namespace OdinSerializer {
   /// <summary>Serialize this field or property even if it is not public.</summary>
   [AttributeUsage( AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true )]
   public sealed class OdinSerializeAttribute : Attribute {
   }

   /// <summary>
   /// Registers a formatter (a MinimalBaseFormatter&lt;T&gt; or other IFormatter&lt;T&gt;) for its
   /// type T; an open generic formatter is registered for every closing of its generic type.
   /// The registered formatter with the highest priority wins.
   /// </summary>
   [AttributeUsage( AttributeTargets.Assembly, AllowMultiple = true )]
   public sealed class RegisterFormatterAttribute : Attribute {
      public Type FormatterType { get; }
      public int Priority { get; }

      public RegisterFormatterAttribute( Type formatterType, int priority = 0 ) {
         FormatterType = formatterType;
         Priority = priority;
      }
   }
}

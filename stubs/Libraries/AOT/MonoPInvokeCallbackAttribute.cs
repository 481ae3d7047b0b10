// Stand-in for the engine runtime's AOT.MonoPInvokeCallbackAttribute: marks a static method that native code
// calls back (needed by ahead-of-time compiled players). The .NET runtime here needs no such mark, so it
// only records the delegate type.
using System;

namespace AOT {
   [AttributeUsage( AttributeTargets.Method )]
   public sealed class MonoPInvokeCallbackAttribute : Attribute {
      public MonoPInvokeCallbackAttribute( Type type ){
         DelegateType = type;
      }

      public Type DelegateType { get; }
   }
}

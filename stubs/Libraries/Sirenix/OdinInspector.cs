// Stand-in for the Sirenix.OdinInspector attributes the game uses. They only change how the
// editor's inspector draws a member, so here they carry no behaviour.
using System;

namespace Sirenix.OdinInspector {
   /// <summary>Draws an enum as a row of toggle buttons in the inspector.</summary>
   [AttributeUsage( AttributeTargets.All, AllowMultiple = false, Inherited = true )]
   public sealed class EnumToggleButtonsAttribute : Attribute {
   }
}

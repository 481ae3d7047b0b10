using System;

namespace Framework.Services {
   /// <summary>
   /// Marks a field that gets the one service that implements the field's type: the core fills it
   /// in services and gamestates, and Core.InjectServicesFor fills it in any other object.
   /// </summary>
   [AttributeUsage( AttributeTargets.Field, AllowMultiple = false, Inherited = true )]
   public class InjectServiceAttribute : Attribute {
   }
}

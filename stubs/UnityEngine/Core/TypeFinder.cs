// Stand-in for the Unity engine: finds a script type by its name among the loaded assemblies
// (as the engine resolves the script of a serialized component or asset).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
   internal static class TypeFinder {
      static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();

      // a full name ("UserInterface.UIOopsie"), or a short name when only one type has it
      internal static Type Find( string name ){
         if( string.IsNullOrEmpty( name ) ) return null;
         lock( s_Cache ){
            if( s_Cache.TryGetValue( name, out Type found ) ) return found;
            Type bySimpleName = null;
            foreach( Assembly a in AppDomain.CurrentDomain.GetAssemblies() ){
               Type t = a.GetType( name, false );
               if( t != null ){
                  found = t;
                  break;
               }
               if( bySimpleName != null || name.Contains( "." ) ) continue;
               Type[] types;
               try {
                  types = a.GetTypes();
               } catch( ReflectionTypeLoadException e ){
                  types = e.Types;
               }
               foreach( Type candidate in types ){
                  if( candidate != null && candidate.Name == name ){
                     bySimpleName = candidate;
                     break;
                  }
               }
            }
            found ??= bySimpleName;
            if( found != null ) s_Cache[name] = found;
            return found;
         }
      }
   }
}

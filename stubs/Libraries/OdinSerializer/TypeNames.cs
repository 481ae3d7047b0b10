// Stand-in for OdinSerializer's type binder: types are written as assembly-qualified names
// without version details and found again among the loaded assemblies.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.RegularExpressions;

namespace OdinSerializer {
   internal static class TypeNames {
      static readonly ConcurrentDictionary<Type, string> Names = new ConcurrentDictionary<Type, string>();
      static readonly ConcurrentDictionary<string, Type> Types = new ConcurrentDictionary<string, Type>();
      static readonly Regex AssemblyDetails = new Regex( @", (Version|Culture|PublicKeyToken)=[^,\]]*", RegexOptions.Compiled );

      public static string GetName( Type type ) {
         return Names.GetOrAdd( type, t => AssemblyDetails.Replace( t.AssemblyQualifiedName ?? t.FullName ?? t.Name, "" ) );
      }

      /// <summary>The type of the name, or null when no loaded assembly has it.</summary>
      public static Type GetType( string name ) {
         if( string.IsNullOrEmpty( name ) ) {
            return null;
         }
         if( Types.TryGetValue( name, out var cached ) ) {
            return cached;
         }
         Type type = null;
         try {
            type = Type.GetType( name, FindAssembly, FindType, false );
         } catch( Exception ) {
            type = null;
         }
         if( type != null ) {
            Types[name] = type;
         }
         return type;
      }

      static Assembly FindAssembly( AssemblyName assemblyName ) {
         foreach( var assembly in AppDomain.CurrentDomain.GetAssemblies() ) {
            if( string.Equals( assembly.GetName().Name, assemblyName.Name, StringComparison.Ordinal ) ) {
               return assembly;
            }
         }
         try {
            return Assembly.Load( assemblyName.Name );
         } catch( Exception ) {
            return null;
         }
      }

      static Type FindType( Assembly assembly, string name, bool ignoreCase ) {
         if( assembly != null ) {
            return assembly.GetType( name, false, ignoreCase );
         }
         var type = Type.GetType( name, false, ignoreCase );
         if( type != null ) {
            return type;
         }
         foreach( var loaded in AppDomain.CurrentDomain.GetAssemblies() ) {
            type = loaded.GetType( name, false, ignoreCase );
            if( type != null ) {
               return type;
            }
         }
         return null;
      }
   }
}

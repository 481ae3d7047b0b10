// Stand-in for the Unity engine's serializer: which fields of a script Unity keeps (public or [SerializeField],
// not static, readonly or [NonSerialized], of a type Unity can store), used when objects are cloned or loaded.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
   internal static class SerializedFields {
      static readonly Dictionary<Type, FieldInfo[]> s_Cache = new Dictionary<Type, FieldInfo[]>();

      // the serialized fields of a type, base classes first (private ones of base classes too)
      internal static FieldInfo[] Of( Type type ){
         lock( s_Cache ){
            if( s_Cache.TryGetValue( type, out FieldInfo[] fields ) ) return fields;
            List<FieldInfo> result = new List<FieldInfo>();
            List<Type> chain = new List<Type>();
            for( Type t = type; t != null && t != typeof( Object ) && t != typeof( object ) && t != typeof( ValueType ); t = t.BaseType ) chain.Insert( 0, t );
            foreach( Type t in chain ){
               foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ){
                  if( f.IsInitOnly || f.IsDefined( typeof( NonSerializedAttribute ), false ) ) continue;
                  if( !f.IsPublic && !f.IsDefined( typeof( SerializeField ), false ) ) continue;
                  if( !IsSerializableType( f.FieldType ) ) continue;
                  result.Add( f );
               }
            }
            fields = result.ToArray();
            s_Cache[type] = fields;
            return fields;
         }
      }

      // the fields an engine type (one of the stand-in's own components or assets) keeps: all of its own state,
      // as the engine serializes its native objects, except the object model's bookkeeping and event handlers
      static readonly Dictionary<Type, FieldInfo[]> s_EngineCache = new Dictionary<Type, FieldInfo[]>();

      internal static FieldInfo[] OfEngineType( Type type ){
         lock( s_EngineCache ){
            if( s_EngineCache.TryGetValue( type, out FieldInfo[] fields ) ) return fields;
            List<FieldInfo> result = new List<FieldInfo>();
            for( Type t = type; t != null && t != typeof( object ); t = t.BaseType ){
               if( !IsEngineType( t ) || IsObjectModelType( t ) ) continue;
               foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ){
                  if( f.IsInitOnly || f.IsDefined( typeof( NonSerializedAttribute ), false ) || typeof( Delegate ).IsAssignableFrom( f.FieldType ) ) continue;
                  if( !IsSerializableType( f.FieldType ) && !f.FieldType.IsValueType ) continue;
                  if( !result.Contains( f ) ) result.Add( f );
               }
            }
            fields = result.ToArray();
            s_EngineCache[type] = fields;
            return fields;
         }
      }

      // declared by the engine stand-in
      internal static bool IsEngineType( Type t ) => t.Assembly == typeof( Object ).Assembly;

      static bool IsObjectModelType( Type t ) =>
         t == typeof( Object ) || t == typeof( Component ) || t == typeof( Behaviour ) || t == typeof( MonoBehaviour ) ||
         t == typeof( Transform ) || t == typeof( GameObject ) || t == typeof( ScriptableObject );

      internal static bool IsSerializableType( Type t ){
         if( t.IsPrimitive || t.IsEnum || t == typeof( string ) ) return true;
         if( typeof( Object ).IsAssignableFrom( t ) ) return true;
         if( t.IsArray ) return t.GetArrayRank() == 1 && IsSerializableElement( t.GetElementType() );
         if( t.IsGenericType && t.GetGenericTypeDefinition() == typeof( List<> ) ) return IsSerializableElement( t.GetGenericArguments()[0] );
         if( t.IsInterface || t.IsAbstract || t.IsPointer || typeof( Delegate ).IsAssignableFrom( t ) ) return false;
         if( IsBclType( t ) ) return false;
         return t.IsDefined( typeof( SerializableAttribute ), false );
      }

      static bool IsSerializableElement( Type t ) => !t.IsArray && !( t.IsGenericType && t.GetGenericTypeDefinition() == typeof( List<> ) ) && IsSerializableType( t );

      static bool IsBclType( Type t ) => t.Assembly == typeof( object ).Assembly || t.Assembly == typeof( List<> ).Assembly;
   }
}

// Stand-in for the Unity engine's asset loading: reads the JSON form of a prefab or asset (see the project's
// RULES: src/Resources/<path>.json).
//  - prefab: { "name", "active", "tag", "layer", "components": [ { "type", "enabled", "fields": {...} } ], "children": [ ... ] }
//  - asset (ScriptableObject or other): { "type": "Full.Type.Name", "fields": {...} } ("type" may be left out when the
//    caller names it)
// Field values: numbers, strings, bools, arrays, objects for structs and serializable classes, {"type", "fields"} for
// a value of a derived class, {"ref": "Child/Grandchild", "component": "TypeName"} for an object inside the same
// prefab ("" is the root), {"asset": "Path/In/Resources"} for another asset (missing art gets a blank placeholder).
// Components are found by type name in all loaded assemblies; fields are the ones Unity serializes (public or
// [SerializeField], base classes too), and for the engine's own components also their settable properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine {
   internal static class AssetReader {
      static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions{ CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

      // the prefab that references are resolved in (null for other assets)
      sealed class Context {
         public GameObject root;
         public string path;
      }

      internal static Object Read( string file, string path, Type requested, Action<Object> register ){
         using JsonDocument doc = JsonDocument.Parse( File.ReadAllText( file ), s_Options );
         JsonElement root = doc.RootElement;
         string name = path.Substring( path.LastIndexOf( '/' ) + 1 );
         Context ctx = new Context{ path = path };

         bool isPrefab = root.TryGetProperty( "components", out _ ) || root.TryGetProperty( "children", out _ ) ||
            ( !root.TryGetProperty( "type", out _ ) && ( requested == typeof( GameObject ) || typeof( Component ).IsAssignableFrom( requested ) ) );
         if( isPrefab ){
            List<(object target, JsonElement fields)> pending = new List<(object, JsonElement)>();
            GameObject go = CreateNode( root, name, null, pending, ctx );
            go.name = name;
            ctx.root = go;
            register( go );
            foreach( (object target, JsonElement fields) in pending ) FillMembers( target, fields, ctx );
            return go;
         }

         Type type = requested;
         if( root.TryGetProperty( "type", out JsonElement typeName ) ){
            type = TypeFinder.Find( typeName.GetString() );
            if( type == null ){
               Debug.LogError( "Resources: the type '" + typeName.GetString() + "' of asset '" + path + "' was not found." );
               return null;
            }
         }
         if( type.IsAbstract || !typeof( Object ).IsAssignableFrom( type ) || type == typeof( GameObject ) ){
            Debug.LogError( "Resources: asset '" + path + "' names no type that can be created." );
            return null;
         }
         Object asset = typeof( ScriptableObject ).IsAssignableFrom( type ) ? ScriptableObject.CreateUnawoken( type ) : (Object)Activator.CreateInstance( type, true );
         asset.name = name;
         asset.m_IsAsset = true;
         register( asset );
         if( root.TryGetProperty( "fields", out JsonElement assetFields ) ) FillMembers( asset, assetFields, ctx );
         if( asset is ScriptableObject so ) so.Wake();
         return asset;
      }

      static GameObject CreateNode( JsonElement node, string defaultName, Transform parent, List<(object, JsonElement)> pending, Context ctx ){
         string name = node.TryGetProperty( "name", out JsonElement n ) ? n.GetString() : defaultName;
         GameObject go = new GameObject( name, true );
         if( node.TryGetProperty( "active", out JsonElement active ) ) go.m_ActiveSelf = active.GetBoolean();
         if( node.TryGetProperty( "tag", out JsonElement tag ) ) go.tag = tag.GetString();
         if( node.TryGetProperty( "layer", out JsonElement layer ) ) go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer( layer.GetString() );
         if( parent != null ) go.m_Transform.SetParentInternal( parent );

         if( node.TryGetProperty( "components", out JsonElement components ) ){
            foreach( JsonElement comp in components.EnumerateArray() ){
               string typeName = comp.TryGetProperty( "type", out JsonElement tn ) ? tn.GetString() : null;
               Type type = TypeFinder.Find( typeName );
               if( type == null || !typeof( Component ).IsAssignableFrom( type ) ){
                  Debug.LogWarning( "The referenced script (" + typeName + ") on '" + name + "' of prefab '" + ctx.path + "' is missing!" );
                  continue;
               }
               Component c;
               if( typeof( Transform ).IsAssignableFrom( type ) ){
                  c = type == go.m_Transform.GetType() ? go.m_Transform : go.ReplaceTransform( type );
               } else {
                  c = go.AddComponentInternal( type );
               }
               if( comp.TryGetProperty( "enabled", out JsonElement enabled ) && c is Behaviour b ) b.m_Enabled = enabled.GetBoolean();
               if( comp.TryGetProperty( "fields", out JsonElement fields ) ) pending.Add( (c, fields) );
            }
            // the components that these need (as the editor adds them)
            foreach( Component c in go.m_Components.ToArray() ){
               foreach( RequireComponent req in c.GetType().GetCustomAttributes( typeof( RequireComponent ), true ) ){
                  foreach( Type t in new[]{ req.m_Type0, req.m_Type1, req.m_Type2 } ){
                     if( t != null && !t.IsAbstract && go.GetComponent( t ) == null ) go.AddComponent( t );
                  }
               }
            }
         }
         if( node.TryGetProperty( "children", out JsonElement children ) ){
            foreach( JsonElement child in children.EnumerateArray() ) CreateNode( child, "GameObject", go.m_Transform, pending, ctx );
         }
         return go;
      }

      // ---------------- members ----------------

      static void FillMembers( object target, JsonElement fields, Context ctx ){
         if( fields.ValueKind != JsonValueKind.Object ) return;
         Type type = target.GetType();
         foreach( JsonProperty p in fields.EnumerateObject() ){
            if( !FindMember( type, p.Name, out Type memberType, out Action<object, object> set ) ){
               // Unity drops data for a field the type no longer has without a word; here each
               // such name logs a warning and is skipped.
               Debug.LogWarning( "Resources: '" + ctx.path + "' sets '" + p.Name + "', which " + type.FullName + " does not have." );
               continue;
            }
            try {
               set( target, Convert( p.Value, memberType, ctx ) );
            } catch( Exception e ) when( !( e is OutOfMemoryException ) ){
               Debug.LogWarning( "Resources: '" + ctx.path + "' could not set " + type.FullName + "." + p.Name + ": " + ( e.InnerException ?? e ).Message );
            }
         }
      }

      static bool FindMember( Type type, string name, out Type memberType, out Action<object, object> set ){
         FieldInfo field = null;
         foreach( FieldInfo f in SerializedFields.Of( type ) ){
            if( f.Name == name ){
               field = f;
               break;
            }
            foreach( FormerlySerializedAsAttribute old in f.GetCustomAttributes<FormerlySerializedAsAttribute>() ){
               if( old.oldName == name ) field = f;
            }
            if( field != null ) break;
         }
         if( field == null && typeof( Object ).IsAssignableFrom( type ) ){
            foreach( FieldInfo f in SerializedFields.OfEngineType( type ) ){
               if( f.Name == name ){
                  field = f;
                  break;
               }
            }
         }
         if( field == null ){
            // a field of a type Unity would not store (a dictionary, say): filled all the same when the file names it
            for( Type t = type; t != null && field == null; t = t.BaseType ){
               FieldInfo f = t.GetField( name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
               if( f != null && !f.IsInitOnly && !f.IsDefined( typeof( NonSerializedAttribute ), false ) && ( f.IsPublic || f.IsDefined( typeof( SerializeField ), false ) ) ) field = f;
            }
         }
         if( field != null ){
            memberType = field.FieldType;
            FieldInfo chosen = field;
            set = ( o, v ) => chosen.SetValue( o, v );
            return true;
         }
         // the engine's own types keep their state behind properties (localPosition, sizeDelta, x/width of a Rect, ...)
         PropertyInfo prop = type.GetProperty( name, BindingFlags.Instance | BindingFlags.Public );
         if( prop != null && prop.CanWrite && prop.GetIndexParameters().Length == 0 && SerializedFields.IsEngineType( prop.DeclaringType ) ){
            memberType = prop.PropertyType;
            set = ( o, v ) => prop.SetValue( o, v );
            return true;
         }
         memberType = null;
         set = null;
         return false;
      }

      // ---------------- values ----------------

      static object Convert( JsonElement e, Type t, Context ctx ){
         Type underlying = Nullable.GetUnderlyingType( t );
         if( e.ValueKind == JsonValueKind.Null ) return t.IsValueType && underlying == null ? Activator.CreateInstance( t ) : null;
         if( underlying != null ) t = underlying;

         if( t == typeof( string ) ) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
         if( t == typeof( bool ) ) return e.ValueKind == JsonValueKind.String ? bool.Parse( e.GetString() ) : e.GetBoolean();
         if( t.IsEnum ){
            if( e.ValueKind == JsonValueKind.String ) return Enum.Parse( t, e.GetString(), true );
            return Enum.ToObject( t, e.GetInt64() );
         }
         if( t.IsPrimitive || t == typeof( decimal ) ){
            string raw = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if( t == typeof( float ) ) return float.Parse( raw, CultureInfo.InvariantCulture );
            if( t == typeof( double ) ) return double.Parse( raw, CultureInfo.InvariantCulture );
            if( t == typeof( decimal ) ) return decimal.Parse( raw, CultureInfo.InvariantCulture );
            if( t == typeof( char ) ) return raw.Length > 0 ? raw[0] : '\0';
            if( t == typeof( ulong ) ) return ulong.Parse( raw, CultureInfo.InvariantCulture );
            return System.Convert.ChangeType( long.Parse( raw, NumberStyles.Integer, CultureInfo.InvariantCulture ), t, CultureInfo.InvariantCulture );
         }
         if( typeof( Object ).IsAssignableFrom( t ) ) return ConvertReference( e, t, ctx );
         if( t == typeof( object ) ){
            switch( e.ValueKind ){
               case JsonValueKind.String: return e.GetString();
               case JsonValueKind.True: return true;
               case JsonValueKind.False: return false;
               case JsonValueKind.Number: return e.GetDouble();
            }
         }
         if( t.IsArray ){
            Type elementType = t.GetElementType();
            Array array = Array.CreateInstance( elementType, e.GetArrayLength() );
            int i = 0;
            foreach( JsonElement item in e.EnumerateArray() ) array.SetValue( Convert( item, elementType, ctx ), i++ );
            return array;
         }
         if( t.IsGenericType && e.ValueKind == JsonValueKind.Object && IsDictionary( t, out Type keyType, out Type valueType ) ){
            IDictionary dict = (IDictionary)Activator.CreateInstance( t );
            foreach( JsonProperty p in e.EnumerateObject() ){
               object key = keyType == typeof( string ) ? p.Name : keyType.IsEnum ? Enum.Parse( keyType, p.Name, true ) : System.Convert.ChangeType( p.Name, keyType, CultureInfo.InvariantCulture );
               dict[key] = Convert( p.Value, valueType, ctx );
            }
            return dict;
         }
         if( e.ValueKind == JsonValueKind.Array ){
            // a list, set or other collection with Add
            Type elementType = t.IsGenericType ? t.GetGenericArguments()[0] : typeof( object );
            object collection = Activator.CreateInstance( t );
            MethodInfo add = t.GetMethod( "Add", new[]{ elementType } );
            foreach( JsonElement item in e.EnumerateArray() ) add.Invoke( collection, new[]{ Convert( item, elementType, ctx ) } );
            return collection;
         }
         if( e.ValueKind == JsonValueKind.Object ){
            JsonElement members = e;
            if( e.TryGetProperty( "type", out JsonElement typeName ) && typeName.ValueKind == JsonValueKind.String && e.TryGetProperty( "fields", out JsonElement typedFields ) ){
               Type derived = TypeFinder.Find( typeName.GetString() );
               if( derived == null || !t.IsAssignableFrom( derived ) ) throw new InvalidOperationException( "type '" + typeName.GetString() + "' is not a " + t.Name );
               t = derived;
               members = typedFields;
            }
            object instance = t.IsValueType ? Activator.CreateInstance( t ) : ObjectCloner.CreateInstance( t );
            FillMembers( instance, members, ctx );
            return instance;
         }
         throw new InvalidOperationException( "a " + e.ValueKind + " cannot become a " + t.Name );
      }

      static bool IsDictionary( Type t, out Type keyType, out Type valueType ){
         foreach( Type i in t.GetInterfaces() ){
            if( i.IsGenericType && i.GetGenericTypeDefinition() == typeof( IDictionary<,> ) ){
               keyType = i.GetGenericArguments()[0];
               valueType = i.GetGenericArguments()[1];
               return typeof( IDictionary ).IsAssignableFrom( t );
            }
         }
         keyType = valueType = null;
         return false;
      }

      static Object ConvertReference( JsonElement e, Type t, Context ctx ){
         if( e.ValueKind != JsonValueKind.Object ) throw new InvalidOperationException( "a reference is written {\"ref\": ...} or {\"asset\": ...}" );
         Object result = null;
         if( e.TryGetProperty( "ref", out JsonElement refPath ) ){
            if( ctx.root == null ) throw new InvalidOperationException( "{\"ref\"} is only possible inside a prefab" );
            string p = refPath.GetString();
            Transform found = string.IsNullOrEmpty( p ) ? ctx.root.m_Transform : ctx.root.m_Transform.Find( p );
            if( found == null ) throw new InvalidOperationException( "the prefab has no object '" + p + "'" );
            GameObject go = found.m_GameObject;
            if( e.TryGetProperty( "component", out JsonElement compName ) ){
               Type ct = TypeFinder.Find( compName.GetString() );
               result = ct == null ? null : go.GetComponent( ct );
            } else if( typeof( Component ).IsAssignableFrom( t ) ){
               result = go.GetComponent( t );
            } else {
               result = go;
            }
         } else if( e.TryGetProperty( "asset", out JsonElement assetPath ) ){
            string p = assetPath.GetString();
            result = Resources.Load( p, t );
            // Where Unity would leave a reference to missing art empty, this stub gives the field
            // a new blank object of the requested type instead.
            if( result == null && IsArt( t ) ){
               result = (Object)Activator.CreateInstance( t, true );
               result.name = p.Substring( p.LastIndexOf( '/' ) + 1 );
               result.m_IsAsset = true;
            }
         } else {
            throw new InvalidOperationException( "a reference is written {\"ref\": ...} or {\"asset\": ...}" );
         }
         return result != null && t.IsInstanceOfType( result ) ? result : null;
      }

      // the engine's art (textures, sprites, meshes, materials, ...): a blank one stands in when the file is missing
      static bool IsArt( Type t ) =>
         SerializedFields.IsEngineType( t ) && !t.IsAbstract && !typeof( Component ).IsAssignableFrom( t ) &&
         t != typeof( GameObject ) && !typeof( ScriptableObject ).IsAssignableFrom( t );
   }
}

// Stand-in for the Unity engine: Instantiate's copying. A GameObject is cloned with its children and components;
// serialized fields are copied (lists, arrays and serializable classes deeply), and references to objects
// inside the cloned tree point at their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
   internal static class ObjectCloner {
      internal static GameObject CloneGameObject( GameObject original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation ){
         Dictionary<Object, Object> map = new Dictionary<Object, Object>();
         GameObject clone = CreateTree( original, map );
         foreach( KeyValuePair<Object, Object> pair in map ){
            if( pair.Key is Component source ) CopySerializedFields( source, pair.Value, map );
         }
         clone.name = original.name + "(Clone)";

         Transform src = original.transform, t = clone.transform;
         if( parent != null ) t.SetParentInternal( parent );
         if( parent == null || worldPositionStays ){
            t.rotation = src.rotation;
            t.position = src.position;
         }
         if( position.HasValue ) t.position = position.Value;
         if( rotation.HasValue ) t.rotation = rotation.Value;

         if( clone.activeInHierarchy ) clone.PropagateActivation( true );
         return clone;
      }

      static GameObject CreateTree( GameObject original, Dictionary<Object, Object> map ){
         GameObject go = new GameObject( original.name, false );
         map[original] = go;
         go.m_ActiveSelf = original.m_ActiveSelf;
         go.tag = original.tag;
         go.layer = original.layer;

         Transform srcT = original.transform;
         if( srcT.GetType() != go.m_Transform.GetType() ) go.ReplaceTransform( srcT.GetType() );
         Transform t = go.m_Transform;
         t.m_LocalPosition = srcT.m_LocalPosition;
         t.m_LocalRotation = srcT.m_LocalRotation;
         t.m_LocalScale = srcT.m_LocalScale;
         t.Moved();
         map[srcT] = t;

         foreach( Component c in original.m_Components ){
            if( c is Transform || c.m_Destroyed ) continue;
            Component copy = go.AddComponentInternal( c.GetType() );
            if( c is Behaviour b ) ( (Behaviour)copy ).m_Enabled = b.m_Enabled;
            map[c] = copy;
         }
         foreach( Transform child in srcT.m_Children ){
            GameObject childCopy = CreateTree( child.gameObject, map );
            childCopy.m_Transform.SetParentInternal( t );
         }
         return go;
      }

      internal static Object CloneAsset( Object original ){
         Dictionary<Object, Object> map = new Dictionary<Object, Object>();
         if( original is ScriptableObject ){
            ScriptableObject so = ScriptableObject.CreateUnawoken( original.GetType() );
            map[original] = so;
            CopySerializedFields( original, so, map );
            so.Wake();
            return so;
         }
         // an engine asset (material, mesh, ...): all of its own fields
         Object copy = (Object)Activator.CreateInstance( original.GetType(), true );
         for( Type t = original.GetType(); t != null && t != typeof( Object ); t = t.BaseType ){
            foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ){
               if( !f.IsInitOnly ) f.SetValue( copy, f.GetValue( original ) );
            }
         }
         return copy;
      }

      static void CopySerializedFields( object source, object target, Dictionary<Object, Object> map ){
         foreach( FieldInfo f in SerializedFields.Of( source.GetType() ) ){
            f.SetValue( target, CloneValue( f.GetValue( source ), map ) );
         }
         if( source is Object ){
            foreach( FieldInfo f in SerializedFields.OfEngineType( source.GetType() ) ){
               f.SetValue( target, CloneValue( f.GetValue( source ), map ) );
            }
         }
      }

      static object CloneValue( object value, Dictionary<Object, Object> map ){
         // A null value stays null in the clone, whereas Unity's serializer keeps no null for
         // lists, arrays or serializable class fields and gives the clone empty or
         // default-constructed ones.
         if( value == null ) return null;
         if( value is Object o ) return map.TryGetValue( o, out Object mapped ) ? mapped : o;
         Type t = value.GetType();
         if( t.IsPrimitive || t.IsEnum || value is string ) return value;
         if( value is Array array ){
            Array copy = Array.CreateInstance( t.GetElementType(), array.Length );
            for( int i = 0; i < array.Length; i++ ) copy.SetValue( CloneValue( array.GetValue( i ), map ), i );
            return copy;
         }
         if( t.IsGenericType && t.GetGenericTypeDefinition() == typeof( List<> ) ){
            IList list = (IList)Activator.CreateInstance( t );
            foreach( object item in (IList)value ) list.Add( CloneValue( item, map ) );
            return list;
         }
         if( t.IsValueType ){
            // a boxed copy, with its serialized reference fields cloned in turn
            object copy = value;
            foreach( FieldInfo f in SerializedFields.Of( t ) ){
               if( !f.FieldType.IsValueType || !f.FieldType.IsPrimitive ) f.SetValue( copy, CloneValue( f.GetValue( value ), map ) );
            }
            return copy;
         }
         // The copy takes the runtime type of the value, so a subclass instance stays a subclass,
         // whereas Unity's plain serialization uses the field's declared type.
         object instance = CreateInstance( t );
         CopySerializedFields( value, instance, map );
         return instance;
      }

      // a new object of a serializable class: its parameterless constructor when it has one, as Unity does
      internal static object CreateInstance( Type t ){
         ConstructorInfo ctor = t.GetConstructor( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null );
         return ctor != null ? ctor.Invoke( null ) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject( t );
      }
   }
}

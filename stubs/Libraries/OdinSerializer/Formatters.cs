// Stand-in for OdinSerializer's formatters: a formatter writes and reads the content of one node.
// MinimalBaseFormatter<T> is the base of the game's own formatters; the built-in ones cover
// arrays, lists and other collections, dictionaries, queues, stacks, key/value pairs, dates,
// delegates and, for every other type, its fields (public, [SerializeField] or [OdinSerialize],
// not [NonSerialized]) and [OdinSerialize] properties, with the [OnSerializing] /
// [OnDeserialized] style callbacks.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace OdinSerializer {
   /// <summary>
   /// Formatters that write one value's content into a node and read it back, with FormatterLocator
   /// choosing, under one lock, the formatter for each type and caching it: formatters registered
   /// by assembly attributes come first, the highest priority winning and open generic ones closed
   /// by matching their pattern against the type, and otherwise a built-in one chosen by the type's
   /// shape. MinimalBaseFormatter.Deserialize creates the object and registers its node id before
   /// Read fills it, so a later reference to it can resolve, which is why the array formatters
   /// register right after allocating. Elements, keys and members go through per-type Serializer
   /// instances. ReflectionFormatter gathers a type's members and callbacks once, in its static
   /// constructor, and reads members by name, skipping unknown entries.
   /// </summary>
   public interface IFormatter {
      void Serialize( object value, IDataWriter writer );
      object Deserialize( IDataReader reader );
   }

   public interface IFormatter<T> : IFormatter {
      void Serialize( T value, IDataWriter writer );
      new T Deserialize( IDataReader reader );
   }

   /// <summary>
   /// Base of a formatter for T: Deserialize makes the object (GetUninitializedObject: a raw,
   /// not constructed object for classes), gives it the node's reference id, then Read fills it.
   /// </summary>
   public abstract class MinimalBaseFormatter<T> : IFormatter<T> {
      protected static readonly bool IsValueType = typeof( T ).IsValueType;

      public T Deserialize( IDataReader reader ) {
         T result = GetUninitializedObject();
         if( !IsValueType && result != null ) {
            RegisterReferenceID( result, reader );
         }
         Read( ref result, reader );
         return result;
      }

      public void Serialize( T value, IDataWriter writer ) {
         Write( ref value, writer );
      }

      object IFormatter.Deserialize( IDataReader reader ) => Deserialize( reader );

      void IFormatter.Serialize( object value, IDataWriter writer ) => Serialize( (T) value, writer );

      protected virtual T GetUninitializedObject() {
         return IsValueType ? default : (T) RuntimeHelpers.GetUninitializedObject( typeof( T ) );
      }

      protected abstract void Read( ref T value, IDataReader reader );

      protected abstract void Write( ref T value, IDataWriter writer );

      /// <summary>Makes the object known under the id of the node being read, for later references to it.</summary>
      protected void RegisterReferenceID( T value, IDataReader reader ) {
         int id = reader.CurrentNodeId;
         if( id >= 0 && reader.Context != null ) {
            reader.Context.RegisterInternalReference( id, value );
         }
      }
   }

   /// <summary>Finds the formatter of a type: a registered one first, else a built-in one.</summary>
   internal static class FormatterLocator {
      static readonly object Lock = new object();
      static readonly Dictionary<Type, IFormatter> Formatters = new Dictionary<Type, IFormatter>();
      static readonly Dictionary<Type, (Type formatter, int priority)> Registered = new Dictionary<Type, (Type, int)>();
      static readonly List<(Type formatter, Type serialized, int priority)> RegisteredGeneric = new List<(Type, Type, int)>();
      static readonly HashSet<Assembly> Scanned = new HashSet<Assembly>();
      static readonly Type UnityObjectType = typeof( UnityEngine.Object );

      public static IFormatter<T> GetFormatter<T>() {
         return (IFormatter<T>) GetFormatter( typeof( T ) );
      }

      public static IFormatter GetFormatter( Type type ) {
         lock( Lock ) {
            if( Formatters.TryGetValue( type, out var formatter ) ) {
               return formatter;
            }
            ScanAssemblies();
            formatter = CreateRegistered( type ) ?? CreateBuiltIn( type );
            Formatters[type] = formatter;
            return formatter;
         }
      }

      internal static bool IsUnityObject( Type type ) => UnityObjectType.IsAssignableFrom( type );

      static void ScanAssemblies() {
         foreach( var assembly in AppDomain.CurrentDomain.GetAssemblies() ) {
            if( !Scanned.Add( assembly ) ) {
               continue;
            }
            RegisterFormatterAttribute[] attributes;
            try {
               attributes = (RegisterFormatterAttribute[]) assembly.GetCustomAttributes( typeof( RegisterFormatterAttribute ), false );
            } catch( Exception ) {
               continue;
            }
            foreach( var attribute in attributes ) {
               Register( attribute.FormatterType, attribute.Priority );
            }
         }
      }

      static void Register( Type formatterType, int priority ) {
         if( formatterType == null ) {
            return;
         }
         foreach( var i in formatterType.GetInterfaces() ) {
            if( !i.IsGenericType || i.GetGenericTypeDefinition() != typeof( IFormatter<> ) ) {
               continue;
            }
            var serialized = i.GetGenericArguments()[0];
            if( formatterType.IsGenericTypeDefinition ) {
               RegisteredGeneric.Add( (formatterType, serialized, priority) );
            } else if( !Registered.TryGetValue( serialized, out var existing ) || existing.priority < priority ) {
               Registered[serialized] = (formatterType, priority);
            }
         }
      }

      static IFormatter CreateRegistered( Type type ) {
         Type best = null;
         int bestPriority = int.MinValue;
         if( Registered.TryGetValue( type, out var exact ) ) {
            best = exact.formatter;
            bestPriority = exact.priority;
         }
         foreach( var (formatter, serialized, priority) in RegisteredGeneric ) {
            if( priority <= bestPriority && best != null ) {
               continue;
            }
            var closed = CloseGenericFormatter( formatter, serialized, type );
            if( closed != null ) {
               best = closed;
               bestPriority = priority;
            }
         }
         return best == null ? null : (IFormatter) Activator.CreateInstance( best, true );
      }

      // For a formatter Formatter<A, ...> of Pattern<A, ...>: the formatter closed for the target type.
      static Type CloseGenericFormatter( Type formatter, Type pattern, Type target ) {
         var parameters = formatter.GetGenericArguments();
         var arguments = new Type[parameters.Length];
         if( !Unify( pattern, target, arguments ) ) {
            return null;
         }
         foreach( var argument in arguments ) {
            if( argument == null ) {
               return null;
            }
         }
         try {
            return formatter.MakeGenericType( arguments );
         } catch( ArgumentException ) {
            return null;
         }
      }

      static bool Unify( Type pattern, Type target, Type[] arguments ) {
         if( pattern.IsGenericParameter ) {
            int position = pattern.GenericParameterPosition;
            if( arguments[position] != null && arguments[position] != target ) {
               return false;
            }
            arguments[position] = target;
            return true;
         }
         if( pattern.IsArray ) {
            return target.IsArray && pattern.GetArrayRank() == target.GetArrayRank() && Unify( pattern.GetElementType(), target.GetElementType(), arguments );
         }
         if( !pattern.IsGenericType ) {
            return pattern == target;
         }
         if( !target.IsGenericType || pattern.GetGenericTypeDefinition() != target.GetGenericTypeDefinition() ) {
            return false;
         }
         var p = pattern.GetGenericArguments();
         var t = target.GetGenericArguments();
         for( int i = 0; i < p.Length; i++ ) {
            if( !Unify( p[i], t[i], arguments ) ) {
               return false;
            }
         }
         return true;
      }

      static IFormatter Make( Type open, params Type[] arguments ) {
         return (IFormatter) Activator.CreateInstance( open.MakeGenericType( arguments ), true );
      }

      static IFormatter CreateBuiltIn( Type type ) {
         if( PrimitiveSerializers.IsPrimitive( type ) || type.IsEnum ) {
            return Make( typeof( BoxedValueFormatter<> ), type );
         }
         if( type.IsArray ) {
            var element = type.GetElementType();
            if( type.GetArrayRank() == 1 && type == element.MakeArrayType() ) {
               if( element.IsPrimitive || element == typeof( decimal ) || element == typeof( Guid ) ) {
                  return Make( typeof( PrimitiveArrayFormatter<> ), element );
               }
               return Make( typeof( ArrayFormatter<> ), element );
            }
            return Make( typeof( MultiDimensionalArrayFormatter<,> ), type, element );
         }
         if( typeof( Delegate ).IsAssignableFrom( type ) ) {
            return Make( typeof( DelegateFormatter<> ), type );
         }
         if( type == typeof( DateTime ) ) {
            return new DateTimeFormatter();
         }
         if( type == typeof( TimeSpan ) ) {
            return new TimeSpanFormatter();
         }
         if( type.IsValueType && type.GetCustomAttribute<InlineArrayAttribute>() != null ) {
            var fields = type.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
            return Make( typeof( InlineArrayFormatter<,> ), type, fields[0].FieldType );
         }
         if( type.IsGenericType ) {
            var definition = type.GetGenericTypeDefinition();
            var arguments = type.GetGenericArguments();
            if( definition == typeof( KeyValuePair<,> ) ) {
               return Make( typeof( KeyValuePairFormatter<,> ), arguments );
            }
            if( definition == typeof( Queue<> ) ) {
               return Make( typeof( QueueFormatter<> ), arguments );
            }
            if( definition == typeof( Stack<> ) ) {
               return Make( typeof( StackFormatter<> ), arguments );
            }
         }
         if( !type.IsAbstract && !type.IsInterface && type.GetConstructor( Type.EmptyTypes ) != null ) {
            foreach( var i in type.GetInterfaces() ) {
               if( i.IsGenericType && i.GetGenericTypeDefinition() == typeof( IDictionary<,> ) ) {
                  var kv = i.GetGenericArguments();
                  return Make( typeof( DictionaryFormatter<,,> ), type, kv[0], kv[1] );
               }
            }
            foreach( var i in type.GetInterfaces() ) {
               if( i.IsGenericType && i.GetGenericTypeDefinition() == typeof( ICollection<> ) ) {
                  return Make( typeof( CollectionFormatter<,> ), type, i.GetGenericArguments()[0] );
               }
            }
         }
         return Make( typeof( ReflectionFormatter<> ), type );
      }
   }

   /// <summary>A primitive, enum, string or type held in a field of a wider type (object, an interface).</summary>
   internal sealed class BoxedValueFormatter<T> : MinimalBaseFormatter<T> {
      static readonly Serializer<T> ValueSerializer = Serializer.Get<T>();

      protected override T GetUninitializedObject() => default;

      protected override void Read( ref T value, IDataReader reader ) {
         value = ValueSerializer.ReadValue( reader );
      }

      protected override void Write( ref T value, IDataWriter writer ) {
         ValueSerializer.WriteValue( null, value, writer );
      }
   }

   internal sealed class PrimitiveArrayFormatter<T> : MinimalBaseFormatter<T[]> where T : unmanaged {
      static readonly Serializer<T> ElementSerializer = Serializer.Get<T>();

      protected override T[] GetUninitializedObject() => null;

      protected override void Read( ref T[] value, IDataReader reader ) {
         var entry = reader.PeekEntry( out _ );
         if( entry == EntryType.PrimitiveArray ) {
            reader.ReadPrimitiveArray( out value );
         } else if( entry == EntryType.StartOfArray ) {
            reader.EnterArray( out long length );
            value = new T[length];
            for( long i = 0; i < length; i++ ) {
               value[i] = ElementSerializer.ReadValue( reader );
            }
            reader.ExitArray();
         }
         value ??= Array.Empty<T>();
         RegisterReferenceID( value, reader );
      }

      protected override void Write( ref T[] value, IDataWriter writer ) {
         writer.WritePrimitiveArray( value );
      }
   }

   internal sealed class ArrayFormatter<T> : MinimalBaseFormatter<T[]> {
      static readonly Serializer<T> ElementSerializer = Serializer.Get<T>();

      protected override T[] GetUninitializedObject() => null;

      protected override void Read( ref T[] value, IDataReader reader ) {
         if( !reader.EnterArray( out long length ) ) {
            value = Array.Empty<T>();
            return;
         }
         value = new T[length];
         RegisterReferenceID( value, reader );
         for( long i = 0; i < length; i++ ) {
            value[i] = ElementSerializer.ReadValue( reader );
         }
         reader.ExitArray();
      }

      protected override void Write( ref T[] value, IDataWriter writer ) {
         writer.BeginArrayNode( value.Length );
         for( int i = 0; i < value.Length; i++ ) {
            ElementSerializer.WriteValue( null, value[i], writer );
         }
         writer.EndArrayNode();
      }
   }

   /// <summary>An array of rank 2 or more: its lengths ("$len0", ...), then its elements in row order.</summary>
   internal sealed class MultiDimensionalArrayFormatter<TArray, TElement> : MinimalBaseFormatter<TArray> where TArray : class {
      static readonly Serializer<TElement> ElementSerializer = Serializer.Get<TElement>();
      static readonly int Rank = typeof( TArray ).GetArrayRank();

      protected override TArray GetUninitializedObject() => null;

      protected override void Read( ref TArray value, IDataReader reader ) {
         var lengths = new int[Rank];
         for( int r = 0; r < Rank; r++ ) {
            lengths[r] = (int) (reader.ReadInt64( out long length ) ? length : 0);
         }
         var array = Array.CreateInstance( typeof( TElement ), lengths );
         value = (TArray) (object) array;
         RegisterReferenceID( value, reader );
         if( !reader.EnterArray( out long count ) ) {
            return;
         }
         var index = new int[Rank];
         for( long i = 0; i < count && i < array.Length; i++ ) {
            long rest = i;
            for( int r = Rank - 1; r >= 0; r-- ) {
               index[r] = (int) (rest % lengths[r]);
               rest /= lengths[r];
            }
            array.SetValue( ElementSerializer.ReadValue( reader ), index );
         }
         reader.ExitArray();
      }

      protected override void Write( ref TArray value, IDataWriter writer ) {
         var array = (Array) (object) value;
         for( int r = 0; r < Rank; r++ ) {
            writer.WriteInt64( "$len" + r, array.GetLength( r ) );
         }
         writer.BeginArrayNode( array.Length );
         foreach( var element in array ) {
            ElementSerializer.WriteValue( null, (TElement) element, writer );
         }
         writer.EndArrayNode();
      }
   }

   /// <summary>A collection with a parameterless constructor and Add (lists, sets, ...).</summary>
   internal sealed class CollectionFormatter<TCollection, TElement> : MinimalBaseFormatter<TCollection> where TCollection : ICollection<TElement> {
      static readonly Serializer<TElement> ElementSerializer = Serializer.Get<TElement>();

      protected override TCollection GetUninitializedObject() => (TCollection) Activator.CreateInstance( typeof( TCollection ) );

      protected override void Read( ref TCollection value, IDataReader reader ) {
         if( !reader.EnterArray( out long length ) ) {
            return;
         }
         if( value is List<TElement> list && length <= int.MaxValue ) {
            list.Capacity = Math.Max( list.Capacity, (int) length );
         }
         for( long i = 0; i < length; i++ ) {
            value.Add( ElementSerializer.ReadValue( reader ) );
         }
         reader.ExitArray();
      }

      protected override void Write( ref TCollection value, IDataWriter writer ) {
         writer.BeginArrayNode( value.Count );
         foreach( var element in value ) {
            ElementSerializer.WriteValue( null, element, writer );
         }
         writer.EndArrayNode();
      }
   }

   /// <summary>A dictionary: an array of (key, value) nodes.</summary>
   internal sealed class DictionaryFormatter<TDictionary, TKey, TValue> : MinimalBaseFormatter<TDictionary> where TDictionary : IDictionary<TKey, TValue> {
      static readonly Serializer<TKey> KeySerializer = Serializer.Get<TKey>();
      static readonly Serializer<TValue> ValueSerializer = Serializer.Get<TValue>();

      protected override TDictionary GetUninitializedObject() => (TDictionary) Activator.CreateInstance( typeof( TDictionary ) );

      protected override void Read( ref TDictionary value, IDataReader reader ) {
         if( !reader.EnterArray( out long length ) ) {
            return;
         }
         for( long i = 0; i < length; i++ ) {
            if( !reader.EnterNode( out _, out _ ) ) {
               continue;
            }
            var key = KeySerializer.ReadValue( reader );
            var item = ValueSerializer.ReadValue( reader );
            reader.ExitNode();
            if( key != null ) {
               value[key] = item;
            }
         }
         reader.ExitArray();
      }

      protected override void Write( ref TDictionary value, IDataWriter writer ) {
         writer.BeginArrayNode( value.Count );
         foreach( var pair in value ) {
            writer.BeginStructNode( null, null );
            KeySerializer.WriteValue( "$k", pair.Key, writer );
            ValueSerializer.WriteValue( "$v", pair.Value, writer );
            writer.EndNode( null );
         }
         writer.EndArrayNode();
      }
   }

   internal sealed class QueueFormatter<T> : MinimalBaseFormatter<Queue<T>> {
      static readonly Serializer<T> ElementSerializer = Serializer.Get<T>();

      protected override Queue<T> GetUninitializedObject() => new Queue<T>();

      protected override void Read( ref Queue<T> value, IDataReader reader ) {
         if( !reader.EnterArray( out long length ) ) {
            return;
         }
         for( long i = 0; i < length; i++ ) {
            value.Enqueue( ElementSerializer.ReadValue( reader ) );
         }
         reader.ExitArray();
      }

      protected override void Write( ref Queue<T> value, IDataWriter writer ) {
         writer.BeginArrayNode( value.Count );
         foreach( var element in value ) {
            ElementSerializer.WriteValue( null, element, writer );
         }
         writer.EndArrayNode();
      }
   }

   /// <summary>A stack, written from its bottom to its top.</summary>
   internal sealed class StackFormatter<T> : MinimalBaseFormatter<Stack<T>> {
      static readonly Serializer<T> ElementSerializer = Serializer.Get<T>();

      protected override Stack<T> GetUninitializedObject() => new Stack<T>();

      protected override void Read( ref Stack<T> value, IDataReader reader ) {
         if( !reader.EnterArray( out long length ) ) {
            return;
         }
         for( long i = 0; i < length; i++ ) {
            value.Push( ElementSerializer.ReadValue( reader ) );
         }
         reader.ExitArray();
      }

      protected override void Write( ref Stack<T> value, IDataWriter writer ) {
         var items = value.ToArray();
         writer.BeginArrayNode( items.Length );
         for( int i = items.Length - 1; i >= 0; i-- ) {
            ElementSerializer.WriteValue( null, items[i], writer );
         }
         writer.EndArrayNode();
      }
   }

   internal sealed class KeyValuePairFormatter<TKey, TValue> : MinimalBaseFormatter<KeyValuePair<TKey, TValue>> {
      static readonly Serializer<TKey> KeySerializer = Serializer.Get<TKey>();
      static readonly Serializer<TValue> ValueSerializer = Serializer.Get<TValue>();

      protected override void Read( ref KeyValuePair<TKey, TValue> value, IDataReader reader ) {
         var key = KeySerializer.ReadValue( reader );
         var item = ValueSerializer.ReadValue( reader );
         value = new KeyValuePair<TKey, TValue>( key, item );
      }

      protected override void Write( ref KeyValuePair<TKey, TValue> value, IDataWriter writer ) {
         KeySerializer.WriteValue( "Key", value.Key, writer );
         ValueSerializer.WriteValue( "Value", value.Value, writer );
      }
   }

   internal sealed class DateTimeFormatter : MinimalBaseFormatter<DateTime> {
      protected override void Read( ref DateTime value, IDataReader reader ) {
         value = reader.ReadInt64( out long binary ) ? DateTime.FromBinary( binary ) : default;
      }

      protected override void Write( ref DateTime value, IDataWriter writer ) {
         writer.WriteInt64( null, value.ToBinary() );
      }
   }

   internal sealed class TimeSpanFormatter : MinimalBaseFormatter<TimeSpan> {
      protected override void Read( ref TimeSpan value, IDataReader reader ) {
         value = reader.ReadInt64( out long ticks ) ? new TimeSpan( ticks ) : default;
      }

      protected override void Write( ref TimeSpan value, IDataWriter writer ) {
         writer.WriteInt64( null, value.Ticks );
      }
   }

   /// <summary>A fixed-length inline array struct, written as an array of its elements.</summary>
   internal sealed class InlineArrayFormatter<T, TElement> : MinimalBaseFormatter<T> where T : struct {
      static readonly Serializer<TElement> ElementSerializer = Serializer.Get<TElement>();
      static readonly int Length = typeof( T ).GetCustomAttribute<InlineArrayAttribute>().Length;

      protected override void Read( ref T value, IDataReader reader ) {
         if( !reader.EnterArray( out long length ) ) {
            return;
         }
         var span = MemoryMarshal.CreateSpan( ref Unsafe.As<T, TElement>( ref value ), Length );
         for( long i = 0; i < length; i++ ) {
            var element = ElementSerializer.ReadValue( reader );
            if( i < Length ) {
               span[(int) i] = element;
            }
         }
         reader.ExitArray();
      }

      protected override void Write( ref T value, IDataWriter writer ) {
         var span = MemoryMarshal.CreateSpan( ref Unsafe.As<T, TElement>( ref value ), Length );
         writer.BeginArrayNode( Length );
         for( int i = 0; i < Length; i++ ) {
            ElementSerializer.WriteValue( null, span[i], writer );
         }
         writer.EndArrayNode();
      }
   }

   /// <summary>
   /// A delegate: its target object and its method (declaring type, name, parameter types); a
   /// delegate with several methods as an array of single ones.
   /// </summary>
   internal sealed class DelegateFormatter<T> : MinimalBaseFormatter<T> where T : class {
      const BindingFlags AllMethods = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
      static readonly Serializer<object> TargetSerializer = Serializer.Get<object>();
      static readonly Serializer<Type> TypeSerializer = Serializer.Get<Type>();
      static readonly Serializer<string> NameSerializer = Serializer.Get<string>();
      static readonly Serializer<Type[]> ParametersSerializer = Serializer.Get<Type[]>();
      static readonly Serializer<T> ItemSerializer = Serializer.Get<T>();

      protected override T GetUninitializedObject() => null;

      protected override void Read( ref T value, IDataReader reader ) {
         int id = reader.CurrentNodeId;
         if( reader.PeekEntry( out _ ) == EntryType.StartOfArray ) {
            reader.EnterArray( out long length );
            Delegate combined = null;
            for( long i = 0; i < length; i++ ) {
               combined = Delegate.Combine( combined, ItemSerializer.ReadValue( reader ) as Delegate );
            }
            reader.ExitArray();
            value = combined as T;
         } else {
            var target = TargetSerializer.ReadValue( reader );
            var declaringType = TypeSerializer.ReadValue( reader );
            var methodName = NameSerializer.ReadValue( reader );
            var parameters = ParametersSerializer.ReadValue( reader );
            value = null;
            if( declaringType != null && methodName != null && parameters != null && Array.IndexOf( parameters, null ) < 0 ) {
               var method = declaringType.GetMethod( methodName, AllMethods, null, parameters, null );
               if( method != null ) {
                  value = method.IsStatic
                     ? Delegate.CreateDelegate( typeof( T ), method, false ) as T
                     : target == null ? null : Delegate.CreateDelegate( typeof( T ), target, method, false ) as T;
               }
            }
         }
         if( value != null && id >= 0 ) {
            reader.Context.RegisterInternalReference( id, value );
         }
      }

      protected override void Write( ref T value, IDataWriter writer ) {
         var d = (Delegate) (object) value;
         var list = d.GetInvocationList();
         if( list.Length > 1 ) {
            writer.BeginArrayNode( list.Length );
            foreach( var single in list ) {
               ItemSerializer.WriteValue( null, single as T, writer );
            }
            writer.EndArrayNode();
            return;
         }
         var method = d.Method;
         var parameters = method.GetParameters();
         var types = new Type[parameters.Length];
         for( int i = 0; i < parameters.Length; i++ ) {
            types[i] = parameters[i].ParameterType;
         }
         TargetSerializer.WriteValue( "target", d.Target, writer );
         TypeSerializer.WriteValue( "declaringType", method.DeclaringType, writer );
         NameSerializer.WriteValue( "methodName", method.Name, writer );
         ParametersSerializer.WriteValue( "parameters", types, writer );
      }
   }

   /// <summary>Any other type: its serialized fields and properties, by name.</summary>
   internal sealed class ReflectionFormatter<T> : MinimalBaseFormatter<T> {
      sealed class Member {
         public string name;
         public Serializer serializer;
         public FieldInfo field;
         public PropertyInfo property;

         public object Get( object owner ) => field != null ? field.GetValue( owner ) : property.GetValue( owner );

         public void Set( object owner, object value ) {
            if( field != null ) {
               field.SetValue( owner, value );
            } else {
               property.SetValue( owner, value );
            }
         }
      }

      static readonly Member[] Members;
      static readonly Dictionary<string, Member> MembersByName = new Dictionary<string, Member>( StringComparer.Ordinal );
      static readonly MethodInfo[] OnSerializing, OnSerialized, OnDeserializing, OnDeserialized;
      static readonly Type CallbackReceiver = Type.GetType( "UnityEngine.ISerializationCallbackReceiver, UnityEngine", false );

      static ReflectionFormatter() {
         var members = new List<Member>();
         var hierarchy = new List<Type>();
         for( var t = typeof( T ); t != null && t != typeof( object ) && t != typeof( ValueType ); t = t.BaseType ) {
            hierarchy.Add( t );
         }
         const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
         foreach( var t in hierarchy ) {
            foreach( var field in t.GetFields( declared ) ) {
               if( field.IsLiteral || field.FieldType.IsPointer || field.FieldType.IsByRefLike || !IsSerialized( field, field.IsPublic ) ) {
                  continue;
               }
               members.Add( new Member { name = field.Name, field = field } );
            }
            foreach( var property in t.GetProperties( declared ) ) {
               if( property.GetIndexParameters().Length > 0 || !property.CanRead || !property.CanWrite || property.PropertyType.IsPointer || property.PropertyType.IsByRef || !IsSerialized( property, false ) ) {
                  continue;
               }
               members.Add( new Member { name = property.Name, property = property } );
            }
         }
         foreach( var member in members ) {
            var type = member.field != null ? member.field.FieldType : member.property.PropertyType;
            member.serializer = Serializer.Get( type );
            if( MembersByName.ContainsKey( member.name ) ) {
               // A base class member hidden by one of a derived class of the same name.
               var declaring = member.field != null ? member.field.DeclaringType : member.property.DeclaringType;
               member.name = declaring.Name + "+" + member.name;
            }
            MembersByName[member.name] = member;
         }
         Members = members.ToArray();
         hierarchy.Reverse();
         OnSerializing = FindCallbacks( hierarchy, typeof( OnSerializingAttribute ) );
         OnSerialized = FindCallbacks( hierarchy, typeof( OnSerializedAttribute ) );
         OnDeserializing = FindCallbacks( hierarchy, typeof( OnDeserializingAttribute ) );
         OnDeserialized = FindCallbacks( hierarchy, typeof( OnDeserializedAttribute ) );
      }

      static bool IsSerialized( MemberInfo member, bool isPublic ) {
         bool odin = member.IsDefined( typeof( OdinSerializeAttribute ), true );
         if( !odin && member.IsDefined( typeof( NonSerializedAttribute ), true ) ) {
            return false;
         }
         if( isPublic || odin ) {
            return true;
         }
         foreach( var attribute in member.GetCustomAttributesData() ) {
            if( attribute.AttributeType.FullName == "UnityEngine.SerializeField" ) {
               return true;
            }
         }
         return false;
      }

      static MethodInfo[] FindCallbacks( List<Type> baseFirst, Type attribute ) {
         var list = new List<MethodInfo>();
         foreach( var t in baseFirst ) {
            foreach( var method in t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
               if( !method.IsDefined( attribute, false ) ) {
                  continue;
               }
               var parameters = method.GetParameters();
               if( parameters.Length == 0 || parameters.Length == 1 && parameters[0].ParameterType == typeof( StreamingContext ) ) {
                  list.Add( method );
               }
            }
         }
         return list.ToArray();
      }

      static void Invoke( MethodInfo[] callbacks, object owner ) {
         foreach( var method in callbacks ) {
            method.Invoke( owner, method.GetParameters().Length == 0 ? null : new object[] { default( StreamingContext ) } );
         }
      }

      static void InvokeReceiver( object owner, string methodName ) {
         if( CallbackReceiver != null && CallbackReceiver.IsInstanceOfType( owner ) ) {
            CallbackReceiver.GetMethod( methodName )?.Invoke( owner, null );
         }
      }

      protected override void Read( ref T value, IDataReader reader ) {
         object owner = value;
         Invoke( OnDeserializing, owner );
         while( true ) {
            var entry = reader.PeekEntry( out string name );
            if( entry == EntryType.EndOfNode || entry == EntryType.EndOfArray || entry == EntryType.EndOfStream ) {
               break;
            }
            if( name != null && MembersByName.TryGetValue( name, out var member ) ) {
               member.Set( owner, member.serializer.ReadValueWeak( reader ) );
            } else {
               reader.SkipEntry();
            }
         }
         InvokeReceiver( owner, "OnAfterDeserialize" );
         Invoke( OnDeserialized, owner );
         value = (T) owner;
      }

      protected override void Write( ref T value, IDataWriter writer ) {
         object owner = value;
         Invoke( OnSerializing, owner );
         InvokeReceiver( owner, "OnBeforeSerialize" );
         foreach( var member in Members ) {
            member.serializer.WriteValueWeak( member.name, member.Get( owner ), writer );
         }
         Invoke( OnSerialized, owner );
      }
   }
}

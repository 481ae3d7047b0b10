// Stand-in for OdinSerializer's serializers: Serializer.Get<T>() gives the serializer that writes
// and reads one value of type T as an entry (primitives, enums and strings directly; everything
// else as a node through the type's formatter, with nulls, shared references, outside objects
// by string id and the actual type of polymorphic values kept).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;

namespace OdinSerializer {
   /// <summary>
   /// Get builds one serializer per type on first request and caches it. It tries, in this order,
   /// the primitive table, enums, nullable value types, and otherwise a serializer that hands the
   /// value to the type's formatter inside a node. Complex reference values are written as null, an
   /// outside reference, a back-reference to a value already written, or a new reference node whose
   /// type is recorded only when it differs from T. Reading peeks at the entry kind, takes the
   /// matching path and skips entries of any other kind.
   /// </summary>
   public abstract class Serializer {
      static readonly ConcurrentDictionary<Type, Serializer> Cache = new ConcurrentDictionary<Type, Serializer>();

      public static Serializer<T> Get<T>() {
         return (Serializer<T>) Get( typeof( T ) );
      }

      public static Serializer Get( Type type ) {
         return Cache.GetOrAdd( type, Create );
      }

      static Serializer Create( Type type ) {
         if( PrimitiveSerializers.TryCreate( type, out var primitive ) ) {
            return primitive;
         }
         if( type.IsEnum ) {
            return (Serializer) Activator.CreateInstance( typeof( EnumSerializer<> ).MakeGenericType( type ) );
         }
         var underlying = Nullable.GetUnderlyingType( type );
         if( underlying != null ) {
            return (Serializer) Activator.CreateInstance( typeof( NullableSerializer<> ).MakeGenericType( underlying ) );
         }
         return (Serializer) Activator.CreateInstance( typeof( ComplexTypeSerializer<> ).MakeGenericType( type ) );
      }

      public abstract void WriteValueWeak( string name, object value, IDataWriter writer );

      public abstract object ReadValueWeak( IDataReader reader );
   }

   public abstract class Serializer<T> : Serializer {
      public abstract T ReadValue( IDataReader reader );

      public void WriteValue( T value, IDataWriter writer ) {
         WriteValue( null, value, writer );
      }

      public abstract void WriteValue( string name, T value, IDataWriter writer );

      /// <summary>
      /// A value that is not a T is written as default(T) in this stub, unlike OdinSerializer,
      /// which casts it and so throws on a wrong type.
      /// </summary>
      public override void WriteValueWeak( string name, object value, IDataWriter writer ) {
         WriteValue( name, value is T typed ? typed : default, writer );
      }

      public override object ReadValueWeak( IDataReader reader ) {
         return ReadValue( reader );
      }
   }

   internal sealed class PrimitiveSerializer<T> : Serializer<T> {
      readonly Action<IDataWriter, string, T> _write;
      readonly Func<IDataReader, T> _read;

      public PrimitiveSerializer( Action<IDataWriter, string, T> write, Func<IDataReader, T> read ) {
         _write = write;
         _read = read;
      }

      public override void WriteValue( string name, T value, IDataWriter writer ) => _write( writer, name, value );

      public override T ReadValue( IDataReader reader ) => _read( reader );
   }

   internal static class PrimitiveSerializers {
      // A value read as an integer (default and the entry skipped when it is none).
      static long Integer( IDataReader reader ) {
         return reader.ReadInt64( out long value ) ? value : 0;
      }

      static ulong UInteger( IDataReader reader ) {
         return reader.ReadUInt64( out ulong value ) ? value : 0;
      }

      static double Real( IDataReader reader ) {
         return reader.ReadDouble( out double value ) ? value : 0;
      }

      static Serializer Make<T>( Action<IDataWriter, string, T> write, Func<IDataReader, T> read ) {
         return new PrimitiveSerializer<T>( write, read );
      }

      public static bool IsPrimitive( Type type ) {
         return type.IsPrimitive || type == typeof( string ) || type == typeof( decimal ) || type == typeof( Guid ) || typeof( Type ).IsAssignableFrom( type );
      }

      public static bool TryCreate( Type type, out Serializer serializer ) {
         serializer = null;
         if( type == typeof( bool ) ) {
            serializer = Make<bool>( ( w, n, v ) => w.WriteBoolean( n, v ), r => r.ReadBoolean( out bool v ) && v );
         } else if( type == typeof( sbyte ) ) {
            serializer = Make<sbyte>( ( w, n, v ) => w.WriteInt64( n, v ), r => unchecked((sbyte) Integer( r )) );
         } else if( type == typeof( short ) ) {
            serializer = Make<short>( ( w, n, v ) => w.WriteInt64( n, v ), r => unchecked((short) Integer( r )) );
         } else if( type == typeof( int ) ) {
            serializer = Make<int>( ( w, n, v ) => w.WriteInt64( n, v ), r => unchecked((int) Integer( r )) );
         } else if( type == typeof( long ) ) {
            serializer = Make<long>( ( w, n, v ) => w.WriteInt64( n, v ), Integer );
         } else if( type == typeof( byte ) ) {
            serializer = Make<byte>( ( w, n, v ) => w.WriteUInt64( n, v ), r => unchecked((byte) UInteger( r )) );
         } else if( type == typeof( ushort ) ) {
            serializer = Make<ushort>( ( w, n, v ) => w.WriteUInt64( n, v ), r => unchecked((ushort) UInteger( r )) );
         } else if( type == typeof( uint ) ) {
            serializer = Make<uint>( ( w, n, v ) => w.WriteUInt64( n, v ), r => unchecked((uint) UInteger( r )) );
         } else if( type == typeof( ulong ) ) {
            serializer = Make<ulong>( ( w, n, v ) => w.WriteUInt64( n, v ), UInteger );
         } else if( type == typeof( float ) ) {
            serializer = Make<float>( ( w, n, v ) => w.WriteSingle( n, v ), r => (float) Real( r ) );
         } else if( type == typeof( double ) ) {
            serializer = Make<double>( ( w, n, v ) => w.WriteDouble( n, v ), Real );
         } else if( type == typeof( decimal ) ) {
            serializer = Make<decimal>( ( w, n, v ) => w.WriteDecimal( n, v ), r => r.ReadDecimal( out decimal v ) ? v : 0 );
         } else if( type == typeof( char ) ) {
            serializer = Make<char>( ( w, n, v ) => w.WriteChar( n, v ), r => r.ReadChar( out char v ) ? v : default );
         } else if( type == typeof( string ) ) {
            serializer = Make<string>( ( w, n, v ) => w.WriteString( n, v ), r => r.ReadString( out string v ) ? v : null );
         } else if( type == typeof( Guid ) ) {
            serializer = Make<Guid>( ( w, n, v ) => w.WriteGuid( n, v ), r => r.ReadGuid( out Guid v ) ? v : default );
         } else if( type == typeof( IntPtr ) ) {
            serializer = Make<IntPtr>( ( w, n, v ) => w.WriteInt64( n, v ), r => (IntPtr) Integer( r ) );
         } else if( type == typeof( UIntPtr ) ) {
            serializer = Make<UIntPtr>( ( w, n, v ) => w.WriteUInt64( n, v ), r => (UIntPtr) UInteger( r ) );
         } else if( type == typeof( Type ) ) {
            // A type is written as its name; one that cannot be found again reads as null.
            serializer = Make<Type>( ( w, n, v ) => {
               if( v == null ) {
                  w.WriteNull( n );
               } else {
                  w.WriteString( n, TypeNames.GetName( v ) );
               }
            }, r => r.ReadString( out string name ) ? TypeNames.GetType( name ) : null );
         }
         return serializer != null;
      }
   }

   internal sealed class EnumSerializer<T> : Serializer<T> where T : struct, Enum {
      static readonly bool Unsigned = Type.GetTypeCode( Enum.GetUnderlyingType( typeof( T ) ) ) is TypeCode.Byte or TypeCode.UInt16 or TypeCode.UInt32 or TypeCode.UInt64;

      public override void WriteValue( string name, T value, IDataWriter writer ) {
         if( Unsigned ) {
            writer.WriteUInt64( name, Convert.ToUInt64( value, CultureInfo.InvariantCulture ) );
         } else {
            writer.WriteInt64( name, Convert.ToInt64( value, CultureInfo.InvariantCulture ) );
         }
      }

      public override T ReadValue( IDataReader reader ) {
         if( reader.PeekEntry( out _ ) == EntryType.String && reader.ReadString( out string text ) ) {
            return Enum.TryParse( text, out T parsed ) ? parsed : default;
         }
         if( Unsigned ) {
            return reader.ReadUInt64( out ulong u ) ? (T) Enum.ToObject( typeof( T ), u ) : default;
         }
         return reader.ReadInt64( out long l ) ? (T) Enum.ToObject( typeof( T ), l ) : default;
      }
   }

   internal sealed class NullableSerializer<T> : Serializer<T?> where T : struct {
      static readonly Serializer<T> ValueSerializer = Get<T>();

      public override void WriteValue( string name, T? value, IDataWriter writer ) {
         if( value.HasValue ) {
            ValueSerializer.WriteValue( name, value.Value, writer );
         } else {
            writer.WriteNull( name );
         }
      }

      public override T? ReadValue( IDataReader reader ) {
         if( reader.PeekEntry( out _ ) == EntryType.Null ) {
            reader.ReadNull();
            return null;
         }
         return ValueSerializer.ReadValue( reader );
      }
   }

   internal sealed class ComplexTypeSerializer<T> : Serializer<T> {
      static readonly bool IsValueType = typeof( T ).IsValueType;

      public override void WriteValue( string name, T value, IDataWriter writer ) {
         if( IsValueType ) {
            writer.BeginStructNode( name, null );
            FormatterLocator.GetFormatter<T>().Serialize( value, writer );
            writer.EndNode( name );
            return;
         }
         if( value == null ) {
            writer.WriteNull( name );
            return;
         }
         object boxed = value;
         var context = writer.Context;
         // Only string ids are tried in this stub; OdinSerializer's serializer also tries outside
         // references by index and by guid.
         if( context.TryRegisterExternalReference( boxed, out string externalId ) ) {
            writer.WriteExternalReference( name, externalId );
            return;
         }
         var actualType = boxed.GetType();
         if( FormatterLocator.IsUnityObject( actualType ) ) {
            // Engine objects live outside the data; without an outside reference they are not kept.
            writer.WriteNull( name );
            return;
         }
         if( context.TryRegisterInternalReference( boxed, out int id ) ) {
            writer.BeginReferenceNode( name, actualType == typeof( T ) ? null : actualType, id );
            FormatterLocator.GetFormatter( actualType ).Serialize( boxed, writer );
            writer.EndNode( name );
         } else {
            writer.WriteInternalReference( name, id );
         }
      }

      public override T ReadValue( IDataReader reader ) {
         var entry = reader.PeekEntry( out _ );
         switch( entry ) {
            case EntryType.Null:
               reader.ReadNull();
               return default;
            case EntryType.InternalReference:
               reader.ReadInternalReference( out int id );
               return reader.Context.GetInternalReference( id ) is T referenced ? referenced : default;
            case EntryType.ExternalReferenceByString:
               reader.ReadExternalReference( out string externalId );
               return reader.Context.GetExternalObject( externalId ) is T external ? external : default;
            case EntryType.StartOfNode:
               reader.EnterNode( out Type type, out string typeName );
               try {
                  if( type == null && typeName != null ) {
                     // The written type no longer exists.
                     return default;
                  }
                  var actualType = type ?? typeof( T );
                  if( !typeof( T ).IsAssignableFrom( actualType ) ) {
                     return default;
                  }
                  if( actualType == typeof( T ) ) {
                     return FormatterLocator.GetFormatter<T>().Deserialize( reader );
                  }
                  return FormatterLocator.GetFormatter( actualType ).Deserialize( reader ) is T typed ? typed : default;
               } finally {
                  reader.ExitNode();
               }
            default:
               // A value of another kind (the data was written for another type): leave it out.
               reader.SkipEntry();
               return default;
         }
      }
   }
}

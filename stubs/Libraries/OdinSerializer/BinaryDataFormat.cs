// Stand-in for OdinSerializer's binary format: each entry is a tag byte, its name (names and type
// names are written once and then by number), and its payload.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace OdinSerializer {
   /// <summary>
   /// These tag numbers are this stub's own. OdinSerializer's binary format uses a different set of
   /// entry types, with separate named and unnamed variants, so data written by one cannot be read
   /// by the other.
   /// </summary>
   internal enum BinaryTag : byte {
      ReferenceNode = 1,
      StructNode = 2,
      EndNode = 3,
      StartArray = 4,
      EndArray = 5,
      PrimitiveArray = 6,
      Null = 7,
      InternalReference = 8,
      ExternalReferenceByString = 9,
      String = 10,
      Char = 11,
      Guid = 12,
      Int64 = 13,
      UInt64 = 14,
      Single = 15,
      Double = 16,
      Decimal = 17,
      Boolean = 18,
   }

   internal sealed class BinaryDataWriter : IDataWriter {
      readonly BinaryWriter _writer;
      readonly Dictionary<string, int> _strings = new Dictionary<string, int>( StringComparer.Ordinal );

      internal BinaryDataWriter( Stream stream, SerializationContext context ) {
         _writer = new BinaryWriter( stream, new UTF8Encoding( false ), true );
         Context = context;
      }

      public SerializationContext Context { get; set; }

      // A name or type name: 0 for none, 1 followed by the text the first time, 2 + its number after.
      void WriteCached( string text ) {
         if( text == null ) {
            _writer.Write7BitEncodedInt( 0 );
            return;
         }
         if( _strings.TryGetValue( text, out int index ) ) {
            _writer.Write7BitEncodedInt( index + 2 );
            return;
         }
         _strings.Add( text, _strings.Count );
         _writer.Write7BitEncodedInt( 1 );
         _writer.Write( text );
      }

      void Begin( BinaryTag tag, string name ) {
         _writer.Write( (byte) tag );
         WriteCached( name );
      }

      public void BeginStructNode( string name, Type type ) {
         Begin( BinaryTag.StructNode, name );
         WriteCached( type == null ? null : TypeNames.GetName( type ) );
      }

      public void BeginReferenceNode( string name, Type type, int id ) {
         Begin( BinaryTag.ReferenceNode, name );
         WriteCached( type == null ? null : TypeNames.GetName( type ) );
         _writer.Write7BitEncodedInt( id );
      }

      public void EndNode( string name ) {
         _writer.Write( (byte) BinaryTag.EndNode );
      }

      public void BeginArrayNode( long length ) {
         _writer.Write( (byte) BinaryTag.StartArray );
         _writer.Write7BitEncodedInt64( length );
      }

      public void EndArrayNode() {
         _writer.Write( (byte) BinaryTag.EndArray );
      }

      public void WritePrimitiveArray<T>( T[] array ) where T : unmanaged {
         _writer.Write( (byte) BinaryTag.PrimitiveArray );
         WriteCached( TypeNames.GetName( typeof( T ) ) );
         _writer.Write7BitEncodedInt( array.Length );
         _writer.Write7BitEncodedInt( System.Runtime.CompilerServices.Unsafe.SizeOf<T>() );
         _writer.Write( MemoryMarshal.AsBytes( array.AsSpan() ) );
      }

      public void WriteNull( string name ) => Begin( BinaryTag.Null, name );

      public void WriteInternalReference( string name, int id ) {
         Begin( BinaryTag.InternalReference, name );
         _writer.Write7BitEncodedInt( id );
      }

      /// <summary>
      /// This stub writes external references only by string id, while OdinSerializer's writer can
      /// also write them by index and by Guid.
      /// </summary>
      public void WriteExternalReference( string name, string id ) {
         Begin( BinaryTag.ExternalReferenceByString, name );
         _writer.Write( id ?? "" );
      }

      public void WriteString( string name, string value ) {
         if( value == null ) {
            WriteNull( name );
            return;
         }
         Begin( BinaryTag.String, name );
         _writer.Write( value );
      }

      public void WriteChar( string name, char value ) {
         Begin( BinaryTag.Char, name );
         _writer.Write( (ushort) value );
      }

      public void WriteGuid( string name, Guid value ) {
         Begin( BinaryTag.Guid, name );
         _writer.Write( value.ToByteArray() );
      }

      /// <summary>
      /// Every integer is stored here as a full 64-bit entry. OdinSerializer's binary writer also
      /// has write methods and entries for smaller types such as Int32, Int16 and Byte, which take
      /// fewer bytes.
      /// </summary>
      public void WriteInt64( string name, long value ) {
         Begin( BinaryTag.Int64, name );
         _writer.Write( value );
      }

      public void WriteUInt64( string name, ulong value ) {
         Begin( BinaryTag.UInt64, name );
         _writer.Write( value );
      }

      public void WriteSingle( string name, float value ) {
         Begin( BinaryTag.Single, name );
         _writer.Write( value );
      }

      public void WriteDouble( string name, double value ) {
         Begin( BinaryTag.Double, name );
         _writer.Write( value );
      }

      public void WriteDecimal( string name, decimal value ) {
         Begin( BinaryTag.Decimal, name );
         _writer.Write( value );
      }

      public void WriteBoolean( string name, bool value ) {
         Begin( BinaryTag.Boolean, name );
         _writer.Write( value );
      }

      public void FlushToStream() => _writer.Flush();

      public void Dispose() {
         _writer.Flush();
         _writer.Dispose();
      }
   }

   internal sealed class BinaryDataReader : IDataReader {
      readonly BinaryReader _reader;
      readonly List<string> _strings = new List<string>();
      // The entry read ahead by PeekEntry: its tag and name (its payload is not read yet).
      bool _peeked;
      BinaryTag _tag;
      string _name;
      int _currentNodeId = -1;

      internal BinaryDataReader( Stream stream, DeserializationContext context ) {
         _reader = new BinaryReader( stream, new UTF8Encoding( false ), true );
         Context = context;
      }

      public DeserializationContext Context { get; set; }

      public int CurrentNodeId => _currentNodeId;

      string ReadCached() {
         int code = _reader.Read7BitEncodedInt();
         if( code == 0 ) {
            return null;
         }
         if( code == 1 ) {
            var text = _reader.ReadString();
            _strings.Add( text );
            return text;
         }
         return _strings[code - 2];
      }

      public EntryType PeekEntry( out string name ) {
         if( !_peeked ) {
            int b = _reader.BaseStream.CanSeek && _reader.BaseStream.Position >= _reader.BaseStream.Length ? -1 : ReadTagByte();
            if( b < 0 ) {
               name = null;
               return EntryType.EndOfStream;
            }
            _tag = (BinaryTag) b;
            _name = _tag == BinaryTag.EndNode || _tag == BinaryTag.EndArray || _tag == BinaryTag.StartArray || _tag == BinaryTag.PrimitiveArray ? null : ReadCached();
            _peeked = true;
         }
         name = _name;
         return ToEntryType( _tag );
      }

      int ReadTagByte() {
         try {
            return _reader.ReadByte();
         } catch( EndOfStreamException ) {
            return -1;
         }
      }

      static EntryType ToEntryType( BinaryTag tag ) {
         switch( tag ) {
            case BinaryTag.ReferenceNode:
            case BinaryTag.StructNode: return EntryType.StartOfNode;
            case BinaryTag.EndNode: return EntryType.EndOfNode;
            case BinaryTag.StartArray: return EntryType.StartOfArray;
            case BinaryTag.EndArray: return EntryType.EndOfArray;
            case BinaryTag.PrimitiveArray: return EntryType.PrimitiveArray;
            case BinaryTag.Null: return EntryType.Null;
            case BinaryTag.InternalReference: return EntryType.InternalReference;
            case BinaryTag.ExternalReferenceByString: return EntryType.ExternalReferenceByString;
            case BinaryTag.String:
            case BinaryTag.Char: return EntryType.String;
            case BinaryTag.Guid: return EntryType.Guid;
            case BinaryTag.Int64:
            case BinaryTag.UInt64: return EntryType.Integer;
            case BinaryTag.Single:
            case BinaryTag.Double:
            case BinaryTag.Decimal: return EntryType.FloatingPoint;
            case BinaryTag.Boolean: return EntryType.Boolean;
            default: throw new InvalidDataException( $"Unknown entry tag {(byte) tag} in binary data." );
         }
      }

      BinaryTag Take() {
         PeekEntry( out _ );
         _peeked = false;
         return _tag;
      }

      public bool EnterNode( out Type type, out string typeName ) {
         type = null;
         typeName = null;
         if( PeekEntry( out _ ) != EntryType.StartOfNode ) {
            SkipEntry();
            return false;
         }
         var tag = Take();
         typeName = ReadCached();
         type = TypeNames.GetType( typeName );
         _currentNodeId = tag == BinaryTag.ReferenceNode ? _reader.Read7BitEncodedInt() : -1;
         return true;
      }

      public bool ExitNode() {
         while( true ) {
            var entry = PeekEntry( out _ );
            if( entry == EntryType.EndOfNode ) {
               Take();
               return true;
            }
            if( entry == EntryType.EndOfStream ) {
               return false;
            }
            SkipEntry();
         }
      }

      public bool EnterArray( out long length ) {
         if( PeekEntry( out _ ) != EntryType.StartOfArray ) {
            length = 0;
            SkipEntry();
            return false;
         }
         Take();
         length = _reader.Read7BitEncodedInt64();
         return true;
      }

      public bool ExitArray() {
         while( true ) {
            var entry = PeekEntry( out _ );
            if( entry == EntryType.EndOfArray ) {
               Take();
               return true;
            }
            if( entry == EntryType.EndOfStream ) {
               return false;
            }
            SkipEntry();
         }
      }

      public bool ReadPrimitiveArray<T>( out T[] array ) where T : unmanaged {
         if( PeekEntry( out _ ) != EntryType.PrimitiveArray ) {
            array = null;
            SkipEntry();
            return false;
         }
         Take();
         var elementType = TypeNames.GetType( ReadCached() );
         int count = _reader.Read7BitEncodedInt();
         int size = _reader.Read7BitEncodedInt();
         var bytes = _reader.ReadBytes( count * size );
         if( elementType != typeof( T ) || size != System.Runtime.CompilerServices.Unsafe.SizeOf<T>() ) {
            array = null;
            return false;
         }
         array = new T[count];
         bytes.AsSpan().CopyTo( MemoryMarshal.AsBytes( array.AsSpan() ) );
         return true;
      }

      public bool ReadNull() {
         if( PeekEntry( out _ ) != EntryType.Null ) {
            SkipEntry();
            return false;
         }
         Take();
         return true;
      }

      public bool ReadInternalReference( out int id ) {
         if( PeekEntry( out _ ) != EntryType.InternalReference ) {
            id = -1;
            SkipEntry();
            return false;
         }
         Take();
         id = _reader.Read7BitEncodedInt();
         return true;
      }

      public bool ReadExternalReference( out string id ) {
         if( PeekEntry( out _ ) != EntryType.ExternalReferenceByString ) {
            id = null;
            SkipEntry();
            return false;
         }
         Take();
         id = _reader.ReadString();
         return true;
      }

      public bool ReadString( out string value ) {
         PeekEntry( out _ );
         switch( _tag ) {
            case BinaryTag.String:
               Take();
               value = _reader.ReadString();
               return true;
            case BinaryTag.Char:
               Take();
               value = ((char) _reader.ReadUInt16()).ToString();
               return true;
            case BinaryTag.Guid:
               Take();
               value = new Guid( _reader.ReadBytes( 16 ) ).ToString();
               return true;
         }
         if( TryReadNumber( out double number, out long integer, out bool isInteger ) ) {
            value = isInteger ? integer.ToString( System.Globalization.CultureInfo.InvariantCulture ) : number.ToString( "R", System.Globalization.CultureInfo.InvariantCulture );
            return true;
         }
         value = null;
         return false;
      }

      public bool ReadChar( out char value ) {
         PeekEntry( out _ );
         if( _tag == BinaryTag.Char ) {
            Take();
            value = (char) _reader.ReadUInt16();
            return true;
         }
         if( _tag == BinaryTag.String ) {
            Take();
            var s = _reader.ReadString();
            value = s.Length > 0 ? s[0] : default;
            return true;
         }
         if( TryReadNumber( out _, out long integer, out _ ) ) {
            value = (char) integer;
            return true;
         }
         value = default;
         return false;
      }

      public bool ReadGuid( out Guid value ) {
         PeekEntry( out _ );
         if( _tag == BinaryTag.Guid ) {
            Take();
            value = new Guid( _reader.ReadBytes( 16 ) );
            return true;
         }
         if( _tag == BinaryTag.String ) {
            Take();
            return Guid.TryParse( _reader.ReadString(), out value );
         }
         value = default;
         SkipEntry();
         return false;
      }

      // Reads the next entry as a number when it is one (else skips it and returns false).
      bool TryReadNumber( out double number, out long integer, out bool isInteger ) {
         PeekEntry( out _ );
         number = 0;
         integer = 0;
         isInteger = false;
         switch( _tag ) {
            case BinaryTag.Int64:
               Take();
               integer = _reader.ReadInt64();
               number = integer;
               isInteger = true;
               return true;
            case BinaryTag.UInt64:
               Take();
               ulong u = _reader.ReadUInt64();
               integer = unchecked((long) u);
               number = u;
               isInteger = true;
               return true;
            case BinaryTag.Single:
               Take();
               number = _reader.ReadSingle();
               integer = (long) number;
               return true;
            case BinaryTag.Double:
               Take();
               number = _reader.ReadDouble();
               integer = (long) number;
               return true;
            case BinaryTag.Decimal:
               Take();
               var d = _reader.ReadDecimal();
               number = (double) d;
               integer = (long) d;
               return true;
            case BinaryTag.Boolean:
               Take();
               integer = _reader.ReadBoolean() ? 1 : 0;
               number = integer;
               isInteger = true;
               return true;
            case BinaryTag.Char:
               Take();
               integer = _reader.ReadUInt16();
               number = integer;
               isInteger = true;
               return true;
            case BinaryTag.String:
               Take();
               var s = _reader.ReadString();
               if( long.TryParse( s, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out integer ) ) {
                  number = integer;
                  isInteger = true;
                  return true;
               }
               if( double.TryParse( s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number ) ) {
                  integer = (long) number;
                  return true;
               }
               return false;
         }
         SkipEntry();
         return false;
      }

      public bool ReadInt64( out long value ) {
         return TryReadNumber( out _, out value, out _ );
      }

      public bool ReadUInt64( out ulong value ) {
         PeekEntry( out _ );
         if( _tag == BinaryTag.UInt64 ) {
            Take();
            value = _reader.ReadUInt64();
            return true;
         }
         bool ok = TryReadNumber( out _, out long integer, out _ );
         value = unchecked((ulong) integer);
         return ok;
      }

      public bool ReadDouble( out double value ) {
         PeekEntry( out _ );
         if( _tag == BinaryTag.Single ) {
            Take();
            value = _reader.ReadSingle();
            return true;
         }
         return TryReadNumber( out value, out _, out _ );
      }

      public bool ReadDecimal( out decimal value ) {
         PeekEntry( out _ );
         if( _tag == BinaryTag.Decimal ) {
            Take();
            value = _reader.ReadDecimal();
            return true;
         }
         if( _tag == BinaryTag.String ) {
            Take();
            return decimal.TryParse( _reader.ReadString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value );
         }
         bool ok = TryReadNumber( out double number, out long integer, out bool isInteger );
         value = isInteger ? integer : (decimal) number;
         return ok;
      }

      public bool ReadBoolean( out bool value ) {
         PeekEntry( out _ );
         if( _tag == BinaryTag.Boolean ) {
            Take();
            value = _reader.ReadBoolean();
            return true;
         }
         bool ok = TryReadNumber( out _, out long integer, out _ );
         value = integer != 0;
         return ok;
      }

      public void SkipEntry() {
         var entry = PeekEntry( out _ );
         switch( entry ) {
            case EntryType.EndOfStream:
               return;
            case EntryType.EndOfNode:
            case EntryType.EndOfArray:
               // Leaving a node or array is the job of ExitNode/ExitArray.
               return;
            case EntryType.StartOfNode: {
               var tag = Take();
               ReadCached();
               if( tag == BinaryTag.ReferenceNode ) {
                  _reader.Read7BitEncodedInt();
               }
               ExitNode();
               return;
            }
            case EntryType.StartOfArray:
               Take();
               _reader.Read7BitEncodedInt64();
               ExitArray();
               return;
            case EntryType.PrimitiveArray: {
               Take();
               ReadCached();
               int count = _reader.Read7BitEncodedInt();
               int size = _reader.Read7BitEncodedInt();
               _reader.ReadBytes( count * size );
               return;
            }
         }
         var t = Take();
         switch( t ) {
            case BinaryTag.Null: return;
            case BinaryTag.InternalReference: _reader.Read7BitEncodedInt(); return;
            case BinaryTag.ExternalReferenceByString:
            case BinaryTag.String: _reader.ReadString(); return;
            case BinaryTag.Char: _reader.ReadUInt16(); return;
            case BinaryTag.Guid: _reader.ReadBytes( 16 ); return;
            case BinaryTag.Int64: _reader.ReadInt64(); return;
            case BinaryTag.UInt64: _reader.ReadUInt64(); return;
            case BinaryTag.Single: _reader.ReadSingle(); return;
            case BinaryTag.Double: _reader.ReadDouble(); return;
            case BinaryTag.Decimal: _reader.ReadDecimal(); return;
            case BinaryTag.Boolean: _reader.ReadBoolean(); return;
         }
      }

      public void Dispose() {
         _reader.Dispose();
      }
   }
}

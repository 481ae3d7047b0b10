// Stand-in for OdinSerializer's data reader and writer interfaces: a serialized stream is a
// sequence of entries (named primitives, nulls, references, and nodes that hold entries and
// arrays of entries). The binary and JSON formats implement them.
using System;

namespace OdinSerializer {
   public interface IDataWriter : IDisposable {
      SerializationContext Context { get; set; }

      /// <summary>Starts a node for a value type; type is given only when it differs from the declared one.</summary>
      void BeginStructNode( string name, Type type );

      /// <summary>Starts a node for an object with the given internal reference id.</summary>
      void BeginReferenceNode( string name, Type type, int id );

      void EndNode( string name );

      /// <summary>Starts the array of the current node (its entries have no names).</summary>
      void BeginArrayNode( long length );

      void EndArrayNode();

      /// <summary>Writes an array of a primitive type in one entry.</summary>
      void WritePrimitiveArray<T>( T[] array ) where T : unmanaged;

      void WriteNull( string name );
      void WriteInternalReference( string name, int id );
      void WriteExternalReference( string name, string id );
      void WriteString( string name, string value );
      void WriteChar( string name, char value );
      void WriteGuid( string name, Guid value );
      void WriteInt64( string name, long value );
      void WriteUInt64( string name, ulong value );
      void WriteSingle( string name, float value );
      void WriteDouble( string name, double value );
      void WriteDecimal( string name, decimal value );
      void WriteBoolean( string name, bool value );

      /// <summary>Writes everything still buffered to the stream.</summary>
      void FlushToStream();
   }

   public interface IDataReader : IDisposable {
      DeserializationContext Context { get; set; }

      /// <summary>The internal reference id of the node entered last (-1 for a value type node).</summary>
      int CurrentNodeId { get; }

      /// <summary>The kind and name of the next entry, without reading it.</summary>
      EntryType PeekEntry( out string name );

      /// <summary>
      /// Enters the node that is the next entry. type is the type written with it (null when none
      /// was written, or when it cannot be found: then typeName holds the written name).
      /// </summary>
      bool EnterNode( out Type type, out string typeName );

      /// <summary>Skips what is left of the current node and leaves it.</summary>
      bool ExitNode();

      bool EnterArray( out long length );

      /// <summary>Skips what is left of the current array and leaves it.</summary>
      bool ExitArray();

      bool ReadPrimitiveArray<T>( out T[] array ) where T : unmanaged;

      bool ReadNull();
      bool ReadInternalReference( out int id );
      bool ReadExternalReference( out string id );
      bool ReadString( out string value );
      bool ReadChar( out char value );
      bool ReadGuid( out Guid value );
      bool ReadInt64( out long value );
      bool ReadUInt64( out ulong value );
      bool ReadDouble( out double value );
      bool ReadDecimal( out decimal value );
      bool ReadBoolean( out bool value );

      /// <summary>Skips the next entry (a node or array with everything in it).</summary>
      void SkipEntry();
   }
}

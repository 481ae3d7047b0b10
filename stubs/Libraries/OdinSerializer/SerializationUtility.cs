// Stand-in for OdinSerializer's SerializationUtility: serializes a value (with everything it
// references) to bytes or a stream in the binary or the JSON format, and reads it back.
using System;
using System.IO;

namespace OdinSerializer {
   /// <summary>
   /// Each call picks the binary or JSON writer or reader for the format and passes the value to
   /// Serializer.Get&lt;T&gt;(). The byte-array overloads wrap the stream overloads in a
   /// MemoryStream. Deserializing clears the context's internal references first, so ids from an
   /// earlier stream never resolve.
   /// </summary>
   public static class SerializationUtility {
      static IDataWriter CreateWriter( Stream stream, DataFormat format, SerializationContext context ) {
         switch( format ) {
            case DataFormat.Binary: return new BinaryDataWriter( stream, context );
            case DataFormat.JSON: return new JsonDataWriter( stream, context );
            default: throw new NotSupportedException( $"Data format {format} is not supported." );
         }
      }

      static IDataReader CreateReader( Stream stream, DataFormat format, DeserializationContext context ) {
         switch( format ) {
            case DataFormat.Binary: return new BinaryDataReader( stream, context );
            case DataFormat.JSON: return new JsonDataReader( stream, context );
            default: throw new NotSupportedException( $"Data format {format} is not supported." );
         }
      }

      /// <summary>
      /// Writes the value to the stream. A given context keeps its internal reference ids
      /// between calls until ResetInternalReferences.
      /// </summary>
      public static void SerializeValue<T>( T value, Stream stream, DataFormat format, SerializationContext context = null ) {
         context ??= new SerializationContext();
         using( var writer = CreateWriter( stream, format, context ) ) {
            Serializer.Get<T>().WriteValue( null, value, writer );
            writer.FlushToStream();
         }
      }

      public static byte[] SerializeValue<T>( T value, DataFormat format, SerializationContext context = null ) {
         using( var stream = new MemoryStream() ) {
            SerializeValue( value, stream, format, context );
            return stream.ToArray();
         }
      }

      public static T DeserializeValue<T>( Stream stream, DataFormat format, DeserializationContext context = null ) {
         context ??= new DeserializationContext();
         context.ResetInternalReferences();
         using( var reader = CreateReader( stream, format, context ) ) {
            return Serializer.Get<T>().ReadValue( reader );
         }
      }

      public static T DeserializeValue<T>( byte[] bytes, DataFormat format, DeserializationContext context = null ) {
         using( var stream = new MemoryStream( bytes, false ) ) {
            return DeserializeValue<T>( stream, format, context );
         }
      }
   }
}

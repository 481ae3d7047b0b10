// Stand-in for OdinSerializer's JSON format, written and parsed by Newtonsoft.Json. The stream is
// one JSON object; a node is an object ("$type" when the type differs from the declared one, "$id"
// for a reference), a node's array is its "$rcontent" member, references are {"$iref": id} and
// {"$eref": "id"}, and entries written without a name get the names "$v0", "$v1", ... of their
// node.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OdinSerializer {
   /// <summary>
   /// Writes a serialization as one JSON object and reads it back. The writer opens the root object
   /// on its first write and keeps two parallel stacks with one entry per open container. They give
   /// each object its own running "$v" count for unnamed entries and leave array items unnamed.
   /// Flushing or disposing closes every container still open. The reader parses the whole stream
   /// into a token tree in its constructor. It then walks that tree with a stack of frames, each
   /// holding a container's remaining entries and a cursor. The frames leave out "$type" and "$id",
   /// which EnterNode reads directly, and PeekEntry turns "$v" names back into null.
   /// </summary>
   internal sealed class JsonDataWriter : IDataWriter {
      const string TypeKey = "$type";
      const string IdKey = "$id";
      const string ContentKey = "$rcontent";
      internal const string InternalReferenceKey = "$iref";
      internal const string ExternalReferenceKey = "$eref";

      readonly JsonTextWriter _json;
      // Per open container: true for an array; and the count of unnamed entries of an object.
      readonly Stack<bool> _isArray = new Stack<bool>();
      readonly Stack<int> _unnamed = new Stack<int>();
      bool _rootOpen;
      bool _closed;

      internal JsonDataWriter( Stream stream, SerializationContext context ) {
         var textWriter = new StreamWriter( stream, new UTF8Encoding( false ), 4096, true );
         _json = new JsonTextWriter( textWriter ) { Formatting = Formatting.Indented, CloseOutput = true };
         Context = context;
      }

      public SerializationContext Context { get; set; }

      void EnsureRoot() {
         if( !_rootOpen ) {
            _json.WriteStartObject();
            _isArray.Push( false );
            _unnamed.Push( 0 );
            _rootOpen = true;
         }
      }

      void Name( string name ) {
         EnsureRoot();
         if( _isArray.Peek() ) {
            return;
         }
         if( name == null ) {
            int n = _unnamed.Pop();
            _unnamed.Push( n + 1 );
            name = "$v" + n.ToString( CultureInfo.InvariantCulture );
         }
         _json.WritePropertyName( name );
      }

      void OpenObject() {
         _json.WriteStartObject();
         _isArray.Push( false );
         _unnamed.Push( 0 );
      }

      public void BeginStructNode( string name, Type type ) {
         Name( name );
         OpenObject();
         if( type != null ) {
            _json.WritePropertyName( TypeKey );
            _json.WriteValue( TypeNames.GetName( type ) );
         }
      }

      public void BeginReferenceNode( string name, Type type, int id ) {
         Name( name );
         OpenObject();
         if( type != null ) {
            _json.WritePropertyName( TypeKey );
            _json.WriteValue( TypeNames.GetName( type ) );
         }
         _json.WritePropertyName( IdKey );
         _json.WriteValue( id );
      }

      public void EndNode( string name ) {
         _json.WriteEndObject();
         _isArray.Pop();
         _unnamed.Pop();
      }

      /// <summary>
      /// The length is ignored in this stub and no length member is written, unlike
      /// OdinSerializer's JSON writer, which writes the array length before "$rcontent".
      /// </summary>
      public void BeginArrayNode( long length ) {
         EnsureRoot();
         _json.WritePropertyName( ContentKey );
         _json.WriteStartArray();
         _isArray.Push( true );
         _unnamed.Push( 0 );
      }

      public void EndArrayNode() {
         _json.WriteEndArray();
         _isArray.Pop();
         _unnamed.Pop();
      }

      public void WritePrimitiveArray<T>( T[] array ) where T : unmanaged {
         BeginArrayNode( array.Length );
         var serializer = Serializer.Get<T>();
         for( int i = 0; i < array.Length; i++ ) {
            serializer.WriteValue( null, array[i], this );
         }
         EndArrayNode();
      }

      public void WriteNull( string name ) {
         Name( name );
         _json.WriteNull();
      }

      public void WriteInternalReference( string name, int id ) {
         Name( name );
         _json.WriteStartObject();
         _json.WritePropertyName( InternalReferenceKey );
         _json.WriteValue( id );
         _json.WriteEndObject();
      }

      public void WriteExternalReference( string name, string id ) {
         Name( name );
         _json.WriteStartObject();
         _json.WritePropertyName( ExternalReferenceKey );
         _json.WriteValue( id );
         _json.WriteEndObject();
      }

      public void WriteString( string name, string value ) {
         Name( name );
         _json.WriteValue( value );
      }

      public void WriteChar( string name, char value ) {
         Name( name );
         _json.WriteValue( value.ToString() );
      }

      public void WriteGuid( string name, Guid value ) {
         Name( name );
         _json.WriteValue( value.ToString() );
      }

      public void WriteInt64( string name, long value ) {
         Name( name );
         _json.WriteValue( value );
      }

      public void WriteUInt64( string name, ulong value ) {
         Name( name );
         _json.WriteValue( value );
      }

      public void WriteSingle( string name, float value ) {
         Name( name );
         _json.WriteValue( value );
      }

      public void WriteDouble( string name, double value ) {
         Name( name );
         _json.WriteValue( value );
      }

      public void WriteDecimal( string name, decimal value ) {
         // As text, so no precision is lost on the way through a double.
         Name( name );
         _json.WriteValue( value.ToString( CultureInfo.InvariantCulture ) );
      }

      public void WriteBoolean( string name, bool value ) {
         Name( name );
         _json.WriteValue( value );
      }

      public void FlushToStream() {
         if( _closed ) {
            return;
         }
         EnsureRoot();
         while( _isArray.Count > 0 ) {
            if( _isArray.Pop() ) {
               _json.WriteEndArray();
            } else {
               _json.WriteEndObject();
            }
            _unnamed.Pop();
         }
         _closed = true;
         _json.Flush();
      }

      public void Dispose() {
         FlushToStream();
         _json.Close();
      }
   }

   internal sealed class JsonDataReader : IDataReader {
      const string TypeKey = "$type";
      const string IdKey = "$id";

      // An open container: the entries (name, value) still to read.
      sealed class Frame {
         public readonly List<KeyValuePair<string, JToken>> entries;
         public int index;
         public readonly bool isArray;

         public Frame( List<KeyValuePair<string, JToken>> entries, bool isArray ) {
            this.entries = entries;
            this.isArray = isArray;
         }
      }

      readonly Stack<Frame> _frames = new Stack<Frame>();
      int _currentNodeId = -1;

      internal JsonDataReader( Stream stream, DeserializationContext context ) {
         Context = context;
         using( var textReader = new StreamReader( stream, new UTF8Encoding( false ), true, 4096, true ) )
         using( var json = new JsonTextReader( textReader ) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double } ) {
            var root = JToken.ReadFrom( json ) as JObject;
            if( root == null ) {
               throw new InvalidDataException( "JSON data does not start with an object." );
            }
            _frames.Push( ObjectFrame( root ) );
         }
      }

      public DeserializationContext Context { get; set; }

      public int CurrentNodeId => _currentNodeId;

      static Frame ObjectFrame( JObject obj ) {
         var entries = new List<KeyValuePair<string, JToken>>();
         foreach( var property in obj.Properties() ) {
            if( property.Name == TypeKey || property.Name == IdKey ) {
               continue;
            }
            entries.Add( new KeyValuePair<string, JToken>( property.Name, property.Value ) );
         }
         return new Frame( entries, false );
      }

      static Frame ArrayFrame( JArray array ) {
         var entries = new List<KeyValuePair<string, JToken>>( array.Count );
         foreach( var item in array ) {
            entries.Add( new KeyValuePair<string, JToken>( null, item ) );
         }
         return new Frame( entries, true );
      }

      bool TryCurrent( out string name, out JToken token ) {
         var frame = _frames.Peek();
         if( frame.index >= frame.entries.Count ) {
            name = null;
            token = null;
            return false;
         }
         var entry = frame.entries[frame.index];
         name = entry.Key;
         token = entry.Value;
         return true;
      }

      void Advance() {
         _frames.Peek().index++;
      }

      public EntryType PeekEntry( out string name ) {
         if( !TryCurrent( out name, out var token ) ) {
            if( _frames.Count == 1 ) {
               return EntryType.EndOfStream;
            }
            return _frames.Peek().isArray ? EntryType.EndOfArray : EntryType.EndOfNode;
         }
         if( name != null && name.StartsWith( "$v", StringComparison.Ordinal ) ) {
            name = null;
         }
         switch( token.Type ) {
            case JTokenType.Null:
            case JTokenType.Undefined: return EntryType.Null;
            case JTokenType.Integer: return EntryType.Integer;
            case JTokenType.Float: return EntryType.FloatingPoint;
            case JTokenType.Boolean: return EntryType.Boolean;
            case JTokenType.String: return EntryType.String;
            case JTokenType.Array: return EntryType.StartOfArray;
            case JTokenType.Object:
               var obj = (JObject) token;
               if( obj.ContainsKey( JsonDataWriter.InternalReferenceKey ) ) {
                  return EntryType.InternalReference;
               }
               if( obj.ContainsKey( JsonDataWriter.ExternalReferenceKey ) ) {
                  return EntryType.ExternalReferenceByString;
               }
               return EntryType.StartOfNode;
            default: return EntryType.String;
         }
      }

      public bool EnterNode( out Type type, out string typeName ) {
         type = null;
         typeName = null;
         if( PeekEntry( out _ ) != EntryType.StartOfNode ) {
            SkipEntry();
            return false;
         }
         TryCurrent( out _, out var token );
         Advance();
         var obj = (JObject) token;
         typeName = (string) obj[TypeKey];
         type = TypeNames.GetType( typeName );
         var id = obj[IdKey];
         _currentNodeId = id != null && id.Type == JTokenType.Integer ? (int) id : -1;
         _frames.Push( ObjectFrame( obj ) );
         return true;
      }

      public bool ExitNode() {
         while( _frames.Count > 1 && _frames.Peek().isArray ) {
            _frames.Pop();
         }
         if( _frames.Count <= 1 ) {
            return false;
         }
         _frames.Pop();
         return true;
      }

      public bool EnterArray( out long length ) {
         if( PeekEntry( out _ ) != EntryType.StartOfArray ) {
            length = 0;
            SkipEntry();
            return false;
         }
         TryCurrent( out _, out var token );
         Advance();
         var frame = ArrayFrame( (JArray) token );
         length = frame.entries.Count;
         _frames.Push( frame );
         return true;
      }

      public bool ExitArray() {
         if( _frames.Count <= 1 || !_frames.Peek().isArray ) {
            return false;
         }
         _frames.Pop();
         return true;
      }

      public bool ReadPrimitiveArray<T>( out T[] array ) where T : unmanaged {
         if( !EnterArray( out long length ) ) {
            array = null;
            return false;
         }
         var serializer = Serializer.Get<T>();
         array = new T[length];
         for( long i = 0; i < length; i++ ) {
            array[i] = serializer.ReadValue( this );
         }
         ExitArray();
         return true;
      }

      public bool ReadNull() {
         bool isNull = PeekEntry( out _ ) == EntryType.Null;
         Advance();
         return isNull;
      }

      public bool ReadInternalReference( out int id ) {
         id = -1;
         if( PeekEntry( out _ ) != EntryType.InternalReference ) {
            SkipEntry();
            return false;
         }
         TryCurrent( out _, out var token );
         Advance();
         id = (int) token[JsonDataWriter.InternalReferenceKey];
         return true;
      }

      public bool ReadExternalReference( out string id ) {
         id = null;
         if( PeekEntry( out _ ) != EntryType.ExternalReferenceByString ) {
            SkipEntry();
            return false;
         }
         TryCurrent( out _, out var token );
         Advance();
         id = (string) token[JsonDataWriter.ExternalReferenceKey];
         return true;
      }

      // The next entry as a plain JSON value (advancing past it); null when it is a container.
      JValue TakeValue() {
         if( !TryCurrent( out _, out var token ) ) {
            return null;
         }
         Advance();
         return token as JValue;
      }

      public bool ReadString( out string value ) {
         var token = TakeValue();
         if( token == null || token.Type == JTokenType.Null ) {
            value = null;
            return false;
         }
         value = token.Type == JTokenType.Float ? ((double) token).ToString( "R", CultureInfo.InvariantCulture ) : Convert.ToString( token.Value, CultureInfo.InvariantCulture );
         return true;
      }

      public bool ReadChar( out char value ) {
         var token = TakeValue();
         if( token != null && token.Type == JTokenType.String ) {
            var s = (string) token;
            value = s.Length > 0 ? s[0] : default;
            return true;
         }
         if( token != null && token.Type == JTokenType.Integer ) {
            value = (char) (long) token;
            return true;
         }
         value = default;
         return false;
      }

      public bool ReadGuid( out Guid value ) {
         var token = TakeValue();
         if( token != null && token.Type == JTokenType.String ) {
            return Guid.TryParse( (string) token, out value );
         }
         value = default;
         return false;
      }

      public bool ReadInt64( out long value ) {
         var token = TakeValue();
         value = 0;
         if( token == null ) {
            return false;
         }
         switch( token.Type ) {
            case JTokenType.Integer:
               value = token.Value is BigInteger big ? unchecked((long) (ulong) big) : Convert.ToInt64( token.Value, CultureInfo.InvariantCulture );
               return true;
            case JTokenType.Float:
               value = (long) (double) token;
               return true;
            case JTokenType.Boolean:
               value = (bool) token ? 1 : 0;
               return true;
            case JTokenType.String:
               return long.TryParse( (string) token, NumberStyles.Integer, CultureInfo.InvariantCulture, out value );
         }
         return false;
      }

      public bool ReadUInt64( out ulong value ) {
         var token = TakeValue();
         value = 0;
         if( token == null ) {
            return false;
         }
         switch( token.Type ) {
            case JTokenType.Integer:
               value = token.Value is BigInteger big ? (ulong) big : unchecked((ulong) Convert.ToInt64( token.Value, CultureInfo.InvariantCulture ));
               return true;
            case JTokenType.Float:
               value = (ulong) (double) token;
               return true;
            case JTokenType.Boolean:
               value = (bool) token ? 1ul : 0ul;
               return true;
            case JTokenType.String:
               return ulong.TryParse( (string) token, NumberStyles.Integer, CultureInfo.InvariantCulture, out value );
         }
         return false;
      }

      public bool ReadDouble( out double value ) {
         var token = TakeValue();
         value = 0;
         if( token == null ) {
            return false;
         }
         switch( token.Type ) {
            case JTokenType.Integer:
            case JTokenType.Float:
               value = Convert.ToDouble( token.Value, CultureInfo.InvariantCulture );
               return true;
            case JTokenType.Boolean:
               value = (bool) token ? 1 : 0;
               return true;
            case JTokenType.String:
               // Newtonsoft writes NaN and the infinities as text.
               return double.TryParse( (string) token, NumberStyles.Float, CultureInfo.InvariantCulture, out value );
         }
         return false;
      }

      public bool ReadDecimal( out decimal value ) {
         var token = TakeValue();
         value = 0;
         if( token == null ) {
            return false;
         }
         switch( token.Type ) {
            case JTokenType.Integer:
            case JTokenType.Float:
               value = Convert.ToDecimal( token.Value, CultureInfo.InvariantCulture );
               return true;
            case JTokenType.String:
               return decimal.TryParse( (string) token, NumberStyles.Float, CultureInfo.InvariantCulture, out value );
         }
         return false;
      }

      public bool ReadBoolean( out bool value ) {
         var token = TakeValue();
         value = false;
         if( token == null ) {
            return false;
         }
         switch( token.Type ) {
            case JTokenType.Boolean:
               value = (bool) token;
               return true;
            case JTokenType.Integer:
               value = Convert.ToInt64( token.Value, CultureInfo.InvariantCulture ) != 0;
               return true;
            case JTokenType.String:
               return bool.TryParse( (string) token, out value );
         }
         return false;
      }

      public void SkipEntry() {
         if( TryCurrent( out _, out _ ) ) {
            Advance();
         }
      }

      public void Dispose() {
         _frames.Clear();
      }
   }
}

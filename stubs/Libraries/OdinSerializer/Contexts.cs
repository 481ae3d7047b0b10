// Stand-in for OdinSerializer's serialization and deserialization contexts: the internal
// reference ids of one stream (shared and cyclic references) and the resolver of references to
// outside objects by string id.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace OdinSerializer {
   /// <summary>
   /// Resolves objects that are kept outside the stream and written as a string id. Resolvers
   /// chain through NextResolver.
   /// </summary>
   public interface IExternalStringReferenceResolver {
      IExternalStringReferenceResolver NextResolver { get; set; }
      bool TryResolveReference( string id, out object value );
      bool CanReference( object value, out string id );
   }

   public sealed class SerializationContext {
      readonly Dictionary<object, int> _internalIds = new Dictionary<object, int>( ReferenceEqualityComparer.Instance );
      int _nextId;

      public IExternalStringReferenceResolver StringReferenceResolver { get; set; }

      /// <summary>Forgets every object written so far, so ids start again at 0.</summary>
      public void ResetInternalReferences() {
         _internalIds.Clear();
         _nextId = 0;
      }

      /// <summary>Gives a new object its id (true), or returns the id it already has (false).</summary>
      internal bool TryRegisterInternalReference( object value, out int id ) {
         if( _internalIds.TryGetValue( value, out id ) ) {
            return false;
         }
         id = _nextId++;
         _internalIds.Add( value, id );
         return true;
      }

      internal bool TryRegisterExternalReference( object value, out string id ) {
         for( var resolver = StringReferenceResolver; resolver != null; resolver = resolver.NextResolver ) {
            if( resolver.CanReference( value, out id ) ) {
               return true;
            }
         }
         id = null;
         return false;
      }
   }

   public sealed class DeserializationContext {
      readonly Dictionary<int, object> _internalReferences = new Dictionary<int, object>();

      public IExternalStringReferenceResolver StringReferenceResolver { get; set; }

      public void ResetInternalReferences() {
         _internalReferences.Clear();
      }

      internal void RegisterInternalReference( int id, object value ) {
         _internalReferences[id] = value;
      }

      internal object GetInternalReference( int id ) {
         return _internalReferences.TryGetValue( id, out var value ) ? value : null;
      }

      internal object GetExternalObject( string id ) {
         for( var resolver = StringReferenceResolver; resolver != null; resolver = resolver.NextResolver ) {
            if( resolver.TryResolveReference( id, out var value ) ) {
               return value;
            }
         }
         return null;
      }
   }
}

// Stand-in for OdinSerializer's data formats and stream entry kinds.
namespace OdinSerializer {
   public enum DataFormat {
      Binary = 0,
      JSON = 1,
   }

   /// <summary>The kind of the next entry of a serialized stream.</summary>
   public enum EntryType : byte {
      Invalid = 0,
      String,
      Guid,
      Integer,
      FloatingPoint,
      Boolean,
      Null,
      StartOfNode,
      EndOfNode,
      InternalReference,
      StartOfArray,
      EndOfArray,
      PrimitiveArray,
      EndOfStream,
      ExternalReferenceByString,
   }
}

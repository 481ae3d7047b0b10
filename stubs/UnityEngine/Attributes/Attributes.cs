// Stand-in for the Unity engine: the attributes that scripts put on their classes and fields
// (serialization, inspector layout, component requirements, start-up methods).
using System;

namespace UnityEngine {
   [AttributeUsage( AttributeTargets.Field, Inherited = true, AllowMultiple = false )]
   public sealed class SerializeField : Attribute { }

   /// <summary>
   /// Unity declares PropertyAttribute abstract, but in this stub it is a plain class, so it can be
   /// created and put on a field directly.
   /// </summary>
   [AttributeUsage( AttributeTargets.Field, Inherited = true, AllowMultiple = false )]
   public class PropertyAttribute : Attribute {
      public int order { get; set; }
   }

   // also put on properties and methods (interface members) as a note for the reader
   [AttributeUsage( AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, Inherited = true, AllowMultiple = false )]
   public class TooltipAttribute : PropertyAttribute {
      public readonly string tooltip;
      public TooltipAttribute( string tooltip ){ this.tooltip = tooltip; }
   }

   [AttributeUsage( AttributeTargets.Field, Inherited = true, AllowMultiple = true )]
   public class HeaderAttribute : PropertyAttribute {
      public readonly string header;
      public HeaderAttribute( string header ){ this.header = header; }
   }

   [AttributeUsage( AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true, AllowMultiple = true )]
   public class SpaceAttribute : PropertyAttribute {
      public readonly float height;
      public SpaceAttribute(){ height = 8f; }
      public SpaceAttribute( float height ){ this.height = height; }
   }

   /// <summary>
   /// This stub gives RangeAttribute no AttributeUsage, so it may go on any target; Unity limits it
   /// to fields.
   /// </summary>
   public sealed class RangeAttribute : PropertyAttribute {
      public readonly float min;
      public readonly float max;
      public RangeAttribute( float min, float max ){ this.min = min; this.max = max; }
   }

   [AttributeUsage( AttributeTargets.Field, Inherited = true, AllowMultiple = false )]
   public sealed class HideInInspector : Attribute { }

   [AttributeUsage( AttributeTargets.Class, Inherited = false )]
   public sealed class CreateAssetMenuAttribute : Attribute {
      public string menuName { get; set; }
      public string fileName { get; set; }
      public int order { get; set; }
   }

   [AttributeUsage( AttributeTargets.Class, AllowMultiple = true, Inherited = true )]
   public sealed class RequireComponent : Attribute {
      public Type m_Type0;
      public Type m_Type1;
      public Type m_Type2;
      public RequireComponent( Type requiredComponent ){ m_Type0 = requiredComponent; }
      public RequireComponent( Type requiredComponent, Type requiredComponent2 ){ m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
      public RequireComponent( Type requiredComponent, Type requiredComponent2, Type requiredComponent3 ){ m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
   }

   [AttributeUsage( AttributeTargets.Class, Inherited = false )]
   public sealed class DisallowMultipleComponent : Attribute { }

   public enum RuntimeInitializeLoadType {
      AfterSceneLoad = 0, BeforeSceneLoad = 1, AfterAssembliesLoaded = 2, BeforeSplashScreen = 3, SubsystemRegistration = 4
   }

   // the Player calls these static methods at start-up, in the order of their load type
   [AttributeUsage( AttributeTargets.Method, AllowMultiple = false )]
   public class RuntimeInitializeOnLoadMethodAttribute : Scripting.PreserveAttribute {
      public RuntimeInitializeLoadType loadType { get; private set; }
      public RuntimeInitializeOnLoadMethodAttribute(){ loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
      public RuntimeInitializeOnLoadMethodAttribute( RuntimeInitializeLoadType loadType ){ this.loadType = loadType; }
   }
}

namespace UnityEngine.Scripting {
   [AttributeUsage( AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, Inherited = false )]
   public class PreserveAttribute : Attribute { }
}

namespace UnityEngine.Serialization {
   [AttributeUsage( AttributeTargets.Field, AllowMultiple = true, Inherited = false )]
   public class FormerlySerializedAsAttribute : Attribute {
      readonly string m_oldName;
      public FormerlySerializedAsAttribute( string oldName ){ m_oldName = oldName; }
      public string oldName => m_oldName;
   }
}

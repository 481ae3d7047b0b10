// Stand-in for the Unity engine: UnityEngine.LayerMask and the project's named layers. The engine's own layers
// have their usual numbers; a project layer gets the next free user layer (6..31) when it is first named.
using System.Collections.Generic;

namespace UnityEngine {
   public struct LayerMask {
      static readonly List<string> s_Names = new List<string>{ "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

      int m_Mask;

      public int value { get => m_Mask; set => m_Mask = value; }

      public static implicit operator int( LayerMask mask ) => mask.m_Mask;
      public static implicit operator LayerMask( int intVal ) => new LayerMask{ m_Mask = intVal };

      public static int NameToLayer( string layerName ){
         if( string.IsNullOrEmpty( layerName ) ) return -1;
         lock( s_Names ){
            int index = s_Names.IndexOf( layerName );
            if( index >= 0 ) return index;
            if( s_Names.Count >= 32 ) return -1;
            s_Names.Add( layerName );
            return s_Names.Count - 1;
         }
      }

      public static int GetMask( params string[] layerNames ){
         int mask = 0;
         foreach( string name in layerNames ){
            int layer = NameToLayer( name );
            if( layer != -1 ) mask |= 1 << layer;
         }
         return mask;
      }
   }
}

// Stand-in for the Unity engine: renderer components (Renderer, MeshRenderer, MeshFilter, LineRenderer), Light and
// ParticleSystem. Nothing is drawn or lit; the components keep what the game sets and give it back.
using System;
using UnityEngine.Rendering;

namespace UnityEngine {
   public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
   public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

   public class Renderer : Component {
      Material m_SharedMaterial;
      Material m_Instance;
      MaterialPropertyBlock m_PropertyBlock;

      public bool enabled { get; set; } = true;

      public Material sharedMaterial {
         get => m_SharedMaterial;
         set {
            m_SharedMaterial = value;
            m_Instance = null;
         }
      }

      // the renderer's own copy of its material, made the first time it is asked for
      public Material material {
         get {
            if( m_SharedMaterial == null ) return null;
            if( m_Instance == null ){
               m_Instance = new Material( m_SharedMaterial ){ name = m_SharedMaterial.name + " (Instance)" };
               m_SharedMaterial = m_Instance;
            }
            return m_Instance;
         }
         set {
            m_SharedMaterial = value;
            m_Instance = value;
         }
      }

      // the block's values are copied into the renderer (null clears them)
      public void SetPropertyBlock( MaterialPropertyBlock properties ){
         if( properties == null ){
            m_PropertyBlock = null;
            return;
         }
         m_PropertyBlock ??= new MaterialPropertyBlock();
         m_PropertyBlock.m_Properties.CopyFrom( properties.m_Properties );
      }
   }

   public class MeshRenderer : Renderer {
   }

   public sealed class MeshFilter : Component {
      public Mesh sharedMesh { get; set; }
   }

   public sealed class LineRenderer : Renderer {
      Vector3[] m_Positions = Array.Empty<Vector3>();

      public bool useWorldSpace { get; set; } = true;
      public bool loop { get; set; }
      public Color startColor { get; set; } = Color.white;
      public Color endColor { get; set; } = Color.white;

      // more positions keep the old ones and add points at the origin
      public int positionCount {
         get => m_Positions.Length;
         set => Array.Resize( ref m_Positions, Math.Max( 0, value ) );
      }

      public void SetPosition( int index, Vector3 position ){
         if( index < 0 || index >= m_Positions.Length ) throw new ArgumentOutOfRangeException( nameof( index ), "LineRenderer.SetPosition index out of bounds!" );
         m_Positions[index] = position;
      }

      public Vector3 GetPosition( int index ){
         if( index < 0 || index >= m_Positions.Length ) throw new ArgumentOutOfRangeException( nameof( index ), "LineRenderer.GetPosition index out of bounds!" );
         return m_Positions[index];
      }

      // sets the first positions.Length positions (not more than positionCount)
      public void SetPositions( Vector3[] positions ){
         if( positions == null ) throw new ArgumentNullException( nameof( positions ) );
         Array.Copy( positions, m_Positions, Math.Min( positions.Length, m_Positions.Length ) );
      }
   }

   public sealed class Light : Behaviour {
      public LightType type { get; set; } = LightType.Point;
      public Color color { get; set; } = Color.white;
      public float intensity { get; set; } = 1f;
      public LightShadows shadows { get; set; } = LightShadows.None;
      public float shadowStrength { get; set; } = 1f;
      public LightShadowResolution shadowResolution { get; set; } = LightShadowResolution.FromQualitySettings;
   }

   public sealed class ParticleSystem : Component {
   }
}

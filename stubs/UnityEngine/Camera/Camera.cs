// Stand-in for the Unity engine: UnityEngine.Camera with real projection maths (nothing is drawn). The camera looks
// along its transform's forward axis; its view is fieldOfView (vertical, in degrees) or orthographicSize (half the
// height), its aspect that of the screen (Screen) or of its target texture. Screen points are in pixels from the
// lower left corner, viewport points 0..1, and the z of both is the distance in front of the camera.
using System.Collections.Generic;

namespace UnityEngine {
   public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

   public class Camera : Behaviour {
      // every camera made, in the order they were made (for Camera.main)
      static readonly List<Camera> s_Cameras = new List<Camera>();

      float m_Aspect = -1f;

      public Camera(){
         lock( s_Cameras ) s_Cameras.Add( this );
      }

      // the first enabled camera, on an active object tagged "MainCamera"
      public static Camera main {
         get {
            lock( s_Cameras ){
               s_Cameras.RemoveAll( c => c.m_Destroyed );
               foreach( Camera c in s_Cameras ){
                  if( c.isActiveAndEnabled && c.CompareTag( "MainCamera" ) ) return c;
               }
            }
            return null;
         }
      }

      public float fieldOfView { get; set; } = 60f;
      public float nearClipPlane { get; set; } = 0.3f;
      public float farClipPlane { get; set; } = 1000f;
      public bool orthographic { get; set; }
      public float orthographicSize { get; set; } = 5f;
      public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
      public int cullingMask { get; set; } = -1;
      public RenderTexture targetTexture { get; set; }

      public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
      public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

      // width / height of the view; set, it stays until the next ResetAspect
      public float aspect {
         get => m_Aspect > 0f ? m_Aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
         set => m_Aspect = value;
      }

      // world to camera space (OpenGL convention: the camera looks down -z)
      public Matrix4x4 worldToCameraMatrix {
         get {
            Matrix4x4 m = Matrix4x4.TRS( transform.position, transform.rotation, Vector3.one ).inverse;
            m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
            return m;
         }
      }

      public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

      // camera space to clip space
      internal Matrix4x4 Projection(){
         Matrix4x4 p = Matrix4x4.zero;
         float n = nearClipPlane, f = farClipPlane;
         if( orthographic ){
            float h = orthographicSize, w = h * aspect;
            p.m00 = 1f / w;
            p.m11 = 1f / h;
            p.m22 = -2f / ( f - n );
            p.m23 = -( f + n ) / ( f - n );
            p.m33 = 1f;
         } else {
            float cot = 1f / Mathf.Tan( fieldOfView * 0.5f * Mathf.Deg2Rad );
            p.m00 = cot / aspect;
            p.m11 = cot;
            p.m22 = -( f + n ) / ( f - n );
            p.m23 = -2f * f * n / ( f - n );
            p.m32 = -1f;
         }
         return p;
      }

      // ---------------- points ----------------

      public Vector3 WorldToViewportPoint( Vector3 position ){
         Vector3 cam = worldToCameraMatrix.MultiplyPoint3x4( position );
         Vector4 clip = Projection() * new Vector4( cam.x, cam.y, cam.z, 1f );
         float w = clip.w == 0f ? 1e-7f : clip.w;
         return new Vector3( clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -cam.z );
      }

      public Vector3 WorldToScreenPoint( Vector3 position ){
         Vector3 v = WorldToViewportPoint( position );
         return new Vector3( v.x * pixelWidth, v.y * pixelHeight, v.z );
      }

      public Vector3 ScreenToViewportPoint( Vector3 position ) =>
         new Vector3( pixelWidth > 0 ? position.x / pixelWidth : 0f, pixelHeight > 0 ? position.y / pixelHeight : 0f, position.z );

      // the camera-space point at a viewport point, distance in front of the camera
      Vector3 ViewportToCameraPoint( Vector3 viewport, float distance ){
         float x = viewport.x * 2f - 1f, y = viewport.y * 2f - 1f;
         if( orthographic ) return new Vector3( x * orthographicSize * aspect, y * orthographicSize, -distance );
         float tan = Mathf.Tan( fieldOfView * 0.5f * Mathf.Deg2Rad );
         return new Vector3( x * distance * tan * aspect, y * distance * tan, -distance );
      }

      public Vector3 ScreenToWorldPoint( Vector3 position ){
         Vector3 v = ScreenToViewportPoint( position );
         return cameraToWorldMatrix.MultiplyPoint3x4( ViewportToCameraPoint( v, position.z ) );
      }

      // ---------------- rays ----------------

      // from the near plane, through the viewport point
      public Ray ViewportPointToRay( Vector3 position ){
         Matrix4x4 toWorld = cameraToWorldMatrix;
         Vector3 origin = toWorld.MultiplyPoint3x4( ViewportToCameraPoint( position, nearClipPlane ) );
         Vector3 direction = orthographic ? transform.forward : origin - transform.position;
         return new Ray( origin, direction );
      }

      public Ray ScreenPointToRay( Vector3 pos ) => ViewportPointToRay( ScreenToViewportPoint( pos ) );

      // renders the camera's view into its target: nothing is drawn
      public void Render(){ }
   }

   public static class GeometryUtility {
      // the six planes of the camera's view (left, right, bottom, top, near, far), their normals pointing inwards
      public static Plane[] CalculateFrustumPlanes( Camera camera ){
         Matrix4x4 m = camera.Projection() * camera.worldToCameraMatrix;
         Vector4 r0 = Row( m, 0 ), r1 = Row( m, 1 ), r2 = Row( m, 2 ), r3 = Row( m, 3 );
         return new[]{ ToPlane( r3 + r0 ), ToPlane( r3 - r0 ), ToPlane( r3 + r1 ), ToPlane( r3 - r1 ), ToPlane( r3 + r2 ), ToPlane( r3 - r2 ) };
      }

      static Vector4 Row( Matrix4x4 m, int i ) => new Vector4( m[i, 0], m[i, 1], m[i, 2], m[i, 3] );

      static Plane ToPlane( Vector4 v ){
         Vector3 n = new Vector3( v.x, v.y, v.z );
         float length = n.magnitude;
         return new Plane( n / length, v.w / length );
      }

      // false only when the box lies wholly outside one of the planes
      public static bool TestPlanesAABB( Plane[] planes, Bounds bounds ){
         Vector3 c = bounds.center, e = bounds.extents;
         foreach( Plane p in planes ){
            Vector3 n = p.normal;
            float r = e.x * Mathf.Abs( n.x ) + e.y * Mathf.Abs( n.y ) + e.z * Mathf.Abs( n.z );
            if( Vector3.Dot( n, c ) + p.distance + r < 0f ) return false;
         }
         return true;
      }
   }
}

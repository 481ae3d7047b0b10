// Stand-in for the Unity engine: UnityEngine.Transform, the position, rotation and scale of a GameObject and
// its place in the hierarchy (parent, children, sibling order). World values follow from the local ones.
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine {
   public enum Space { World = 0, Self = 1 }

   public class Transform : Component, IEnumerable {
      internal Vector3 m_LocalPosition = Vector3.zero;
      internal Quaternion m_LocalRotation = Quaternion.identity;
      internal Vector3 m_LocalScale = Vector3.one;
      internal Transform m_Parent;
      internal readonly List<Transform> m_Children = new List<Transform>();
      // taken from one counter at each change of the local values or the parent: the newest stamp along a chain of
      // parents changes whenever any of them moves (the physics queries keep their matrices until it does)
      static long s_Stamp;
      internal long m_Stamp = Interlocked.Increment( ref s_Stamp );

      protected Transform(){ }

      // the colliders that this transform places (its own and those below it): a move makes them work out their world
      // boxes again (Collider.PlaceBox fills it)
      internal HashSet<Collider> m_Colliders;

      internal void Moved(){
         m_Stamp = Interlocked.Increment( ref s_Stamp );
         HashSet<Collider> colliders = m_Colliders;
         if( colliders == null ) return;
         lock( colliders ){
            foreach( Collider c in colliders ) c.BoxChanged();
         }
      }

      internal long NewestStamp(){
         long newest = 0;
         for( Transform t = this; t != null; t = t.m_Parent ) newest = System.Math.Max( newest, t.m_Stamp );
         return newest;
      }

      // ---------------- local values ----------------

      public Vector3 localPosition {
         get => m_LocalPosition;
         set { m_LocalPosition = value; Moved(); }
      }

      public Quaternion localRotation {
         get => m_LocalRotation;
         set { m_LocalRotation = value.normalized; Moved(); }
      }

      public Vector3 localScale {
         get => m_LocalScale;
         set { m_LocalScale = value; Moved(); }
      }

      // ---------------- world values ----------------

      // brings the local values up to date before the world values are read (a root canvas drawn by a camera
      // stands in front of the camera: RectTransform)
      internal virtual void Follow(){ }

      public Vector3 position {
         get { Follow(); return m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4( m_LocalPosition ); }
         set => localPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4( value );
      }

      public Quaternion rotation {
         get { Follow(); return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
         set => localRotation = m_Parent == null ? value : Quaternion.Inverse( m_Parent.rotation ) * value;
      }

      public Vector3 eulerAngles {
         get => rotation.eulerAngles;
         set => rotation = Quaternion.Euler( value );
      }

      public Vector3 lossyScale {
         get { Follow(); return m_Parent == null ? m_LocalScale : Vector3.Scale( m_Parent.lossyScale, m_LocalScale ); }
      }

      public Vector3 right => rotation * Vector3.right;

      public Vector3 forward {
         get => rotation * Vector3.forward;
         set => rotation = Quaternion.LookRotation( value );
      }

      public Matrix4x4 localToWorldMatrix {
         get {
            Follow();
            Matrix4x4 local = Matrix4x4.TRS( m_LocalPosition, m_LocalRotation, m_LocalScale );
            return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
         }
      }

      public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

      public void SetPositionAndRotation( Vector3 position, Quaternion rotation ){
         this.position = position;
         this.rotation = rotation;
      }

      public void SetLocalPositionAndRotation( Vector3 localPosition, Quaternion localRotation ){
         this.localPosition = localPosition;
         this.localRotation = localRotation;
      }

      public Vector3 TransformPoint( Vector3 position ) => localToWorldMatrix.MultiplyPoint3x4( position );
      public Vector3 InverseTransformPoint( Vector3 position ) => worldToLocalMatrix.MultiplyPoint3x4( position );

      public void Rotate( Vector3 eulers, Space relativeTo ){
         Quaternion q = Quaternion.Euler( eulers );
         if( relativeTo == Space.Self ) localRotation = m_LocalRotation * q;
         else rotation = q * rotation;
      }

      // ---------------- hierarchy ----------------

      public Transform parent {
         get => m_Parent;
         set => SetParent( value, true );
      }

      public Transform root {
         get {
            Transform t = this;
            while( t.m_Parent != null ) t = t.m_Parent;
            return t;
         }
      }

      public int childCount => m_Children.Count;

      public Transform GetChild( int index ){
         if( index < 0 || index >= m_Children.Count ) throw new UnityException( "Transform child out of bounds" );
         return m_Children[index];
      }

      public void SetParent( Transform parent ) => SetParent( parent, true );

      public void SetParent( Transform p, bool worldPositionStays ){
         ThrowIfDestroyed();
         if( p == (object)m_Parent ) return;
         for( Transform t = p; t != null; t = t.m_Parent ){
            if( t == (object)this ){
               Debug.LogError( "Cannot make a GameObject a child of itself or of its own children." );
               return;
            }
         }
         Vector3 worldPosition = position;
         Quaternion worldRotation = rotation;
         Vector3 worldScale = lossyScale;
         bool wasActive = m_GameObject.activeInHierarchy;

         SetParentInternal( p );
         if( worldPositionStays ){
            rotation = worldRotation;
            position = worldPosition;
            if( p == null ){
               m_LocalScale = worldScale;
               Moved();
            } else {
               Vector3 ps = p.lossyScale;
               m_LocalScale = new Vector3( ps.x == 0f ? 0f : worldScale.x / ps.x, ps.y == 0f ? 0f : worldScale.y / ps.y, ps.z == 0f ? 0f : worldScale.z / ps.z );
               Moved();
            }
         }

         bool isActive = m_GameObject.activeInHierarchy;
         if( wasActive != isActive ) m_GameObject.PropagateActivation( isActive );
         if( !m_Destroyed ){
            foreach( MonoBehaviour mb in m_GameObject.GetComponentsInChildren<MonoBehaviour>( true ) ){
               if( mb.m_Awoken ) mb.CallMessage( "OnTransformParentChanged" );
            }
         }
      }

      // moves the transform under another parent (as its last child) without any other effect
      internal void SetParentInternal( Transform p ){
         m_Parent?.m_Children.Remove( this );
         m_Parent = p;
         p?.m_Children.Add( this );
         Moved();
      }

      // this transform takes the place of another one of its GameObject (a RectTransform replacing the Transform)
      internal void TakeOver( Transform old ){
         m_LocalPosition = old.m_LocalPosition;
         m_LocalRotation = old.m_LocalRotation;
         m_LocalScale = old.m_LocalScale;
         m_Parent = old.m_Parent;
         if( m_Parent != null ) m_Parent.m_Children[m_Parent.m_Children.IndexOf( old )] = this;
         m_Children.AddRange( old.m_Children );
         foreach( Transform child in m_Children ) child.m_Parent = this;
         old.m_Children.Clear();
         old.m_Parent = null;
         m_Colliders = old.m_Colliders;
         Moved();
      }

      public bool IsChildOf( Transform parent ){
         for( Transform t = this; t != null; t = t.m_Parent ){
            if( t == parent ) return true;
         }
         return false;
      }

      public int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.m_Children.IndexOf( this );

      public void SetSiblingIndex( int index ){
         if( m_Parent == null ) return;
         List<Transform> siblings = m_Parent.m_Children;
         siblings.Remove( this );
         siblings.Insert( Mathf.Clamp( index, 0, siblings.Count ), this );
      }

      public void SetAsFirstSibling() => SetSiblingIndex( 0 );

      public void SetAsLastSibling(){
         if( m_Parent != null ) SetSiblingIndex( m_Parent.m_Children.Count - 1 );
      }

      // a child by name, or by a path of names ("Child/Grandchild"; ".." is the parent)
      public Transform Find( string n ){
         if( n == null ) return null;
         Transform current = this;
         foreach( string part in n.Split( '/' ) ){
            if( part == "" ) continue;
            if( part == ".." ){
               current = current.m_Parent;
            } else {
               Transform next = null;
               foreach( Transform child in current.m_Children ){
                  if( child.m_GameObject.m_Name == part ){
                     next = child;
                     break;
                  }
               }
               current = next;
            }
            if( current == null ) return null;
         }
         return current;
      }

      // the children, in sibling order (foreach over a transform)
      public IEnumerator GetEnumerator(){
         for( int i = 0; i < m_Children.Count; i++ ) yield return m_Children[i];
      }
   }
}
// Stand-in for the Unity engine: UnityEngine.Mesh, kept in memory. A mesh is filled either the simple way
// (vertices, normals, triangles) or through its vertex and index buffers (a vertex layout and raw vertex data);
// either way its positions and triangles read back, and its vertex data reads back through MeshData.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Unity.Collections;
using UnityEngine.Rendering;

namespace UnityEngine {
   public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

   public sealed class Mesh : Object {
      // the simple way
      Vector3[] m_Vertices = Array.Empty<Vector3>();
      Vector3[] m_Normals;
      Vector4[] m_Tangents;
      // the vertex buffers (null: the mesh is filled the simple way)
      VertexAttributeDescriptor[] m_Layout;
      byte[][] m_Streams;
      int m_VertexCount;

      int[] m_Indices = Array.Empty<int>();
      IndexFormat m_IndexFormat = IndexFormat.UInt16;
      readonly List<SubMeshDescriptor> m_SubMeshes = new List<SubMeshDescriptor>{ new SubMeshDescriptor( 0, 0 ) };
      bool m_Readable = true;

      public Mesh(){ }

      Bounds m_Bounds;
      public Bounds bounds {
         get => m_Bounds;
         set { m_Bounds = value; Collider.ShapesChanged(); }
      }
      public int vertexCount => m_Layout != null ? m_VertexCount : m_Vertices.Length;

      bool CheckReadable( string what ){
         if( m_Readable ) return true;
         Debug.LogError( "Not allowed to access " + what + " on mesh '" + name + "' (isReadable is false; Read/Write must be enabled in import settings)" );
         return false;
      }

      public Vector3[] vertices {
         get {
            if( !CheckReadable( "vertices" ) ) return Array.Empty<Vector3>();
            return m_Layout != null ? ReadPositions() : (Vector3[])m_Vertices.Clone();
         }
         set {
            Vector3[] v = value ?? Array.Empty<Vector3>();
            if( m_Layout != null ){
               // back to the simple way
               m_Layout = null;
               m_Streams = null;
               m_Normals = null;
               m_Tangents = null;
            }
            if( m_Normals != null && m_Normals.Length != v.Length ) m_Normals = null;
            if( m_Tangents != null && m_Tangents.Length != v.Length ) m_Tangents = null;
            m_Vertices = (Vector3[])v.Clone();
            Changed();
            RecalculateBounds();
         }
      }

      public Vector3[] normals {
         get {
            if( !CheckReadable( "normals" ) ) return Array.Empty<Vector3>();
            return m_Normals != null ? (Vector3[])m_Normals.Clone() : Array.Empty<Vector3>();
         }
         set {
            if( value != null && value.Length != 0 && value.Length != vertexCount ){
               Debug.LogError( "Mesh.normals is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array." );
               return;
            }
            m_Normals = value == null || value.Length == 0 ? null : (Vector3[])value.Clone();
         }
      }

      // the indices of all triangle sub-meshes, each with its base vertex added
      public int[] triangles {
         get {
            if( !CheckReadable( "triangles" ) ) return Array.Empty<int>();
            List<int> result = new List<int>();
            foreach( SubMeshDescriptor sm in m_SubMeshes ){
               if( sm.topology != MeshTopology.Triangles ) continue;
               for( int i = 0; i < sm.indexCount; i++ ) result.Add( m_Indices[sm.indexStart + i] + sm.baseVertex );
            }
            return result.ToArray();
         }
         set {
            int[] t = value ?? Array.Empty<int>();
            if( t.Length % 3 != 0 ){
               Debug.LogError( "Failed setting triangles. The number of supplied triangle indices must be a multiple of 3." );
               return;
            }
            foreach( int i in t ){
               if( i < 0 || i >= vertexCount ){
                  Debug.LogError( "Failed setting triangles. Some indices are referencing out of bounds vertices." );
                  return;
               }
            }
            m_Indices = (int[])t.Clone();
            Changed();
            if( vertexCount > 65535 ) m_IndexFormat = IndexFormat.UInt32;
            m_SubMeshes.Clear();
            m_SubMeshes.Add( new SubMeshDescriptor( 0, t.Length ){ bounds = bounds } );
         }
      }

      public int subMeshCount {
         get => m_SubMeshes.Count;
         set {
            if( value < 0 ) throw new ArgumentException( "subMeshCount can't be negative" );
            while( m_SubMeshes.Count > value ) m_SubMeshes.RemoveAt( m_SubMeshes.Count - 1 );
            while( m_SubMeshes.Count < value ) m_SubMeshes.Add( new SubMeshDescriptor( 0, 0 ) );
            Changed();
         }
      }

      public void RecalculateBounds(){
         Vector3[] v = m_Layout != null ? ReadPositions() : m_Vertices;
         if( v.Length == 0 ){
            bounds = default;
            return;
         }
         Vector3 min = v[0], max = v[0];
         foreach( Vector3 p in v ){
            min = Vector3.Min( min, p );
            max = Vector3.Max( max, p );
         }
         Bounds b = default;
         b.SetMinMax( min, max );
         bounds = b;
      }

      // each vertex gets the normalized sum of the normals of the triangles around it, weighted by their area
      public void RecalculateNormals(){
         Vector3[] v = m_Layout != null ? ReadPositions() : m_Vertices;
         int[] t = triangles;
         Vector3[] n = new Vector3[v.Length];
         for( int i = 0; i + 2 < t.Length; i += 3 ){
            Vector3 face = Vector3.Cross( v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]] );
            n[t[i]] += face;
            n[t[i + 1]] += face;
            n[t[i + 2]] += face;
         }
         for( int i = 0; i < n.Length; i++ ) n[i] = n[i].normalized;
         m_Normals = n;
      }

      // without texture coordinates the tangents follow the x axis, orthogonal to the normal
      public void RecalculateTangents(){
         // Unity derives tangents from the normals and the first texture coordinates, but this
         // stub keeps no texture coordinates. It projects the x axis off each normal, so a normal
         // (0,0,1) gives the tangent (1,0,0,1). A normal along x leaves nearly nothing of the x
         // axis, so it projects the z axis instead: (1,0,0) gives (0,0,1,1). With no normals at
         // all, every tangent is (1,0,0,1).
         Vector3[] n = m_Normals ?? new Vector3[vertexCount];
         Vector4[] tangents = new Vector4[n.Length];
         for( int i = 0; i < n.Length; i++ ){
            Vector3 t = Vector3.right - n[i] * Vector3.Dot( n[i], Vector3.right );
            if( t.sqrMagnitude < 1e-12f ) t = Vector3.forward - n[i] * Vector3.Dot( n[i], Vector3.forward );
            t = t.normalized;
            tangents[i] = new Vector4( t.x, t.y, t.z, 1f );
         }
         m_Tangents = tangents;
      }

      // ---------------- the vertex and index buffers ----------------

      public void SetVertexBufferParams( int vertexCount, params VertexAttributeDescriptor[] attributes ){
         if( vertexCount < 0 ) throw new ArgumentException( "vertexCount can't be negative" );
         if( attributes == null || attributes.Length == 0 ) throw new ArgumentException( "A vertex layout needs at least one attribute" );
         m_Layout = (VertexAttributeDescriptor[])attributes.Clone();
         m_VertexCount = vertexCount;
         int streams = 0;
         foreach( VertexAttributeDescriptor a in m_Layout ) streams = Math.Max( streams, a.stream + 1 );
         m_Streams = new byte[streams][];
         for( int s = 0; s < streams; s++ ) m_Streams[s] = new byte[Stride( m_Layout, s ) * vertexCount];
         m_Vertices = Array.Empty<Vector3>();
         m_Normals = null;
         m_Tangents = null;
         Changed();
      }

      public void SetVertexBufferData<T>( T[] data, int dataStart, int meshBufferStart, int count, int stream = 0, MeshUpdateFlags flags = MeshUpdateFlags.Default ) where T : struct =>
         WriteVertices( MemoryMarshal.AsBytes( new ReadOnlySpan<T>( data, dataStart, count ) ), meshBufferStart, count, stream );

      public void SetVertexBufferData<T>( List<T> data, int dataStart, int meshBufferStart, int count, int stream = 0, MeshUpdateFlags flags = MeshUpdateFlags.Default ) where T : struct =>
         WriteVertices( MemoryMarshal.AsBytes( CollectionsMarshal.AsSpan( data ).Slice( dataStart, count ) ), meshBufferStart, count, stream );

      public void SetVertexBufferData<T>( NativeArray<T> data, int dataStart, int meshBufferStart, int count, int dataStreamIndex = 0, MeshUpdateFlags flags = MeshUpdateFlags.Default ) where T : struct =>
         SetVertexBufferData( data.ToArray(), dataStart, meshBufferStart, count, dataStreamIndex, flags );

      void WriteVertices( ReadOnlySpan<byte> bytes, int meshBufferStart, int count, int stream ){
         if( m_Layout == null ) throw new InvalidOperationException( "SetVertexBufferData: call SetVertexBufferParams first" );
         if( stream < 0 || stream >= m_Streams.Length ) throw new ArgumentOutOfRangeException( nameof( stream ) );
         int stride = Stride( m_Layout, stream );
         if( count > 0 && bytes.Length != stride * count ) throw new ArgumentException( "SetVertexBufferData: the data's element size (" + bytes.Length / count + ") does not match the vertex layout's stride (" + stride + ")" );
         if( meshBufferStart < 0 || meshBufferStart + count > m_VertexCount ) throw new ArgumentOutOfRangeException( nameof( meshBufferStart ), "SetVertexBufferData: the range is outside the vertex buffer" );
         bytes.CopyTo( new Span<byte>( m_Streams[stream], meshBufferStart * stride, count * stride ) );
         Changed();
      }

      public void SetIndexBufferParams( int indexCount, IndexFormat format ){
         if( indexCount < 0 ) throw new ArgumentException( "indexCount can't be negative" );
         Array.Resize( ref m_Indices, indexCount );
         m_IndexFormat = format;
         Changed();
      }

      public void SetIndexBufferData<T>( T[] data, int dataStart, int meshBufferStart, int count, MeshUpdateFlags flags = MeshUpdateFlags.Default ) where T : struct =>
         WriteIndices( new ReadOnlySpan<T>( data, dataStart, count ), meshBufferStart, count, flags );

      public void SetIndexBufferData<T>( List<T> data, int dataStart, int meshBufferStart, int count, MeshUpdateFlags flags = MeshUpdateFlags.Default ) where T : struct =>
         WriteIndices( CollectionsMarshal.AsSpan( data ).Slice( dataStart, count ), meshBufferStart, count, flags );

      void WriteIndices<T>( ReadOnlySpan<T> data, int meshBufferStart, int count, MeshUpdateFlags flags ) where T : struct {
         if( meshBufferStart < 0 || meshBufferStart + count > m_Indices.Length ) throw new ArgumentOutOfRangeException( nameof( meshBufferStart ), "SetIndexBufferData: the range is outside the index buffer" );
         int size = m_IndexFormat == IndexFormat.UInt32 ? 4 : 2;
         ReadOnlySpan<byte> bytes = MemoryMarshal.AsBytes( data );
         if( count > 0 && bytes.Length != size * count ) throw new ArgumentException( "SetIndexBufferData: the data's element size does not match the index format " + m_IndexFormat );
         for( int i = 0; i < count; i++ ){
            int index = size == 4 ? MemoryMarshal.Read<int>( bytes.Slice( i * 4 ) ) : MemoryMarshal.Read<ushort>( bytes.Slice( i * 2 ) );
            if( ( flags & MeshUpdateFlags.DontValidateIndices ) == 0 && ( index < 0 || index >= vertexCount ) ){
               throw new ArgumentException( "SetIndexBufferData: index " + index + " is out of the vertex range (0.." + ( vertexCount - 1 ) + ")" );
            }
            m_Indices[meshBufferStart + i] = index;
         }
         Changed();
      }

      public void SetSubMesh( int index, SubMeshDescriptor desc, MeshUpdateFlags flags = MeshUpdateFlags.Default ){
         Changed();
         if( index < 0 || index >= m_SubMeshes.Count ) throw new ArgumentOutOfRangeException( nameof( index ), "SetSubMesh: index " + index + " is out of the sub-mesh range" );
         if( desc.indexStart < 0 || desc.indexCount < 0 || desc.indexStart + desc.indexCount > m_Indices.Length ) throw new ArgumentException( "SetSubMesh: the index range is outside the index buffer" );
         if( ( flags & MeshUpdateFlags.DontRecalculateBounds ) == 0 ){
            // the sub-mesh's vertex range and bounds, from the indices it uses
            Vector3[] v = m_Layout != null ? ReadPositions() : m_Vertices;
            int first = int.MaxValue, last = -1;
            Vector3 min = default, max = default;
            for( int i = 0; i < desc.indexCount; i++ ){
               int vi = m_Indices[desc.indexStart + i] + desc.baseVertex;
               if( vi < 0 || vi >= v.Length ) continue;
               if( last < 0 ){ min = max = v[vi]; }
               min = Vector3.Min( min, v[vi] );
               max = Vector3.Max( max, v[vi] );
               first = Math.Min( first, vi );
               last = Math.Max( last, vi );
            }
            Bounds b = default;
            if( last >= 0 ){
               b.SetMinMax( min, max );
               desc.firstVertex = first;
               desc.vertexCount = last - first + 1;
            }
            desc.bounds = b;
            m_SubMeshes[index] = desc;
            Bounds all = default;
            bool any = false;
            foreach( SubMeshDescriptor sm in m_SubMeshes ){
               if( sm.vertexCount == 0 ) continue;
               if( !any ) all = sm.bounds; else all.Encapsulate( sm.bounds );
               any = true;
            }
            bounds = all;
         } else {
            m_SubMeshes[index] = desc;
         }
      }

      // the data goes to the GPU; markNoLongerReadable drops the copy that scripts read
      public void UploadMeshData( bool markNoLongerReadable ){
         // Unlike Unity, nothing is uploaded here, and false does nothing. True only marks the
         // mesh unreadable, after which vertices, normals and triangles log an error and return
         // empty arrays.
         if( markNoLongerReadable ) m_Readable = false;
      }

      // the positions and triangles that colliders test (read whether or not the mesh is readable), kept until the
      // mesh changes
      Vector3[] m_GeometryVertices;
      int[] m_GeometryTriangles;

      internal void GetGeometry( out Vector3[] positions, out int[] tris, out Bounds meshBounds ){
         if( m_GeometryVertices == null ){
            bool readable = m_Readable;
            m_Readable = true;
            m_GeometryVertices = m_Layout != null ? ReadPositions() : m_Vertices;
            m_GeometryTriangles = triangles;
            m_Readable = readable;
         }
         positions = m_GeometryVertices;
         tris = m_GeometryTriangles;
         meshBounds = bounds;
      }

      void Changed(){
         m_GeometryVertices = null;
         m_GeometryTriangles = null;
      }

      public static MeshDataArray AcquireReadOnlyMeshData( Mesh mesh ) => new MeshDataArray( new[]{ mesh } );

      // the vertex data of a stream: the raw buffer, or the simple way's arrays in the engine's layout
      // (position, normal, tangent)
      byte[] StreamBytes( int stream ){
         if( m_Layout != null ) return stream < m_Streams.Length ? (byte[])m_Streams[stream].Clone() : Array.Empty<byte>();
         if( stream != 0 ) return Array.Empty<byte>();
         int stride = 12 + ( m_Normals != null ? 12 : 0 ) + ( m_Tangents != null ? 16 : 0 );
         byte[] bytes = new byte[stride * m_Vertices.Length];
         Span<byte> span = bytes;
         for( int i = 0; i < m_Vertices.Length; i++ ){
            int o = i * stride;
            MemoryMarshal.Write( span.Slice( o ), in m_Vertices[i] );
            o += 12;
            if( m_Normals != null ){ MemoryMarshal.Write( span.Slice( o ), in m_Normals[i] ); o += 12; }
            if( m_Tangents != null ) MemoryMarshal.Write( span.Slice( o ), in m_Tangents[i] );
         }
         return bytes;
      }

      static int Stride( VertexAttributeDescriptor[] layout, int stream ){
         int stride = 0;
         foreach( VertexAttributeDescriptor a in layout ){
            if( a.stream == stream ) stride += FormatSize( a.format ) * a.dimension;
         }
         return stride;
      }

      static int FormatSize( VertexAttributeFormat format ) => format switch {
         VertexAttributeFormat.Float32 or VertexAttributeFormat.UInt32 or VertexAttributeFormat.SInt32 => 4,
         VertexAttributeFormat.Float16 or VertexAttributeFormat.UNorm16 or VertexAttributeFormat.SNorm16 or VertexAttributeFormat.UInt16 or VertexAttributeFormat.SInt16 => 2,
         _ => 1
      };

      // the positions, read from the vertex buffer through the layout
      Vector3[] ReadPositions(){
         Vector3[] result = new Vector3[m_VertexCount];
         int index = Array.FindIndex( m_Layout, a => a.attribute == VertexAttribute.Position );
         if( index < 0 ) return result;
         VertexAttributeDescriptor position = m_Layout[index];
         int offset = 0;
         for( int i = 0; i < index; i++ ){
            if( m_Layout[i].stream == position.stream ) offset += FormatSize( m_Layout[i].format ) * m_Layout[i].dimension;
         }
         byte[] data = m_Streams[position.stream];
         int stride = Stride( m_Layout, position.stream ), size = FormatSize( position.format ), dims = Math.Min( 3, position.dimension );
         for( int i = 0; i < m_VertexCount; i++ ){
            Vector3 p = default;
            for( int d = 0; d < dims; d++ ) p[d] = ReadComponent( data, i * stride + offset + d * size, position.format );
            result[i] = p;
         }
         return result;
      }

      static float ReadComponent( byte[] d, int o, VertexAttributeFormat format ) => format switch {
         VertexAttributeFormat.Float32 => BitConverter.ToSingle( d, o ),
         VertexAttributeFormat.Float16 => (float)BitConverter.ToHalf( d, o ),
         VertexAttributeFormat.UNorm8 => d[o] / 255f,
         VertexAttributeFormat.SNorm8 => Math.Max( (sbyte)d[o] / 127f, -1f ),
         VertexAttributeFormat.UNorm16 => BitConverter.ToUInt16( d, o ) / 65535f,
         VertexAttributeFormat.SNorm16 => Math.Max( BitConverter.ToInt16( d, o ) / 32767f, -1f ),
         VertexAttributeFormat.UInt8 => d[o],
         VertexAttributeFormat.SInt8 => (sbyte)d[o],
         VertexAttributeFormat.UInt16 => BitConverter.ToUInt16( d, o ),
         VertexAttributeFormat.SInt16 => BitConverter.ToInt16( d, o ),
         VertexAttributeFormat.UInt32 => BitConverter.ToUInt32( d, o ),
         _ => BitConverter.ToInt32( d, o )
      };

      // read-only snapshots of meshes' data
      public struct MeshDataArray : IDisposable {
         MeshData[] m_Data;

         internal MeshDataArray( Mesh[] meshes ){
            m_Data = new MeshData[meshes.Length];
            for( int i = 0; i < meshes.Length; i++ ) m_Data[i] = new MeshData( meshes[i] );
         }

         public MeshData this[int index] => m_Data[index];
         public void Dispose(){ m_Data = null; }
      }

      public struct MeshData {
         readonly Mesh m_Mesh;

         internal MeshData( Mesh mesh ){ m_Mesh = mesh; }

         // the stream's vertex data seen as T (T's size must be the stream's stride)
         public NativeArray<T> GetVertexData<T>( int stream = 0 ) where T : struct {
            byte[] bytes = m_Mesh.StreamBytes( stream );
            if( bytes.Length % System.Runtime.CompilerServices.Unsafe.SizeOf<T>() != 0 ) throw new ArgumentException( "GetVertexData: the type's size does not divide the stream's data" );
            return new NativeArray<T>( MemoryMarshal.Cast<byte, T>( bytes ).ToArray(), Allocator.None );
         }
      }
   }
}

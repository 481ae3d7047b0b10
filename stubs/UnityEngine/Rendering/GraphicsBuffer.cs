// Stand-in for the Unity engine: GPU buffers (GraphicsBuffer) and compute shaders. Nothing runs on a GPU: a buffer
// keeps the data set into it in memory and gives it back; a compute shader keeps its parameters, and dispatching
// it runs nothing.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine {
   public class GraphicsBuffer : IDisposable {
      [Flags]
      public enum Target { Vertex = 1, Index = 2, CopySource = 4, CopyDestination = 8, Structured = 16, Raw = 32, Append = 64, Counter = 128, IndirectArguments = 256, Constant = 512 }

      // the arguments of one indexed indirect draw, as the GPU reads them
      [StructLayout( LayoutKind.Sequential )]
      public struct IndirectDrawIndexedArgs {
         public const int size = 20;
         public uint indexCountPerInstance;
         public uint instanceCount;
         public uint startIndex;
         public uint baseVertexIndex;
         public uint startInstance;
      }

      byte[] m_Data;

      public GraphicsBuffer( Target target, int count, int stride ){
         if( count <= 0 ) throw new ArgumentException( "Attempting to create a zero length graphics buffer", nameof( count ) );
         if( stride <= 0 || stride % 4 != 0 ) throw new ArgumentException( "Graphics buffer stride (" + stride + ") must be a positive multiple of 4", nameof( stride ) );
         this.target = target;
         this.count = count;
         this.stride = stride;
         m_Data = new byte[(long)count * stride];
      }

      public Target target { get; }
      public int count { get; }
      public int stride { get; }

      byte[] Data => m_Data ?? throw new ObjectDisposedException( nameof( GraphicsBuffer ), "The graphics buffer was released" );

      public void SetData( Array data ){
         if( data == null ) throw new ArgumentNullException( nameof( data ) );
         SetData( data, 0, 0, data.Length );
      }

      // count elements of data, from managedBufferStartIndex, to the element computeBufferStartIndex of the buffer
      // (counted in elements of data's type)
      public void SetData( Array data, int managedBufferStartIndex, int graphicsBufferStartIndex, int count ){
         if( data == null ) throw new ArgumentNullException( nameof( data ) );
         int elementSize = ElementSize( data );
         if( managedBufferStartIndex < 0 || count < 0 || managedBufferStartIndex + count > data.Length ) throw new ArgumentOutOfRangeException( nameof( count ), "Bad indices/count arguments (managedBufferStartIndex:" + managedBufferStartIndex + " count:" + count + ")" );
         long start = (long)graphicsBufferStartIndex * elementSize, length = (long)count * elementSize;
         if( graphicsBufferStartIndex < 0 || start + length > Data.Length ) throw new ArgumentOutOfRangeException( nameof( graphicsBufferStartIndex ), "Bad indices/count arguments (graphicsBufferStartIndex:" + graphicsBufferStartIndex + " count:" + count + ")" );
         GCHandle handle = GCHandle.Alloc( data, GCHandleType.Pinned );
         try {
            Marshal.Copy( handle.AddrOfPinnedObject() + (int)( (long)managedBufferStartIndex * elementSize ), Data, (int)start, (int)length );
         } finally {
            handle.Free();
         }
      }

      // reads the buffer back into data (as many elements as data holds)
      public void GetData( Array data ){
         if( data == null ) throw new ArgumentNullException( nameof( data ) );
         int length = (int)Math.Min( (long)data.Length * ElementSize( data ), Data.Length );
         GCHandle handle = GCHandle.Alloc( data, GCHandleType.Pinned );
         try {
            Marshal.Copy( Data, 0, handle.AddrOfPinnedObject(), length );
         } finally {
            handle.Free();
         }
      }

      // pinning the array (below) fails for data that is not blittable
      static int ElementSize( Array data ){
         Type element = data.GetType().GetElementType();
         if( element == null || !element.IsValueType ) throw new ArgumentException( "Array passed to GraphicsBuffer.SetData(array) must be blittable." );
         return Marshal.SizeOf( element );
      }

      public void Release(){
         m_Data = null;
      }

      public void Dispose() => Release();
   }

   public class ComputeShader : Object {
      readonly List<string> m_Kernels = new List<string>();
      readonly PropertyStore m_Properties = new PropertyStore();
      readonly Dictionary<(int kernel, int id), object> m_KernelValues = new Dictionary<(int, int), object>();

      // a blank placeholder (missing art): the GPU program itself is not here
      ComputeShader(){ }

      // the kernel's index, the same for the same name
      public int FindKernel( string name ){
         if( string.IsNullOrEmpty( name ) ) throw new ArgumentException( "Kernel name can't be empty", nameof( name ) );
         lock( m_Kernels ){
            int index = m_Kernels.IndexOf( name );
            if( index < 0 ){
               m_Kernels.Add( name );
               index = m_Kernels.Count - 1;
            }
            return index;
         }
      }

      void CheckKernel( int kernelIndex ){
         lock( m_Kernels ){
            if( kernelIndex < 0 || kernelIndex >= m_Kernels.Count ) throw new ArgumentException( "Kernel index (" + kernelIndex + ") out of range", nameof( kernelIndex ) );
         }
      }

      void SetForKernel( int kernelIndex, int nameID, object value ){
         CheckKernel( kernelIndex );
         lock( m_KernelValues ) m_KernelValues[(kernelIndex, nameID)] = value;
      }

      public void SetFloat( int nameID, float val ) => m_Properties.Set( nameID, val );
      public void SetFloat( string name, float val ) => m_Properties.Set( Shader.PropertyToID( name ), val );
      public void SetInt( int nameID, int val ) => m_Properties.Set( nameID, val );
      public void SetInt( string name, int val ) => m_Properties.Set( Shader.PropertyToID( name ), val );
      public void SetVector( int nameID, Vector4 val ) => m_Properties.Set( nameID, val );
      public void SetVector( string name, Vector4 val ) => m_Properties.Set( Shader.PropertyToID( name ), val );
      public void SetTexture( int kernelIndex, int nameID, Texture texture ) => SetForKernel( kernelIndex, nameID, texture );
      public void SetTexture( int kernelIndex, string name, Texture texture ) => SetForKernel( kernelIndex, Shader.PropertyToID( name ), texture );
      public void SetBuffer( int kernelIndex, int nameID, GraphicsBuffer buffer ) => SetForKernel( kernelIndex, nameID, buffer );
      public void SetBuffer( int kernelIndex, string name, GraphicsBuffer buffer ) => SetForKernel( kernelIndex, Shader.PropertyToID( name ), buffer );

      // runs the kernel on the GPU: nothing to run here
      public void Dispatch( int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ ){
         CheckKernel( kernelIndex );
         if( threadGroupsX < 0 || threadGroupsY < 0 || threadGroupsZ < 0 ) throw new ArgumentException( "Thread group count can't be negative" );
      }
   }
}

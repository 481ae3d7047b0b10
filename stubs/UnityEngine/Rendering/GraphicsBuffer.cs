// Stand-in for the Unity engine: GPU buffers (GraphicsBuffer) and compute shaders. Nothing runs on a GPU: a buffer
// keeps the data set into it in memory and gives it back; a compute shader keeps its parameters. A compute shader
// asset whose m_KernelCode names a type (the game's own kernel code) runs its kernels on the CPU: dispatching a
// kernel calls that type's public static method of the kernel's name once, each parameter taking the value bound
// under its name (a texture or buffer set for the kernel, else a value set for the shader; a buffer is handed over
// as an array of the parameter's element type, an unset value as zero). Without kernel code a dispatch runs nothing.
using System;
using System.Collections.Generic;
using System.Reflection;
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

      // the full name of the type whose static methods are the kernels (none: a blank placeholder, missing art)
      [SerializeField] string m_KernelCode;

      ComputeShader(){ }

      Type KernelCode => string.IsNullOrEmpty( m_KernelCode ) ? null : TypeFinder.Find( m_KernelCode ) ?? throw new InvalidOperationException( "Compute shader '" + name + "': no kernel code " + m_KernelCode );

      MethodInfo KernelMethod( string kernelName ) => KernelCode?.GetMethod( kernelName, BindingFlags.Public | BindingFlags.Static );

      // the kernel's index, the same for the same name
      public int FindKernel( string name ){
         if( string.IsNullOrEmpty( name ) ) throw new ArgumentException( "Kernel name can't be empty", nameof( name ) );
         if( KernelCode != null && KernelMethod( name ) == null ) throw new ArgumentException( "Kernel '" + name + "' not found in " + m_KernelCode, nameof( name ) );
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

      // runs the kernel: its code with the values bound to it
      public void Dispatch( int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ ){
         CheckKernel( kernelIndex );
         if( threadGroupsX < 0 || threadGroupsY < 0 || threadGroupsZ < 0 ) throw new ArgumentException( "Thread group count can't be negative" );
         string kernelName;
         lock( m_Kernels ) kernelName = m_Kernels[kernelIndex];
         MethodInfo kernel = KernelMethod( kernelName );
         if( kernel == null ) return;
         ParameterInfo[] parameters = kernel.GetParameters();
         object[] arguments = new object[parameters.Length];
         for( int i = 0; i < parameters.Length; i++ ){
            int id = Shader.PropertyToID( parameters[i].Name );
            object value;
            lock( m_KernelValues ){
               if( !m_KernelValues.TryGetValue( (kernelIndex, id), out value ) ) value = m_Properties.Get<object>( id, null );
            }
            arguments[i] = Bind( value, parameters[i].ParameterType );
         }
         try {
            kernel.Invoke( null, arguments );
         } catch( TargetInvocationException e ) when( e.InnerException != null ){
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
         }
      }

      // a bound value as the kernel's parameter takes it, as the GPU reads a constant or buffer
      static object Bind( object value, Type type ){
         if( value is GraphicsBuffer buffer && type.IsArray ){
            Array data = Array.CreateInstance( type.GetElementType(), buffer.count * buffer.stride / Marshal.SizeOf( type.GetElementType() ) );
            buffer.GetData( data );
            return data;
         }
         if( value is Vector4 v ){
            if( type == typeof( Vector2 ) ) return new Vector2( v.x, v.y );
            if( type == typeof( Vector3 ) ) return new Vector3( v.x, v.y, v.z );
         }
         if( value is int n && type == typeof( float ) ) return (float)n;
         if( value is float f && type == typeof( int ) ) return (int)f;
         if( value != null && type.IsInstanceOfType( value ) ) return value;
         return type.IsValueType ? Activator.CreateInstance( type ) : null;
      }
   }
}

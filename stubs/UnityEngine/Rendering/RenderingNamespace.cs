// Stand-in for the Unity engine: UnityEngine.Rendering (vertex layouts, sub-meshes, mesh update flags, command
// buffers, GPU readback requests). Nothing runs on a GPU: a command buffer takes its commands and runs none.
using System;

namespace UnityEngine.Rendering {
   public enum IndexFormat { UInt16 = 0, UInt32 = 1 }
   public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
   public enum LightShadowResolution { FromQualitySettings = -1, Low = 0, Medium = 1, High = 2, VeryHigh = 3 }
   public enum GraphicsDeviceType { Direct3D11 = 2, Null = 4, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21 }
   public enum VertexAttribute { Position = 0, Normal, Tangent, Color, TexCoord0, TexCoord1, TexCoord2, TexCoord3, TexCoord4, TexCoord5, TexCoord6, TexCoord7, BlendWeight, BlendIndices }
   public enum VertexAttributeFormat { Float32 = 0, Float16, UNorm8, SNorm8, UNorm16, SNorm16, UInt8, SInt8, UInt16, SInt16, UInt32, SInt32 }

   [Flags]
   public enum MeshUpdateFlags { Default = 0, DontValidateIndices = 1, DontResetBoneBounds = 2, DontNotifyMeshUsers = 4, DontRecalculateBounds = 8 }

   // one attribute of a vertex layout: what it is, its component format and count, and its stream
   public struct VertexAttributeDescriptor {
      public VertexAttributeDescriptor( VertexAttribute attribute = VertexAttribute.Position, VertexAttributeFormat format = VertexAttributeFormat.Float32, int dimension = 3, int stream = 0 ){
         if( dimension < 1 || dimension > 4 ) throw new ArgumentException( "Vertex attribute dimension must be 1 to 4", nameof( dimension ) );
         this.attribute = attribute;
         this.format = format;
         this.dimension = dimension;
         this.stream = stream;
      }

      public VertexAttribute attribute { get; set; }
      public VertexAttributeFormat format { get; set; }
      public int dimension { get; set; }
      public int stream { get; set; }
   }

   // a range of a mesh's index buffer drawn as one part
   public struct SubMeshDescriptor {
      public SubMeshDescriptor( int indexStart, int indexCount, MeshTopology topology = MeshTopology.Triangles ){
         this.indexStart = indexStart;
         this.indexCount = indexCount;
         this.topology = topology;
         baseVertex = 0;
         firstVertex = 0;
         vertexCount = 0;
         bounds = default;
      }

      public int indexStart { get; set; }
      public int indexCount { get; set; }
      public MeshTopology topology { get; set; }
      public int baseVertex { get; set; }
      public int firstVertex { get; set; }
      public int vertexCount { get; set; }
      public Bounds bounds { get; set; }
   }

   // a list of GPU commands: their arguments are checked, and none of them runs
   public class CommandBuffer {
      public string name { get; set; }

      public void SetComputeIntParam( ComputeShader computeShader, string name, int val ){
         if( computeShader == null ) throw new ArgumentNullException( nameof( computeShader ) );
      }

      public void SetComputeBufferParam( ComputeShader computeShader, int kernelIndex, string name, GraphicsBuffer buffer ){
         if( computeShader == null ) throw new ArgumentNullException( nameof( computeShader ) );
         if( buffer == null ) throw new ArgumentNullException( nameof( buffer ) );
      }

      public void DispatchCompute( ComputeShader computeShader, int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ ){
         if( computeShader == null ) throw new ArgumentNullException( nameof( computeShader ) );
      }
   }

   // the state of a read of GPU data back to the CPU
   public struct AsyncGPUReadbackRequest {
      public bool done { get; }
      public bool hasError { get; }
   }
}

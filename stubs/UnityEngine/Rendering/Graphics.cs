// Stand-in for the Unity engine: UnityEngine.Graphics and RenderParams. Nothing is drawn: a draw call checks its
// arguments and renders nothing; a texture copy goes to GPU memory, which is not kept here,
// but for render textures, which keep what compute kernels write (see RenderTexture).
using System;
using UnityEngine.Rendering;

namespace UnityEngine {
   public struct RenderParams {
      public RenderParams( Material mat ){
         material = mat;
         camera = null;
         matProps = null;
         shadowCastingMode = ShadowCastingMode.On;
         worldBounds = new Bounds( Vector3.zero, Vector3.zero );
      }

      public Material material { get; set; }
      public Camera camera { get; set; }
      public MaterialPropertyBlock matProps { get; set; }
      public ShadowCastingMode shadowCastingMode { get; set; }
      public Bounds worldBounds { get; set; }
   }

   public static class Graphics {
      public static void RenderPrimitivesIndexedIndirect( in RenderParams rparams, MeshTopology topology, GraphicsBuffer indexBuffer, GraphicsBuffer commandBuffer, int commandCount = 1, int startCommand = 0 ){
         if( rparams.material == null ) throw new ArgumentNullException( nameof( rparams ), "RenderParams.material is null" );
         if( indexBuffer == null ) throw new ArgumentNullException( nameof( indexBuffer ) );
         if( commandBuffer == null ) throw new ArgumentNullException( nameof( commandBuffer ) );
         if( ( commandBuffer.target & GraphicsBuffer.Target.IndirectArguments ) == 0 ) throw new ArgumentException( "The command buffer must be created with GraphicsBuffer.Target.IndirectArguments", nameof( commandBuffer ) );
         if( startCommand < 0 || commandCount < 0 || ( startCommand + commandCount ) * GraphicsBuffer.IndirectDrawIndexedArgs.size > commandBuffer.count * commandBuffer.stride ){
            throw new ArgumentException( "The command range is outside the command buffer", nameof( commandCount ) );
         }
      }

      // copies a block of pixels of a texture into a render texture, or back, where both keep pixels (see
      // RenderTexture); other copies go to GPU memory, which is not kept here
      public static void CopyTexture( Texture src, int srcElement, int srcMip, int srcX, int srcY, int srcWidth, int srcHeight, Texture dst, int dstElement, int dstMip, int dstX, int dstY ){
         if( src == null ) throw new ArgumentNullException( nameof( src ) );
         if( dst == null ) throw new ArgumentNullException( nameof( dst ) );
         if( srcElement != 0 || srcMip != 0 || dstElement != 0 || dstMip != 0 ) return;
         if( src is Texture2D from && dst is RenderTexture into ) from.CopyTo( into, srcX, srcY, srcWidth, srcHeight, dstX, dstY );
         else if( src is RenderTexture rt && dst is Texture2D to ) to.CopyFrom( rt, srcX, srcY, srcWidth, srcHeight, dstX, dstY );
      }

      // copies one mip level of one slice of a texture into another texture's slice and mip (GPU memory)
      public static void CopyTexture( Texture src, int srcElement, int srcMip, Texture dst, int dstElement, int dstMip ){
         if( src == null ) throw new ArgumentNullException( nameof( src ) );
         if( dst == null ) throw new ArgumentNullException( nameof( dst ) );
         if( srcMip < 0 || srcMip >= src.mipmapCount ) throw new ArgumentException( "CopyTexture: source mip " + srcMip + " is out of range" );
         if( dstMip < 0 || dstMip >= dst.mipmapCount ) throw new ArgumentException( "CopyTexture: destination mip " + dstMip + " is out of range" );
         int dstDepth = dst is Texture2DArray array ? array.depth : 1;
         if( dstElement < 0 || dstElement >= dstDepth ) throw new ArgumentException( "CopyTexture: destination element " + dstElement + " is out of range" );
         if( Math.Max( 1, src.width >> srcMip ) != Math.Max( 1, dst.width >> dstMip ) || Math.Max( 1, src.height >> srcMip ) != Math.Max( 1, dst.height >> dstMip ) ){
            Debug.LogError( "Graphics.CopyTexture called with region not fitting in source element" );
         }
      }
   }
}

// Stand-in for the Unity engine: textures (Texture, Texture2D, Texture2DArray, RenderTexture). Nothing is drawn;
// a texture keeps its size and settings, and a Texture2D keeps its pixels in memory (in its own format), so what
// the game writes into it is what it reads back. A render texture holds no drawing (nothing renders into it), but
// it keeps what a compute kernel writes into it (kernels run on the CPU here, see ComputeShader), and ReadPixels
// reads that back.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Unity.Collections;

namespace UnityEngine {
   public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, R16 = 9, RGBAHalf = 17, RGBAFloat = 20, R8 = 63 }
   public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
   public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
   public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, R8 = 16, R16 = 28 }
   public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

   public class Texture : Object {
      internal int m_Width, m_Height, m_MipCount = 1;

      public int width => m_Width;
      public int height => m_Height;
      public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
      public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
      public int mipmapCount => m_MipCount;
      // counts the uploads of the texture's data (Apply)
      public uint updateCount { get; internal set; }
      public virtual bool isReadable => false;

      internal static int MipCount( int width, int height, bool mipChain ){
         if( !mipChain ) return 1;
         int count = 1, size = Math.Max( width, height );
         while( size > 1 ){ size >>= 1; count++; }
         return count;
      }
   }

   public class Texture2D : Texture {
      TextureFormat m_Format;
      byte[] m_Data;
      bool m_Readable = true;

      // a blank placeholder (missing art)
      Texture2D() : this( 1, 1 ){ }

      public Texture2D( int width, int height ) : this( width, height, TextureFormat.RGBA32, true, false ){ }
      public Texture2D( int width, int height, TextureFormat textureFormat, bool mipChain ) : this( width, height, textureFormat, mipChain, false ){ }

      public Texture2D( int width, int height, TextureFormat textureFormat, bool mipChain, bool linear ){
         if( width < 0 || height < 0 ) throw new ArgumentException( "Texture2D size can't be negative" );
         Allocate( width, height, textureFormat, mipChain );
      }

      void Allocate( int width, int height, TextureFormat format, bool mipChain ){
         m_Width = width;
         m_Height = height;
         m_Format = format;
         m_MipCount = MipCount( width, height, mipChain );
         // Only the top level's bytes are allocated, however many levels m_MipCount counts,
         // whereas Unity keeps memory for every mip level of the chain.
         m_Data = new byte[width * height * PixelCodec.BytesPerPixel( format )];
      }

      public TextureFormat format => m_Format;
      public override bool isReadable => m_Readable;

      void CheckReadable(){
         if( !m_Readable ) throw new UnityException( "Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts." );
      }

      int Wrap( int c, int size ){
         if( size <= 0 ) return 0;
         if( wrapMode == TextureWrapMode.Repeat ) return ( ( c % size ) + size ) % size;
         return c < 0 ? 0 : c >= size ? size - 1 : c;
      }

      Color Read( int x, int y ) => PixelCodec.Read( m_Format, m_Data, ( y * m_Width + x ) * PixelCodec.BytesPerPixel( m_Format ) );
      void Write( int x, int y, Color c ) => PixelCodec.Write( m_Format, m_Data, ( y * m_Width + x ) * PixelCodec.BytesPerPixel( m_Format ), c );

      public Color GetPixel( int x, int y ){
         CheckReadable();
         if( m_Width == 0 || m_Height == 0 ) return new Color( 0f, 0f, 0f, 0f );
         return Read( Wrap( x, m_Width ), Wrap( y, m_Height ) );
      }

      // u, v in 0..1, filtered between the four nearest pixels as the GPU samples them
      public Color GetPixelBilinear( float u, float v ){
         CheckReadable();
         if( m_Width == 0 || m_Height == 0 ) return new Color( 0f, 0f, 0f, 0f );
         float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
         int x0 = Mathf.FloorToInt( x ), y0 = Mathf.FloorToInt( y );
         float fx = x - x0, fy = y - y0;
         Color c00 = Read( Wrap( x0, m_Width ), Wrap( y0, m_Height ) );
         Color c10 = Read( Wrap( x0 + 1, m_Width ), Wrap( y0, m_Height ) );
         Color c01 = Read( Wrap( x0, m_Width ), Wrap( y0 + 1, m_Height ) );
         Color c11 = Read( Wrap( x0 + 1, m_Width ), Wrap( y0 + 1, m_Height ) );
         return Color.LerpUnclamped( Color.LerpUnclamped( c00, c10, fx ), Color.LerpUnclamped( c01, c11, fx ), fy );
      }

      public Color[] GetPixels() => GetPixels( 0, 0, m_Width, m_Height );

      public Color[] GetPixels( int x, int y, int blockWidth, int blockHeight ){
         CheckReadable();
         CheckBlock( x, y, blockWidth, blockHeight );
         Color[] result = new Color[blockWidth * blockHeight];
         for( int j = 0; j < blockHeight; j++ ){
            for( int i = 0; i < blockWidth; i++ ) result[j * blockWidth + i] = Read( x + i, y + j );
         }
         return result;
      }

      public Color32[] GetPixels32(){
         CheckReadable();
         Color32[] result = new Color32[m_Width * m_Height];
         for( int i = 0; i < result.Length; i++ ) result[i] = Read( i % m_Width, i / m_Width );
         return result;
      }

      public void SetPixel( int x, int y, Color color ){
         CheckReadable();
         if( m_Width == 0 || m_Height == 0 ) return;
         Write( Wrap( x, m_Width ), Wrap( y, m_Height ), color );
      }

      public void SetPixels32( Color32[] colors ) => SetPixels32( colors, 0 );

      public void SetPixels32( Color32[] colors, int miplevel ){
         CheckReadable();
         if( miplevel < 0 || miplevel >= m_MipCount ) throw new ArgumentException( "Invalid mip level " + miplevel );
         // only the top level is kept: the lower levels are made from it on the GPU
         if( miplevel > 0 ) return;
         if( colors == null || colors.Length != m_Width * m_Height ) throw new ArgumentException( "Texture2D.SetPixels32: size of data to be filled was larger than the size of data available in the source array." );
         for( int i = 0; i < colors.Length; i++ ) Write( i % m_Width, i / m_Width, colors[i] );
      }

      void CheckBlock( int x, int y, int blockWidth, int blockHeight ){
         if( x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height ){
            throw new ArgumentException( "Texture2D.GetPixels: the block (" + x + ", " + y + ", " + blockWidth + ", " + blockHeight + ") is outside the texture" );
         }
      }

      public void Apply() => Apply( true, false );
      public void Apply( bool updateMipmaps ) => Apply( updateMipmaps, false );

      public void Apply( bool updateMipmaps, bool makeNoLongerReadable ){
         CheckReadable();
         // updateMipmaps is ignored, since no lower levels are kept to rebuild; Unity regenerates
         // them from the top level when it is true.
         updateCount++;
         if( makeNoLongerReadable ) m_Readable = false;
      }

      // the data of all mip levels, as the format lays them out; the top level is the start of it
      public void LoadRawTextureData( byte[] data ){
         CheckReadable();
         // Any array at least as long as the top level is taken and the rest of it is ignored,
         // whereas Unity checks the data against the size of the whole mip chain.
         if( data == null || data.Length < m_Data.Length ) throw new UnityException( "LoadRawTextureData: not enough data provided (will result in overread)." );
         Buffer.BlockCopy( data, 0, m_Data, 0, m_Data.Length );
      }

      // reads a block of the active render texture (or the screen) into the texture: what compute kernels wrote
      // into the render texture; nothing is ever drawn, so the screen and an unwritten render texture read blank
      public void ReadPixels( Rect source, int destX, int destY ) => ReadPixels( source, destX, destY, true );

      public void ReadPixels( Rect source, int destX, int destY, bool recalculateMipMaps ){
         // recalculateMipMaps is ignored here, as no lower levels are kept.
         CheckReadable();
         RenderTexture from = RenderTexture.active?.m_Pixels != null ? RenderTexture.active : null;
         int w = (int)source.width, h = (int)source.height, sx = (int)source.x, sy = (int)source.y;
         if( from != null ){
            CopyFrom( from, sx, sy, w, h, destX, destY );
            return;
         }
         for( int j = 0; j < h; j++ ){
            int y = destY + j;
            if( y < 0 || y >= m_Height ) continue;
            for( int i = 0; i < w; i++ ){
               int x = destX + i;
               if( x >= 0 && x < m_Width ) Write( x, y, new Color( 0f, 0f, 0f, 0f ) );
            }
         }
      }

      // copies a block of pixels between this texture and a render texture of the same pixel layout, row by row
      internal void CopyFrom( RenderTexture rt, int sx, int sy, int w, int h, int destX, int destY ) => CopyRows( rt, sx, sy, w, h, destX, destY, true );
      internal void CopyTo( RenderTexture rt, int sx, int sy, int w, int h, int destX, int destY ) => CopyRows( rt, sx, sy, w, h, destX, destY, false );

      void CopyRows( RenderTexture rt, int sx, int sy, int w, int h, int destX, int destY, bool intoThis ){
         if( rt.PixelFormat != m_Format ) throw new ArgumentException( "Texture copy: a " + rt.format + " render texture and a " + m_Format + " texture differ in layout" );
         int bpp = PixelCodec.BytesPerPixel( m_Format );
         Span<byte> rtBytes = rt.PixelBytes;
         int fromW = intoThis ? rt.width : m_Width, fromH = intoThis ? rt.height : m_Height;
         int toW = intoThis ? m_Width : rt.width, toH = intoThis ? m_Height : rt.height;
         // the block, cut to both textures
         int x0 = Math.Max( Math.Max( 0, -sx ), -destX ), y0 = Math.Max( Math.Max( 0, -sy ), -destY );
         int x1 = Math.Min( Math.Min( w, fromW - sx ), toW - destX ), y1 = Math.Min( Math.Min( h, fromH - sy ), toH - destY );
         if( x0 >= x1 ) return;
         for( int j = y0; j < y1; j++ ){
            int fromOffset = ( ( sy + j ) * fromW + sx + x0 ) * bpp, toOffset = ( ( destY + j ) * toW + destX + x0 ) * bpp, length = ( x1 - x0 ) * bpp;
            if( intoThis ) rtBytes.Slice( fromOffset, length ).CopyTo( m_Data.AsSpan( toOffset, length ) );
            else m_Data.AsSpan( fromOffset, length ).CopyTo( rtBytes.Slice( toOffset, length ) );
         }
      }

      // compresses the texture on the GPU; the pixels kept here stay as they are
      public void Compress( bool highQuality ){ }

      // packs the textures into this one, rows of them from the tallest down; returns each one's place in UV
      // space (0..1). Textures that do not fit into maximumAtlasSize are scaled down, all by the same factor.
      public Rect[] PackTextures( Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable ){
         if( textures == null ) throw new ArgumentNullException( nameof( textures ) );
         int n = textures.Length;
         RectInt[] places = new RectInt[n];
         int scaleDown = 1, atlasW = 0, atlasH = 0;
         while( !TryPack( textures, padding, maximumAtlasSize, scaleDown, places, out atlasW, out atlasH ) ) scaleDown *= 2;

         Allocate( atlasW, atlasH, TextureFormat.RGBA32, m_MipCount > 1 );
         Rect[] result = new Rect[n];
         for( int k = 0; k < n; k++ ){
            Texture2D t = textures[k];
            RectInt p = places[k];
            for( int j = 0; j < p.height; j++ ){
               for( int i = 0; i < p.width; i++ ) Write( p.x + i, p.y + j, t.Read( Math.Min( i * scaleDown, t.m_Width - 1 ), Math.Min( j * scaleDown, t.m_Height - 1 ) ) );
            }
            result[k] = new Rect( (float)p.x / atlasW, (float)p.y / atlasH, (float)p.width / atlasW, (float)p.height / atlasH );
         }
         updateCount++;
         if( makeNoLongerReadable ) m_Readable = false;
         return result;
      }

      static bool TryPack( Texture2D[] textures, int padding, int maxSize, int scaleDown, RectInt[] places, out int atlasW, out int atlasH ){
         int n = textures.Length;
         int[] order = new int[n];
         long area = 0;
         for( int k = 0; k < n; k++ ){
            order[k] = k;
            int w = ( textures[k].m_Width + scaleDown - 1 ) / scaleDown, h = ( textures[k].m_Height + scaleDown - 1 ) / scaleDown;
            area += (long)( w + padding ) * ( h + padding );
            places[k] = new RectInt( 0, 0, w, h );
         }
         Array.Sort( order, ( a, b ) => places[b].height != places[a].height ? places[b].height.CompareTo( places[a].height ) : a.CompareTo( b ) );

         // the smallest power-of-two width that can hold the area, growing until the rows fit
         atlasW = 1;
         while( (long)atlasW * atlasW < area && atlasW < maxSize ) atlasW *= 2;
         for( ; atlasW <= maxSize; atlasW *= 2 ){
            int x = 0, y = 0, rowHeight = 0;
            bool fits = true;
            foreach( int k in order ){
               RectInt r = places[k];
               if( r.width > atlasW ){ fits = false; break; }
               if( x + r.width > atlasW ){
                  x = 0;
                  y += rowHeight + padding;
                  rowHeight = 0;
               }
               places[k] = new RectInt( x, y, r.width, r.height );
               x += r.width + padding;
               rowHeight = Math.Max( rowHeight, r.height );
            }
            int usedH = y + rowHeight;
            if( !fits || usedH > maxSize ) continue;
            atlasH = 1;
            while( atlasH < usedH ) atlasH *= 2;
            return true;
         }
         atlasW = atlasH = 0;
         return false;
      }

      // ImageConversion reads images into the texture
      internal void SetFromImage( int width, int height, Color32[] pixels, TextureFormat format ){
         Allocate( width, height, format, m_MipCount > 1 );
         if( pixels != null ){
            for( int i = 0; i < pixels.Length; i++ ) Write( i % width, i / width, pixels[i] );
         }
         updateCount++;
      }
   }

   public class Texture2DArray : Texture {
      public Texture2DArray( int width, int height, int depth, TextureFormat textureFormat, bool mipChain ) : this( width, height, depth, textureFormat, mipChain, false ){ }

      public Texture2DArray( int width, int height, int depth, TextureFormat textureFormat, bool mipChain, bool linear ){
         m_Width = width;
         m_Height = height;
         this.depth = depth;
         m_MipCount = MipCount( width, height, mipChain );
      }

      public int depth { get; }
   }

   public class RenderTexture : Texture {
      static readonly List<RenderTexture> s_Temporary = new List<RenderTexture>();

      public RenderTexture( int width, int height, int depth ) : this( width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default ){ }

      public RenderTexture( int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite ){
         // readWrite is ignored, so no linear or sRGB choice is kept, unlike Unity, which uses it
         // to set the texture's color space.
         m_Width = width;
         m_Height = height;
         this.depth = depth;
         this.format = format;
      }

      public RenderTexture( int width, int height, int depth, RenderTextureFormat format, int mipCount ){
         m_Width = width;
         m_Height = height;
         this.depth = depth;
         this.format = format;
         m_MipCount = Math.Max( 1, mipCount );
      }

      public int depth { get; set; }
      public RenderTextureFormat format { get; set; }
      public bool enableRandomWrite { get; set; }

      // what compute kernels wrote (blank until then), as the GPU keeps it: a ushort (0..65535) a pixel for R16, a
      // byte for R8, a Color32 for the other formats; rows from the bottom
      internal Array m_Pixels;

      Array Pixels {
         get {
            int count = m_Width * m_Height;
            if( m_Pixels == null || m_Pixels.Length != count ){
               m_Pixels = format switch {
                  RenderTextureFormat.R16 => new ushort[count],
                  RenderTextureFormat.R8 => new byte[count],
                  _ => new Color32[count]
               };
            }
            return m_Pixels;
         }
      }

      // A compute kernel's view of the texture's pixels (its RWTexture2D; kernels run on the CPU here): writes go into
      // the texture. T is the format's pixel type (see m_Pixels).
      public NativeArray<T> GetPixelData<T>( int mipLevel ) where T : struct {
         // Unity's RenderTexture has no GetPixelData; here it is the only way a kernel reaches the
         // pixels, and the returned array wraps the same T[] the texture holds.
         if( mipLevel != 0 ) throw new ArgumentException( "RenderTexture.GetPixelData: only mip level 0 is kept" );
         if( !( Pixels is T[] pixels ) ) throw new ArgumentException( "RenderTexture.GetPixelData: a " + format + " pixel is not a " + typeof( T ).Name );
         return new NativeArray<T>( pixels );
      }

      // the bytes of the pixels, in a Texture2D's layout for the same format
      internal Span<byte> PixelBytes => Pixels switch {
         ushort[] a => MemoryMarshal.AsBytes( a.AsSpan() ),
         Color32[] a => MemoryMarshal.AsBytes( a.AsSpan() ),
         byte[] a => a.AsSpan(),
         _ => Span<byte>.Empty
      };

      internal TextureFormat PixelFormat => Pixels switch {
         ushort[] => TextureFormat.R16,
         byte[] => TextureFormat.R8,
         _ => TextureFormat.RGBA32
      };

      // the render texture that ReadPixels reads from (null: the screen)
      public static RenderTexture active { get; set; }

      // the GPU memory: nothing to make or free here
      public bool Create() => true;
      /// <summary>
      /// The pixels survive Release, so a later GetPixelData or ReadPixels still sees them, whereas
      /// Unity frees the texture's memory and its contents with it.
      /// </summary>
      public void Release(){ }

      public static RenderTexture GetTemporary( int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite ){
         lock( s_Temporary ){
            for( int i = 0; i < s_Temporary.Count; i++ ){
               RenderTexture rt = s_Temporary[i];
               // A pooled texture matches on size, depth buffer and format only, as readWrite is
               // not compared, and it comes back with the pixels last written into it; unlike
               // Unity, the pool never frees textures left unused.
               if( rt.m_Width == width && rt.m_Height == height && rt.depth == depthBuffer && rt.format == format ){
                  s_Temporary.RemoveAt( i );
                  return rt;
               }
            }
         }
         RenderTexture created = new RenderTexture( width, height, depthBuffer, format, readWrite );
         created.Create();
         return created;
      }

      public static void ReleaseTemporary( RenderTexture temp ){
         if( temp == null ) return;
         lock( s_Temporary ){
            if( !s_Temporary.Contains( temp ) ) s_Temporary.Add( temp );
         }
      }
   }

   // reads and writes one pixel of a texture's memory in the texture's format
   internal static class PixelCodec {
      internal static int BytesPerPixel( TextureFormat format ) => format switch {
         TextureFormat.Alpha8 => 1,
         TextureFormat.R8 => 1,
         TextureFormat.R16 => 2,
         TextureFormat.ARGB4444 => 2,
         TextureFormat.RGB24 => 3,
         TextureFormat.RGBAHalf => 8,
         TextureFormat.RGBAFloat => 16,
         _ => 4
      };

      static byte ToByte( float v ) => (byte)Mathf.RoundToInt( Mathf.Clamp01( v ) * 255f );

      internal static Color Read( TextureFormat format, byte[] d, int o ){
         switch( format ){
            case TextureFormat.Alpha8: return new Color( 1f, 1f, 1f, d[o] / 255f );
            case TextureFormat.R8: return new Color( d[o] / 255f, 0f, 0f, 1f );
            case TextureFormat.R16: return new Color( ( d[o] | d[o + 1] << 8 ) / 65535f, 0f, 0f, 1f );
            case TextureFormat.ARGB4444: {
               int v = d[o] | d[o + 1] << 8;
               return new Color( ( v >> 8 & 15 ) / 15f, ( v >> 4 & 15 ) / 15f, ( v & 15 ) / 15f, ( v >> 12 & 15 ) / 15f );
            }
            case TextureFormat.RGB24: return new Color32( d[o], d[o + 1], d[o + 2], 255 );
            case TextureFormat.ARGB32: return new Color32( d[o + 1], d[o + 2], d[o + 3], d[o] );
            case TextureFormat.RGBAHalf:
               return new Color( (float)BitConverter.ToHalf( d, o ), (float)BitConverter.ToHalf( d, o + 2 ), (float)BitConverter.ToHalf( d, o + 4 ), (float)BitConverter.ToHalf( d, o + 6 ) );
            case TextureFormat.RGBAFloat:
               return new Color( BitConverter.ToSingle( d, o ), BitConverter.ToSingle( d, o + 4 ), BitConverter.ToSingle( d, o + 8 ), BitConverter.ToSingle( d, o + 12 ) );
            default: return new Color32( d[o], d[o + 1], d[o + 2], d[o + 3] );
         }
      }

      internal static void Write( TextureFormat format, byte[] d, int o, Color c ){
         switch( format ){
            case TextureFormat.Alpha8: d[o] = ToByte( c.a ); break;
            case TextureFormat.R8: d[o] = ToByte( c.r ); break;
            case TextureFormat.R16: {
               int v = Mathf.RoundToInt( Mathf.Clamp01( c.r ) * 65535f );
               d[o] = (byte)v;
               d[o + 1] = (byte)( v >> 8 );
               break;
            }
            case TextureFormat.ARGB4444: {
               int v = Nibble( c.a ) << 12 | Nibble( c.r ) << 8 | Nibble( c.g ) << 4 | Nibble( c.b );
               d[o] = (byte)v;
               d[o + 1] = (byte)( v >> 8 );
               break;
            }
            case TextureFormat.RGB24: d[o] = ToByte( c.r ); d[o + 1] = ToByte( c.g ); d[o + 2] = ToByte( c.b ); break;
            case TextureFormat.ARGB32: d[o] = ToByte( c.a ); d[o + 1] = ToByte( c.r ); d[o + 2] = ToByte( c.g ); d[o + 3] = ToByte( c.b ); break;
            case TextureFormat.RGBAHalf:
               BitConverter.TryWriteBytes( new Span<byte>( d, o, 2 ), (Half)c.r );
               BitConverter.TryWriteBytes( new Span<byte>( d, o + 2, 2 ), (Half)c.g );
               BitConverter.TryWriteBytes( new Span<byte>( d, o + 4, 2 ), (Half)c.b );
               BitConverter.TryWriteBytes( new Span<byte>( d, o + 6, 2 ), (Half)c.a );
               break;
            case TextureFormat.RGBAFloat:
               BitConverter.TryWriteBytes( new Span<byte>( d, o, 4 ), c.r );
               BitConverter.TryWriteBytes( new Span<byte>( d, o + 4, 4 ), c.g );
               BitConverter.TryWriteBytes( new Span<byte>( d, o + 8, 4 ), c.b );
               BitConverter.TryWriteBytes( new Span<byte>( d, o + 12, 4 ), c.a );
               break;
            default: d[o] = ToByte( c.r ); d[o + 1] = ToByte( c.g ); d[o + 2] = ToByte( c.b ); d[o + 3] = ToByte( c.a ); break;
         }
      }

      static int Nibble( float v ) => Mathf.RoundToInt( Mathf.Clamp01( v ) * 15f );
   }
}

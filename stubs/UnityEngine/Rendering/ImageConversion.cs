// Stand-in for the Unity engine: UnityEngine.ImageConversion (a texture to and from image files). PNG files are
// decoded for real; of a JPEG file only the size is read (there is no JPEG decoder here), its pixels stay blank.
// EncodeToJPG writes a baseline JPEG of the texture's pixels.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
   /// <summary>
   /// Unity's ImageConversion also has EncodeToPNG, EncodeToTGA and EncodeToEXR; this stub does not
   /// define them, so only JPEG encoding is available here.
   /// </summary>
   public static class ImageConversion {
      // replaces the texture's size, format and pixels with the image's; false (and a blank 8x8) when the data is
      // no image
      public static bool LoadImage( this Texture2D tex, byte[] data ) => LoadImage( tex, data, false );

      public static bool LoadImage( this Texture2D tex, byte[] data, bool markNonReadable ){
         if( tex == null ) throw new ArgumentNullException( nameof( tex ) );
         bool ok = false;
         try {
            if( data != null && data.Length > 8 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G' ){
               ok = Png.Decode( data, out int w, out int h, out Color32[] pixels );
               if( ok ) tex.SetFromImage( w, h, pixels, TextureFormat.RGBA32 );
            } else if( data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8 ){
               ok = JpegSize( data, out int w, out int h );
               if( ok ) tex.SetFromImage( w, h, null, TextureFormat.RGB24 );
            }
         } catch( Exception ){
            ok = false;
         }
         if( !ok ) tex.SetFromImage( 8, 8, null, TextureFormat.RGBA32 );
         if( markNonReadable ) tex.Apply( false, true );
         return ok;
      }

      // the size of a JPEG file, from its frame header
      static bool JpegSize( byte[] d, out int width, out int height ){
         width = height = 0;
         int p = 2;
         while( p + 4 <= d.Length ){
            if( d[p] != 0xFF ){ p++; continue; }
            byte marker = d[p + 1];
            if( marker == 0xFF ){ p++; continue; }
            if( marker == 0xD8 || marker == 0x01 || ( marker >= 0xD0 && marker <= 0xD7 ) ){ p += 2; continue; }
            int length = d[p + 2] << 8 | d[p + 3];
            bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
            if( frame && p + 9 <= d.Length ){
               height = d[p + 5] << 8 | d[p + 6];
               width = d[p + 7] << 8 | d[p + 8];
               return width > 0 && height > 0;
            }
            if( marker == 0xDA || marker == 0xD9 ) return false;
            p += 2 + length;
         }
         return false;
      }

      public static byte[] EncodeToJPG( this Texture2D tex ) => EncodeToJPG( tex, 75 );

      public static byte[] EncodeToJPG( this Texture2D tex, int quality ){
         if( tex == null ) throw new ArgumentNullException( nameof( tex ) );
         return Jpeg.Encode( tex.width, tex.height, tex.GetPixels32(), Mathf.Clamp( quality, 1, 100 ) );
      }

      static class Png {
         internal static bool Decode( byte[] d, out int width, out int height, out Color32[] pixels ){
            width = height = 0;
            pixels = null;
            int bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, paletteAlpha = null;
            MemoryStream idat = new MemoryStream();
            int p = 8;
            while( p + 8 <= d.Length ){
               int length = d[p] << 24 | d[p + 1] << 16 | d[p + 2] << 8 | d[p + 3];
               string type = System.Text.Encoding.ASCII.GetString( d, p + 4, 4 );
               int start = p + 8;
               if( length < 0 || start + length > d.Length ) return false;
               switch( type ){
                  case "IHDR":
                     width = d[start] << 24 | d[start + 1] << 16 | d[start + 2] << 8 | d[start + 3];
                     height = d[start + 4] << 24 | d[start + 5] << 16 | d[start + 6] << 8 | d[start + 7];
                     bitDepth = d[start + 8];
                     colorType = d[start + 9];
                     interlace = d[start + 12];
                     break;
                  case "PLTE": palette = new byte[length]; Buffer.BlockCopy( d, start, palette, 0, length ); break;
                  case "tRNS": paletteAlpha = new byte[length]; Buffer.BlockCopy( d, start, paletteAlpha, 0, length ); break;
                  case "IDAT": idat.Write( d, start, length ); break;
               }
               if( type == "IEND" ) break;
               p = start + length + 4;
            }
            // An interlaced (Adam7) PNG is rejected here, so the texture becomes the blank 8x8 and
            // the call returns false; Unity decodes such files.
            if( width <= 0 || height <= 0 || interlace != 0 ) return false;
            int channels = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
            if( channels == 0 ) return false;

            byte[] raw;
            idat.Position = 0;
            using( ZLibStream z = new ZLibStream( idat, CompressionMode.Decompress ) )
            using( MemoryStream o = new MemoryStream() ){
               z.CopyTo( o );
               raw = o.ToArray();
            }

            int bitsPerPixel = channels * bitDepth;
            int stride = ( width * bitsPerPixel + 7 ) / 8;
            int bpp = Math.Max( 1, bitsPerPixel / 8 );
            if( raw.Length < ( stride + 1 ) * height ) return false;
            byte[] prev = new byte[stride], cur = new byte[stride];
            pixels = new Color32[width * height];
            int maxSample = ( 1 << bitDepth ) - 1;
            for( int y = 0; y < height; y++ ){
               int rowStart = y * ( stride + 1 );
               int filter = raw[rowStart];
               for( int i = 0; i < stride; i++ ){
                  int x = raw[rowStart + 1 + i];
                  int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                  switch( filter ){
                     case 1: x += a; break;
                     case 2: x += b; break;
                     case 3: x += ( a + b ) >> 1; break;
                     case 4: {
                        int pa = Math.Abs( b - c ), pb = Math.Abs( a - c ), pc = Math.Abs( a + b - 2 * c );
                        x += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                        break;
                     }
                  }
                  cur[i] = (byte)x;
               }
               // the row is flipped: Unity's textures start at the bottom
               int outRow = ( height - 1 - y ) * width;
               int[] s = new int[channels];
               for( int x = 0; x < width; x++ ){
                  for( int ch = 0; ch < channels; ch++ ) s[ch] = Sample( cur, ( x * channels + ch ), bitDepth );
                  Color32 color;
                  switch( colorType ){
                     case 0: { byte g = Scale( s[0], maxSample ); color = new Color32( g, g, g, 255 ); break; }
                     case 2: color = new Color32( Scale( s[0], maxSample ), Scale( s[1], maxSample ), Scale( s[2], maxSample ), 255 ); break;
                     case 3: {
                        int idx = s[0];
                        byte alpha = paletteAlpha != null && idx < paletteAlpha.Length ? paletteAlpha[idx] : (byte)255;
                        color = palette != null && idx * 3 + 2 < palette.Length ? new Color32( palette[idx * 3], palette[idx * 3 + 1], palette[idx * 3 + 2], alpha ) : new Color32( 0, 0, 0, alpha );
                        break;
                     }
                     case 4: { byte g = Scale( s[0], maxSample ); color = new Color32( g, g, g, Scale( s[1], maxSample ) ); break; }
                     default: color = new Color32( Scale( s[0], maxSample ), Scale( s[1], maxSample ), Scale( s[2], maxSample ), Scale( s[3], maxSample ) ); break;
                  }
                  pixels[outRow + x] = color;
               }
               byte[] t = prev; prev = cur; cur = t;
            }
            return true;
         }

         // the n-th sample of a row, of the given bit depth
         static int Sample( byte[] row, int n, int bitDepth ){
            switch( bitDepth ){
               case 8: return row[n];
               case 16: return row[n * 2] << 8 | row[n * 2 + 1];
               default: {
                  int bit = n * bitDepth;
                  return row[bit >> 3] >> ( 8 - bitDepth - ( bit & 7 ) ) & ( ( 1 << bitDepth ) - 1 );
               }
            }
         }

         static byte Scale( int v, int max ) => max == 255 ? (byte)v : (byte)( ( v * 255 + max / 2 ) / max );
      }

      // a baseline JPEG encoder (YCbCr 4:4:4, the standard tables of the JPEG specification, annex K)
      static class Jpeg {
         static readonly byte[] s_ZigZag = {
            0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5, 12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28,
            35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51, 58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63
         };
         static readonly byte[] s_LumaQ = {
            16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55, 14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
            18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92, 49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99
         };
         static readonly byte[] s_ChromaQ = {
            17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99, 24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99
         };
         static readonly byte[] s_DcLumaBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
         static readonly byte[] s_DcChromaBits = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
         static readonly byte[] s_DcValues = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
         static readonly byte[] s_AcLumaBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
         static readonly byte[] s_AcLumaValues = {
            0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07, 0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08,
            0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0, 0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
            0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59,
            0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
            0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6,
            0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
            0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8, 0xf9, 0xfa
         };
         static readonly byte[] s_AcChromaBits = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };
         static readonly byte[] s_AcChromaValues = {
            0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71, 0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91,
            0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0, 0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34, 0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
            0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58,
            0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
            0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4,
            0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
            0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8, 0xf9, 0xfa
         };

         // cos((2x + 1) u pi / 16) at [x * 8 + u]
         static readonly double[] s_Cos = MakeCos();

         static double[] MakeCos(){
            double[] c = new double[64];
            for( int x = 0; x < 8; x++ ){
               for( int u = 0; u < 8; u++ ) c[x * 8 + u] = Math.Cos( ( 2 * x + 1 ) * u * Math.PI / 16 );
            }
            return c;
         }

         sealed class BitWriter {
            internal readonly MemoryStream stream = new MemoryStream();
            int m_Buffer, m_Count;

            internal void Write( int code, int length ){
               for( int i = length - 1; i >= 0; i-- ){
                  m_Buffer = m_Buffer << 1 | ( code >> i & 1 );
                  if( ++m_Count == 8 ) Flush();
               }
            }

            void Flush(){
               stream.WriteByte( (byte)m_Buffer );
               if( m_Buffer == 0xFF ) stream.WriteByte( 0 );
               m_Buffer = 0;
               m_Count = 0;
            }

            // the last byte is filled with 1 bits
            internal void Finish(){
               while( m_Count != 0 ) Write( 1, 1 );
            }
         }

         // canonical Huffman codes of a table: code and length for each value
         static (int[] code, int[] length) Codes( byte[] bits, byte[] values ){
            int[] code = new int[256], length = new int[256];
            int c = 0, k = 0;
            for( int l = 1; l <= 16; l++ ){
               for( int i = 0; i < bits[l - 1]; i++ ){
                  code[values[k]] = c++;
                  length[values[k]] = l;
                  k++;
               }
               c <<= 1;
            }
            return (code, length);
         }

         static byte[] Quant( byte[] table, int quality ){
            int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
            byte[] q = new byte[64];
            for( int i = 0; i < 64; i++ ) q[i] = (byte)Mathf.Clamp( ( table[i] * scale + 50 ) / 100, 1, 255 );
            return q;
         }

         internal static byte[] Encode( int width, int height, Color32[] pixels, int quality ){
            byte[] lq = Quant( s_LumaQ, quality ), cq = Quant( s_ChromaQ, quality );
            BitWriter w = new BitWriter();
            MemoryStream s = w.stream;
            void Byte( int b ) => s.WriteByte( (byte)b );
            void Word( int v ){ Byte( v >> 8 ); Byte( v ); }

            Word( 0xFFD8 );
            Word( 0xFFE0 ); Word( 16 ); Byte( 'J' ); Byte( 'F' ); Byte( 'I' ); Byte( 'F' ); Byte( 0 ); Byte( 1 ); Byte( 1 ); Byte( 0 ); Word( 1 ); Word( 1 ); Byte( 0 ); Byte( 0 );
            Word( 0xFFDB ); Word( 2 + 2 * 65 );
            Byte( 0 ); for( int i = 0; i < 64; i++ ) Byte( lq[s_ZigZag[i]] );
            Byte( 1 ); for( int i = 0; i < 64; i++ ) Byte( cq[s_ZigZag[i]] );
            Word( 0xFFC0 ); Word( 17 ); Byte( 8 ); Word( height ); Word( width ); Byte( 3 );
            Byte( 1 ); Byte( 0x11 ); Byte( 0 );
            Byte( 2 ); Byte( 0x11 ); Byte( 1 );
            Byte( 3 ); Byte( 0x11 ); Byte( 1 );
            void Table( int id, byte[] bits, byte[] values ){
               Word( 0xFFC4 ); Word( 2 + 1 + 16 + values.Length ); Byte( id );
               foreach( byte b in bits ) Byte( b );
               foreach( byte v in values ) Byte( v );
            }
            Table( 0x00, s_DcLumaBits, s_DcValues );
            Table( 0x10, s_AcLumaBits, s_AcLumaValues );
            Table( 0x01, s_DcChromaBits, s_DcValues );
            Table( 0x11, s_AcChromaBits, s_AcChromaValues );
            Word( 0xFFDA ); Word( 12 ); Byte( 3 );
            Byte( 1 ); Byte( 0x00 );
            Byte( 2 ); Byte( 0x11 );
            Byte( 3 ); Byte( 0x11 );
            Byte( 0 ); Byte( 63 ); Byte( 0 );

            var dcL = Codes( s_DcLumaBits, s_DcValues );
            var acL = Codes( s_AcLumaBits, s_AcLumaValues );
            var dcC = Codes( s_DcChromaBits, s_DcValues );
            var acC = Codes( s_AcChromaBits, s_AcChromaValues );
            float[] yb = new float[64], cbb = new float[64], crb = new float[64];
            int py = 0, pcb = 0, pcr = 0;
            for( int by = 0; by < height; by += 8 ){
               for( int bx = 0; bx < width; bx += 8 ){
                  for( int j = 0; j < 8; j++ ){
                     // JPEG rows go from the top; the texture's from the bottom
                     int y = height - 1 - Math.Min( by + j, height - 1 );
                     for( int i = 0; i < 8; i++ ){
                        Color32 c = pixels.Length > 0 ? pixels[y * width + Math.Min( bx + i, width - 1 )] : default;
                        yb[j * 8 + i] = 0.299f * c.r + 0.587f * c.g + 0.114f * c.b - 128f;
                        cbb[j * 8 + i] = -0.168736f * c.r - 0.331264f * c.g + 0.5f * c.b;
                        crb[j * 8 + i] = 0.5f * c.r - 0.418688f * c.g - 0.081312f * c.b;
                     }
                  }
                  py = Block( w, yb, lq, py, dcL, acL );
                  pcb = Block( w, cbb, cq, pcb, dcC, acC );
                  pcr = Block( w, crb, cq, pcr, dcC, acC );
               }
            }
            w.Finish();
            Word( 0xFFD9 );
            return s.ToArray();
         }

         static int Category( int v ){
            int a = Math.Abs( v ), n = 0;
            while( a > 0 ){ a >>= 1; n++; }
            return n;
         }

         static void Value( BitWriter w, int v, int size ){
            if( size > 0 ) w.Write( v < 0 ? v + ( 1 << size ) - 1 : v, size );
         }

         static int Block( BitWriter w, float[] block, byte[] q, int previousDc, (int[] code, int[] length) dc, (int[] code, int[] length) ac ){
            // the 2D DCT, as a 1D one over the rows and then over the columns
            double[] rows = new double[64];
            for( int y = 0; y < 8; y++ ){
               for( int u = 0; u < 8; u++ ){
                  double sum = 0;
                  for( int x = 0; x < 8; x++ ) sum += block[y * 8 + x] * s_Cos[x * 8 + u];
                  rows[y * 8 + u] = sum;
               }
            }
            int[] coefficients = new int[64];
            for( int u = 0; u < 8; u++ ){
               for( int v = 0; v < 8; v++ ){
                  double sum = 0;
                  for( int y = 0; y < 8; y++ ) sum += rows[y * 8 + u] * s_Cos[y * 8 + v];
                  double cu = u == 0 ? 1 / Math.Sqrt( 2 ) : 1, cv = v == 0 ? 1 / Math.Sqrt( 2 ) : 1;
                  coefficients[v * 8 + u] = (int)Math.Round( 0.25 * cu * cv * sum / q[v * 8 + u] );
               }
            }
            int dcValue = coefficients[0], diff = dcValue - previousDc, size = Category( diff );
            w.Write( dc.code[size], dc.length[size] );
            Value( w, diff, size );
            int run = 0;
            for( int k = 1; k < 64; k++ ){
               int c = coefficients[s_ZigZag[k]];
               if( c == 0 ){ run++; continue; }
               while( run > 15 ){
                  w.Write( ac.code[0xF0], ac.length[0xF0] );
                  run -= 16;
               }
               size = Category( c );
               int symbol = run << 4 | size;
               w.Write( ac.code[symbol], ac.length[symbol] );
               Value( w, c, size );
               run = 0;
            }
            if( run > 0 ) w.Write( ac.code[0], ac.length[0] );
            return dcValue;
         }
      }
   }
}

// Stand-in for the Unity engine: UnityEngine.Color and Color32, as Unity defines them.
using System;
using System.Globalization;

namespace UnityEngine {
   [Serializable]
   public struct Color : IEquatable<Color>, IFormattable {
      public float r;
      public float g;
      public float b;
      public float a;

      public Color( float r, float g, float b, float a ){ this.r = r; this.g = g; this.b = b; this.a = a; }
      public Color( float r, float g, float b ){ this.r = r; this.g = g; this.b = b; a = 1f; }

      /// <summary>
      /// Unity's Color also has yellow, cyan and gray (the same as grey), which this stub leaves
      /// out.
      /// </summary>
      public static Color red => new Color( 1f, 0f, 0f, 1f );
      public static Color green => new Color( 0f, 1f, 0f, 1f );
      public static Color blue => new Color( 0f, 0f, 1f, 1f );
      public static Color white => new Color( 1f, 1f, 1f, 1f );
      public static Color black => new Color( 0f, 0f, 0f, 1f );
      public static Color magenta => new Color( 1f, 0f, 1f, 1f );
      public static Color grey => new Color( 0.5f, 0.5f, 0.5f, 1f );
      public static Color clear => new Color( 0f, 0f, 0f, 0f );

      public float this[int index] {
         get {
            switch( index ){
               case 0: return r;
               case 1: return g;
               case 2: return b;
               case 3: return a;
               default: throw new IndexOutOfRangeException( "Invalid Color index(" + index + ")!" );
            }
         }
         set {
            switch( index ){
               case 0: r = value; break;
               case 1: g = value; break;
               case 2: b = value; break;
               case 3: a = value; break;
               default: throw new IndexOutOfRangeException( "Invalid Color index(" + index + ")!" );
            }
         }
      }

      /// <summary>
      /// Unity's Color also has linear, gamma, maxColorComponent and the HSV conversions, which
      /// this stub leaves out.
      /// </summary>
      public float grayscale => 0.299f * r + 0.587f * g + 0.114f * b;

      public static Color Lerp( Color a, Color b, float t ){
         t = Mathf.Clamp01( t );
         return new Color( a.r + ( b.r - a.r ) * t, a.g + ( b.g - a.g ) * t, a.b + ( b.b - a.b ) * t, a.a + ( b.a - a.a ) * t );
      }

      public static Color LerpUnclamped( Color a, Color b, float t ) =>
         new Color( a.r + ( b.r - a.r ) * t, a.g + ( b.g - a.g ) * t, a.b + ( b.b - a.b ) * t, a.a + ( b.a - a.a ) * t );

      public static Color operator +( Color a, Color b ) => new Color( a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a );
      public static Color operator -( Color a, Color b ) => new Color( a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a );
      public static Color operator *( Color a, Color b ) => new Color( a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a );
      public static Color operator *( Color a, float b ) => new Color( a.r * b, a.g * b, a.b * b, a.a * b );
      public static Color operator *( float b, Color a ) => new Color( a.r * b, a.g * b, a.b * b, a.a * b );
      public static Color operator /( Color a, float b ) => new Color( a.r / b, a.g / b, a.b / b, a.a / b );
      public static bool operator ==( Color lhs, Color rhs ) => (Vector4)lhs == (Vector4)rhs;
      public static bool operator !=( Color lhs, Color rhs ) => !( lhs == rhs );

      public static implicit operator Vector4( Color c ) => new Vector4( c.r, c.g, c.b, c.a );
      public static implicit operator Color( Vector4 v ) => new Color( v.x, v.y, v.z, v.w );

      public override bool Equals( object other ) => other is Color c && Equals( c );
      public bool Equals( Color other ) => r.Equals( other.r ) && g.Equals( other.g ) && b.Equals( other.b ) && a.Equals( other.a );
      public override int GetHashCode() => ( (Vector4)this ).GetHashCode();

      public override string ToString() => ToString( null, null );
      public string ToString( string format ) => ToString( format, null );

      public string ToString( string format, IFormatProvider formatProvider ){
         if( string.IsNullOrEmpty( format ) ) format = "F3";
         formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
         return "RGBA(" + r.ToString( format, formatProvider ) + ", " + g.ToString( format, formatProvider ) + ", " + b.ToString( format, formatProvider ) + ", " + a.ToString( format, formatProvider ) + ")";
      }
   }

   [Serializable]
   public struct Color32 : IFormattable {
      public byte r;
      public byte g;
      public byte b;
      public byte a;

      public Color32( byte r, byte g, byte b, byte a ){ this.r = r; this.g = g; this.b = b; this.a = a; }

      public byte this[int index] {
         get {
            switch( index ){
               case 0: return r;
               case 1: return g;
               case 2: return b;
               case 3: return a;
               default: throw new IndexOutOfRangeException( "Invalid Color32 index(" + index + ")!" );
            }
         }
         set {
            switch( index ){
               case 0: r = value; break;
               case 1: g = value; break;
               case 2: b = value; break;
               case 3: a = value; break;
               default: throw new IndexOutOfRangeException( "Invalid Color32 index(" + index + ")!" );
            }
         }
      }

      public static implicit operator Color32( Color c ) => new Color32(
         (byte)Math.Round( Mathf.Clamp01( c.r ) * 255f ), (byte)Math.Round( Mathf.Clamp01( c.g ) * 255f ),
         (byte)Math.Round( Mathf.Clamp01( c.b ) * 255f ), (byte)Math.Round( Mathf.Clamp01( c.a ) * 255f ) );

      public static implicit operator Color( Color32 c ) => new Color( c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f );

      /// <summary>
      /// Unity's Color32 also has LerpUnclamped, which this stub leaves out.
      /// </summary>
      public static Color32 Lerp( Color32 a, Color32 b, float t ){
         t = Mathf.Clamp01( t );
         return new Color32( (byte)( a.r + ( b.r - a.r ) * t ), (byte)( a.g + ( b.g - a.g ) * t ), (byte)( a.b + ( b.b - a.b ) * t ), (byte)( a.a + ( b.a - a.a ) * t ) );
      }

      public override string ToString() => ToString( null, null );
      public string ToString( string format ) => ToString( format, null );

      public string ToString( string format, IFormatProvider formatProvider ){
         formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
         return "RGBA(" + r.ToString( format, formatProvider ) + ", " + g.ToString( format, formatProvider ) + ", " + b.ToString( format, formatProvider ) + ", " + a.ToString( format, formatProvider ) + ")";
      }
   }
}

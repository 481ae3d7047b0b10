// Stand-in for the Unity engine: UnityEngine.Gradient, colour and alpha keys blended over 0..1.
// Serialized form: {"colorKeys": [{"color": {"r":1,"g":0,"b":0,"a":1}, "time": 0}, ...], "alphaKeys": [{"alpha": 1, "time": 0}, ...]}.
using System;

namespace UnityEngine {
   [Serializable]
   public struct GradientColorKey {
      public Color color;
      public float time;

      public GradientColorKey( Color col, float time ){
         color = col;
         this.time = time;
      }
   }

   [Serializable]
   public struct GradientAlphaKey {
      public float alpha;
      public float time;

      public GradientAlphaKey( float alpha, float time ){
         this.alpha = alpha;
         this.time = time;
      }
   }

   [Serializable]
   public class Gradient {
      // a new gradient is white and opaque over its whole length, as in Unity
      public GradientColorKey[] colorKeys = { new GradientColorKey( Color.white, 0f ), new GradientColorKey( Color.white, 1f ) };
      /// <summary>
      /// Both key arrays are plain public fields here, so writing into an element of colorKeys or
      /// alphaKeys changes this gradient at once, unlike Unity, whose colorKeys and alphaKeys
      /// properties hand out and take copies, so that a change to a fetched array only counts once
      /// it is assigned back.
      /// </summary>
      public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey( 1f, 0f ), new GradientAlphaKey( 1f, 1f ) };

      public Color Evaluate( float time ){
         Color c = Color.white;
         if( colorKeys != null && colorKeys.Length > 0 ){
            GradientColorKey[] keys = (GradientColorKey[])colorKeys.Clone();
            Array.Sort( keys, ( a, b ) => a.time.CompareTo( b.time ) );
            c = keys[keys.Length - 1].color;
            if( time <= keys[0].time ){
               c = keys[0].color;
            } else {
               for( int i = 0; i < keys.Length - 1; i++ ){
                  if( time <= keys[i + 1].time ){
                     float span = keys[i + 1].time - keys[i].time;
                     c = Color.Lerp( keys[i].color, keys[i + 1].color, span > 0f ? ( time - keys[i].time ) / span : 1f );
                     break;
                  }
               }
            }
         }
         float alpha = 1f;
         if( alphaKeys != null && alphaKeys.Length > 0 ){
            GradientAlphaKey[] keys = (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort( keys, ( a, b ) => a.time.CompareTo( b.time ) );
            alpha = keys[keys.Length - 1].alpha;
            if( time <= keys[0].time ){
               alpha = keys[0].alpha;
            } else {
               for( int i = 0; i < keys.Length - 1; i++ ){
                  if( time <= keys[i + 1].time ){
                     float span = keys[i + 1].time - keys[i].time;
                     alpha = Mathf.Lerp( keys[i].alpha, keys[i + 1].alpha, span > 0f ? ( time - keys[i].time ) / span : 1f );
                     break;
                  }
               }
            }
         }
         c.a = alpha;
         return c;
      }
   }
}

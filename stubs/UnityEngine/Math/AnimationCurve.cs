// Stand-in for the Unity engine: UnityEngine.AnimationCurve and Keyframe. A curve evaluates its keys by cubic
// Hermite interpolation with the keys' tangents, clamped at both ends, as Unity does.
// Serialized form: {"m_Curve": [{"m_Time": 0, "m_Value": 0, "m_InTangent": 1, "m_OutTangent": 1}, ...]}.
using System;

namespace UnityEngine {
   [Serializable]
   public struct Keyframe {
      [SerializeField] float m_Time;
      [SerializeField] float m_Value;
      [SerializeField] float m_InTangent;
      [SerializeField] float m_OutTangent;

      public Keyframe( float time, float value ){
         m_Time = time;
         m_Value = value;
         m_InTangent = 0f;
         m_OutTangent = 0f;
      }

      public Keyframe( float time, float value, float inTangent, float outTangent ){
         m_Time = time;
         m_Value = value;
         m_InTangent = inTangent;
         m_OutTangent = outTangent;
      }

      public float time { get => m_Time; set => m_Time = value; }
      public float value { get => m_Value; set => m_Value = value; }
      public float inTangent { get => m_InTangent; set => m_InTangent = value; }
      public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
   }

   [Serializable]
   public class AnimationCurve {
      [SerializeField] Keyframe[] m_Curve;

      public AnimationCurve( params Keyframe[] keys ){
         m_Curve = Sorted( keys ?? Array.Empty<Keyframe>() );
      }

      public AnimationCurve(){
         m_Curve = Array.Empty<Keyframe>();
      }

      static Keyframe[] Sorted( Keyframe[] keys ){
         Keyframe[] copy = (Keyframe[])keys.Clone();
         Array.Sort( copy, ( a, b ) => a.time.CompareTo( b.time ) );
         return copy;
      }

      public Keyframe[] keys {
         get => (Keyframe[])( m_Curve ?? Array.Empty<Keyframe>() ).Clone();
         set => m_Curve = Sorted( value ?? Array.Empty<Keyframe>() );
      }

      public int length => m_Curve?.Length ?? 0;

      public static AnimationCurve Linear( float timeStart, float valueStart, float timeEnd, float valueEnd ){
         if( timeStart == timeEnd ) return new AnimationCurve( new Keyframe( timeStart, valueStart ) );
         float tangent = ( valueEnd - valueStart ) / ( timeEnd - timeStart );
         return new AnimationCurve( new Keyframe( timeStart, valueStart, 0f, tangent ), new Keyframe( timeEnd, valueEnd, tangent, 0f ) );
      }

      /// <summary>
      /// This stub always clamps outside the first and last key and ignores weighted tangents.
      /// Unity also offers preWrapMode and postWrapMode, such as Loop and PingPong, and weighted
      /// keyframes.
      /// </summary>
      public float Evaluate( float time ){
         Keyframe[] k = m_Curve;
         if( k == null || k.Length == 0 ) return 0f;
         if( time <= k[0].time ) return k[0].value;
         if( time >= k[k.Length - 1].time ) return k[k.Length - 1].value;
         int i = 0;
         while( time > k[i + 1].time ) i++;
         Keyframe a = k[i], b = k[i + 1];
         float dt = b.time - a.time;
         if( dt <= 0f ) return b.value;
         // an infinite tangent makes a step: the value holds until the next key
         if( float.IsInfinity( a.outTangent ) || float.IsInfinity( b.inTangent ) ) return a.value;
         float t = ( time - a.time ) / dt;
         float t2 = t * t, t3 = t2 * t;
         float h00 = 2f * t3 - 3f * t2 + 1f;
         float h10 = t3 - 2f * t2 + t;
         float h01 = -2f * t3 + 3f * t2;
         float h11 = t3 - t2;
         return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
      }
   }
}

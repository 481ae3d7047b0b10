// Stand-in for the Unity Splines package: UnityEngine.Splines (BezierKnot, BezierCurve, Spline, SplineContainer,
// SplineUtility, CurveUtility), with the package's maths: a spline is a chain of cubic Bezier curves between its
// knots (P0 = knot, P1 = knot + its tangent out, P2 = next knot + its tangent in, P3 = next knot); a curve's length
// is that of 30 straight pieces along it, and a spline's t (0..1) runs along its length.
using System;
using System.Collections.Generic;
using Unity.Mathematics;

namespace UnityEngine.Splines {
   public enum TangentMode { AutoSmooth = 0, Linear = 1, Mirrored = 2, Continuous = 3, Broken = 4 }

   // a point of a spline with its two tangents (relative to the point)
   public struct BezierKnot {
      public float3 Position;
      public float3 TangentIn;
      public float3 TangentOut;

      public BezierKnot( float3 position ) : this( position, default, default ){ }

      public BezierKnot( float3 position, float3 tangentIn, float3 tangentOut ){
         Position = position;
         TangentIn = tangentIn;
         TangentOut = tangentOut;
      }
   }

   // a cubic Bezier curve
   public struct BezierCurve {
      public float3 P0, P1, P2, P3;

      public BezierCurve( float3 p0, float3 p1, float3 p2, float3 p3 ){
         P0 = p0;
         P1 = p1;
         P2 = p2;
         P3 = p3;
      }

      // from two points and their tangents (relative to the points)
      public static BezierCurve FromTangent( float3 pointA, float3 tangentOutA, float3 pointB, float3 tangentInB ) =>
         new BezierCurve( pointA, (Vector3)pointA + (Vector3)tangentOutA, (Vector3)pointB + (Vector3)tangentInB, pointB );
   }

   public static class CurveUtility {
      // the number of straight pieces a curve's length is measured with
      internal const int k_Resolution = 30;

      public static float3 EvaluatePosition( BezierCurve curve, float t ){
         t = Mathf.Clamp01( t );
         float u = 1f - t;
         return (Vector3)curve.P0 * ( u * u * u ) + (Vector3)curve.P1 * ( 3f * u * u * t ) + (Vector3)curve.P2 * ( 3f * u * t * t ) + (Vector3)curve.P3 * ( t * t * t );
      }

      // the derivative of the curve at t
      public static float3 EvaluateTangent( BezierCurve curve, float t ){
         t = Mathf.Clamp01( t );
         float u = 1f - t;
         Vector3 p0 = curve.P0, p1 = curve.P1, p2 = curve.P2, p3 = curve.P3;
         return ( p1 - p0 ) * ( 3f * u * u ) + ( p2 - p1 ) * ( 6f * u * t ) + ( p3 - p2 ) * ( 3f * t * t );
      }

      // the length along the curve at each of k_Resolution + 1 evenly spaced values of t
      internal static float[] Lengths( BezierCurve curve ){
         float[] lengths = new float[k_Resolution + 1];
         Vector3 previous = EvaluatePosition( curve, 0f );
         for( int i = 1; i <= k_Resolution; i++ ){
            Vector3 p = EvaluatePosition( curve, i / (float)k_Resolution );
            lengths[i] = lengths[i - 1] + ( p - previous ).magnitude;
            previous = p;
         }
         return lengths;
      }
   }

   public class Spline {
      readonly List<BezierKnot> m_Knots = new List<BezierKnot>();
      // the length table of each curve, made when first needed
      List<float[]> m_Lengths;

      public int Count => m_Knots.Count;
      public IEnumerable<BezierKnot> Knots => m_Knots;

      // adds the knot at the end, its tangents as they are (TangentMode.Broken)
      public void Add( BezierKnot item ){
         m_Knots.Add( item );
         m_Lengths = null;
      }

      // sets the mode of every knot there is; a continuous knot's tangent in points opposite its tangent out
      public void SetTangentMode( TangentMode mode ){
         if( mode != TangentMode.Continuous ) return;
         for( int i = 0; i < m_Knots.Count; i++ ){
            BezierKnot k = m_Knots[i];
            Vector3 tangentOut = k.TangentOut;
            k.TangentIn = -tangentOut.normalized * ( (Vector3)k.TangentIn ).magnitude;
            m_Knots[i] = k;
         }
         m_Lengths = null;
      }

      internal BezierCurve Curve( int index ){
         BezierKnot a = m_Knots[index], b = m_Knots[index + 1];
         return BezierCurve.FromTangent( a.Position, a.TangentOut, b.Position, b.TangentIn );
      }

      List<float[]> LengthTables(){
         if( m_Lengths != null ) return m_Lengths;
         m_Lengths = new List<float[]>();
         for( int i = 0; i + 1 < m_Knots.Count; i++ ) m_Lengths.Add( CurveUtility.Lengths( Curve( i ) ) );
         return m_Lengths;
      }

      public float GetLength(){
         float length = 0f;
         foreach( float[] table in LengthTables() ) length += table[CurveUtility.k_Resolution];
         return length;
      }

      // the curve at the spline's t (0..1 along its length) and the curve's own t there
      internal int SplineToCurveT( float splineT, out float curveT ){
         List<float[]> tables = LengthTables();
         if( tables.Count == 0 ) throw new InvalidOperationException( "The spline needs at least two knots to be evaluated" );
         float distance = Mathf.Clamp01( splineT ) * GetLength(), start = 0f;
         for( int i = 0; i < tables.Count; i++ ){
            float[] table = tables[i];
            float curveLength = table[CurveUtility.k_Resolution];
            if( distance <= start + curveLength ){
               curveT = DistanceToT( table, distance - start );
               return i;
            }
            start += curveLength;
         }
         curveT = 1f;
         return tables.Count - 1;
      }

      // the curve's t at a distance along it, between the entries of its length table
      static float DistanceToT( float[] table, float distance ){
         int n = CurveUtility.k_Resolution;
         if( table[n] <= 0f ) return 0f;
         if( distance <= 0f ) return 0f;
         for( int i = 1; i <= n; i++ ){
            if( distance <= table[i] ){
               float span = table[i] - table[i - 1];
               float f = span > 0f ? ( distance - table[i - 1] ) / span : 0f;
               return ( i - 1 + f ) / n;
            }
         }
         return 1f;
      }
   }

   public sealed class SplineContainer : MonoBehaviour {
      // a new container holds one empty spline
      readonly List<Spline> m_Splines = new List<Spline>{ new Spline() };

      public IReadOnlyList<Spline> Splines => m_Splines;

      internal List<Spline> SplineList => m_Splines;
   }

   public static class SplineUtility {
      public static Spline AddSpline( SplineContainer container ){
         Spline spline = new Spline();
         container.SplineList.Add( spline );
         return spline;
      }

      public static void RemoveSplineAt( SplineContainer container, int splineIndex ){
         if( splineIndex < 0 || splineIndex >= container.SplineList.Count ) throw new ArgumentOutOfRangeException( nameof( splineIndex ) );
         container.SplineList.RemoveAt( splineIndex );
      }

      // the position at t (0..1 along the spline's length)
      public static float3 EvaluatePosition( this Spline spline, float t ){
         int curve = spline.SplineToCurveT( t, out float curveT );
         return CurveUtility.EvaluatePosition( spline.Curve( curve ), curveT );
      }

      // the derivative of the spline's curve at t (0..1 along the spline's length)
      public static float3 EvaluateTangent( this Spline spline, float t ){
         int curve = spline.SplineToCurveT( t, out float curveT );
         return CurveUtility.EvaluateTangent( spline.Curve( curve ), curveT );
      }
   }
}

using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Utils;
using Utils.DCEL;
using Xunit;

namespace Game.Tests {
   // rules of src/Utils and UINumberFormatter that the UI, the timers and the map generation rest on
   public class UtilsRulesTests {
      [Theory]
      [InlineData( 1500, 2, "1.5k" )]      // zeros after the last non-zero digit are cut
      [InlineData( 2000000, 2, "2M" )]     // an all-zero fraction goes with its point
      [InlineData( 1000, 1, "1k" )]        // a threshold itself takes its symbol
      [InlineData( 999, 1, "999" )]        // below 1000: no symbol
      [InlineData( 0.5, 1, "0" )]          // below 1 (zero, negatives): "0"
      public void NumberFormatterScalesBySymbolAndTrimsZeros( double num, int digits, string expected ){
         CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo( "en-US" );
         Assert.Equal( expected, UINumberFormatter.NFormatter( num, digits ) );
      }

      // each mode with maxTime 1 and 2.5 accumulated, then what the carried remainder gives on the next call
      [Theory]
      [InlineData( AccumulatedTimer.Mode.wait_for_maxtime, 2.5f, 0.5f, false, 0f )]            // overshoot reported once, then dropped
      [InlineData( AccumulatedTimer.Mode.strict_maxtime_and_multiple, 2f, 0.5f, true, 1f )]    // whole multiples, 0.5 carried
      [InlineData( AccumulatedTimer.Mode.strict_only_maxtime, 1f, 0f, true, 1f )]              // one period, 1.5 carried fires alone
      public void AccumulatedTimerModesReportAndCarry( AccumulatedTimer.Mode mode, float firstTime, float nextDt, bool firesAgain, float nextTime ){
         AccumulatedTimer timer = new AccumulatedTimer( 1f, mode );
         Assert.False( timer.AddAndCheck( 0.4f, out float time ) );
         Assert.Equal( 0f, time );
         Assert.True( timer.AddAndCheck( 2.1f, out time ) );
         Assert.Equal( firstTime, time, 4 );
         Assert.Equal( firesAgain, timer.AddAndCheck( nextDt, out time ) );
         Assert.Equal( nextTime, time, 4 );
      }

      [Fact]
      public void DelaunayTriangulationCoversTheSitesWithEmptyCircumcircles(){
         System.Random random = new System.Random( 7 );
         List<MathHelpers.Circle2D> sites = new List<MathHelpers.Circle2D>{
            new MathHelpers.Circle2D( 0, 0, 1 ), new MathHelpers.Circle2D( 100, 0, 1 ),
            new MathHelpers.Circle2D( 0, 100, 1 ), new MathHelpers.Circle2D( 100, 100, 1 )
         };
         for( int i = 0; i < 30; i++ ) sites.Add( new MathHelpers.Circle2D( (float)( 1 + 98 * random.NextDouble() ), (float)( 1 + 98 * random.NextDouble() ), 1 ) );
         DelaunayTriangulator triangulator = new DelaunayTriangulator( new Rect( 0, 0, 100, 100 ) );
         triangulator.Build( sites );
         DoublyConnectedEdgeList dcel = triangulator.DCEL;

         // the super triangle is gone: only the sites are left, each a corner of the triangulation
         Assert.Equal( sites.Count, dcel.vertices.Count );
         Assert.NotEmpty( dcel.polygons );
         foreach( Polygon triangle in dcel.polygons ){
            HalfEdge e = triangle.firstEdge;
            Vector2 a = e.vertex.position, b = e.next.vertex.position, c = e.next.next.vertex.position;
            Assert.Same( e, e.next.next.next );
            // the Delaunay rule: no site lies inside a triangle's circumcircle
            foreach( MathHelpers.Circle2D site in sites ){
               Assert.True( InCircle( a, b, c, site.center ) <= 1e-3, $"site {site.center} lies in the circumcircle of {a} {b} {c}" );
            }
         }
      }

      // > 0 when d lies inside the circle through a, b, c (for either winding)
      static double InCircle( Vector2 a, Vector2 b, Vector2 c, Vector2 d ){
         double ax = a.x - d.x, ay = a.y - d.y, bx = b.x - d.x, by = b.y - d.y, cx = c.x - d.x, cy = c.y - d.y;
         double det = ( ax * ax + ay * ay ) * ( bx * cy - cx * by ) - ( bx * bx + by * by ) * ( ax * cy - cx * ay ) + ( cx * cx + cy * cy ) * ( ax * by - bx * ay );
         double orientation = ( b.x - a.x ) * ( c.y - a.y ) - ( b.y - a.y ) * ( c.x - a.x );
         return orientation > 0 ? det : -det;
      }
   }
}

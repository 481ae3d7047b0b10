// Stand-in for the FastNoise noise library (global FastNoise class), with the cellular noise the game asks
// for: the plane is cut into unit cells (after scaling by the frequency), each cell holds one feature point
// jittered by a hash of the seed and the cell, and a sample returns, as its return type says, a
// combination of the (squared Euclidean) distances to the two nearest feature points, shifted to about -1..1.
using System;

public class FastNoise {
   public enum NoiseType { Cellular }
   public enum CellularDistanceFunction { Euclidean }
   public enum CellularReturnType { Distance2Add }

   // how far a feature point may lie from its cell's centre
   const float CELL_JITTER = 0.45f;

   readonly int m_Seed;
   float m_Frequency = 0.01f;
   NoiseType m_NoiseType = NoiseType.Cellular;
   CellularDistanceFunction m_CellularDistanceFunction = CellularDistanceFunction.Euclidean;
   CellularReturnType m_CellularReturnType = CellularReturnType.Distance2Add;

   public FastNoise( int seed = 1337 ){
      m_Seed = seed;
   }

   public void SetNoiseType( NoiseType noiseType ){ m_NoiseType = noiseType; }
   public void SetFrequency( float frequency ){ m_Frequency = frequency; }
   public void SetCellularDistanceFunction( CellularDistanceFunction cellularDistanceFunction ){ m_CellularDistanceFunction = cellularDistanceFunction; }
   public void SetCellularReturnType( CellularReturnType cellularReturnType ){ m_CellularReturnType = cellularReturnType; }

   public float GetNoise( float x, float y ){
      switch( m_NoiseType ){
         case NoiseType.Cellular:
            return GetCellular( x, y );
         default:
            throw new InvalidOperationException( "Unknown noise type " + m_NoiseType );
      }
   }

   public float GetCellular( float x, float y ){
      x *= m_Frequency;
      y *= m_Frequency;
      int xr = (int)Math.Round( x );
      int yr = (int)Math.Round( y );
      float nearest = float.MaxValue, second = float.MaxValue;
      for( int xi = xr - 1; xi <= xr + 1; xi++ ){
         for( int yi = yr - 1; yi <= yr + 1; yi++ ){
            double angle = ( Hash( xi, yi ) & 1023 ) * ( 2.0 * Math.PI / 1024.0 );
            float dx = xi + (float)Math.Cos( angle ) * CELL_JITTER - x;
            float dy = yi + (float)Math.Sin( angle ) * CELL_JITTER - y;
            float distance = Distance( dx, dy );
            if( distance < nearest ){
               second = nearest;
               nearest = distance;
            } else if( distance < second ){
               second = distance;
            }
         }
      }
      switch( m_CellularReturnType ){
         case CellularReturnType.Distance2Add:
            return second + nearest - 1f;
         default:
            throw new InvalidOperationException( "Unknown cellular return type " + m_CellularReturnType );
      }
   }

   float Distance( float dx, float dy ){
      switch( m_CellularDistanceFunction ){
         case CellularDistanceFunction.Euclidean:
            return dx * dx + dy * dy;
         default:
            throw new InvalidOperationException( "Unknown distance function " + m_CellularDistanceFunction );
      }
   }

   int Hash( int x, int y ){
      unchecked {
         int hash = m_Seed ^ ( x * 1619 ) ^ ( y * 31337 );
         hash = hash * hash * hash * 60493;
         return ( hash >> 13 ) ^ hash;
      }
   }
}

// Stand-in for the Uween tween library: a tween is a component on the animated GameObject that moves one
// value from where it starts to a target over a duration, frame by frame in its Update (scaled time),
// optionally after a delay, eased by a custom curve, played back again (Reflect) and repeated. Adding a
// tween of a kind the object already has restarts that component, as Uween does.
using UnityEngine;

namespace Uween {
   public delegate void Callback();

   public abstract class Tween : MonoBehaviour {
      float m_Duration;
      float m_DelayLeft;
      float m_Elapsed;
      bool m_Started;
      bool m_Reflect;
      bool m_Backwards;
      // extra plays after the first one; negative: endless
      int m_RepeatsLeft;
      AnimationCurve m_Curve;

      public event Callback OnComplete;

      internal static T Get<T>( GameObject g, float duration ) where T : Tween {
         if( !g.TryGetComponent( out T tween ) ) tween = g.AddComponent<T>();
         tween.m_Duration = duration;
         tween.m_DelayLeft = 0f;
         tween.m_Elapsed = 0f;
         tween.m_Started = false;
         tween.m_Reflect = false;
         tween.m_Backwards = false;
         tween.m_RepeatsLeft = 0;
         tween.m_Curve = null;
         tween.OnComplete = null;
         tween.ResetFrom();
         tween.enabled = true;
         return tween;
      }

      internal void SetDelay( float delay ){ m_DelayLeft = delay; }
      internal void SetReflect(){ m_Reflect = true; }
      internal void SetRepeat( int count ){ m_RepeatsLeft = count; }
      internal void SetCurve( AnimationCurve curve ){ m_Curve = curve; }

      // the value where the tween starts, taken when it starts unless From gave one
      protected abstract void ResetFrom();
      protected abstract void CaptureFrom();
      // moves the value to the given share (0 = start, 1 = target) of the way
      protected abstract void Apply( float share );

      void Update(){
         float dt = Time.deltaTime;
         if( !m_Started ){
            m_DelayLeft -= dt;
            if( m_DelayLeft > 0f ) return;
            dt = -m_DelayLeft;
            m_Started = true;
            CaptureFrom();
         }
         if( m_Duration <= 0f ){
            Finish();
            return;
         }
         m_Elapsed += dt;
         while( m_Elapsed >= m_Duration ){
            if( m_Reflect && !m_Backwards ){
               m_Backwards = true;
            } else if( m_RepeatsLeft != 0 ){
               if( m_RepeatsLeft > 0 ) m_RepeatsLeft--;
               m_Backwards = false;
            } else {
               Finish();
               return;
            }
            m_Elapsed -= m_Duration;
         }
         float t = m_Elapsed / m_Duration;
         Apply( Ease( m_Backwards ? 1f - t : t ) );
      }

      float Ease( float t ) => m_Curve != null ? m_Curve.Evaluate( t ) : t;

      void Finish(){
         Apply( Ease( m_Reflect ? 0f : 1f ) );
         enabled = false;
         OnComplete?.Invoke();
      }
   }

   // a tween of one float
   public abstract class TweenVec1 : Tween {
      float m_From, m_To;
      bool m_HasFrom;

      protected abstract float Value { get; set; }

      internal void SetTo( float to ){ m_To = to; }

      internal void SetFrom( float from ){
         m_From = from;
         m_HasFrom = true;
         Value = from;
      }

      protected override void ResetFrom(){ m_HasFrom = false; }

      protected override void CaptureFrom(){
         if( !m_HasFrom ) m_From = Value;
      }

      protected override void Apply( float share ){ Value = m_From + ( m_To - m_From ) * share; }
   }

   // a tween of two floats
   public abstract class TweenVec2 : Tween {
      Vector2 m_From, m_To;

      protected abstract Vector2 Value { get; set; }

      internal void SetTo( Vector2 to ){ m_To = to; }

      protected override void ResetFrom(){ }

      protected override void CaptureFrom(){ m_From = Value; }

      protected override void Apply( float share ){ Value = m_From + ( m_To - m_From ) * share; }
   }
}

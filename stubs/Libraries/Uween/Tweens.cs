// Stand-in for the Uween tween library: the tween kinds the game adds (alpha, scale, position, rotation,
// fill amount, canvas group alpha, layout minimum width) and the fluent calls that configure them. A tween
// whose object lacks the animated component (no Graphic for TweenA, say) still runs its time and
// completes, moving nothing.
using UnityEngine;
using UnityEngine.UI;

namespace Uween {
   // alpha of the object's Graphic
   public class TweenA : TweenVec1 {
      public static TweenA Add( GameObject g, float duration, float to ){
         TweenA tween = Get<TweenA>( g, duration );
         tween.SetTo( to );
         return tween;
      }

      protected override float Value {
         get => TryGetComponent( out Graphic graphic ) ? graphic.color.a : 0f;
         set {
            if( !TryGetComponent( out Graphic graphic ) ) return;
            Color c = graphic.color;
            c.a = value;
            graphic.color = c;
         }
      }
   }

   // alpha of the object's CanvasGroup
   public class TweenCanvasGroupA : TweenVec1 {
      public static TweenCanvasGroupA Add( GameObject g, float duration, float to ){
         TweenCanvasGroupA tween = Get<TweenCanvasGroupA>( g, duration );
         tween.SetTo( to );
         return tween;
      }

      protected override float Value {
         get => TryGetComponent( out CanvasGroup group ) ? group.alpha : 0f;
         set {
            if( TryGetComponent( out CanvasGroup group ) ) group.alpha = value;
         }
      }
   }

   // fill amount of the object's Image
   public class TweenFillAmount : TweenVec1 {
      public static TweenFillAmount Add( GameObject g, float duration, float to ){
         TweenFillAmount tween = Get<TweenFillAmount>( g, duration );
         tween.SetTo( to );
         return tween;
      }

      protected override float Value {
         get => TryGetComponent( out Image image ) ? image.fillAmount : 0f;
         set {
            if( TryGetComponent( out Image image ) ) image.fillAmount = value;
         }
      }
   }

   // minimum width of the object's LayoutElement
   public class TweenLayoutElementMinWidth : TweenVec1 {
      public static TweenLayoutElementMinWidth Add( GameObject g, float duration, float to ){
         TweenLayoutElementMinWidth tween = Get<TweenLayoutElementMinWidth>( g, duration );
         tween.SetTo( to );
         return tween;
      }

      protected override float Value {
         get => TryGetComponent( out LayoutElement element ) ? element.minWidth : 0f;
         set {
            if( TryGetComponent( out LayoutElement element ) ) element.minWidth = value;
         }
      }
   }

   // local x and y scale together
   public class TweenSXY : TweenVec1 {
      public static TweenSXY Add( GameObject g, float duration, float to ){
         TweenSXY tween = Get<TweenSXY>( g, duration );
         tween.SetTo( to );
         return tween;
      }

      protected override float Value {
         get => transform.localScale.x;
         set => transform.localScale = new Vector3( value, value, transform.localScale.z );
      }
   }

   // local rotation about y, in degrees
   public class TweenRY : TweenVec1 {
      public static TweenRY Add( GameObject g, float duration, float to ){
         TweenRY tween = Get<TweenRY>( g, duration );
         tween.SetTo( to );
         return tween;
      }

      protected override float Value {
         get {
            float y = transform.localRotation.eulerAngles.y;
            return y > 180f ? y - 360f : y;
         }
         set {
            Vector3 euler = transform.localRotation.eulerAngles;
            transform.localRotation = Quaternion.Euler( euler.x, value, euler.z );
         }
      }
   }

   // x and y of the local position
   public class TweenXY : TweenVec2 {
      public static TweenXY Add( GameObject g, float duration, Vector2 to ){
         TweenXY tween = Get<TweenXY>( g, duration );
         tween.SetTo( to );
         return tween;
      }

      protected override Vector2 Value {
         get => transform.localPosition;
         set => transform.localPosition = new Vector3( value.x, value.y, transform.localPosition.z );
      }
   }

   public static class FluentSyntax {
      // waits this many seconds before the tween starts
      public static T Delay<T>( this T tween, float delay ) where T : Tween {
         tween.SetDelay( delay );
         return tween;
      }

      // after reaching the target the tween plays back to its start, in the same duration
      public static T Reflect<T>( this T tween ) where T : Tween {
         tween.SetReflect();
         return tween;
      }

      // plays the tween (and its reflection) this many more times; negative or none given: without end
      public static T Repeat<T>( this T tween, int count = -1 ) where T : Tween {
         tween.SetRepeat( count );
         return tween;
      }

      // starts from this value instead of the current one
      public static T From<T>( this T tween, float from ) where T : TweenVec1 {
         tween.SetFrom( from );
         return tween;
      }

      // eases the progress by the curve (time 0..1 to share 0..1); with onUpdate false the curve is not
      // applied on the updates and the progress stays linear
      public static T EaseCustomCurve<T>( this T tween, AnimationCurve curve, bool onUpdate = true ) where T : Tween {
         tween.SetCurve( onUpdate ? curve : null );
         return tween;
      }

      // stops every tween on the object where it is; a later Add restarts it
      public static void PauseTweens( this GameObject g ){
         foreach( Tween tween in g.GetComponents<Tween>() ) tween.enabled = false;
      }
   }
}

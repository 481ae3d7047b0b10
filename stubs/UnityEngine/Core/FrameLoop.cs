// Stand-in for the Unity engine's player loop: runs one frame at a time (time, Start, Update, coroutines,
// Invoke, queued async continuations, LateUpdate, destruction at the end of the frame, end-of-frame
// coroutines, quitting). The Player and the tests drive it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine {
   public static class FrameLoop {
      static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
      static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
      static readonly List<Coroutine> s_EndOfFrame = new List<Coroutine>();
      static readonly List<Object> s_DestroyQueue = new List<Object>();
      static readonly List<(Object obj, float time)> s_DelayedDestroy = new List<(Object, float)>();
      static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
      static MainThreadSynchronizationContext s_Context;
      static bool s_ShutDown;

      class InvokeEntry {
         public MonoBehaviour target;
         public string method;
         public float time;
         public bool cancelled;
      }

      // called at the start of each frame, after time advanced and before Update (the input step hooks in here)
      public static event Action earlyUpdate;

      // true once Application.Quit went through (or Shutdown ran); the Player then exits with exitCode
      public static bool hasQuit => s_ShutDown;
      public static int exitCode => Application.s_ExitCode;

      internal static bool IsMainThread => s_Context == null || s_Context.mainThreadId == Thread.CurrentThread.ManagedThreadId;

      // makes the calling thread the main thread: installs the main-thread SynchronizationContext
      public static void Begin(){
         if( s_Context != null && s_Context.mainThreadId == Thread.CurrentThread.ManagedThreadId ) return;
         s_Context = new MainThreadSynchronizationContext( Thread.CurrentThread.ManagedThreadId );
         SynchronizationContext.SetSynchronizationContext( s_Context );
         Time.Begin();
      }

      /// <summary>
      /// RunFrame calls no FixedUpdate and does no physics or rendering, unlike Unity's player
      /// loop.
      /// </summary>
      public static void RunFrame(){
         Begin();
         Time.BeginFrame();
         Invoke( earlyUpdate );

         CompactBehaviours();
         int count = s_Behaviours.Count;
         for( int i = 0; i < count; i++ ){
            MonoBehaviour mb = s_Behaviours[i];
            if( mb.m_InLoop && !mb.m_Started && !mb.m_Destroyed ) mb.CallStart();
         }
         count = s_Behaviours.Count;
         for( int i = 0; i < count; i++ ){
            MonoBehaviour mb = s_Behaviours[i];
            if( !mb.m_InLoop || !mb.m_Started || mb.m_Destroyed ) continue;
            Action update = mb.UpdateMethod;
            if( update != null ) Call( update, mb );
         }

         ResumeCoroutines();
         RunInvokes();
         for( int i = 0; i < s_DelayedDestroy.Count; i++ ){
            if( s_DelayedDestroy[i].time <= Time.time ){
               RequestDestroy( s_DelayedDestroy[i].obj );
               s_DelayedDestroy.RemoveAt( i-- );
            }
         }
         s_Context.RunQueued( Time.frameCount );

         count = s_Behaviours.Count;
         for( int i = 0; i < count; i++ ){
            MonoBehaviour mb = s_Behaviours[i];
            if( !mb.m_InLoop || !mb.m_Started || mb.m_Destroyed ) continue;
            Action lateUpdate = mb.LateUpdateMethod;
            if( lateUpdate != null ) Call( lateUpdate, mb );
         }

         DestroyQueued();

         // With no rendering step, WaitForEndOfFrame coroutines resume right after LateUpdate and
         // the first destruction pass; Unity resumes them after the frame is rendered.
         Coroutine[] endOfFrame = s_EndOfFrame.ToArray();
         s_EndOfFrame.Clear();
         foreach( Coroutine co in endOfFrame ){
            if( !co.m_Done ) Step( co );
         }
         DestroyQueued();

         if( Application.s_QuitRequested ){
            Application.s_QuitRequested = false;
            if( Application.AllowQuit() ) Shutdown();
         }
      }

      // the player stops: Application.quitting, PlayerPrefs saved
      public static void Shutdown(){
         if( s_ShutDown ) return;
         s_ShutDown = true;
         Application.RaiseQuitting();
         PlayerPrefs.Save();
      }

      static void Invoke( Action action ){
         if( action == null ) return;
         foreach( Action a in action.GetInvocationList() ) Call( a, null );
      }

      static void Call( Action action, Object context ){
         try {
            action();
         } catch( Exception e ){
            Debug.LogException( e, context );
         }
      }

      // ---------------- behaviours ----------------

      internal static void Register( MonoBehaviour mb ){
         mb.m_InLoop = true;
         if( !mb.m_InLoopList ){
            mb.m_InLoopList = true;
            s_Behaviours.Add( mb );
         }
      }

      internal static void Unregister( MonoBehaviour mb ){
         mb.m_InLoop = false;
      }

      static void CompactBehaviours(){
         s_Behaviours.RemoveAll( mb => {
            if( mb.m_InLoop && !mb.m_Destroyed ) return false;
            mb.m_InLoopList = false;
            return true;
         } );
      }

      // ---------------- destruction ----------------

      internal static void RequestDestroy( Object obj ){
         if( obj.m_DestroyRequested || obj.m_Destroyed ) return;
         obj.m_DestroyRequested = true;
         s_DestroyQueue.Add( obj );
      }

      internal static void DestroyLater( Object obj, float delay ){
         s_DelayedDestroy.Add( (obj, Time.time + delay) );
      }

      static void DestroyQueued(){
         while( s_DestroyQueue.Count > 0 ){
            Object[] queue = s_DestroyQueue.ToArray();
            s_DestroyQueue.Clear();
            foreach( Object obj in queue ){
               try {
                  obj.DestroyNow();
               } catch( Exception e ){
                  Debug.LogException( e, obj );
               }
            }
         }
      }

      // ---------------- coroutines ----------------

      internal static Coroutine StartCoroutine( MonoBehaviour owner, IEnumerator routine ){
         Coroutine co = new Coroutine{ m_Owner = owner, m_Routine = routine };
         co.m_Stack.Push( routine );
         s_Coroutines.Add( co );
         Step( co );
         return co;
      }

      internal static List<Coroutine> CoroutinesOf( MonoBehaviour owner ){
         List<Coroutine> result = new List<Coroutine>();
         foreach( Coroutine co in s_Coroutines ){
            if( co.m_Owner == (object)owner && !co.m_Done ) result.Add( co );
         }
         return result;
      }

      internal static void StopCoroutine( Coroutine co ){
         if( co.m_Done ) return;
         co.m_Done = true;
         co.m_Stack.Clear();
         s_Coroutines.Remove( co );
      }

      static void Finish( Coroutine co ){
         StopCoroutine( co );
         Coroutine[] waiters = co.m_Waiters.ToArray();
         co.m_Waiters.Clear();
         foreach( Coroutine w in waiters ){
            if( !w.m_Done ) Step( w );
         }
      }

      // runs the coroutine until it yields something to wait for
      static void Step( Coroutine co ){
         while( !co.m_Done ){
            IEnumerator top = co.m_Stack.Peek();
            bool moved;
            try {
               moved = top.MoveNext();
            } catch( Exception e ){
               Debug.LogException( e, co.m_Owner );
               Finish( co );
               return;
            }
            if( co.m_Done ) return;
            if( !moved ){
               co.m_Stack.Pop();
               if( co.m_Stack.Count == 0 ){
                  Finish( co );
                  return;
               }
               continue;
            }
            co.m_YieldFrame = Time.frameCount;
            switch( top.Current ){
               case WaitForSeconds w:
                  co.m_Wait = CoroutineWait.Seconds;
                  co.m_WakeTime = Time.time + w.m_Seconds;
                  return;
               case WaitForEndOfFrame _:
                  co.m_Wait = CoroutineWait.EndOfFrame;
                  s_EndOfFrame.Add( co );
                  return;
               case Coroutine other:
                  if( other.m_Done ) continue;
                  co.m_Wait = CoroutineWait.Coroutine;
                  other.m_Waiters.Add( co );
                  return;
               case AsyncOperation op:
                  co.m_Wait = CoroutineWait.Operation;
                  co.m_Operation = op;
                  return;
               case IEnumerator nested:
                  co.m_Stack.Push( nested );
                  continue;
               default:
                  co.m_Wait = CoroutineWait.NextFrame;
                  return;
            }
         }
      }

      static void ResumeCoroutines(){
         foreach( Coroutine co in s_Coroutines.ToArray() ){
            if( co.m_Done || co.m_YieldFrame >= Time.frameCount ) continue;
            if( co.m_Owner == null ){
               StopCoroutine( co );
               continue;
            }
            bool resume = co.m_Wait switch {
               CoroutineWait.NextFrame => true,
               CoroutineWait.Seconds => Time.time >= co.m_WakeTime,
               CoroutineWait.Operation => co.m_Operation.isDone,
               _ => false
            };
            if( resume ) Step( co );
         }
      }

      // ---------------- Invoke ----------------

      internal static void AddInvoke( MonoBehaviour target, string method, float delay ){
         s_Invokes.Add( new InvokeEntry{ target = target, method = method, time = Time.time + delay } );
      }

      internal static void CancelInvoke( MonoBehaviour target ){
         foreach( InvokeEntry e in s_Invokes ){
            if( e.target == (object)target ) e.cancelled = true;
         }
         s_Invokes.RemoveAll( e => e.cancelled );
      }

      static void RunInvokes(){
         foreach( InvokeEntry e in s_Invokes.ToArray() ){
            if( e.cancelled || e.time > Time.time ) continue;
            if( e.target == null ){
               e.cancelled = true;
               continue;
            }
            e.cancelled = true;
            if( MonoBehaviour.FindMessage( e.target.GetType(), e.method ) == null ){
               Debug.LogError( "Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called." );
            } else {
               e.target.CallMessage( e.method );
            }
         }
         s_Invokes.RemoveAll( e => e.cancelled );
      }
   }

   // Unity's main-thread SynchronizationContext: continuations posted to it run on the player loop, each in a
   // frame after the one in which it was posted (so Task.Yield resumes on a later frame)
   internal sealed class MainThreadSynchronizationContext : SynchronizationContext {
      readonly ConcurrentQueue<(SendOrPostCallback callback, object state, int frame, ManualResetEventSlim done)> m_Queue =
         new ConcurrentQueue<(SendOrPostCallback, object, int, ManualResetEventSlim)>();
      readonly List<(SendOrPostCallback callback, object state, int frame, ManualResetEventSlim done)> m_Later =
         new List<(SendOrPostCallback, object, int, ManualResetEventSlim)>();
      internal readonly int mainThreadId;

      public MainThreadSynchronizationContext( int mainThreadId ){
         this.mainThreadId = mainThreadId;
      }

      public override SynchronizationContext CreateCopy() => this;

      public override void Post( SendOrPostCallback d, object state ){
         m_Queue.Enqueue( (d, state, Time.frameCount, null) );
      }

      public override void Send( SendOrPostCallback d, object state ){
         if( Thread.CurrentThread.ManagedThreadId == mainThreadId ){
            d( state );
            return;
         }
         using ManualResetEventSlim done = new ManualResetEventSlim();
         m_Queue.Enqueue( (d, state, -1, done) );
         done.Wait();
      }

      // runs the continuations posted before this frame
      internal void RunQueued( int frame ){
         while( m_Queue.TryDequeue( out var item ) ) m_Later.Add( item );
         var ready = m_Later.FindAll( item => item.frame < frame );
         m_Later.RemoveAll( item => item.frame < frame );
         SynchronizationContext previous = Current;
         SetSynchronizationContext( this );
         try {
            foreach( var item in ready ){
               try {
                  item.callback( item.state );
               } catch( Exception e ){
                  Debug.LogException( e );
               } finally {
                  item.done?.Set();
               }
            }
         } finally {
            SetSynchronizationContext( previous );
         }
      }
   }
}

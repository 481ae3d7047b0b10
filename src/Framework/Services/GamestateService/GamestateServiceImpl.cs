/*
 * Holds the gamestates the core created and a stack of running ones, and turns switch, push and
 * pop requests into calls of the IGamestate steps. Requests can be queued by any caller. A single
 * RunRequestsAsync, started from Tick, drains them. The switching flag keeps Tick from starting a
 * second run, or ticking Current, while steps are awaited. Current and Next are updated at each
 * step, so callers can see which state is being left and which is being entered.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Framework.Services.GamestateService {
   /// <summary>
   /// The framework's gamestate service. The core hands it the gamestates after booting and ticks
   /// it every frame. Switches asked for are queued and run one after another on the next tick;
   /// the current state is ticked only while no switch runs, so a state is never ticked before
   /// its PostEnter.
   /// </summary>
   public class GamestateServiceImpl : IGamestateService {
      enum RequestKind {
         Switch,
         Push,
         Pop
      }

      class Request {
         public RequestKind kind;
         public Type gamestateType;
         public object context;
         public bool exitStackedStates;
      }

      readonly List<IGamestate> gamestates = new List<IGamestate>();
      // the running states, the current one last
      readonly List<IGamestate> stack = new List<IGamestate>();
      // asked for from any thread, run on the main thread
      readonly ConcurrentQueue<Request> requests = new ConcurrentQueue<Request>();
      /// <summary>
      /// Set while RunRequestsAsync drains the queue; Tick returns early while it is set.
      /// </summary>
      bool switching;

      public IGamestate Current { get; private set; }
      public IGamestate Next { get; private set; }

      public void AddGamestates( List<IGamestate> states ){
         gamestates.AddRange( states );
      }

      public void SwitchTo<T>( object context, bool exitStackedStates = false ) where T : class, IGamestate {
         requests.Enqueue( new Request { kind = RequestKind.Switch, gamestateType = typeof( T ), context = context, exitStackedStates = exitStackedStates } );
      }

      public void PushGamestate<T>( object context ) where T : class, IGamestate {
         requests.Enqueue( new Request { kind = RequestKind.Push, gamestateType = typeof( T ), context = context } );
      }

      public void PopGamestate(){
         requests.Enqueue( new Request { kind = RequestKind.Pop } );
      }

      /// <summary>
      /// Starts the queued switches, or else ticks the current state.
      /// </summary>
      public void Tick( float unscaledDeltaTime ){
         if( switching ){
            return;
         }
         if( !requests.IsEmpty ){
            // The run is not awaited here. It sets switching before its first await, so later
            // Ticks return early until the run ends.
            _ = RunRequestsAsync();
            return;
         }
         Current?.Tick( unscaledDeltaTime );
      }

      async Task RunRequestsAsync(){
         switching = true;
         try {
            // Requests queued while a run is going are taken by this same loop, after the ones
            // already waiting, one at a time.
            while( requests.TryDequeue( out Request request ) ){
               switch( request.kind ){
                  case RequestKind.Switch:
                     await SwitchAsync( Find( request.gamestateType ), request.context, request.exitStackedStates );
                     break;
                  case RequestKind.Push:
                     await PushAsync( Find( request.gamestateType ), request.context );
                     break;
                  case RequestKind.Pop:
                     await PopAsync();
                     break;
               }
            }
         } catch( Exception e ){
            Debug.LogException( e );
         } finally {
            Next = null;
            switching = false;
         }
      }

      /// <summary>
      /// An exact type match wins over an assignable one. With states A and B : A, asking for A
      /// gets A even when B comes first in the list.
      /// </summary>
      IGamestate Find( Type type ){
         for( int i = 0; i < gamestates.Count; i++ ){
            if( gamestates[i].GetType() == type ){
               return gamestates[i];
            }
         }
         for( int i = 0; i < gamestates.Count; i++ ){
            if( type.IsInstanceOfType( gamestates[i] ) ){
               return gamestates[i];
            }
         }
         throw new InvalidOperationException( $"No gamestate of type {type.FullName} was created by the core" );
      }

      /// <summary>
      /// Without exitStackedStates only the top state is left, and the target goes on top of what
      /// remains: stack [Menu, Pause] switching to Game gives [Menu, Game]. With it, every state is
      /// left, top first.
      /// </summary>
      async Task SwitchAsync( IGamestate target, object context, bool exitStackedStates ){
         Next = target;
         while( stack.Count > 0 ){
            await ExitTopAsync();
            if( !exitStackedStates ){
               break;
            }
         }
         await EnterAsync( target, context );
      }

      /// <summary>
      /// The suspended state stays on the stack below the target, and its OnSuspend finishes before
      /// the target's context is set.
      /// </summary>
      async Task PushAsync( IGamestate target, object context ){
         Next = target;
         if( Current != null ){
            await Current.OnSuspend();
         }
         await EnterAsync( target, context );
      }

      async Task PopAsync(){
         // A pop needs a state to resume, so with one state or none the request is only logged.
         if( stack.Count < 2 ){
            Logger.Error( $"PopGamestate: no gamestate below {Current} to return to" );
            return;
         }
         IGamestate below = stack[stack.Count - 2];
         Next = below;
         await ExitTopAsync();
         // After ExitTopAsync, Current is already the state below, so OnResume runs with it as
         // Current and with Next cleared.
         Next = null;
         await below.OnResume();
      }

      async Task ExitTopAsync(){
         IGamestate leaving = stack[stack.Count - 1];
         // Current stays on the leaving state through its exit steps, and moves to the state below
         // only once it is removed.
         Current = leaving;
         leaving.PreExit();
         await leaving.OnExitAsync();
         leaving.PostExit();
         stack.RemoveAt( stack.Count - 1 );
         Current = stack.Count > 0 ? stack[stack.Count - 1] : null;
      }

      async Task EnterAsync( IGamestate target, object context ){
         // If SetContext throws, the target has not yet been added to the stack.
         target.SetContext( context );
         stack.Add( target );
         Current = target;
         Next = null;
         target.PreEnter();
         // OnEnterAsync starts a frame later, when what PreEnter created (the state's canvases) has
         // had its Start
         await Task.Yield();
         await target.OnEnterAsync();
         target.PostEnter();
      }
   }
}

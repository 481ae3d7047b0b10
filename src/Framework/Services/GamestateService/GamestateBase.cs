using System;
using System.Threading.Tasks;

namespace Framework.Services.GamestateService {
   /// <summary>
   /// Base of every gamestate: keeps the context the state was entered with and the gamestate
   /// service. Its services are injected when it is created (if the core is there). The steps do
   /// nothing here; the states override the ones they need.
   /// </summary>
   public abstract class GamestateBase<TContext> : IGamestate {
      [InjectService] protected IGamestateService gamestateService;

      /// <summary>
      /// The context handed over by the switch that entered this state.
      /// </summary>
      protected TContext context;

      protected GamestateBase(){
         Core.GetInstance()?.InjectServicesFor( this );
      }

      public virtual void SetContext( object context ){
         if( context == null ){
            this.context = default;
         } else if( context is TContext typed ){
            this.context = typed;
         } else {
            throw new ArgumentException( $"{GetType().Name} takes a context of type {typeof( TContext ).FullName}, not {context.GetType().FullName}" );
         }
      }

      public virtual void PreEnter(){}

      public virtual Task OnEnterAsync(){
         return Task.CompletedTask;
      }

      public virtual void PostEnter(){}

      public virtual void PreExit(){}

      public virtual Task OnExitAsync(){
         return Task.CompletedTask;
      }

      public virtual void PostExit(){}

      public virtual Task OnSuspend(){
         return Task.CompletedTask;
      }

      public virtual Task OnResume(){
         return Task.CompletedTask;
      }

      public virtual void Tick( float unscaledDeltaTime ){}

      public virtual void TickThreaded( float unscaledDeltaTime ){}
   }
}

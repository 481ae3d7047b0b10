using System.Threading.Tasks;

namespace Framework.Services.GamestateService {
   /// <summary>
   /// A state of the game (main menu, session, pause menu, ...). The gamestate service runs its
   /// steps: entering PreEnter, OnEnterAsync, PostEnter; leaving PreExit, OnExitAsync, PostExit;
   /// OnSuspend when another state is pushed on top of it and OnResume when that one is popped;
   /// Tick every frame while it is the current state and no switch is running.
   /// </summary>
   public interface IGamestate {
      /// <summary>
      /// Hands over the context the state is entered with (null gives the default context).
      /// </summary>
      void SetContext( object context );

      void PreEnter();
      Task OnEnterAsync();
      void PostEnter();

      void PreExit();
      Task OnExitAsync();
      void PostExit();

      Task OnSuspend();
      Task OnResume();

      void Tick( float unscaledDeltaTime );
   }
}

namespace Framework.Services.GamestateService {
   /// <summary>
   /// Holds the stack of running gamestates and switches between them. A switch asked for is run
   /// on the service's next tick, after any switch still running, in the order asked.
   /// </summary>
   public interface IGamestateService {
      /// <summary>
      /// The state on top of the stack; while a state is left it is that state.
      /// </summary>
      IGamestate Current { get; }

      /// <summary>
      /// The state that a running switch goes to; null when no switch runs.
      /// </summary>
      IGamestate Next { get; }

      /// <summary>
      /// Leaves the current state (with exitStackedStates, also every state suspended below it)
      /// and enters the state of type T with the given context.
      /// </summary>
      void SwitchTo<T>( object context, bool exitStackedStates = false ) where T : class, IGamestate;

      /// <summary>
      /// Suspends the current state and enters the state of type T on top of it.
      /// </summary>
      void PushGamestate<T>( object context ) where T : class, IGamestate;

      /// <summary>
      /// Leaves the current state and resumes the one below it.
      /// </summary>
      void PopGamestate();
   }
}

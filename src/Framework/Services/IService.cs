using System.Threading.Tasks;

namespace Framework.Services {
   /// <summary>
   /// A game service. The core creates every service once, injects its [InjectService] fields and
   /// awaits InitializeAsync for each, one after another in the order of the list; the gamestates
   /// call the session callbacks.
   /// </summary>
   public interface IService {
      /// <summary>
      /// Called once while the core boots, after every service has been created and injected.
      /// </summary>
      Task InitializeAsync();

      /// <summary>
      /// A new session starts: the service resets its session data.
      /// </summary>
      void OnNewSession();

      /// <summary>
      /// The running session ends.
      /// </summary>
      void OnExitSession();

      /// <summary>
      /// The application quits.
      /// </summary>
      void OnQuit();

      /// <summary>
      /// A savegame has been loaded: the service takes over the loaded data.
      /// </summary>
      Task OnSaveGameLoaded();
   }
}

// Stand-in for the Unity player: starts the game's code and runs its frames.
namespace Player {
   public static class Program {
      public static int Main( string[] args ){
         return 0;
      }
   }
}

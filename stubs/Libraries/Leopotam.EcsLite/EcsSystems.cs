// Stand-in for Leopotam.EcsLite's systems runner and system interfaces: systems are kept in the
// order they were added; Init calls every PreInit, then every Init; Run calls every run system in
// order; Destroy tears the destroy systems down in reverse order through OnDestroy.
using System;
using System.Collections.Generic;

namespace Leopotam.EcsLite {
   public interface IEcsSystem {
   }

   public interface IEcsPreInitSystem : IEcsSystem {
      void PreInit( EcsSystems systems );
   }

   public interface IEcsInitSystem : IEcsSystem {
      void Init( EcsSystems systems );
   }

   public interface IEcsRunSystem : IEcsSystem {
      void Run( EcsSystems systems, float deltaTime );
   }

   public interface IEcsDestroySystem : IEcsSystem {
      void Destroy( EcsSystems systems );
   }

   public class EcsSystems {
      readonly List<IEcsSystem> _allSystems = new List<IEcsSystem>();
      protected IEcsRunSystem[] _runSystems = Array.Empty<IEcsRunSystem>();
      protected int _runSystemsCount;

      /// <summary>A name for debug output.</summary>
      public string name;

      /// <summary>
      /// defaultWorld is the world the systems are built for and shared an object they may share;
      /// the game's systems keep their world themselves and share nothing, so neither is stored.
      /// </summary>
      public EcsSystems( EcsWorld defaultWorld, object shared = null ) {
      }

      public EcsSystems Add( IEcsSystem system ) {
         _allSystems.Add( system );
         if( system is IEcsRunSystem runSystem ) {
            if( _runSystemsCount == _runSystems.Length ) {
               Array.Resize( ref _runSystems, Math.Max( 8, _runSystemsCount << 1 ) );
            }
            _runSystems[_runSystemsCount++] = runSystem;
         }
         return this;
      }

      public void Init() {
         foreach( var system in _allSystems ) {
            if( system is IEcsPreInitSystem preInitSystem ) {
               preInitSystem.PreInit( this );
            }
         }
         foreach( var system in _allSystems ) {
            if( system is IEcsInitSystem initSystem ) {
               initSystem.Init( this );
            }
         }
      }

      /// <summary>Runs every run system once, in the order they were added.</summary>
      public virtual void Run( float dt = 0 ) {
         for( int i = 0, iMax = _runSystemsCount; i < iMax; i++ ) {
            _runSystems[i].Run( this, dt );
         }
      }

      /// <summary>
      /// As Run, but an exception of one system is logged and the remaining systems still run.
      /// </summary>
      public void RunSecured( float dt = 0 ) {
         for( int i = 0, iMax = _runSystemsCount; i < iMax; i++ ) {
            try {
               _runSystems[i].Run( this, dt );
            } catch( Exception exception ) {
               UnityEngine.Debug.LogError( $"System {_runSystems[i].GetType()} of {name} failed." );
               UnityEngine.Debug.LogException( exception );
            }
         }
      }

      /// <summary>Destroys the destroy systems in reverse order of adding, then forgets all systems.</summary>
      public void Destroy() {
         for( int i = _allSystems.Count - 1; i >= 0; i-- ) {
            if( _allSystems[i] is IEcsDestroySystem destroySystem ) {
               OnDestroy( destroySystem );
            }
         }
         _allSystems.Clear();
         _runSystems = Array.Empty<IEcsRunSystem>();
         _runSystemsCount = 0;
      }

      /// <summary>Tears one system down.</summary>
      public virtual void OnDestroy( IEcsDestroySystem system ) {
         system.Destroy( this );
      }
   }
}

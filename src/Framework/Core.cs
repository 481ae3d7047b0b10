using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Framework.Services;
using Framework.Services.GamestateService;
using UnityEngine;

namespace Framework {
   /// <summary>
   /// The game's core: the one MonoBehaviour that owns the services and runs the gamestates.
   /// Its boot (from Start) creates the services, injects their [InjectService] fields, runs
   /// PreBootAsync, awaits every service's InitializeAsync in the order of the list (BootTick runs
   /// every frame meanwhile), runs AfterBootAsync, then creates the gamestates and enters the
   /// initial one. After that every frame ticks the gamestate service, which ticks the current
   /// gamestate.
   /// </summary>
   public abstract class Core : MonoBehaviour {
      static Core instance;

      // the field types of [InjectService] fields, per type of object injected
      static readonly ConcurrentDictionary<Type, FieldInfo[]> injectFieldsByType = new ConcurrentDictionary<Type, FieldInfo[]>();

      List<IService> services;
      // every service a field can get: the game's services and the framework's own
      List<object> injectableServices;
      readonly ConcurrentDictionary<Type, object> serviceByType = new ConcurrentDictionary<Type, object>();
      // objects asked to be injected before the services existed
      readonly List<(object target, bool silent)> waitingForServices = new List<(object, bool)>();
      readonly object injectionLock = new object();

      private protected GamestateServiceImpl gamestateService;
      int initializedServiceCount;
      bool initializingServices;
      bool booted;

      public static Core GetInstance(){
         return instance;
      }

      /// <summary>
      /// The game's services, in the order CreateServiceInstances made them; null before the boot.
      /// </summary>
      public List<IService> GetServices(){
         return services;
      }

      /// <summary>
      /// Share of the services whose InitializeAsync has finished, from 0 to 1.
      /// </summary>
      protected float BootProgress {
         get {
            List<IService> list = services;
            return list == null || list.Count == 0 ? 0f : (float)initializedServiceCount / list.Count;
         }
      }

      protected abstract List<IService> CreateServiceInstances();
      protected abstract List<IGamestate> CreateGamestates();
      protected abstract object InitialGamestateContext();
      private protected abstract void EnterInitialGamestate();

      protected virtual Task PreBootAsync(){
         return Task.CompletedTask;
      }

      /// <summary>
      /// Called every frame while the services initialize.
      /// </summary>
      protected virtual void BootTick( float deltaTime ){}

      protected virtual Task AfterBootAsync(){
         return Task.CompletedTask;
      }

      /// <summary>
      /// Fills every [InjectService] field of the object (its own and its base classes') with the
      /// one service that implements the field's type. Asked before the services exist, the
      /// object is injected as soon as they do. A field no service implements stays as it is,
      /// with a warning unless injectLogger_ (the callers' name for it; they pass true for
      /// objects made in numbers: systems, worlds, ...) is set.
      /// </summary>
      public void InjectServicesFor( object target, bool injectLogger_ = false ){
         if( target == null ){
            return;
         }
         lock( injectionLock ){
            if( injectableServices == null ){
               waitingForServices.Add( (target, injectLogger_) );
               return;
            }
         }
         Inject( target, injectLogger_ );
      }

      void Inject( object target, bool silent ){
         FieldInfo[] fields = injectFieldsByType.GetOrAdd( target.GetType(), FindInjectFields );
         for( int i = 0; i < fields.Length; i++ ){
            FieldInfo field = fields[i];
            object service = serviceByType.GetOrAdd( field.FieldType, FindService );
            if( service == null ){
               if( !silent ){
                  Logger.Warning( $"No service implements {field.FieldType.FullName} for {target.GetType().FullName}.{field.Name}" );
               }
               continue;
            }
            field.SetValue( target, service );
         }
      }

      static FieldInfo[] FindInjectFields( Type type ){
         List<FieldInfo> fields = new List<FieldInfo>();
         for( Type t = type; t != null; t = t.BaseType ){
            foreach( FieldInfo field in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ){
               if( field.IsDefined( typeof( InjectServiceAttribute ), false ) ){
                  fields.Add( field );
               }
            }
         }
         return fields.ToArray();
      }

      object FindService( Type type ){
         object found = null;
         foreach( object service in injectableServices ){
            if( !type.IsInstanceOfType( service ) ){
               continue;
            }
            if( found != null ){
               Logger.Error( $"{type.FullName} is implemented by more than one service ({found.GetType().FullName}, {service.GetType().FullName}); the first is injected" );
               break;
            }
            found = service;
         }
         return found;
      }

      void Awake(){
         if( instance != null && instance != this ){
            Logger.Error( $"A second core ({GetType().Name}) was created; it is destroyed" );
            Destroy( gameObject );
            return;
         }
         instance = this;
         DontDestroyOnLoad( gameObject );
         Application.quitting += OnQuitting;
      }

      void Start(){
         if( instance == this ){
            _ = BootAsync();
         }
      }

      async Task BootAsync(){
         try {
            List<IService> created = CreateServiceInstances();
            gamestateService = new GamestateServiceImpl();
            List<object> injectable = new List<object>( created );
            injectable.Add( gamestateService );

            List<(object target, bool silent)> waiting;
            lock( injectionLock ){
               services = created;
               injectableServices = injectable;
               waiting = new List<(object, bool)>( waitingForServices );
               waitingForServices.Clear();
            }
            for( int i = 0; i < created.Count; i++ ){
               Inject( created[i], false );
            }
            for( int i = 0; i < waiting.Count; i++ ){
               Inject( waiting[i].target, waiting[i].silent );
            }

            await PreBootAsync();

            initializingServices = true;
            for( int i = 0; i < created.Count; i++ ){
               await created[i].InitializeAsync();
               initializedServiceCount = i + 1;
            }
            initializingServices = false;

            await AfterBootAsync();

            gamestateService.AddGamestates( CreateGamestates());
            EnterInitialGamestate();
            booted = true;
         } catch( Exception e ){
            initializingServices = false;
            Debug.LogException( e, this );
         }
      }

      void Update(){
         if( initializingServices ){
            BootTick( Time.deltaTime );
         } else if( booted ){
            gamestateService.Tick( Time.unscaledDeltaTime );
         }
      }

      void OnQuitting(){
         List<IService> list = services;
         if( list == null ){
            return;
         }
         for( int i = 0; i < list.Count; i++ ){
            try {
               list[i].OnQuit();
            } catch( Exception e ){
               Debug.LogException( e, this );
            }
         }
      }

      void OnDestroy(){
         if( instance == this ){
            Application.quitting -= OnQuitting;
            instance = null;
         }
      }
   }

   /// <summary>
   /// The core of a game: TCore is the game's own core class, TInitialGamestate the gamestate
   /// entered once the boot is done.
   /// </summary>
   public abstract class Core<TCore, TInitialGamestate> : Core
      where TCore : Core<TCore, TInitialGamestate>
      where TInitialGamestate : class, IGamestate {

      /// <summary>
      /// Creates the core on a new GameObject (or returns the one there is); it boots from its
      /// first frame on.
      /// </summary>
      public static TCore CreateCore(){
         if( GetInstance() is TCore existing ){
            return existing;
         }
         return new GameObject( typeof( TCore ).Name ).AddComponent<TCore>();
      }

      private protected override void EnterInitialGamestate(){
         gamestateService.SwitchTo<TInitialGamestate>( InitialGamestateContext());
      }
   }
}

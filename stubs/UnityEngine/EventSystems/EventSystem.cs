// Stand-in for Unity's UI package (UnityEngine.EventSystems): the EventSystem (the selected object, the
// current input module, whether the pointer is over UI) and BaseInputModule, the base of the module that
// turns pointer and keyboard input into UI events (the Player's input commands bring their own module).
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
   public class EventSystem : UIBehaviour {
      static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

      [System.NonSerialized] GameObject m_CurrentSelected;
      [System.NonSerialized] BaseInputModule m_CurrentInputModule;
      [System.NonSerialized] bool m_SelectionGuard;

      // the first enabled event system; setting one puts it first
      public static EventSystem current {
         get => s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
         set {
            int index = s_EventSystems.IndexOf( value );
            if( index < 0 ) return;
            s_EventSystems.RemoveAt( index );
            s_EventSystems.Insert( 0, value );
         }
      }

      public GameObject currentSelectedGameObject => m_CurrentSelected;

      // deselects the old object and selects the new one (their ISelectHandler/IDeselectHandler get told)
      public void SetSelectedGameObject( GameObject selected, BaseEventData pointer ){
         if( m_SelectionGuard ){
            Debug.LogError( "Attempting to select " + selected + "while already selecting an object." );
            return;
         }
         m_SelectionGuard = true;
         try {
            if( selected == m_CurrentSelected ) return;
            ExecuteEvents.Execute( m_CurrentSelected, pointer, ExecuteEvents.deselectHandler );
            m_CurrentSelected = selected;
            ExecuteEvents.Execute( m_CurrentSelected, pointer, ExecuteEvents.selectHandler );
         } finally {
            m_SelectionGuard = false;
         }
      }

      public void SetSelectedGameObject( GameObject selected ) => SetSelectedGameObject( selected, new BaseEventData( this ) );

      public bool IsPointerOverGameObject() => IsPointerOverGameObject( -1 );

      // true while the pointer is over an object of the UI (as the input module tracks it)
      public bool IsPointerOverGameObject( int pointerId ) => m_CurrentInputModule != null && m_CurrentInputModule.IsPointerOverGameObject( pointerId );

      // the UI objects under the pointer, front-most first, from the raycasters of every canvas
      public void RaycastAll( PointerEventData eventData, List<RaycastResult> raycastResults ){
         raycastResults.Clear();
         foreach( BaseRaycaster raycaster in BaseRaycaster.s_Raycasters.ToArray() ){
            if( raycaster != null && raycaster.IsActive() ) raycaster.Raycast( eventData, raycastResults );
         }
         raycastResults.Sort( ( a, b ) => {
            if( a.sortingOrder != b.sortingOrder ) return b.sortingOrder.CompareTo( a.sortingOrder );
            return b.depth.CompareTo( a.depth );
         } );
      }

      // the first active input module on this object becomes the current one
      internal void UpdateModules(){
         m_CurrentInputModule = null;
         foreach( BaseInputModule module in GetComponents<BaseInputModule>() ){
            if( module.IsActive() ){
               m_CurrentInputModule = module;
               break;
            }
         }
      }

      protected override void OnEnable(){
         base.OnEnable();
         s_EventSystems.Add( this );
         UpdateModules();
      }

      protected override void OnDisable(){
         s_EventSystems.Remove( this );
         base.OnDisable();
      }

      protected virtual void Update(){
         if( current != this ) return;
         UpdateModules();
         m_CurrentInputModule?.Process();
      }
   }

   // a hit of a raycast: the object, and where it is drawn (higher depth and sorting order are in front)
   public struct RaycastResult {
      public GameObject gameObject;
      public BaseRaycaster module;
      public int depth;
      public int sortingOrder;
      public Vector2 screenPosition;
   }

   // finds the objects under the pointer for the event system
   public abstract class BaseRaycaster : UIBehaviour {
      internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

      public abstract void Raycast( PointerEventData eventData, List<RaycastResult> resultAppendList );

      public abstract Camera eventCamera { get; }

      protected override void OnEnable(){
         base.OnEnable();
         if( !s_Raycasters.Contains( this ) ) s_Raycasters.Add( this );
      }

      protected override void OnDisable(){
         s_Raycasters.Remove( this );
         base.OnDisable();
      }
   }

   public abstract class BaseInputModule : UIBehaviour {
      [System.NonSerialized] EventSystem m_EventSystem;

      protected EventSystem eventSystem => m_EventSystem;

      // runs once a frame while this is the event system's current module
      public abstract void Process();

      public virtual bool IsPointerOverGameObject( int pointerId ) => false;

      protected override void OnEnable(){
         base.OnEnable();
         m_EventSystem = GetComponent<EventSystem>();
         if( m_EventSystem != null ) m_EventSystem.UpdateModules();
      }

      protected override void OnDisable(){
         if( m_EventSystem != null ) m_EventSystem.UpdateModules();
         base.OnDisable();
      }
   }
}

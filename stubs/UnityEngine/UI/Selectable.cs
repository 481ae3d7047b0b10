// Stand-in for Unity's UI package (UnityEngine.UI): Selectable and the controls built on it (Button, Toggle
// with ToggleGroup, Slider, Scrollbar) and ScrollRect. Their state works as in Unity: a click on an interactable
// button fires onClick, a toggle flips and fires onValueChanged, a toggle group keeps at most one toggle on
// (exactly one unless it allows switching off), values are clamped and reported.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
   public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler {
      [SerializeField] bool m_Interactable = true;
      [SerializeField] Graphic m_TargetGraphic;

      public bool interactable {
         get => m_Interactable;
         // Setting this to false leaves the EventSystem selection as it is in this stub, unlike
         // Unity, which also deselects the object if it is the currently selected one.
         set => m_Interactable = value;
      }

      public Graphic targetGraphic {
         get => m_TargetGraphic;
         set => m_TargetGraphic = value;
      }

      // interactable itself and not switched off by a CanvasGroup above it
      public virtual bool IsInteractable() => m_Interactable && CanvasGroupsAllowInteraction( gameObject );

      internal static bool CanvasGroupsAllowInteraction( GameObject go ){
         for( Transform t = go.transform; t != null; t = t.parent ){
            foreach( CanvasGroup group in t.GetComponents<CanvasGroup>() ){
               if( !group.enabled ) continue;
               if( !group.interactable ) return false;
               if( group.ignoreParentGroups ) return true;
            }
         }
         return true;
      }

      // a left press selects the object, as in Unity
      public virtual void OnPointerDown( PointerEventData eventData ){
         if( eventData.button != PointerEventData.InputButton.Left ) return;
         // This stub selects on any interactable left press, ignoring navigation, unlike Unity,
         // which also requires a navigation mode other than None before selecting.
         if( IsInteractable() && EventSystem.current != null ) EventSystem.current.SetSelectedGameObject( gameObject, eventData );
      }

      // the other events only change how Unity draws the control (normal, highlighted, pressed, selected);
      // nothing is drawn here
      public virtual void OnPointerUp( PointerEventData eventData ){ }
      public virtual void OnPointerEnter( PointerEventData eventData ){ }
      public virtual void OnPointerExit( PointerEventData eventData ){ }
      public virtual void OnSelect( BaseEventData eventData ){ }
      public virtual void OnDeselect( BaseEventData eventData ){ }
   }

   /// <summary>
   /// Only a left pointer click fires onClick in this stub, unlike Unity's Button, which also fires
   /// it on a submit event sent by the EventSystem.
   /// </summary>
   public class Button : Selectable, IPointerClickHandler {
      [Serializable]
      public class ButtonClickedEvent : UnityEvent { }

      [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

      public ButtonClickedEvent onClick {
         get => m_OnClick;
         set => m_OnClick = value;
      }

      public virtual void OnPointerClick( PointerEventData eventData ){
         if( eventData.button != PointerEventData.InputButton.Left ) return;
         if( !IsActive() || !IsInteractable() ) return;
         m_OnClick.Invoke();
      }
   }

   /// <summary>
   /// Only a left click flips this toggle, unlike Unity's Toggle, which also flips on a submit
   /// event from the EventSystem.
   /// </summary>
   public class Toggle : Selectable, IPointerClickHandler {
      [Serializable]
      public class ToggleEvent : UnityEvent<bool> { }

      [SerializeField] bool m_IsOn;
      [SerializeField] ToggleGroup m_Group;
      public ToggleEvent onValueChanged = new ToggleEvent();

      public bool isOn {
         get => m_IsOn;
         set => Set( value, true );
      }

      public ToggleGroup group {
         get => m_Group;
         set => SetToggleGroup( value, true );
      }

      public void SetIsOnWithoutNotify( bool value ) => Set( value, false );

      void Set( bool value, bool sendCallback ){
         if( m_IsOn == value ) return;
         m_IsOn = value;
         // in a group that may not be all off, the last toggle that is on stays on
         if( m_Group != null && m_Group.isActiveAndEnabled && IsActive() ){
            if( m_IsOn || ( !m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff ) ){
               m_IsOn = true;
               m_Group.NotifyToggleOn( this, sendCallback );
            }
         }
         if( sendCallback ) onValueChanged.Invoke( m_IsOn );
      }

      void SetToggleGroup( ToggleGroup newGroup, bool setMemberValue ){
         if( m_Group != null ) m_Group.UnregisterToggle( this );
         if( setMemberValue ) m_Group = newGroup;
         if( newGroup != null && IsActive() ) newGroup.RegisterToggle( this );
         if( newGroup != null && m_IsOn && IsActive() ) newGroup.NotifyToggleOn( this );
      }

      protected override void OnEnable(){
         base.OnEnable();
         SetToggleGroup( m_Group, false );
      }

      protected override void OnDisable(){
         if( m_Group != null ) m_Group.UnregisterToggle( this );
         base.OnDisable();
      }

      public virtual void OnPointerClick( PointerEventData eventData ){
         if( eventData.button != PointerEventData.InputButton.Left ) return;
         if( !IsActive() || !IsInteractable() ) return;
         isOn = !isOn;
      }
   }

   public class ToggleGroup : UIBehaviour {
      [SerializeField] bool m_AllowSwitchOff;
      [NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();

      public bool allowSwitchOff {
         get => m_AllowSwitchOff;
         set => m_AllowSwitchOff = value;
      }

      protected override void Start(){
         EnsureValidState();
         base.Start();
      }

      protected override void OnEnable(){
         EnsureValidState();
         base.OnEnable();
      }

      public void RegisterToggle( Toggle toggle ){
         if( !m_Toggles.Contains( toggle ) ) m_Toggles.Add( toggle );
      }

      public void UnregisterToggle( Toggle toggle ){
         m_Toggles.Remove( toggle );
      }

      // the toggle turned on: every other toggle of the group goes off
      public void NotifyToggleOn( Toggle toggle, bool sendCallback = true ){
         if( toggle == null || !m_Toggles.Contains( toggle ) ) throw new ArgumentException( "Toggle " + toggle + " is not part of ToggleGroup " + this );
         foreach( Toggle t in m_Toggles.ToArray() ){
            if( t == toggle ) continue;
            if( sendCallback ) t.isOn = false; else t.SetIsOnWithoutNotify( false );
         }
      }

      // with switching off not allowed, the first toggle goes on when none is
      public void EnsureValidState(){
         if( !m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0 ){
            m_Toggles[0].isOn = true;
            NotifyToggleOn( m_Toggles[0] );
         }
         bool seenOn = false;
         foreach( Toggle t in m_Toggles.ToArray() ){
            if( !t.isOn ) continue;
            if( seenOn ) t.isOn = false;
            seenOn = true;
         }
      }

      public bool AnyTogglesOn() => m_Toggles.Exists( t => t.isOn );

      public void SetAllTogglesOff( bool sendCallback = true ){
         bool oldAllowSwitchOff = m_AllowSwitchOff;
         m_AllowSwitchOff = true;
         foreach( Toggle t in m_Toggles.ToArray() ){
            if( sendCallback ) t.isOn = false; else t.SetIsOnWithoutNotify( false );
         }
         m_AllowSwitchOff = oldAllowSwitchOff;
      }
   }

   /// <summary>
   /// The value changes only through the properties and setters in this stub, unlike Unity's
   /// Slider, which also sets it from pointer presses, drags and move (arrow key) events.
   /// </summary>
   [RequireComponent( typeof( RectTransform ) )]
   public class Slider : Selectable {
      [Serializable]
      public class SliderEvent : UnityEvent<float> { }

      [SerializeField] float m_MinValue;
      [SerializeField] float m_MaxValue = 1f;
      [SerializeField] bool m_WholeNumbers;
      [SerializeField] protected float m_Value;
      [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

      public SliderEvent onValueChanged {
         get => m_OnValueChanged;
         set => m_OnValueChanged = value;
      }

      public float minValue {
         get => m_MinValue;
         set { m_MinValue = value; Set( m_Value, true ); }
      }

      public float maxValue {
         get => m_MaxValue;
         set { m_MaxValue = value; Set( m_Value, true ); }
      }

      public bool wholeNumbers {
         get => m_WholeNumbers;
         set { m_WholeNumbers = value; Set( m_Value, true ); }
      }

      public virtual float value {
         get => m_WholeNumbers ? Mathf.Round( m_Value ) : m_Value;
         set => Set( value, true );
      }

      public float normalizedValue {
         get => Mathf.Approximately( m_MinValue, m_MaxValue ) ? 0f : Mathf.InverseLerp( m_MinValue, m_MaxValue, value );
         set => this.value = Mathf.Lerp( m_MinValue, m_MaxValue, value );
      }

      public virtual void SetValueWithoutNotify( float input ) => Set( input, false );

      protected virtual void Set( float input, bool sendCallback ){
         float newValue = Mathf.Clamp( input, Mathf.Min( m_MinValue, m_MaxValue ), Mathf.Max( m_MinValue, m_MaxValue ) );
         if( m_WholeNumbers ) newValue = Mathf.Round( newValue );
         if( m_Value == newValue ) return;
         m_Value = newValue;
         if( sendCallback ) m_OnValueChanged.Invoke( newValue );
      }
   }

   /// <summary>
   /// The value changes only through the properties in this stub, unlike Unity's Scrollbar, which
   /// also moves it on pointer presses, drags and move events.
   /// </summary>
   [RequireComponent( typeof( RectTransform ) )]
   public class Scrollbar : Selectable {
      [Serializable]
      public class ScrollEvent : UnityEvent<float> { }

      [SerializeField] float m_Value;
      [SerializeField] float m_Size = 0.2f;
      [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

      public ScrollEvent onValueChanged {
         get => m_OnValueChanged;
         set => m_OnValueChanged = value;
      }

      public float value {
         get => m_Value;
         set => Set( value, true );
      }

      public virtual void SetValueWithoutNotify( float input ) => Set( input, false );

      void Set( float input, bool sendCallback ){
         float v = Mathf.Clamp01( input );
         if( m_Value == v ) return;
         m_Value = v;
         if( sendCallback ) m_OnValueChanged.Invoke( v );
      }

      public float size {
         get => m_Size;
         set => m_Size = Mathf.Clamp01( value );
      }
   }

   // The normalized position follows Unity's rule: 0 when the content's lower/left edge is at the viewport's,
   // 1 when its upper/right edge is; setting it moves the content.
   [RequireComponent( typeof( RectTransform ) )]
   public class ScrollRect : UIBehaviour, IScrollHandler {
      [Serializable]
      public class ScrollRectEvent : UnityEvent<Vector2> { }

      [SerializeField] RectTransform m_Content;
      [SerializeField] RectTransform m_Viewport;
      [SerializeField] bool m_Horizontal = true;
      [SerializeField] bool m_Vertical = true;
      [SerializeField] Scrollbar m_HorizontalScrollbar;
      [SerializeField] Scrollbar m_VerticalScrollbar;
      [SerializeField] float m_ScrollSensitivity = 1f;
      [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

      public RectTransform content {
         get => m_Content;
         set => m_Content = value;
      }

      public RectTransform viewport {
         get => m_Viewport;
         set => m_Viewport = value;
      }

      public bool horizontal {
         get => m_Horizontal;
         set => m_Horizontal = value;
      }

      public bool vertical {
         get => m_Vertical;
         set => m_Vertical = value;
      }

      public ScrollRectEvent onValueChanged {
         get => m_OnValueChanged;
         set => m_OnValueChanged = value;
      }

      // a scrollbar's value is the normalized position along its axis (both ways)
      public Scrollbar verticalScrollbar {
         get => m_VerticalScrollbar;
         set {
            m_VerticalScrollbar?.onValueChanged.RemoveListener( SetVerticalNormalizedPosition );
            m_VerticalScrollbar = value;
            if( IsActive() ) m_VerticalScrollbar?.onValueChanged.AddListener( SetVerticalNormalizedPosition );
         }
      }

      void SetHorizontalNormalizedPosition( float value ) => SetNormalizedPosition( value, 0, true );
      void SetVerticalNormalizedPosition( float value ) => SetNormalizedPosition( value, 1, true );

      protected override void OnEnable(){
         base.OnEnable();
         m_HorizontalScrollbar?.onValueChanged.AddListener( SetHorizontalNormalizedPosition );
         m_VerticalScrollbar?.onValueChanged.AddListener( SetVerticalNormalizedPosition );
      }

      protected override void OnDisable(){
         m_HorizontalScrollbar?.onValueChanged.RemoveListener( SetHorizontalNormalizedPosition );
         m_VerticalScrollbar?.onValueChanged.RemoveListener( SetVerticalNormalizedPosition );
         base.OnDisable();
      }

      // the scrollbars show the normalized position
      void UpdateScrollbars(){
         if( m_HorizontalScrollbar != null ) m_HorizontalScrollbar.SetValueWithoutNotify( horizontalNormalizedPosition );
         if( m_VerticalScrollbar != null ) m_VerticalScrollbar.SetValueWithoutNotify( verticalNormalizedPosition );
      }

      RectTransform ViewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

      public Vector2 normalizedPosition {
         get => new Vector2( horizontalNormalizedPosition, verticalNormalizedPosition );
         set {
            SetNormalizedPosition( value.x, 0, false );
            SetNormalizedPosition( value.y, 1, false );
            UpdateScrollbars();
            m_OnValueChanged.Invoke( normalizedPosition );
         }
      }

      public float horizontalNormalizedPosition {
         get => GetNormalizedPosition( 0 );
         set => SetNormalizedPosition( value, 0, true );
      }

      public float verticalNormalizedPosition {
         get => GetNormalizedPosition( 1 );
         set => SetNormalizedPosition( value, 1, true );
      }

      // the content's rectangle in the viewport's space
      Rect ContentBounds(){
         if( m_Content == null ) return new Rect();
         Vector3[] corners = new Vector3[4];
         m_Content.GetWorldCorners( corners );
         RectTransform view = ViewRect;
         Vector3 min = view.InverseTransformPoint( corners[0] ), max = view.InverseTransformPoint( corners[2] );
         return Rect.MinMaxRect( Mathf.Min( min.x, max.x ), Mathf.Min( min.y, max.y ), Mathf.Max( min.x, max.x ), Mathf.Max( min.y, max.y ) );
      }

      float GetNormalizedPosition( int axis ){
         Rect content = ContentBounds(), view = ViewRect.rect;
         if( content.size[axis] <= view.size[axis] || Mathf.Approximately( content.size[axis], view.size[axis] ) ) return view.min[axis] > content.min[axis] ? 1f : 0f;
         return ( view.min[axis] - content.min[axis] ) / ( content.size[axis] - view.size[axis] );
      }

      void SetNormalizedPosition( float value, int axis, bool sendCallback ){
         if( m_Content == null ) return;
         Rect content = ContentBounds(), view = ViewRect.rect;
         float hiddenLength = content.size[axis] - view.size[axis];
         float contentMin = view.min[axis] - value * hiddenLength;
         float offset = contentMin - content.min[axis];
         if( Mathf.Abs( offset ) <= 0.01f ) return;
         Vector3 local = m_Content.localPosition;
         local[axis] += offset;
         m_Content.localPosition = local;
         UpdateScrollbars();
         // This stub fires onValueChanged at once, on every move of more than 0.01, unlike Unity,
         // which fires it from LateUpdate when the content or bounds changed since the previous
         // frame.
         if( sendCallback ) m_OnValueChanged.Invoke( normalizedPosition );
      }

      // a wheel turn moves the content by the scroll delta times the sensitivity
      public virtual void OnScroll( PointerEventData data ){
         if( !IsActive() || m_Content == null ) return;
         Vector2 delta = data.scrollDelta;
         delta.y *= -1;
         if( m_Vertical && !m_Horizontal && Mathf.Abs( delta.x ) > Mathf.Abs( delta.y ) ) delta.y = delta.x;
         if( m_Horizontal && !m_Vertical && Mathf.Abs( delta.y ) > Mathf.Abs( delta.x ) ) delta.x = delta.y;
         if( !m_Horizontal ) delta.x = 0;
         if( !m_Vertical ) delta.y = 0;
         // The content moves by the full delta with no limit and stays wherever it ends up in this
         // stub, unlike Unity, whose default elastic movement springs it back inside the viewport
         // over the next frames and whose clamped movement keeps it inside at once.
         Vector3 local = m_Content.localPosition;
         local += new Vector3( delta.x, delta.y, 0f ) * m_ScrollSensitivity;
         m_Content.localPosition = local;
         UpdateScrollbars();
         m_OnValueChanged.Invoke( normalizedPosition );
      }
   }
}

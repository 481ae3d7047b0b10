// Stand-in for Unity's UI Toolkit (UnityEngine.UIElements): visual elements in a tree (names, classes, inline
// style, transform, children, event callbacks), labels and scroll views, the visual tree assets they are cloned
// from and the UIDocument component that shows one. Nothing is drawn; the tree, texts and styles are kept, and
// events sent to an element reach its callbacks and its parents' (as they bubble up).
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements {
   public enum DisplayStyle { Flex = 0, None = 1 }

   /// <summary>
   /// This stub's style value holds only the enum value, with no keyword as Unity's StyleEnum has,
   /// so equality and hashing use the value alone.
   /// </summary>
   public struct StyleEnum<T> : IEquatable<StyleEnum<T>> where T : struct, IConvertible {
      readonly T m_Value;

      public StyleEnum( T v ){ m_Value = v; }

      public T value => m_Value;

      public static implicit operator StyleEnum<T>( T v ) => new StyleEnum<T>( v );
      public static bool operator ==( StyleEnum<T> lhs, StyleEnum<T> rhs ) => lhs.Equals( rhs );
      public static bool operator !=( StyleEnum<T> lhs, StyleEnum<T> rhs ) => !lhs.Equals( rhs );
      public bool Equals( StyleEnum<T> other ) => EqualityComparer<T>.Default.Equals( m_Value, other.m_Value );
      public override bool Equals( object obj ) => obj is StyleEnum<T> s && Equals( s );
      public override int GetHashCode() => m_Value.GetHashCode();
      public override string ToString() => m_Value.ToString();
   }

   public struct StyleBackground {
      readonly Sprite m_Sprite;

      public StyleBackground( Sprite v ){ m_Sprite = v; }

      public Sprite sprite => m_Sprite;
   }

   // the inline style of an element
   public interface IStyle {
      StyleEnum<DisplayStyle> display { get; set; }
      StyleBackground backgroundImage { get; set; }
   }

   public interface ITransform {
      Quaternion rotation { get; set; }
   }

   public delegate void EventCallback<in TEventType>( TEventType evt );

   public interface IEventHandler {
      void SendEvent( EventBase e );
   }

   public abstract class EventBase : IDisposable {
      public IEventHandler target { get; set; }
      public void Dispose(){ }
   }

   public abstract class EventBase<T> : EventBase where T : EventBase<T>, new() {
      /// <summary>
      /// Each call makes a new event here, unlike Unity, which takes the event from a pool; Dispose
      /// below does nothing, where Unity returns the event to that pool.
      /// </summary>
      public static T GetPooled() => new T();
   }

   public class ClickEvent : EventBase<ClickEvent> { }

   public class VisualElement : IEventHandler {
      readonly List<VisualElement> m_Children = new List<VisualElement>();
      readonly List<string> m_Classes = new List<string>();
      readonly List<(Type type, Delegate callback)> m_Callbacks = new List<(Type, Delegate)>();
      readonly InlineStyle m_Style = new InlineStyle();
      readonly ElementTransform m_Transform = new ElementTransform();

      public string name { get; set; }
      public VisualElement parent { get; private set; }
      public IStyle style => m_Style;
      public ITransform transform => m_Transform;

      // where added children go (a scroll view puts them in its content)
      public virtual VisualElement contentContainer => this;

      public IEnumerable<VisualElement> Children() => contentContainer.m_Children.ToArray();

      public void Add( VisualElement child ){
         if( child == null ) return;
         VisualElement container = contentContainer;
         child.RemoveFromHierarchy();
         child.parent = container;
         container.m_Children.Add( child );
      }

      public void Clear(){
         VisualElement container = contentContainer;
         foreach( VisualElement child in container.m_Children ) child.parent = null;
         container.m_Children.Clear();
      }

      public void RemoveFromHierarchy(){
         parent?.m_Children.Remove( this );
         parent = null;
      }

      public void AddToClassList( string className ){
         if( !string.IsNullOrEmpty( className ) && !m_Classes.Contains( className ) ) m_Classes.Add( className );
      }

      public bool ClassListContains( string cls ) => m_Classes.Contains( cls );

      public void RegisterCallback<TEventType>( EventCallback<TEventType> callback ) where TEventType : EventBase<TEventType>, new(){
         if( callback != null ) m_Callbacks.Add( (typeof( TEventType ), callback) );
      }

      // the event goes to the callbacks of this element and then of each parent
      public void SendEvent( EventBase e ){
         if( e == null ) return;
         e.target ??= this;
         for( VisualElement el = this; el != null; el = el.parent ){
            foreach( var c in el.m_Callbacks.ToArray() ){
               if( !c.type.IsInstanceOfType( e ) ) continue;
               try {
                  c.callback.DynamicInvoke( e );
               } catch( System.Reflection.TargetInvocationException ex ){
                  Debug.LogException( ex.InnerException ?? ex );
               }
            }
         }
      }

      internal IEnumerable<VisualElement> Hierarchy(){
         yield return this;
         foreach( VisualElement child in m_Children.ToArray() ){
            foreach( VisualElement e in child.Hierarchy() ) yield return e;
         }
      }

      public override string ToString() => GetType().Name + " " + name;

      sealed class InlineStyle : IStyle {
         public StyleEnum<DisplayStyle> display { get; set; } = DisplayStyle.Flex;
         public StyleBackground backgroundImage { get; set; }
      }

      sealed class ElementTransform : ITransform {
         public Quaternion rotation { get; set; } = Quaternion.identity;
      }
   }

   public class TextElement : VisualElement {
      string m_Text = "";

      public virtual string text {
         get => m_Text;
         set => m_Text = value;
      }
   }

   public class Label : TextElement {
      public Label(){ }
      public Label( string text ){ this.text = text; }
   }

   public class ScrollView : VisualElement {
      readonly VisualElement m_Content;

      public ScrollView(){
         m_Content = new VisualElement{ name = "unity-content-container" };
         // Unlike Unity, the content container sits directly under the scroll view, with no
         // viewport or scrollers.
         base.contentContainer.Add( m_Content );
      }

      public override VisualElement contentContainer => m_Content ?? this;
   }

   // the root of a cloned visual tree asset
   public class TemplateContainer : VisualElement { }

   public static class UQueryExtensions {
      // the first element of the type, from this one down, with that name and class (null matches any)
      public static T Q<T>( this VisualElement e, string name = null, string className = null ) where T : VisualElement {
         if( e == null ) return null;
         foreach( VisualElement el in e.Hierarchy() ){
            if( !( el is T t ) ) continue;
            if( name != null && el.name != name ) continue;
            if( className != null && !el.ClassListContains( className ) ) continue;
            return t;
         }
         return null;
      }
   }

   // A visual tree, as its asset's fields describe it:
   // "elements": [ { "type": "Label", "name": "status", "classes": [ "card-status" ], "text": "", "children": [ ... ] } ]
   // (type VisualElement, Label or ScrollView).
   public class VisualTreeAsset : ScriptableObject {
      [Serializable]
      internal class Element {
         public string type;
         public string name;
         public List<string> classes;
         public string text;
         public List<Element> children;
      }

      [SerializeField] internal List<Element> elements = new List<Element>();

      public TemplateContainer CloneTree(){
         TemplateContainer root = new TemplateContainer{ name = name };
         CloneTree( root );
         return root;
      }

      public void CloneTree( VisualElement target ){
         if( target == null || elements == null ) return;
         foreach( Element e in elements ) target.Add( Create( e ) );
      }

      static VisualElement Create( Element e ){
         VisualElement el;
         switch( e.type ){
            case "Label": el = new Label( e.text ?? "" ); break;
            case "ScrollView": el = new ScrollView(); break;
            case null: case "": case "VisualElement": el = new VisualElement(); break;
            default:
               Debug.LogWarning( "VisualTreeAsset: element type '" + e.type + "' is made a VisualElement" );
               el = new VisualElement();
               break;
         }
         el.name = e.name;
         if( e.classes != null ){
            foreach( string c in e.classes ) el.AddToClassList( c );
         }
         if( e.children != null ){
            foreach( Element child in e.children ) el.Add( Create( child ) );
         }
         return el;
      }
   }

   // shows a visual tree asset; its root element is built again each time the component is enabled
   public class UIDocument : MonoBehaviour {
      [SerializeField] VisualTreeAsset sourceAsset;
      [NonSerialized] VisualElement m_Root;

      public VisualElement rootVisualElement => m_Root ??= BuildRoot();

      VisualElement BuildRoot(){
         m_Root = new TemplateContainer{ name = gameObject.name + "-container" };
         sourceAsset?.CloneTree( m_Root );
         return m_Root;
      }

      void OnEnable() => BuildRoot();

      /// <summary>
      /// Reading the root while the component is disabled builds a new tree here.
      /// </summary>
      void OnDisable() => m_Root = null;
   }
}

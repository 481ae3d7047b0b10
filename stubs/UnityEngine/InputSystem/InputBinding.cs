// Stand-in for Unity's Input System package: InputBinding, the link from an action to a control path (with an
// optional override path set by rebinding), and ReadOnlyArray, the list type the package hands out.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem {
   [Serializable]
   public struct InputBinding : IEquatable<InputBinding> {
      [Flags]
      internal enum Flags { None = 0, Composite = 4, PartOfComposite = 8 }

      // the serialized fields, as Unity stores a binding in an input action asset
      [SerializeField] internal string m_Name;
      [SerializeField] internal string m_Id;
      [SerializeField] internal string m_Path;
      [SerializeField] internal string m_Interactions;
      [SerializeField] internal string m_Processors;
      [SerializeField] internal string m_Groups;
      [SerializeField] internal string m_Action;
      [SerializeField] internal Flags m_Flags;
      [NonSerialized] internal string m_OverridePath;

      [Flags]
      public enum DisplayStringOptions {
         DontUseShortDisplayNames = 1 << 0,
         DontOmitDevice = 1 << 1,
         DontIncludeInteractions = 1 << 2,
         IgnoreBindingOverrides = 1 << 3
      }

      // the part name of a composite part ("up", "negative"), else the binding's name
      public string name => m_Name ?? "";

      public Guid id => Guid.TryParse( m_Id, out Guid g ) ? g : Guid.Empty;

      public string path => m_Path;
      public string overridePath => m_OverridePath;
      public string effectivePath => m_OverridePath ?? m_Path;
      public bool hasOverrides => m_OverridePath != null;
      public string action => m_Action;
      public bool isComposite => ( m_Flags & Flags.Composite ) != 0;
      public bool isPartOfComposite => ( m_Flags & Flags.PartOfComposite ) != 0;

      // the name of the bound control as a person reads it ("Space", "Esc", "Left Button")
      public string ToDisplayString( DisplayStringOptions options = 0, InputControl control = null ){
         string p = ( options & DisplayStringOptions.IgnoreBindingOverrides ) != 0 ? m_Path : effectivePath;
         if( string.IsNullOrEmpty( p ) ) return "";
         InputControl c = control;
         if( c == null ){
            List<InputControl> found = new List<InputControl>();
            InputSystem.FindControls( p, found );
            if( found.Count > 0 ) c = found[0];
         }
         string text = c != null ? c.displayName : p.Substring( p.LastIndexOf( '/' ) + 1 );
         if( ( options & DisplayStringOptions.DontOmitDevice ) != 0 && c?.device != null ) text = c.device.displayName + " " + text;
         return text;
      }

      public bool Equals( InputBinding other ) => m_Id == other.m_Id && m_Path == other.m_Path && m_Action == other.m_Action && m_Name == other.m_Name;
      public override bool Equals( object obj ) => obj is InputBinding b && Equals( b );
      public override int GetHashCode() => ( m_Id ?? "" ).GetHashCode() ^ ( m_Path ?? "" ).GetHashCode();

      public override string ToString() => ( m_Action ?? "" ) + ":" + effectivePath;
   }
}

namespace UnityEngine.InputSystem.Utilities {
   // a read-only view of a list
   public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue> {
      readonly IReadOnlyList<TValue> m_Items;

      internal ReadOnlyArray( IReadOnlyList<TValue> items ){ m_Items = items; }

      public int Count => m_Items?.Count ?? 0;

      public TValue this[int index] {
         get {
            if( index < 0 || index >= Count ) throw new ArgumentOutOfRangeException( nameof( index ) );
            return m_Items[index];
         }
      }

      public IEnumerator<TValue> GetEnumerator(){
         for( int i = 0; i < Count; i++ ) yield return m_Items[i];
      }

      IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
   }

   public static class ReadOnlyArrayExtensions {
      // the index of the first element that matches, or -1
      public static int IndexOf<TValue>( this ReadOnlyArray<TValue> array, Predicate<TValue> predicate ){
         if( predicate == null ) throw new ArgumentNullException( nameof( predicate ) );
         for( int i = 0; i < array.Count; i++ ){
            if( predicate( array[i] ) ) return i;
         }
         return -1;
      }
   }
}

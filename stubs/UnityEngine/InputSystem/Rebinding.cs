// Stand-in for Unity's Input System package: InputActionRebindingExtensions, binding overrides (set by an
// interactive rebind, removed again, saved to and loaded from JSON) and the interactive RebindingOperation,
// which waits for the next pressed button and makes it the binding's override path.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem {
   public static class InputActionRebindingExtensions {
      /// <summary>
      /// Unity's version also sets the operation to cancel through the Escape key and to wait
      /// briefly for another match. This stub returns a bare operation, so Escape can become the
      /// new binding.
      /// </summary>
      public static RebindingOperation PerformInteractiveRebinding( this InputAction action, int bindingIndex = -1 ){
         if( action == null ) throw new ArgumentNullException( nameof( action ) );
         RebindingOperation operation = new RebindingOperation( action );
         if( bindingIndex >= 0 ) operation.WithTargetBinding( bindingIndex );
         return operation;
      }

      public static void RemoveAllBindingOverrides( this InputAction action ){
         InputActionMap map = action.m_ActionMap;
         if( map == null ) return;
         foreach( int i in action.m_BindingIndices ) map.m_Bindings[i].m_OverridePath = null;
         map.BindingsChanged();
      }

      // the overrides of the map's bindings as JSON: { "bindings": [ { "action": "Map/Action", "id": ..., "path": ... } ] }
      public static string SaveBindingOverridesAsJson( this InputActionMap actions ){
         actions.Prepare();
         List<OverrideJson> list = new List<OverrideJson>();
         foreach( InputBinding b in actions.m_Bindings ){
            if( !b.hasOverrides ) continue;
            // Interactions and processors are always saved empty here and are not read back on
            // load. Unity stores and restores interaction and processor overrides along with the
            // path.
            list.Add( new OverrideJson{ action = actions.name + "/" + b.m_Action, id = b.m_Id, path = b.m_OverridePath, interactions = "", processors = "" } );
         }
         return JsonSerializer.Serialize( new OverridesJson{ bindings = list }, s_JsonOptions );
      }

      // applies overrides saved by SaveBindingOverridesAsJson, removing the existing ones first unless told not to
      public static void LoadBindingOverridesFromJson( this InputActionMap actions, string json, bool removeExisting = true ){
         actions.Prepare();
         if( removeExisting ){
            for( int i = 0; i < actions.m_Bindings.Length; i++ ) actions.m_Bindings[i].m_OverridePath = null;
         }
         OverridesJson data = string.IsNullOrEmpty( json ) ? null : JsonSerializer.Deserialize<OverridesJson>( json, s_JsonOptions );
         if( data?.bindings != null ){
            foreach( OverrideJson o in data.bindings ){
               for( int i = 0; i < actions.m_Bindings.Length; i++ ){
                  if( string.Equals( actions.m_Bindings[i].m_Id, o.id, StringComparison.OrdinalIgnoreCase ) ) actions.m_Bindings[i].m_OverridePath = o.path;
               }
            }
         }
         actions.BindingsChanged();
      }

      static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions{ IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

      class OverridesJson {
         public List<OverrideJson> bindings;
      }

      class OverrideJson {
         public string action;
         public string id;
         public string path;
         public string interactions;
         public string processors;
      }

      public sealed class RebindingOperation : IDisposable {
         readonly List<string> m_Excluded = new List<string>();
         // m_OnCancel runs if the operation is canceled (Reset)
         Action<RebindingOperation> m_OnPotentialMatch, m_OnComplete, m_OnCancel;
         int m_TargetBinding = -1;
         bool m_Started;

         internal RebindingOperation( InputAction action ){
            this.action = action;
         }

         public InputAction action { get; }
         // the control that the operation is about to bind
         public InputControl selectedControl { get; private set; }

         public RebindingOperation WithTargetBinding( int bindingIndex ){
            m_TargetBinding = bindingIndex;
            return this;
         }

         // controls whose path contains this text ("Mouse", "<Gamepad>") are not taken
         public RebindingOperation WithControlsExcluding( string path ){
            if( !string.IsNullOrEmpty( path ) ) m_Excluded.Add( path );
            return this;
         }

         public RebindingOperation OnPotentialMatch( Action<RebindingOperation> callback ){
            m_OnPotentialMatch = callback;
            return this;
         }

         public RebindingOperation OnComplete( Action<RebindingOperation> callback ){
            m_OnComplete = callback;
            return this;
         }

         public RebindingOperation OnCancel( Action<RebindingOperation> callback ){
            m_OnCancel = callback;
            return this;
         }

         public RebindingOperation Start(){
            if( m_Started ) return this;
            m_Started = true;
            selectedControl = null;
            RebindingRunner.Add( this );
            return this;
         }

         // cancels an operation in progress (its OnCancel runs) and drops the control found so far
         public RebindingOperation Reset(){
            // The excluded paths, the target binding and the callbacks survive this Reset. Unity's
            // Reset also returns all of the operation's settings to their defaults.
            selectedControl = null;
            if( !m_Started ) return this;
            m_Started = false;
            RebindingRunner.Remove( this );
            m_OnCancel?.Invoke( this );
            return this;
         }

         public void Dispose(){
            m_Started = false;
            RebindingRunner.Remove( this );
         }

         bool IsExcluded( InputControl control ){
            string controlPath = control.path;
            string layout = "<" + control.device.name + ">";
            foreach( string e in m_Excluded ){
               string trimmed = e.Trim( '<', '>' );
               if( controlPath.IndexOf( trimmed, StringComparison.OrdinalIgnoreCase ) >= 0 || layout.IndexOf( e, StringComparison.OrdinalIgnoreCase ) >= 0 ) return true;
            }
            return false;
         }

         internal void OnButtonPressed( ButtonControl button ){
            if( !m_Started || IsExcluded( button ) ) return;
            selectedControl = button;
            m_OnPotentialMatch?.Invoke( this );
         }

         // after the events of an update: a control that was not rejected becomes the binding's override
         internal void AfterUpdate(){
            if( !m_Started || selectedControl == null ) return;
            InputControl control = selectedControl;
            InputActionMap map = action.m_ActionMap;
            int target = m_TargetBinding >= 0 ? m_TargetBinding : 0;
            if( map != null && target < action.m_BindingIndices.Count ){
               int index = action.m_BindingIndices[target];
               map.m_Bindings[index].m_OverridePath = "<" + control.device.name + ">" + control.path.Substring( control.device.path.Length );
               map.BindingsChanged();
            }
            m_Started = false;
            RebindingRunner.Remove( this );
            m_OnComplete?.Invoke( this );
         }
      }
   }

   // the rebinding operations that are listening
   internal static class RebindingRunner {
      static readonly List<InputActionRebindingExtensions.RebindingOperation> s_Running = new List<InputActionRebindingExtensions.RebindingOperation>();

      internal static void Add( InputActionRebindingExtensions.RebindingOperation operation ){
         if( !s_Running.Contains( operation ) ) s_Running.Add( operation );
      }

      internal static void Remove( InputActionRebindingExtensions.RebindingOperation operation ) => s_Running.Remove( operation );

      internal static void OnButtonPressed( ButtonControl button ){
         foreach( var operation in s_Running.ToArray() ) operation.OnButtonPressed( button );
      }

      internal static void AfterUpdate(){
         foreach( var operation in s_Running.ToArray() ) operation.AfterUpdate();
      }
   }
}

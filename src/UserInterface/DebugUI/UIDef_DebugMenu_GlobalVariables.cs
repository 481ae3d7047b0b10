/*
 * Builds a debug panel that lists the global variables as "key: value" rows, sets one variable
 * from two input fields, and has a button that applies a fixed radiation factor. CreateUI copies
 * the observable dictionary into two parallel arrays that back the pooled scroll view.
 * PostCreateUI then subscribes to the dictionary, so each change copies the arrays again and
 * updates the row count.
 */
using System.Collections.Generic;
using Framework;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Graph.EventGraph.Consequences;
using Service.Data;
using Service.EventService;
using Service.GameDirector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UserInterface.DebugUI {
    public class UIDef_DebugMenu_GlobalVariables : UIDebugMenu {
        
        [InjectService] private IEventService eventService;
        [InjectService] private IGameDirectorService gameDirectorService;

        /// <summary>
        /// Parallel arrays: index i of each holds the same entry, because a Dictionary enumerates
        /// Keys and Values in the same order.
        /// </summary>
        private string[] globalVarKeys;
        private int[] globalVarValues;

        private GMPooledScrollView scrollView;
        private GMInputField varInputField;
        private GMInputField valueInputField;
        private GMTextComponent textPrefab;

        private GMTextComponent TextPrefab {
            get {
                if(textPrefab == null)
                    textPrefab = UIPrefabLoader.LoadUIElement("text").GetComponent<GMTextComponent>();

                return textPrefab;
            }
        }
        
        public UIDef_DebugMenu_GlobalVariables(UIDefinitionContainer container, object data = null) : base(container, data) {
        }

        private void OnObservableChanged(Dictionary<string, int> data) {
            UpdateTable(data);
        }

        public override void OnDispose() {
            base.OnDispose();
        }

        public override void CreateUI(object data = null) {
            base.CreateUI(data);

            ObservableDictionary<string, int> globalVars = eventService.GetAllGlobalVariables();
            
            // With no variables, only this message is shown, and PostCreateUI subscribes to
            // nothing.
            if(globalVars == null) {
                AddText("Global Variables not available!", TextAlignmentOptions.Center);
                return;
            }
            
            AddCheatButton(() => {
                gameDirectorService.ApplyGlobalRadiationFactor(0.9f);
            }, "Apply Global Radiation Factor (0.9)");
            
            // Grid section that holds the two input fields; EndContent closes it.
            AddContent_GridFixedColumns(2, 50, Vector2.one * 5);
            
            varInputField = AddInputField(string.Empty, str => {}, GMInputField.InputType.Standard, TMP_InputField.CharacterValidation.None, "GlobalVariable", TextAlignmentOptions.Center);
            // Digit validation limits the value field to digit characters before int.Parse reads
            // it.
            valueInputField = AddInputField("0", str => {}, GMInputField.InputType.Standard, TMP_InputField.CharacterValidation.Digit, "Value", TextAlignmentOptions.Center);
            
            EndContent();

            AddButton(SetGlobalVariable, "Set GlobalVariable");
            
            // The arrays are filled before the scroll view exists, so this call skips the
            // item-count update and the view takes its count directly.
            UpdateTable(globalVars.ValueRef);
            
            scrollView = AddPooledScrollView<GMTextComponent>(TextPrefab, globalVars.ValueRef.Count, OnUpdateVariableItem, 1, 30);
        }

        /// <summary>
        /// Reallocates the arrays only when the entry count changes; otherwise it overwrites them
        /// in place. For example, going from 5 to 6 variables creates new arrays of length 6.
        /// </summary>
        private void UpdateTable(Dictionary<string, int> globalVars) {
            if(globalVarKeys == null || globalVarKeys.Length != globalVars.Count) {
                globalVarKeys = new string[globalVars.Count];
                globalVarValues = new int[globalVars.Count];
            }

            globalVars.Keys.CopyTo(globalVarKeys, 0);
            globalVars.Values.CopyTo(globalVarValues, 0);
            
            if(scrollView != null)
                scrollView.UpdateItemCount(globalVarKeys.Length);
        }
        
        private void OnUpdateVariableItem(UIBehaviour item, int dataIndex) {
            ((GMTextComponent) item).text = $"{globalVarKeys[dataIndex]}: {globalVarValues[dataIndex]}";
        }
        
        private void SetGlobalVariable() {
            // Uses the first field's text as the variable name and writes the parsed number in Set
            // mode.
            eventService.UpdateGlobalVariable(varInputField.Text, GlobalVariableConsequence.Mode.Set, int.Parse(valueInputField.Text));
        }
        
        public override void PostCreateUI(object data = null) {
            base.PostCreateUI(data);
            
            // The null-conditional skips the subscription when no variables are available; each
            // notification passes the current dictionary to UpdateTable.
            eventService.GetAllGlobalVariables()?.SubscribeTo(this, (a) => OnObservableChanged(a), true);
        }
    }
}

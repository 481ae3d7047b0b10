/*
 * Holds one rebindable control: the input action it belongs to, the identifier it is listed under,
 * and every index in that action's bindings that shares the identifier.
 */
using System.Collections.Generic;
using UnityEngine.InputSystem;


namespace Service.ControlMapping
{
    public class BindingData
    {
        private InputAction action;
        private string identifier;
        private List<int> bindingIndices;

        public InputAction Action { get => action; }
        public string Identifier { get => identifier; }
        public List<int> BindingIndices { get => bindingIndices; }

        public BindingData(InputAction action, string identifier, int mainBindingIndex)
        {
            this.action = action;
            this.identifier = identifier;
            // The list starts with the first matching binding index, and later matches are
            // appended through BindingIndices.
            this.bindingIndices = new List<int>() { mainBindingIndex };
        }
    }
}

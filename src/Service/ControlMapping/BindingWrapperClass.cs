/*
 * Serializable containers for binding data: a list wrapper and a struct pairing a binding's id and
 * path with a display name.
 */
using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace Service.ControlMapping
{
    [System.Serializable]
    public class BindingWrapperClass
    {
        public List<BindingSerializable> bindingList = new List<BindingSerializable>();
    }

    [System.Serializable]
    public struct BindingSerializable
    {
        public string name;
        public string id;
        public string path;

        /// <summary>
        /// The parameter order (id, path, name) differs from the field order.
        /// </summary>
        public BindingSerializable(string bindingId, string bindingPath, string bindingName)
        {
            this.id = bindingId;
            this.path = bindingPath;
            this.name = bindingName;
        }
    }
}

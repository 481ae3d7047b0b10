using System;

namespace UserInterface
{
    /// <summary>
    /// Data of the default dialog view: the definition to spawn inside the dialog and the data that
    /// definition is created with.
    /// </summary>
    public class UIView_DialogData
    {
        /// <summary>
        /// The UI definition type spawned as the dialog's content.
        /// </summary>
        public Type uiDefinition;

        /// <summary>
        /// Handed to the spawned definition unchanged.
        /// </summary>
        public object data;
    }
}

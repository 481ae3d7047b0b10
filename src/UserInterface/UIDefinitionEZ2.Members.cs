namespace UserInterface
{
    public abstract partial class UIDefinitionEZ2
    {
        /// <summary>
        /// The view the dialog definitions are shown in on the dialog canvas; a dialog closes
        /// itself by closing this view.
        /// </summary>
        protected const string DefaultDialogGroup = "DefaultDialog";
    }
}

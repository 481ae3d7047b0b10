using Components;

namespace UserInterface
{
    public partial class UIDef_InspectorHousing
    {
        // set before the base constructor's CreateUI reads it (the constructor sets it again after)
        private string inhabitantOutputPath = System.IO.Path.Join("UI", "Elements", "inhabitantsOutput");
        private UserInterface.UIInhabitantsOutput inhabitantsOutput;
        private StorageComponent storageComponent;
    }
}

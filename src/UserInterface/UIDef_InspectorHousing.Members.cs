using Components;

namespace UserInterface
{
    public partial class UIDef_InspectorHousing
    {
        // CreateUI runs in the base constructor, before the constructor sets it
        private string inhabitantOutputPath = System.IO.Path.Join("UI", "Elements", "inhabitantsOutput");
        private UserInterface.UIInhabitantsOutput inhabitantsOutput;
        private StorageComponent storageComponent;
    }
}

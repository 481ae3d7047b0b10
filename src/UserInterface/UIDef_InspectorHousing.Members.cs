using Components;

namespace UserInterface
{
    public partial class UIDef_InspectorHousing
    {
        private string inhabitantOutputPath;
        private UserInterface.UIInhabitantsOutput inhabitantsOutput;
        private StorageComponent storageComponent;
    }
}

using Components;

namespace UserInterface
{
    public partial class UIDef_ActionMenu_Buildings
    {
        private EZEcsWorld currentZoneWorld;
    }
}

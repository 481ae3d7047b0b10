/*
 * Adds the technology and entity selection services, a ResourceSlotComponent and an action button
 * to the resource slot inspector.
 */
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_InspectorResourceSlot
    {
        [InjectService] private Service.Technology.ITechnologyService technologyService;
        [InjectService] private Service.SelectEntity.ISelectEntityService selectEntityService;

        private Components.ResourceSlotComponent resourceSlotComponent;
        private GentlyUI.UIElements.GMButton actionButton;
    }
}

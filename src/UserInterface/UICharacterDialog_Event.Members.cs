/*
 * Gives UICharacterDialog_Event its single injected UI data service.
 */
using Framework.Services;

namespace UserInterface
{
    public partial class UICharacterDialog_Event
    {
        [InjectService] private Service.UIData.IUIDataService uiDataService;
    }
}

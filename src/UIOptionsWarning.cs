/*
 * A text-only options row: Setup localizes its label with optional replacements and shows the row
 * only when active is true.
 */
using System.Collections.Generic;

public class UIOptionsWarning : UIOptionsItemBase
{
    public void SetActive(bool active = false)
    {
        ToggleUI(active);
    }

    public void Setup(int locaHash, Dictionary<string, string> replacements = null, bool active = false)
    {
        SetLabel(localizationService.GetLocalization(locaHash, replacements));
        SetActive(active);
    }

    public override void Cleanup()
    {
    }
}

/*
 * Tooltip canvas root holding a reference to its tooltip view.
 */
using Service.UI;
using UnityEngine;

namespace UserInterface
{
    public class UITooltipRoot : UIRootEZ2
    {
        [SerializeField] private UIView_Tooltip tooltipView;
    }
}

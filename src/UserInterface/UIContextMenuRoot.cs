/*
 * A UI root for context menus that adds nothing to the UIRootEZ2 behaviour it inherits.
 */
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UIContextMenuRoot : UIRootEZ2
    {
    }
}

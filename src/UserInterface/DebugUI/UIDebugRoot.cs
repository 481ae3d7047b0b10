/*
 * Declares a debug UI root that adds nothing to UIRootEZ2.
 */
using GentlyUI.ModularUI;
using UnityEngine;

namespace UserInterface.DebugUI
{
    public class UIDebugRoot : UIRootEZ2
    {
    }
}

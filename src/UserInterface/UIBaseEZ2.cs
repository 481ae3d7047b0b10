/*
 * UI base that has the framework core inject its services at construction, if a core exists.
 */
using Framework.Services;
using GentlyUI.Core;
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UIBaseEZ2 : UIBase
    {
        public UIBaseEZ2()
        {
            Framework.Core.GetInstance()?.InjectServicesFor(this);
        }
    }
}

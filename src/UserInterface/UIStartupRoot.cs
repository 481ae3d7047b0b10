/*
 * Startup canvas root holding a loading transform, plus its view-type name.
 */
using UnityEngine;

namespace  UserInterface
{
    public class UIStartupRoot : UIRootEZ2
    {
        public RectTransform loading;
    }
    
    public class VIEWS_STARTUP
    {
        public const string LOADING = "Loading";
    }
}

namespace GentlyUI.ModularUI
{
    /// <summary>
    /// Names of UI assets, for code that refers to them by name: icons (looked up through the
    /// game's icon table), element prefabs below UI/Elements and views.
    /// </summary>
    public static class UIHelper
    {
        public static class UIIconNames
        {
            public const string construct = "construct";
            public const string itemSlots = "itemSlots";
            public const string noRain = "noRain";
            public const string road = "road";
            public const string slots = "slots";
            public const string warehouse = "warehouse";
            public const string warnings = "warnings";
        }

        public static class UIElementNames
        {
            public const string eventGoalOutput = "eventGoalOutput";
            public const string inspectorTabbar = "inspectorTabbar";
            public const string resourceOutput_detailed = "resourceOutput_detailed";
        }

        public static class UIViewNames
        {
            public const string DynamicWindow = "DynamicWindow";
        }
    }
}

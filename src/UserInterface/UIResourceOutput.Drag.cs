namespace UserInterface
{
    public partial class UIResourceOutput
    {
        /// <summary>
        /// Makes the output draggable (the drag component is added once and kept) and lets a
        /// resource tooltip show the right-click hint; the counterpart of DenyDrag.
        /// </summary>
        public UIResourceDrag AllowDrag()
        {
            if (dragComponent == null)
            {
                dragComponent = GetComponent<UIResourceDrag>();
                if (dragComponent == null)
                {
                    dragComponent = gameObject.AddComponent<UIResourceDrag>();
                }
            }

            TooltipData td = GetTooltipData();
            if (td != null && td.Data is UIDef_ResourceTooltipData resourceTTData)
            {
                resourceTTData.showRightClickInfo = true;
            }

            return dragComponent;
        }
    }
}

namespace UserInterface
{
    /// <summary>
    /// Data of the short text tooltip (UIDef_ShortTooltip): a single localized line.
    /// </summary>
    public class UIDef_ShortTooltipData
    {
        /// <summary>
        /// The localization hash of the text to show.
        /// </summary>
        public int locaHash;

        /// <summary>
        /// Set by callers whose text may run long, so the tooltip is kept to its maximum size.
        /// </summary>
        public bool useMaxSize;
    }

    /// <summary>
    /// Data of the short text tooltip (UIDef_ShortTooltip) for a text that is already resolved.
    /// </summary>
    public class UIDef_ShortTooltipData_String
    {
        /// <summary>
        /// The text shown as it is.
        /// </summary>
        public string text;
    }
}

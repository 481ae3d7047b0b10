using System;

namespace UserInterface
{
    /// <summary>
    /// Data of the "trade route has unsaved changes" prompt.
    /// </summary>
    public class UIDef_TradeRouteHasChangesData
    {
        /// <summary>
        /// Called when the player chooses to go on and drop the changes.
        /// </summary>
        public Action continueCallback;
    }
}

namespace Service.ExpeditionInput
{
    public partial class ExpeditionInputServiceImpl
    {
        /// <summary>
        /// The inter world of the running expedition, set by ExpeditionStart.
        /// </summary>
        private Components.EZInterWorld interWorld;
    }
}


namespace UserInterface
{
    public abstract partial class UIProductionProgressOutputBase
    {
        /// <summary>
        /// Shows one required input: a resource the zone stores gets its stock bar and trend (filled in
        /// by UpdateCapacities), a query type (entities counted in the work area) only its amount.
        /// </summary>
        protected void SetupRequiredResource(UIResourceOutput requiredOutput, Data.ResourceAmount resource, bool isQueryType)
        {
            if (isQueryType)
            {
                requiredOutput.Setup(resource, true, -1, UIResourceOutput.TrendType.HideTrend, 0.0f, UIResourceOutput.ResourceDataType.QueryType);
            }
            else
            {
                requiredOutput.Setup(resource, true, 0, UIResourceOutput.TrendType.Steady, 0.0f, UIResourceOutput.ResourceDataType.ZoneInventory);
            }
        }
    }
}

/*
 * Checks resource amounts in the expedition metadata against a list of packages. Every package
 * must pass, and a package passes when any one of its resources compares true against its amount.
 */
using System.Collections.Generic;
using Graph;
using Graph.POIGraph.Data;
using Graph.POIGraph.Requirements;
using Service.Expedition;
using Service.GraphLogic.POIGraph.Requirements;
using Service.POI;

namespace Service.GraphLogic.RequirementImpl
{
    public class ResourceRequirementImpl : RequirementImpl<ResourceRequirement>
    {
        protected override bool ExecuteFulfilledLogic(ActiveExpedition activeExpedition)
        {
            List<ResourcePackage> resourcePackages = data.resourcePackages;
            ExpeditionMetaData expeditionMetaData = activeExpedition.expeditionMetaData;

            for (int i = 0, count = resourcePackages.Count; i < count; i++)
            {
                ResourcePackage resourcePackage = resourcePackages[i];

                bool isFulfilled = false;
                for (int r = 0, count2 = resourcePackage.resources.Count; r < count2; r++)
                {
                    global::Data.ResourceAmount resourceAmount = resourcePackage.resources[r];
                    // The stored amount is the left operand and the package amount is the right
                    // operand of the comparison.
                    if (Comparer.Compare(expeditionMetaData.GetResourceAmount(resourceAmount.ResourceID), data.comparisonType, resourceAmount.Amount))
                    {
                        isFulfilled = true;
                        break;
                    }
                }
                // An empty package fails the whole check, while an empty package list passes.
                if (!isFulfilled)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

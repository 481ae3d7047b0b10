/*
 * Shows what an expedition still needs as a single run of resource outputs. It lists each required
 * group in order and shows each resource at its required amount minus what has already been
 * acquired. Commas separate resources within a group, and a bar separates groups.
 */
using Service.Asset;
using Service.POI;
using System.Collections.Generic;
using TMPro;
using GentlyUI.ModularUI;

namespace UserInterface
{
    public class UIDef_POIRequirements : UIDefinitionEZ2
    {
        [Framework.Services.InjectService]
        private IAssetService assetService;

        public UIDef_POIRequirements(UIDefinitionContainer container, object data = null)
            : base(container, data)
        {

        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if(data is ExpeditionMetaData poiData)
            {
                var acquiredResources = poiData.acquiredResources.Value;
                var outputResourceIDs = new List<int>();

                var resources = poiData.eventContainer.allRequiredResources;
                for (int i = 0, n = resources.Count; i < n; i++)
                {
                    var resourceGroup = resources[i];
                    // Counts only the resources actually shown in this group, so skipped ones add
                    // no comma. Example: groups [A 10, B 5] and [C 3] with A 4 and B 5 acquired
                    // show A 6, skip B, then a bar and C 3.
                    int sameGroupCounter = 0;
                    for (int j = 0, m = resourceGroup.resources.Count; j < m; j++)
                    {
                        // An ID already shown from any earlier group is skipped, so it appears
                        // once, with the amount taken from its first group.
                        var resource = resourceGroup.resources[j];
                        //Skip any resourceID that we already have shown:
                        if (outputResourceIDs.Contains(resource.ResourceID))
                            continue;

                        var amount = GetRemainingRequiredAmount(resource, in acquiredResources);
                        //Don't show resources that don't need to be added
                        if (amount <= 0)
                            continue;

                        if(sameGroupCounter > 0)
                        {
                            AddLocalizedText(1587039117);   //, || Comma in resource requirements
                        }
                        else if(outputResourceIDs.Count > 0)
                        {
                            // The bar appears before a group's first shown resource only when
                            // something was shown before it.
                            AddText("|", horAlignment: TextAlignmentOptions.Center);
                        }

                        AddResourceOutput(new Data.ResourceAmount(resource.ResourceID, amount), false, capacity: -1);
                        outputResourceIDs.Add(resource.ResourceID);
                        ++sameGroupCounter;
                    }
                }
            }
        }

        /// <summary>
        /// Subtracts every acquired entry with the same ID, so a result of zero or below means the
        /// need is met; for example, 10 required with 4 and 3 acquired gives 3.
        /// </summary>
        private int GetRemainingRequiredAmount(Data.ResourceAmount initialAmount, in List<Data.ResourceAmount> alreadySpentResources)
        {
            int initialValue = initialAmount.Amount;
            for (int i = 0, n = alreadySpentResources.Count; i < n; ++i)
            {
                var usedResource = alreadySpentResources[i];
                if (usedResource.ResourceID == initialAmount.ResourceID)
                    initialValue -= usedResource.Amount;
            }

            return initialValue;
        }
    }
}

/*
 * Builds the list of reward outputs for an event's consequences and picks a matching headline.
 * CreateUI reads a UIDef_EventRewardsData and walks the current event's consequences. For each
 * resource, technology or happiness consequence it calls SpawnRewardOutput, which takes a pooled T
 * element into the current container, labels it, attaches a tooltip and records whether the amount
 * was negative. Those flags then choose the headline, and the number of spawned outputs decides
 * whether the container stays visible. OnDispose hands every spawned output back to the spawner
 * pool.
 */
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Graph.EventGraph.Consequences;
using Service.Asset;
using Service.IngameUI;
using System.Collections.Generic;
using System.IO;
using Data;
using Data.Technology;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// T must derive from GMSelectableStyled, so each output offers SetIcon, SetLabel,
    /// ToggleWarning and ToggleLabelOutput; the prefab at rewardOutputPath has to carry that
    /// component type.
    /// </summary>
    public class UIDef_EventRewards<T> : UIDefinitionEZ2 where T : GMSelectableStyled
    {
        [Framework.Services.InjectService]  private IIngameUIService ingameUIService;
        [Framework.Services.InjectService]  private IAssetService assetService;

        /// <summary>
        /// Set in CreateUI before any output is spawned, because SpawnRewardOutput loads every
        /// element from this path.
        /// </summary>
        private string rewardOutputPath;
        private List<T> rewardOutputs;
        /// <summary>
        /// Set by SpawnRewardOutput: an amount of zero or more sets the first flag, a negative
        /// amount sets the second.
        /// </summary>
        private bool hasPositiveRewards, hasNegativeRewards;

        public UIDef_EventRewards(UIDefinitionContainer container, object data = null) : base(container, data) { }


        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Any other data leaves the definition empty and rewardOutputs null, a case OnDispose
            // tolerates.
            if(data is UIDef_EventRewardsData parsedData)
            {
                // Check if a specific outputContainer is given
                if (parsedData.outputContainer != null)
                {
                    // The container switch comes first so that every output spawned below, and the
                    // visibility toggle at the end, target the given container.
                    SetCurrentContainer(parsedData.outputContainer);
                }

                rewardOutputs = new List<T>();

                // Determine ui element type
                if (string.IsNullOrEmpty(parsedData.uiElementType))
                {
                    // With no element type given, the large reward output prefab is used;
                    // otherwise the given name is joined under the same UI/Elements folder.
                    rewardOutputPath = Path.Join("UI", "Elements", "rewardOutput_large");
                }
                else
                {
                    rewardOutputPath = Path.Join("UI", "Elements", parsedData.uiElementType);
                }
                
                // Add all rewards
                for (int i = 0, length = parsedData.generalEvent.currentEvent.consequences.Count; i < length; i++)
                {
                    Consequence cons = parsedData.generalEvent.currentEvent.consequences[i];

                    // Check resource
                    if(cons is ResourceConsequence cons_res)
                    {
                        // One resource consequence may grant several resources, and each gets its
                        // own output with its signed amount, so a cost shows with a warning.
                        for (int y = 0, length2 = cons_res.resourceReward.Count; y < length2; y++)
                        {
                            ResourceAmount resourceAmount = cons_res.resourceReward[y];
                            // The same ResourceID looks up the resource for its tooltip name and
                            // serves as the sprite key.
                            IngameResource resource = assetService.GetResourceByRandomID(resourceAmount.ResourceID);
                            Sprite icon = assetService.GetSprite(resourceAmount.ResourceID);
                            SpawnRewardOutput(icon, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData() { locaHash = resource.ui.nameLocaHash }, resourceAmount.Amount, false);
                        }
                    }
                    // Check techcnology
                    else if (cons is TechnologyConsequence cons_tech)
                    {
                        TechnologyBase tech = assetService.GetTechnology(cons_tech.technology);
                        Sprite icon = null;

                        // Building technologies show the building's sprite and an entity tooltip;
                        // any other technology uses its own icon with a name and description
                        // tooltip. Neither branch passes an amount, so the default 0 hides the
                        // label and counts as a positive reward.
                        if (tech is TechnologyBuilding cons_bldg)
                        {
                            icon = assetService.GetSprite(cons_bldg.building);
                            SpawnRewardOutput(icon, typeof(UIDef_EntityTooltip), new UIDef_EntityTooltipData() { id = cons_bldg.building });
                        }
                        else 
                        {
                            icon = assetService.GetSprite(tech.technologyID); // Use the research icon
                            SpawnRewardOutput(icon, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData() { icon = icon, title = tech.ui.nameLocaHash, description = tech.ui.descriptionLocaHash });
                        }
                    }

                    // Influence reward
                    else if(cons is HappinessConsequence influence)
                    {
                        Sprite icon = UIData.UIIcons.GetIconSprite("happiness");
                        // influenceValue is formatted as a percentage, and a negative value still
                        // flags the output as a warning and the rewards as negative.
                        SpawnRewardOutput(icon, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData() { locaHash = -338845318 }, amount: influence.influenceValue, amountIsPercentage: true);
                    }
                }

                // Apply headline
                if(hasPositiveRewards && hasNegativeRewards)
                {
                    // Mixed rewards get one headline and purely negative ones a second; everything
                    // else, including the case where no output was spawned, gets the third.
                    parsedData.rewardsHeadline.SetTextByLocaHash(854180642);
                }
                else if(hasNegativeRewards)
                {
                    parsedData.rewardsHeadline.SetTextByLocaHash(-1327738247);
                }
                else
                {
                    parsedData.rewardsHeadline.SetTextByLocaHash(-32715945);
                }


                // Turn off container if we have no rewards to display
                
                if(parsedData.toggleContainer != null)
                {
                    // When a toggleContainer is given, it is hidden instead of the output
                    // container if nothing was spawned. For example, an event whose consequences
                    // are all of other types yields zero outputs and hides it.
                    parsedData.toggleContainer.SetActive(rewardOutputs.Count > 0);
                }
                else
                {
                    currentContainer.gameObject.SetActive(rewardOutputs.Count > 0);
                }
            }
        }

        /// <summary>
        /// Spawns one pooled output under currentContainer and registers it in rewardOutputs;
        /// CreateUI must already have set rewardOutputPath and rewardOutputs.
        /// </summary>
        private void SpawnRewardOutput(Sprite icon, System.Type tooltipDefinitionType, object tooltipData, float amount = 0f, bool amountIsPercentage = false)
        {
            T rewardOutput = UISpawner<T>.SpawnUI(rewardOutputPath, currentContainer);
            rewardOutput.SetIcon(icon);

            if (amountIsPercentage)
            {
                rewardOutput.SetLabel(ingameUIService.FormatNormalizedBuffValueToPercentage(amount));
            }
            else
            {
                // The cast truncates toward zero, so 2.7 shows as 2 and -1.5 as -1.
                rewardOutput.SetLabel(ingameUIService.FormatNumberToString((int)amount));
            }

            rewardOutput.ToggleWarning(amount < 0f);
            // A zero amount hides the label, which is how technology rewards show only an icon.
            rewardOutput.ToggleLabelOutput(amount != 0);

            // Only UIButton or UIValueOutput elements receive a tooltip; any other T is spawned
            // without one.
            if (rewardOutput is UIButton btn)
            {
                btn.SetTooltipData(new TooltipData(btn.transform as RectTransform, tooltipDefinitionType, tooltipData));
            }
            else if (rewardOutput is UIValueOutput viOut)
            {
                viOut.SetTooltipData(new TooltipData(viOut.transform as RectTransform, tooltipDefinitionType, tooltipData));
            }

            // Add to outputs
            rewardOutputs.Add(rewardOutput);

            // Zero counts as positive here, so a reward without an amount never makes the headline
            // negative.
            if (amount >= 0f)
            {
                hasPositiveRewards = true;
            }
            else
            {
                hasNegativeRewards = true;
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();

            // The null-conditional count covers a CreateUI call that never created the list.
            for(int i = 0, length = rewardOutputs?.Count ?? 0; i < length; i++)
            {
                UISpawner<T>.ReturnUI(rewardOutputs[i]);
            }
            rewardOutputs = null;
        }
    }
}

/*
 * Inspects a settler: on opening it plays a character bark picked from zone radiation, health and
 * happiness, and shows a header with the zone name and the character's avatar. CreateUI adds a
 * fluff line describing what the settler is doing, plus a three-column row of zone health,
 * happiness and settler radiation, each kept live by an observable subscription. Fluff text is
 * rebuilt whenever the ProcessingFluffComponent or the Alive tag changes. GenerateSettlerFluffText
 * chooses a localization hash and fills the shared replacements dictionary, which
 * SetTextByLocaHash then consumes.
 */
using Components;
using GentlyUI.UIElements;
using System.Collections.Generic;
using UnityEngine;
using Data;

namespace UserInterface
{
    public partial class UIDef_InspectorSettler : UIDef_Inspector<Components.EZEcsWorld>
    {
        public UIDef_InspectorSettler(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) : base(container, data)
        {
            // Shared by GenerateSettlerFluffText and SetTextByLocaHash; keys are overwritten
            // rather than cleared, so a value such as resourceType stays from an earlier call when
            // the current text does not set it.
            replacements = new Dictionary<string, string>();
        }

        public override void PreCreateUI(object data = null)
        {
            base.PreCreateUI(data);
            // Read before creation because the bark played here is voiced by this character and
            // the header later needs its ID.
            characterComponent = world.GetCharacterComponent(entity);
            audioService.PlayBarkByIngameCharacter(GetClickBark(), assetService.GetCharacter(characterComponent.characterId), Data.AudioEffect.Off);
        }

        protected override UIHeaderInspectorZone SetupHeader()
        {
            base.SetupHeader();

            SetupHeaderInfo();
            return headerContent;
        }

        private void SetupHeaderInfo()
        {
            string cityName = zoneService.GetZoneMetaData(world.ZoneID).ZoneName;
            string title = localizationService.GetLocalization(-1473524156);

            headerContent.SetupUI(world.ZoneID, this.entity, title, cityName, null);
            headerContent.SetAvatar(characterComponent.CharacterId);
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            fluffOutput = AddLocalizedText(-2035355408, global::TMPro.TextAlignmentOptions.Midline);
            fluffOutput.fontSize = 20f;

            // The three outputs below fill one row of the fixed three-column grid, which
            // EndContent closes.
            AddContent_GridFixedColumns(3, 50f);

            // Each output starts from the zone's current value, and the subscriptions after
            // EndContent keep it updated.
            healthOutput = AddBuffValueOutput("buffValueOutput_large", UIData.UIIcons.GetIconSprite("health"), 1080984643, 329830878, zoneHealthService.GetCurrentHealth(world.ZoneID));
            happinessOutput = AddBuffValueOutput("buffValueOutput_large", UIData.UIIcons.GetIconSprite("happiness"), -338845318, 710425349, zoneHappinessService.GetCurrentHappiness(world.ZoneID));
            settlerRadiationOutput = AddBuffValueOutput("buffValueOutput_large", UIData.UIIcons.GetIconSprite("radiation"), 342006729, 663259162, radiationService.GetSettlerRadiation(world.ZoneID));

            EndContent();

            zoneHappinessService.GetCurrentHappinessObservable(world.ZoneID).SubscribeTo(this, OnZoneHappinessChanged);
            zoneHealthService.GetCurrentHealthObservable(world.ZoneID).SubscribeTo(this, OnZoneHealthChanged); 
            this.radiationService._GetZoneRadiationData(world.ZoneID).settlerRadiation.SubscribeTo(this, OnSettlerRadiationUpdated);
            dataService.SubscribeToComponent<ProcessingFluffComponent>(this, entity, Service.Data.OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnFluffChanged, OnFluffChanged, OnFluffRemoved);
            // Alive tag changes switch between living and bot wording, so the fluff text is
            // regenerated even when the fluff component itself is unchanged.
            dataService.SubscribeToTags(this, entity, Tags.Alive, OnTagsUpdated);
        }

        private void OnSettlerRadiationUpdated(float newRadiation)
        {
            settlerRadiationOutput.UpdateBuffValue(newRadiation);
        }

        private void OnZoneHealthChanged(float newHealth)
        {
            healthOutput.UpdateBuffValue(newHealth);
        }

        private void OnZoneHappinessChanged(float newHappiness)
        {
            happinessOutput.UpdateBuffValue(newHappiness);
        }

        private void OnFluffRemoved(int entity)
        {
            // Without a fluff component the line falls back to the same default text that CreateUI
            // set.
            fluffOutput.SetTextByLocaHash(-2035355408);
        }

        private void OnTagsUpdated(int entity, Bitmask setTags, Bitmask unsetTags)
        {
            UpdateFluffText();
        }

        private void OnFluffChanged(int entity, ProcessingFluffComponent fluffComp)
        {
            this.fluffComp = fluffComp;
            UpdateFluffText();
        }

        private void UpdateFluffText()
        {
            int key = GenerateSettlerFluffText();
            // make sure you update void ClickProcessingFluffSystem.OnStart if you change any logic here

            fluffOutput.SetTextByLocaHash(key, replacements);
        }

        private int GenerateSettlerFluffText()
        {
            // The default hash is returned unchanged when the requesting entity has no
            // EntityInfoComponent. Otherwise the choice goes by request type and building:
            // construction requests first, then production buildings split by whether the first
            // output amount is positive, then storage when the settler has a bone attachment, then
            // a generic text; the construction and production cases have living and bot variants
            // chosen by the Alive tag.
            int localizationHash = -2035355408;
            bool hasError = false;
            bool hasHealth = world.HasTagAll(entity, Tags.Alive);

            bool hasBoneAttachment = world.HasBoneAttachmentComponent(entity);
            int requestingEntity = fluffComp.request.requestingEntity;

            // Only one level of parent is followed.
            if (world.HasParentComponent(requestingEntity, out ParentComponent parentComponent)) //if it is transportcomponent, get the parent 
            {
                requestingEntity = parentComponent.parentEntity;
            }

            if (world.HasEntityInfoComponent(requestingEntity, out EntityInfoComponent entityInfoComponent))
            {
                // buildingName is set on every path through this branch, so any hash chosen below
                // may use it.
                replacements["buildingName"] = localizationService.GetLocalization(entityInfoComponent.nameLocaHash);
                if (fluffComp.request.fluffRequestType == FluffRequestComponent.FluffRequestType.Construction) //repairing
                {
                    if (hasHealth) //living
                    {
                        localizationHash = -1870805173;
                    }
                    else //bot
                    {
                        localizationHash = 2070871724;
                    }
                }
                else if (world.HasProductionComponent(requestingEntity, out ProductionComponent productionComponent))
                {
                    // Only the first output resource is inspected; an amount of 0 or less selects
                    // texts that carry no resource name.
                    ResourceAmount outputAmount = productionComponent.outputResources[0];
                    if (outputAmount.Amount <= 0)
                    {
                        if (hasHealth) //living
                        {
                            localizationHash = -1409951296;
                        }
                        else //bot
                        {
                            localizationHash = 1682822315;
                        }
                    }
                    else
                    {
                        IngameResource resource = assetService.GetResourceByRandomID(outputAmount.ResourceID);
                        // resourceType is filled only on this positive-output path.
                        replacements["resourceType"] = localizationService.GetLocalization(resource.ui.nameLocaHash);

                        // Production requests get one pair of texts; any other non-construction
                        // request on a producing building gets a second pair.
                        if (fluffComp.request.fluffRequestType == FluffRequestComponent.FluffRequestType.Production) //resourceProduction
                        {
                            if (hasHealth) //living
                            {
                                localizationHash = 405411031;
                            }
                            else //bot
                            {
                                localizationHash = 1552578314;
                            }
                        }
                        else if (hasHealth) //living
                        {
                            localizationHash = 1318787583;
                        }
                        else //bot
                        {
                            localizationHash = 1000568540;
                        }
                    }
                }
                else if (hasBoneAttachment && world.HasStorageComponent(fluffComp.request.requestingEntity, out StorageComponent storageComp))
                {
                    localizationHash = -1044694345;
                }
                else
                {
                    localizationHash = 1118891191;
                }
            }
            else
            {
                hasError = true;
                // no warning required because there are cases where the [requestingEntity] is destroyed before the [fluffComponent] has been removed
            }

            return localizationHash;
        }

        private int GetClickBark()
        {
            // Radiation takes priority: the bark is radiation-based when settler radiation is at
            // least MEDIUM_VALUE, or at least LOW_VALUE while zone radiation is at least
            // MEDIUM_VALUE. Otherwise health and happiness are tested against rising thresholds,
            // LOW_VALUE, then MEDIUM_VALUE, then 1, and the first tier in which either value falls
            // below its threshold supplies the bark.
            float radiation = radiationService.GetRadiation(world.ZoneID);
            float settlerRadiation = radiationService.GetSettlerRadiation(world.ZoneID);

            if ((radiation >= MEDIUM_VALUE && settlerRadiation >= LOW_VALUE) || settlerRadiation >= MEDIUM_VALUE)
            {
                if (settlerRadiation >= MEDIUM_VALUE) // lethal
                {
                    return 1606932054;
                }

                if (settlerRadiation >= LOW_VALUE) // bad
                {
                    return 1265689063;
                }

                return -1065014496; // good
            }

            float health = zoneHealthService.GetCurrentHealth(world.ZoneID);
            float happiness = zoneHappinessService.GetCurrentHappiness(world.ZoneID);
            if (TryGetBarkForValue(LOW_VALUE, new BarkValuePair[]
            {
                new BarkValuePair() { bark = 497252113, value = health },
                new BarkValuePair() { bark = -703298830, value = happiness },
            }, out int bark1))
            {
                return bark1;
            }

            if (TryGetBarkForValue(MEDIUM_VALUE, new BarkValuePair[]
            {
                new BarkValuePair() { bark = -505221134, value = health },
                new BarkValuePair() { bark = -322979493, value = happiness },
            }, out int bark2))
            {
                return bark2;
            }

            // With a threshold of 1, any value below 1 matches; if both values are 1 or more, the
            // fallback below returns the same hash as the happiness entry of this tier.
            if (TryGetBarkForValue(1f, new BarkValuePair[]
            {
                new BarkValuePair() { bark = 1895435559, value = health },
                new BarkValuePair() { bark = 1787831724, value = happiness },
            }, out int bark3))
            {
                return bark3;
            }

            return 1787831724; // high
        }

        /// <summary>
        /// Scans the pairs from a random start index, wrapping around, and returns the first pair
        /// whose value is strictly below the target, so when both values qualify either may be
        /// picked. For two pairs and a random start of 1, the order checked is index 1 and then (1
        /// + 1) % 2 = 0. An empty array skips the loop and returns false with bark 0.
        /// </summary>
        private bool TryGetBarkForValue(float targetValue, BarkValuePair[] barkValuePairs, out int bark)
        {
            bark = 0;
            int amount = barkValuePairs.Length;
            int startIndex = UnityEngine.Random.Range(0, amount);

            for (int i = 0; i < amount; i++)
            {
                int index = (i + startIndex) % amount;
                BarkValuePair barkValuePair = barkValuePairs[index];

                if (barkValuePair.value < targetValue)
                {
                    bark = barkValuePair.bark;
                    return true;
                }
            }

            return false;
        }

        public override void OnDispose()
        {
            base.OnDispose();
            healthOutput = null;
            happinessOutput = null;
            settlerRadiationOutput = null;
        }
    }
}

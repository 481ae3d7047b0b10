/*
 * Recomputes, on every run, the per-minute production and consumption of every resource in the
 * world's zone, plus one variant per zone state, and writes the net rate into the zone's RPM
 * dictionary. All of these dictionaries belong to the zone data held by zoneInventoryService, so
 * Run edits them in place. Run first zeroes every resource. It then adds the zone-wide rates from
 * zoneConsumptionService, the inputs and outputs of working converter buildings, and the outputs
 * of working consume-entity buildings. Buildings with a ZoneStateInfluenceComponent use the
 * weighted AddProduction/AddConsumption overloads; all others count at full value in every zone
 * state. Last, it stores production minus consumption per resource.
 */
using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;
using Service;
using Service.ZoneInventory;
using UnityEngine;
using UnityEngine.Scripting;

namespace Systems
{
    public partial class RPMCalculationSystem_Process : EntityManager.DefaultSystem<EZEcsWorld>
    {
        public RPMCalculationSystem_Process(EZEcsWorld world) : base(world) {}
    
        public override void Destroy(EcsSystems systems)
        {
          
        }
    
        public override void Init(EcsSystems systems)
        {

        }
    
        public override void PreInit(EcsSystems systems)
        {
            // Working converter buildings without zone-state influence; the next filter holds the
            // same buildings with influence, so the Exc/Inc pair splits them between the two
            // overload paths.
            filter_workingConvertResourcesBuildings = world.Filter<ProductionComponent>()
                .Inc<DeBuffComponent>()
                .Inc<ConvertResourcesComponent>()
                .Exc<ZoneStateInfluenceComponent>()
                .TagsSet(Tags.BUILDING_IN_USE, Tags.PRODUCTION)
                .TagsNotSet(Tags.DISABLED_PRODUCTION)
                .End();

            filter_workingConvertResourcesZoneStateBuildings = world.Filter<ProductionComponent>()
              .Inc<DeBuffComponent>()
              .Inc<ConvertResourcesComponent>()
              .Inc<ZoneStateInfluenceComponent>()
              .TagsSet(Tags.BUILDING_IN_USE, Tags.PRODUCTION)
              .TagsNotSet(Tags.DISABLED_PRODUCTION)
              .End();

            // Working consume-entity buildings without zone-state influence; only their outputs
            // are counted in Run.
            filter_workingConsumeEntityBuildings = world.Filter<ProductionComponent>()
              .Inc<DeBuffComponent>()
              .Inc<ConsumeEntityComponent>()
              .Exc<ZoneStateInfluenceComponent>()
              .TagsSet(
                    Tags.BUILDING_IN_USE, 
                    Tags.PRODUCTION
                )
              .TagsNotSet(Tags.DISABLED_PRODUCTION)
              .End();

            filter_workingConsumeEntityZoneStateBuildings = world.Filter<ProductionComponent>()
              .Inc<DeBuffComponent>()
              .Inc<ConsumeEntityComponent>()
              .Inc<ZoneStateInfluenceComponent>()
              .TagsSet(
                    Tags.BUILDING_IN_USE,
                    Tags.PRODUCTION
                )
              .TagsNotSet(Tags.DISABLED_PRODUCTION)
              .End();

            // The returned data is not kept here; Run fetches the zone data again on each tick.
            zoneInventoryService._GetZoneData();

            // Number of zone states that the non-weighted overloads loop over.
            zoneStateCount = (int)Data.ZoneState.MAX;
        }

      
        /// <summary>
        /// Adds value unchanged to the plain total and a weighted share to each named zone-state
        /// total. For example, a value of 10 with productionDroughtInfluence 0.5 adds 5 under
        /// DROUGHT. The += on the dictionaries needs the key to exist already, which the reset loop
        /// in Run ensures for every resource from GetAllResources.
        /// </summary>
        private void AddProduction(int resource, float value, Dictionary<int, float> production, Dictionary<int, float>[] productionZoneState, ref ZoneStateInfluenceComponent zoneStateInfluenceComponent)
        {
            production[resource] += value;

            //Now add corresponding to ZoneState enum
            productionZoneState[(int)Data.ZoneState.SAND_STORM][resource] += (value * zoneStateInfluenceComponent.productionSandstormInfluence);
            productionZoneState[(int)Data.ZoneState.SANDED][resource] += (value * zoneStateInfluenceComponent.productionSandedInfluence);
            productionZoneState[(int)Data.ZoneState.DROUGHT][resource] += (value * zoneStateInfluenceComponent.productionDroughtInfluence);
            productionZoneState[(int)Data.ZoneState.RAIN][resource] += (value * zoneStateInfluenceComponent.productionRainInfluence);
            productionZoneState[(int)Data.ZoneState.SICKNESS][resource] += (value * zoneStateInfluenceComponent.productionSicknessInfluence);
        }

        /// <summary>
        /// Used for sources without zone-state influence, so every state from 0 to zoneStateCount-1
        /// gets the full value. As in the other overloads, += needs the keys already created by
        /// Run's reset.
        /// </summary>
        private void AddProduction(int resource, float value, Dictionary<int, float> production, Dictionary<int, float>[] productionZoneState)
        {
            production[resource] += value;

            //Now add corresponding to ZoneState enum
            for(int i=0; i<zoneStateCount; i++)
            {
                productionZoneState[i][resource] += value;
            }
        }

        /// <summary>
        /// Weights consumption with the same productionXInfluence fields of the component that
        /// AddProduction uses, one factor per named zone state.
        /// </summary>
        private void AddConsumption(int resource, float value, Dictionary<int, float> consumption, Dictionary<int, float>[] consumptionZoneState, ref ZoneStateInfluenceComponent zoneStateInfluenceComponent)
        {
            consumption[resource] += value;

            //Now add corresponding to ZoneState enum
            consumptionZoneState[(int)Data.ZoneState.SAND_STORM][resource] += (value * zoneStateInfluenceComponent.productionSandstormInfluence);
            consumptionZoneState[(int)Data.ZoneState.SANDED][resource] += (value * zoneStateInfluenceComponent.productionSandedInfluence);
            consumptionZoneState[(int)Data.ZoneState.DROUGHT][resource] += (value * zoneStateInfluenceComponent.productionDroughtInfluence);
            consumptionZoneState[(int)Data.ZoneState.RAIN][resource] += (value * zoneStateInfluenceComponent.productionRainInfluence);
            consumptionZoneState[(int)Data.ZoneState.SICKNESS][resource] += (value * zoneStateInfluenceComponent.productionSicknessInfluence);
        }

        /// <summary>
        /// The per-state entries are read with TryGetValue and then assigned, so a missing key
        /// starts from 0 here instead of throwing as += would.
        /// </summary>
        private void AddConsumption(int resource, float value, Dictionary<int, float> consumption, Dictionary<int, float>[] consumptionZoneState)
        {
            consumption[resource] += value;

            //Now add corresponding to ZoneState enum
            for (int i = 0; i < zoneStateCount; i++)
            {
                float cVal;
                consumptionZoneState[i].TryGetValue(resource, out cVal);
                consumptionZoneState[i][resource] = cVal + value;
            }
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            // Fetched on each run, and all four totals plus rpm are indexed by this world's
            // ZoneID.
            var data = zoneInventoryService._GetZoneData();

            Dictionary<int, float> production = data.zoneProduction[world.ZoneID];
            Dictionary<int, float>[] productionZoneState = data.zoneProductionZoneState[world.ZoneID];

            Dictionary<int, float> consumption = data.zoneConsumption[world.ZoneID];
            Dictionary<int, float>[] consumptionZoneState = data.zoneConsumptionZoneState[world.ZoneID];

            // Writes go into the dictionary inside zoneRPM's Value; the wrapper itself is not
            // replaced.
            Dictionary<int, float> rpm = data.zoneRPM[world.ZoneID].Value;


            List<Data.IngameResource> resources = assetService.GetAllResources();

            // Zeroing must come before any Add call: the totals are accumulated with +=, so
            // without this step the rates would grow every tick, and the keys it creates are the
            // ones the Add methods rely on.
            foreach (var res in resources)
            {
                var resID = res.resourceID;
                production[resID] = 0;
                productionZoneState[(int)Data.ZoneState.SAND_STORM][resID] = 0;
                productionZoneState[(int)Data.ZoneState.SANDED][resID] = 0;
                productionZoneState[(int)Data.ZoneState.DROUGHT][resID] = 0;
                productionZoneState[(int)Data.ZoneState.RAIN][resID] = 0;
                productionZoneState[(int)Data.ZoneState.SICKNESS][resID] = 0;

                consumption[resID] = 0;
                consumptionZoneState[(int)Data.ZoneState.SAND_STORM][resID] = 0;
                consumptionZoneState[(int)Data.ZoneState.SANDED][resID] = 0;
                consumptionZoneState[(int)Data.ZoneState.DROUGHT][resID] = 0;
                consumptionZoneState[(int)Data.ZoneState.RAIN][resID] = 0;
                consumptionZoneState[(int)Data.ZoneState.SICKNESS][resID] = 0;
            }

            // Zone-wide rates have signs: a positive value is production, and zero or negative is
            // consumption, negated so the stored totals stay non-negative. For example, -3 adds 3
            // to consumption.
            var zoneConsumptions = zoneConsumptionService.GetRPM(world.ZoneID);
            foreach (var kv in zoneConsumptions)
            {
                if (kv.Value > 0) {
                    AddProduction(kv.Key, kv.Value, production, productionZoneState);
                }
                else
                {
                    AddConsumption(kv.Key, -kv.Value, consumption, consumptionZoneState);
                }
                
            }


            foreach (int idx in filter_workingConvertResourcesBuildings)
            {
                ConvertResourcesComponent convertCmp = world.GetConvertResourcesComponent(idx);
                DeBuffComponent deBuffComponent = world.GetDeBuffComponent(idx);

                // Cast work time from seconds to minutes and apply factor from debuff
                float factor = 60f / convertCmp.currentRecipe.workTime * deBuffComponent.CurrentFactor;

                // Add consumed resource from the buildings production
                foreach (var item in convertCmp.currentRecipe.inputResources)
                {
                    AddConsumption(item.ResourceID, item.Amount * factor, consumption, consumptionZoneState);
                }

                // Add resources, this building produces
                foreach (var item in convertCmp.currentRecipe.outputResources)
                {
                    AddProduction(item.ResourceID, item.Amount * factor, production, productionZoneState);
                }
            }


            foreach (int idx in filter_workingConvertResourcesZoneStateBuildings)
            {
                ConvertResourcesComponent convertCmp = world.GetConvertResourcesComponent(idx);
                DeBuffComponent deBuffComponent = world.GetDeBuffComponent(idx);
                // Read once per building and passed by ref to every Add call for its recipe.
                var zoneInfluence = world.GetZoneStateInfluenceComponent(idx);

                // Cast work time from seconds to minutes and apply factor from debuff
                float factor = 60f / convertCmp.currentRecipe.workTime * deBuffComponent.CurrentFactor;

                // Add consumed resource from the buildings production
                foreach (var item in convertCmp.currentRecipe.inputResources)
                {
                    AddConsumption(item.ResourceID, item.Amount * factor, consumption, consumptionZoneState, ref zoneInfluence);
                }

                // Add resources, this building produces
                foreach (var item in convertCmp.currentRecipe.outputResources)
                {
                    AddProduction(item.ResourceID, item.Amount * factor, production, productionZoneState, ref zoneInfluence);
                }
            }


            foreach (int idx in filter_workingConsumeEntityBuildings)
            {
                ConsumeEntityComponent consumeCmp = world.GetConsumeEntityComponent(idx);
                DeBuffComponent deBuffComponent = world.GetDeBuffComponent(idx);

                // Cast work time from seconds to minutes and apply factor from debuff
                float factor = 60f / consumeCmp.defaultWorkTime * deBuffComponent.CurrentFactor;

                // Add resources, this building produces (excluded for consumable entities)
                foreach (var item in consumeCmp.outputResources)
                {
                    AddProduction(item.ResourceID, item.Amount * factor, production, productionZoneState);
                }
            }



            // Same as the loop above, but the outputs are weighted per zone state by this
            // building's influence factors.
            foreach (int idx in filter_workingConsumeEntityZoneStateBuildings)
            {
                ConsumeEntityComponent consumeCmp = world.GetConsumeEntityComponent(idx);
                DeBuffComponent deBuffComponent = world.GetDeBuffComponent(idx);
                var zoneInfluence = world.GetZoneStateInfluenceComponent(idx);

                // Cast work time from seconds to minutes and apply factor from debuff
                float factor = 60f / consumeCmp.defaultWorkTime * deBuffComponent.CurrentFactor;

                // Add resources, this building produces (excluded for consumable entities)
                foreach (var item in consumeCmp.outputResources)
                {
                    AddProduction(item.ResourceID, item.Amount * factor, production, productionZoneState, ref zoneInfluence);
                }
            }


            //Apply production and consumption to RPM
            foreach (var resource in resources)
            {
                var resourceID = resource.resourceID;
                float prod;
                // A missing key leaves prod at 0, and the same holds for cons below.
                production.TryGetValue(resourceID, out prod);
                float cons;
                consumption.TryGetValue(resourceID, out cons);

                // Net rate per minute; production 6 and consumption 4 give 2, and a shortfall
                // gives a negative value.
                rpm[resourceID] = prod - cons;
            }
        }
    }
}

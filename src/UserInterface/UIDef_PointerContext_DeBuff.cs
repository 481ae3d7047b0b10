/*
 * Extends the base pointer panel with a second multiplier output for the penalty from nearby
 * buildings of the same definition. On each pointer move the base update runs first. The panel
 * then takes the world of the zone under the pointer and asks the building service for the malus
 * within the debuff's field-of-influence radius, excluding the owner entity. The label uses the
 * same one-decimal inverse as the base FoI factor. The result is published through a static
 * observable.
 */
using Components;
using Data;
using GentlyUI.ModularUI;
using Service.CoarseGrid;
using Service.Data;
using System.Collections.Generic;
using static UserInterface.UIData;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_PointerContextData_DeBuff : UIDef_PointerContextData_Base
    {
        public DeBuffComponent deBuffComponent;
        public FieldOfInfluenceComponent fieldOfInfluenceComponent;
    }

    public class UIDef_PointerContext_DeBuff : UIDef_PointerContext_Base
    {
        /// <summary>
        /// Static, so every instance writes to the same flag and the most recent position update
        /// wins.
        /// </summary>
        public static ObservableData<bool> activeMalus = new ObservableData<bool>();

        private UIDef_PointerContextData_DeBuff deBuffData;

        private UIValueOutput malusOutput;

        private float malus;
        private float malusFactor;

        /// <summary>
        /// Reused on every call so the building service can fill it without a new list per pointer
        /// move.
        /// </summary>
        private List<CoarseQueryResult> result = new List<CoarseQueryResult>();

        public UIDef_PointerContext_DeBuff(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_PointerContextData_DeBuff deBuffData)
            {
                this.deBuffData = deBuffData;
                malusOutput = AddValueOutput("0", UIIcons.GetIconSprite("time"));
            }
        }

        public override void OnPositionChanged(Vector3 newPosition)
        {
            base.OnPositionChanged(newPosition);

            int currentZone = zoneService.GetZoneAtPointer();
            // A zone of −1 or below means the pointer is not over a zone. Only the flag is cleared
            // there, and the label keeps its last value.
            if (currentZone > -1)
            {
                // Overwrites the world field shared with the base class, so the next base update
                // also uses the pointer's zone world.
                world = entityManagerService.GetZoneWorld(currentZone);

                // Depends on entityDefinitionComp, which the base class fills only when FoI move
                // mode was off at creation.
                malus = buildingService.CalculateSameBuildingsNearbyMalus(entityDefinitionComp.entityDefinitionID, newPosition, deBuffData.fieldOfInfluenceComponent.radius, world, result, deBuffData.deBuffComponent.ownerEntity);

                // Same display rule as the base FoI factor, e.g. malus 0.5 gives 10/0.5 = 20, so
                // the label reads "x2".
                malusFactor = Mathf.Round(10 / malus) / 10;

                malusOutput.SetLabel($"x{malusFactor.ToString()}");

                activeMalus.Value = malus < 1;
            }
            else
                activeMalus.Value = false;
        }

        public void ToggleDebuffMalus(bool show)
        {
            malusOutput.gameObject.SetActive(show);
        }
    }
}

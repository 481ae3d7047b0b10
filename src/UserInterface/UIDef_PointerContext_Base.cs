/*
 * Shows a pointer-context panel for the building being placed or moved, with one value output
 * whose label follows the pointer. CreateUI resolves the ECS world from the packed entity or from
 * the zone shown in the HUD. It then decides once between field-of-influence move mode and
 * construction mode and loads the data that mode needs. After that, every OnPositionChanged call
 * recomputes a malus, rewrites the label and updates HasConstructionMalus. CreateUI must run with
 * matching data before any position update, because malusOutput, world, pointerContextData and
 * buildingCosts are only set there. Subclasses call both base methods first and then read the
 * injected services, world and entityDefinitionComp.
 */
using Components;
using Data;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Building;
using Service.Data;
using Service.EntityManager;
using Service.FieldOfInfluence;
using Service.IngameUI;
using Service.Zone;
using static UserInterface.UIData;
using UnityEngine;

namespace UserInterface
{
    public partial class UIDef_PointerContext_Base : UIDefinitionEZ2
    {
        /// <summary>
        /// Kept from CreateUI so that OnPositionChanged can pass the same entity to the building
        /// service on every pointer move.
        /// </summary>
        private UIDef_PointerContextData_Base pointerContextData;

        [InjectService] protected IBuildingService buildingService;
        [InjectService] protected IIngameUIService ingameUIService;
        [InjectService] protected IZoneService zoneService;
        [InjectService] protected IEntityManagerService entityManagerService;
        [InjectService] protected IAssetService assetService;
        [InjectService] protected IFieldOfInfluenceService fieldOfInfluenceService;

        /// <summary>
        /// Observable flag that is true while the current position carries a malus. In FoI mode
        /// that means a factor below 1; in construction mode it means a malus above 0.
        /// </summary>
        private ObservableData<bool> hasConstructionMalus = new ObservableData<bool>();

        /// <summary>
        /// Filled only in construction mode. In FoI mode it stays default and is never read.
        /// </summary>
        private BuildingCostsComponent buildingCosts;
        /// <summary>
        /// Set only when FoI mode is off. Subclasses reading it in FoI mode get the default struct.
        /// </summary>
        protected EntityDefinitionComponent entityDefinitionComp;

        private UIValueOutput malusOutput;

        private bool foiModeActive;
        private bool hasFoiMalus;

        /// <summary>
        /// Raw value from the building service for the current position. Its meaning depends on the
        /// mode: a multiplier in FoI mode, a fraction lost in construction mode.
        /// </summary>
        private float malus;
        /// <summary>
        /// Derived from malus. It is the rounded displayed multiplier in FoI mode and the remaining
        /// speed fraction in construction mode.
        /// </summary>
        private float lerpedMalus;

        private float workTimeInSeconds;

        public UIDef_PointerContext_Base(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public ObservableData<bool> HasConstructionMalus => hasConstructionMalus;

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_PointerContextData_Base pointerContextData)
            {
                // Read only once per panel, so every later position update uses the branch chosen
                // here.
                foiModeActive = fieldOfInfluenceService.IsMoveFieldOfInfluenceModeActive();

                // Prefers the world the packed entity belongs to. When that does not resolve to an
                // EZEcsWorld, it uses the world of the zone currently shown in the HUD.
                if (EcsWorld.GetPackedWorld(pointerContextData.entity, true) is EZEcsWorld entityWorld)
                    world = entityWorld;
                else
                {
                    int zoneKey = ingameUIService.GetCurrentZoneForHUD().Value;
                    world = entityManagerService.GetZoneWorld(zoneKey);
                }

                this.pointerContextData = pointerContextData;

                // Construction mode needs the definition's building costs to turn the malus into
                // extra work time. FoI mode only needs to know whether the entity carries a
                // field-of-influence malus component.
                if (!foiModeActive)
                {
                    EZMiscWorld miscWorld = entityManagerService.GetMiscWorld();

                    entityDefinitionComp = miscWorld.GetEntityDefinitionComponent(pointerContextData.entity);

                    assetService.GetEntityDefinition(entityDefinitionComp.entityDefinitionID).GetComponent(out buildingCosts);
                }
                else
                    hasFoiMalus = world.HasFieldOfInfluenceMalusComponent(pointerContextData.entity);

                // The icon matches the mode: a time icon for the FoI multiplier, a construct icon
                // for the extra build time.
                Sprite icon = foiModeActive ? UIIcons.GetIconSprite("time") : UIIcons.GetIconSprite("construct");
                malusOutput = AddValueOutput("0", icon);
            }
        }

        public virtual void OnPositionChanged(Vector3 newPosition)
        {
            if (foiModeActive)
            {
                // Entities without a FoI malus component never compute a factor. They only clear
                // the flag and keep the initial "0" label.
                if (hasFoiMalus)
                {
                    malus = buildingService.CalculateFoIMalusFactorForBuilding(pointerContextData.entity, newPosition, world);

                    // Shows the inverse of the factor rounded to one decimal, e.g. malus 0.75
                    // gives 10/0.75 = 13.33, rounded to 13, so the label reads "x1.3".
                    lerpedMalus = Mathf.Round(10 / malus) / 10;

                    malusOutput.SetLabel($"x{lerpedMalus.ToString()}");

                    hasConstructionMalus.Value = malus < 1;
                }
                else
                    hasConstructionMalus.Value = false;
            }
            else
            {
                malus = buildingService._CalculateConstructionMalusForPosition(world, newPosition);

                // Converts the lost fraction into the remaining speed, e.g. malus 0.2 gives 0.8.
                lerpedMalus = 1 - malus;

                // Scales the base work time by the inverse speed, e.g. workTime 100 at speed 0.8
                // gives 125 seconds.
                workTimeInSeconds = buildingCosts.workTime * (1 / lerpedMalus);

                // Only the extra time is shown, e.g. 125 − 100 = 25 seconds. Max keeps the shown
                // value at one second or more, so a malus of 0 still reads as +1 second.
                malusOutput.SetLabel($"+{ingameUIService.FormatSecondsToTimeOutput(Mathf.Max(1, workTimeInSeconds - buildingCosts.workTime))}");

                hasConstructionMalus.Value = malus > 0;
            }
        }

        /// <summary>
        /// Hides or shows the malus output without touching the computed values or the flag.
        /// </summary>
        public void ToggleBuildingTime(bool show)
        {
            malusOutput.gameObject.SetActive(show);
        }

        public override void OnDispose()
        {
            base.OnDispose();

            malusOutput = null;
        }
    }
}

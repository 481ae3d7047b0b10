/*
 * Builds the gameplay page of the debug menu as a list of buttons, each a lambda that calls
 * injected services when pressed. Most actions first look up the zone under the camera dolly and
 * stop when that lookup returns -1, so they only affect the zone the camera is over. One button
 * toggles cube outlines of coarse-grid entities. It keeps the spawned objects and their zone in
 * two fields that persist between presses. Other buttons shake the camera, throw a test exception,
 * change zone health and ground radiation, raise a raw-resource limit, clear fog of war, save a
 * screenshot and try to unstick the selected vehicle.
 */
namespace UserInterface.DebugUI
{
    using System;
    using System.Collections.Generic;
    using Components;
    using GentlyUI.ModularUI;
    using Leopotam.EcsLite;
    using UnityEngine;
    using UnityEngine.Events;

    public class UIDef_DebugMenu_Game : UIDebugMenu
    {
        [Framework.Services.InjectService] Service.Building.IBuildingService buildingService;
        [Framework.Services.InjectService] Service.Zone.IZoneService zoneService;
        [Framework.Services.InjectService] Service.EntityManager.IEntityManagerService entityManagerService;
        [Framework.Services.InjectService] Service.Asset.IAssetService assetService;
        [Framework.Services.InjectService] Service.GameplayCamera.IGameplayCameraService gameplayCameraService;
        [Framework.Services.InjectService] Service.Settler.ISettlerService settlerService;
        [Framework.Services.InjectService] Service.ZoneHealth.IZoneHealthService zoneHealthService;
        [Framework.Services.InjectService] Service.Radiation.IRadiationService radiationService;
        [Framework.Services.InjectService] Service.ZoneInventory.IZoneInventoryService zoneInvService;
        [Framework.Services.InjectService] Service.FogOfWar.IFogOfWarService fogOfWarService;
        [Framework.Services.InjectService] Service.SelectEntity.ISelectEntityService selectEntityService;
        [Framework.Services.InjectService] Service.Unit.IUnitService unitService;

        /// <summary>
        /// Cubes spawned by the coarse-grid toggle, kept so that a second press can destroy every
        /// one of them.
        /// </summary>
        readonly List<GameObject> debugVisuals = new List<GameObject>();
        /// <summary>
        /// Zone whose coarse-grid cubes are shown, or -1 when none are shown; this value alone
        /// decides whether the toggle builds or destroys.
        /// </summary>
        private int debugVisualZone = -1;

        public UIDef_DebugMenu_Game(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            AddButton(
                () => {
                    gameplayCameraService.ShakeCamera(Service.GameplayCamera.GameplayCameraServiceImpl.Settings.placementShake);
                },
                "Test Camera Shake");

            AddButton(
                () => {
                    // Throws from inside the click handler; nothing in this class catches it.
                    throw new System.Exception("EXCEPTION!");
                },
                "Throw Exception");

            AddButton(
                () => {
                    int zoneID = zoneService.GetZoneAtCameraDollyPosition();
                    if(zoneID == -1)
                    {
                        return;
                    }

                    // Builds only when nothing is shown; otherwise the else branch tears
                    // everything down, whichever zone the camera is over now.
                    if(debugVisualZone == -1)
                    {
                        var ecsWorld = entityManagerService.GetZoneWorld(zoneID);
                        // Iterates the zone's own ECS world, matching entities that have both a
                        // coarse-grid and a transform component plus tag mask 1ul; Item1 of each
                        // tuple is the entity id.
                        foreach(var ecsEntityTuple in ecsWorld.Filter<CoarseGridComponent>().Inc<TransformComponent>().TagsSet(1ul).End())
                        {
                            int entity = ecsEntityTuple.Item1;
                            var transformComponent = ecsWorld.GetTransformComponent(entity);
                            var coarseGridComponent = ecsWorld.GetCoarseGridComponent(entity);
                            // Entities without an outline rectangle are skipped and get no cube.
                            if(coarseGridComponent.outlineRect != null)
                            {
                                GameObject debugSquare = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                debugSquare.transform.position = transformComponent._position;
                                var extend = coarseGridComponent.outlineRect.Value;
                                // The cube spans the full rectangle because halfSize is doubled on
                                // X and Z. For example, a half size of (3, 2) gives a 6 by 0.25 by
                                // 4 slab, and the height is always 0.25.
                                debugSquare.transform.localScale = new Vector3(extend.halfSize.x * 2f, 0.25f, extend.halfSize.y * 2f);
                                debugVisuals.Add(debugSquare);
                            }
                            // This is set inside the loop, so if the filter matches no entity the
                            // field stays -1 and the next press tries to build again instead of
                            // destroying.
                            debugVisualZone = zoneID;
                        }
                    }
                    else
                    {
                        // ============== DESTROY DEBUG
                        foreach(GameObject debugVisual in debugVisuals)
                        {
                            // Unity's Destroy removes the object at the end of the current frame;
                            // clearing the list and resetting the zone right after lets the next
                            // press build again.
                            UnityEngine.Object.Destroy(debugVisual);
                        }
                        debugVisuals.Clear();
                        debugVisualZone = -1;
                    }
                },
                "Toggle CGrid-Visuals");

            AddCheatButton(
                () => {
                    int zoneID = zoneService.GetZoneAtCameraDollyPosition();
                    if(zoneID == -1)
                    {
                        return;
                    }
                    // The returned count can be lower than the requested 1, for example 0 when no
                    // adult could be killed, and it is logged as returned.
                    int amount = settlerService.TryToKillAdult(zoneID, 1);
                    Framework.Logger.Log($"Killed {amount} Settler");
                },
                "Kill adult settler",
                null,
                "");

            AddButton(
                () => {
                    // Does nothing when no entity is selected; otherwise the selected id is handed
                    // to the debug helper for inspection in a debugger, as the label says.
                    if(selectEntityService.GetCurrentSelectedEntity(out int entity))
                    {
                        DebugHelper.instance.GetDebugInfo(entity);
                    }
                },
                "DEBUG Selected Entity(brkpnt in code)");

            AddButton(
                () => {
                    // Treats zone ids as 0 up to GetZoneCount() - 1, and reads the count again on
                    // each iteration.
                    for(int i = 0; i < zoneService.GetZoneCount(); i++)
                    {
                        fogOfWarService._RemoveFogOfWarForZone(i);
                    }
                },
                "Remove FogOfWar");

            AddCheatButton(()=>{
                int currZone = zoneService.GetZoneAtCameraDollyPosition();
                if(currZone >= 0)
                {
                    // ChangeCurrentHealth receives a delta rather than an absolute value; the >= 0
                    // test skips the -1 no-zone result.
                    zoneHealthService.ChangeCurrentHealth(currZone , 0.1f);
                }
            } ,"Zone Health +0.1" , cheatText : "");

            AddCheatButton(()=>{
                int currZone = zoneService.GetZoneAtCameraDollyPosition();
                if(currZone >= 0)
                {
                    zoneHealthService.ChangeCurrentHealth(currZone , -0.1f);
                }
            } ,"Zone Health -0.1" , cheatText : "");

            AddCheatButton(()=>{
                int currZone = zoneService.GetZoneAtCameraDollyPosition();
                if(currZone >= 0)
                {
                    // Starts sickness with 0 as the second argument and the sickness keepTime from
                    // the settings, which are read at click time.
                    zoneHealthService.TriggerSickness(currZone , 0f , assetService.GetSettings().zoneStates.sickness.keepTime);
                }
            } ,"Trigger Sickness in current zone" , cheatText : "");

            AddCheatButton(
                () => {
                    int currZone = zoneService.GetZoneAtCameraDollyPosition();
                    if(currZone >= 0)
                    {
                        // Radiation is read, stepped and clamped to 0..1 before it is written
                        // back, so 0.95 becomes 1.0 rather than 1.05.
                        var radiation = System.Math.Clamp(radiationService.GetRadiation(currZone)+0.1f , 0f , 1f);
                        radiationService.SetRadiation(currZone , radiation);
                    }
                },"Ground Radiation +0.1", cheatText: "");

            AddCheatButton(
                () => {
                    int currZone = zoneService.GetZoneAtCameraDollyPosition();
                    if(currZone >= 0)
                    {
                        // The same clamp applies downward: 0.05 - 0.1 = -0.05 is stored as 0.
                        var radiation = System.Math.Clamp(radiationService.GetRadiation(currZone)-0.1f , 0f , 1f);
                        radiationService.SetRadiation(currZone , radiation);
                    }
                },"Ground Radiation -0.1", cheatText: "");

            AddCheatButton(
                () => {
                    int zoneID = zoneService.GetZoneAtCameraDollyPosition();
                    if(zoneID == -1)
                    {
                        return;
                    }
                    // Raises the raw-resource category limit of the zone under the camera by 2000
                    // on each press.
                    zoneInvService.IncreaseCategoryLimit(zoneID, Data._ResCategoryID.resourceRaw , 2000);
                },
                "Increase CategoryLimit(Raw) +2000",
                cheatText: "");

            AddButton(
                () =>
                {
                    // Saves a 1280 by 720 screenshot as test.jpg in the save-games domain; every
                    // press uses the same file name.
                    dataService.SaveScreenshot(Service.FileSystem.FSDomain.SaveGames , "test.jpg" , 1280 , 720);
                },"Create ScreenShot!");

            AddCheatButton(
                () =>
                {
                    // Acts on the selected vehicle through the unit service, so no zone lookup is
                    // needed.
                    unitService.TryUnstuckSelectedVehicle();
                },
                "Unstuck vehicles",
                cheatText: "");
        }
    }
}

/*
 * Builds the zones page of the debug menu as a single-column grid of buttons that force weather,
 * catastrophes, radiation levels and profession checks. Two local functions find the zone shown in
 * the HUD and that zone's sector, and the director triggers and event chains use them. The
 * radiation and profession buttons use the zone under the camera dolly instead. Event-based
 * buttons take the first matching event chain with a game-start trigger time, create a new
 * instance and start it as a sector event. Every button is added between the grid setup and
 * EndContent.
 */
namespace UserInterface.DebugUI
{
    using Data;
    using GentlyUI.ModularUI;
    using Service.Asset;
    using Service.EventService;
    using Service.EventService.Events;
    using Service.GameDirector;
    using Service.GameDirector.Triggers;
    using Service.Radiation;
    using Service.Sector;
    using Service.Zone;
    using Service.ZoneProfession;
    using Service.ZoneState;
    using UnityEngine;

    public class UIDef_DebugMenu_Zones : UIDebugMenu
    {
        [Framework.Services.InjectService] IZoneService zoneService;
        [Framework.Services.InjectService] IZoneStateService zoneStateService;
        [Framework.Services.InjectService] ISectorService sectorService;
        [Framework.Services.InjectService] Service.GameplayCamera.IGameplayCameraService gameplayCamera;
        [Framework.Services.InjectService] IRadiationService radiationService;
        [Framework.Services.InjectService] IGameDirectorService directorService;
        [Framework.Services.InjectService] Service.IngameUI.IIngameUIService ingameUIService;
        [Framework.Services.InjectService] IEventService eventService;
        [Framework.Services.InjectService] IAssetService assetService;
        [Framework.Services.InjectService] IZoneProfessionService zoneProfessionService;

        public UIDef_DebugMenu_Zones(UIDefinitionContainer container, object data = null) : base(container, data) {}

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Opens a one-column grid; the buttons below are placed in it until EndContent closes
            // it.
            AddContent_GridFixedColumns(1, 50, Vector2.one * 5, null);

            // Resolved at click time rather than when the menu is built, so each press follows the
            // zone the HUD shows at that moment; .Value throws if the HUD reports no zone.
            int GetCurrZone()
            {
                int currIngameUIZone = ingameUIService.GetCurrentZoneForHUD().Value;
                return currIngameUIZone;
            }

            // Maps the HUD zone to its sector through the zone metadata, so sector-level actions
            // hit the sector that contains the HUD zone.
            int GetCurrSector()
            {
                int currIngameUIZone = GetCurrZone();

                int sectorId = zoneService.GetZoneMetaData(currIngameUIZone).SectorId;

                return sectorId;
            }
            {
                AddCheatButton(
                () => {
                    // Sends the debug trigger through the game director for the sector of the HUD
                    // zone.
                    directorService._DEBUG_Trigger<DroughtTrigger>(GetCurrSector());
                },
                "Trigger Drought for current sector", null, "");

                AddCheatButton(
                () => {
                    // Lists positive-event chains with trigger time Game_Start whose flag data
                    // passes the rain filter.
                    var chains = eventService.GetEventChainsFiltered<Graph.EventGraph.Data.PositiveEventFlagData>(Graph.EventGraph.Data.EventFlag.PositiveEvent , positiveEventFlagData=>{
                        return eventService.PositiveEventChainFilter(positiveEventFlagData , Graph.EventGraph.Data.PositiveEventFlag.Rain);
                    } , Graph.EventGraph.Data.TriggerTime.Game_Start);
                    // When no chain matches, the press does nothing; otherwise only the first
                    // match is used.
                    if(chains != null && chains.Count > 0)
                    {
                        // Creates a new instance from the matched chain's data id rather than
                        // starting the listed chain itself.
                        EventChain chain = eventService.GetNewZoneEventChainInstance(chains[0].eventChainData.id);

                        eventService.StartEventChain<SectorEvent>(chain , GetCurrSector() , 0 , 0);
                    }
                },
                "Trigger Rain for current sector[Event]", null, "");

                AddCheatButton(
                () => {
                    // Finds the sector from the camera dolly position, not from the HUD zone, so
                    // this button and the event-based rain button can target different sectors.
                    int currSector = sectorService.GetSectorAtPosition(gameplayCamera.GetCurrentCameraDollyPosition());

                    sectorService.EnableRain(currSector, true , 5f , 30f);
                },
                "Trigger Rain for current sector[direct]", null, "");

                AddCheatButton(
                () => {
                    // The sanded and sandstorm triggers target the HUD zone itself rather than its
                    // sector.
                    directorService._DEBUG_Trigger<SandedTrigger>(GetCurrZone());
                },
                "Trigger Sanded for current zone", null, "");

                AddCheatButton(
                () => {
                    directorService._DEBUG_Trigger<SandstormTrigger>(GetCurrZone());
                },
                "Trigger Sandstorm for current zone", null, "");

                AddCheatButton(
                () => {
                    // Uses the same lookup as the rain event, filtered on the radiation-storm
                    // catastrophe flag instead.
                    var chains = eventService.GetEventChainsFiltered<Graph.EventGraph.Data.CatastropheFlagData>(Graph.EventGraph.Data.EventFlag.Catastrophe , catastropheFlagData=>{
                        return eventService.CatastropheEventChainFilter(catastropheFlagData , Graph.EventGraph.Data.CatastropheFlag.RadiationStorm);
                    } , Graph.EventGraph.Data.TriggerTime.Game_Start);
                    if(chains != null && chains.Count > 0)
                    {
                        EventChain chain = eventService.GetNewZoneEventChainInstance(chains[0].eventChainData.id);

                        eventService.StartEventChain<SectorEvent>(chain , GetCurrSector() , 0 , 0);
                    }
                },
                "Trigger Radiation for current sector", null, "");

                // Settings are fetched once while the menu is built, and the three radiation
                // buttons below share them.
                var settings = assetService.GetSettings();
                AddCheatButton(()=>
                {
                    int currZone = zoneService.GetZoneAtCameraDollyPosition();
                    if(currZone == -1)
                        return;
                    // Sets radiation 0.05 above the configured high factor, so a high factor of
                    // 0.7 gives 0.75. Unlike the buttons on the game page, this value is not
                    // clamped.
                    radiationService.SetRadiation(currZone , settings.radiation.radiationFactors.high + 0.05f);
                } , "Trigger Zone-Radiation HIGH" , cheatText:"");

                AddCheatButton(()=>
                {
                    int currZone = zoneService.GetZoneAtCameraDollyPosition();
                    if(currZone == -1)
                        return;
                    // Uses the same 0.05 offset, added to the medium factor.
                    radiationService.SetRadiation(currZone , settings.radiation.radiationFactors.medium + 0.05f);
                } , "Trigger Zone-Radiation Medium" , cheatText:"");

                AddCheatButton(()=>
                {
                    int currZone = zoneService.GetZoneAtCameraDollyPosition();
                    if(currZone == -1)
                        return;
                    // Uses the same 0.05 offset, added to the low factor.
                    radiationService.SetRadiation(currZone , settings.radiation.radiationFactors.low + 0.05f);
                } , "Trigger Zone-Radiation Low" , cheatText:"");

                AddButton(()=>
                {
                    var currZone = zoneService.GetZoneAtCameraDollyPosition();
                    if(currZone == -1)
                        return;
                    // Prints profession info for the zone under the camera, limited to the six
                    // profession ids listed.
                    zoneProfessionService._OutputZoneProfInfos(currZone , new int[]{
                        Debugging.DEBUGONLY_Professions.none,
                        Debugging.DEBUGONLY_Professions.builder,
                        Debugging.DEBUGONLY_Professions.lumberjack,
                        Debugging.DEBUGONLY_Professions.salvager,
                        Debugging.DEBUGONLY_Professions.gatherer,
                        Debugging.DEBUGONLY_Professions.waterCarrier,
                    });
                } , "Debug(some)professions");
                AddButton(()=>
                {
                    var currZone = zoneService.GetZoneAtCameraDollyPosition();
                    if(currZone == -1)
                        return;

                    // Checks only the zone under the camera, and does nothing when the camera is
                    // over no zone.
                    zoneProfessionService._SanityCheck(currZone , false);
                } , "Professions SanityCheck CurrentZone");
                AddButton(()=>
                {
                    // Passes -1 in place of a zone id; the button label names this the all-zones
                    // check.
                    zoneProfessionService._SanityCheck(-1 , false);
                } , "Professions SanityCheck all");
            }

            // Closes the grid opened at the start, so every button above sits inside it.
            EndContent();
        }
    }
}

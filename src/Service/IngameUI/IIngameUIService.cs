/*
 * Declares the in-game UI service, ticked with delta time. It groups helpers that turn numbers,
 * rates, percentages and times into display strings, and controls world overlays for field of
 * influence, buff areas, the grid and ground types. It also tracks the HUD zone, opens and closes
 * pause, ingame and expedition UI, drives resource transfers and drag drops, and checks zone
 * occupation and settling. Several states are exposed as ObservableData so listeners can react to
 * changes.
 */
using System.Collections.Generic;
using Data;
using Framework.Services;
using Generator;
using Modsettings;
using Service.Data;
using Service.Zone;
using UnityEngine;
using static Service.Zone.IZoneService.ZoneMetaData;

namespace Service.IngameUI
{

    [EZService]
    public interface IIngameUIService: IService
    {
        void Tick(float deltaTime);

        ModZoneCustomization.ZoneColorPair GetRandomZoneColorPair();
        int GetRandomZoneIconID();

        void SetCurrentZoneForHUD(int zoneID);
        ObservableData<int> GetCurrentZoneForHUD();
        float CalculateDamagePerSecond(int damagePerAttack, float firerate);

        int GetEntitiesInRadius(uint entityTypeToCheckFor, Components.FieldOfInfluenceComponent foiComponent, int zoneID);

        /// <summary>
        /// The int and float overloads share two flags, a plus sign for positive values and
        /// shortening of large numbers, and both are off by default.
        /// </summary>
        string FormatNumberToString(int number, bool addPlusToPositiveValues = false, bool shortenLargeNumbers = false);
        string FormatNumberToString(float number, bool addPlusToPositiveValues = false, bool shortenLargeNumbers = false);
        /// <summary>
        /// The plus sign defaults to true here, unlike FormatNumberToString, so the same value can
        /// come out signed differently.
        /// </summary>
        string FormatRPMToString(float rpm, bool addPlusToPositiveValues=true, bool simplifyValue=false);
        /// <summary>
        /// buffValue defaults to 1 when callers pass no buff.
        /// </summary>
        float CalculateRPMValue(float productionTime, float productionAmount, float buffValue = 1);
        /// <summary>
        /// The percentage formatters differ by input: a normalized value, a value already in
        /// percent, or a normalized buff value, so callers must pick the one that matches their
        /// input's scale.
        /// </summary>
        string FormatNormalizedValueToPercentage(float normalizedValue);
        string FormatPercentageValue(float percentage);
        string FormatNormalizedBuffValueToPercentage(float normalizedBuffValue);
        string FormatMalusValueToMultiplier(float malus);
        string FormatSecondsToTimeOutput(float seconds);
        /// <summary>
        /// ceil is opt-in and defaults to false.
        /// </summary>
        string FormatSecondsToMinWithSuffix(float seconds, bool ceil = false);
        string PutStringIntoQuotes(string str, Color? color = null);
        string AddLinkToString(string str, string linkID);
        string AddBulletPoint(string str);

        void ShowFieldOfInfluenceForEntity(int entity);

        /// <summary>
        /// This will only apply the field of influence according to to the provided world position and radius without checking for entity or zone coordinates.
        /// </summary>
        /// <param name="initialWorldPosition">The world position where the field of influence should start, usally this will transform the provided world position to the closest available zone coordinate.</param>
        /// <param name="radius">The raidus of the field of influence.</param>
        void ShowFieldOfInfluence(Vector3 initialWorldPosition, float radius);
        /// <summary>
        /// Paired with GetFieldOfInfluencePositionObservable, which exposes a world position as
        /// ObservableData.
        /// </summary>
        void SetFieldOfInfluencePosition(Vector3 worldPosition);
        void HideFieldOfInfluence();
        ObservableData<Vector3> GetFieldOfInfluencePositionObservable();
        /// <summary>
        /// Overload taking an entity, matching ShowFieldOfInfluenceForEntity, while the
        /// parameterless version names no entity.
        /// </summary>
        void HideFieldOfInfluence(int entity);

        /// <summary>
        /// HighlightGroundTypeArea is an alias of ShowFieldOfInfluence, because it has become a very mighty function <3
        /// </summary>
        /// <param name="zoneID"></param>
        /// <param name="soilArea"></param>
        void HighlightGroundTypeArea(int zoneID, SoilArea soilArea);

        /// <summary>
        /// Takes a world position and a list of BuffAreaData entries; HideBuffArea takes no
        /// arguments.
        /// </summary>
        void ShowBuffArea(Vector3 worldPosition, List<BuffAreaData> data);
        void HideBuffArea();

        void ToggleUI();
        void Focus();

        void ShowGrid();
        void HideGrid();
        void ToggleGroundTypeView(bool showView);
        ObservableData<bool> GetGroundTypeActiveObservable();
        /// <summary>
        /// Paired with GetCurrentUIScale, which reads a float scale back.
        /// </summary>
        void ScaleUI(float scaleFactor);
        float GetCurrentUIScale();
        /// <summary>
        /// Takes the zone ID with the name and returns a string rather than a bool, so callers use
        /// the returned text.
        /// </summary>
        string ValidateZoneName(string zoneName, int zoneID);

        /// <summary>
        /// There are three transfer entry points: vehicle to entity, vehicle to zone, and drag data
        /// dropped in the world.
        /// </summary>
        void StartResourceTransferToEntity(int vehicleEntity, int otherEntity);
        void StartResourceTransferToZone(int vehicleEntity, int zoneID);
        void ProcessDragDataInWorld(UserInterface.UIResourceDrag.ResourceDragDataBase resourceDragData);
        Vector3 GetPointerPositionAtPlateauHeightOfCurrentZoneInHUD();

        void FocusTownCenter(int zoneID);
        /// <summary>
        /// Returns a bool; openUI has no default, while forceHardStop defaults to true.
        /// </summary>
        bool TryStopAllModes(bool openUI, bool forceHardStop = true);

        void PlayAnimationFromUI(int entity, int animationID);

        void OpenPauseMenu(bool sessionRunning = true);
        void ClosePauseMenu();

        void OpenIngameUI();
        void CloseIngameUI();

        void OpenExpeditionUI();
        void CloseExpeditionUI();
        bool IsUIHidden();

        /// <summary>
        /// Broadcast and query take the same optional viewType string, which defaults to empty.
        /// </summary>
        void BroadcastMinimapPingData(UserInterface.MinimapPingData pingData, string viewType = "");
        List<Vector3> GetCurrentMinimapPingPosition(string viewType = "");

        bool IsBridgePOI(int poiEntity, Components.POIComponent poiComponent);
        /// <summary>
        /// Returns a nullable struct, so callers must handle a null result.
        /// </summary>
        UserInterface.UIWarningData? GetMostImportantWarning(Components.EZEcsWorld zoneWorld, int entity, Components.BuildingWarningComponent warningComponent);

        /// <summary>
        /// Transfer amounts are chosen by index; GetTransferAmountForIndex maps an index to an
        /// amount, and GetTransferAmounts returns the array.
        /// </summary>
        void SetTransferAmountIndex(int index);
        int GetTransferAmountForIndex(int index);
        int GetCurrentTransferAmount();
        int GetCurrentTransferAmountIndex();
        int[] GetTransferAmounts();
        /// <summary>
        /// An out parameter carries a unit ID alongside the bool result.
        /// </summary>
        bool CanZoneOccupationBeStarted(out int unitToStartFrom);
        /// <summary>
        /// There are overloads for a single position and for a list of positions in the same zone.
        /// </summary>
        bool CanSettle(int zoneID, Vector3 position);
        bool CanSettle(int zoneID, List<Vector3> positions);
        void DestroyLandingStagePreview();

        /// <summary>
        /// Sets, clears and returns a list of zone IDs; clearing takes no arguments.
        /// </summary>
        void SetSpecificZonesToOccupy(List<int> zones);
        void ClearSpecificZonesToOccupy();

        List<int> GetSpecificZonesToOccupy();

        bool IsZoneOccupationLockedByTutorial();
        /// <summary>
        /// Takes a global variable name as the key for the tutorial lock check.
        /// </summary>
        bool IsLockedByTutorial(string globalVariable);

    }
}

/*
 * Defines the game's achievements as fixed instances, registers them in a static identifier lookup
 * and keeps them in step with the platform backend. InitializeAsync loads the achievement
 * settings, registers every achievement with its periodic check, and runs Setup once the backend
 * is ready. SyncAchievementStates merges backend unlock flags and stats into the local objects and
 * sets isSynced. Only then do the tick methods run, each evaluating one check per call. Checks
 * recompute absolute values from zone, inventory, trade route and ECS data and pass them to
 * Progress or Unlock, whose callbacks write to the backend.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Service.Achievement
{
	using System.Threading.Tasks;
    using Framework.Services;
    using Backend;
    using Data;
    using Diagnostics;
    using EntityManager;
	using Asset;
	using Service.Zone;
	using Service.ZoneInventory;
	using Service.Expedition;
	using Service.TradeRoute;
	using Service.Unit;
	using Service.SessionOptions;
	using Components;
    using System;
    using Service.ZoneHappiness;
    using ECSFilter;
    using Systems;
    using SharedData.Data.POIs;
    using Zone;
    using ZoneQuery;
    using Leopotam.EcsLite;

    public partial class AchievementServiceImpl : IAchievementService
    {
	    [InjectService]
	    private IZoneService zoneService;
	    [InjectService]
	    private IZoneInventoryService zoneInventoryService;
	    [InjectService]
	    private IZoneQueryService zoneQueryService;
	    [InjectService]
	    private IExpeditionService expeditionsService;
	    [InjectService]
	    private ITradeRouteService tradeRouteService;
	    [InjectService]
	    private IUnitService unitService;
	    [InjectService]
	    private IEntityManagerService entityManagerService;
	    [InjectService]
	    private IECSFilterService ecsFilterService;
	    [InjectService]
	    private ISessionOptionsService sessionOptionsService;
	    [InjectService]
	    private IZoneHappinessService zoneHappinessService;
	    
        	#region Achievements
    #region CountAchievements
    //have to hardcode this because otherwise it could get out of sync with the backend IDs
    public CloudCountAchievement settlers1 = new CloudCountAchievement($"{PREFIX}settlers1", $"{STATS_PREFIX}alive", 50, 25);
    public CloudCountAchievement settlers2 = new CloudCountAchievement($"{PREFIX}settlers2", $"{STATS_PREFIX}alive", 101, 50);
    public CloudCountAchievement settlers3 = new CloudCountAchievement($"{PREFIX}settlers3", $"{STATS_PREFIX}alive", 300, 100);
    public CloudCountAchievement settlers4 = new CloudCountAchievement($"{PREFIX}settlers4", $"{STATS_PREFIX}alive", 500, 250);
    public CloudCountAchievement settlers5 = new CloudCountAchievement($"{PREFIX}settlers5", $"{STATS_PREFIX}alive", 1000, 500);

    public CloudCountAchievement zones1 = new CloudCountAchievement($"{PREFIX}zones1", $"{STATS_PREFIX}zoneCount", 2, 2);
    public CloudCountAchievement zones2 = new CloudCountAchievement($"{PREFIX}zones2", $"{STATS_PREFIX}zoneCount", 6, 3);

    public SimpleAchievement vehiclersity = new SimpleAchievement($"{PREFIX}vehiclersity");
    public CloudCountAchievement vehicles1 = new CloudCountAchievement($"{PREFIX}vehicles1", $"{STATS_PREFIX}vehicleCount", 10, 3);

    public CloudCountAchievement logistican1 = new CloudCountAchievement($"{PREFIX}logistican1", $"{STATS_PREFIX}tradeRouteCount", 1, 1);
    public CloudCountAchievement logistican2 = new CloudCountAchievement($"{PREFIX}logistican2", $"{STATS_PREFIX}tradeRouteCount", 5, 2);
    public CloudCountAchievement logistican3 = new CloudCountAchievement($"{PREFIX}logistican3", $"{STATS_PREFIX}tradeRouteCount", 15, 2);

    public SimpleAchievement scout = new SimpleAchievement($"{PREFIX}scout");
    public SimpleAchievement conqueror = new SimpleAchievement($"{PREFIX}conqueror");

    public CloudCountAchievement leftToSurvive = new CloudCountAchievement($"{PREFIX}leftToSurvive", $"{STATS_PREFIX}settlersOverall", 53595, 25000);

    public SimpleAchievement oldFriends = new SimpleAchievement($"{PREFIX}oldFriends");
    
    public SimpleAchievement bookworm = new SimpleAchievement($"{PREFIX}bookworm");

    public SimpleAchievement gameKillsYou = new SimpleAchievement($"{PREFIX}gameKillsYou");

    public SimpleAchievement mechaJesus = new SimpleAchievement($"{PREFIX}mechaJesus");

    public SimpleAchievement artCollector = new SimpleAchievement($"{PREFIX}artCollector");

    public SimpleAchievement goneForAWhile = new SimpleAchievement($"{PREFIX}goneForAWhile");
    #endregion

    #region CountAchievements
    public CloudCountAchievement expeditions1 = new CloudCountAchievement($"{PREFIX}expeditions1", $"{STATS_PREFIX}expeditionCount", 3, 1);
    public CloudCountAchievement expeditions2 = new CloudCountAchievement($"{PREFIX}expeditions2", $"{STATS_PREFIX}expeditionCount", 10, 3);
    public CloudCountAchievement expeditions3 = new CloudCountAchievement($"{PREFIX}expeditions3", $"{STATS_PREFIX}expeditionCount", 15, 2);

    public SimpleAchievement punkHazard = new SimpleAchievement($"{PREFIX}punkHazard");

    public CloudCountAchievement clownCar = new CloudCountAchievement($"{PREFIX}clownCar", $"{STATS_PREFIX}settlersInCar", 100, 33);

    public SimpleAchievement customize = new SimpleAchievement($"{PREFIX}customize");

    public SimpleAchievement treasureHunt = new SimpleAchievement($"{PREFIX}treasureHunt");

    public SimpleAchievement mine = new SimpleAchievement($"{PREFIX}mine");
    
    public SimpleAchievement triad = new SimpleAchievement($"{PREFIX}triad");
    public SimpleAchievement predecessor = new SimpleAchievement($"{PREFIX}predecessor");
    public SimpleAchievement scrapCar = new SimpleAchievement($"{PREFIX}scrapCar");

    public SimpleAchievement kickstarter = new SimpleAchievement($"{PREFIX}kickstarter");

    public SimpleAchievement stopProduction = new SimpleAchievement($"{PREFIX}stopProduction");
    #endregion

    #region StatAndIdentifierShouldBeHardcoded
    public SimpleAchievement firstSessionStarted = new SimpleAchievement($"{PREFIX}firstSessionStarted");
    public SimpleAchievement tutorialFinished = new SimpleAchievement($"{PREFIX}tutorialFinished");
    public CloudCountAchievement landingStage = new CloudCountAchievement($"{PREFIX}landingStage", $"{STATS_PREFIX}landingStage", 10, 2); 
    public CloudCountAchievement rainCollector = new CloudCountAchievement($"{PREFIX}rainCollector", $"{STATS_PREFIX}rainCollector", 10, 2);
    public CloudCountAchievement well = new CloudCountAchievement($"{PREFIX}well", $"{STATS_PREFIX}well",10, 2);
    public CloudCountAchievement swampFarm = new CloudCountAchievement($"{PREFIX}swampFarm", $"{STATS_PREFIX}swampFarm", 10, 2);
    public CloudCountAchievement vehicleWorkshop = new CloudCountAchievement($"{PREFIX}vehicleWorkshop", $"{STATS_PREFIX}vehicleWorkshop", 10, 2); 
    
    #endregion
    #region Zone Achievements
    public SimpleAchievement gardenEden = new SimpleAchievement($"{PREFIX}gardenEden");
    #endregion
    #endregion
    /// <summary>
    /// Player zone IDs from the last successful GetPlayerZonesCount call; null before the first
    /// one, so callers must check that call's result before reading it.
    /// </summary>
    private List<int> zoneIDs;
    /// <summary>
    /// Fetched on the first logistics check and then reused; its Value count is read on every
    /// evaluation.
    /// </summary>
    private ObservableData<List<int>> tradeRoutes;
    private ObservableData<List<int>> playerZones;
	private List<int> units = new List<int>();
    	private int[] vehicleTypeIDs;
    /// <summary>
    /// Looks up the type IDs mapped to a key in the settings table on first use and caches them. A
    /// missing key leaves the field null (TryGetValue's default) and returns a fresh empty array,
    /// so the lookup is retried on every access. The properties below follow the same pattern and
    /// need achievementSettings, which InitializeAsync sets.
    /// </summary>
    private int[] VehicleTypeIDs
	{
	    get 
	    {
		if (vehicleTypeIDs == null) {
		    if (!achievementSettings.AchievementMappingLUT.TryGetValue("vehicles1", out vehicleTypeIDs))
			return new int[0];
		}
		return vehicleTypeIDs;
	    }
	}

    private int[] ValidMineTypes 
	{
	    get 
	    {
		if (validMineTypes == null) {
		    if (!achievementSettings.AchievementMappingLUT.TryGetValue("mine", out validMineTypes))
			return new int[0];
		}
		return validMineTypes;
	    }
	}
	
    	private int[] ValidLandingStageTypes 
	{
	    get 
	    {
		if (validLandingStageTypes == null) {
		    if (!achievementSettings.AchievementMappingLUT.TryGetValue("landingStage", out validLandingStageTypes))
			return new int[0];
		}
		return validLandingStageTypes;
	    }
	}
    
    	private int[] ValidRainCollectorTypes
	{
	    get 
	    {
		if (validRainCollectorTypes == null) {
		    if (!achievementSettings.AchievementMappingLUT.TryGetValue("rainCollector", out validRainCollectorTypes))
			return new int[0];
		}
		return validRainCollectorTypes;
	    }
	}
 
    	private int[] ValidWellTypes
	{
	    get 
	    {
		if (validWellTypes == null) {
		    if (!achievementSettings.AchievementMappingLUT.TryGetValue("well", out validWellTypes))
			return new int[0];
		}
		return validWellTypes;
	    }
	}
	
    	private int[] ValidSwampFarmTypes
	{
	    get 
	    {
		if (validSwampFarmTypes == null) {
		    if (!achievementSettings.AchievementMappingLUT.TryGetValue("swampFarm", out validSwampFarmTypes))
			return new int[0];
		}
		return validSwampFarmTypes;
	    }
	}
    private int[] ValidVehicleWorkshopTypes
	{
		    get 
		    {
			if (validVehicleWorkshopTypes == null) {
			    if (!achievementSettings.AchievementMappingLUT.TryGetValue("vehicleWorkshop", out validVehicleWorkshopTypes))
				return new int[0];
			}
			return validVehicleWorkshopTypes;
		    }
	}
	
	private int[] validMineTypes;
	private int[] validLandingStageTypes;
	private int[] validRainCollectorTypes;
	private int[] validWellTypes;
	private int[] validSwampFarmTypes;
	private int[] validVehicleWorkshopTypes;
	
	private HashSet<int> vehicleTypeContainer = new HashSet<int>();
	
	/// <summary>
	/// Checks polled by Tick and ActiveSessionTick; a check returns true once nothing more can
	/// change for its achievements and is then removed.
	/// </summary>
	private List<Func<bool>> achievementUnlockLogic = new List<Func<bool>>();
	private List<Func<bool>> achievementActiveSessionUnlockLogic = new List<Func<bool>>();
	/// <summary>
	/// Current positions in those lists, walked from the end towards 0 by LoopThroughLogic.
	/// </summary>
	private int achievementLogicIndex;
	private int achievementActiveEndlessGameLogicIndex;
	
	[InjectService]
	private IBackendService backendService = default;
	[InjectService]
	private IAssetService assetService;
	
	public const string LIMITER_SIGN = "_";
	/// <summary>
	/// Prepended to achievement identifiers, so UnlockByIdentifier("scout") looks up
	/// "endzone2_scout".
	/// </summary>
	public const string PREFIX = "endzone2_";
	/// <summary>
	/// Prepended to stat names by SetGlobalStat and GetGlobalStat, so "firstSessionStarted" becomes
	/// "endzone2_stats_firstSessionStarted".
	/// </summary>
	public const string STATS_PREFIX = "endzone2_stats_";
	
	/// <summary>
	/// A single instance that GetAchievementsSyncedInfo refills and returns, so every caller holds
	/// the same object.
	/// </summary>
	private AchievementsSyncedInfo syncedAchievementsInfo = new AchievementsSyncedInfo() { isSynced = false, count = 0, unlocked = 0};
	
	/// <summary>
	/// Static, so the table is shared by all instances of the service; AddToLookup refuses
	/// duplicate identifiers.
	/// </summary>
	private static Dictionary<string, Achievement> _achievementsLookup = new Dictionary<string, Achievement>();
	
	//achievement cache to avoid garbage creation
	private Achievement byIdentifierAchievementCache;
	
	/// <summary>
	/// Set once SyncAchievementStates has merged backend state; both tick methods wait for it.
	/// </summary>
	private bool isSynced = false;
	
	private Modsettings.AchievementSettings achievementSettings;
    
	/// <summary>
	/// Cached count of unlocked achievements, refreshed by UpdateUnlockedAchievements.
	/// </summary>
	private int unlockedAchievements = 0;
	
	#region OwnMethods
	
	/// <summary>
	/// Sums the constructed count over every player zone and every listed building type, and feeds
	/// the total as absolute progress. For example, two zones with 3 and 2 of one type and 1 of
	/// another give 6. The call that unlocks still returns false; the check is removed on its next
	/// evaluation, when wasUnlocked is already true. An empty type list gives 0 every time.
	/// </summary>
	private bool UnlockBuildingAmountAchievement(int[] validIds, Achievement achievement)
	{
		// Refreshes zoneIDs; a negative count means the zone list is unavailable, and returning
		// false keeps this check in the rotation for a later tick.
		if (GetPlayerZonesCount() < 0) return false;
		
		int sum = 0;
		for (int i=0; i<zoneIDs.Count; i++)
		{
			int zoneID = zoneIDs[i];
			for (int j=0; j<validIds.Length; j++)
			{
				sum += zoneQueryService.GetConstructedBuildingAmount(zoneID, validIds[j]);
			}
		}
		
		if (!achievement.wasUnlocked){
			Progress(achievement, sum);
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Writes the global stat only before the first unlock, then unlocks; it always returns true,
	/// so it leaves the rotation after its first evaluation.
	/// </summary>
	private bool UnlockFirstSessionStarted()
	{
		if (!firstSessionStarted.wasUnlocked)
		{
			SetGlobalStat("firstSessionStarted", 1);
		}
		Unlock(firstSessionStarted);
		return true;
	}
	
	//enough to hatch 50 settlers
	private bool UnlockSettlers()
	{
		if (GetPlayerZonesCount()<0) return false;
		// Counts the adults held in each player zone's inventory, using the adult resource ID from
		// the asset settings.
		int adultId = assetService.GetSettings().resources.resourceID.adult.resourceID;
		int sum = 0;
		for (int i = 0; i < zoneIDs.Count; i++)
		{
			sum += zoneInventoryService.GetResourceAmount(zoneIDs[i], adultId);
		}

		// Only the lowest tier not yet unlocked receives the total on each evaluation, so several
		// reachable tiers advance on successive evaluations; the check stays until all five are
		// unlocked.
		if (!settlers1.wasUnlocked) { Progress(settlers1, sum); return false; }
		if (!settlers2.wasUnlocked) { Progress(settlers2, sum); return false; }
		if (!settlers3.wasUnlocked) { Progress(settlers3, sum); return false; }
		if (!settlers4.wasUnlocked) { Progress(settlers4, sum); return false; }
		if (!settlers5.wasUnlocked) { Progress(settlers5, sum); return false; }
		
		return true;
	}

	//2 zones
	private bool UnlockZones()
	{
		int zoneCount = GetPlayerZonesCount();
		if (zoneCount< 0)
			return false;

		// Same tiering as the settler check; a missing zone list (-1) skips the evaluation.
		if (!zones1.wasUnlocked) { Progress(zones1, zoneCount); return false; }
		if (!zones2.wasUnlocked) { Progress(zones2, zoneCount); return false; }
		
		return true;
	}


	private bool UnlockLogisticans()
	{
		// Fetched once; later evaluations read the current list of the same observable.
		if (tradeRoutes == null)
		{
			tradeRoutes = tradeRouteService.GetTradeRoutes();
		}

		if (!logistican1.wasUnlocked) { Progress(logistican1, tradeRoutes.Value.Count); return false; }
		if (!logistican2.wasUnlocked) { Progress(logistican2, tradeRoutes.Value.Count); return false; }
		if (!logistican3.wasUnlocked) { Progress(logistican3, tradeRoutes.Value.Count); return false; }

		return true;
	}

	//all possible zones discovered
	private bool UnlockScout()
	{
		// Counts only when fog of war was not removed in the session options and every zone has
		// been discovered.
		if (!sessionOptionsService.GetSessionOptions().removeFogOfWar && zoneService.GetDiscoveredZoneCount() == zoneService.GetZoneCount())
		{
			Unlock(this.scout);
			return true;
		}

		return this.scout.wasUnlocked;
	}

	private bool UnlockConqueror()
	{
		// Requires the player to own as many zones as exist in total.
		if (GetPlayerZonesCount() == zoneService.GetZoneCount())
		{
			Unlock(this.conqueror);
			return true;
		}

		return this.conqueror.wasUnlocked;
	}

	private bool UnlockLeftToSurvive()
	{
		// Only reports the flag: this check neither progresses nor unlocks, so the achievement has
		// to be set elsewhere, for example through UnlockByIdentifier. The other checks that just
		// return wasUnlocked work the same way.
		return leftToSurvive.wasUnlocked;
	}

	private bool UnlockOldFriends()
	{
		return oldFriends.wasUnlocked;
	}

	private bool UnlockGameKillsYou()
	{
		return gameKillsYou.wasUnlocked;
	}

	private bool UnlockMechaJesus()
	{
		return mechaJesus.wasUnlocked;
	}
	
	private bool UnlockArtCollector()
	{
		return artCollector.wasUnlocked;
	}

	private bool UnlockGoneForAWhile()
	{
		return goneForAWhile.wasUnlocked;
	}

	private bool UnlockExpeditions()
	{
	    int c = 0;
	    // Counts POI entities that are despawned, carry metadata and were not auto-solved. The
	    // count is rebuilt from scratch on every evaluation and passed as absolute progress to the
	    // first locked tier.
	    EcsFilter<FilterTransformComponent> filter = ecsFilterService.GetPOIs();
	    interWorld = entityManagerService.GetInterWorld();
	    foreach ((int entity, FilterTransformComponent _) in filter)
	    {
		var poiComponent = interWorld.GetPOIComponent(entity);
		if (poiComponent.poiState == POIState.Despawned && poiComponent.hasMetadata)
		{
		    if(!poiComponent.wasAutoSolved)
		    	c++;
		}
	    }
	    if (!expeditions1.wasUnlocked) { Progress(expeditions1, c); return false; }
	    if (!expeditions2.wasUnlocked) { Progress(expeditions2, c); return false; }
	    if (!expeditions3.wasUnlocked) { Progress(expeditions3, c); return false; }
		
	    return true;
	}

	private bool UnlockPunkHazard()
	{
		return punkHazard.wasUnlocked;
	}

	private bool UnlockCustomize()
	{
		return customize.wasUnlocked;
	}

	private bool UnlockTreasureHunt()
	{	 
		// Needs a zone count of exactly 0, not -1 for an unavailable list, while an expedition is
		// active.
		if (GetPlayerZonesCount() == 0 && expeditionsService.IsExpeditionActive().Value)
		{
			Unlock(this.treasureHunt);
			return true;
		}
		
		return this.treasureHunt.wasUnlocked;
	}
	
	/// <summary>
	/// Refreshes playerZones and zoneIDs from the zone service and returns the zone count, or -1
	/// when the service gives no list; on -1, zoneIDs keeps its previous value.
	/// </summary>
	private int GetPlayerZonesCount()
	{
		playerZones = zoneService.GetAllPlayerZones();
		if (playerZones == null || playerZones.Value == null)
		{
			return -1;
		}

		zoneIDs = playerZones.Value;
		return playerZones.Value.Count;
	}
	
	//Have any mine built
	private bool UnlockMine()
	{
		// Unlocks as soon as any zone has at least one building of any mapped mine type; with no
		// mapping the inner loop never runs.
		if (GetPlayerZonesCount() < 0) return false;
		for (int i = 0; i < zoneIDs.Count; i++)
		{
		    int zoneID = zoneIDs[i];
		    for (int j=0; j<ValidMineTypes.Length; j++)
		    {
			if(zoneQueryService.GetConstructedBuildingAmount(zoneID, ValidMineTypes[j])>0)
			{
			    Unlock(this.mine);
			    return true;
			}
		    }
		}
		
		return this.mine.wasUnlocked;
	}

	private bool UnlockTriad()
	{
		return triad.wasUnlocked;
	}

	private bool UnlockKickstarter()
	{
		return kickstarter.wasUnlocked;
	}

	private bool UnlockStopProduction()
	{
		return stopProduction.wasUnlocked;
	}
	
	/// <summary>
	/// The five building checks share UnlockBuildingAmountAchievement and differ only in the type
	/// list and the achievement.
	/// </summary>
	private bool UnlockLandingStage()
	{
	    return UnlockBuildingAmountAchievement(ValidLandingStageTypes, landingStage);
	}
	
	private bool UnlockRainCollector()
	{
	    return UnlockBuildingAmountAchievement(ValidRainCollectorTypes, rainCollector);
	}
	
	private bool UnlockWell()
	{
	    return UnlockBuildingAmountAchievement(ValidWellTypes, well);
	}
	private bool UnlockSwampFarm()
	{
	    return UnlockBuildingAmountAchievement(ValidSwampFarmTypes, swampFarm);
	}

	private bool UnlockVehicleWorkshop()
	{
	    return UnlockBuildingAmountAchievement(ValidVehicleWorkshopTypes, vehicleWorkshop);
	}
	
	private bool UnlockGardenEden()
	{
		if (GetPlayerZonesCount() < 0) return false;
		for (int i = 0; i < zoneIDs.Count; i++) 
		{
		    // Unlocks when any single zone's happiness equals exactly 1.
		    if(zoneHappinessService.GetCurrentHappiness(zoneIDs[i]) == 1)
		    {
				Unlock(gardenEden);
				return true;
		    }
		}
		
		return gardenEden.wasUnlocked;
	}
	#endregion
	#region HelperMethods 
	/// <summary>
	/// Registers each achievement in the lookup and, where it has one, appends its check. The
	/// append order sets the list positions, which LoopThroughLogic visits from last to first.
	/// Achievements added without a check, such as tutorialFinished, bookworm and scrapCar, change
	/// only when something calls Unlock or Progress for them.
	/// </summary>
	private void SetupAchievements()
		{
			#region NewAchievements
			AddToLookup(firstSessionStarted);
			achievementActiveSessionUnlockLogic.Add(UnlockFirstSessionStarted);
			AddToLookup(tutorialFinished);


			AddToLookup(settlers1);
			AddToLookup(settlers2);
			AddToLookup(settlers3);
			AddToLookup(settlers4);
			AddToLookup(settlers5);
			achievementActiveSessionUnlockLogic.Add(UnlockSettlers);
			
			AddToLookup(zones1);
			AddToLookup(zones2);
			achievementActiveSessionUnlockLogic.Add(UnlockZones);
			
			AddToLookup(vehiclersity);
			achievementActiveSessionUnlockLogic.Add(UnlockVehiclersity);
			
			
			AddToLookup(vehicles1);
			achievementActiveSessionUnlockLogic.Add(UnlockVehicles);
			
			AddToLookup(logistican1);
			AddToLookup(logistican2);
			AddToLookup(logistican3);
			achievementActiveSessionUnlockLogic.Add(UnlockLogisticans);

			AddToLookup(scout);
			achievementActiveSessionUnlockLogic.Add(UnlockScout);


			AddToLookup(conqueror);
			achievementActiveSessionUnlockLogic.Add(UnlockConqueror);

			AddToLookup(bookworm);

			AddToLookup(expeditions1);
			AddToLookup(expeditions2);
			AddToLookup(expeditions3);
			achievementActiveSessionUnlockLogic.Add(UnlockExpeditions);

			AddToLookup(clownCar);
			achievementActiveSessionUnlockLogic.Add(UnlockClownCar);

			AddToLookup(treasureHunt);
			achievementActiveSessionUnlockLogic.Add(UnlockTreasureHunt);
			

			AddToLookup(mine);
			achievementActiveSessionUnlockLogic.Add(UnlockMine);
			AddToLookup(scrapCar);
			
			AddToLookup(landingStage);
			achievementActiveSessionUnlockLogic.Add(UnlockLandingStage);
			
			AddToLookup(rainCollector);
			achievementActiveSessionUnlockLogic.Add(UnlockRainCollector);
			
			AddToLookup(well);
			achievementActiveSessionUnlockLogic.Add(UnlockWell);
			
			AddToLookup(swampFarm);
			achievementActiveSessionUnlockLogic.Add(UnlockSwampFarm);
			
			AddToLookup(vehicleWorkshop);
			achievementActiveSessionUnlockLogic.Add(UnlockVehicleWorkshop);
			
			//Zone Achievement
			AddToLookup(gardenEden);
			achievementActiveSessionUnlockLogic.Add(UnlockGardenEden);
			#endregion
		}

		/// <summary>
		/// A repeated identifier is logged and ignored, so the first instance registered keeps the
		/// slot.
		/// </summary>
		private void AddToLookup(Achievement ach)
		{
			if (!_achievementsLookup.ContainsKey(ach.identifier))
			{
				_achievementsLookup.Add(ach.identifier, ach);
				return;
			}
			
			Debug.Log($"achievement {ach.identifier} was already added to LUT!");
		}

		public void Unlock(Achievement achievement)
		{
			achievement.Unlock(UnlockInBackend);
		}

		/// <summary>
		/// Prepends PREFIX before the lookup; an unknown identifier is silently ignored.
		/// </summary>
		public void UnlockByIdentifier(string identifier)
		{
			byIdentifierAchievementCache = GetAchievementByIdentifier(PREFIX + identifier);

			if (byIdentifierAchievementCache != null)
			{
				Unlock(byIdentifierAchievementCache);
			}
		}

		/// <summary>
		/// Passes the value as absolute progress, not as an increment, so callers send the current
		/// total. The unlocked count is recounted only when this call changed wasUnlocked.
		/// </summary>
		public void Progress(Achievement achievement, int progress = 1)
		{
			bool achievedPreProgress = achievement.wasUnlocked;
		    achievement.ProgressAbsolute(UnlockInBackend, IndicateProgressInBackend, StoreProgressInBackend, progress);
			if (achievedPreProgress != achievement.wasUnlocked)
			{
				UpdateUnlockedAchievements();
			}
		}

		public void ProgressByIdentifier(string identifier, int progress = 1)
		{
			byIdentifierAchievementCache = GetAchievementByIdentifier(PREFIX + identifier);

			if (byIdentifierAchievementCache != null)
			{
				Progress(byIdentifierAchievementCache, progress);
			}
		}

		public AchievementsSyncedInfo GetAchievementsSyncedInfo()
		{
			// Counts only achievements the backend knows; before sync it reports isSynced false
			// with count and unlocked both 0.
			syncedAchievementsInfo.unlocked = 0;
			syncedAchievementsInfo.count = 0;
			if (isSynced)
			{
				syncedAchievementsInfo.isSynced = true;
				foreach (var a in _achievementsLookup.Values)
				{
					if (!a.notFoundInBackend)
					{
						syncedAchievementsInfo.count++;
						if (a.wasUnlocked)
						{
							syncedAchievementsInfo.unlocked++;
						}
					}
				}
			}
			else
			{
				syncedAchievementsInfo.isSynced = false;
			}

			return syncedAchievementsInfo;
		}

		private void Setup()
		{
			// Syncs right away if stats have already arrived, and also registers the listener so
			// every later stats delivery syncs again.
			if (backendService.ReceivedUserStats())
			{
				SyncAchievementStates();
			}
			
			backendService.AddOnReceivedUserStatsListener(SyncAchievementStates);
			
			// The editor flag asks the backend to reset all achievements and stats, after sync has
			// been arranged.
			if (EditorFlags.Flags.ResetAchievementsAndStats)
			{
				backendService.ResetAll();
			}
		}

		private void SyncAchievementStates()
		{
			foreach (var ach in _achievementsLookup.Values)
			{
				// When GetAchievement returns false, the achievement is marked unknown to the
				// backend and its stat is skipped; otherwise the callback merges the cloud unlock
				// flag.
				if (!backendService.GetAchievement(ach.identifier, (unlockedState) => MergeUnlock(ach, unlockedState)))
				{
					ach.notFoundInBackend = true;
					continue;
				}

				// Achievements without a stat identifier skip stat merging; a failed stat request
				// is only logged, and the stat value is cast to int before merging.
				if (ach.attachedStatIdentifier != null &&
				    !backendService.GetStat(ach.attachedStatIdentifier, (progress) => MergeProgress(ach, (int)progress)))
				{
					LogStatError(ach);
				}
			}

			// Setting this here opens both tick methods and lets the synced info report real
			// counts.
			isSynced = true;
			UpdateUnlockedAchievements();
		}

		private Achievement GetAchievementByIdentifier(string identifier)
		{
			if (_achievementsLookup.ContainsKey(identifier))
			{
				return _achievementsLookup[identifier];
			}

			return null;
		}

		private void MergeProgress(Achievement achievement, int cloudProgress)
		{
			// Passes the service's Unlock, so an unlock reached while merging goes through
			// Achievement.Unlock and then UnlockInBackend.
			achievement.MergeProgress(cloudProgress, Unlock,StoreProgressInBackend);
		}

		private void MergeUnlock(Achievement achievement, bool cloudUnlocked)
		{
			// Here UnlockInBackend is passed directly; Achievement.MergeUnlock calls it only when
			// a local unlock has to be pushed to a cloud that shows it locked.
			achievement.MergeUnlock(cloudUnlocked, UnlockInBackend);
		}

		private void UnlockInBackend(Achievement achievement)
		{
			// Writes the unlock to the backend, then recounts the unlocked achievements.
			backendService.SetAchievement(achievement.identifier);
			UpdateUnlockedAchievements();
		}

		private void IndicateProgressInBackend(Achievement achievement, int displayProgress)
		{
			backendService.IndicateAchievementProgress(achievement.identifier, displayProgress, achievement.maximumProgress);
		}

		private void StoreProgressInBackend(string identifier, int progress)
		{
			// Achievements with no attached stat pass null here, and nothing is written.
			if (identifier != null)
			{
				backendService.SetStat(identifier, progress);
			}
		}

		private void LogStatError(Achievement achievement)
		{
			Debug.LogError($"GetStat failed for achievement stat: {achievement.attachedStatIdentifier}\nIs the stat registered in the backend?");
		}

		/// <summary>
		/// Because of the Conditional attribute, calls to Log are dropped from builds without
		/// UNITY_EDITOR.
		/// </summary>
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		private void Log(string message)
		{
			Debug.Log(message);
		}

		/// <summary>
		/// Polls achievementUnlockLogic with its own index; ActiveSessionTick does the same for the
		/// session checks.
		/// </summary>
		public void Tick(float deltaTime)
		{
			if (isSynced)
			{
				LoopThroughLogic(ref achievementLogicIndex, ref achievementUnlockLogic);
			}
		}
		
		public void ActiveSessionTick(float deltaTime)
		{
			if(isSynced)
			{
				LoopThroughLogic(ref achievementActiveEndlessGameLogicIndex, ref achievementActiveSessionUnlockLogic);
			}
		}

		/// <summary>
		/// Runs at most one check per call, walking from the last entry down to 0. Once the index
		/// falls below 0, the next call only resets it to Count - 1 and runs nothing. Removing at
		/// the current index before stepping down leaves the unvisited lower entries in place. With
		/// three checks and index 0: run 0, reset to 2, run 2, run 1, run 0, reset. An empty list
		/// does nothing.
		/// </summary>
		private void LoopThroughLogic(ref int index, ref List<Func<bool>> logicList)
		{
			if (logicList.Count > 0)
			{
				if (index >= 0)
				{
					if (logicList[index]())
					{
						logicList.RemoveAt(index);
					}
					index--;
				}
				else
				{
					index = logicList.Count - 1;
				}
			}
		}
		
		public List<Achievement> GetAllAchievements()
		{
			// ToList builds a new list on every call.
			return _achievementsLookup.Values.ToList();
		}
		
		public int GetMaximumAchievementCount()
		{
			// Counts every registered achievement, including those the backend did not know,
			// unlike GetAchievementsSyncedInfo.
			return _achievementsLookup.Count;
		}

		public void UpdateUnlockedAchievements()
		{
			int r = 0;
			foreach (var achievement in _achievementsLookup)
			{
				if (achievement.Value.wasUnlocked)
				{
					r++;
				}
			}

			unlockedAchievements = r;
		}

		public int GetUnlockedAchievementsCount()
		{
			return unlockedAchievements;
		}

		public bool IsSynced()
		{
			return isSynced;
		}
		
		public async Task InitializeAsync()
		{
			// Settings are loaded before anything reads the mapping properties, and every mapping
			// entry is logged.
			achievementSettings = assetService.GetSettings().achievementSettings;
			foreach (var kvp in achievementSettings.AchievementMappingLUT)
			{
				foreach (var i in kvp.Value)
				{
					Debug.Log(string.Format("[AchievementService] Key:{0} | ID:{1} ", kvp.Key, i));
				}
			}
			SetupAchievements();
			// Setup either runs now or is deferred until the backend reports ready.
			if (backendService.IsBackendReady())
			{
				Setup();
			}
			else
			{
				backendService.AddOnBackendReadyListener(Setup);
			}
			// Task.Yield makes the method complete asynchronously even when all the work above ran
			// synchronously.
			await Task.Yield();
		}

		public void OnNewSession()
		{
		}

		public void OnExitSession()
		{
		}

		public async Task OnSaveGameLoaded()
		{
			await Task.Yield();
		}

		public void OnQuit()
		{
		}

		public void SetGlobalStat(string statIdentifier, int statValue)
		{
			backendService.SetStat($"{STATS_PREFIX}{statIdentifier}", statValue, true);
		}

		/// <summary>
		/// The result stays -1 unless the backend runs the callback before GetStat returns; a
		/// callback that arrives later cannot change the returned value.
		/// </summary>
		public long GetGlobalStat(string statIdentifier)
		{
			long value = -1;
			backendService.GetStat($"{STATS_PREFIX}{statIdentifier}", (v) => value = v, true);
			return value;
		}

		public void UnlockByIdentifierWithGlobalStat(string identifier)
		{
			// Unlocks the achievement and sets a global stat of the same name to 1, so "scout"
			// unlocks "endzone2_scout" and sets "endzone2_stats_scout".
			UnlockByIdentifier(identifier);
			SetGlobalStat(identifier, 1);
		}

		#endregion
}
}

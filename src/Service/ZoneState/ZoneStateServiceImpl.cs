/*
 * Owns the per-zone ZoneStateData array: InitZones creates it, save loads re-initialise each
 * entry, and Tick advances every zone once per call.
 */
namespace Service.ZoneState;

using System.Threading.Tasks;
using Data;
using Framework.Services;
using Service.Asset;
using Service.Zone;
using ModSettings = global::Data.ModSettings;

public class ZoneStateServiceImpl : IZoneStateService
{
    [InjectService]
    private IDataService dataService;
    [InjectService]
    private IZoneService zoneService;
    [InjectService]
    private IAssetService assetService;

    private ModSettings settings;
    
    public const int INITIAL_AMOUNT = 10;

    public async Task InitializeAsync()
    {
        settings = assetService.GetSettings();
        await Task.Yield();
    }

    public void OnExitSession()
    {
    }

    public void OnNewSession()
    {
        // This only fetches the container; InitZones must then fill zoneData before Tick or the
        // getters are used.
        data = dataService.Get<IZoneStateService.ZoneStateServiceData>();
    }

    public async Task OnSaveGameLoaded()
    {
        data = dataService.Get<IZoneStateService.ZoneStateServiceData>(false);


        // Deserialised zones lack their injected services and settings until ReInit runs, so this
        // must happen before the first Tick.
        for (int i = 0; i < data.zoneAmount; i++)
        {
            data.zoneData[i].ReInit();
        }
        
        //Request initial settings to enable live editing
        settings = assetService.GetSettings();
        await Task.Yield();
    }

    public void OnQuit()
    {
    }

    public void InitZones(int zoneAmount)
    {
        data.zoneAmount = zoneAmount;
        // Replaces any previous array and discards every zone's active states; each zone's id
        // equals its array index.
        data.zoneData = new IZoneStateService.ZoneStateData[zoneAmount];
        
        for (int i = 0; i < zoneAmount; i++)
        {
            IZoneStateService.ZoneStateData stateData = new IZoneStateService.ZoneStateData(i);
            
            data.zoneData[i] = stateData;
        }
    }

    private IZoneStateService.ZoneStateServiceData data;

    public ObservableData<bool> GetDirtyObservable(int zoneId)
    {
        return data.zoneData[zoneId].dirtyObservable;
    }

    public void Tick(float scaledDt)
    {
        for (int i = 0; i < data.zoneAmount; i++)
        {
            data.zoneData[i]._Update(scaledDt);
        }
    }

    public IZoneStateService.ZoneStateData GetZoneStateData(int zoneId)
    {
        // An id outside the array's bounds throws IndexOutOfRangeException.
        return data.zoneData[zoneId];
    }
}

/*
 * Tracks how many of each specialization every zone has, and exposes the threshold arrays
 * configured per specialization. Setup allocates one zero-filled counts array per zone.
 * ChangeSpecializationAmount adjusts a count, signals observers and forwards the new total to the
 * technology service. Thresholds come from settings rather than from save data, so they are
 * rebuilt on save load and, if still absent, in Setup.
 */
namespace Service.ZoneSpecialization;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Data;
using Framework.Services;
using Modsettings;
using Service.Asset;
using Service.Technology;

public class ZoneSpecializationServiceImpl : IZoneSpecializationService
{
    [InjectService] private IDataService dataService;
    [InjectService] private IAssetService assetService;
    [InjectService] private ITechnologyService technologyService;

    /// <summary>
    /// Keyed by the integer value of the specialization type; filling it with Add throws if
    /// settings list the same type twice.
    /// </summary>
    public Dictionary<int, int[]> thresholdsLUT;

    private ServiceData serviceData;

    public async Task InitializeAsync()
    {
        await Task.Yield();
    }
    
    public void OnExitSession()
    {
    }

    public void OnNewSession()
    {
        serviceData = dataService.Get<ServiceData>();
    }

    public void OnQuit()
    {
    }

    public async Task OnSaveGameLoaded()
    {
        serviceData = dataService.Get<ServiceData>(false);
        ZoneSpecializationSettings zoneSpecializationSettings = assetService.GetSettings().zoneSpecializationSettings;
        
        thresholdsLUT = new Dictionary<int, int[]>();
            
        foreach (ZoneSpecializationSettings.ZoneSpecializationData data in zoneSpecializationSettings.specializationData)
        {
            thresholdsLUT.Add((int)data.specializationType, data.thresholds);
        }
        
        await Task.Yield();
    }
    
    public void Setup(int zoneCount)
    {
        // Each zone's array gets one slot per Specialization enum value, and the specialization
        // argument of the other methods indexes that array directly.
        int enumLength = Enum.GetValues(typeof(ZoneSpecializationComponent.Specialization)).Length;
        
        // Replaces any existing per-zone data, so calling Setup again resets every zone's counts
        // to zero.
        serviceData.specializationAmounts = new ServiceData.SpecializationAmount[zoneCount];
        
        for (int i = 0; i < zoneCount; i++)
        {
            serviceData.specializationAmounts[i] = new ServiceData.SpecializationAmount();
            serviceData.specializationAmounts[i].amounts = new ObservableData<int[]>(new int[enumLength]);
        }
        
        //Reinit thresholdsLUT (not serialized)
        if(thresholdsLUT == null)
        {
            thresholdsLUT = new Dictionary<int, int[]>();
            
            foreach (ZoneSpecializationSettings.ZoneSpecializationData data in assetService.GetSettings().zoneSpecializationSettings.specializationData)
            {
                thresholdsLUT.Add((int)data.specializationType, data.thresholds);
            }
        }
    }

    public void ChangeSpecializationAmount(int zoneID, int specialization, int amount)
    {
        ObservableData<int[]> amountsObs = serviceData.specializationAmounts[zoneID].amounts;
            
        // amount may be negative to lower the count. MarkDirty is needed because the array is
        // changed in place, which leaves the Value reference itself unchanged.
        amountsObs.Value[specialization] += amount;
        amountsObs.MarkDirty();

        technologyService._ZoneSpecializationChanged(zoneID, specialization, amountsObs.Value[specialization]);
    }

    public int GetSpecializationAmount(int zoneID, int specialization)
    {
        return serviceData.specializationAmounts[zoneID].amounts.Value[specialization];
    }
    
    public ObservableData<int[]> GetObservableSpecializationAmountForZoneID(int zoneID)
    {
        return serviceData.specializationAmounts[zoneID].amounts;
    }

    public int[] GetThresholdsForSpecialization(int specialization)
    {
        // Throws KeyNotFoundException for a specialization that settings do not list.
        return thresholdsLUT[specialization];
    }
}

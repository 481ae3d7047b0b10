/*
 * Serializable container for the per-zone resource shortage state that the data service keeps.
 */
using Service.Data;

namespace Service.ResourceShortage
{
  [System.Serializable]
  public class ResourceShortageServiceData
  {
    public ResourceShortageZoneData[] zoneData;
  }
}

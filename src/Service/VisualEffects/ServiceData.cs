 /*
  * Plain data holder for two integer counts, zones and sectors, with no methods or initialization
  * of its own.
  */
 using Framework.Services;
 using Service.Building;
 using Service.Data;
 using Service.EntityManager;
 using Service.Terrain;
 using Service.Zone;
 using SharedData;
 using UnityEngine;

 namespace Service.VisualEffects {

     public class ServiceData {
         public int zoneCount;
         public int sectorCount;
     }
 }

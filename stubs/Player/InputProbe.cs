// TEMPORARY build-helper probe; removed before the report
using System;
using System.Linq;
using UnityEngine;
using Components;
namespace Player {
   public static class InputProbe {
      public static void Print(){
         var core = Framework.Core.GetInstance();
         var em = core.GetServices().OfType<Service.EntityManager.IEntityManagerService>().First();
         var zs = core.GetServices().OfType<Service.Zone.IZoneService>().First();
         var ui = core.GetServices().OfType<Service.IngameUI.IIngameUIService>().First();
         var cam = Camera.main;
         Console.WriteLine( "PROBE cam " + ( cam == null ? "null" : cam.transform.position + " " + cam.transform.eulerAngles + " fov " + cam.fieldOfView ) + " hudzone " + ui.GetCurrentZoneForHUD().Value );
         var iw = em.GetInterWorld();
         foreach( var e in iw.Filter<UnitComponent>().End() ){
            var p = iw.GetTransformComponent( e.entity )._position;
            var ts = core.GetServices().OfType<Service.Terrain.ITerrainService>().First();
            string g = "";
            for( int dx = -40; dx <= 40; dx += 20 ) for( int dz = -40; dz <= 40; dz += 20 ) g += ts.GetGroundTypeAtPoint( p + new Vector3( dx, 0, dz ) ) + " ";
            Console.WriteLine( "PROBE ground " + g + " cansettle " + ui.CanSettle( zs.GetZoneAtPosition( p ), p ) + " height " + ts.GetHeight( new Vector2( p.x, p.z ) ) );
            Console.WriteLine( "PROBE unit " + e.entity + " at " + p + " zone " + zs.GetZoneAtPosition( p ) + " screen " + ( cam != null ? cam.WorldToScreenPoint( p ).ToString() : "" ) );
         }
         for( int z = 0; z < 3; z++ ){
            Console.WriteLine( "PROBE zone " + z + " alive " + zs.GetZoneMetaData( z ).IsAlive() + " occupied " + zs.GetZoneMetaData( z ).IsZoneOccupiedByPlayer() );
         }
         Console.WriteLine( "PROBE pointer world " + ui.GetPointerPositionAtPlateauHeightOfCurrentZoneInHUD() );
      }
   }
}

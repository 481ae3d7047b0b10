
namespace UserInterface
{
    public partial class UIGroundTypesView
    {
        /// <summary>
        /// The zone's data changed; the terrain data map is bound again so the view shows the ground the
        /// zone has now.
        /// </summary>
        private void OnZoneMetaChanged(bool _)
        {
            if (subCellInfo.materialForRendering != null)
            {
                subCellInfo.materialForRendering.SetTexture("_TerrainDataTex", terrainService.GetTerrainData().Datamap);
            }
        }
    }
}

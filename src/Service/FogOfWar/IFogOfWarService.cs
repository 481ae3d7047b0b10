/*
 * Declares a fog-of-war service that is ticked with no arguments, hands out a render texture,
 * exposes an observable integer, and offers two underscore-prefixed removal calls, one by zone ID
 * and one by circle.
 */
using Framework.Services;
using Generator;

namespace Service.FogOfWar
{
    [EZService]
    public interface IFogOfWarService : IService
    {
        void Tick();

        UnityEngine.RenderTexture GetFogOfWarTexture();

        void _RemoveFogOfWarForZone(int zoneID);
        void _RemoveFogOfWarForCircle(UnityEngine.Vector3 position, float radius, float softness);
        Data.ObservableData<int> GetFogOfWarRemovedObservable();
    }
}

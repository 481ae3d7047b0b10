/*
 * Declares a ticked service that shows, updates and hides a roadmap.
 */
using Framework.Services;
using Generator;


namespace Service.Roadmap
{
    [EZService]
    public interface IRoadmapService : IService
    {
        void ShowRoadmap();
        void UpdateRoadmap();
        void HideRoadmap();

        void Tick();
    }
}

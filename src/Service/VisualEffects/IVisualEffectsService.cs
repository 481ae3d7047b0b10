using Framework.Services;
using Generator;

namespace Service.VisualEffects
{
	/// <summary>
	/// Shows the zone states (sandstorm, sand, rain, ...) of the sectors and zones as effects.
	/// </summary>
	[EZService]
	public interface IVisualEffectsService : IService
	{
		void Init(int sectorCount, int zoneCount);
		void OnPostSaveGameLoaded();
		void Tick();
	}
}

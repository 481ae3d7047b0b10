/*
 * Contract for a mode that moves one entity's field of influence: start, stop, query and tick.
 */
using Framework.Services;
using Generator;

namespace Service.FieldOfInfluence;

[EZService]
public interface IFieldOfInfluenceService : IService
{
    void StartMoveFieldOfInfluenceMode(int entity);
    void StopMoveFieldOfInfluenceMode();
    bool IsMoveFieldOfInfluenceModeActive();

    void Tick();
}

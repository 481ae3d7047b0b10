/*
 * Contract for anything that can be fired without arguments.
 */
namespace Service.Data;

public interface ITriggerable
{
    void Trigger();
}

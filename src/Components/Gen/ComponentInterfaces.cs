// What a component can tell the code that copies components between entities: to be carried over
// unchanged when a building is upgraded, to merge the old building's values into the new one, or
// to update a loaded value from the entity definition.
namespace Components
{
    /// <summary>
    /// On an upgrade the new building takes this component from the old one as it is.
    /// </summary>
    public interface IKeepOnUpgradeComponent
    {
    }

    /// <summary>
    /// On an upgrade the new building's component (from its definition) merges in the old
    /// building's component.
    /// </summary>
    public interface IUpgradeableComponent
    {
        void Upgrade(IUpgradeableComponent oldComponent);
    }

    /// <summary>
    /// After loading a savegame the stored component is updated from the entity definition's
    /// component of the same type.
    /// </summary>
    public interface IAfterLoad
    {
        void AfterLoad(object definitionComponent);
    }
}

namespace Service.GameDirector.Triggers
{
    /// <summary>
    /// A director trigger whose target is a sector: Trigger gets a sector id.
    /// </summary>
    public interface IDirectorSectorTrigger : IDirectorTrigger
    {
    }
}

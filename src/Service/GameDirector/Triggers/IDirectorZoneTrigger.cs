namespace Service.GameDirector.Triggers
{
    /// <summary>
    /// A director trigger whose target is a zone: Trigger gets a zone id.
    /// </summary>
    public interface IDirectorZoneTrigger : IDirectorTrigger
    {
    }
}

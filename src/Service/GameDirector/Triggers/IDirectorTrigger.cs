namespace Service.GameDirector.Triggers
{
    /// <summary>
    /// generic base interface of all director triggers.
    /// </summary>
    public interface IDirectorTrigger
    {
        /// <summary>
        /// Each trigger works on the director's shared ServiceData, and targetID is a zone or
        /// sector id.
        /// </summary>
        void Trigger(ServiceData serviceData, int targetID);
    }
}

namespace Service.CoarseGrid
{
    // use this if you need to pass additional user data to your query
    public interface CoarseQueryUserData
    {
        /// <summary>
        /// Takes object, so value-type user data is boxed on every call.
        /// </summary>
        void Set(object data);
    }
}

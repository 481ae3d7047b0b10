/*
 * Declares a service holding session options through a setter and getter; the global:: prefix
 * reaches the root Data namespace.
 */
using Framework.Services;
using Generator;

namespace Service.SessionOptions
{
    [EZService]
    public interface ISessionOptionsService : IService
    {
        void SetSessionOptions(global::Data.SessionOptions sessionOptions);
        global::Data.SessionOptions GetSessionOptions();
    }
}

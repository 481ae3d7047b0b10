/*
 * Declares a service that stores the current session's options object and hands it out.
 */
using Data;
using Generator;
using Service.Data;
namespace Service.SessionOptions {
    [EZService]
    public interface ISessionOptionsService : Framework.Services.IService {
        void SetSessionOptions(global::Data.SessionOptions sessionOptions);
        global::Data.SessionOptions GetSessionOptions();
    }
}

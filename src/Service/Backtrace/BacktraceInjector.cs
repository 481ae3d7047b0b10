/*
 * Constructing one has the framework core fill its backtrace field, giving code outside the
 * service system access to that service.
 */
using Framework;
using Framework.Services;

namespace Service.Backtrace
{
    public class BacktraceInjector
    {
        [InjectService]
        public IBacktraceService backtrace;

        public BacktraceInjector()
        {
            Framework.Core.GetInstance().InjectServicesFor(this, true);
        }
    }
}

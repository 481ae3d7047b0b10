using Components;

namespace Gamestate
{
    public partial class CreateSessionGS
    {
        // The worlds the new session is built in, taken from the entity manager once the worlds
        // exist.
        private EZInterWorld interWorld;
        private EZMiscWorld miscWorld;

        [Framework.Services.InjectService] private Service.Roads.IRoadsService roadsService;
    }
}

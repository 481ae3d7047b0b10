using Components;

namespace Gamestate
{
    public partial class ExpeditionSandboxGS
    {
        /// <summary>
        /// The world the sandbox units and sites are created in.
        /// </summary>
        private EZInterWorld interWorld;
    }
}

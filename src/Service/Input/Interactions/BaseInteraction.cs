/*
 * Base for custom Input System interactions: Process stores the current context in a field, then
 * calls the subclass's OnProcess, which reads and drives it.
 */
using UnityEngine.InputSystem;

namespace Service.Input.Interactions
{
    public abstract class BaseInteraction : IInputInteraction
    {
        protected InputInteractionContext context;
        
        public int performMode = 0;

        public abstract void OnProcess ();

        public void Process (ref InputInteractionContext context)
        {
            this.context = context;
            OnProcess();
        }

        public virtual void Reset ()
        {
        }
    }
}

/*
 * Base data holding the entity id a pointer context refers to.
 */
namespace UserInterface
{
    public class UIDef_PointerContextData_Base
    {
        public int entity;
    }
}

using Components;

namespace UserInterface
{
    /// <summary>
    /// Data of the pointer context view: the entity the pointer stands for and the component whose
    /// area or query the view explains.
    /// </summary>
    public class UIView_PointerContextData
    {
        public int entity;

        /// <summary>
        /// A boxed component; its type picks the definition the view shows.
        /// </summary>
        public object component;

        /// <summary>
        /// The field of influence to show with it, for components that have one.
        /// </summary>
        public FieldOfInfluenceComponent fieldOfInfluenceComponent;
    }
}

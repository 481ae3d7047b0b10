using Framework.Services;
using Generator;
using UserInterface;

namespace Service.UIPathRender
{
    /// <summary>
    /// Draws the paths of entities as lines on the ground.
    /// </summary>
    [EZService]
    public interface IUIPathRenderService : IService
    {
        /// <summary>
        /// A new line that follows the path of the entity.
        /// </summary>
        UIPathRenderer DisplayPathForEntity(int entity);
        /// <summary>
        /// Clears and drops a line this service made; others are ignored.
        /// </summary>
        void ClearPath(UIPathRenderer path);
    }
}

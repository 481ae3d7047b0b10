using Framework.Services;
using Generator;
using System.Collections.Generic;

namespace Service.SelectEntity
{
    [EZService]
    public interface ISelectEntityService: IService
    {
        /// <summary>
        /// tells if any entity at the screen pointer is currently highlighted.
        /// </summary>
        /// <param name="entity">entity matching the current screen pointer</param>
        /// <returns>true if the entity is currently highlighted</returns>
        bool EntityBelowPointer(out int entity);

        /// <param name="entity"></param>
        /// <param name="addToCurrentSelection">true if the an existing selection will be extended with the given entity, otherwise it will be regarded as an exclusive selection.</param>
        void SelectEntity(int entity, bool focusWithCamera = false, bool addToCurrentSelection = false, bool updateInspector = true);
        void SelectEntities(List<int> entities, bool addToCurrentSelection = false, bool updateInspector = true);
        /// <summary>
        /// Entities in entitiesToIgnore stay selected; null deselects everything.
        /// </summary>
        void DeselectEntities(List<int> entitiesToIgnore = null, bool updateInspector = true);
        void DeselectEntity(int entity, bool updateInspector = true);

        void Tick();

        /// <summary>
        /// Follows the TryGet pattern.
        /// </summary>
        bool GetCurrentSelectedEntity(out int entity);
    }
}

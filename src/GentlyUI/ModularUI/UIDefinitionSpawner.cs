using System;
using System.Reflection;
using UnityEngine;

namespace GentlyUI.ModularUI
{
    /// <summary>
    /// Builds UIDefinitions into containers: a container holds one definition at a time, so
    /// spawning replaces (and disposes) the one spawned there before. Also callable as extension
    /// methods of the container.
    /// </summary>
    public static class UIDefinitionSpawner
    {
        /// <summary>
        /// Creates a definition of the given type (it needs a constructor taking the container and
        /// the data) in the container and returns it after PostCreateUI.
        /// </summary>
        public static UIDefinition SpawnDefinition(this RectTransform container, Type definitionType, object data = null)
        {
            if (container == null)
            {
                Debug.LogError($"Cannot spawn {definitionType?.Name} without a container.");
                return null;
            }
            if (definitionType == null || !typeof(UIDefinition).IsAssignableFrom(definitionType) || definitionType.IsAbstract)
            {
                Debug.LogError($"'{definitionType}' is not a UI definition that can be spawned.");
                return null;
            }

            DespawnDefinition(container);

            UIDefinitionContainer definitionContainer = container.GetComponent<UIDefinitionContainer>();
            if (definitionContainer == null)
            {
                definitionContainer = container.gameObject.AddComponent<UIDefinitionContainer>();
            }

            UIDefinition definition;
            try
            {
                definition = (UIDefinition)Activator.CreateInstance(definitionType, new object[] { definitionContainer, data });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                throw;
            }

            definitionContainer.CurrentDefinition = definition;
            definition.PostCreateUI(data);
            return definition;
        }

        public static T SpawnDefinition<T>(this RectTransform container, object data = null) where T : UIDefinition
        {
            return SpawnDefinition(container, typeof(T), data) as T;
        }

        /// <summary>
        /// Disposes the definition spawned into the container, which returns or removes everything
        /// it built. Does nothing when the container holds none.
        /// </summary>
        public static void DespawnDefinition(this RectTransform container)
        {
            if (container == null)
                return;

            UIDefinitionContainer definitionContainer = container.GetComponent<UIDefinitionContainer>();
            if (definitionContainer == null || definitionContainer.CurrentDefinition == null)
                return;

            UIDefinition definition = definitionContainer.CurrentDefinition;
            definitionContainer.CurrentDefinition = null;
            definition.Dispose();
        }
    }
}

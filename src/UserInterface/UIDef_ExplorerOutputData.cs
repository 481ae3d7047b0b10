using System.Collections.Generic;
using UnityEngine.Events;

namespace UserInterface
{
    /// <summary>
    /// Data of the explorer list of an expedition (UIDef_ExplorerOutput).
    /// </summary>
    public class UIDef_ExplorerOutputData
    {
        /// <summary>
        /// The character entities to list.
        /// </summary>
        public List<int> characters;

        /// <summary>
        /// Called with the character entity when its output is clicked.
        /// </summary>
        public UnityAction<int> onCharacterClicked;
    }
}

/*
 * Save game canvas root plus the view-type name it uses.
 */
using UnityEngine;

namespace UserInterface
{
    public class UISaveGameRoot : UIRootEZ2
    {
    }

    public class VIEWS_SAVEGAMES
    {
        public const string SaveGame = "SaveGame";
    }
}

using System.Reflection;
using Service.Asset;

namespace Debugging
{
    public static partial class DEBUGONLY_Meshes
    {
        /// <summary>
        /// Fills every mesh field with the ID of its name and records the name for the ID. Like
        /// the other tables, the IDs are the hashed string IDs of the content, not looked up in the
        /// asset service.
        /// </summary>
        public static void Init(IAssetService assetService)
        {
            foreach (FieldInfo field in typeof(DEBUGONLY_Meshes).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.FieldType != typeof(int))
                    continue;

                int id = Assets.StringToID.ToID(field.Name);
                field.SetValue(null, id);
                Meshes2String[id] = field.Name;
            }
        }
    }
}

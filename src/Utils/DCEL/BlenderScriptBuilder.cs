using System.Text;

namespace Utils.DCEL
{
    /// <summary>
    /// Pieces of the Blender Python scripts the map generator writes to inspect its edge lists.
    /// </summary>
    public static class BlenderScriptBuilder
    {
        public static string GetBPYImport()
        {
            return "import bpy\n";
        }

        /// <summary>
        /// Turns the verts, edges and faces lists defined before it into a mesh object in the named
        /// collection.
        /// </summary>
        public static string GetMeshObjectScript(string objectName, bool hideObject, string collectionName)
        {
            var text = new StringBuilder();
            text.Append($"mesh = bpy.data.meshes.new(\"{objectName}\")\n");
            text.Append("mesh.from_pydata(verts, edges, faces)\n");
            text.Append($"obj = bpy.data.objects.new(\"{objectName}\", mesh)\n");
            text.Append($"collection = bpy.data.collections.get(\"{collectionName}\")\n");
            text.Append("if collection is None:\n");
            text.Append($"    collection = bpy.data.collections.new(\"{collectionName}\")\n");
            text.Append("    bpy.context.scene.collection.children.link(collection)\n");
            text.Append("collection.objects.link(obj)\n");
            text.Append($"obj.hide_set({(hideObject ? "True" : "False")})\n");
            return text.ToString();
        }
    }
}

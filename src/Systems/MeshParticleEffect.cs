using UnityEngine;

/// <summary>
/// A particle effect drawn from meshes by the game's renderer: the effect system keeps one on a
/// game object per effect of an entity, with the shared effect material and the effect's shader
/// data and textures. Without the game's renderer nothing is drawn; the data is kept.
/// </summary>
public class MeshParticleEffect : MonoBehaviour
{
    private Material material;
    private Vector4[] shaderData;
    private int[] textures;

    public void Setup(Material material)
    {
        this.material = material;
    }

    public void SetData(Vector4[] shaderData, int[] textures)
    {
        this.shaderData = shaderData;
        this.textures = textures;
    }
}

namespace Systems
{
    /// <summary>
    /// The texture arrays of the vegetation material, in the order of the material's texture array
    /// slots (_Tex0Array, _Tex1Array, ...).
    /// </summary>
    public enum VegetationTextureType
    {
        Leaves = 0,
        Branches = 1,
    }
}

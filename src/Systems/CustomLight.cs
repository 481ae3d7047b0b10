using UnityEngine;

/// <summary>
/// A light of an entity as the game's renderer draws it: the lights system keeps one of these on a
/// game object per light of the entity and writes the light's values into it. Without the game's
/// renderer the light is not drawn; its values are kept.
/// </summary>
public class CustomLight : MonoBehaviour
{
    public Color color;
    public LightType lightType;
    public float lumen;
    public float range;
    public float innerSpotAngle;
    public float outerSpotAngle;
}

// Stand-in for the game's render pipeline: the post effects settings asset (nothing is drawn).
// It keeps which effects the game switches on.
using UnityEngine;

namespace Renderer
{
    /// <summary>
    /// Which post effects the camera applies.
    /// </summary>
    public class PostFXSettings : ScriptableObject
    {
        public bool bloom;
        public bool fxaa;
        public bool sharpen;
        public bool groundFog;
    }
}

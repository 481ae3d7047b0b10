/*
 * Holds the fog texture the fog service creates, writes and binds globally.
 */
using UnityEngine;

namespace Service.FogOfWar
{
    public class ServiceData
    {
        public RenderTexture fogOfWarTexture;
    }
}

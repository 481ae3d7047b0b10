/*
 * Holds a GeneratorUnityComponetBase in its public data field and returns it from GetData.
 */
using UnityEngine;

namespace Components
{
    [DisallowMultipleComponent]
    public class GeneratorUnityComponent : UnityComponent
    {
        public GeneratorUnityComponetBase data;

        public override object GetData()
        {
            return data;
        }
    }
}

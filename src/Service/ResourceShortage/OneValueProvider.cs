/*
 * Value provider that always returns 1 and never reports a change.
 */
using Service.Data;

namespace Service.ResourceShortage
{
    public class OneValueProvider : IValueProvider
    {
        public float GetValue()
        {
            return 1.0f;
        }

        public bool HasValueChanged(out float data)
        {
            data = 1.0f;
            return false;
        }
    }
}

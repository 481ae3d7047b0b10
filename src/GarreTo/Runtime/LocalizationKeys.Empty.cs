using UnityEngine;

namespace GarreTo.Runtime
{
    public partial class LocalizationKeys
    {
    }
}

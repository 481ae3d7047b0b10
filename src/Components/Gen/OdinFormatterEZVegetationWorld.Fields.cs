// World glue of OdinFormatterEZVegetationWorld: the constants Write puts into the stream and Read
// checks.
namespace Components
{
    public partial class OdinFormatterEZVegetationWorld
    {
        /// <summary>
        /// Marker int written after the Separator type tag, right before the entity array.
        /// </summary>
        private const int SEPARATOR = 0x53455041;

        /// <summary>
        /// Number of pools Write stores with a type tag.
        /// </summary>
        private const int AMOUNT_SERIALIZED_POOLS = 35;
    }
}

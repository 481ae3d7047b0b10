/*
 * Declares generic serialization through OdinSerializer, to and from byte arrays or disk files,
 * with Binary as the default format for every method.
 */
using Framework.Services;
using Generator;

namespace Service.Serializer
{

    [EZService]
    public interface ISerializerService : IService
    {
        byte[] Serialize<T>(T data, OdinSerializer.DataFormat DataFormat = OdinSerializer.DataFormat.Binary);
        T Deserialize<T>(byte[] data, OdinSerializer.DataFormat DataFormat = OdinSerializer.DataFormat.Binary);
        /// <summary>
        /// compress is a required flag, and DeserializeFromDisk must be told whether the file is
        /// compressed, so both sides need the same setting and format.
        /// </summary>
        bool SerializeToDisk<T>(T data, string filename, bool compress, OdinSerializer.DataFormat DataFormat = OdinSerializer.DataFormat.Binary, bool useStream = false);
        T DeserializeFromDisk<T>(string filename, bool compressed,
            OdinSerializer.DataFormat DataFormat = OdinSerializer.DataFormat.Binary, bool useStream = false);
    }
}

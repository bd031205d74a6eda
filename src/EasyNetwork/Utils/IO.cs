using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace EasyNetwork.Utils
{
    public static class IO
    {
        /// <summary>
        /// Serializes an object graph into bytes
        /// </summary>
        /// <param name="obj">Serializable object, or null</param>
        /// <returns>Serialized bytes, or null for a null object</returns>
        public static byte[] ObjectToByteArray(object obj)
        {
            if (obj == null)
                return null;

            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, obj);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Deserializes bytes back into an object graph
        /// </summary>
        /// <param name="data">Serialized bytes</param>
        /// <returns>Object, or null for null or empty data</returns>
        public static object ByteArrayToObject(byte[] data)
        {
            if (data == null || data.Length == 0)
                return null;

            using (MemoryStream ms = new MemoryStream(data))
            {
                return new BinaryFormatter().Deserialize(ms);
            }
        }
    }
}

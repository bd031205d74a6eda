using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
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
                return new BinaryFormatter { Binder = new MessageTypesBinder() }.Deserialize(ms);
            }
        }

        /// <summary>
        /// Binds only the types that messages and properties carry: primitives, strings, ArrayList, the generic
        /// collections (with the comparer a dictionary keeps), arrays of these and the game's own serializable
        /// types; any other type is refused.
        /// </summary>
        class MessageTypesBinder : SerializationBinder
        {
            static readonly Type[] generics = { typeof(Dictionary<,>), typeof(List<>), typeof(KeyValuePair<,>), EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition() };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !Allowed(type))
                    throw new SerializationException("Type not allowed in a message: " + typeName);
                return type;
            }

            static bool Allowed(Type type)
            {
                if (type.IsArray)
                    return Allowed(type.GetElementType());
                if (type.IsGenericType)
                    return Array.IndexOf(generics, type.GetGenericTypeDefinition()) >= 0 && Array.TrueForAll(type.GetGenericArguments(), Allowed);
                return type.IsPrimitive || type == typeof(string) || type == typeof(object) || type == typeof(ArrayList) || (type.IsSerializable && type.Assembly == typeof(IO).Assembly);
            }
        }
    }
}

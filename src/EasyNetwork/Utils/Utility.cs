using System.Collections.Generic;
using System;
using System.Linq;

namespace EasyNetwork.Utils
{
    public static class ArrayHelper
    {
        /// <summary>
        /// Splits the array into specified sized sub arrays
        /// </summary>
        /// <typeparam name="T">Any type</typeparam>
        /// <param name="self">Array to be split</param>
        /// <param name="size">Size of sub arrays</param>
        /// <returns>Multidimensional array</returns>
        public static T[][] SplitArray<T>(this T[] self, int size = 16)
        {
            List<T[]> arrayBuffer = new List<T[]>();

            if (self != null)
                for (int i = 0; i < self.Length; i += size)
                {
                    // Math.Min makes the last chunk hold only the remaining items.
                    arrayBuffer.Add(self.SubArray(i, Math.Min(size, self.Length - i)));
                }

            return arrayBuffer.ToArray();
        }
        /// <summary>
        /// Returns a sub array from the specified index and length
        /// </summary>
        /// <typeparam name="T">Any type</typeparam>
        /// <param name="data">Array to be split</param>
        /// <param name="index">Starting</param>
        /// <param name="length">Ending</param>
        /// <returns>Sub array</returns>
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            // Array.Copy throws when index or length is negative or index + length exceeds
            // data.Length.
            T[] result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }
        /// <summary>
        /// Prints out an array as a string
        /// </summary>
        /// <typeparam name="T">Any type</typeparam>
        /// <param name="data">Array to be printed out as a string</param>
        /// <returns>string taken from array data</returns>
        public static string ConvertToString<T>(this T[] data)
        {
            // Example: {1, 2, 3} gives "[1, 2, 3]". Null elements print as nothing, and a null
            // array throws.
            string text = string.Empty;

            text += "[";
            for (var i = 0; i < data.Length; i++)
            {
                if (i != 0)
                    text += ", ";
                text += data[i];
            }
            text += "]";
            return text;
        }
        /// <summary>
        /// returns a string array from the specified data
        /// </summary>
        /// <typeparam name="T">Any type</typeparam>
        /// <param name="data">Array to be printed out as a string</param>
        /// <returns>String[] taken from array data</returns>
        public static string[] ConvertToStringArray<T>(this T[] data)
        {
            string[] sArray = new string[data.Length];

            int i = 0;
            foreach (T d in data)
            {
                // A null element throws NullReferenceException here, unlike in ConvertToString.
                sArray.SetValue(d.ToString(), i);
                i++;
            }

            return sArray;
        }
    }

    public static class DictionaryHelper
    {
        /// <summary>
        /// Clone a dictionary to new reference
        /// </summary>
        /// <param name="original"></param>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <returns>New Dictionary</returns>
        public static Dictionary<TKey, TValue> CloneDictionaryCloningValues<TKey, TValue>(Dictionary<TKey, TValue> original)
            where TValue : ICloneable
        {
            // The original's comparer is kept so key matching behaves the same. Each value is
            // cloned through ICloneable, and a null value throws.
            Dictionary<TKey, TValue> ret = new Dictionary<TKey, TValue>(original.Count,
                                                                    original.Comparer);
            foreach (KeyValuePair<TKey, TValue> entry in original)
            {
                ret.Add(entry.Key, (TValue)entry.Value.Clone());
            }
            return ret;
        }

        public static string GetStringFormat<TKey, TValue>(this Dictionary<TKey, TValue> original)
        {
            string text = "{ \n";
            foreach (TKey key in original.Keys)
            {
                // Each pair is on its own line, for example "{ \na: 1\n }".
                text += key + ": " + original[key] + "\n";
            }
            text += " }";
            return text;
        }
    }

    public static class StringHelper
    {
        /// <summary>
        /// This uses IO's object serialization, not a text encoding, so the bytes only round-trip
        /// through BytesToString.
        /// </summary>
        public static byte[] ToBytes(this string s)
        {
            return IO.ObjectToByteArray(s);
        }

        public static string BytesToString(this byte[] data)
        {
            return (string)IO.ByteArrayToObject(data);
        }
    }
}

/*
 * Converts objects to JSON bytes with Newtonsoft.Json and turns bytes back into text, using
 * ISO-8859-1 for every byte/text step. Serialize and GetStringFromBytes share that encoding, so
 * bytes made by one decode with the other. Characters outside that encoding do not survive the
 * round trip. Deserialize works on a string, not on bytes.
 */
using System;
using System.Reflection.Emit;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace LanvoDor.Simplex.Serialization
{
    public static class SerializationHelper
    {
        private static readonly Encoding DefaultContentEncoding = Encoding.GetEncoding("ISO-8859-1");

        public static byte[] Serialize(this object content, Encoding contentEncoding=null)
        {
            return DefaultContentEncoding.GetBytes(JsonConvert.SerializeObject(content));
        }
        
        public static TResult Deserialize<TResult>(this string data)
        {
            return JsonConvert.DeserializeObject<TResult>(data);
        }

        public static String GetStringFromBytes(byte[] data)
        {
            return DefaultContentEncoding.GetString(data);
        }
    }
}

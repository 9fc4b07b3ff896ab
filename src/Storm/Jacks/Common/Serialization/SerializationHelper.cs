using Newtonsoft.Json;
using System;
using System.Text;

namespace Storm.Jacks.Common.Serialization
{
	public static class SerializationHelper
	{
		/// <summary>
		/// Latin-1 gives one byte per character; characters above U+00FF become '?' when encoded.
		/// Serialize uses it when the caller gives no encoding.
		/// </summary>
		private static readonly Encoding DefaultContentEncoding = Encoding.GetEncoding("ISO-8859-1");

		public static byte[] Serialize(object content, Encoding contentEncoding = null)
		{
			return (contentEncoding ?? DefaultContentEncoding).GetBytes(JsonConvert.SerializeObject(content));
		}

		public static TResult Deserialize<TResult>(string data)
		{
			return JsonConvert.DeserializeObject<TResult>(data);
		}

		public static String GetStringFromBytes(byte[] data)
		{
			// Decodes with the same Latin-1 encoding that Serialize uses.
			return DefaultContentEncoding.GetString(data);
		}
	}
}

/*
 * Thin wrappers over Json.NET. Serialize returns null for a null object and applies settings only
 * when they are given, while Deserialize returns default(T) for null, empty or whitespace input.
 */
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace EDefterLib.utils
{
    [ComVisible(false)]
	public static class JsonSerializerHelper
	{
		public static string Serialize<T>(T obj, JsonSerializerSettings settings = null)
		{
			if (obj == null) return null;
			return settings == null ? JsonConvert.SerializeObject(obj) : JsonConvert.SerializeObject(obj, settings);
		}
		
		public static T Deserialize<T>(string data)
		{
			if (string.IsNullOrWhiteSpace(data)) return default(T);
			return JsonConvert.DeserializeObject<T>(data);
		}
	}
}

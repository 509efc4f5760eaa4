using System;
using Newtonsoft.Json;

namespace Dorlevel.Utils
{
    /// <summary>
    /// JSON text of the service's files and requests, on Newtonsoft.Json. DeSerialize throws on text
    /// that holds no T, so callers can fall back to defaults.
    /// </summary>
    public static class JSonSerializer<T>
    {
        // Times with an offset are read as local time, the time the service compares against.
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local };

        public static string Serialize(T value)
        {
            return JsonConvert.SerializeObject(value, Formatting.Indented, settings);
        }

        public static T DeSerialize(string json)
        {
            T value = JsonConvert.DeserializeObject<T>(json, settings);
            if (value == null)
                throw new FormatException("The JSON text holds no " + typeof(T).Name + ".");
            return value;
        }
    }
}

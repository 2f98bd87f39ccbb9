/*
 * Wraps LitJson data so messages are built with Put calls and read with typed Get calls that
 * convert whatever JSON type arrived. Every typed read goes through Value and then ToLong or a
 * direct cast, so a number sent as a string or a double still reads as an int.
 */
using LitJson;

namespace UJNet.Data
{
    /// <summary>
    /// A message of the net layer: named values, sent and read as a JSON object. A missing value
    /// reads as 0 or null.
    /// </summary>
    public class UJObject
    {
        private JsonData data;

        private UJObject(JsonData data)
        {
            this.data = data;
        }

        public static UJObject NewInstance()
        {
            JsonData data = new JsonData();
            // Marked as an object so even a message with no values is a JSON object.
            data.SetJsonType(JsonType.Object);
            return new UJObject(data);
        }

        internal static UJObject From(JsonData data)
        {
            return data != null && data.IsObject ? new UJObject(data) : null;
        }

        internal JsonData Data
        {
            get { return data; }
        }

        private JsonData Value(string key)
        {
            return data.ContainsKey(key) ? data[key] : null;
        }

        internal static long ToLong(JsonData value)
        {
            // A double is truncated (2.9 gives 2), true gives 1, a numeric string is parsed and
            // throws if it isn't numeric, and an object or array gives 0.
            if (value == null) return 0;
            if (value.IsInt) return (int)value;
            if (value.IsLong) return (long)value;
            if (value.IsDouble) return (long)(double)value;
            if (value.IsBoolean) return (bool)value ? 1 : 0;
            return value.IsString ? long.Parse((string)value) : 0;
        }

        public void PutInt(string key, int value)
        {
            data[key] = value;
        }

        public void PutLong(string key, long value)
        {
            data[key] = value;
        }

        public void PutUtfString(string key, string value)
        {
            // A null stores JSON null, so the key exists but reads back as null.
            data[key] = value == null ? null : new JsonData(value);
        }

        public void PutUJObject(string key, UJObject value)
        {
            data[key] = value == null ? null : value.data;
        }

        public int GetInt(string key)
        {
            return (int)ToLong(Value(key));
        }

        public long GetLong(string key)
        {
            return ToLong(Value(key));
        }

        public float GetFloat(string key)
        {
            JsonData value = Value(key);
            if (value != null && value.IsDouble) return (float)(double)value;
            if (value != null && value.IsString) return float.Parse((string)value);
            // A value that is neither double nor string goes the ToLong way, e.g. an int 3 gives
            // 3f.
            return ToLong(value);
        }

        public string GetUtfString(string key)
        {
            JsonData value = Value(key);
            if (value == null) return null;
            // A non-string value comes back as its JSON text, e.g. the number 5 as "5".
            return value.IsString ? (string)value : value.ToJson();
        }

        public UJObject GetUJObject(string key)
        {
            return From(Value(key));
        }

        public UJArray GetUJArray(string key)
        {
            JsonData value = Value(key);
            return value != null && value.IsArray ? new UJArray(value) : null;
        }
    }
}

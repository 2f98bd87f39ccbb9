// Stand-in for the two JsonData members that the game's scripts call and that the LitJson package
// doesn't offer under these names: isArray and Contains(key).
namespace LitJson
{
    public static class JsonDataExtensions
    {
        public static bool isArray(this JsonData data) { return data.IsArray; }

        public static bool Contains(this JsonData data, string key) { return data.IsObject && data.ContainsKey(key); }
    }
}

// Stand-in for the MiniJSON helper's extension (MiniJsonExtensions.toJson); LitJson writes the JSON.
using System.Collections.Generic;
using LitJson;

public static class MiniJsonExtensions
{
    public static string toJson(this Dictionary<string, string> obj) { return JsonMapper.ToJson(obj); }
}

// Stand-in for the MiniJSON plug-in: JsonEncode hands on to Newtonsoft.Json.
using Newtonsoft.Json;

public static class MiniJSON
{
    public static string JsonEncode(object json)
    {
        return JsonConvert.SerializeObject(json);
    }
}

// Stand-in for the MiniJSON helper: jsonEncode hands on to Newtonsoft.Json.
public class MiniJSON
{
    public static string jsonEncode(object json)
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(json);
    }
}

// Stand-in for Easy Save 2: each file (relative to persistentDataPath, ES2's default folder) is a
// JSON object of tag to value, addressed as "file.txt?tag=name"; textures are kept as base64 PNG.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES2
{
    static void Split(string identifier, out string file, out string tag)
    {
        int q = identifier.IndexOf("?tag=", StringComparison.Ordinal);
        file = Path.Combine(Application.persistentDataPath, q < 0 ? identifier : identifier.Substring(0, q));
        tag = q < 0 ? string.Empty : identifier.Substring(q + 5);
    }

    static JObject Read(string file)
    {
        return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
    }

    static JToken ToToken(object value)
    {
        return value is Texture2D texture ? new JValue(Convert.ToBase64String(texture.EncodeToPNG())) : JToken.FromObject(value);
    }

    static object FromToken(JToken token, Type type)
    {
        if (typeof(Texture).IsAssignableFrom(type))
        {
            return new Texture2D(Convert.FromBase64String((string)token));
        }
        return token.ToObject(type);
    }

    static JToken Find(string identifier)
    {
        string file, tag;
        Split(identifier, out file, out tag);
        JToken token = Read(file)[tag];
        if (token == null)
        {
            throw new IOException("ES2: no data with tag '" + tag + "' in " + file);
        }
        return token;
    }

    public static void Save<T>(T param, string identifier)
    {
        Write(identifier, ToToken(param));
    }

    public static void Save<T>(T[] param, string identifier)
    {
        Write(identifier, new JArray(param.Select(p => ToToken(p))));
    }

    static void Write(string identifier, JToken token)
    {
        string file, tag;
        Split(identifier, out file, out tag);
        JObject data = Read(file);
        data[tag] = token;
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // This stub writes indented JSON text, while Easy Save 2 writes its own binary format, so
        // files from one cannot be read by the other.
        File.WriteAllText(file, data.ToString());
    }

    public static T Load<T>(string identifier)
    {
        return (T)FromToken(Find(identifier), typeof(T));
    }

    public static T[] LoadArray<T>(string identifier)
    {
        return Find(identifier).Select(t => (T)FromToken(t, typeof(T))).ToArray();
    }

    public static bool Exists(string identifier)
    {
        string file, tag;
        Split(identifier, out file, out tag);
        return File.Exists(file) && (tag.Length == 0 || Read(file)[tag] != null);
    }

    public static void DeleteDefaultFolder()
    {
        if (Directory.Exists(Application.persistentDataPath))
        {
            Directory.Delete(Application.persistentDataPath, true);
        }
        Directory.CreateDirectory(Application.persistentDataPath);
    }
}

/*
 * Reads tempjson.json from the Resources folder under the application's data path, either parsed
 * into a syncList or as raw text.
 */
using System.IO;
using UnityEngine;

public class LoadJson : MonoBehaviour
{
   public static syncList LoadJsonFromFile()
    {
        // A missing file and an empty file both yield null, so callers must check for null before
        // use.
        if (!File.Exists(Application.dataPath + "/Resources/" + "tempjson.json"))
        {
            return null;
        }
        else
        {
            using (StreamReader sr = new StreamReader(Application.dataPath + "/Resources/" + "tempjson.json"))
            {

                string tempjson = sr.ReadToEnd();
                Debug.Log(tempjson);
                if (tempjson.Length > 0)
                {
                    // JsonUtility fills only public serializable fields, and fields whose keys are
                    // absent from the text keep their defaults.
                    return JsonUtility.FromJson<syncList>(tempjson);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as LoadJsonFromFile, but it skips logging and parsing and returns the text as
    /// read.
    /// </summary>
    public static string LoadjsonStr()
    {
        if (!File.Exists(Application.dataPath + "/Resources/" + "tempjson.json"))
        {
            return null;
        }
        else
        {
            using (StreamReader sr = new StreamReader(Application.dataPath + "/Resources/" + "tempjson.json"))
            {

                string tempjson = sr.ReadToEnd();
                if (tempjson.Length > 0)
                {
                    return tempjson;
                }
            }
        }
        return null;
    }
}

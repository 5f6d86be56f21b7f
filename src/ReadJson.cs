/*
 * Loads the saved sync JSON text into a field at start, only when the issyncpost preference equals
 * one.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class ReadJson : MonoBehaviour
{
    string loadjs;
    private void Start()
    {
        if (PlayerPrefs.GetInt("issyncpost") == 1)
        {
            loadjs = LoadJson.LoadjsonStr();
            
        }
    }

}

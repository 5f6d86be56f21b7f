/*
 * Builds folder paths, each ending in a slash, from Unity's data and streaming-assets paths. CACHE
 * and DATA give the same path, and ASSETS gives its parent.
 */
using UnityEngine;

public class Address
{
	public Address ()
	{
	}

    public static string CACHE
    {
        get { return Application.dataPath + "/"; }
    }

    public static string DATA
    {
        get { return Application.dataPath + "/"; }
    }

    public static string STREAM
    {
        get { return Application.streamingAssetsPath + "/"; }
    }
    public static string ASSETS
    {
        get { return Application.dataPath + "/../"; }
    }
}

using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Custom HUD of the NetworkManager on this object ("Manager_Network"): starts the local server
/// with the port and maximum count that saveunetsetting edits.
/// </summary>
public class ServerHUD : MonoBehaviour
{
    public void StartServerCustom()
    {
        if (NetworkServer.active)
        {
            Debug.Log("server already started");
            return;
        }
        NetworkManager manager = GetComponent<NetworkManager>();
        // saveunetsetting stores both as ints and writes 6666 and 30 on its first run; the same
        // defaults apply until then.
        manager.networkPort = PlayerPrefs.HasKey("unetport") ? PlayerPrefs.GetInt("unetport") : 6666;
        manager.maxConnections = PlayerPrefs.HasKey("unetmaxcount") ? PlayerPrefs.GetInt("unetmaxcount") : 30;
        Debug.Log("StartServer " + manager.networkPort + " " + manager.maxConnections);
        manager.StartServer();
    }
}

using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Custom HUD of the NetworkManager on this object ("Manager_Network"): starts the local server
/// with the port and maximum count that saveunetsetting edits (the manager's own values until they
/// are first stored).
/// </summary>
public class ServerHUD : MonoBehaviour
{
    public void StartServerCustom()
    {
        NetworkManager manager = GetComponent<NetworkManager>();
        manager.networkPort = PlayerPrefs.GetInt("unetport", manager.networkPort);
        manager.maxConnections = PlayerPrefs.GetInt("unetmaxcount", manager.maxConnections);
        Debug.Log("StartServer " + manager.networkPort + " " + manager.maxConnections);
        manager.StartServer();
    }
}

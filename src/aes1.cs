using UnityEngine;
using System.Security.Cryptography;


/// <summary>
/// Empty component whose Unity callbacks do nothing.
/// </summary>
public class aes1 : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

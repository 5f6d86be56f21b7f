/*
 * A component holding one inspector-assigned GameObject reference; its Start callback does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using RENRITIA.Common;

namespace Data
{
    public class SyncClassList : MonoBehaviour
    {
        [SerializeField]
        private GameObject esseting;

        private void Start()
        {
        }
    }
}

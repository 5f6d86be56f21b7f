/*
 * Forwards a hammerdown call to hammerdownover on the btndownmgr attached to mgr.
 */
using UnityEngine;

public class hammerevent : MonoBehaviour {
    [SerializeField]
    private GameObject mgr;

    public virtual void hammerdown()
    {
        mgr.GetComponent<btndownmgr>().hammerdownover();
    }

}

using UnityEngine;

/// <summary>
/// Two-tempo play button: plays slow or fast on the AudioSource of gmgr (the gamemanager).
/// </summary>
public class audioplay : MonoBehaviour
{
    [SerializeField]
    private GameObject gmgr;

    public AudioClip fast;

    public AudioClip slow;

    /// <summary>
    /// a 1 is slow and any other value fast. Pressing the tempo that is playing stops it; the other
    /// tempo switches to its clip.
    /// </summary>
    public void fastorslow(int a)
    {
        AudioSource source = gmgr.GetComponent<AudioSource>();
        AudioClip clip = a == 1 ? slow : fast;
        if (source.isPlaying && source.clip == clip)
        {
            Debug.Log("stop");
            source.Stop();
            return;
        }
        source.clip = clip;
        source.Play();
        Debug.Log(a == 1 ? "slow" : "fast");
    }
}

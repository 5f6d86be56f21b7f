using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Whack-a-mole manager: holds the lesson's correct note, picks the mole that shows it next, keeps
/// the score and hides the hammer after its swing.
/// </summary>
public class btndownmgr : MonoBehaviour {

    [SerializeField]
    private Text scoretext;

    [SerializeField]
    private GameObject hammer;

    /// <summary>
    /// Number of moles; their randomint numbers run from 0 to btncount - 1.
    /// </summary>
    [SerializeField]
    private int btncount;

    /// <summary>
    /// Index of the correct note in the moles' note sprites (Global.gameopt). A mole scores when
    /// the note it shows has this index.
    /// </summary>
    public int PicOptions;

    /// <summary>
    /// The note picture asked for; the same index as PicOptions.
    /// </summary>
    public int picindex;

    /// <summary>
    /// randomint number of the mole that shows the correct note when it next rises.
    /// </summary>
    public int randomindex;

    private int score;

    // Runs before the moles' Start, which reads PicOptions.
    void OnEnable()
    {
        PicOptions = Global.gameopt;
        picindex = PicOptions;
        score = 0;
        scoretext.text = score.ToString();
        randomint();
    }

    public void scoreadd()
    {
        score++;
        scoretext.text = score.ToString();
    }

    public void randomint()
    {
        randomindex = Random.Range(0, btncount);
        Debug.Log(randomindex);
    }

    public void hammerdownover()
    {
        hammer.SetActive(false);
    }
}

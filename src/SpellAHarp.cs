/*
 * Runs a ten-round game. On start it shuffles the xiaojian objects with a Fisher–Yates pass and
 * reveals them one at a time. Each call to isplay advances gameindex, activates the next shuffled
 * object and shows the index in tscore. The eleventh call shows the game-over object and plays
 * clip 2. restart clears the swap flag on ten dajian animators and reshuffles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpellAHarp : MonoBehaviour {

    [SerializeField]
    private GameObject[] dajian;
    [SerializeField]
    private GameObject[] xiaojian;
    [SerializeField]
    private GameObject gameovergb;
    [SerializeField]
    private AudioClip[] mc;
    [SerializeField]
    private Text tscore;

    private GameObject[] shufflegb;
    private int gameindex;

	// Use this for initialization
	void Start () {
        // Starts at -1 because shuffle ends by calling isplay, which increments first, so round 0
        // shows shufflegb[0].
        gameindex = -1;
        shuffle();
	}

    public void shuffle()
    {
        List<GameObject> gblist = new List<GameObject>(xiaojian);
        int i = 0; int j = gblist.Count - 1;
        for (int k = j; k > i; k--)
        {
            int ri = Random.Range(i, k + 1);
            GameObject t = gblist[k];
            gblist[k] = gblist[ri];
            gblist[ri] = t;
        }
        shufflegb = gblist.ToArray();
        isplay();
    }
    public void isplay()
    {
        gameindex++;
        if (gameindex<10)
        {
            shufflegb[gameindex].SetActive(true);
            tscore.text = gameindex.ToString();
        }
        else
        {
            gameover();
        }
    }

    public void playaudio(int index)
    {
        this.gameObject.GetComponent<AudioSource>().PlayOneShot(mc[index]);
    }

    private void gameover()
    {
        gameovergb.SetActive(true);
        playaudio(2);
    }

    public void restart()
    {
        for (int i = 0; i < 10; i++)
        {
            dajian[i].GetComponent<Animator>().SetBool("swap", false);
        }
        gameindex = -1;
        gameovergb.SetActive(false);
        shuffle();
    }
}

/*
 * Manages a toggleable button list for a lesson screen. Start caches each child's transform and
 * Text label, settextcolor stops the manager's audio and highlights one button, and nextbtn
 * forwards a chosen index to playgamemgr.lvshow. An empty Default_C.vediourl hides the video image
 * and button and makes index 2 jump to 3.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RENRITIA.Common;
using RENRITIA.UILogic;

public class menu : MonoBehaviour {
    [SerializeField] playgamemgr pmgr;
    [SerializeField] GameObject imgemp4;
    [SerializeField] GameObject mp4showbtn;
    [SerializeField] GameObject list;
    [SerializeField] Color[] color;
    [SerializeField] Sprite[] sp;
    [SerializeField] GameObject jxdglift;
    private Transform[] btnlist;
    private Text[] btntextlist;
    private static int lva = 0;
    // Use this for initialization
    void Start () {
		if(Default_C.vediourl.Length <= 0)
        {
            imgemp4.SetActive(false);
            mp4showbtn.SetActive(false);
        }
        btnlist = new Transform[list.transform.childCount];
        btntextlist = new Text[list.transform.childCount];
        for (int i =0;i< list.transform.childCount; i++)
        {
            btnlist[i] = list.transform.GetChild(i).transform;
            btntextlist[i] = list.transform.GetChild(i).Find("Text").GetComponent<Text>();
        }
    }
    /// <summary>
    /// Opening or closing the list always hides the jxdglift panel first, while jxdg works the
    /// other way round and closes the list before toggling its panel.
    /// </summary>
    public void show()
    {
        jxdglift.SetActive(false);
        if (list.activeSelf)
        {
            list.SetActive(false);
        }
        else
        {
            list.SetActive(true);
        }
    }
    public void setlistactiv()
    {
        list.SetActive(false);
    }
    public void settextcolor(int a)
    {
        pmgr.GetComponent<AudioSource>().Stop();
        Debug.Log(a);
        if (a < 0)
        {
            list.SetActive(false);
        }
        else
        {
            // Every button goes back to color[0] and sp[0] before the chosen one gets color[1] and
            // sp[1], so only one button stays highlighted.
            resetcolor();
            btntextlist[a].GetComponent<Graphic>().color = color[1];
            btnlist[a].GetComponent<Image>().sprite = sp[1];
        }
    }

    private void resetcolor()
    {
        for(int c= 0; c < btntextlist.Length ; c++)
        {
            Debug.Log("color:"+c);
            btntextlist[c].GetComponent<Graphic>().color = color[0];
            btnlist[c].GetComponent<Image>().sprite = sp[0];
        }
    }

    public void nextbtn(int a)
    {
        // With no video URL the entry at index 2 is skipped; for example, a=2 calls lvshow(3).
        // Other indexes, including 3, go through as given.
        if (a == 2)
        {
            if (Default_C.vediourl.Length <= 0)
            {
                pmgr.lvshow(a +1);
            }
            else
            {
                pmgr.lvshow(a);
            }
        }
        else
        {
            pmgr.lvshow(a);
        }
    }

    public void jxdg()
    {
        list.SetActive(false);
        if (jxdglift.activeSelf)
        {
            jxdglift.SetActive(false);
        }
        else
        {
            jxdglift.SetActive(true);
        }
    }

}

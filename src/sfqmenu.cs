/*
 * Manages a section list menu. Start hides the video widgets when Default_C.vediourl is empty and
 * caches each child of list together with its Text. show and jxdg toggle list and jxdglift, and
 * each closes the other. settextcolor stops pmgr's audio and highlights one entry, and nextbtn
 * forwards the chosen section to pmgr.lvshow.
 */
using UnityEngine;
using UnityEngine.UI;

public class sfqmenu : MonoBehaviour
{
    [SerializeField]
    sfqPlaygamemgr pmgr;
    [SerializeField]
    GameObject imgemp4;
    [SerializeField]
    GameObject mp4showbtn;
    [SerializeField]
    GameObject list;
    Transform[] btnlist;
    Text[] btntextlist;
    [SerializeField]
    Color[] color;
    [SerializeField]
    Sprite[] sp;

    //jxdg
    [SerializeField]
    GameObject jxdglift;

    private static int lva;

    private void Start()
    {
        if (RENRITIA.Common.Default_C.vediourl.Length <= 0)
        {
            imgemp4.SetActive(false);
            mp4showbtn.SetActive(false);
        }
        // Arrays are sized from the child count once at Start, and each child must have a child
        // named "Text".
        btnlist = new Transform[list.transform.childCount];
        btntextlist = new Text[list.transform.childCount];
        for (int i = 0; i < list.transform.childCount; i++)
        {
            btnlist[i] = list.transform.GetChild(i).transform;
            btntextlist[i] = list.transform.GetChild(i).Find("Text").GetComponent<Text>();
        }
    }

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

    /// <summary>
    /// A negative a only closes the list. Otherwise every entry goes back to color[0] and sp[0]
    /// before entry a gets color[1] and sp[1], and a must be below the child count.
    /// </summary>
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
            resetcolor();
            btntextlist[a].GetComponent<Graphic>().color = color[1];
            btnlist[a].GetComponent<Image>().sprite = sp[1];
        }
    }

    private void resetcolor()
    {
        for (int i = 0; i < btntextlist.Length; i++)
        {
            Debug.Log("color:" + i);
            btntextlist[i].GetComponent<Graphic>().color = color[0];
            btnlist[i].GetComponent<Image>().sprite = sp[0];
        }
    }

    /// <summary>
    /// With no video the video section is skipped, so entry 1 opens section 2.
    /// </summary>
    public void nextbtn(int a)
    {
        // Only entry 1 is shifted; any other a, such as 3, goes straight to lvshow(3) whether or
        // not a video exists.
        if (a == 1)
        {
            if (RENRITIA.Common.Default_C.vediourl.Length <= 0)
            {
                pmgr.lvshow(a + 1);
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
    //jxdg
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

/*
 * Drives a toggleable button list for a lesson screen. Start caches each list child's transform
 * and its Text label, settextcolor highlights the chosen button, and nextbtn forwards the choice
 * to FZGplaygamemgr.lvshow. Three extra panels (jxdglift, gqtzlist, gwhylist) each open and close
 * on their own, and opening or closing the main list through show closes all three. When
 * Default_C.vediourl is empty, the video image and button are hidden and nextbtn shifts index 1 to
 * 2.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RENRITIA.Common;
using RENRITIA.UILogic;

public class fzgmenu : MonoBehaviour {
    [SerializeField] FZGplaygamemgr pmgr;
    [SerializeField] GameObject imgemp4;
    [SerializeField] GameObject mp4showbtn;
    [SerializeField] GameObject list;
    [SerializeField] Color[] color;
    [SerializeField] Sprite[] sp;
    [SerializeField] GameObject jxdglift;
    [SerializeField] GameObject gqtzlist;
    [SerializeField] GameObject gwhylist;
    private Transform[] btnlist;
    private Text[] btntextlist;
    private static int lva = 0;
    
    void Start () {
		if(Default_C.vediourl.Length <= 0)
        {
            imgemp4.SetActive(false);
            mp4showbtn.SetActive(false);
        }
        // Both arrays are sized from the child count once, so buttons added to list later are not
        // reset or highlighted. Each child must have a direct child named Text that carries a Text
        // component.
        btnlist = new Transform[list.transform.childCount];
        btntextlist = new Text[list.transform.childCount];
        for (int i =0;i< list.transform.childCount; i++)
        {
            btnlist[i] = list.transform.GetChild(i).transform;
            btntextlist[i] = list.transform.GetChild(i).Find("Text").GetComponent<Text>();
        }
    }
    public void show()
    {
        jxdglift.SetActive(false);
        gqtzlist.SetActive(false);
        gwhylist.SetActive(false);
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
    /// A negative index only closes the list. Otherwise every button is reset to color[0] and
    /// sp[0], and button a gets color[1] and sp[1], so color and sp need at least two entries and a
    /// must be below the child count. The manager's AudioSource is stopped in both cases.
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
        for(int c= 0; c < btntextlist.Length ; c++)
        {
            Debug.Log("color:"+c);
            btntextlist[c].GetComponent<Graphic>().color = color[0];
            btnlist[c].GetComponent<Image>().sprite = sp[0];
        }
    }

    /// <summary>
    /// Index 1 is redirected to 2 when there is no video URL; for example, a=1 with an empty
    /// vediourl calls lvshow(2). Every other index passes through unchanged.
    /// </summary>
    public void nextbtn(int a)
    {
        if (a == 1)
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
        // Each panel toggle closes the main list first but leaves the other two panels as they
        // are.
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
    public void gqtz()
    {
        list.SetActive(false);
        if (gqtzlist.activeSelf)
        {
            gqtzlist.SetActive(false);
        }
        else
        {
            gqtzlist.SetActive(true);
        }
    }

    public void gwhy()
    {
        list.SetActive(false);
        if (gwhylist.activeSelf)
        {
            gwhylist.SetActive(false);
        }
        else
        {
            gwhylist.SetActive(true);
        }
    }
}

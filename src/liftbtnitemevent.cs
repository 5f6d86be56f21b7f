/*
 * Side-menu item. On Start it caches its child Text label and finds MainCanvas/gamemanager.
 * setchang passes the label and the object name to the manager component that matches
 * Default_C.coursetype. swappic, reached by name through BroadcastMessage, highlights the item
 * whose label matches.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class liftbtnitemevent : MonoBehaviour
{

    [SerializeField]
    Sprite[] sp;

    string btntext;

    GameObject gamemgr;

    [SerializeField]
    Color[] color;
    void Start()
    {
        btntext = transform.Find("Text").GetComponent<Text>().text;

        if(RENRITIA.Common.Default_C.coursetype == "sfq")
        {
            gamemgr = GameObject.Find("MainCanvas/gamemanager");
        }else
        {
            gamemgr = GameObject.Find("MainCanvas/gamemanager");
        }
        
    }

    /// <summary>
    /// Course types other than the four listed do nothing.
    /// </summary>
    public void setchang()
    {
        if (RENRITIA.Common.Default_C.coursetype == "gz")
        {
            gamemgr.GetComponent<gzgamemager>().ztjxbtnchang(btntext, this.gameObject.name);
        }
        else if (RENRITIA.Common.Default_C.coursetype == "ykll")
        {
            gamemgr.GetComponent<playgamemgr>().fxhjbtnchang(btntext,this.gameObject.name);
        }
        else if (RENRITIA.Common.Default_C.coursetype == "fzg")
        {
            gamemgr.GetComponent<FZGplaygamemgr>().fxhjbtnchang(btntext, this.gameObject.name);
        }
        else if (RENRITIA.Common.Default_C.coursetype == "sfq")
        {
            gamemgr.GetComponent<sfqPlaygamemgr>().fxhjbtnchang(btntext, this.gameObject.name);
        }
    }

    void swappic(string btnname)
    {
        // sp[0] and color[0] mark the matching item, and sp[1] and color[1] mark every other item,
        // so one broadcast updates the whole list.
        if (btntext == btnname)
        {
            this.gameObject.GetComponent<Image>().sprite = sp[0];
            this.gameObject.GetComponent<Graphic>().color = color[0];
        }
        else
        {
            this.gameObject.GetComponent<Image>().sprite = sp[1];
            this.gameObject.GetComponent<Graphic>().color = color[1];
        }
    }

}

/*
 * Reads its child Text label once in Start and, on setchang, sends that label and its own object
 * name to the manager on Canvas/gamemanager: playgamemgr when classroomname is "ykll", otherwise
 * gzgamemager.
 */
using UnityEngine;
using UnityEngine.UI;

public class gzLiftBtnList : MonoBehaviour
{
    private string btntext;

    private GameObject gamemgr;

    [SerializeField]
    Sprite[] sp;

    void Start()
    {
        btntext = transform.Find("Text").GetComponent<Text>().text;
        gamemgr = GameObject.Find("Canvas/gamemanager");
    }

    public void setchang()
    {
        if(Global.classroomname != "ykll"){
            gamemgr.GetComponent<gzgamemager>().ztjxbtnchang(btntext, gameObject.name);
        }
        else{
            gamemgr.GetComponent<playgamemgr>().fxhjbtnchang(btntext, gameObject.name);
        }
    }

    /// <summary>
    /// Shows sp[0] when btnname equals this button's label and sp[1] otherwise, so sp needs two
    /// entries.
    /// </summary>
    private void swappic(string btnname)
    {
        if (btntext == btnname)
        {
            gameObject.GetComponent<Image>().sprite = sp[0];
        }
        else
        {
            gameObject.GetComponent<Image>().sprite = sp[1];
        }
    }
}

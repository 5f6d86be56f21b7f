/*
 * Drives a level menu. On enable it colours the text entry at the serialized index, and isindex
 * either asks a level manager to show another level or toggles the list panel. The list panel and
 * the lift panel are toggled by isshow and isshowlift, and each method closes the other panel.
 * Global.classroomname decides whether fzggamemgr or gamemgr receives the level request.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuMgr : MonoBehaviour
{
    [SerializeField]
    Text[] textlist;
    [SerializeField]
    GameObject listshow;
    [SerializeField]
    int index;
    [SerializeField]
    Color color;
    [SerializeField]
    playgamemgr gamemgr;
    [SerializeField]
    FZGplaygamemgr fzggamemgr;
    [SerializeField]
    GameObject liftgb;

    /// <summary>
    /// Follows whether listshow is active; OnEnable resets it to false because OnDisable has
    /// already hidden the panel.
    /// </summary>
    bool showbool;

    bool showliftbool;
    
    private void OnEnable()
    {
        showbool = false;
        textlist[index].GetComponent<Graphic>().color = color;
    }

    private void OnDisable()
    {
        listshow.SetActive(false);
    }

    /// <summary>
    /// idx is zero-based and the managers get idx + 1, so idx 2 calls lvshow(3); picking the
    /// current index toggles the list instead, and a classroomname other than "fzg" or "ykll" shows
    /// nothing.
    /// </summary>
    public void isindex(int idx)
    {
        GameObject.Find("gamemanager").GetComponent<AudioSource>().Stop();
        if (idx != index)
        {
            if (Global.classroomname == "fzg" )
            {
                fzggamemgr.lvshow(idx+1);
            }
            if (Global.classroomname == "ykll")
            {
                gamemgr.lvshow(idx + 1);
            }
        }
        else
        {
            isshow();
        }
    }

    public void isshow()
    {
        if (showbool)
        {
            listshow.SetActive(false);
            showbool = false;
        }
        else
        {
            listshow.SetActive(true);
            showbool = true;
        }
        //电梯
        if (showliftbool)
        {
            showliftbool = false;
            liftgb.SetActive(false);
        }
        
    
    }

    public void isshowlift()
    {
        if (showliftbool)
        {
            liftgb.SetActive(false);
            showliftbool = false;
        }
        else
        {
            liftgb.SetActive(true);
            showliftbool = true;
        }
        if (showbool)
        {
            showbool = false;
            listshow.SetActive(false);
        }
    }
}

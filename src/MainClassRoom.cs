using UnityEngine;

/// <summary>
/// Class list of the Main screen: a chosen class becomes the current one and its lesson panel shows.
/// </summary>
public class MainClassRoom : MonoBehaviour {

    [SerializeField]
    private GameObject lessonpanel;

    public void setclassroomidx(int idx)
    {
        // idx is the record's index in classinfo.txt, the saved records the class list shows.
        Global.classid = ES2.Load<int>("classinfo.txt?tag=" + idx + "classid");
        Global.className = ES2.Load<string>("classinfo.txt?tag=" + idx + "classname");
        Global.isclass = true;
        Debug.Log(Global.classid + " " + Global.className);
        lessonpanel.SetActive(true);
    }
}

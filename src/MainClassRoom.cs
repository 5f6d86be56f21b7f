using UnityEngine;
using LitJson;
using RENRITIA.Common;

/// <summary>
/// Class list of the Main screen: a chosen class becomes the current one and its lesson panel shows.
/// </summary>
public class MainClassRoom : MonoBehaviour {

    [SerializeField]
    private GameObject lessonpanel;

    public void setclassroomidx(int idx)
    {
        JsonData classroom = UserData.classroomjsondata[idx];
        // class_id may come as a number or a string; Global.classid is an int.
        Global.classid = int.Parse(classroom["class_id"].ToString());
        Global.className = classroom["class_name"].ToString();
        Global.isclass = true;
        Debug.Log(Global.classid + " " + Global.className);
        lessonpanel.SetActive(true);
    }
}

/*
 * Button that holds one classroom's details and, when pressed, passes its idx to the MainClassRoom
 * in mcr.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using RENRITIA.Common;
using RENRITIA.UILogic;

public class ClassroomBtn : MonoBehaviour {

    public int idx;

    public string class_id;

    public string class_name;

    public string teacher_name;

    public string school_name;

    public MainClassRoom mcr;

    public void classbtndown() {
        mcr.setclassroomidx(idx);
    }
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RENRITIA.Common;

/// <summary>
/// A cell of the Login screen's user list: shows kid idx of UserData.jsondata and picks it.
/// </summary>
public class UserItemScrollIndexCallback : MonoBehaviour
{
    [SerializeField]
    private Text text;

    private int index;

    private void ScrollCellIndex(int idx)
    {
        index = idx;
        text.text = UserData.jsondata[idx]["name"].ToString();
    }

    public void OnBtnDown()
    {
        Default_C.useridx = index;
        Default_C.kid = UserData.jsondata[index]["kid"].ToString();
        SceneManager.LoadScene("Main");
    }
}
